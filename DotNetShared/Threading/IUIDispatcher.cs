using System;
using System.Threading.Tasks;

namespace ZenriVel.DotNetShared.Threading;

/// <summary>
/// Runs work on the UI thread of whichever UI framework the program registers through
/// UIDispatcher.Initialize.
/// </summary>
public interface IUIDispatcher
{
	/// <summary>
	/// Whether the calling thread is the UI thread.
	/// </summary>
	bool CheckAccess();

	/// <summary>
	/// Queues the action on the UI thread and returns at once.
	/// </summary>
	void QueueAction(Action action, UIDispatcherPriority priority = UIDispatcherPriority.Normal);

	/// <summary>
	/// Runs the action on the UI thread and returns when it has run.
	/// </summary>
	void SendAction(Action action, UIDispatcherPriority priority = UIDispatcherPriority.Normal);

	/// <summary>
	/// Queues the action on the UI thread; the task completes when it has run.
	/// </summary>
	Task QueueActionAsync(Action action, UIDispatcherPriority priority = UIDispatcherPriority.Normal);

	/// <summary>
	/// Queues the asynchronous action on the UI thread; the task completes when it has.
	/// </summary>
	Task QueueActionAsync(Func<Task> action, UIDispatcherPriority priority = UIDispatcherPriority.Normal);
}
