using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;

namespace Vallavan.Prism.ViewModel
{
    // The proxy's constructor (its store and event start empty) and the forms the window view
    // models call it in (WindowViewModel.DataErrorInfo): a property's errors, or the property valid.
    public sealed partial class NotifyDataErrorInfoProxy
    {
        public NotifyDataErrorInfoProxy(INotifyDataErrorInfo source)
        {
            this.source = source;
            this.errorsChanged = new FSharpEvent<EventHandler<DataErrorsChangedEventArgs>, DataErrorsChangedEventArgs>();
            this.errorStore = new Dictionary<string, FSharpList<string>>();
        }

        public void SetErrors(FSharpList<string> errors, string propertyName) =>
            this.SetPropertyErrors(propertyName, errors);

        public void SetValid(string propertyName) =>
            this.SetPropertyErrors(propertyName, FSharpList<string>.Empty);
    }
}
