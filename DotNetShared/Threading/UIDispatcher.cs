using System;

namespace ZenriVel.DotNetShared.Threading;

/// <summary>
/// Static facade that forwards to the IUIDispatcher registered by Initialize.
/// </summary>
public static class UIDispatcher
{
	private static IUIDispatcher? instance;

	/// <summary>
	/// Registers the dispatcher that the other members forward to.
	/// </summary>
	public static void Initialize(IUIDispatcher dispatcher) => instance = dispatcher;

	/// <summary>
	/// Runs the action on the UI thread and returns when it has run.
	/// </summary>
	public static void SendAction(Action action, UIDispatcherPriority priority = UIDispatcherPriority.Normal) =>
		(instance ?? throw new InvalidOperationException("UIDispatcher is not initialized")).SendAction(action, priority);
}
