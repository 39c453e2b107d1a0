using Avalonia;
using Avalonia.Headless;
using FluentAvalonia.Styling;
using ZenriVel.AvaloniaControls.Tests;

[assembly: AvaloniaTestApplication(typeof(TestApp))]

namespace ZenriVel.AvaloniaControls.Tests;

/// <summary>
/// The application a program using the library would have: FluentAvaloniaTheme in its styles.
/// </summary>
public class TestApp : Application
{
    public override void Initialize() => Styles.Add(new FluentAvaloniaTheme());

    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<TestApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}
