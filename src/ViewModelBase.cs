/*
 * Observable base class whose Cleanup hook does nothing until overridden.
 */
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;

namespace ZenriVel.AvaloniaControls
{
    public class ViewModelBase : ObservableObject
    {
        public virtual void Cleanup() { }
    }
}
