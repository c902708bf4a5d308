/*
 * Keeps the per-object-type count view models for a grid, reachable as a flat array, a map keyed
 * by object type and observable rows, together with the overall totals. Start builds the instance
 * and subscribes to its own countChanged event through ObserveOn, so each trigger runs recount on
 * the UI synchronization context. The subscription lives in the CompositeDisposable, and disposing
 * the view model ends it.
 */
namespace Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.ViewModel;
using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

using System;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Semantics;
using Syntax;

public sealed partial class ObjectTypeCountGridViewModel : ViewModel, IDisposable
{
   int totalCount;
   int totalTypeCount;
   readonly ImmutableArray<ObjectTypeCountViewModel> all;
   readonly FSharpMap<ObjectType, ObjectTypeCountViewModel> map;
   readonly ReadOnlyObservableCollection<ObjectTypeRowCountViewModel> rows;
   internal readonly CompositeDisposable subscriptions;
   internal readonly FSharpEvent<Unit> countChanged = new();

   public ImmutableArray<ObjectTypeCountViewModel> ObjectTypes => all;
   public ReadOnlyObservableCollection<ObjectTypeRowCountViewModel> Rows => rows;

   public int TotalCount
   {
      get => totalCount;
      internal set => Set(ref totalCount, value);
   }

   public int TotalTypeCount
   {
      get => totalTypeCount;
      internal set
      {
         // HasMultipleObjectTypes has no setter of its own, so its change notification is raised
         // here when SetAndThen reports true.
         if(SetAndThen(ref totalTypeCount, value))
            propertyChanged.Trigger(this, new PropertyChangedEventArgs(nameof(HasMultipleObjectTypes)));
      }
   }

   /// <summary>
   /// Two or more types give true; one type or none gives false.
   /// </summary>
   public bool HasMultipleObjectTypes => totalTypeCount > 1;

   /// <summary>
   /// The FSharpMap indexer throws KeyNotFoundException for a type that has no entry.
   /// </summary>
   public ObjectTypeCountViewModel Item(ObjectType objectType) =>
      map[objectType];

   public void Reset()
   {
      // Only each per-type count goes to 0 here; TotalCount and TotalTypeCount are not set.
      foreach(var item in all)
         item.Count = 0;
   }

   public event FSharpHandler<Unit> CountChanged
   {
      add => countChanged.Publish.AddHandler(value);
      remove => countChanged.Publish.RemoveHandler(value);
   }

   public static ObjectTypeCountGridViewModel Start()
   {
      var subscriptions = new CompositeDisposable();
      var vm = new ObjectTypeCountGridViewModel(subscriptions);

      // Triggers can come from any thread, but ObserveOn moves each recount onto the UI context.
      subscriptions.Add(vm.countChanged.Publish.ObserveOn(UIThreadSynchronizationContext.Current).Subscribe(_ =>
      {
         vm.recount();
      }));

      return vm;
   }

   void IDisposable.Dispose()
   {
      subscriptions.Dispose();
   }
}
