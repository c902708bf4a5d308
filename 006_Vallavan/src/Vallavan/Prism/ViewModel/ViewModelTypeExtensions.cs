/*
 * Turns a view model's PropertyChanged event into an observable stream of notifications for one
 * named property.
 */
using System;
using System.ComponentModel;
using System.Reactive.Linq;

namespace Vallavan.Prism.ViewModel;

public static class ViewModelTypeExtensions
{
    /// <summary>
    /// Subscribing attaches a handler that forwards only the event args and drops the sender, and
    /// disposing the subscription detaches it. Names match only when exactly equal, case included.
    /// </summary>
    public static IObservable<PropertyChangedEventArgs> WhenPropertyChanged(global::Vallavan.Prism.Mvvm.ViewModels.ViewModel x, string propertyName) =>
        Observable.FromEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>(
                callback => new PropertyChangedEventHandler((sender, eventArgs) => callback(eventArgs)),
                eventDelegate => x.PropertyChanged += eventDelegate,
                eventDelegate => x.PropertyChanged -= eventDelegate)
            .Where(pc => string.Equals(pc.PropertyName, propertyName));
}
