/*
 * Keeps each registered window's pixel size, position and state under a name, and persists them to
 * a semicolon-separated text file. Load reads the file and records the path that Save later writes
 * to. Register restores saved bounds when a window opens, clamped to a screen's working area.
 * SavePosition stores a window's current bounds in the shared dictionary. When the last open
 * registered window closes, the whole dictionary is rewritten, so Load must have set a path before
 * then.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Platform;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;

namespace ZenriVel.AvaloniaControls
{
    public class WindowPositionService : IWindowPositionService
    {
        private readonly ILogger? _logger;
        private readonly Dictionary<string, WindowInfo> windowPositions;
        private string? filepath;
        /// <summary>
        /// Shared across all registered windows: each Opened adds one and each Closed subtracts
        /// one.
        /// </summary>
        private int openWindowCount;

        public WindowPositionService(ILogger? logger = null)
        {
            _logger = logger;
            windowPositions = new Dictionary<string, WindowInfo>();
        }

        public string Register(Window window, string? name = null)
        {
            // The default key is the runtime type name, so windows of the same type share one
            // entry unless they are given names.
            if (name == null) name = window.GetType().Name;

            window.Opened += (sender, args) =>
            {
                openWindowCount++;
                // Entries with the Minimized state are not restored. SavePosition never stores
                // that state, but a loaded file might contain it.
                if (windowPositions.TryGetValue(name, out var info) && info.State != WindowState.Minimized)
                {
                    var bounds = new PixelRect(info.Position, info.Size);

                    var screen = window.Screens.ScreenFromBounds(bounds);
                    // If the saved rectangle is on no current screen, the saved size is placed at
                    // the primary screen's working-area origin.
                    if (screen == null && window.Screens.Primary != null)
                    {
                        screen = window.Screens.Primary;
                        bounds = new PixelRect(screen.WorkingArea.Position, info.Size);
                    }
                    if (screen != null)
                    {
                        var constrainedBounds = ConstrainToScreen(bounds, screen);

                        // Stored sizes are in pixels, so they are divided by Scaling: 1500 px at
                        // scaling 1.5 gives a Width of 1000.
                        window.Width = constrainedBounds.Width / screen.Scaling;
                        window.Height = constrainedBounds.Height / screen.Scaling;
                        window.Position = constrainedBounds.Position;
                        window.WindowState = info.State;

                        // This is a hack to get around Avalonia not applying the window size properly.
                        // Making any property change in the Width apparently forces recalculation
                        EventHandler<AvaloniaPropertyChangedEventArgs>? onPropertyChanged = null;
                        onPropertyChanged = (o, eventArgs) =>
                        {
                            if (eventArgs.Property.Name == nameof(window.ClientSize))
                            {
                                window.Width = window.Width - 0.0001;
                                // The handler removes itself after the first ClientSize change, so
                                // the nudge happens only once.
                                window.PropertyChanged -= onPropertyChanged;
                            }
                        };
                        window.PropertyChanged += onPropertyChanged;
                    }
                }
            };
            window.Closed += (sender, args) =>
            {
                openWindowCount--;
                if (openWindowCount == 0)
                {
                    Save();
                }
            };

            return name;
        }
        public void SavePosition(Window window, string name)
        {
            // Any exception is ignored, and the name's previous entry is kept.
            try
            {
                // can't get window coordinates if window is minimized, so:
                if (window.WindowState != WindowState.Minimized)
                {
                    var screen = window.Screens.ScreenFromWindow(window);
                    if (screen != null)
                    {
                        // ClientSize is in device-independent units. Converting with Scaling turns
                        // 800x600 at 1.25 into 1000x750 px, matching the pixel units used on
                        // restore.
                        var pxSize = PixelSize.FromSize(window.ClientSize, screen.Scaling);
                        windowPositions[name] = new WindowInfo(pxSize, window.Position, window.WindowState);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void Load(string configFilepath)
        {
            filepath = configFilepath;
            try
            {
                if (!File.Exists(filepath))
                    return;

                using (StreamReader sr = File.OpenText(filepath))
                {
                    var line = sr.ReadLine();
                    while (line != null)
                    {
                        var items = line.Split(';');
                        // Lines with fewer than four fields are skipped, and extra fields are
                        // ignored.
                        if (items.Length >= 4)
                        {
                            try
                            {
                                var name = items[0];
                                var size = PixelSize.Parse(items[1]);
                                var position = PixelPoint.Parse(items[2]);
                                var state = Enum.Parse<WindowState>(items[3]);
                                // If a name appears on several lines, the last line wins. A field
                                // that fails to parse drops only its own line.
                                windowPositions[name] = new WindowInfo(size, position, state);
                            }
                            catch (Exception)
                            {
                                // ignore parsing errors
                            }
                        }
                        line = sr.ReadLine();
                    }
                }
            }
            catch (Exception ex)
            {
                // A file-level failure is logged, and entries already read are kept.
                _logger?.LogError(ex, nameof(Load));
            }
        }

        private void Save()
        {
            if (string.IsNullOrEmpty(filepath))
            {
                _logger?.LogError($"{nameof(Save)}: no file path");
                return;
            }

            try
            {
                // create from scratch
                using (var sw = File.CreateText(filepath))
                {
                    foreach (var item in windowPositions)
                    {
                        sw.WriteLine($"{item.Key};{item.Value.Size};{item.Value.Position};{item.Value.State}");
                    }
                }
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, nameof(Save));
            }
        }

        private static PixelRect ConstrainToScreen(PixelRect bounds, Screen screen)
        {
            var workArea = screen.WorkingArea;

            var width = Math.Min(bounds.Width, workArea.Width);
            var height = Math.Min(bounds.Height, workArea.Height);
            // The rectangle is shrunk to fit, then shifted inside the work area. With a work area
            // of 0,0,1920x1040 and bounds of 1800,100,400x300, x = min(1520, 1800) = 1520 and y =
            // min(740, 100) = 100.
            var x = Math.Min(workArea.Right - width, Math.Max(bounds.X, workArea.X));
            var y = Math.Min(workArea.Bottom - height, Math.Max(bounds.Y, workArea.Y));

            return new PixelRect(x, y, width, height);
        }

        /// <summary>
        /// Size and Position are in physical pixels, and State is saved by its enum name.
        /// </summary>
        private record WindowInfo(PixelSize Size, PixelPoint Position, WindowState State);
    }
}
