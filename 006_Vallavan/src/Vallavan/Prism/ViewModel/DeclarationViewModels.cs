/*
 * Tree view models for report change nodes (add columns, add data items, modify a data item) and
 * for query nodes (data item, column, filter). Each class keeps its children in one or more typed
 * lists that its Add methods append to, and each append clears a cached flag. Snapshot calls
 * Update only while that flag is false; Update rebuilds the node's child collection from the lists
 * and sets the flag again. Outline writes the same lists to an OutlineWriter between a
 * StartWriteOutline and StopWriteOutline pair. UIClone builds a fresh node from the constructor
 * values, optionally with another context, and carries over the link and static analysis.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel {
  [Serializable]
  [global::Microsoft.FSharp.Core.Sealed]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public sealed partial class AddColumnsReportChangeViewModel : ReportDataItemChangeViewModel {
        /// <summary>
        /// Stores a header builder lambda that captures this, so the header it produces refers back
        /// to this node. Initialize receives the outline kind that SyntaxName also uses. The column
        /// list starts empty, so a Snapshot right after construction clears the children and writes
        /// none.
        /// </summary>
        public AddColumnsReportChangeViewModel(ObjectContextViewModel context, Identifier anchorId)
        {
            this.headerUI = new ViewUI(() => new global::Vallavan.Prism.Container.AddColumnsReportChangeHeaderBuilder { @this = this, this0 = new FSharpRef<AddColumnsReportChangeViewModel>(this) }.Invoke(null));
            Initialize(context, OutlineNodeKind.ReportAddColumns);
            this.context = context;
            this.anchorId = anchorId;
            this.columns = new List<ReportColumnViewModel>();
        }

    internal ObjectContextViewModel context;

    internal Identifier anchorId;

    /// <summary>
    /// False until the first Update, because a bool field defaults to false, so the first Snapshot
    /// always rebuilds. AddColumn resets it to false.
    /// </summary>
    internal bool cached;

    /// <summary>
    /// Kept in insertion order. Update and Outline both read this list directly, so whatever order
    /// columns are added in is the order shown.
    /// </summary>
    internal List<ReportColumnViewModel> columns;

    internal ViewUI headerUI;

    public override bool IsHeader {
      get {
        return true;
      }
    }

    /// <summary>
    /// Overrides the base member to give this node's display name.
    /// </summary>
    public override string SyntaxName {
      get {
        OutlineNodeKind addColumns = OutlineNodeKind.ReportAddColumns;
        OutlineNodeAttrs none = OutlineNodeAttrs.None;
        // Each DefaultArg is given a Some value, so it returns that value and the fallback is
        // never used. The call therefore passes true, false and no attributes, and the name is the
        // same for every instance.
        return OutlineNodeKind.ToPrettyStringWithAttrs(addColumns, none, Operators.DefaultArg(FSharpOption<bool>.Some(true), false), Operators.DefaultArg(FSharpOption<bool>.Some(false), false));
      }
    }

    /// <summary>
    /// Returns whatever headerUI.Value yields; the element comes from the builder lambda stored by
    /// the constructor.
    /// </summary>
    public UIElement HeaderUI {
      get {
        return headerUI.Value;
      }
    }

    /// <summary>
    /// Clears the children first, so calling this twice does not duplicate them. It then writes the
    /// columns as declarations and only afterwards marks the node as up to date.
    /// </summary>
    internal void Update() {
      AddColumnsReportChangeViewModel addColumnsReportChangeViewModel = this;
      ClearChildren();
      addColumnsReportChangeViewModel.WriteDeclarations<ReportColumnViewModel>(columns);
      cached = true;
    }

    /// <summary>
    /// Does nothing while cached is true, so repeated calls between AddColumn calls cost nothing.
    /// Columns added after the last Update appear among the children only after the next Snapshot.
    /// </summary>
    public void Snapshot() {
      AddColumnsReportChangeViewModel addColumnsReportChangeViewModel = this;
      if (!cached) {
        addColumnsReportChangeViewModel.Update();
      }
    }

    /// <summary>
    /// A null option is the F# None, which keeps the current context; otherwise the supplied
    /// context replaces it. The clone gets the same anchor but an empty column list and cached set
    /// to false, so its columns are not copied.
    /// </summary>
    public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt) {
      ObjectContextViewModel value = context;
      if (replaceContextOpt != null) {
        value = replaceContextOpt.Value;
      }
      ObjectContextViewModel newContext = value;
      AddColumnsReportChangeViewModel addColumnsReportChangeViewModel = new AddColumnsReportChangeViewModel(newContext, anchorId);
      DeclarationLinkViewModel declarationLinkViewModel = link;
      // Set is given a reference to the clone's own field and the property name, so the link
      // object itself is shared with this node and not duplicated.
      addColumnsReportChangeViewModel.Set(ref addColumnsReportChangeViewModel.link, declarationLinkViewModel, "Link");
      DeclarationStaticAnalysisViewModel declarationStaticAnalysisViewModel = staticAnalysis;
      addColumnsReportChangeViewModel.Set(ref addColumnsReportChangeViewModel.staticAnalysis, declarationStaticAnalysisViewModel, "StaticAnalysis");
      return addColumnsReportChangeViewModel;
    }

    /// <summary>
    /// Reads the column list directly, not the built children, so the outline is complete even when
    /// Snapshot has not run since the last AddColumn.
    /// </summary>
    public override void Outline(OutlineWriter writer) {
      AddColumnsReportChangeViewModel addColumnsReportChangeViewModel = this;
      writer.StartWriteOutline(context, OutlineDescriptor, this);
      addColumnsReportChangeViewModel.WriteItemsOutline<ReportColumnViewModel>(writer, columns);
      writer.StopWriteOutline();
    }

    /// <summary>
    /// Only appends and marks the cache stale. The child collection stays unchanged until Snapshot
    /// or Update runs.
    /// </summary>
    public void AddColumn(ReportColumnViewModel item) {
      columns.Add(item);
      cached = false;
    }
  }

  [Serializable]
  [global::Microsoft.FSharp.Core.Sealed]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public sealed partial class AddDataItemsReportChangeViewModel : ReportDataItemChangeViewModel {
        /// <summary>
        /// Same pattern as the add-columns node, with a positioning value that SyntaxName,
        /// PositioningArrow and UIClone all read.
        /// </summary>
        public AddDataItemsReportChangeViewModel(ObjectContextViewModel context, Identifier anchorId, Positioning positioning)
        {
            this.headerUI = new ViewUI(() => new global::Vallavan.Prism.Container.AddDataItemsReportChangeHeaderBuilder { @this = this, this0 = new FSharpRef<AddDataItemsReportChangeViewModel>(this) }.Invoke(null));
            Initialize(context, OutlineNodeKind.ReportAddDataItems);
            this.context = context;
            this.anchorId = anchorId;
            this.positioning = positioning;
            this.dataItems = new List<ReportDataItemViewModel>();
        }

    /// <summary>
    /// Fixed at construction. It is passed unchanged into clones and is never reassigned.
    /// </summary>
    internal Positioning positioning;

    internal ObjectContextViewModel context;

    internal Identifier anchorId;

    /// <summary>
    /// Starts false and is reset by AddDataItem, so the first Snapshot and any Snapshot after an
    /// addition rebuild the children.
    /// </summary>
    internal bool cached;

    internal List<ReportDataItemViewModel> dataItems;

    internal ViewUI headerUI;

    public override bool IsHeader {
      get {
        return true;
      }
    }

    public override string SyntaxName {
      get {
        // Unlike the add-columns and modify nodes, which pass no attributes, this builds a
        // descriptor whose attributes come from the positioning. Two nodes that differ only in
        // positioning can therefore show different names.
        return new OutlineNodeDescriptor(OutlineNodeKind.ReportAddDataItems, OutlineNodeAttrsModule.OfPositioning(positioning)).ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(false));
      }
    }

    public UIElement HeaderUI {
      get {
        return headerUI.Value;
      }
    }

    public Positioning Positioning {
      get {
        return positioning;
      }
    }

    /// <summary>
    /// A single character derived from the positioning by Extensions.PositioningArrow, suited to a
    /// compact header.
    /// </summary>
    public char PositioningArrow {
      get {
        return Extensions.PositioningArrow(positioning);
      }
    }

    /// <summary>
    /// Clears the children and then writes the data items in list order. The cached flag is set
    /// only after writing finishes.
    /// </summary>
    internal void Update() {
      AddDataItemsReportChangeViewModel addDataItemsReportChangeViewModel = this;
      ClearChildren();
      addDataItemsReportChangeViewModel.WriteDeclarations<ReportDataItemViewModel>(dataItems);
      cached = true;
    }

    /// <summary>
    /// Rebuilds only when a data item was added since the last Update.
    /// </summary>
    public void Snapshot() {
      AddDataItemsReportChangeViewModel addDataItemsReportChangeViewModel = this;
      if (!cached) {
        addDataItemsReportChangeViewModel.Update();
      }
    }

    /// <summary>
    /// Passes the same anchor and positioning to the new node. The data item list is not copied, so
    /// the clone starts with no data items.
    /// </summary>
    public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt) {
      ObjectContextViewModel value = context;
      if (replaceContextOpt != null) {
        value = replaceContextOpt.Value;
      }
      ObjectContextViewModel newContext = value;
      AddDataItemsReportChangeViewModel addDataItemsReportChangeViewModel = new AddDataItemsReportChangeViewModel(newContext, anchorId, positioning);
      DeclarationLinkViewModel declarationLinkViewModel = link;
      addDataItemsReportChangeViewModel.Set(ref addDataItemsReportChangeViewModel.link, declarationLinkViewModel, "Link");
      DeclarationStaticAnalysisViewModel declarationStaticAnalysisViewModel = staticAnalysis;
      addDataItemsReportChangeViewModel.Set(ref addDataItemsReportChangeViewModel.staticAnalysis, declarationStaticAnalysisViewModel, "StaticAnalysis");
      return addDataItemsReportChangeViewModel;
    }

    /// <summary>
    /// Walks the data item list directly, bracketed by Start and Stop calls that must stay paired
    /// around the items.
    /// </summary>
    public override void Outline(OutlineWriter writer) {
      AddDataItemsReportChangeViewModel addDataItemsReportChangeViewModel = this;
      writer.StartWriteOutline(context, OutlineDescriptor, this);
      addDataItemsReportChangeViewModel.WriteItemsOutline<ReportDataItemViewModel>(writer, dataItems);
      writer.StopWriteOutline();
    }

    /// <summary>
    /// Appends without touching the child collection and marks the cache stale.
    /// </summary>
    public void AddDataItem(ReportDataItemViewModel item) {
      dataItems.Add(item);
      cached = false;
    }
  }

  [Serializable]
  [global::Microsoft.FSharp.Core.Sealed]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public sealed partial class ModifyDataSetItemReportChangeViewModel : ReportDataItemChangeViewModel {
        /// <summary>
        /// Holds two child lists, properties and triggers, both empty at first. The outline kind
        /// given to Initialize matches the one SyntaxName formats.
        /// </summary>
        public ModifyDataSetItemReportChangeViewModel(ObjectContextViewModel context, Identifier anchorId)
        {
            this.headerUI = new ViewUI(() => new global::Vallavan.Prism.Container.ModifyDataSetItemReportChangeHeaderBuilder { @this = this, this0 = new FSharpRef<ModifyDataSetItemReportChangeViewModel>(this) }.Invoke(null));
            Initialize(context, OutlineNodeKind.ReportModifyDataItem);
            this.context = context;
            this.anchorId = anchorId;
            this.properties = new List<PropertyViewModel>();
            this.triggers = new List<TriggerViewModel>();
        }

    internal ObjectContextViewModel context;

    internal Identifier anchorId;

    /// <summary>
    /// Shared by both lists: adding either a property or a trigger makes the node stale.
    /// </summary>
    internal bool cached;

    internal List<PropertyViewModel> properties;

    internal List<TriggerViewModel> triggers;

    internal ViewUI headerUI;

    public override bool IsHeader {
      get {
        return true;
      }
    }

    public UIElement HeaderUI {
      get {
        return headerUI.Value;
      }
    }

    public override string SyntaxName {
      get {
        OutlineNodeKind modifyDataItem = OutlineNodeKind.ReportModifyDataItem;
        OutlineNodeAttrs none = OutlineNodeAttrs.None;
        // Both DefaultArg calls receive Some, so they return true and false, and no attributes are
        // passed. The result does not depend on any field.
        return OutlineNodeKind.ToPrettyStringWithAttrs(modifyDataItem, none, Operators.DefaultArg(FSharpOption<bool>.Some(true), false), Operators.DefaultArg(FSharpOption<bool>.Some(false), false));
      }
    }

    /// <summary>
    /// Writes properties before triggers. The children therefore always list every property ahead
    /// of every trigger, whatever order the Add calls came in. For example, adding trigger T and
    /// then property P still yields P, T.
    /// </summary>
    internal void Update() {
      ModifyDataSetItemReportChangeViewModel modifyDataSetItemReportChangeViewModel = this;
      ClearChildren();
      modifyDataSetItemReportChangeViewModel.WriteDeclarations<PropertyViewModel>(properties);
      modifyDataSetItemReportChangeViewModel.WriteDeclarations<TriggerViewModel>(triggers);
      cached = true;
    }

    /// <summary>
    /// Calls Update only when an AddProperty or AddTrigger has happened since the last rebuild.
    /// </summary>
    public void Snapshot() {
      ModifyDataSetItemReportChangeViewModel modifyDataSetItemReportChangeViewModel = this;
      if (!cached) {
        modifyDataSetItemReportChangeViewModel.Update();
      }
    }

    /// <summary>
    /// Reuses the anchor and optionally swaps the context. Properties and triggers are not carried
    /// over to the clone.
    /// </summary>
    public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt) {
      ObjectContextViewModel value = context;
      if (replaceContextOpt != null) {
        value = replaceContextOpt.Value;
      }
      ObjectContextViewModel newContext = value;
      ModifyDataSetItemReportChangeViewModel modifyDataSetItemReportChangeViewModel = new ModifyDataSetItemReportChangeViewModel(newContext, anchorId);
      DeclarationLinkViewModel declarationLinkViewModel = link;
      modifyDataSetItemReportChangeViewModel.Set(ref modifyDataSetItemReportChangeViewModel.link, declarationLinkViewModel, "Link");
      DeclarationStaticAnalysisViewModel declarationStaticAnalysisViewModel = staticAnalysis;
      modifyDataSetItemReportChangeViewModel.Set(ref modifyDataSetItemReportChangeViewModel.staticAnalysis, declarationStaticAnalysisViewModel, "StaticAnalysis");
      return modifyDataSetItemReportChangeViewModel;
    }

    /// <summary>
    /// Follows the same properties-then-triggers order as Update, so the outline and the child
    /// collection agree.
    /// </summary>
    public override void Outline(OutlineWriter writer) {
      ModifyDataSetItemReportChangeViewModel modifyDataSetItemReportChangeViewModel = this;
      writer.StartWriteOutline(context, OutlineDescriptor, this);
      modifyDataSetItemReportChangeViewModel.WriteItemsOutline<PropertyViewModel>(writer, properties);
      modifyDataSetItemReportChangeViewModel.WriteItemsOutline<TriggerViewModel>(writer, triggers);
      writer.StopWriteOutline();
    }

    public void AddProperty(PropertyViewModel item) {
      properties.Add(item);
      cached = false;
    }

    /// <summary>
    /// Marks the same shared cache flag as AddProperty.
    /// </summary>
    public void AddTrigger(TriggerViewModel item) {
      triggers.Add(item);
      cached = false;
    }
  }

  [Serializable]
  [global::Microsoft.FSharp.Core.Sealed]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public sealed partial class QueryDataItemViewModel : DeclarationLinkableViewModel {
        /// <summary>
        /// Keeps four child lists (properties, columns, filters and nested data items), all empty
        /// at first. Besides the context it stores a global declaration reference, an identifier
        /// and an object reference, which UIClone passes on unchanged.
        /// </summary>
        public QueryDataItemViewModel(ObjectContextViewModel context, DeclarationReference globalDeclRef, Identifier identifier, ObjectReference oref)
        {
            this.headerUI = new ViewUI(() => new global::h.ae.Container.QueryDataItemHeader { @this = this, this0 = new FSharpRef<QueryDataItemViewModel>(this) }.Invoke(null));
            Initialize(context, OutlineNodeKind.QueryDataItem);
            this.context = context;
            this.globalDeclRef = globalDeclRef;
            this.identifier = identifier;
            this.oref = oref;
            this.properties = new List<PropertyViewModel>();
            this.columns = new List<QueryColumnViewModel>();
            this.filters = new List<QueryFilterViewModel>();
            this.subitems = new List<QueryDataItemViewModel>();
        }

    internal ObjectReference oref;

    internal Identifier identifier;

    internal DeclarationReference globalDeclRef;

    internal ObjectContextViewModel context;

    /// <summary>
    /// Cleared by any of the four Add methods and set only by Update.
    /// </summary>
    internal bool cached;

    internal List<PropertyViewModel> properties;

    internal List<QueryColumnViewModel> columns;

    internal List<QueryFilterViewModel> filters;

    /// <summary>
    /// Holds nested data items of this same type, which is how a query's data item tree is
    /// expressed.
    /// </summary>
    internal List<QueryDataItemViewModel> subitems;

    internal ViewUI headerUI;

    public override bool IsHeader {
      get {
        return true;
      }
    }

    public UIElement HeaderUI {
      get {
        return headerUI.Value;
      }
    }

    /// <summary>
    /// Uses Extensions.IdentifierName, whereas the column and filter nodes read identifier.Name
    /// directly.
    /// </summary>
    public string Name {
      get {
        return Extensions.IdentifierName(identifier);
      }
    }

    /// <summary>
    /// Seq.readonly wraps the list in a sequence that delegates to it. Callers cannot cast it back
    /// to a List to modify it, yet they still see items added later through AddDataItem.
    /// </summary>
    public IEnumerable<QueryDataItemViewModel> DataItems {
      get {
        List<QueryDataItemViewModel> list = subitems;
        return SeqModule.ReadOnly(list);
      }
    }

    /// <summary>
    /// The clone shares the declaration reference, identifier and object reference, but all four
    /// child lists start empty, so nested data items, columns, filters and properties are not
    /// copied.
    /// </summary>
    public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt) {
      ObjectContextViewModel value = context;
      if (replaceContextOpt != null) {
        value = replaceContextOpt.Value;
      }
      ObjectContextViewModel newContext = value;
      QueryDataItemViewModel queryDataItemViewModel = new QueryDataItemViewModel(newContext, globalDeclRef, identifier, oref);
      DeclarationLinkViewModel declarationLinkViewModel = link;
      queryDataItemViewModel.Set(ref queryDataItemViewModel.link, declarationLinkViewModel, "Link");
      DeclarationStaticAnalysisViewModel declarationStaticAnalysisViewModel = staticAnalysis;
      queryDataItemViewModel.Set(ref queryDataItemViewModel.staticAnalysis, declarationStaticAnalysisViewModel, "StaticAnalysis");
      return queryDataItemViewModel;
    }

    /// <summary>
    /// Writes properties, then columns, then filters, then nested data items. The order matches
    /// Update, so a nested data item always comes after every column and filter of its parent.
    /// </summary>
    public override void Outline(OutlineWriter writer) {
      QueryDataItemViewModel queryDataItemViewModel = this;
      writer.StartWriteOutline(context, OutlineDescriptor, this);
      queryDataItemViewModel.WriteItemsOutline<PropertyViewModel>(writer, properties);
      queryDataItemViewModel.WriteItemsOutline<QueryColumnViewModel>(writer, columns);
      queryDataItemViewModel.WriteItemsOutline<QueryFilterViewModel>(writer, filters);
      queryDataItemViewModel.WriteItemsOutline<QueryDataItemViewModel>(writer, subitems);
      writer.StopWriteOutline();
    }

    /// <summary>
    /// Clears and rewrites all four lists in the same order as Outline. A single stale list causes
    /// all of them to be rewritten.
    /// </summary>
    internal void Update() {
      QueryDataItemViewModel queryDataItemViewModel = this;
      ClearChildren();
      queryDataItemViewModel.WriteDeclarations<PropertyViewModel>(properties);
      queryDataItemViewModel.WriteDeclarations<QueryColumnViewModel>(columns);
      queryDataItemViewModel.WriteDeclarations<QueryFilterViewModel>(filters);
      queryDataItemViewModel.WriteDeclarations<QueryDataItemViewModel>(subitems);
      cached = true;
    }

    /// <summary>
    /// Rebuilds only the node it is called on; the code here does not snapshot nested data items.
    /// </summary>
    public void Snapshot() {
      QueryDataItemViewModel queryDataItemViewModel = this;
      if (!cached) {
        queryDataItemViewModel.Update();
      }
    }

    public void AddProperty(PropertyViewModel item) {
      properties.Add(item);
      cached = false;
    }

    public void AddColumn(QueryColumnViewModel item) {
      columns.Add(item);
      cached = false;
    }

    public void AddFilter(QueryFilterViewModel item) {
      filters.Add(item);
      cached = false;
    }

    /// <summary>
    /// Appends a nested data item, which is also exposed through DataItems.
    /// </summary>
    public void AddDataItem(QueryDataItemViewModel item) {
      subitems.Add(item);
      cached = false;
    }
  }

  [Serializable]
  [global::Microsoft.FSharp.Core.Sealed]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public sealed partial class QueryColumnViewModel : DeclarationLinkableViewModel {
        /// <summary>
        /// fieldOpt may be None, so a column does not have to name a field, whereas a filter always
        /// does. The enabled flag and obsolete state are fixed here and exposed through overrides.
        /// </summary>
        public QueryColumnViewModel(ObjectContextViewModel context, DeclarationReference globalDeclRef, Identifier identifier, ObjectReference dataItemTable, FSharpOption<Identifier> fieldOpt, bool enabled, ObsoleteState obsoleteState)
        {
            this.headerUI = new ViewUI(() => new global::h.ae.Container.QueryColumnHeader { @this = this, this0 = new FSharpRef<QueryColumnViewModel>(this) }.Invoke(null));
            Initialize(context, OutlineNodeKind.QueryColumn);
            this.context = context;
            this.globalDeclRef = globalDeclRef;
            this.identifier = identifier;
            this.dataItemTable = dataItemTable;
            this.fieldOpt = fieldOpt;
            this.enabled = enabled;
            this.obsoleteState = obsoleteState;
            this.properties = new List<PropertyViewModel>();
        }

    internal ObsoleteState obsoleteState;

    internal Identifier identifier;

    internal DeclarationReference globalDeclRef;

    internal FSharpOption<Identifier> fieldOpt;

    /// <summary>
    /// Returned by IsDeclarationEnabled and passed unchanged to clones.
    /// </summary>
    internal bool enabled;

    internal ObjectReference dataItemTable;

    internal ObjectContextViewModel context;

    internal bool cached;

    internal List<PropertyViewModel> properties;

    internal ViewUI headerUI;

    public override bool IsHeader {
      get {
        return true;
      }
    }

    public UIElement HeaderUI {
      get {
        return headerUI.Value;
      }
    }

    /// <summary>
    /// Reports the flag given at construction; nothing in this class changes it later.
    /// </summary>
    public override bool IsDeclarationEnabled {
      get {
        return enabled;
      }
    }

    public override ObsoleteState ObsoleteState {
      get {
        return obsoleteState;
      }
    }

    /// <summary>
    /// Reads identifier.Name directly, unlike QueryDataItemViewModel, which goes through
    /// Extensions.IdentifierName.
    /// </summary>
    public string Name {
      get {
        return identifier.Name;
      }
    }

    /// <summary>
    /// Unlike the other nodes, this does not write properties as flat children. When there is at
    /// least one property, they are grouped under a single SuperViewModel named Properties. For
    /// example, three properties give one child holding three entries, and zero properties give no
    /// children at all.
    /// </summary>
    internal void Update() {
      ClearChildren();
      if (properties.Count > 0) {
        SuperViewModel superViewModel = new SuperViewModel {
          Name = "Properties"
        };
        superViewModel.AddChildren(properties);
        AddChild(superViewModel);
      }
      cached = true;
    }

    /// <summary>
    /// Rebuilds the grouped children only after AddProperty has made the node stale.
    /// </summary>
    public void Snapshot() {
      QueryColumnViewModel queryColumnViewModel = this;
      if (!cached) {
        queryColumnViewModel.Update();
      }
    }

    /// <summary>
    /// Passes every constructor value through, including the optional field, enabled flag and
    /// obsolete state. The property list is not copied.
    /// </summary>
    public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt) {
      ObjectContextViewModel value = context;
      if (replaceContextOpt != null) {
        value = replaceContextOpt.Value;
      }
      ObjectContextViewModel newContext = value;
      QueryColumnViewModel queryColumnViewModel = new QueryColumnViewModel(newContext, globalDeclRef, identifier, dataItemTable, fieldOpt, enabled, obsoleteState);
      DeclarationLinkViewModel declarationLinkViewModel = link;
      queryColumnViewModel.Set(ref queryColumnViewModel.link, declarationLinkViewModel, "Link");
      DeclarationStaticAnalysisViewModel declarationStaticAnalysisViewModel = staticAnalysis;
      queryColumnViewModel.Set(ref queryColumnViewModel.staticAnalysis, declarationStaticAnalysisViewModel, "StaticAnalysis");
      return queryColumnViewModel;
    }

    /// <summary>
    /// Writes properties straight from the list without the Properties group that Update creates,
    /// so the outline and the tree are shaped differently.
    /// </summary>
    public override void Outline(OutlineWriter writer) {
      QueryColumnViewModel queryColumnViewModel = this;
      writer.StartWriteOutline(context, OutlineDescriptor, this);
      queryColumnViewModel.WriteItemsOutline<PropertyViewModel>(writer, properties);
      writer.StopWriteOutline();
    }

    /// <summary>
    /// The new property appears inside the Properties group after the next Snapshot; if it is the
    /// first one, that Snapshot also creates the group.
    /// </summary>
    public void AddProperty(PropertyViewModel item) {
      properties.Add(item);
      cached = false;
    }
  }

  [Serializable]
  [global::Microsoft.FSharp.Core.Sealed]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public sealed partial class QueryFilterViewModel : DeclarationLinkableViewModel {
        /// <summary>
        /// Requires a field identifier, unlike the column node's optional field, and otherwise
        /// stores the same kinds of values.
        /// </summary>
        public QueryFilterViewModel(ObjectContextViewModel context, DeclarationReference globalDeclRef, Identifier identifier, ObjectReference dataItemTable, Identifier @field, bool enabled, ObsoleteState obsoleteState)
        {
            this.headerUI = new ViewUI(() => new global::h.ae.Container.QueryFilterHeader { @this = this, this0 = new FSharpRef<QueryFilterViewModel>(this) }.Invoke(null));
            Initialize(context, OutlineNodeKind.QueryFilter);
            this.context = context;
            this.globalDeclRef = globalDeclRef;
            this.identifier = identifier;
            this.dataItemTable = dataItemTable;
            this.@field = @field;
            this.enabled = enabled;
            this.obsoleteState = obsoleteState;
            this.properties = new List<PropertyViewModel>();
        }

    internal ObsoleteState obsoleteState;

    internal Identifier identifier;

    internal DeclarationReference globalDeclRef;

    /// <summary>
    /// Declared with @ because field is a contextual keyword in C#; it is a plain Identifier.
    /// </summary>
    internal Identifier @field;

    internal bool enabled;

    internal ObjectReference dataItemTable;

    internal ObjectContextViewModel context;

    internal bool cached;

    internal List<PropertyViewModel> properties;

    internal ViewUI headerUI;

    public override bool IsHeader {
      get {
        return true;
      }
    }

    public UIElement HeaderUI {
      get {
        return headerUI.Value;
      }
    }

    public override bool IsDeclarationEnabled {
      get {
        return enabled;
      }
    }

    public override ObsoleteState ObsoleteState {
      get {
        return obsoleteState;
      }
    }

    /// <summary>
    /// Writes the properties as flat declarations with no grouping node, which differs from
    /// QueryColumnViewModel.Update.
    /// </summary>
    internal void Update() {
      QueryFilterViewModel queryFilterViewModel = this;
      ClearChildren();
      queryFilterViewModel.WriteDeclarations<PropertyViewModel>(properties);
      cached = true;
    }

    public void Snapshot() {
      QueryFilterViewModel queryFilterViewModel = this;
      if (!cached) {
        queryFilterViewModel.Update();
      }
    }

    /// <summary>
    /// Rebuilds the filter from all its constructor values, optionally in another context. The
    /// property list starts empty in the clone.
    /// </summary>
    public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt) {
      ObjectContextViewModel value = context;
      if (replaceContextOpt != null) {
        value = replaceContextOpt.Value;
      }
      ObjectContextViewModel newContext = value;
      QueryFilterViewModel queryFilterViewModel = new QueryFilterViewModel(newContext, globalDeclRef, identifier, dataItemTable, @field, enabled, obsoleteState);
      DeclarationLinkViewModel declarationLinkViewModel = link;
      queryFilterViewModel.Set(ref queryFilterViewModel.link, declarationLinkViewModel, "Link");
      DeclarationStaticAnalysisViewModel declarationStaticAnalysisViewModel = staticAnalysis;
      queryFilterViewModel.Set(ref queryFilterViewModel.staticAnalysis, declarationStaticAnalysisViewModel, "StaticAnalysis");
      return queryFilterViewModel;
    }

    /// <summary>
    /// Writes the property list directly between the paired Start and Stop calls.
    /// </summary>
    public override void Outline(OutlineWriter writer) {
      QueryFilterViewModel queryFilterViewModel = this;
      writer.StartWriteOutline(context, OutlineDescriptor, this);
      queryFilterViewModel.WriteItemsOutline<PropertyViewModel>(writer, properties);
      writer.StopWriteOutline();
    }

    public string Name {
      get {
        return identifier.Name;
      }
    }

    /// <summary>
    /// Appends and marks the node stale; the child collection updates on the next Snapshot.
    /// </summary>
    public void AddProperty(PropertyViewModel item) {
      properties.Add(item);
      cached = false;
    }
  }
}
