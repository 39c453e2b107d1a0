/*
 * Checks AvaDispatcher against Avalonia's UI thread in the headless test app. SendAction called
 * from a pool thread must run on the UI thread, and CheckAccess must be false off it. Actions
 * queued with each priority must run highest first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Xunit;
using ZenriVel.DotNetShared.Threading;

namespace ZenriVel.AvaloniaControls.Tests;

public class DispatcherTests
{
    [AvaloniaFact]
    public async Task SendActionFromAnotherThreadRunsOnUIThread()
    {
        AvaDispatcher.Initialize();
        var onUIThread = false;

        await Task.Run(() => UIDispatcher.SendAction(() => onUIThread = Dispatcher.UIThread.CheckAccess()));

        Assert.True(onUIThread);
        // Shows that CheckAccess really reports false off the UI thread, so the check above means
        // something.
        Assert.False(await Task.Run(AvaDispatcher.Singleton.CheckAccess));
    }

    [AvaloniaFact]
    public async Task QueuedActionsRunInPriorityOrder()
    {
        var lowestFirst = System.Enum.GetValues<UIDispatcherPriority>();
        var ran = new List<UIDispatcherPriority>();

        // All actions are queued before the test awaits, so the dispatcher holds them together and
        // must order them by priority: Send first, Inactive last.
        var tasks = lowestFirst.Select(priority => AvaDispatcher.Singleton.QueueActionAsync(() => ran.Add(priority), priority)).ToList();
        // Covers the Func<Task> overload; it adds nothing to the list, so it only has to complete.
        tasks.Add(AvaDispatcher.Singleton.QueueActionAsync(async () => await Task.Yield(), UIDispatcherPriority.Background));
        await Task.WhenAll(tasks);

        Assert.Equal(lowestFirst.Reverse(), ran);
    }
}
