/*
 * Exposes one view model property's change notifications as an IObservable. An F# event is built
 * from add and remove delegates that attach and detach handlers on PropertyChanged, plus a
 * converter wrapping each F# callback in a PropertyChangedEventHandler. Observable.Filter then
 * passes only arguments whose PropertyName matches.
 */
using System;
using System.ComponentModel;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;

namespace Vallavan.Prism.ViewModel;

#nullable enable

[AutoOpen]
public static class ViewModelExtensions
{
  public static IObservable<PropertyChangedEventArgs> PropertyChangedAsObservable(Vallavan.Prism.Mvvm.ViewModels.ViewModel x, string propertyName)
  {
    INotifyPropertyChanged eventTarget = x;

    IEvent<PropertyChangedEventHandler, PropertyChangedEventArgs> eve = RuntimeHelpers.CreateEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>(
      FSharpFunc<PropertyChangedEventHandler, Unit>.FromConverter(
      eventDelegate =>
      {
        eventTarget.PropertyChanged += eventDelegate;
        // F# represents unit as null, so null serves as the Unit result.
        return null!;
      }),
      FSharpFunc<PropertyChangedEventHandler, Unit>.FromConverter(
      eventDelegate =>
      {
        eventTarget.PropertyChanged -= eventDelegate;
        return null!;
      }),
      FSharpFunc<FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler>.FromConverter(
      callback =>
      {
        var pc = new PropertyChangedEventHandler(
          (sender, e) =>
          {
            FSharpFunc<object, PropertyChangedEventArgs>.InvokeFast<Unit>(callback, sender!, e);
          }
        );

        return pc;
      }));

    return ObservableModule.Filter(
      FSharpFunc<PropertyChangedEventArgs, bool>.FromConverter(
        pc =>
        {
          // Ordinal, case-sensitive comparison; a null PropertyName matches only a null
          // propertyName.
          return string.Equals(pc.PropertyName, propertyName);
        }
      ),
      eve
    );
  }
}
