/*
 * Supplies the function objects and lazy sequences behind the field-transfer view model:
 * predicates over mappable fields and field symbols, an async navigation chain, command handlers
 * that change view-model state, and two pc-driven sequences. Navigation runs navigateToField,
 * which delays navigateToFieldBody; that body builds link options, starts the navigator's
 * GoToAsync and binds it through bindNavigation to returnUnitAsync, which completes with unit. The
 * command handlers mutate the TransferFieldsViewModel handed to them at construction, and
 * toggleSearchAllTransferMetadata and swapTables call build afterwards. Each sequence's
 * GenerateNext returns 1 after storing a value in current and 0 once it reaches its end state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Vallavan.Index.Symbol;
using Vallavan.Prism;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;

namespace Prism.Core.Vm.Closures;

internal static partial class TransferFields
{
  /// <summary>
  /// Command-style function whose argument is ignored; it holds one field and produces the async
  /// navigation to that field's declaration.
  /// </summary>
  [Serializable]
  internal sealed class navigateToField : FSharpFunc<object, FSharpAsync<Unit>>
  {
    public MappableFieldViewModel field;

    [DebuggerNonUserCode]
    internal navigateToField(MappableFieldViewModel field)
    {
      this.field = field;
    }

    public override FSharpAsync<Unit> Invoke(object _arg1)
    {
      // Delay defers navigateToFieldBody, so the link is built and GoToAsync is started only when
      // the returned async runs, not when Invoke is called.
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new navigateToFieldBody(field));
    }
  }

  [Serializable]
  internal sealed class navigateToFieldBody : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public MappableFieldViewModel field;

    [DebuggerNonUserCode]
    internal navigateToFieldBody(MappableFieldViewModel field)
    {
      this.field = field;
    }

    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      // The link comes from the field's declRef resolved against the context's symbols; the two
      // nulls leave the remaining navigation options unset.
      LinkNavigationOptions options = new LinkNavigationOptions(DeclarationReferenceLinkExtensions.ToLink(field.declRef, field.context.Symbols), null, null);
      FSharpAsync<Unit> computation = field.context.Navigator.GoToAsync(options);
      // The navigator's computation is not returned directly but wrapped so it is awaited through
      // bindNavigation and then finishes with unit.
      return AsyncPrimitives.MakeAsync<Unit>(new bindNavigation(computation));
    }
  }

  /// <summary>
  /// Async step that completes its activation successfully with unit (null is the unit value); it
  /// holds no state, so one shared Instance serves every use.
  /// </summary>
  [Serializable]
  internal sealed class returnUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerNonUserCode]
    internal returnUnit()
    {
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      return AsyncActivation<Unit>.Success(ctxt, null);
    }

    internal static readonly returnUnit Instance = new returnUnit();
  }

  /// <summary>
  /// Continuation used after navigation: ignores its unit input and yields an async that completes
  /// immediately via returnUnit.
  /// </summary>
  [Serializable]
  internal sealed class returnUnitAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    [DebuggerNonUserCode]
    internal returnUnitAsync()
    {
    }

    public override FSharpAsync<Unit> Invoke(Unit _arg1)
    {
      return AsyncPrimitives.MakeAsync<Unit>(returnUnit.Instance);
    }

    internal static readonly returnUnitAsync Instance = new returnUnitAsync();
  }

  [Serializable]
  internal sealed class bindNavigation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;

    [DebuggerNonUserCode]
    internal bindNavigation(FSharpAsync<Unit> computation)
    {
      this.computation = computation;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      // Runs the navigation computation in the caller's activation and, once it finishes,
      // continues with returnUnitAsync, so failures or cancellation of GoToAsync flow through the
      // same context.
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, returnUnitAsync.Instance);
    }
  }

  /// <summary>
  /// Field test that reads the isObsoleteRemoved flag; its shape matches the hasAspect parameter of
  /// AnyAspect.
  /// </summary>
  [Serializable]
  internal sealed class isObsoleteRemoved : FSharpFunc<MappableFieldViewModel, bool>
  {
    [DebuggerNonUserCode]
    internal isObsoleteRemoved()
    {
    }

    public override bool Invoke(MappableFieldViewModel _arg1)
    {
      return _arg1.isObsoleteRemoved;
    }

    internal static readonly isObsoleteRemoved Instance = new isObsoleteRemoved();
  }

  /// <summary>
  /// Field test that reads the isFlowFieldClass flag, with the same shape as isObsoleteRemoved.
  /// </summary>
  [Serializable]
  internal sealed class isFlowFieldClass : FSharpFunc<MappableFieldViewModel, bool>
  {
    [DebuggerNonUserCode]
    internal isFlowFieldClass()
    {
    }

    public override bool Invoke(MappableFieldViewModel _arg2)
    {
      return _arg2.isFlowFieldClass;
    }

    internal static readonly isFlowFieldClass Instance = new isFlowFieldClass();
  }

  [Serializable]
  internal sealed class isNotNull : FSharpFunc<MappableFieldViewModel, bool>
  {
    [DebuggerNonUserCode]
    internal isNotNull()
    {
    }

    /// <summary>
    /// False only for a null reference; any non-null field passes.
    /// </summary>
    public override bool Invoke(MappableFieldViewModel x)
    {
      if (x is null)
      {
        return false;
      }
      return true;
    }

    internal static readonly isNotNull Instance = new isNotNull();
  }

  /// <summary>
  /// Lazy sequence of explanation strings for one check result, yielding a message for each
  /// condition that holds, in a fixed order: source obsolete, target obsolete, source flow field
  /// class, target flow field class, then module mismatch.
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [SpecialName]
  [CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed class explainModuleCheckFails : GeneratedSequenceBase<string>
  {
    public TransferFieldsTypeAnalysis.CheckResult result;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int pc;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public string current;

    public explainModuleCheckFails(TransferFieldsTypeAnalysis.CheckResult result, int pc, string current)
    {
      this.result = result;
      this.pc = pc;
      this.current = current;
    }

    /// <summary>
    /// Each case advances pc before testing, so a yield resumes at the next check and a failed test
    /// simply loops on; e.g. with only the target flagged as flow field class, pc goes 0→1→2→3
    /// without output, case 3 yields its message with pc at 4, and the next call checks moduleCheck
    /// and then ends.
    /// </summary>
    public override int GenerateNext(ref IEnumerable<string> next)
    {
      while (true)
      {
        switch (pc)
        {
          case 0:
            pc = 1;
            if (result.sourceField.isObsoleteRemoved)
            {
              current = "Source field is obsolete removed";
              return 1;
            }
            break;
          case 1:
            pc = 2;
            if (result.targetField.isObsoleteRemoved)
            {
              current = "Target field is obsolete removed";
              return 1;
            }
            break;
          case 2:
            pc = 3;
            if (result.sourceField.isFlowFieldClass)
            {
              current = "Source field has a flow field class";
              return 1;
            }
            break;
          case 3:
            pc = 4;
            if (result.targetField.isFlowFieldClass)
            {
              current = "Target field has a flow field class";
              return 1;
            }
            break;
          case 4:
            pc = 5;
            // ModuleCheckResult is compared by F# generic equality against the Mismatch case; any
            // other case produces no message.
            TransferFieldsTypeAnalysis.ModuleCheckResult moduleCheckResult = result.moduleCheck;
            TransferFieldsTypeAnalysis.ModuleCheckResult mismatch = TransferFieldsTypeAnalysis.ModuleCheckResult.Mismatch;
            if (moduleCheckResult.Equals(mismatch, LanguagePrimitives.GenericEqualityComparer))
            {
              current = "Also, the fields are from different extensions";
              return 1;
            }
            break;
          // Every pc from 5 upward lands here, fixing the state at 6, clearing current and
          // reporting the end.
          default:
            pc = 6;
            current = null;
            return 0;
        }
      }
    }

    public override void Close()
    {
      // Nothing is held open, so closing only moves the state to the end.
      pc = 6;
    }

    public override bool CheckClose
    {
      get
      {
        // False because this sequence owns no enumerators or other resources that need disposing.
        return false;
      }
    }

    [DebuggerNonUserCode]
    public override string LastGenerated
    {
      get
      {
        return current;
      }
    }

    [DebuggerNonUserCode]
    public override IEnumerator<string> GetFreshEnumerator()
    {
      // Restarts at pc 0 with the same result, so each enumeration re-evaluates every check from
      // the start.
      return new explainModuleCheckFails(result, 0, null);
    }
  }

  /// <summary>
  /// Keeps a mapping only when it satisfies the view model's filter and selector and at least one
  /// of its fields passes containsFields.
  /// </summary>
  [Serializable]
  internal sealed class mappingMatchesFilter : FSharpFunc<TransferFieldMappingViewModel, bool>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public TransferFieldsViewModel viewModel;

    public override bool Invoke(TransferFieldMappingViewModel mapping)
    {
      if (mapping.Satisfies(viewModel.fieldMappingFilter, viewModel.fieldSelector))
      {
        FSharpList<MappableFieldViewModel> list = mapping.Fields;
        return Vm.TransferFields.containsFields(viewModel, list);
      }
      return false;
    }
  }

  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [SpecialName]
  [CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed partial class searchCandidateFields : GeneratedSequenceBase<FieldSymbolNode<SymbolContext>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public TransferFieldsViewModel viewModel;

    /// <summary>
    /// Set of choices to expand; each element triggers a full field search of one table, so a set
    /// holding two choices yields fields from both tables, in the set's enumeration order.
    /// </summary>
    public FSharpSet<FieldMappingChoice> mappings;

    /// <summary>
    /// Passed unchanged to every SearchFields call, for both source and target searches.
    /// </summary>
    public FSharpOption<Guid> searchFromModuleId;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IEnumerator<FieldMappingChoice> mappingEnumerator;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IEnumerator<FieldSymbolNode<SymbolContext>> sourceFieldEnumerator;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IEnumerator<FieldSymbolNode<SymbolContext>> targetFieldEnumerator;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int pc;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FieldSymbolNode<SymbolContext> current;

    public searchCandidateFields(TransferFieldsViewModel viewModel, FSharpSet<FieldMappingChoice> mappings, FSharpOption<Guid> searchFromModuleId, IEnumerator<FieldMappingChoice> mappingEnumerator, IEnumerator<FieldSymbolNode<SymbolContext>> sourceFieldEnumerator, IEnumerator<FieldSymbolNode<SymbolContext>> targetFieldEnumerator, int pc, FieldSymbolNode<SymbolContext> current)
    {
      this.viewModel = viewModel;
      this.mappings = mappings;
      this.searchFromModuleId = searchFromModuleId;
      this.mappingEnumerator = mappingEnumerator;
      this.sourceFieldEnumerator = sourceFieldEnumerator;
      this.targetFieldEnumerator = targetFieldEnumerator;
      this.pc = pc;
      this.current = current;
    }

    /// <summary>
    /// States: 0 opens the mapping enumerator, 1 takes the next choice, 2/3 yield source-table
    /// fields, 4/5 yield target-table fields, 6 is finished.
    /// </summary>
    public override int GenerateNext(ref IEnumerable<FieldSymbolNode<SymbolContext>> next)
    {
      while (true)
      {
        switch (pc)
        {
          case 0:
            // The enumerator over mappings is opened only on the first MoveNext, so building the
            // sequence does no work.
            mappingEnumerator = ((IEnumerable<FieldMappingChoice>)mappings).GetEnumerator();
            pc = 1;
            break;
          case 1:
            if (mappingEnumerator.MoveNext())
            {
              FieldMappingChoice fieldMappingChoice = mappingEnumerator.Current;
              // Tag 1 searches the target table; every other tag searches the source table.
              if (fieldMappingChoice.Tag == 1)
              {
                targetFieldEnumerator = viewModel.context.Symbols.SearchFields(viewModel.targetTableId, searchFromModuleId).GetEnumerator();
                pc = 4;
              }
              else
              {
                sourceFieldEnumerator = viewModel.context.Symbols.SearchFields(viewModel.sourceTableId, searchFromModuleId).GetEnumerator();
                pc = 2;
              }
            }
            else
            {
              // When the choices run out, the mapping enumerator is disposed and cleared before
              // signalling the end, so Close finds nothing left to release.
              pc = 6;
              LanguagePrimitives.IntrinsicFunctions.Dispose(mappingEnumerator);
              mappingEnumerator = null;
              pc = 6;
              current = null;
              return 0;
            }
            break;
          case 2:
          case 3:
            if (sourceFieldEnumerator.MoveNext())
            {
              pc = 3;
              current = sourceFieldEnumerator.Current;
              return 1;
            }
            // An exhausted inner search is disposed and control returns to state 1 to pick the
            // next choice.
            pc = 1;
            LanguagePrimitives.IntrinsicFunctions.Dispose(sourceFieldEnumerator);
            sourceFieldEnumerator = null;
            break;
          case 4:
          case 5:
            if (targetFieldEnumerator.MoveNext())
            {
              pc = 5;
              current = targetFieldEnumerator.Current;
              return 1;
            }
            pc = 1;
            LanguagePrimitives.IntrinsicFunctions.Dispose(targetFieldEnumerator);
            targetFieldEnumerator = null;
            break;
          default:
            current = null;
            return 0;
        }
      }
    }

    /// <summary>
    /// Unwinds from the innermost open enumerator outward until pc is 6, setting pc before each
    /// Dispose so a throwing Dispose is not retried; an exception is kept (unwrapped if it is a
    /// RuntimeWrappedException), the loop continues, and the last error is rethrown once everything
    /// is released.
    /// </summary>
    public override void Close()
    {
      Exception error = null;
      while (pc != 6)
      {
        try
        {
          if (pc == 2 || pc == 3)
          {
            pc = 1;
            LanguagePrimitives.IntrinsicFunctions.Dispose(sourceFieldEnumerator);
          }
          else if (pc == 4 || pc == 5)
          {
            pc = 1;
            LanguagePrimitives.IntrinsicFunctions.Dispose(targetFieldEnumerator);
          }
          if (pc == 1)
          {
            pc = 6;
            LanguagePrimitives.IntrinsicFunctions.Dispose(mappingEnumerator);
          }
          pc = 6;
          current = null;
        }
        catch (Exception ex)
        {
          error = ex is RuntimeWrappedException wrapped ? (Exception)wrapped.WrappedException : ex;
        }
      }
      if (error != null)
      {
        throw error;
      }
    }

    public override bool CheckClose
    {
      get
      {
        // Reports that Close has work to do only mid-enumeration; at 0 nothing is open yet and at
        // 6 everything is released.
        return pc switch
        {
          0 => false,
          6 => false,
          _ => true,
        };
      }
    }

    [DebuggerNonUserCode]
    public override FieldSymbolNode<SymbolContext> LastGenerated
    {
      get
      {
        return current;
      }
    }

    [DebuggerNonUserCode]
    public override IEnumerator<FieldSymbolNode<SymbolContext>> GetFreshEnumerator()
    {
      // A fresh enumerator reuses the inputs but none of the open enumerators, starting again at
      // state 0.
      return new searchCandidateFields(viewModel, mappings, searchFromModuleId, null, null, null, 0, null);
    }
  }

  /// <summary>
  /// Projects a field symbol to its Index, usable as a key or sort value.
  /// </summary>
  [Serializable]
  internal sealed class fieldIndex : FSharpFunc<FieldSymbolNode<SymbolContext>, int>
  {
    [DebuggerNonUserCode]
    internal fieldIndex()
    {
    }

    public override int Invoke(FieldSymbolNode<SymbolContext> _arg1)
    {
      return _arg1.Index;
    }

    internal static readonly fieldIndex Instance = new fieldIndex();
  }

  [Serializable]
  internal sealed class matchesFieldNo : FSharpFunc<FieldSymbolNode<SymbolContext>, bool>
  {
    public int fieldNo;

    [DebuggerNonUserCode]
    internal matchesFieldNo(int fieldNo)
    {
      this.fieldNo = fieldNo;
    }

    public override bool Invoke(FieldSymbolNode<SymbolContext> x)
    {
      // True only when the symbol's Index equals the captured field number.
      return x.Index == fieldNo;
    }
  }

  /// <summary>
  /// Identical test to matchesFieldNo, comparing Index with the captured field number.
  /// </summary>
  [Serializable]
  internal sealed class matchesFieldNoAlt : FSharpFunc<FieldSymbolNode<SymbolContext>, bool>
  {
    public int fieldNo;

    [DebuggerNonUserCode]
    internal matchesFieldNoAlt(int fieldNo)
    {
      this.fieldNo = fieldNo;
    }

    public override bool Invoke(FieldSymbolNode<SymbolContext> x)
    {
      return x.Index == fieldNo;
    }
  }

  [Serializable]
  internal sealed class hasExtensionField : FSharpFunc<TransferFieldMappingViewModel, bool>
  {
    [DebuggerNonUserCode]
    internal hasExtensionField()
    {
    }

    public override bool Invoke(TransferFieldMappingViewModel fm)
    {
      FSharpList<MappableFieldViewModel> fields = fm.Fields;
      // True as soon as any field of the mapping passes isExtensionField; a mapping with no fields
      // gives false.
      return SeqModule.Exists(isExtensionField.Instance, fields);
    }

    internal static readonly hasExtensionField Instance = new hasExtensionField();
  }

  [Serializable]
  internal sealed class isExtensionField : FSharpFunc<MappableFieldViewModel, bool>
  {
    [DebuggerNonUserCode]
    internal isExtensionField()
    {
    }

    public override bool Invoke(MappableFieldViewModel _arg2)
    {
      // A field counts as an extension field when its baseTable differs from definedInObject, the
      // same test containsFields applies.
      return !(_arg2.baseTable == _arg2.definedInObject);
    }

    internal static readonly isExtensionField Instance = new isExtensionField();
  }

  [Serializable]
  internal sealed class filterToInt : FSharpFunc<FieldMappingFilter, int>
  {
    [DebuggerNonUserCode]
    internal filterToInt()
    {
    }

    public override int Invoke(FieldMappingFilter value)
    {
      // Converts the filter enum to its underlying integer value.
      return (int)value;
    }

    internal static readonly filterToInt Instance = new filterToInt();
  }

  [Serializable]
  internal sealed class toggleShowExtExclusive<T> : FSharpFunc<T, Unit>
  {
    public TransferFieldsViewModel viewModel;

    [DebuggerNonUserCode]
    internal toggleShowExtExclusive(TransferFieldsViewModel viewModel)
    {
      this.viewModel = viewModel;
    }

    /// <summary>
    /// Flips the flag through the property setter; unlike the other handlers here it does not call
    /// build.
    /// </summary>
    public override Unit Invoke(T _arg3)
    {
      viewModel.IsExtensionExclusive = !viewModel.IsExtensionExclusive;
      return null;
    }
  }

  [Serializable]
  internal sealed class canToggleSearchAll<T> : FSharpFunc<T, bool>
  {
    public TransferFieldsViewModel viewModel;

    [DebuggerNonUserCode]
    internal canToggleSearchAll(TransferFieldsViewModel viewModel)
    {
      this.viewModel = viewModel;
    }

    public override bool Invoke(T _arg4)
    {
      // Enabled only when the view model has a module id to search from (a non-null option); the
      // command parameter is ignored.
      return viewModel.searchFromModuleId is not null;
    }
  }

  [Serializable]
  internal sealed class toggleSearchAllTransferMetadata<T> : FSharpFunc<T, Unit>
  {
    public TransferFieldsViewModel viewModel;

    [DebuggerNonUserCode]
    internal toggleSearchAllTransferMetadata(TransferFieldsViewModel viewModel)
    {
      this.viewModel = viewModel;
    }

    public override Unit Invoke(T _arg5)
    {
      // Alternates between searching everywhere and the view model's module: e.g. with
      // searchFromModuleId Some g, a current of Some g becomes None, and the next call restores
      // Some g; the view is then rebuilt for the new scope.
      if (viewModel.currentSearchFromModuleId is not null)
      {
        viewModel.currentSearchFromModuleId = null;
      }
      else
      {
        viewModel.currentSearchFromModuleId = viewModel.searchFromModuleId;
      }
      viewModel.build();
      return null;
    }
  }

  [Serializable]
  internal sealed class swapTables<T> : FSharpFunc<T, Unit>
  {
    public TransferFieldsViewModel viewModel;

    [DebuggerNonUserCode]
    internal swapTables(TransferFieldsViewModel viewModel)
    {
      this.viewModel = viewModel;
    }

    public override Unit Invoke(T _arg6)
    {
      // Both ids are read before either is written, so the values trade places; the table
      // references are swapped the same way to stay paired with their ids.
      int num = viewModel.targetTableId;
      int num2 = viewModel.sourceTableId;
      viewModel.sourceTableId = num;
      viewModel.targetTableId = num2;
      ObjectReferenceViewModel objectReferenceViewModel = viewModel.targetTableRef;
      ObjectReferenceViewModel objectReferenceViewModel2 = viewModel.sourceTableRef;
      viewModel.sourceTableRef = objectReferenceViewModel;
      viewModel.targetTableRef = objectReferenceViewModel2;
      // Raises change notice for both tables and for SwapTablesCommand, then rebuilds so the
      // mappings reflect the new direction.
      viewModel.OnPropertiesChanged(new string[3] { "SourceTable", "TargetTable", "SwapTablesCommand" });
      viewModel.build();
      return null;
    }
  }
}
