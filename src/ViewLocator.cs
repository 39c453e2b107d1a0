/*
 * Maps a view model to its view by swapping "ViewModel" for "View" in the type name.
 */
using System;
using Avalonia.Controls.Templates;
using HanumanInstitute.MvvmDialogs.Avalonia;

namespace ZenriVel.AvaloniaControls
{
    public class ViewLocator : ViewLocatorBase
    {
        protected override string GetViewName(object viewModel)
        {
            // Every occurrence is replaced, so "App.ViewModels.MainViewModel" becomes
            // "App.Views.MainView".
            return viewModel.GetType().FullName!.Replace("ViewModel", "View");
        }
    }
}
