namespace ZenriVel.DotNetShared.Threading;

/// <summary>
/// UI-thread work priorities, lowest first, so shared code can pick one without referencing a UI
/// framework.
/// </summary>
public enum UIDispatcherPriority
{
	Inactive,
	Idle,
	ContextIdle,
	Background,
	Input,
	Loaded,
	Render,
	Normal,
	Send,
}
