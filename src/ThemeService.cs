/*
 * Maps a Themes choice onto Avalonia's requested theme variant and FluentAvalonia's custom accent
 * color. The constructor looks up the FluentAvaloniaTheme style once. When that style is missing,
 * the accent and system-following settings are skipped. SetThemeAndAccent parses stored text and
 * then calls SetTheme and SetAccentColor. SetTheme applies its change synchronously on the UI
 * thread through UIDispatcher.SendAction.
 */
using Avalonia;
using Avalonia.Media;
using Avalonia.Styling;
using FluentAvalonia.Styling;
using ZenriVel.DotNetShared.Threading;
using System;
using System.Linq;

namespace ZenriVel.AvaloniaControls
{
    public class ThemeService : IThemeService
    {
        private readonly FluentAvaloniaTheme? faTheme;

        /// <summary>
        /// Null when there is no current Application.
        /// </summary>
        public ThemeVariant? CurrentThemeVariant => Application.Current?.RequestedThemeVariant;
        /// <summary>
        /// A null or default requested variant means following the system; any variant other than
        /// the four known ones throws.
        /// </summary>
        public Themes CurrentTheme => CurrentThemeVariant == null || CurrentThemeVariant == ThemeVariant.Default ? Themes.System :
            CurrentThemeVariant == ThemeVariant.Dark ? Themes.Dark :
                CurrentThemeVariant == ThemeVariant.Light ? Themes.Light :
                    CurrentThemeVariant == FluentAvaloniaTheme.HighContrastTheme ? Themes.HighContrast :
                        throw new InvalidOperationException("unknown theme variant");

        /// <summary>
        /// Null when no FluentAvaloniaTheme was found or no custom accent is set.
        /// </summary>
        public Color? CurrentAccent => faTheme?.CustomAccentColor;

        public enum Themes
        {
            System,
            Light,
            Dark,
            HighContrast,
        }

        public void SetThemeAndAccent(string? themeName, string? accentColor)
        {
            if (!string.IsNullOrEmpty(themeName))
            {
                // Only the text before the first dot is parsed, so "Dark.Blue" becomes "Dark". A
                // name starting with a dot (dot == 0) is kept whole. Parsing ignores case, so
                // "dark" also matches.
                var dot = themeName.IndexOf('.');
                if (dot > 0)
                {
                    themeName = themeName.Substring(0, dot);
                }
                if (Enum.TryParse(themeName, true, out Themes theme))
                {
                    SetTheme(theme);

                    if (!string.IsNullOrEmpty(accentColor))
                    {
                        if (Color.TryParse(accentColor, out var color))
                        {
                            SetAccentColor(color);
                        }
                    }
                    // A valid theme with an empty or unparsable accent leaves the current accent
                    // unchanged. An empty or unrecognised theme name instead falls through and
                    // resets both the theme and the accent.
                    return;
                }
            }
            SetTheme(Themes.System);
            SetAccentColor(null);
        }

        public void SetTheme(Themes theme)
        {
            UIDispatcher.SendAction(() =>
            {
                // System, and any undefined enum value, maps to a null variant. Avalonia treats a
                // null variant as following the default.
                var themeVariant = theme switch
                {
                    Themes.Light => ThemeVariant.Light,
                    Themes.Dark => ThemeVariant.Dark,
                    Themes.HighContrast => FluentAvaloniaTheme.HighContrastTheme,
                    _ => null,
                };
                if (faTheme != null)
                {
                    // Only the System choice (null variant) lets FluentAvalonia follow the
                    // operating system theme. Set first: turning it on overwrites the requested
                    // variant with the system's.
                    faTheme.PreferSystemTheme = themeVariant == null;
                }
                if (Application.Current != null)
                {
                    Application.Current.RequestedThemeVariant = themeVariant;
                }
            });
        }

        public void SetAccentColorString(string? colorString)
        {
            // Empty or unparsable text clears the custom accent rather than keeping the previous
            // one.
            if (!string.IsNullOrEmpty(colorString) && Color.TryParse(colorString, out var color))
            {
                SetAccentColor(color);
            }
            else
            {
                SetAccentColor(null);
            }
        }

        public void SetAccentColor(Color? color)
        {
            if (faTheme != null)
            {
                // Unlike SetTheme, this runs on the caller's thread.
                faTheme.CustomAccentColor = color;
            }
        }

        public ThemeService()
        {
            // The lookup happens once, so a FluentAvaloniaTheme added to the styles later is never
            // seen.
            faTheme = Application.Current?.Styles.OfType<FluentAvaloniaTheme>().FirstOrDefault();
        }
    }
}
