/*
 * When the desktop lifetime is classic, sets up the dispatcher, applies the theme and accent from
 * the command-line arguments, and loads saved window positions from a settings folder under
 * application data. It then shows the post-install wizard in the main window. The view model is
 * both DataContext and Content, so the ViewLocator data template added in Initialize builds its
 * view. The window saves its position while closing, prints the wizard's outcome once closed, and
 * closes itself when the view model raises RequestClose.
 */
using System;
using System.IO;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using FluentAvalonia.Styling;
using HanumanInstitute.MvvmDialogs.Avalonia;
using ZenriVel.AvaloniaControls.PostInstall.ViewModels;

namespace ZenriVel.AvaloniaControls.Example;

/// <summary>
/// Hosts the post-install wizard in the main window, as a program using the library would.
/// </summary>
public class App : Application
{
    public override void Initialize()
    {
        Styles.Add(new FluentAvaloniaTheme());
        DataTemplates.Add(new ViewLocator());
    }

    public override void OnFrameworkInitializationCompleted()
    {
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            // Args can be null, so an empty array stands in, and ElementAtOrDefault then gives
            // null for any argument not passed.
            var args = desktop.Args ?? [];
            AvaDispatcher.Initialize();
            new ThemeService().SetThemeAndAccent(args.ElementAtOrDefault(0), args.ElementAtOrDefault(1));

            // DoNotVerify returns the path even if the folder does not exist yet; CreateDirectory
            // below makes it and does nothing if it already exists.
            var settings = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify),
                "AvaloniaControls.Example");
            Directory.CreateDirectory(settings);
            var positions = new WindowPositionService();
            positions.Load(Path.Combine(settings, "window-positions.txt"));

            // The third argument overrides the old base directory; otherwise a folder under
            // Documents is used.
            var oldLocation = args.ElementAtOrDefault(2) ??
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify), "AvaloniaControls.Example");
            var dialogService = new DialogService(new DialogManager(viewLocator: new ViewLocator()));
            var viewModel = new PostInstallViewModel(dialogService, oldLocation);
            var window = new Window { Title = "Post-install", Width = 600, Height = 600, DataContext = viewModel, Content = viewModel };
            var name = positions.Register(window);
            window.Closing += (_, _) => positions.SavePosition(window, name);
            // DialogResult stays null when the window is closed without the wizard's buttons,
            // which also prints "cancelled".
            window.Closed += (_, _) => Console.WriteLine(
                $"{(viewModel.DialogResult == true ? "finished" : "cancelled")}; usage data: {(viewModel.OptIn ? "yes" : "no")}; base directory: {viewModel.LorBaseDirectory}");
            viewModel.RequestClose += (_, _) => window.Close();
            desktop.MainWindow = window;
        }
        base.OnFrameworkInitializationCompleted();
    }
}
