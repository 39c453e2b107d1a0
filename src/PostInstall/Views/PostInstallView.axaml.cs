/*
 * Avalonia user control whose constructor builds its content by calling InitializeComponent.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace ZenriVel.AvaloniaControls.PostInstall.Views;

public partial class PostInstallView : UserControl
{
    public PostInstallView()
    {
        InitializeComponent();
    }
}
