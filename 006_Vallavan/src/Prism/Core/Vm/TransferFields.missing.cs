using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Prism.ViewModel;

namespace Prism.Core.Vm;

/// <summary>
/// The names the field-mapping view model calls these helpers by; each hands on to the helper or
/// closure above that does the work.
/// </summary>
internal static partial class TransferFields
{
  internal static bool satisfiesSelector(TransferFieldMappingViewModel @this, FieldSelector selector, FSharpFunc<MappableFieldViewModel, bool> check) =>
    AnyAspect(@this, selector, check);

  internal static readonly FSharpFunc<MappableFieldViewModel, bool> obsoleteRemovedCheck = Closures.TransferFields.isObsoleteRemoved.Instance;

  internal static readonly FSharpFunc<MappableFieldViewModel, bool> flowFieldClassCheck = Closures.TransferFields.isFlowFieldClass.Instance;

  internal static readonly FSharpFunc<MappableFieldViewModel, bool> unmappedCheck = Closures.TransferFields.isNotNull.Instance;

  /// <summary>The reasons a pair is left out, one a line (explainModuleCheckFails).</summary>
  internal static IEnumerable<string> disqualificationMessages(TransferFieldsTypeAnalysis.CheckResult result) =>
    new Closures.TransferFields.explainModuleCheckFails(result, 0, null);

  internal static FSharpFunc<T, Unit> isExtensionExclusiveToggled<T>(TransferFieldsViewModel @this) => toggleShowExtExclusive<T>(@this);

  internal static FSharpFunc<T, Unit> toggleModule<T>(TransferFieldsViewModel @this) => toggleSearchAllTransferMetadata<T>(@this);

  internal static FSharpFunc<T, bool> canToggleModule<T>(TransferFieldsViewModel @this) => canToggleSearchAll<T>(@this);

  /// <summary>The fields of the chosen tables, searched from the module (searchCandidateFields).</summary>
  internal static IEnumerable<FieldSymbolNode<SymbolContext>> enumerateFields(TransferFieldsViewModel @this, FSharpSet<FieldMappingChoice> mappings, FSharpOption<Guid> searchFromModuleId) =>
    new Closures.TransferFields.searchCandidateFields(@this, mappings, searchFromModuleId, null, null, null, 0, null);
}
