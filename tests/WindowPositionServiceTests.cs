/*
 * Checks that window geometry saved to a text file by one WindowPositionService is restored by
 * another that loads the same file. It also checks how entries are handled when their position is
 * off screen, their state is Minimized, or their fields are malformed.
 */
using System.IO;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Xunit;

namespace ZenriVel.AvaloniaControls.Tests;

public class WindowPositionServiceTests
{
    [AvaloniaFact]
    public void SavedPositionIsRestoredByANewService()
    {
        // GetTempFileName creates the file, and deleting it makes Load start from a missing file.
        var file = Path.GetTempFileName();
        File.Delete(file);
        var first = new WindowPositionService();
        first.Load(file);
        var window = new Window();
        var name = first.Register(window);
        window.Show();
        window.Position = new PixelPoint(300, 200);
        window.Width = 640;
        window.Height = 480;
        // Runs the pending dispatcher jobs so the new position and size are applied before they
        // are saved.
        Dispatcher.UIThread.RunJobs();
        first.SavePosition(window, name);
        window.Close();

        var second = new WindowPositionService();
        second.Load(file);
        var restored = new Window();
        // Registers under the saved name so the entry is found.
        second.Register(restored, name);
        restored.Show();

        Assert.Equal(new PixelPoint(300, 200), restored.Position);
        Assert.Equal(640, restored.Width, 0.01);
        Assert.Equal(480, restored.Height, 0.01);
        Assert.Equal(WindowState.Normal, restored.WindowState);
    }

    [AvaloniaFact]
    public void OffScreenMinimizedAndMalformedEntries()
    {
        var file = Path.GetTempFileName();
        // Each line holds a name, a size, a position and a state, separated by semicolons.
        File.WriteAllLines(file, [
            "Off;400, 300;5000, 5000;Maximized",
            "Min;400, 300;10, 10;Minimized",
            "Bad;400;10, 10;Normal",
            "Short;400, 300",
        ]);
        var service = new WindowPositionService();
        service.Load(file);

        // The off-screen position is reset to (0, 0), while the saved size and Maximized state are
        // kept.
        var off = Open(service, "Off");
        Assert.Equal(new PixelPoint(0, 0), off.Position);
        Assert.Equal(400, off.Width, 0.01);
        Assert.Equal(WindowState.Maximized, off.WindowState);
        // A Minimized entry, a size with one number, and a line with too few fields all leave the
        // width unset (NaN) and the state Normal.
        foreach (var name in new[] { "Min", "Bad", "Short" })
        {
            var window = Open(service, name);
            Assert.True(double.IsNaN(window.Width), name);
            Assert.Equal(WindowState.Normal, window.WindowState);
        }
    }

    /// <summary>
    /// Registers before Show, as the app does.
    /// </summary>
    private static Window Open(WindowPositionService service, string name)
    {
        var window = new Window();
        service.Register(window, name);
        window.Show();
        return window;
    }
}
