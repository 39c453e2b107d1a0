using Avalonia.Media;
using Avalonia.Styling;

namespace ZenriVel.AvaloniaControls;

/// <summary>
/// Changes the app-wide theme and accent either as typed values or by name; the accent may be null,
/// and themes use the enum nested in ThemeService.
/// </summary>
public interface IThemeService
{
	/// <summary>
	/// Gets the currently applied theme variant.
	/// </summary>
	ThemeVariant CurrentThemeVariant { get; }

	/// <summary>
	/// Gets the currently applied accent color.
	/// </summary>
	Color? CurrentAccent { get; }

	/// <summary>
	/// Gets the current selected theme (Enum).
	/// </summary>
	ThemeService.Themes CurrentTheme { get; }

	/// <summary>
	/// Sets the theme for the entire application.
	/// </summary>
	void SetTheme(ThemeService.Themes theme);

	/// <summary>
	/// Sets the accent color for the entire application.
	/// </summary>
	void SetAccentColor(Color? color);

	/// <summary>
	/// Sets the theme and the accent color.
	/// </summary>
	void SetThemeAndAccent(string themeName, string accentColor);
}
