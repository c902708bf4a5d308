/*
 * View model base that implements INotifyDataErrorInfo by delegating all error storage and change
 * notification to a NotifyDataErrorInfoProxy.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;

namespace Vallavan.Prism.ViewModel
{
  using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;
    [Serializable]
    public partial class ValidatingViewModel : ViewModel, INotifyDataErrorInfo
    {
        internal NotifyDataErrorInfoProxy proxy;

        public void SetPropertyErrors(string propertyName, FSharpList<string> errors)
        {
            proxy.SetPropertyErrors(propertyName, errors);
        }

        /// <summary>
        /// CallerMemberName fills in the calling member, so a call from a property's setter records
        /// errors under that property's name.
        /// </summary>
        public void SetPropertyErrors(FSharpList<string> errors, [CallerMemberName] string propertyName = "")
        {
            proxy.SetPropertyErrors(propertyName, errors);
        }

        public void SetPropertyValid([CallerMemberName] string propertyName = "")
        {
            // An empty list removes the property's entry, raising ErrorsChanged only if it had
            // errors.
            proxy.SetPropertyErrors(propertyName, FSharpList<string>.Empty);
        }

        public bool IsPropertyValid([CallerMemberName] string propertyName = "")
        {
            return proxy.IsPropertyValid(propertyName);
        }

        public bool IsValid
        {
            get { return proxy.IsValid; }
        }

        event EventHandler<DataErrorsChangedEventArgs> INotifyDataErrorInfo.ErrorsChanged
        {
            // Handlers attach to the proxy's event, which fires with the proxy's Source as sender.
            add { proxy.ErrorsChanged.AddHandler(value); }
            remove { proxy.ErrorsChanged.RemoveHandler(value); }
        }

        bool INotifyDataErrorInfo.HasErrors
        {
            get { return proxy.HasErrors; }
        }

        IEnumerable INotifyDataErrorInfo.GetErrors(string propertyName)
        {
            // The F# list serves as the IEnumerable; an unknown or null name yields an empty list.
            return proxy.getErrors(propertyName);
        }
    }
}
