/*
 * Supports a window for transferring fields between a source table and a target table. Each
 * TransferFieldMappingViewModel pairs an optional source field with an optional target field and
 * an optional check result. It derives its flags, its message, its brush and its filter membership
 * from that check. FieldMappingChoice names one side or both sides of a mapping, and
 * TransferFieldsViewModel uses it when it asks TransferFields.enumerateFields for fields.
 * TransferFieldsViewModel holds the two table references, the search text with its parsed filter,
 * the field selector and the mapping collection with a view over it. Its setters refresh that view
 * after each change, and its commands hand the work to functions in TransferFields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Vallavan.Basis;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Syntax;
using TransferFields = global::Prism.Core.Vm.TransferFields;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// One row of the field mapping: an optional source field, an optional target field, a field
    /// number and an optional check result. Every flag, message and brush below reads only the
    /// check and the two fields.
    /// </summary>
    [Serializable]
    public sealed class TransferFieldMappingViewModel : Mvvm.ViewModels.ViewModel
    {
        /// <summary>
        /// Either field may be null; Fields and AssignmentMessage test for that.
        /// </summary>
        internal MappableFieldViewModel targetField;
        internal MappableFieldViewModel sourceField;
        internal int fieldNo;
        /// <summary>
        /// None is null at run time and marks a pair with no check result. IsMapped treats that as
        /// unmapped, and every flag property below then returns false.
        /// </summary>
        internal FSharpOption<TransferFieldsTypeAnalysis.CheckResult> check;

        public int FieldNo
        {
            get
            {
                return fieldNo;
            }
        }
        public MappableFieldViewModel Source
        {
            get
            {
                return sourceField;
            }
        }
        public MappableFieldViewModel Target
        {
            get
            {
                return targetField;
            }
        }

        /// <summary>
        /// Builds a list with the source first and the target second, skipping whichever is null,
        /// so it holds zero, one or two entries. A row with only a target field yields a
        /// one-element list holding the target.
        /// </summary>
        public FSharpList<MappableFieldViewModel> Fields
        {
            get
            {
                var fields = new ListCollector<MappableFieldViewModel>();
                if ((object)this.sourceField != null)
                {
                    fields.Add(this.sourceField);
                }
                if ((object)this.targetField != null)
                {
                    fields.Add(this.targetField);
                }
                return fields.Close();
            }
        }

        /// <summary>
        /// Mapped, TypeMatch and TypeMismatch exclude disqualified rows, while Disqualified,
        /// ModuleMismatch, ObsoleteRemoved and FlowFieldClass require them. TypeMatch and
        /// TypeMismatch together split the Mapped rows. The selector is consulted only by
        /// ObsoleteRemoved, FlowFieldClass and Unmapped, through TransferFields.satisfiesSelector
        /// with the matching check function.
        /// </summary>
        public bool Satisfies(FieldMappingFilter filter, FieldSelector selector)
        {
            var x = this;

            switch (filter)
            {
                case FieldMappingFilter.All:
                    return true;
                case FieldMappingFilter.Mapped:
                    return x.IsMapped && !x.IsDisqualified;
                case FieldMappingFilter.TypeMatch:
                    return x.IsMapped && !x.IsDisqualified && x.IsTypeMatch;
                case FieldMappingFilter.TypeMismatch:
                    return x.IsMapped && !x.IsDisqualified && !x.IsTypeMatch;
                case FieldMappingFilter.Disqualified:
                    return x.IsMapped && x.IsDisqualified;
                case FieldMappingFilter.ModuleMismatch:
                    // A subset of Disqualified: a disqualified row whose module check is anything
                    // other than Match.
                    return x.IsMapped && x.IsDisqualified && !x.IsModuleMatch;
                case FieldMappingFilter.ObsoleteRemoved:
                    // The flag tests run first, so satisfiesSelector is evaluated only for
                    // disqualified rows with an obsolete-removed flag on either side; the
                    // FlowFieldClass case below follows the same order.
                    return x.IsMapped && x.IsDisqualified && x.HasObsoleteRemoved && TransferFields.satisfiesSelector(this, selector, TransferFields.obsoleteRemovedCheck);
                case FieldMappingFilter.FlowFieldClass:
                    return x.IsMapped && x.IsDisqualified && x.HasFlowFieldClass && TransferFields.satisfiesSelector(this, selector, TransferFields.flowFieldClassCheck);
                case FieldMappingFilter.Unmapped:
                    // Disqualification is not tested here because IsDisqualified is false whenever
                    // no check exists.
                    return !x.IsMapped && TransferFields.satisfiesSelector(this, selector, TransferFields.unmappedCheck);
                default:
                    // Any filter value outside the listed cases throws rather than silently
                    // showing or hiding the row.
                    throw new MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\Vm.TransferFields.fs", 295, 14);
            }


        }

        /// <summary>
        /// True exactly when a check result is present; since None is null, a plain null comparison
        /// is enough.
        /// </summary>
        public bool IsMapped
        {
            get
            {
                return this.check != null;
            }
        }
        public bool IsAssignable
        {
            get
            {
                var matchValue = this.check;
                if (matchValue != null)
                {
                    var c = matchValue.Value;
                    return c.IsAssignable;
                }
                else
                {
                    return false;
                }
            }
        }
        public bool IsDisqualified
        {
            get
            {
                if (this.check != null)
                {
                    TransferFieldsTypeAnalysis.CheckResult c = this.check.Value;
                    return c.IsDisqualified;
                }
                else
                {
                    return false;
                }
            }
        }
        public bool IsTypeMatch
        {
            get
            {
                var matchValue = this.check;
                if (matchValue != null)
                {
                    var c = matchValue.Value;
                    // Ok covers accepted size differences and enum coercions as well as identical
                    // types, as typeMessage shows.
                    return c.ForType.IsOk;
                }
                else
                {
                    return false;
                }
            }
        }
        public bool IsModuleMatch
        {
            get
            {
                var matchValue = this.check;
                if (matchValue != null)
                {
                    var c = matchValue.Value;
                    // Uses object.Equals against the Match case, so every other module result,
                    // including Mismatch, counts as no match.
                    return object.Equals(c.ForModule, TransferFieldsTypeAnalysis.ModuleCheckResult.Match);
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// True when either the source or the target is a FlowField class; the target is read only
        /// when the source is not one.
        /// </summary>
        public bool HasFlowFieldClass
        {
            get
            {
                var matchValue = this.check;
                if (matchValue != null)
                {
                    var c = matchValue.Value;
                    bool any;
                    var source = c.Source;
                    if (source.IsFlowFieldClass)
                    {
                        any = true;
                    }
                    else
                    {
                        var target = c.Target;
                        any = target.IsFlowFieldClass;
                    }

                    return any;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Same pattern as HasFlowFieldClass, for the obsolete-removed flag on either side.
        /// </summary>
        public bool HasObsoleteRemoved
        {
            get
            {
                var matchValue = this.check;
                if (matchValue != null)
                {
                    var c = matchValue.Value;
                    bool any;
                    var source = c.Source;
                    if (source.IsObsoleteRemoved)
                    {
                        any = true;
                    }
                    else
                    {
                        var target = c.Target;
                        any = target.IsObsoleteRemoved;
                    }

                    return any;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Picks one message in priority order: first the disqualification messages when either
        /// side is obsolete-removed or a FlowField class, then the type message with a
        /// module-mismatch note, then the plain type message. Without a check it names the missing
        /// side instead.
        /// </summary>
        public string AssignmentMessage
        {
            get
            {
                var x = this;
                var matchValue = this.check;
                if (matchValue != null)
                {
                    var c = matchValue.Value;
                    // Equivalent to HasObsoleteRemoved || HasFlowFieldClass, evaluated directly on
                    // the check value.
                    var hasDisqualifyingFlags =
                        c.Source.IsObsoleteRemoved || c.Source.IsFlowFieldClass
                        || c.Target.IsObsoleteRemoved || c.Target.IsFlowFieldClass;
                    if (hasDisqualifyingFlags)
                    {
                        var vals = TransferFields.disqualificationMessages(c);
                        // The separator goes between items, so two messages give two lines with no
                        // trailing newline.
                        return StringModule.Concat(Environment.NewLine, vals);
                    }
                    else if (object.Equals(c.ForModule, TransferFieldsTypeAnalysis.ModuleCheckResult.Mismatch))
                    {
                        return x.typeMessage(c.ForType) + " - however the fields are from different extensions and the mapping is therefore ignored";
                    }
                    else
                    {
                        return x.typeMessage(c.ForType);
                    }
                }
                else if (this.sourceField != null)
                {
                    // Any row without a check whose sourceField is non-null gets this text,
                    // whatever targetField holds.
                    return "Target field is not defined";
                }
                else
                {
                    // Reached whenever sourceField is null, including when targetField is null as
                    // well.
                    return "Source field is not defined";
                }
            }
        }
        /// <summary>
        /// True only when the type check failed and the module check is Mismatch; a type error with
        /// a matching module gives false.
        /// </summary>
        public bool DiscardMappingDueToIgnoredTypeError
        {
            get
            {
                var matchValue = this.check;
                if (matchValue != null)
                {
                    var c = matchValue.Value;
                    return c.ForType.IsError && object.Equals(c.ForModule, TransferFieldsTypeAnalysis.ModuleCheckResult.Mismatch);
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// A module Mismatch alone is enough here, whatever the type result.
        /// </summary>
        public bool DiscardMappingDueToModuleCheck
        {
            get
            {
                var matchValue = this.check;
                if (matchValue != null)
                {
                    var c = matchValue.Value;
                    return object.Equals(c.ForModule, TransferFieldsTypeAnalysis.ModuleCheckResult.Mismatch);
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Picks one of three skin brushes: the disabled text color with no check, the success
        /// color when the check is assignable, and the caution color for every other checked row.
        /// </summary>
        public SolidColorBrush MappingBrush
        {
            get
            {
                var x = this;
                if (!(this.check != null))
                {
                    return SkinResources.lookupAs<SolidColorBrush>("TextFillColorDisabledBrush");
                }
                else if (x.IsAssignable)
                {
                    return SkinResources.lookupAs<SolidColorBrush>("SystemFillColorSuccessBrush");
                }
                else
                {
                    return SkinResources.lookupAs<SolidColorBrush>("SystemFillColorCautionBrush");
                }
            }
        }
        /// <summary>
        /// Ok results are told apart by kind: a size difference, then an enum coercion, otherwise
        /// an exact type match.
        /// </summary>
        internal string typeMessage(FSharpResult<TransferFieldsTypeAnalysis.TypeAccept, TransferFieldsTypeAnalysis.TypeError> result)
        {
            if (result.IsOk)
            {
                var accept = result.ResultValue;
                if (accept.IsDifferentSize)
                {
                    return "Source dimension fits target dimension";
                }
                else if (accept.IsEnumCoercion)
                {
                    return "Source enum coerced into target enum";
                }
                else
                {
                    return "Types match";
                }
            }
            else if (result.ErrorValue.IsTextOverflow)
            {
                // Only the text-overflow error gets its own label; every other error kind falls
                // through to the mismatch label.
                return "Text overflow";
            }
            else
            {
                return "Types mismatch";
            }

        }

    }

    /// <summary>
    /// A two-valued choice between the source side and the target side, stored as an integer tag: 0
    /// for Source, 1 for Target. Each value is a shared instance, and equality, ordering and
    /// hashing compare only the tag.
    /// </summary>
    [Serializable]
    public sealed class FieldMappingChoice : IEquatable<FieldMappingChoice>, IComparable<FieldMappingChoice>, IComparable, IStructuralEquatable, IStructuralComparable
    {
        internal readonly int _tag;
        /// <summary>
        /// Source and Target return these cached instances, so repeated reads give the same
        /// reference.
        /// </summary>
        internal static readonly FieldMappingChoice _unique_Source = new FieldMappingChoice(0);
        internal static readonly FieldMappingChoice _unique_Target = new FieldMappingChoice(1);

        internal FieldMappingChoice(int _tag)
        {
            this._tag = _tag;
        }
        public static FieldMappingChoice Source
        {
            get
            {
                return _unique_Source;
            }
        }
        public bool IsSource
        {
            get
            {
                return this.Tag == 0;
            }
        }
        public static FieldMappingChoice Target
        {
            get
            {
                return _unique_Target;
            }
        }
        public bool IsTarget
        {
            get
            {
                return this.Tag == 1;
            }
        }
        public int Tag
        {
            get
            {
                return _tag;
            }
        }
        public override string ToString()
        {
            return "FieldMappingChoice { Tag = " + Tag + " }";
        }
        /// <summary>
        /// Orders by tag, so Source sorts before Target. A null argument fails the type test and
        /// the method returns 1.
        /// </summary>
        public int CompareTo(FieldMappingChoice obj)
        {
            if (this is FieldMappingChoice)
            {
                if (obj is FieldMappingChoice)
                {
                    var tag1 = this._tag;
                    var tag2 = obj._tag;
                    if (tag1 == tag2)
                    {
                        return 0;
                    }
                    else
                    {
                        return (tag1 < tag2 ? -1 : 1);
                    }
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                if (obj is FieldMappingChoice)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Casts the argument, so a non-null object of another type throws InvalidCastException,
        /// while null reaches the typed overload and yields 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            return ((FieldMappingChoice)this).CompareTo((FieldMappingChoice)obj);
        }
        /// <summary>
        /// The comparer is never consulted; the result is the same tag ordering as the typed
        /// CompareTo.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            var x = (FieldMappingChoice)obj;
            if (this is FieldMappingChoice)
            {
                if (obj is FieldMappingChoice)
                {
                    var tag1 = this._tag;
                    var tag2 = x._tag;
                    if (tag1 == tag2)
                    {
                        return 0;
                    }
                    else
                    {
                        return (tag1 < tag2 ? -1 : 1);
                    }
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                if (obj is FieldMappingChoice)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// The hash is the tag itself, 0 or 1, whatever comparer is passed, which keeps it in line
        /// with tag-based equality.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this is FieldMappingChoice)
            {
                return this._tag;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Goes through the comparer overload, so both hash paths give the same value.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Equal exactly when the tags match; null never equals an instance.
        /// </summary>
        public bool Equals(FieldMappingChoice obj, IEqualityComparer comp)
        {
            if (this is FieldMappingChoice)
            {
                if (obj is FieldMappingChoice)
                {
                    var tag1 = this._tag;
                    var tag2 = obj._tag;
                    return tag1 == tag2;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return !(obj is FieldMappingChoice);
            }
        }
        /// <summary>
        /// Any argument that is not a FieldMappingChoice, including null, yields false before any
        /// tag is compared.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            var y = this;
            var yT = obj as FieldMappingChoice;

            if (yT != null)
            {
                var x = yT;
                return y.Equals(x, comp);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Builds a fresh set holding both sides on every read; sets are ordered by CompareTo, so
        /// enumeration yields Source and then Target.
        /// </summary>
        public static FSharpSet<FieldMappingChoice> All
        {
            get
            {
                return new FSharpSet<FieldMappingChoice>(ListModule.OfArray<FieldMappingChoice>(new FieldMappingChoice[] { FieldMappingChoice.Source, FieldMappingChoice.Target }));
            }
        }
        /// <summary>
        /// Each read builds a new one-element set containing only Source; TargetSet below does the
        /// same for Target.
        /// </summary>
        public static FSharpSet<FieldMappingChoice> SourceSet
        {
            get
            {
                return SetModule.Add<FieldMappingChoice>(FieldMappingChoice.Source, SetModule.Empty<FieldMappingChoice>());
            }
        }
        public static FSharpSet<FieldMappingChoice> TargetSet
        {
            get
            {
                return SetModule.Add<FieldMappingChoice>(FieldMappingChoice.Target, SetModule.Empty<FieldMappingChoice>());
            }
        }
        public bool Equals(FieldMappingChoice obj)
        {
            if (this is FieldMappingChoice)
            {
                if (obj is FieldMappingChoice)
                {
                    var tag1 = this._tag;
                    var tag2 = obj._tag;
                    return tag1 == tag2;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return !(obj is FieldMappingChoice);
            }
        }
        /// <summary>
        /// Delegates to the typed Equals after the type test, so both Equals overloads agree.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            var objT = obj as FieldMappingChoice;
            if (objT != null)
            {
                var x = objT;
                return this.Equals(x);
            }
            else
            {
                return false;
            }
        }
    }

    [Serializable]
    public sealed partial class TransferFieldsViewModel : WindowViewModel
    {
        /// <summary>
        /// The setters below refresh the mapping view after every change that can alter which rows
        /// are visible.
        /// </summary>
        internal FSharpOption<Guid> searchFromModuleId;
        internal IMemorySafeWorkspaceService context;
        internal ObjectReferenceViewModel sourceTableRef;
        internal ObjectReferenceViewModel targetTableRef;
        internal FSharpOption<Guid> currentSearchFromModuleId;
        internal string searchExpression;
        /// <summary>
        /// Parsed form of searchExpression; only the SearchExpression setter rebuilds it, so both
        /// stay in step only while the text is changed through that property.
        /// </summary>
        internal IdNameFilter searchExpressionFilter;
        internal bool isExtensionExclusive;
        internal bool hasExtensionFields;
        internal ObservableCollection<FieldMappingFilter> applicableMappingFilters;
        internal FieldMappingFilter fieldMappingFilter;
        internal ObservableCollection<FieldSelector> applicableFieldSelectors;
        internal FieldSelector fieldSelector;
        internal double filterBarRatio;
        /// <summary>
        /// Holds every row, while fieldMappingsView wraps it; ShowFilterBar compares the counts of
        /// the two.
        /// </summary>
        internal ObservableCollection<TransferFieldMappingViewModel> fieldMappings;
        internal ListCollectionView<TransferFieldMappingViewModel, ObservableCollection<TransferFieldMappingViewModel>> fieldMappingsView;

        public ListCollectionView<TransferFieldMappingViewModel, ObservableCollection<TransferFieldMappingViewModel>> FieldMappingsView
        {
            get
            {
                return fieldMappingsView;
            }
        }
        public ObjectReferenceViewModel SourceTable
        {
            get
            {
                return sourceTableRef;
            }
        }
        public ObjectReferenceViewModel TargetTable
        {
            get
            {
                return targetTableRef;
            }
        }
        public string SearchExpression
        {
            get
            {
                return searchExpression;
            }
            // When SetAndThen reports a change, the text is reparsed, the parse errors are
            // attached to SearchExpression, and only then is the view refreshed, so the refresh
            // runs with the new filter. Setting the same text again does nothing.
            set
            {
                if (this.SetAndThen<String>(ref searchExpression, value, "SearchExpression"))
                {
                    searchExpressionFilter = IdNameFilter.Parse(searchExpression, TextSearchKind.SubstringWithWildcards, null, null);
                    this.DataErrorInfo.SetErrors(searchExpressionFilter.ValidationErrors, "SearchExpression");
                    this.RefreshFieldMappingsView();
                }
            }
        }
        public bool HasExtensionFields
        {
            get
            {
                return hasExtensionFields;
            }
            // Raises change notification only; unlike IsExtensionExclusive, it does not refresh
            // the view.
            set
            {
                this.Set<bool>(ref hasExtensionFields, value, "HasExtensionFields");
            }
        }
        public bool IsExtensionExclusive
        {
            get
            {
                return isExtensionExclusive;
            }
            set
            {
                // Refreshes only when SetAndThen reports that the value actually changed.
                if (this.SetAndThen<Boolean>(ref isExtensionExclusive, value, "IsExtensionExclusive"))
                {
                    this.RefreshFieldMappingsView();
                }
            }
        }
        public ObservableCollection<FieldMappingFilter> ApplicableFieldMappingFilters
        {
            get
            {
                return applicableMappingFilters;
            }
        }
        public FieldMappingFilter FieldMappingFilter
        {
            get
            {
                return fieldMappingFilter;
            }
        }
        public ObservableCollection<FieldSelector> ApplicableFieldSelectors
        {
            get
            {
                return applicableFieldSelectors;
            }
        }
        public FieldSelector FieldSelector
        {
            get
            {
                return fieldSelector;
            }
            // Satisfies passes the selector to some filters, so a new selector can change which
            // rows are visible, and the view is refreshed on change.
            set
            {
                if (this.SetAndThen<FieldSelector>(ref fieldSelector, value, "FieldSelector"))
                {
                    this.RefreshFieldMappingsView();
                }
            }
        }
        /// <summary>
        /// Each read wraps TransferFields.isExtensionExclusiveToggled in a new synchronous command
        /// with no can-execute predicate.
        /// </summary>
        public IRelayCommand<Object> IsExtensionExclusiveToggledCommand
        {
            get
            {
                return Command.Sync<object>(TransferFields.isExtensionExclusiveToggled<object>(this), null);
            }
        }
        /// <summary>
        /// True when the setting is on and the view holds fewer rows than the full collection. For
        /// example, 40 visible rows out of 50 gives true, and 50 out of 50 gives false.
        /// </summary>
        public bool ShowFilterBar
        {
            get
            {
                return PrismSettings.Instance.FindUsagesShowFilterRatioBar && fieldMappingsView.Count < fieldMappings.Count;
            }
        }
        public double FilterBarRatio
        {
            get
            {
                return filterBarRatio;
            }
            set
            {
                this.Set<double>(ref filterBarRatio, value, "FilterBarRatio");
            }
        }
        /// <summary>
        /// Unlike the other commands, this one passes canToggleModule as its can-execute predicate,
        /// so bound controls follow whether toggling is allowed.
        /// </summary>
        public IRelayCommand<Object> ToggleModuleCommand
        {
            get
            {
                return Command.Sync<object>(TransferFields.toggleModule<object>(this), FSharpOption<FSharpFunc<object, bool>>.Some(TransferFields.canToggleModule<object>(this)));
            }
        }
        /// <summary>
        /// A new command is built on every read, as for the other command properties; the swap
        /// itself happens in TransferFields.swapTables.
        /// </summary>
        public IRelayCommand<Object> SwapTablesCommand
        {
            get
            {
                return Command.Sync<object>(TransferFields.swapTables<object>(this), null);
            }
        }

        /// <summary>
        /// Returns n divided by total as a double, with 0.0 for a zero total so no NaN or infinity
        /// appears. ratio(10, 40) gives 0.25, and ratio(3, 0) gives 0.0.
        /// </summary>
        internal double ratio(int n, int total)
        {
            if (total == 0)
            {
                return 0.0d;
            }
            else
            {
                return (double)n / (double)total;
            }
        }

        /// <summary>
        /// Passes this view model, the requested sides and the optional module id straight to
        /// TransferFields.enumerateFields, which does the enumeration.
        /// </summary>
        internal IEnumerable<FieldSymbolNode<SymbolContext>> getFields(FSharpSet<FieldMappingChoice> mappings, FSharpOption<Guid> searchFromModuleId)
        {
            return TransferFields.enumerateFields(this, mappings, searchFromModuleId);
        }

    }
}
