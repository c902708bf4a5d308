/*
 * Defines view models for outline nodes that describe changes to views and analysis views: adding,
 * modifying or moving views, plus a single analysis view that holds properties. Each constructor
 * calls Initialize with its node kind, stores its arguments, and then sets _init_Flags_ to 1.
 * Every member afterwards reads that flag with Volatile.Read and calls FailInit, which throws, if
 * it is still below 1. Child declarations are built lazily: Snapshot calls Update only when cached
 * is false, and Update clears and rewrites the children and then sets cached. AddProperty resets
 * cached so that the next Snapshot rebuilds. Outline writes the node and then its items between
 * StartWriteOutline and StopWriteOutline.
 */
namespace Vallavan.Prism.ViewModel;

using Vallavan.Syntax;
using Vallavan.Semantics;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

[Serializable]
public sealed partial class AddViewChangeViewModel : ViewChangeViewModel
{
        /// <summary>
        /// Initialize runs before any field is stored and the flag is set last, so a member of this
        /// class that is reached from inside Initialize would hit FailInit. An empty views list is
        /// accepted, and HasViews then reports false.
        /// </summary>
        public AddViewChangeViewModel(ObjectContextViewModel context, FSharpOption<Identifier> anchorIdOpt, Positioning positioning, FSharpList<PageViewViewModel> views)
        {
            Initialize(context, OutlineNodeKind.AddViews);
            this.context = context;
            this.anchorIdOpt = anchorIdOpt;
            this.positioning = positioning;
            this.views = views;
            this._init_Flags_ = 1;
        }

    /// <summary>
    /// Immutable F# list of the views being added. UIClone hands the same list reference to the
    /// clone instead of copying it.
    /// </summary>
    internal FSharpList<PageViewViewModel> views;
    /// <summary>
    /// Feeds both PositioningArrow and the attributes used by SyntaxName.
    /// </summary>
    internal Positioning positioning;
    internal ObjectContextViewModel context;
    /// <summary>
    /// An F# None option is a null reference, so this field may be null. It is only stored and
    /// passed on to clones.
    /// </summary>
    internal FSharpOption<Identifier> anchorIdOpt;
    /// <summary>
    /// Set by Update once the children are written from views. Nothing in this class sets it back
    /// to false, because views cannot change after construction.
    /// </summary>
    internal bool cached;
    /// <summary>
    /// This constructor never assigns headerUI, so HeaderUI's null-conditional read returns null
    /// while the field stays unset.
    /// </summary>
    internal ViewUI headerUI;
    /// <summary>
    /// Stays 0 until the constructor's last line sets it to 1, so a call on an instance whose
    /// constructor has not finished throws instead of reading unset fields.
    /// </summary>
    internal int _init_Flags_;

    public Positioning Positioning
    {
        get {
            if (
              System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            return positioning;
        }
    }
    
    public char PositioningArrow
    {
        get {
            if (
              System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            // Maps the stored positioning to a single display character through the shared Syntax
            // extension, so the move node shows the same arrow for the same value.
            return Vallavan.Syntax.Extensions.PositioningArrow(positioning);
        }
    }
    
    public FSharpList<PageViewViewModel> Views
    {
        get {
            if (
              System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            return views;
        }
    }
    
    public bool HasViews
    {
        get {
            if (
              System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            // Length walks the whole F# list, so this check is linear in the number of views. An
            // empty list gives false.
            return views.Length > 0;
        }
    }
    
    public UIElement HeaderUI
    {
        get {
            if (
              System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            return headerUI?.Value;
        }
    }
    
    public override string SyntaxName
    {
        get {
            if (
              System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            // Pairs the AddViews kind with attributes derived from positioning, so the name
            // reflects the positioning as well as the kind.
            OutlineNodeDescriptor descriptor = new OutlineNodeDescriptor(OutlineNodeKind.AddViews, OutlineNodeAttrsModule
            .OfPositioning(positioning));
            return descriptor.ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(false));
        }
    }
    
    public void Snapshot() {
        if (
          System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        // Once cached is true, repeated Snapshot calls do nothing.
        if (!cached)
          {Update();}
    }
    
    internal void Update() {
        if (
          System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        // Clearing first means every rebuild starts from no children, so output from an earlier
        // Update is not kept.
        ClearChildren();
        WriteDeclarations<PageViewViewModel>(views);
        // Set only after the children are written. If WriteDeclarations throws, cached stays false
        // and the next Snapshot tries again.
        cached = true;
    }
    
    public override bool Matches(IdNameFilter searchExpression) {
        if (
          System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        // A base match wins at once. Otherwise the node matches if any added view matches: a
        // filter that hits only the second of three views still returns true, while an empty views
        // list returns false.
        if(base.Matches(searchExpression))
          {return true;}
        return views.Any(view => view.Matches(searchExpression));
    }
    
    public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt) {
        if (
          System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        // Because an F# None is a null reference, an omitted argument falls back to this node's
        // own context.
        ObjectContextViewModel newContext = ((replaceContextOpt != null)
          ? replaceContextOpt.Value
          : context);
        // The clone reuses the anchor, the positioning and the same views list, and its
        // constructor sets its own init flag. Its cached starts false, so it builds its children
        // on its first Snapshot.
        AddViewChangeViewModel clone =
        new AddViewChangeViewModel(newContext, anchorIdOpt, positioning, views);
        // The constructor takes no link or static analysis, so both are copied onto the clone
        // afterwards through Set.
        clone.Set<DeclarationLinkViewModel>(ref clone.link, link, "Link");
        clone.Set<DeclarationStaticAnalysisViewModel>(ref clone.staticAnalysis, staticAnalysis, "StaticAnalysis");
        return clone;
    }
    
    public override void Outline(OutlineWriter writer) {
        if (
          System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        // The views are written between this node's start and stop calls. Each Start here is
        // paired with exactly one Stop.
        writer.StartWriteOutline(context, this.OutlineDescriptor, this);
        WriteItemsOutline<
          PageViewViewModel>(writer, views);
        writer.StopWriteOutline();
    }
}

[Serializable]
public sealed partial class ModifyViewChangeViewModel : ViewChangeViewModel
{
        /// <summary>
        /// headerUI is built before Initialize and captures this. Its delegate passes this to
        /// ModifyViewChangeContent and invokes the result with null. The properties list starts
        /// empty and grows only through AddProperty.
        /// </summary>
        public ModifyViewChangeViewModel(ObjectContextViewModel context, Identifier viewId)
        {
            this.headerUI = new ViewUI(() => global::Vallavan.Prism.Container.ModifyViewChangeContent(this).Invoke(null));
            Initialize(context, OutlineNodeKind.ModifyView);
            this.context = context;
            this.viewId = viewId;
            this.properties = new List<PropertyViewModel>();
            this._init_Flags_ = 1;
        }

    /// <summary>
    /// Identifies the view being modified. It is stored and passed to clones, but nothing else in
    /// this class reads it.
    /// </summary>
    internal Identifier viewId;
    internal ObjectContextViewModel context;
    /// <summary>
    /// A mutable list, unlike the F# lists in the add and move nodes. AddProperty appends to it,
    /// and UIClone does not carry it over.
    /// </summary>
    internal List<PropertyViewModel> properties;
    /// <summary>
    /// AddProperty sets this back to false, so the next Snapshot rebuilds the children from the
    /// enlarged list.
    /// </summary>
    internal bool cached;
    internal ViewUI headerUI;
    internal int _init_Flags_;

    public UIElement HeaderUI
    {
        get {
            if (
              System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            // There is no null check here because the only constructor always assigns headerUI.
            return headerUI.Value;
        }
    }
    
    public override string SyntaxName
    {
        get {
            if (
              System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            // The name carries no attributes (OutlineNodeAttrs.None), since this node holds no
            // positioning.
            OutlineNodeKind kind = OutlineNodeKind.ModifyView;
            return OutlineNodeKind.ToPrettyStringWithAttrs(
              kind, OutlineNodeAttrs.None, true, false);
        }
    }
    
    public void Snapshot() {
        if (
          System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        if (!cached)
          {Update();}
    }
    
    internal void Update() {
        if (
          System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        ClearChildren();
        // Rebuilds the children from the current properties, so properties added since the last
        // Snapshot appear after the next one.
        WriteDeclarations<PropertyViewModel>(properties);
        cached = true;
    }
    
    public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt) {
        if (
          System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        ObjectContextViewModel newContext = ((replaceContextOpt != null)
          ? replaceContextOpt.Value
          : context);
        // Only the context and viewId are passed on. The clone therefore gets a fresh, empty
        // properties list and a new headerUI that captures the clone itself.
        ModifyViewChangeViewModel clone = new ModifyViewChangeViewModel
        (newContext, viewId);
        clone.Set<DeclarationLinkViewModel>(ref 
          clone.link, link, "Link");
        clone.Set<
          DeclarationStaticAnalysisViewModel>(ref clone.staticAnalysis, staticAnalysis, "StaticAnalysis");
        return clone;
    }
    
    public override void Outline(OutlineWriter writer) {
        if (
          System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        writer.StartWriteOutline(context, this.OutlineDescriptor, this);
        // The properties are written between this node's start and stop calls.
        WriteItemsOutline<
          PropertyViewModel>(writer, properties);
        writer.StopWriteOutline();
    }
    
    public void AddProperty(PropertyViewModel property) {
        if (
          System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        // No duplicate check is made: adding the same property twice lists it twice.
        properties.Add(property);
        // Only invalidates the cache. The children change on the next Snapshot or Update call, not
        // here.
        cached = false;
    }
}

[Serializable]
public sealed partial class MoveViewChangeViewModel : ViewChangeViewModel
{
        /// <summary>
        /// Only identifiers of the views to move are stored, not view models, so there are no child
        /// declarations to build.
        /// </summary>
        public MoveViewChangeViewModel(ObjectContextViewModel context, FSharpOption<Identifier> anchorViewIdOpt, Positioning positioning, FSharpList<Identifier> viewsToMoveIds)
        {
            Initialize(context, OutlineNodeKind.MoveViews);
            this.context = context;
            this.anchorViewIdOpt = anchorViewIdOpt;
            this.positioning = positioning;
            this.viewsToMoveIds = viewsToMoveIds;
            this._init_Flags_ = 1;
        }

    /// <summary>
    /// Immutable F# list of identifiers. Matches tests the filter against these directly, and
    /// UIClone shares the list with the clone.
    /// </summary>
    internal FSharpList<Identifier> viewsToMoveIds;
    internal Positioning positioning;
    internal ObjectContextViewModel context;
    internal FSharpOption<Identifier> anchorViewIdOpt;
    internal bool cached;
    internal ViewUI headerUI;
    internal int _init_Flags_;

    public UIElement HeaderUI
    {
        get {
            if (
              System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            // headerUI is never assigned in this class, so this returns null while the field stays
            // unset.
            return headerUI?.Value;
        }
    }
    
    public Positioning Positioning
    {
        get {
            if (
              System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            return positioning;
        }
    }
    
    public char PositioningArrow
    {
        get {
            if (
              System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            return Vallavan.Syntax.Extensions.PositioningArrow(positioning);
        }
    }
    
    public override string SyntaxName
    {
        get {
            if (
              System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            // Uses the same descriptor pattern as the add node, with MoveViews as the kind and the
            // positioning as attributes.
            OutlineNodeDescriptor descriptor = new OutlineNodeDescriptor(OutlineNodeKind.MoveViews, OutlineNodeAttrsModule
            .OfPositioning(positioning));
            return descriptor.ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(false));
        }
    }
    
    public void Snapshot() {
        if (
          System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        if (!cached)
          {Update();}
    }
    
    internal void Update() {
        if (
          System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        // Only clears the children: with identifiers instead of view models there is nothing to
        // write, so after Update this node has no child declarations.
        ClearChildren();
        cached = true;
    }
    
    public override bool Matches(IdNameFilter searchExpression) {
        if (
          System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        if(base.Matches(searchExpression))
          {return true;}
        // Tests the filter against each identifier itself. For example, ids [a; b] with a filter
        // that matches b returns true, and an empty list returns false.
        return viewsToMoveIds.Any(viewToMoveId => searchExpression.Matches(viewToMoveId));
    }
    
    public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt) {
        if (
          System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        ObjectContextViewModel newContext = ((replaceContextOpt != null)
          ? replaceContextOpt.Value
          : context);
        // The clone shares the anchor option, the positioning and the same identifier list.
        MoveViewChangeViewModel clone =
        new MoveViewChangeViewModel(newContext, anchorViewIdOpt, positioning, viewsToMoveIds);
        clone.Set<DeclarationLinkViewModel>(ref clone.link, link, "Link");
        clone.Set<DeclarationStaticAnalysisViewModel>(ref clone.staticAnalysis, staticAnalysis, "StaticAnalysis");
        return clone;
    }
    
    public override void Outline(OutlineWriter writer) {
        if (
          System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        // Nothing is written between start and stop, so this node has no items beneath it in the
        // outline.
        writer.StartWriteOutline(context, this.OutlineDescriptor, this);
        writer.StopWriteOutline();
    }
}


[Serializable]
public sealed partial class AnalysisViewViewModel : DeclarationLinkableViewModel
{
        /// <summary>
        /// headerUI is built first from AnalysisViewHeaderBuilder, which receives this both
        /// directly and wrapped in an FSharpRef. The properties list starts empty.
        /// </summary>
        public AnalysisViewViewModel(ObjectContextViewModel context, Vallavan.Semantics.DeclarationReference globalDeclRef, Vallavan.Syntax.Identifier identifier)
        {
            this.headerUI = new ViewUI(() => new global::Vallavan.Prism.Container.AnalysisViewHeaderBuilder { @this = this, this0 = new FSharpRef<AnalysisViewViewModel>(this) }.Invoke(null));
            Initialize(context, OutlineNodeKind.AnalysisView);
            this.context = context;
            this.globalDeclRef = globalDeclRef;
            this.identifier = identifier;
            this.properties = new List<PropertyViewModel>();
            this._init_Flags_ = 1;
        }

    internal Vallavan.Syntax.Identifier identifier;
    /// <summary>
    /// Stored and passed on to clones unchanged; nothing else in this class reads it.
    /// </summary>
    internal Vallavan.Semantics.DeclarationReference globalDeclRef;
    internal ObjectContextViewModel context;
    internal bool cached;
    internal List<PropertyViewModel> properties;
    internal ViewUI headerUI;
    internal int _init_Flags_;

    public override bool IsHeader
    {
        get {
            if (
              System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            // Fixed at true for this type whatever its state, once initialization has finished.
            return true;
        }
    }
    
    public UIElement HeaderUI
    {
        get {
            if (
              System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            return headerUI.Value;
        }
    }
    
    public string Name
    {
        get {
            if (
              System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            // Read straight from the identifier given at construction. Since the field is set only
            // there, the name does not change for this instance.
            return identifier.Name;
        }
    }
    
    public void Snapshot() {
        if (
          System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        if (!cached)
          {Update();}
    }
    
    internal void Update() {
        if (
          System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        ClearChildren();
        WriteDeclarations<PropertyViewModel>(properties);
        cached = true;
    }
    
    public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt) {
        if (
          System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        ObjectContextViewModel newContext = ((replaceContextOpt != null)
          ? replaceContextOpt.Value
          : context);
        // Passes on the context, globalDeclRef and identifier but not the properties. The clone
        // starts with no properties and a fresh header bound to itself.
        AnalysisViewViewModel clone =
        new AnalysisViewViewModel(newContext, globalDeclRef, identifier);
        clone.Set<DeclarationLinkViewModel>(ref clone.link, link, "Link");
        clone.Set<DeclarationStaticAnalysisViewModel>(ref clone.staticAnalysis, staticAnalysis, "StaticAnalysis");
        return clone;
    }
    
    public override void Outline(OutlineWriter writer) {
        if (
          System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        writer.StartWriteOutline(context, this.OutlineDescriptor, this);
        // The properties are written between this node's start and stop calls.
        WriteItemsOutline<
          PropertyViewModel>(writer, properties);
        writer.StopWriteOutline();
    }
    
    public void AddProperty(PropertyViewModel prop) {
        if (
          System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        // Appends without a duplicate check and marks the children stale until the next Snapshot.
        properties.Add(prop);
        cached = false;
    }
}
[Serializable]
public sealed partial class AddAnalysisViewChangeViewModel : AnalysisViewChangeViewModel
{
        /// <summary>
        /// Same shape as the add-view node, but over AnalysisViewViewModel items, which carry their
        /// own properties and headers.
        /// </summary>
        public AddAnalysisViewChangeViewModel(ObjectContextViewModel context, FSharpOption<Identifier> anchorIdOpt, Positioning positioning, FSharpList<AnalysisViewViewModel> views)
        {
            Initialize(context, OutlineNodeKind.AddAnalysisViews);
            this.context = context;
            this.anchorIdOpt = anchorIdOpt;
            this.positioning = positioning;
            this.views = views;
            this._init_Flags_ = 1;
        }

    /// <summary>
    /// Each entry is a full AnalysisViewViewModel. Update turns the entries into children, and
    /// Matches asks each entry in turn.
    /// </summary>
    internal FSharpList<AnalysisViewViewModel> views;
    internal Positioning positioning;
    internal ObjectContextViewModel context;
    internal FSharpOption<Identifier> anchorIdOpt;
    internal bool cached;
    internal ViewUI headerUI;
    internal int _init_Flags_;

    public Positioning Positioning
    {
        get {
            if (
              System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            return positioning;
        }
    }
    
    public char PositioningArrow
    {
        get {
            if (
              System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            return Vallavan.Syntax.Extensions.PositioningArrow(positioning);
        }
    }
    
    public FSharpList<AnalysisViewViewModel> Views
    {
        get {
            if (
              System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            return views;
        }
    }
    
    public bool HasViews
    {
        get {
            if (
              System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            // A linear walk of the F# list. An empty list gives false.
            return views.Length > 0;
        }
    }
    
    public UIElement HeaderUI
    {
        get {
            if (
              System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            // headerUI is never assigned in this class, so this returns null while the field stays
            // unset.
            return headerUI?.Value;
        }
    }
    
    public override string SyntaxName
    {
        get {
            if (
              System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            // Pairs the AddAnalysisViews kind with attributes derived from positioning.
            OutlineNodeDescriptor descriptor = new OutlineNodeDescriptor(OutlineNodeKind.AddAnalysisViews, OutlineNodeAttrsModule
            .OfPositioning(positioning));
            return descriptor.ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(false));
        }
    }
    
    public void Snapshot() {
        if (
          System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        if (!cached)
          {Update();}
    }
    
    internal void Update() {
        if (
          System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        ClearChildren();
        // Each analysis view in the list becomes one child declaration of this node.
        WriteDeclarations<
          AnalysisViewViewModel>(views);
        cached = true;
    }
    
    public override bool Matches(IdNameFilter searchExpression) {
        if (
          System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        if(base.Matches(searchExpression))
          {return true;}
        // A base match returns at once. Otherwise the first analysis view whose Matches is true
        // ends the search, and an empty list yields false.
        return views.Any(view => view.Matches(searchExpression));
    }
    
    public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt) {
        if (
          System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        ObjectContextViewModel newContext = ((replaceContextOpt != null)
          ? replaceContextOpt.Value
          : context);
        // The clone shares the same F# list, so both nodes refer to the same AnalysisViewViewModel
        // instances.
        AddAnalysisViewChangeViewModel clone =
        new AddAnalysisViewChangeViewModel(newContext, anchorIdOpt, positioning, views);
        clone.Set<DeclarationLinkViewModel>(ref clone.link, link, "Link");
        clone.Set<DeclarationStaticAnalysisViewModel>(ref clone.staticAnalysis, staticAnalysis, "StaticAnalysis");
        return clone;
    }
    
    public override void Outline(OutlineWriter writer) {
        if (
          System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        writer.StartWriteOutline(context, this.OutlineDescriptor, this);
        // The analysis views are written between this node's start and stop calls.
        WriteItemsOutline<
          AnalysisViewViewModel>(writer, views);
        writer.StopWriteOutline();
    }
}

[Serializable]
public sealed partial class ModifyAnalysisViewChangeViewModel : AnalysisViewChangeViewModel
{
        public ModifyAnalysisViewChangeViewModel(ObjectContextViewModel context, Identifier viewId)
        {
            // headerUI is built before Initialize from ModifyAnalysisViewChangeHeaderBuilder,
            // which gets this both directly and wrapped in an FSharpRef.
            this.headerUI = new ViewUI(() => new global::Vallavan.Prism.Container.ModifyAnalysisViewChangeHeaderBuilder { @this = this, this0 = new FSharpRef<ModifyAnalysisViewChangeViewModel>(this) }.Invoke(null));
            Initialize(context, OutlineNodeKind.ModifyAnalysisView);
            this.context = context;
            this.viewId = viewId;
            this.properties = new List<PropertyViewModel>();
            this._init_Flags_ = 1;
        }

    internal Identifier viewId;
    internal ObjectContextViewModel context;
    /// <summary>
    /// A mutable list filled only by AddProperty and rebuilt into children by Update. UIClone does
    /// not copy it.
    /// </summary>
    internal List<PropertyViewModel> properties;
    internal bool cached;
    internal ViewUI headerUI;
    internal int _init_Flags_;

    public UIElement HeaderUI
    {
        get {
            if (
              System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            return headerUI.Value;
        }
    }
    
    public override string SyntaxName
    {
        get {
            if (
              System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            OutlineNodeKind kind = OutlineNodeKind.ModifyAnalysisView;
            // Like the modify-view node, the name uses no attributes because there is no
            // positioning.
            return OutlineNodeKind.ToPrettyStringWithAttrs(
              kind, OutlineNodeAttrs.None, true, false);
        }
    }
    
    public void Snapshot() {
        if (
          System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        if (!cached)
          {Update();}
    }
    
    internal void Update() {
        if (
          System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        ClearChildren();
        WriteDeclarations<
          PropertyViewModel>(properties);
        cached = true;
    }
    
    public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt) {
        if (
          System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        ObjectContextViewModel newContext = ((replaceContextOpt != null)
          ? replaceContextOpt.Value
          : context);
        // Only the context and viewId are passed on, so the clone starts with no properties and a
        // header built around the clone.
        ModifyAnalysisViewChangeViewModel clone =
        new ModifyAnalysisViewChangeViewModel(newContext, viewId);
        clone.Set<DeclarationLinkViewModel>(ref clone.link, link, "Link");
        clone.Set<DeclarationStaticAnalysisViewModel>(ref clone.staticAnalysis, staticAnalysis, "StaticAnalysis");
        return clone;
    }
    
    public override void Outline(OutlineWriter writer) {
        if (
          System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        writer.StartWriteOutline(context, this.OutlineDescriptor, this);
        WriteItemsOutline<
          PropertyViewModel>(writer, properties);
        writer.StopWriteOutline();
    }
    
    public void AddProperty(PropertyViewModel property) {
        if (
          System.Threading.Volatile.Read(ref _init_Flags_) < 1) Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        // No duplicate check is made, so the same property added twice is written twice.
        properties.Add(property);
        // Invalidates the cache only. The new property shows up as a child on the next Snapshot.
        cached = false;
    }
}
