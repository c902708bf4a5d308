/*
 * Sets up an object page's model and lays out its declarations. The constructor starts every
 * per-kind list empty and the namespace and request-page slots null. Sections then yields them in
 * one fixed order, turning each optional slot into a one-element list when it is set. Update and
 * Outline both walk Sections and then the inherited procedure groups, so the page and the outline
 * keep the same order. Update turns each non-empty list into a titled child through AddSection,
 * recording the titles in tops and their shortcuts in shortcuts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Basis.Cleanup;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// The object page's construction and the tree it shows: a titled section for each kind of
    /// declaration the object has, in the order the object is read, with a shortcut to each section.
    /// </summary>
    public sealed partial class ObjectViewModel
    {
        public ObjectViewModel(ObjectContextViewModel context, ObjectReferenceViewModel reference)
        {
            Initialize(context, OutlineNodeKind.Object);
            this.context = context;
            this.reference = reference;
            this.usage = ResourceTracker.CreateSync<ObjectViewModel>();
            this.shortcuts = new ObservableCollection<DeclarationGroupShortcutViewModel>();
            this.tops = new List<TopViewModel>();
            // Null marks that the object has no namespace declaration; Sections skips it until it
            // is set.
            this.namespaceDeclaration = null;
            this.usingDirectives = new List<UsingDirectiveViewModel>();
            this.implementsInterfaces = new List<ImplementsInterfaceViewModel>();
            this.extendsObjects = new List<ExtendsObjectViewModel>();
            this.customizesObjects = new List<CustomizesObjectViewModel>();
            this.interfaceImplementations = new List<InterfaceImplementationViewModel>();
            this.interfaceExtendedBys = new List<InterfaceExtendedByViewModel>();
            this.inheritedProcedureGroups = new List<Tuple<InheritedFromViewModel, List<ProcedureViewModel>>>();
            this.objectExtensions = new List<ExtensionViewModel>();
            this.objectCustomizations = new List<CustomizationViewModel>();
            this.properties = new List<PropertyViewModel>();
            this.textConstants = new List<TextConstViewModel>();
            this.variables = new List<VariableViewModel>();
            this.fieldGroups = new List<FieldGroupViewModel>();
            this.fieldGroupModifications = new List<FieldGroupModificationViewModel>();
            this.keys = new List<KeyViewModel>();
            this.triggers = new List<ObjectTriggerViewModel>();
            this.databaseTriggerEvents = new List<DatabaseTriggerEventViewModel>();
            this.pageTriggerEvents = new List<PageTriggerEventViewModel>();
            this.fields = new List<FieldViewModel>();
            this.systemFields = new List<SystemFieldViewModel>();
            this.fieldModifications = new List<FieldModificationViewModel>();
            this.procedures = new List<ProcedureViewModel>();
            this.events = new List<EventViewModel>();
            this.enumValues = new List<EnumValueViewModel>();
            this.dotNetAssemblies = new List<DotNetAssemblyViewModel>();
            this.pageControlAreas = new List<PageControlAreaViewModel>();
            this.actionChanges = new List<ActionChangeViewModel>();
            this.pageActionAreas = new List<PageActionAreaViewModel>();
            this.controlChanges = new List<ControlChangeViewModel>();
            this.pageViews = new List<PageViewViewModel>();
            this.pageViewChanges = new List<ViewChangeViewModel>();
            this.analysisViews = new List<AnalysisViewViewModel>();
            this.analysisViewChanges = new List<AnalysisViewChangeViewModel>();
            this.reportDataItems = new List<ReportDataItemViewModel>();
            this.reportLayouts = new List<ReportLayoutViewModel>();
            this.reportLabels = new List<ReportLabelViewModel>();
            this.reportDataItemChanges = new List<ReportDataItemChangeViewModel>();
            this.queryDataItems = new List<QueryDataItemViewModel>();
            this.xmlPortNodes = new List<XmlPortNodeViewModel>();
            this.requestPage = null;
            this.requestPageExtension = null;
            // One text search is shared by both usage lists below, so a search text filters the
            // usages and the usings together. Both also take the workspace's dependency list
            // settings, so a grouping change rebuilds both trees.
            this.dependencyTextSearch = new TextSearchViewModel(global::h.ae.Container.ObjectUsageTextFilter<object>.Instance);
            this.objectUsages = new ObjectUsageListViewModel(this.dependencyTextSearch, context.workspace.Value.DependencyListSettings);
            this.objectUsings = new ObjectUsageListViewModel(this.dependencyTextSearch, context.workspace.Value.DependencyListSettings);
        }

        /// <summary>The object's declarations, section by section, in the order the page shows them.</summary>
        internal IEnumerable<IReadOnlyList<DeclarationViewModel>> Sections()
        {
            if (this.namespaceDeclaration is { } ns) yield return new DeclarationViewModel[] { ns.Value };
            // Lists are yielded even when empty; AddSection drops the empty ones, so the page
            // shows only sections that have declarations.
            yield return this.usingDirectives;
            yield return this.implementsInterfaces;
            yield return this.extendsObjects;
            yield return this.customizesObjects;
            yield return this.interfaceImplementations;
            yield return this.interfaceExtendedBys;
            yield return this.objectExtensions;
            yield return this.objectCustomizations;
            yield return this.properties;
            yield return this.fields;
            yield return this.systemFields;
            yield return this.fieldModifications;
            yield return this.keys;
            yield return this.fieldGroups;
            yield return this.fieldGroupModifications;
            yield return this.enumValues;
            yield return this.pageControlAreas;
            yield return this.controlChanges;
            yield return this.pageActionAreas;
            yield return this.actionChanges;
            yield return this.pageViews;
            yield return this.pageViewChanges;
            yield return this.analysisViews;
            yield return this.analysisViewChanges;
            yield return this.reportDataItems;
            yield return this.reportDataItemChanges;
            yield return this.reportLabels;
            yield return this.reportLayouts;
            yield return this.queryDataItems;
            yield return this.xmlPortNodes;
            // The request page and its extension sit after the XmlPort nodes and before the
            // triggers, so that is where they appear on the page and in the outline.
            if (this.requestPage is { } rp) yield return new DeclarationViewModel[] { rp.Value };
            if (this.requestPageExtension is { } rpe) yield return new DeclarationViewModel[] { rpe.Value };
            yield return this.triggers;
            yield return this.databaseTriggerEvents;
            yield return this.pageTriggerEvents;
            yield return this.dotNetAssemblies;
            yield return this.variables;
            yield return this.textConstants;
            yield return this.procedures;
            yield return this.events;
        }

        /// <summary>
        /// Rebuilds the page: each non-empty section under its title (named for its kind, in the
        /// plural), each declaration after its static analysis, and procedures inherited from an
        /// interface under a title naming the interface; the shortcuts follow the titles.
        /// </summary>
        internal void Update()
        {
            // Clearing the children, tops and shortcuts first makes Update repeatable: without it,
            // a second call would append a second copy of every section.
            this.ClearChildren();
            this.tops.Clear();
            this.shortcuts.Clear();
            // One ref cell is handed to every AddSection call of this rebuild, own sections and
            // inherited groups alike, so any change one call makes to it is seen by the next. It
            // starts false for the first section.
            var topSpaceBefore = new FSharpRef<bool>(false);
            foreach (var section in Sections())
                AddSection(section, null, topSpaceBefore);
            // Inherited procedure groups are added after all of the object's own sections, each as
            // its own titled section.
            foreach (var group in this.inheritedProcedureGroups)
                AddSection(group.Item2, group.Item1, topSpaceBefore);
            // cached is set only once the whole rebuild has run.
            this.cached = true;
        }

        /// <summary>
        /// A section: a spacer after the one before, its title, each declaration under it (its
        /// static analysis and annotations above it), and its shortcut.
        /// </summary>
        internal void AddSection(IReadOnlyList<DeclarationViewModel> items, InheritedFromViewModel inheritedFrom, FSharpRef<bool> topSpaceBefore)
        {
            // An empty list adds nothing: no spacer, no title and no shortcut, and topSpaceBefore
            // is left untouched.
            if (items.Count == 0)
                return;
            af.ae.Container.AddSpacerIfNeeded(this, topSpaceBefore, null);
            // The section's kind is read from its first item, so every item in a list is taken to
            // share one kind. The title is built from the kind's CollectionType, not from the kind
            // itself.
            var kind = items[0].OutlineDescriptor.kind;
            var name = new OutlineNodeDescriptor(kind.CollectionType, OutlineNodeAttrs.None).ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(true));
            var top = new TopViewModel
            {
                context = this.context,
                outlineNodeType = FSharpOption<OutlineNodeKind>.Some(kind),
                inheritedFrom = inheritedFrom is null ? null : FSharpOption<InheritedFromViewModel>.Some(inheritedFrom),
                fmtName = inheritedFrom is null ? name : name + " (" + inheritedFrom.objectRef.Name + ")",
            };
            // The title is both a child of the page and kept in tops, which Update clears together
            // with the children.
            this.AddChild(top);
            this.tops.Add(top);
            foreach (var item in items)
                af.ae.Container.AddDeclaration(top, item);
            // Only items that are DeclarationLinkableViewModel are passed for the shortcut; the
            // other items still sit under the title but are left out of the shortcut's items.
            af.ae.Container.AddShortcut(this, kind, items.OfType<DeclarationLinkableViewModel>());
        }

        /// <summary>The object's outline: its own entry with every section's declarations under it, in the page's order.</summary>
        public override void Outline(OutlineWriter writer)
        {
            // StartWriteOutline and StopWriteOutline bracket the sections. The sections follow the
            // same Sections order as Update, with inherited groups last, so the outline and the
            // page list the declarations alike.
            writer.StartWriteOutline(this.context, this.OutlineDescriptor, this);
            foreach (var section in Sections())
                this.WriteItemsOutline(writer, section);
            foreach (var group in this.inheritedProcedureGroups)
                this.WriteItemsOutline(writer, group.Item2);
            writer.StopWriteOutline();
        }
    }
}
