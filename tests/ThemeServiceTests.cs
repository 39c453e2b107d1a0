/*
 * Checks how SetThemeAndAccent reads a theme name and an accent string. A known name, matched
 * without regard to case or a dotted suffix, sets that theme. An unknown or empty name falls back
 * to System and clears the accent, and a bad accent keeps the previous one.
 */
using Avalonia;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using Avalonia.Styling;
using Xunit;

namespace ZenriVel.AvaloniaControls.Tests;

public class ThemeServiceTests
{
    [AvaloniaFact]
    public void SetThemeAndAccentByName()
    {
        AvaDispatcher.Initialize();
        var service = new ThemeService();
        var blue = Color.Parse("#3366CC");

        // "dark.Blue" is asserted to give Dark, so the part after the dot does not stop the match.
        service.SetThemeAndAccent("dark.Blue", "#3366CC");
        Assert.Equal(ThemeService.Themes.Dark, service.CurrentTheme);
        Assert.Equal(blue, service.CurrentAccent);

        // An empty or unparsable accent keeps the old one.
        service.SetThemeAndAccent("HighContrast", "");
        Assert.Equal(ThemeService.Themes.HighContrast, service.CurrentTheme);
        // "LIGHT" gives Light, so case does not matter.
        service.SetThemeAndAccent("LIGHT", "not a colour");
        Assert.Equal(ThemeService.Themes.Light, service.CurrentTheme);
        Assert.Equal(blue, service.CurrentAccent);

        // An unknown name gives System and clears the accent, even though the colour is valid.
        service.SetThemeAndAccent("Purple", "#112233");
        Assert.Equal(ThemeService.Themes.System, service.CurrentTheme);
        Assert.Null(service.CurrentAccent);

        service.SetThemeAndAccent("Dark", "#112233");
        // An empty name behaves the same and undoes the earlier Dark theme and its accent.
        service.SetThemeAndAccent("", "#445566");
        Assert.Equal(ThemeService.Themes.System, service.CurrentTheme);
        Assert.Null(service.CurrentAccent);

        // The default variant, as markup or the framework leaves it, follows the system.
        Application.Current!.RequestedThemeVariant = ThemeVariant.Default;
        // CurrentTheme follows the application's variant even when it is set directly rather than
        // through the service.
        Assert.Equal(ThemeService.Themes.System, service.CurrentTheme);
    }
}
