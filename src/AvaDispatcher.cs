/*
 * Adapts Avalonia's UI-thread dispatcher to the IUIDispatcher interface. Initialize hands a lazily
 * created singleton to UIDispatcher.Initialize. The Queue methods post work to the UI thread and
 * return without waiting for it to run. SendAction blocks until the action has run. Every call
 * passes its priority through ConvertPriority first.
 */
using Avalonia.Threading;
using ZenriVel.DotNetShared.Threading;
using System;
using System.Threading.Tasks;

namespace ZenriVel.AvaloniaControls
{
    /// <summary>
    /// Each member forwards to Dispatcher.UIThread, so instances hold no state of their own.
    /// </summary>
    public sealed class AvaDispatcher : IUIDispatcher
    {
        /// <summary>
        /// A singleton instance of the dispatcher.
        /// </summary>
        public static AvaDispatcher Singleton => SingletonLazy.Value;
        /// <summary>
        /// Lazy builds the instance on the first read of Singleton. With its default mode,
        /// concurrent first reads still create only one instance.
        /// </summary>
        private static readonly Lazy<AvaDispatcher> SingletonLazy = new Lazy<AvaDispatcher>(() => new AvaDispatcher());

        /// <summary>
        /// Initializes the dispatcher singleton.
        /// </summary>
        public static void Initialize()
        {
            // Call this once at startup, before anything dispatches through UIDispatcher, so that
            // those calls reach Avalonia's UI thread.
            UIDispatcher.Initialize(Singleton);
        }

        #region IUIDispatcher

        /// <inheritdoc />
        public bool CheckAccess() => Dispatcher.UIThread.CheckAccess();

        /// <inheritdoc />
        public void QueueAction(Action action, UIDispatcherPriority priority = UIDispatcherPriority.Normal) =>
            Dispatcher.UIThread.InvokeAsync(action, ConvertPriority(priority));

        /// <inheritdoc />
        public void SendAction(Action action, UIDispatcherPriority priority = UIDispatcherPriority.Normal) =>
            Dispatcher.UIThread.Invoke(action, ConvertPriority(priority));

        /// <inheritdoc />
        public Task QueueActionAsync(Action action, UIDispatcherPriority priority = UIDispatcherPriority.Normal) =>
            Dispatcher.UIThread.InvokeAsync(action, ConvertPriority(priority)).GetTask();

        /// <inheritdoc />
        public Task QueueActionAsync(Func<Task> action, UIDispatcherPriority priority = UIDispatcherPriority.Normal) =>
            Dispatcher.UIThread.InvokeAsync(action, ConvertPriority(priority));

        /// <summary>
        /// Maps each shared priority to its Avalonia counterpart. The names differ for two of them:
        /// Inactive becomes SystemIdle and Idle becomes ApplicationIdle.
        /// </summary>
        private static DispatcherPriority ConvertPriority(UIDispatcherPriority priority)
        {
            // Any value outside the nine named cases, such as a cast integer, falls back to Normal
            // instead of throwing.
            return priority switch
            {
                UIDispatcherPriority.Inactive => DispatcherPriority.SystemIdle,
                UIDispatcherPriority.Idle => DispatcherPriority.ApplicationIdle,
                UIDispatcherPriority.ContextIdle => DispatcherPriority.ContextIdle,
                UIDispatcherPriority.Background => DispatcherPriority.Background,
                UIDispatcherPriority.Input => DispatcherPriority.Input,
                UIDispatcherPriority.Loaded => DispatcherPriority.Loaded,
                UIDispatcherPriority.Normal => DispatcherPriority.Normal,
                UIDispatcherPriority.Render => DispatcherPriority.Render,
                UIDispatcherPriority.Send => DispatcherPriority.Send,
                _ => DispatcherPriority.Normal,
            };
        }

        #endregion IUIDispatcher
    }
}
