/*
 * Holds the state of a two-page wizard whose visible parts all follow Page. Next validates the
 * current page. On the last page it creates the chosen directory and, if asked, copies every file
 * from the old location on a pool thread before closing with a true result. Computed visibility
 * properties are refreshed through NotifyPropertyChangedFor on Page, WarningText and
 * LorBaseDirectory. OptIn and OptOut are separate flags, and Next only needs one of them set.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using HanumanInstitute.MvvmDialogs;
using HanumanInstitute.MvvmDialogs.FrameworkDialogs;

namespace ZenriVel.AvaloniaControls.PostInstall.ViewModels;

/// <summary>
/// The two pages of the post-install wizard: the usage question, then the base directory, whose
/// files may be copied from the old location. The host closes the view on RequestClose and reads
/// DialogResult, OptIn and LorBaseDirectory.
/// </summary>
public partial class PostInstallViewModel : ViewModelBase, IModalDialogViewModel, ICloseable
{
    private readonly IDialogService dialogService;
    private readonly string oldLocation;

    public PostInstallViewModel(IDialogService dialogService, string oldLocation)
    {
        this.dialogService = dialogService;
        this.oldLocation = oldLocation;
        // Starting at the old location keeps the copy option hidden until another directory is
        // chosen.
        LorBaseDirectory = oldLocation;
    }

    public event EventHandler? RequestClose;

    public bool? DialogResult { get; private set; }

    /// <summary>
    /// 0 is the usage question, 1 the directory selection.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(Label1), nameof(UsageQuestionVisible), nameof(DirectorySelectionVisible),
        nameof(BackButtonVisible), nameof(CopyFilesVisible))]
    public partial int Page { get; private set; }

    public string Label1 => Page == 0 ? "Welcome! One question before you start." : "Where should your files be kept?";

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(WarningVisible))]
    public partial string? WarningText { get; private set; }

    public bool WarningVisible => !string.IsNullOrEmpty(WarningText);

    public bool UsageQuestionVisible => Page == 0;

    [ObservableProperty]
    public partial bool OptIn { get; set; }

    [ObservableProperty]
    public partial bool OptOut { get; set; }

    public bool DirectorySelectionVisible => Page == 1;

    public bool BackButtonVisible => Page == 1;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CopyFilesVisible))]
    public partial string LorBaseDirectory { get; set; }

    /// <summary>
    /// Trailing separators are trimmed, so "/data/old/" and "/data/old" count as the same directory
    /// and hide the option. The comparison is exact and case-sensitive. Directory.Exists is only
    /// re-read when Page or LorBaseDirectory raise a change.
    /// </summary>
    public bool CopyFilesVisible => Page == 1 && Directory.Exists(oldLocation) &&
        Path.TrimEndingDirectorySeparator(LorBaseDirectory) != Path.TrimEndingDirectorySeparator(oldLocation);

    [ObservableProperty]
    public partial bool CopyFiles { get; set; }

    [ObservableProperty]
    public partial bool CopyProgressVisible { get; private set; }

    [ObservableProperty]
    public partial double CopyProgress { get; private set; }

    [RelayCommand]
    private async Task DirectorySelect()
    {
        // A cancelled dialog gives null, and the current directory is kept.
        var folder = await dialogService.ShowOpenFolderDialogAsync(this, new OpenFolderDialogSettings { Title = "Base directory" });
        if (folder?.LocalPath != null)
        {
            LorBaseDirectory = folder.LocalPath;
        }
    }

    [RelayCommand]
    private void DirectoryReset() => LorBaseDirectory = oldLocation;

    [RelayCommand]
    private void Back()
    {
        // Clears a directory warning so it does not show on the usage page.
        WarningText = null;
        Page = 0;
    }

    [RelayCommand]
    private void Cancel() => Close(false);

    [RelayCommand]
    private async Task Next()
    {
        WarningText = null;
        if (Page == 0)
        {
            // Either choice is enough, and the choice is not checked beyond that.
            if (OptIn || OptOut) Page = 1;
            else WarningText = "Please choose whether to send anonymous usage data.";
            return;
        }
        if (string.IsNullOrWhiteSpace(LorBaseDirectory))
        {
            WarningText = "Please choose a directory.";
            return;
        }

        // CopyFiles can stay ticked after the directory is reset to the old location, so the
        // option must also still be visible.
        var copy = CopyFiles && CopyFilesVisible;
        // Created even when nothing is copied. An invalid path throws here, which faults the
        // command and skips Close.
        Directory.CreateDirectory(LorBaseDirectory);
        if (copy)
        {
            CopyProgressVisible = true;
            // Captured so the background copy uses the directory chosen at this moment, even if
            // the property changes later.
            var target = LorBaseDirectory;
            await Task.Run(() => CopyAll(oldLocation, target));
        }
        Close(true);
    }

    private void CopyAll(string source, string target)
    {
        // Listed first, so a target inside the source is not copied into itself.
        var files = Directory.GetFiles(source, "*", SearchOption.AllDirectories);
        // With 3 files, the progress goes 33.3, 66.7, 100. An empty source runs no step, and
        // CopyProgress stays at 0.
        for (var i = 0; i < files.Length; i++)
        {
            // For example, source /r/old and file /r/old/sub/b.txt give the relative path
            // sub/b.txt, so the copy goes to target/sub/b.txt.
            var destination = Path.Combine(target, Path.GetRelativePath(source, files[i]));
            Directory.CreateDirectory(Path.GetDirectoryName(destination)!);
            // Files already in the target are overwritten.
            File.Copy(files[i], destination, true);
            // Waits for the UI thread, where the bound CopyProgress must change, so every step is
            // shown before the wizard finishes.
            var progress = 100.0 * (i + 1) / files.Length;
            Dispatcher.UIThread.Invoke(() => CopyProgress = progress);
        }
    }

    private void Close(bool result)
    {
        // Set before raising the event, so handlers already read the result.
        DialogResult = result;
        RequestClose?.Invoke(this, EventArgs.Empty);
    }
}
