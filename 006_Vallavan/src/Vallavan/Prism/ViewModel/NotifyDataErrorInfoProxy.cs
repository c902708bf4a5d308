/*
 * Keeps per-property validation error lists and raises an ErrorsChanged event, with Source as
 * sender, when a property's errors change. SetPropertyErrors is the only writer of the store: it
 * keeps non-empty lists, removes the entry for an empty one, and fires the event only when the
 * stored state actually differs. Reads go through the same dictionary, so HasErrors, IsValid and
 * IsPropertyValid always agree with what getErrors returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel
{
    [Serializable]
    public sealed partial class NotifyDataErrorInfoProxy
    {
        internal INotifyDataErrorInfo source;
        internal FSharpEvent<EventHandler<DataErrorsChangedEventArgs>, DataErrorsChangedEventArgs> errorsChanged;
        /// <summary>
        /// Holds only non-empty lists, because an empty list removes the entry; so Count &gt; 0
        /// means at least one property has errors.
        /// </summary>
        internal Dictionary<string, FSharpList<string>> errorStore;

        public INotifyDataErrorInfo Source
        {
            get { return source; }
            set { source = value; }
        }

        public IEvent<EventHandler<DataErrorsChangedEventArgs>, DataErrorsChangedEventArgs> ErrorsChanged
        {
            get { return errorsChanged.Publish; }
        }

        public bool HasErrors
        {
            get { return errorStore.Count > 0; }
        }

        public FSharpList<string> GetErrors(string propertyName)
        {
            return getErrors(propertyName);
        }

        public bool IsValid
        {
            get { return errorStore.Count <= 0; }
        }

        public bool IsPropertyValid(string propertyName)
        {
            return getErrors(propertyName).IsEmpty;
        }

        public void UpdateAllProperties()
        {
            if (source != null)
            {
                // A null property name in DataErrorsChangedEventArgs tells listeners to recheck
                // every property.
                errorsChanged.Trigger(source, new DataErrorsChangedEventArgs(null));
            }
        }

        public void SetPropertyErrors(string propertyName, FSharpList<string> errors)
        {
            if (propertyName == null)
            {
                return;
            }
            bool changed;
            if (errors.Length == 0)
            {
                changed = errorStore.Remove(propertyName);
            }
            else
            {
                FSharpList<string> current = getErrors(propertyName);
                // Lists are compared structurally: setting ["required"] twice stores it once and
                // raises the event once.
                changed = !current.Equals(errors, LanguagePrimitives.GenericEqualityComparer);
                if (changed)
                {
                    errorStore[propertyName] = errors;
                }
            }
            // With no Source set, the store still changes but no event is raised.
            if (changed && source != null)
            {
                errorsChanged.Trigger(source, new DataErrorsChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// A null name, or a name with no entry, yields an empty list rather than null.
        /// </summary>
        internal FSharpList<string> getErrors(string propertyName)
        {
            FSharpList<string> errors = null;
            if (propertyName != null && errorStore.TryGetValue(propertyName, out errors))
            {
                return errors;
            }
            return FSharpList<string>.Empty;
        }
    }
}
