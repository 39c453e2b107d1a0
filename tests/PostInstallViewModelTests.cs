/*
 * Drives the wizard through its view model while a real PostInstallView is shown in a headless
 * window. The first test walks both pages and checks the warning and the copy option. It then
 * copies a three-file tree with nested folders and checks the result and progress. The second test
 * covers an empty directory, reset, back and cancel, without touching the file system.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.LogicalTree;
using HanumanInstitute.MvvmDialogs.Avalonia;
using Xunit;
using ZenriVel.AvaloniaControls.PostInstall.ViewModels;
using ZenriVel.AvaloniaControls.PostInstall.Views;

namespace ZenriVel.AvaloniaControls.Tests;

public class PostInstallViewModelTests
{
    [AvaloniaFact]
    public async Task WizardCopiesFilesToTheNewDirectory()
    {
        // A fresh temporary root per run. "new" does not exist yet, so Next must create it.
        var root = Directory.CreateTempSubdirectory().FullName;
        var oldLocation = Path.Combine(root, "old");
        var newLocation = Path.Combine(root, "new");
        foreach (var file in new[] { "a.txt", Path.Combine("sub", "b.txt"), Path.Combine("sub", "deep", "c.txt") })
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(oldLocation, file))!);
            // Each file holds its own relative path, so reading a copy back shows it landed in the
            // matching place.
            File.WriteAllText(Path.Combine(oldLocation, file), file);
        }
        var viewModel = new PostInstallViewModel(new DialogService(), oldLocation);
        var view = Assert.IsType<PostInstallView>(new ViewLocator().Build(viewModel));
        view.DataContext = viewModel;
        new Window { Content = view }.Show();
        var closed = false;
        viewModel.RequestClose += (_, _) => closed = true;

        Assert.False(viewModel.BackButtonVisible);
        await viewModel.NextCommand.ExecuteAsync(null);
        Assert.True(viewModel.WarningVisible);
        Assert.True(viewModel.UsageQuestionVisible);

        viewModel.OptIn = true;
        await viewModel.NextCommand.ExecuteAsync(null);
        Assert.False(viewModel.WarningVisible);
        Assert.True(viewModel.DirectorySelectionVisible);
        Assert.Equal(oldLocation, viewModel.LorBaseDirectory);
        // The directory still equals the old location, so the copy option is hidden.
        Assert.False(viewModel.CopyFilesVisible);

        viewModel.LorBaseDirectory = newLocation;
        Assert.True(viewModel.CopyFilesVisible);
        // Ticks the checkbox in the view, so CopyFiles is set through the binding. Single also
        // asserts that the view has exactly one CheckBox.
        view.GetLogicalDescendants().OfType<CheckBox>().Single().IsChecked = true;
        await viewModel.NextCommand.ExecuteAsync(null);

        // The separator is replaced because the content was written with Path.Combine's
        // separators.
        Assert.Equal("sub/deep/c.txt".Replace('/', Path.DirectorySeparatorChar),
            File.ReadAllText(Path.Combine(newLocation, "sub", "deep", "c.txt")));
        Assert.Equal(3, Directory.GetFiles(newLocation, "*", SearchOption.AllDirectories).Length);
        // Three files give 100 * 3 / 3 = 100 on the last step.
        Assert.Equal(100, viewModel.CopyProgress);
        Assert.True(viewModel.DialogResult);
        Assert.True(closed);
    }

    [AvaloniaFact]
    public async Task ResetBackAndCancel()
    {
        // The relative "old" need not exist, since this test never copies.
        var viewModel = new PostInstallViewModel(new DialogService(), "old");
        var closed = false;
        viewModel.RequestClose += (_, _) => closed = true;
        viewModel.OptOut = true;
        await viewModel.NextCommand.ExecuteAsync(null);

        // An empty string fails the whitespace check on the directory page.
        viewModel.LorBaseDirectory = "";
        await viewModel.NextCommand.ExecuteAsync(null);
        Assert.True(viewModel.WarningVisible);
        Assert.True(viewModel.DirectorySelectionVisible);
        viewModel.DirectoryResetCommand.Execute(null);
        Assert.Equal("old", viewModel.LorBaseDirectory);

        viewModel.BackCommand.Execute(null);
        Assert.True(viewModel.UsageQuestionVisible);
        Assert.False(viewModel.BackButtonVisible);

        // Cancel also works from the usage page and sets a false result.
        viewModel.CancelCommand.Execute(null);
        Assert.False(viewModel.DialogResult);
        Assert.True(closed);
    }
}
