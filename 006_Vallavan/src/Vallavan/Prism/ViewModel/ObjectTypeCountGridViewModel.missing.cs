/*
 * Builds a count grid over object kinds: one count item per counted kind, an F# map from kind to
 * that item, and fixed rows whose slots point at those same items. A count set on an item is
 * therefore seen both by the totals and by its row. After counts change, recount must be called so
 * the totals are summed again and each row reports its total anew.
 */
namespace Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.ViewModel;

using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using Microsoft.FSharp.Collections;
using Syntax;

public sealed partial class ObjectTypeCountGridViewModel
{
   // The kinds the grid counts (those with a label), and its rows: each base kind with the
   // extension and customization kinds that add to it.
   static readonly ObjectType[] countedTypes =
   [
      ObjectType.Table, ObjectType.TableExtension, ObjectType.Page, ObjectType.PageExtension,
      ObjectType.Report, ObjectType.ReportExtension, ObjectType.Codeunit, ObjectType.XmlPort,
      ObjectType.Query, ObjectType.ControlAddIn, ObjectType.Enum, ObjectType.EnumExtension,
      ObjectType.PageCustomization, ObjectType.Profile, ObjectType.ProfileExtension, ObjectType.DotNet,
      ObjectType.Interface, ObjectType.PermissionSet, ObjectType.PermissionSetExtension, ObjectType.Entitlement,
   ];

   /// <summary>
   /// The 20 counted kinds fill exactly one slot each across these 13 rows: 13 bases, 6 extensions
   /// and 1 customization. A kind listed here must also be in countedTypes, since the map lookup in
   /// the constructor throws for a key it lacks.
   /// </summary>
   static readonly (ObjectType Base, ObjectType? Extension, ObjectType? Customization)[] rowTypes =
   [
      (ObjectType.Table, ObjectType.TableExtension, null),
      (ObjectType.Page, ObjectType.PageExtension, ObjectType.PageCustomization),
      (ObjectType.Report, ObjectType.ReportExtension, null),
      (ObjectType.Codeunit, null, null),
      (ObjectType.XmlPort, null, null),
      (ObjectType.Query, null, null),
      (ObjectType.Enum, ObjectType.EnumExtension, null),
      (ObjectType.Interface, null, null),
      (ObjectType.ControlAddIn, null, null),
      (ObjectType.Profile, ObjectType.ProfileExtension, null),
      (ObjectType.PermissionSet, ObjectType.PermissionSetExtension, null),
      (ObjectType.Entitlement, null, null),
      (ObjectType.DotNet, null, null),
   ];

   /// <summary>Every counted kind at zero; the subscriptions end with the view model.</summary>
   ObjectTypeCountGridViewModel(CompositeDisposable subscriptions)
   {
      this.subscriptions = subscriptions;
      all = [.. countedTypes.Select(type => new ObjectTypeCountViewModel { objectType = type })];
      // The map's values are the instances in all, so a row slot and the matching entry of all are
      // one object.
      map = MapModule.OfSeq(all.Select(item => System.Tuple.Create(item.objectType, item)));
      rows = new ReadOnlyObservableCollection<ObjectTypeRowCountViewModel>(new ObservableCollection<ObjectTypeRowCountViewModel>(
         rowTypes.Select(row => new ObjectTypeRowCountViewModel
         {
            baseType = map[row.Base],
            extension = row.Extension is { } extension ? map[extension] : null,
            customization = row.Customization is { } customization ? map[customization] : null,
         })));
   }

   /// <summary>Sums the counts after they changed: the totals and each row's total.</summary>
   internal void recount()
   {
      // TotalCount adds every item's count; for example, Table 3, Page 2 and every other kind 0
      // give 5. TotalTypeCount counts the items whose HasCount is true.
      TotalCount = all.Sum(item => item.count);
      TotalTypeCount = all.Count(item => item.HasCount);
      foreach(var row in rows)
         row.TotalChanged();
   }
}
