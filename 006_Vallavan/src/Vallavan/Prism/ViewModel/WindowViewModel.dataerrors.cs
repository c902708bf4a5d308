using System;
using System.Collections;
using System.ComponentModel;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Mvvm.ViewModels.Windows;

// The validation errors of a window's fields (settings, trial licence request, transfer fields):
// the view models set them through DataErrorInfo, and the window's bindings read them as
// INotifyDataErrorInfo.
public partial class WindowViewModel : INotifyDataErrorInfo
{
    internal NotifyDataErrorInfoProxy? dataErrorInfo;

    public NotifyDataErrorInfoProxy DataErrorInfo => this.dataErrorInfo ??= new NotifyDataErrorInfoProxy(this);

    event EventHandler<DataErrorsChangedEventArgs>? INotifyDataErrorInfo.ErrorsChanged
    {
        add => this.DataErrorInfo.ErrorsChanged.AddHandler(value);
        remove => this.DataErrorInfo.ErrorsChanged.RemoveHandler(value);
    }

    bool INotifyDataErrorInfo.HasErrors => this.DataErrorInfo.HasErrors;

    IEnumerable INotifyDataErrorInfo.GetErrors(string? propertyName) => this.DataErrorInfo.getErrors(propertyName);
}
