/*
 * Helpers for the field-transfer view model: AnyAspect applies a field test according to a
 * selector, containsFields decides whether any field of a mapping passes the extension-only and
 * search filters, and four factories wrap command handlers around a given view model.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;

namespace Prism.Core.Vm;

internal static partial class TransferFields
{
  /// <summary>
  /// Any ignores hasAspect; Both needs source and target to pass and skips the target when the
  /// source fails; Source and Target test one side; any other value throws MatchFailureException.
  /// </summary>
  internal static bool AnyAspect(TransferFieldMappingViewModel @this, FieldSelector selector, FSharpFunc<MappableFieldViewModel, bool> hasAspect)
  {
    switch (selector)
    {
      case FieldSelector.Any:
        return true;
      case FieldSelector.Both:
        if (hasAspect.Invoke(@this.sourceField))
        {
          return hasAspect.Invoke(@this.targetField);
        }
        return false;
      case FieldSelector.Source:
        return hasAspect.Invoke(@this.sourceField);
      case FieldSelector.Target:
        return hasAspect.Invoke(@this.targetField);
      default:
        throw new MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\Vm.TransferFields.fs", 289, 18);
    }
  }

  internal static bool containsFields(TransferFieldsViewModel @this, FSharpList<MappableFieldViewModel> list)
  {
    // Walks the F# list cell by cell; the empty list has a null tail, so an empty list returns
    // false. The first field that the search filter accepts by name and fieldNo, and that is an
    // extension field whenever isExtensionExclusive is set, returns true.
    while (list.TailOrNull is not null)
    {
      MappableFieldViewModel item = list.HeadOrDefault;
      bool isExtensionField = !(item.baseTable == item.definedInObject);
      bool include = !@this.isExtensionExclusive || isExtensionField;
      if (include && @this.searchExpressionFilter.Accept(item.name.Name, FSharpValueOption<int>.NewValueSome(item.fieldNo)))
      {
        return true;
      }
      list = list.TailOrNull;
    }
    return false;
  }

  internal static FSharpFunc<T, Unit> toggleShowExtExclusive<T>(TransferFieldsViewModel @this)
  {
    return new Closures.TransferFields.toggleShowExtExclusive<T>(@this);
  }

  internal static FSharpFunc<T, bool> canToggleSearchAll<T>(TransferFieldsViewModel @this)
  {
    return new Closures.TransferFields.canToggleSearchAll<T>(@this);
  }

  internal static FSharpFunc<T, Unit> toggleSearchAllTransferMetadata<T>(TransferFieldsViewModel @this)
  {
    return new Closures.TransferFields.toggleSearchAllTransferMetadata<T>(@this);
  }

  internal static FSharpFunc<T, Unit> swapTables<T>(TransferFieldsViewModel @this)
  {
    return new Closures.TransferFields.swapTables<T>(@this);
  }
}
