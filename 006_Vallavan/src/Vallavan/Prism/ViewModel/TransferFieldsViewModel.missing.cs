/*
 * Lists one row per field number across a source table and a target table, with a compatibility
 * check for each number both tables have, behind a filtered view. The constructor sets the search,
 * filter and selector state first and calls build last, because build ends by refreshing the view,
 * and the view's filter closure reads this view model. Each call to build rebuilds every row from
 * currentSearchFromModuleId. RefreshFieldMappingsView then filters the rows again and updates the
 * filter bar's figures.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Syntax;
using TransferFields = global::Prism.Core.Vm.TransferFields;
using TransferClosures = global::Prism.Core.Vm.Closures.TransferFields;

namespace Vallavan.Prism.ViewModel
{
    public sealed partial class TransferFieldsViewModel
    {
        /// <summary>
        /// build tags each source field with sourceTableId and each target field with
        /// targetTableId.
        /// </summary>
        internal int sourceTableId;
        internal int targetTableId;

        /// <summary>
        /// The mapping of the fields of the source table onto the target table's, searched from the
        /// given module (None: from everywhere); every row shows at first.
        /// </summary>
        public TransferFieldsViewModel(IMemorySafeWorkspaceService context, int sourceTableId, int targetTableId, FSharpOption<Guid> searchFromModuleId)
            : base("Transfer fields")
        {
            this.context = context;
            this.sourceTableId = sourceTableId;
            this.targetTableId = targetTableId;
            this.searchFromModuleId = searchFromModuleId;
            // The current module starts as the given one, and build reads only the current one.
            this.currentSearchFromModuleId = searchFromModuleId;
            this.sourceTableRef = (ObjectReferenceViewModel)(object)context.GetObjectReference(sourceTableId);
            this.targetTableRef = (ObjectReferenceViewModel)(object)context.GetObjectReference(targetTableId);
            this.searchExpression = "";
            this.searchExpressionFilter = IdNameFilter.Parse("", TextSearchKind.SubstringWithWildcards, null, null);
            this.applicableMappingFilters = new ObservableCollection<FieldMappingFilter>(Enum.GetValues<FieldMappingFilter>());
            this.fieldMappingFilter = FieldMappingFilter.All;
            this.applicableFieldSelectors = new ObservableCollection<FieldSelector>(Enum.GetValues<FieldSelector>());
            this.fieldSelector = FieldSelector.Any;
            this.fieldMappings = new ObservableCollection<TransferFieldMappingViewModel>();
            this.fieldMappingsView = new ListCollectionView<TransferFieldMappingViewModel, ObservableCollection<TransferFieldMappingViewModel>>(this.fieldMappings);
            // The filter closure holds this view model, so it must be set before build, whose
            // refresh runs it.
            this.fieldMappingsView.Filter = FilterPredicate.Of(new TransferClosures.mappingMatchesFilter { viewModel = this });
            // build goes last, once every field that it and the filter read has been set.
            build();
        }

        /// <summary>
        /// Pairs the two tables' fields by number (each side's own fields and its extensions'),
        /// checks each pair that has both sides, and shows the rows again.
        /// </summary>
        internal void build()
        {
            var symbols = this.context.Symbols;
            // Turns one symbol node into a row side, passing whether the field's class is anything
            // but Normal.
            MappableFieldViewModel field(FieldSymbolNode<SymbolContext> node, int table)
            {
                var definedIn = node.Context.ObjectSymbol;
                return new MappableFieldViewModel(
                    node.TypeDefinition,
                    node.Identifier,
                    node.isObsoleteRemoved,
                    node.FieldClass != FieldClass.Normal,
                    node.Index,
                    definedIn,
                    DeclarationReference.NewExternalReference(symbols.Dereference(definedIn), DeclarationReference.NewFieldDeclarationReference(node.TypedIdentifier)),
                    this.context,
                    table,
                    node.TypeDefinition.ToString());
            }
            // A table's own field and an extension's can share a number, so GroupBy keeps the
            // first node of each number and ToDictionary never sees a duplicate key.
            var sources = getFields(FieldMappingChoice.SourceSet, this.currentSearchFromModuleId)
                .GroupBy(node => node.Index).ToDictionary(g => g.Key, g => field(g.First(), this.sourceTableId));
            var targets = getFields(FieldMappingChoice.TargetSet, this.currentSearchFromModuleId)
                .GroupBy(node => node.Index).ToDictionary(g => g.Key, g => field(g.First(), this.targetTableId));
            // The rows are cleared first, so a second build replaces them and does not append.
            this.fieldMappings.Clear();
            // Takes the union of both key sets in ascending order: with source {1, 2} and target
            // {2, 5}, the rows are 1, 2 and 5, and only row 2 gets a check.
            foreach (var no in sources.Keys.Union(targets.Keys).OrderBy(no => no))
            {
                // TryGetValue leaves null for a number that side lacks, so a one-sided row's check
                // stays None.
                sources.TryGetValue(no, out var source);
                targets.TryGetValue(no, out var target);
                this.fieldMappings.Add(new TransferFieldMappingViewModel
                {
                    fieldNo = no,
                    sourceField = source,
                    targetField = target,
                    check = source != null && target != null
                        ? FSharpOption<TransferFieldsTypeAnalysis.CheckResult>.Some(TransferFieldsTypeAnalysis.Check(source.GetTransferInfo(), target.GetTransferInfo()))
                        : null,
                });
            }
            // Worked out from the new rows before the view is refreshed.
            this.HasExtensionFields = this.fieldMappings.Any(TransferClosures.hasExtensionField.Instance.Invoke);
            RefreshFieldMappingsView();
        }

        /// <summary>Filters the rows again and updates the filter bar's figures.</summary>
        internal void RefreshFieldMappingsView()
        {
            this.fieldMappingsView.Refresh();
            // Read after the refresh, so it sets the filtered count against the count of all rows.
            this.FilterBarRatio = ratio(this.fieldMappingsView.Count, this.fieldMappings.Count);
            // ShowFilterBar is raised here so its bindings read it again after the figures change.
            this.OnPropertyChanged(nameof(ShowFilterBar));
        }
    }
}
