/*
 * Shared module view state holding the selected tab index, whose setter notifies bound views.
 */
namespace Vallavan.Prism.ViewModel;
using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

using System;
using System.Windows.Threading;
using Microsoft.FSharp.Core;
using Workspace;

[Serializable]
public sealed class SharedModuleStateViewModel: ViewModel
{
    int selectedTabIndex;
    public int SelectedTabIndex
    {
        set
        {
            // Setting the current index again returns here, with no busy cursor and no
            // notification.
            if(value == this.selectedTabIndex)
                return;

            BusyCursor.Start(FSharpOption<DispatcherPriority>.Some(DispatcherPriority.ApplicationIdle)).Dispose();
            this.Set(ref this.selectedTabIndex, value);
        }
    }
}
