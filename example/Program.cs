using System;
using Avalonia;

namespace ZenriVel.AvaloniaControls.Example;

internal static class Program
{
    /// <summary>
    /// Arguments: theme name, accent colour, old base directory; all optional.
    /// </summary>
    [STAThread]
    public static void Main(string[] args) =>
        AppBuilder.Configure<App>().UsePlatformDetect().WithInterFont().StartWithClassicDesktopLifetime(args);
}
