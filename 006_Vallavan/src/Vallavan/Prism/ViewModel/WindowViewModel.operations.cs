namespace Vallavan.Prism.Mvvm.ViewModels.Windows;

using System;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.ViewModel;

// A started operation shown in the window (OperationWindowProgress): a notice with its title that
// stays until the operation ends.
public partial class WindowViewModel
{
    public async Task AddOperationAsync(OperationStartedEventArgs args)
    {
        if (this.notifications is null)
            return;
        OperationViewModel operation = args.Operation;
        var notice = NotificationViewModelMapExtensions.InformationalTrace(this.notifications, operation.Title ?? operation.GeneralTitle ?? "Operation", null, null, FSharpOption<bool>.Some(false), null, FSharpOption<bool>.Some(false), FSharpOption<object>.Some(operation));
        try
        {
            await operation.Completion;
        }
        catch (Exception)
        {
            // A failed or cancelled operation ends its notice like any other.
        }
        notice.Close();
    }
}
