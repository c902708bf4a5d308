/*
 * View models for outline nodes: moves of analysis views, enum values, .NET types and assemblies,
 * and report data items, columns, layouts and labels. Classes with child lists work the same way.
 * Their Add methods append to a list and clear the cached flag. Snapshot calls Update only while
 * that flag is false. Update clears the children, writes the lists back as declarations and sets
 * the flag again. Outline writes the same lists between StartWriteOutline and StopWriteOutline.
 * UIClone builds a fresh instance from the constructor arguments, with an optional replacement
 * context, and carries over only the link and static analysis. Where an initState field exists,
 * the constructor sets it to 1 last and every member checks it first.
 */
namespace Vallavan.Prism.ViewModel
{
  [global::Microsoft.FSharp.Core.SealedAttribute]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  [global::System.Serializable]
  public sealed partial class MoveAnalysisViewChangeViewModel : global::Vallavan.Prism.ViewModel.AnalysisViewChangeViewModel
  {
        /// <summary>
        /// Initialize runs before any field of this class is stored. initState becomes 1 only after
        /// all four values are in place, so a guarded member reached before then goes to FailInit.
        /// headerUI is never assigned in this constructor, and HeaderUI returns null while it stays
        /// null.
        /// </summary>
        public MoveAnalysisViewChangeViewModel(ObjectContextViewModel context, global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.Identifier> anchorViewIdOpt, global::Vallavan.Syntax.Positioning positioning, global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.Identifier> viewsToMoveIds)
        {
            // Registers the context and the outline kind with the base before this instance's own
            // fields are filled.
            Initialize(context, OutlineNodeKind.MoveAnalysisViews);
            this.context = context;
            this.anchorViewIdOpt = anchorViewIdOpt;
            this.positioning = positioning;
            this.viewsToMoveIds = viewsToMoveIds;
            this.initState = 1;
        }

    /// <summary>
    /// Identifiers of the views being moved. Matches searches them when the base match fails, and
    /// UIClone passes the same list to the clone.
    /// </summary>
    internal global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.Identifier> viewsToMoveIds;
    internal global::Vallavan.Syntax.Positioning positioning;
    internal global::Vallavan.Prism.ViewModel.ObjectContextViewModel context;
    /// <summary>
    /// Optional anchor identifier, None when absent; UIClone hands it to the clone unchanged.
    /// </summary>
    internal global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.Identifier> anchorViewIdOpt;
    /// <summary>
    /// False from construction until Update runs. While it is true, Snapshot does nothing.
    /// </summary>
    internal bool cached;
    internal global::Vallavan.Prism.ViewModel.ViewUI headerUI;
    /// <summary>
    /// 0 while the constructor runs and 1 once it has finished. Every guard reads it through
    /// Volatile.Read before touching other fields.
    /// </summary>
    internal int initState;
    public global::System.Windows.UIElement HeaderUI
    {
      get
      {
        // A read that happens before the constructor sets initState to 1 goes to FailInit instead
        // of returning a field that is not yet set.
        if (global::System.Threading.Volatile.Read(ref initState) < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        // The null-conditional access yields null when headerUI is null, which is its state after
        // this class's constructor.
        return headerUI?.Value;
      }
    }
    public global::Vallavan.Syntax.Positioning Positioning
    {
      get
      {
        if (global::System.Threading.Volatile.Read(ref initState) < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        return positioning;
      }
    }
    public char PositioningArrow
    {
      get
      {
        if (global::System.Threading.Volatile.Read(ref initState) < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        // The arrow character is derived from the stored positioning by
        // Extensions.PositioningArrow; it is computed on each read, not stored.
        return global::Vallavan.Syntax.Extensions.PositioningArrow(this.@positioning);
      }
    }
    public override string SyntaxName
    {
      get
      {
        if (global::System.Threading.Volatile.Read(ref initState) < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        // Builds a MoveViews descriptor whose attributes come from the positioning. It is then
        // pretty-printed with the two explicit flags Some(true) and Some(false), so the text
        // follows the positioning value.
        return new global::Vallavan.Prism.ViewModel.OutlineNodeDescriptor(global::Vallavan.Prism.ViewModel.OutlineNodeKind.MoveViews, Vallavan.Prism.ViewModel.OutlineNodeAttrsModule.OfPositioning(this.@positioning)).ToPrettyString(global::Microsoft.FSharp.Core.FSharpOption<bool>.Some(true), global::Microsoft.FSharp.Core.FSharpOption<bool>.Some(false));
      }
    }
    /// <summary>
    /// The first call, or any call while cached is false, runs Update; later calls do nothing until
    /// something clears cached.
    /// </summary>
    public void Snapshot()
    {
      {
        if (global::System.Threading.Volatile.Read(ref initState) < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        if (this.@cached)
          ;
        else
          this.Update();
      }
    }
    internal void Update()
    {
      if (global::System.Threading.Volatile.Read(ref initState) < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      // There is no child list here, so Update only empties the children; setting cached keeps
      // later Snapshots from clearing them again.
      this.ClearChildren();
      cached = true;
    }
    public override bool Matches(global::Vallavan.Syntax.IdNameFilter searchExpression)
    {
      if (global::System.Threading.Volatile.Read(ref initState) < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      // The base match is tried first and short-circuits. Only when it returns false are the
      // filter and the moved view identifiers passed to af.ae.Container.AnyIdentifierMatches, so
      // either source can make the node match.
      if (base.Matches(searchExpression))
        return true;
      else
      {
        global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.Identifier> viewsToMoveIds = this.@viewsToMoveIds;
        return global::af.ae.Container.AnyIdentifierMatches(searchExpression, viewsToMoveIds);
      }
    }
    /// <summary>
    /// Creates a node with the same anchor, positioning and view ids. When replaceContextOpt is
    /// Some, its context replaces this one; when it is None, this instance's context is kept.
    /// </summary>
    public override global::Vallavan.Prism.ViewModel.DeclarationViewModel UIClone([global::Microsoft.FSharp.Core.OptionalArgumentAttribute] global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.ObjectContextViewModel> replaceContextOpt)
    {
      if (global::System.Threading.Volatile.Read(ref initState) < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      global::Vallavan.Prism.ViewModel.ObjectContextViewModel context;
      {
        global::Vallavan.Prism.ViewModel.ObjectContextViewModel context_1 = this.@context;
        global::Vallavan.Prism.ViewModel.ObjectContextViewModel context_2;
        // An F# None option is null at runtime, so this null test is what separates Some from
        // None.
        if (replaceContextOpt != null)
          context_2 = replaceContextOpt.Value;
        else
        {
          context_2 = context_1;
        }
        context = context_2;
      }
      // The clone goes through the full constructor, so its initState is 1 and its cached flag is
      // false, and its first Snapshot will run Update.
      global::Vallavan.Prism.ViewModel.MoveAnalysisViewChangeViewModel css = new global::Vallavan.Prism.ViewModel.MoveAnalysisViewChangeViewModel(context, this.@anchorViewIdOpt, this.@positioning, this.@viewsToMoveIds);
      {
        global::Vallavan.Prism.ViewModel.DeclarationLinkViewModel link_ = this.@link;
        // Set receives a ref to the clone's own field and the property name "Link", so the link is
        // stored through the base's setter rather than a plain field write.
        css.Set<global::Vallavan.Prism.ViewModel.DeclarationLinkViewModel>(ref css.link, link_, "Link");
      }
      {
        global::Vallavan.Prism.ViewModel.DeclarationStaticAnalysisViewModel sa_ = this.@staticAnalysis;
        // Static analysis is carried the same way under the name "StaticAnalysis". No other
        // per-instance state reaches the clone.
        css.Set<global::Vallavan.Prism.ViewModel.DeclarationStaticAnalysisViewModel>(ref css.staticAnalysis, sa_, "StaticAnalysis");
      }
      return css;
    }
    public override void Outline(global::Vallavan.Prism.ViewModel.OutlineWriter writer)
    {
      if (global::System.Threading.Volatile.Read(ref initState) < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      // Start opens this node's outline entry with its descriptor, and Stop closes it straight
      // away, so the node appears in the outline with no items beneath it.
      writer.StartWriteOutline(context, this.@OutlineDescriptor, this);
      writer.StopWriteOutline();
    }
  }

  [global::Microsoft.FSharp.Core.SealedAttribute]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  [global::System.Serializable]
  public sealed partial class EnumValueViewModel : global::Vallavan.Prism.ViewModel.DeclarationLinkableViewModel
  {
        /// <summary>
        /// Stores the enum value's identifier, number, enabled flag and obsolete state, and creates
        /// an empty property list. This class has no initState field, so none of its members shown
        /// here carry an initialization guard.
        /// </summary>
        public EnumValueViewModel(ObjectContextViewModel context, global::Vallavan.Syntax.Identifier identifier, int number, bool enabled, global::Vallavan.Syntax.ObsoleteState obsoleteState)
        {
            Initialize(context, OutlineNodeKind.EnumValue);
            this.context = context;
            this.identifier = identifier;
            this.number = number;
            this.enabled = enabled;
            this.obsoleteState = obsoleteState;
            this.properties = new global::System.Collections.Generic.List<global::Vallavan.Prism.ViewModel.PropertyViewModel>();
        }

    internal global::Vallavan.Syntax.ObsoleteState obsoleteState;
    /// <summary>
    /// Stored as given, with no range check, and passed to clones unchanged.
    /// </summary>
    internal int number;
    internal global::Vallavan.Syntax.Identifier identifier;
    internal bool enabled;
    internal global::Vallavan.Prism.ViewModel.ObjectContextViewModel context;
    internal bool cached;
    /// <summary>
    /// Created empty by the constructor. UIClone builds a new instance, so a clone starts with its
    /// own empty list rather than these entries.
    /// </summary>
    internal global::System.Collections.Generic.List<global::Vallavan.Prism.ViewModel.PropertyViewModel> properties;
    /// <summary>
    /// Copies identifier, number, enabled flag and obsolete state into a new node. The context is
    /// swapped only when replaceContextOpt is Some.
    /// </summary>
    public override global::Vallavan.Prism.ViewModel.DeclarationViewModel UIClone([global::Microsoft.FSharp.Core.OptionalArgumentAttribute] global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.ObjectContextViewModel> replaceContextOpt)
    {
      global::Vallavan.Prism.ViewModel.ObjectContextViewModel context;
      {
        global::Vallavan.Prism.ViewModel.ObjectContextViewModel context_1 = this.@context;
        global::Vallavan.Prism.ViewModel.ObjectContextViewModel context_2;
        // A None option is null at runtime; in that case the original context is kept.
        if (replaceContextOpt != null)
          context_2 = replaceContextOpt.Value;
        else
        {
          context_2 = context_1;
        }
        context = context_2;
      }
      // The constructor creates a fresh properties list, so anything added to this instance's list
      // is absent from the clone.
      global::Vallavan.Prism.ViewModel.EnumValueViewModel css = new global::Vallavan.Prism.ViewModel.EnumValueViewModel(context, this.@identifier, this.@number, this.@enabled, this.@obsoleteState);
      {
        global::Vallavan.Prism.ViewModel.DeclarationLinkViewModel link_ = this.@link;
        // The link is stored on the clone through Set with the name "Link", as in the other
        // classes in this namespace.
        css.Set<global::Vallavan.Prism.ViewModel.DeclarationLinkViewModel>(ref css.link, link_, "Link");
      }
      {
        global::Vallavan.Prism.ViewModel.DeclarationStaticAnalysisViewModel sa_ = this.@staticAnalysis;
        css.Set<global::Vallavan.Prism.ViewModel.DeclarationStaticAnalysisViewModel>(ref css.staticAnalysis, sa_, "StaticAnalysis");
      }
      return css;
    }
  }

  [global::Microsoft.FSharp.Core.SealedAttribute]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  [global::System.Serializable]
  public sealed partial class DotNetTypeViewModel : global::Vallavan.Prism.ViewModel.DeclarationLinkableViewModel
  {
        /// <summary>
        /// Stores the type's global declaration reference, identifier and optional alias, creates
        /// an empty property list and sets initState to 1 last. The header builder is wired up
        /// before Initialize runs.
        /// </summary>
        public DotNetTypeViewModel(ObjectContextViewModel context, global::Vallavan.Semantics.DeclarationReference globalDeclRef, global::Vallavan.Syntax.Identifier identifier, global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.Identifier> alias)
        {
            // The header builder sits inside a delegate given to ViewUI, so no header element is
            // built here. The builder receives this instance both directly and wrapped in an
            // FSharpRef.
            this.headerUI = new ViewUI(() => new global::Vallavan.Prism.Container.DotNetTypeHeaderBuilder { @this = this, this0 = new global::Microsoft.FSharp.Core.FSharpRef<DotNetTypeViewModel>(this) }.Invoke(null));
            Initialize(context, OutlineNodeKind.DotNetType);
            this.context = context;
            this.globalDeclRef = globalDeclRef;
            this.identifier = identifier;
            this.alias = alias;
            this.properties = new global::System.Collections.Generic.List<global::Vallavan.Prism.ViewModel.PropertyViewModel>();
            // Set last, so every guard in this class passes only after all fields above are
            // stored.
            this.initState = 1;
        }

    internal global::Vallavan.Syntax.Identifier identifier;
    /// <summary>
    /// Global declaration reference, passed unchanged to clones by UIClone.
    /// </summary>
    internal global::Vallavan.Semantics.DeclarationReference globalDeclRef;
    internal global::Vallavan.Prism.ViewModel.ObjectContextViewModel context;
    /// <summary>
    /// Optional alias identifier, None when the type has none; clones receive the same value.
    /// </summary>
    internal global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.Identifier> alias;
    internal bool cached;
    internal global::System.Collections.Generic.List<global::Vallavan.Prism.ViewModel.PropertyViewModel> properties;
    internal global::Vallavan.Prism.ViewModel.ViewUI headerUI;
    internal int initState;
    /// <summary>
    /// Always true for this node kind once construction has finished.
    /// </summary>
    public override bool IsHeader
    {
      get
      {
        if (global::System.Threading.Volatile.Read(ref initState) < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        return true;
      }
    }
    public global::System.Windows.UIElement HeaderUI
    {
      get
      {
        if (global::System.Threading.Volatile.Read(ref initState) < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        // No null check is needed here, unlike the analysis-view move node, because this
        // constructor always assigns headerUI.
        return headerUI.Value;
      }
    }
    /// <summary>
    /// Update runs only while cached is false, so repeated Snapshots between AddProperty calls do
    /// not rebuild the children.
    /// </summary>
    public void Snapshot()
    {
      {
        if (global::System.Threading.Volatile.Read(ref initState) < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        if (this.@cached)
          ;
        else
          this.Update();
      }
    }
    /// <summary>
    /// Empties the children and writes the properties back through WriteDeclarations. With no
    /// properties the node ends with no children. Marking cached afterwards makes later Snapshots
    /// skip this work.
    /// </summary>
    internal void Update()
    {
      if (global::System.Threading.Volatile.Read(ref initState) < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      this.ClearChildren();
      this.WriteDeclarations<global::Vallavan.Prism.ViewModel.PropertyViewModel>(properties);
      cached = true;
    }
    public override global::Vallavan.Prism.ViewModel.DeclarationViewModel UIClone([global::Microsoft.FSharp.Core.OptionalArgumentAttribute] global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.ObjectContextViewModel> replaceContextOpt)
    {
      if (global::System.Threading.Volatile.Read(ref initState) < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      global::Vallavan.Prism.ViewModel.ObjectContextViewModel context;
      {
        global::Vallavan.Prism.ViewModel.ObjectContextViewModel context_1 = this.@context;
        global::Vallavan.Prism.ViewModel.ObjectContextViewModel context_2;
        if (replaceContextOpt != null)
          context_2 = replaceContextOpt.Value;
        else
        {
          context_2 = context_1;
        }
        context = context_2;
      }
      // Only the declaration reference, identifier, alias and chosen context go through the
      // constructor, so the clone's property list starts empty.
      global::Vallavan.Prism.ViewModel.DotNetTypeViewModel css = new global::Vallavan.Prism.ViewModel.DotNetTypeViewModel(context, this.@globalDeclRef, this.@identifier, this.@alias);
      {
        global::Vallavan.Prism.ViewModel.DeclarationLinkViewModel link_ = this.@link;
        css.Set<global::Vallavan.Prism.ViewModel.DeclarationLinkViewModel>(ref css.link, link_, "Link");
      }
      {
        global::Vallavan.Prism.ViewModel.DeclarationStaticAnalysisViewModel sa_ = this.@staticAnalysis;
        css.Set<global::Vallavan.Prism.ViewModel.DeclarationStaticAnalysisViewModel>(ref css.staticAnalysis, sa_, "StaticAnalysis");
      }
      return css;
    }
    /// <summary>
    /// The property items are written between Start and Stop, so they nest under this node's entry;
    /// Stop must come after them.
    /// </summary>
    public override void Outline(global::Vallavan.Prism.ViewModel.OutlineWriter writer)
    {
      if (global::System.Threading.Volatile.Read(ref initState) < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      writer.StartWriteOutline(context, this.@OutlineDescriptor, this);
      this.WriteItemsOutline<global::Vallavan.Prism.ViewModel.PropertyViewModel>(writer, properties);
      writer.StopWriteOutline();
    }
    /// <summary>
    /// Appends the property and clears cached, so the next Snapshot rebuilds the children. Until
    /// then the children still lack the new property.
    /// </summary>
    public void AddProperty(global::Vallavan.Prism.ViewModel.PropertyViewModel property)
    {
      if (global::System.Threading.Volatile.Read(ref initState) < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      properties.Add(property);
      cached = false;
    }
  }

  [global::Microsoft.FSharp.Core.SealedAttribute]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  [global::System.Serializable]
  public sealed partial class DotNetAssemblyViewModel : global::Vallavan.Prism.ViewModel.DeclarationLinkableViewModel
  {
        /// <summary>
        /// Holds an assembly identifier and two empty lists, one of properties and one of .NET type
        /// nodes. This class has no initState field, so none of its members shown here are guarded.
        /// </summary>
        public DotNetAssemblyViewModel(ObjectContextViewModel context, global::Vallavan.Syntax.Identifier identifier)
        {
            Initialize(context, OutlineNodeKind.DotNetAssembly);
            this.context = context;
            this.identifier = identifier;
            this.properties = new global::System.Collections.Generic.List<global::Vallavan.Prism.ViewModel.PropertyViewModel>();
            this.dotNetTypes = new global::System.Collections.Generic.List<global::Vallavan.Prism.ViewModel.DotNetTypeViewModel>();
        }

    internal global::Vallavan.Syntax.Identifier identifier;
    internal global::Vallavan.Prism.ViewModel.ObjectContextViewModel context;
    internal bool cached;
    internal global::System.Collections.Generic.List<global::Vallavan.Prism.ViewModel.PropertyViewModel> properties;
    /// <summary>
    /// Created empty. A clone made by UIClone gets its own new empty list, not these entries.
    /// </summary>
    internal global::System.Collections.Generic.List<global::Vallavan.Prism.ViewModel.DotNetTypeViewModel> dotNetTypes;
    /// <summary>
    /// Only the identifier and the chosen context reach the new instance through its constructor.
    /// Link and static analysis are then copied via Set.
    /// </summary>
    public override global::Vallavan.Prism.ViewModel.DeclarationViewModel UIClone([global::Microsoft.FSharp.Core.OptionalArgumentAttribute] global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.ObjectContextViewModel> replaceContextOpt)
    {
      global::Vallavan.Prism.ViewModel.ObjectContextViewModel context;
      {
        global::Vallavan.Prism.ViewModel.ObjectContextViewModel context_1 = this.@context;
        global::Vallavan.Prism.ViewModel.ObjectContextViewModel context_2;
        if (replaceContextOpt != null)
          context_2 = replaceContextOpt.Value;
        else
        {
          context_2 = context_1;
        }
        context = context_2;
      }
      // The new instance's constructor makes fresh property and type lists, so the clone starts
      // with no children of either kind.
      global::Vallavan.Prism.ViewModel.DotNetAssemblyViewModel css = new global::Vallavan.Prism.ViewModel.DotNetAssemblyViewModel(context, this.@identifier);
      {
        global::Vallavan.Prism.ViewModel.DeclarationLinkViewModel link_ = this.@link;
        css.Set<global::Vallavan.Prism.ViewModel.DeclarationLinkViewModel>(ref css.link, link_, "Link");
      }
      {
        global::Vallavan.Prism.ViewModel.DeclarationStaticAnalysisViewModel sa_ = this.@staticAnalysis;
        css.Set<global::Vallavan.Prism.ViewModel.DeclarationStaticAnalysisViewModel>(ref css.staticAnalysis, sa_, "StaticAnalysis");
      }
      return css;
    }
  }

  [global::Microsoft.FSharp.Core.SealedAttribute]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  [global::System.Serializable]
  public sealed partial class ReportDataItemViewModel : global::Vallavan.Prism.ViewModel.DeclarationLinkableViewModel
  {
        /// <summary>
        /// Stores the data item's declaration reference, identifier, object reference, enabled flag
        /// and obsolete state. It creates four empty child lists and sets initState to 1 after
        /// everything else.
        /// </summary>
        public ReportDataItemViewModel(ObjectContextViewModel context, global::Vallavan.Semantics.DeclarationReference globalDeclRef, global::Vallavan.Syntax.Identifier identifier, global::Vallavan.Syntax.ObjectReference oref, bool enabled, global::Vallavan.Syntax.ObsoleteState obsoleteState)
        {
            // The header builder is held in a delegate, so no header element is built here. The
            // builder is given this instance directly and inside an FSharpRef.
            this.headerUI = new ViewUI(() => new global::Vallavan.Prism.Container.ReportDataItemHeaderBuilder { @this = this, this0 = new global::Microsoft.FSharp.Core.FSharpRef<ReportDataItemViewModel>(this) }.Invoke(null));
            Initialize(context, OutlineNodeKind.ReportDataItem);
            this.context = context;
            this.globalDeclRef = globalDeclRef;
            this.identifier = identifier;
            this.oref = oref;
            this.enabled = enabled;
            this.obsoleteState = obsoleteState;
            this.properties = new global::System.Collections.Generic.List<global::Vallavan.Prism.ViewModel.PropertyViewModel>();
            this.columns = new global::System.Collections.Generic.List<global::Vallavan.Prism.ViewModel.ReportColumnViewModel>();
            this.subitems = new global::System.Collections.Generic.List<global::Vallavan.Prism.ViewModel.ReportDataItemViewModel>();
            this.triggers = new global::System.Collections.Generic.List<global::Vallavan.Prism.ViewModel.TriggerViewModel>();
            this.initState = 1;
        }

    /// <summary>
    /// Object reference given at construction; UIClone passes it to the clone unchanged.
    /// </summary>
    internal global::Vallavan.Syntax.ObjectReference oref;
    internal global::Vallavan.Syntax.ObsoleteState obsoleteState;
    internal global::Vallavan.Syntax.Identifier identifier;
    internal global::Vallavan.Semantics.DeclarationReference globalDeclRef;
    internal bool enabled;
    internal global::Vallavan.Prism.ViewModel.ObjectContextViewModel context;
    /// <summary>
    /// Cleared by each of the four Add methods and set by Update. While it is true, Snapshot skips
    /// the rebuild.
    /// </summary>
    internal bool cached;
    internal global::System.Collections.Generic.List<global::Vallavan.Prism.ViewModel.PropertyViewModel> properties;
    internal global::System.Collections.Generic.List<global::Vallavan.Prism.ViewModel.ReportColumnViewModel> columns;
    /// <summary>
    /// Nested data items of this same type, so data items can form a tree. DataItems exposes this
    /// list to callers.
    /// </summary>
    internal global::System.Collections.Generic.List<global::Vallavan.Prism.ViewModel.ReportDataItemViewModel> subitems;
    internal global::System.Collections.Generic.List<global::Vallavan.Prism.ViewModel.TriggerViewModel> triggers;
    internal global::Vallavan.Prism.ViewModel.ViewUI headerUI;
    internal int initState;
    public override bool IsHeader
    {
      get
      {
        if (global::System.Threading.Volatile.Read(ref initState) < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        return true;
      }
    }
    public global::System.Windows.UIElement HeaderUI
    {
      get
      {
        if (global::System.Threading.Volatile.Read(ref initState) < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        return headerUI.Value;
      }
    }
    /// <summary>
    /// Reports the enabled flag fixed at construction; no member changes it afterwards.
    /// </summary>
    public override bool IsDeclarationEnabled
    {
      get
      {
        if (global::System.Threading.Volatile.Read(ref initState) < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        return this.@enabled;
      }
    }
    /// <summary>
    /// Returns the obsolete state given at construction.
    /// </summary>
    public override global::Vallavan.Syntax.ObsoleteState ObsoleteState
    {
      get
      {
        if (global::System.Threading.Volatile.Read(ref initState) < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        return this.@obsoleteState;
      }
    }
    /// <summary>
    /// The clone gets the same identity values and context choice. Its properties, columns, nested
    /// items and triggers start empty, because its constructor creates new lists.
    /// </summary>
    public override global::Vallavan.Prism.ViewModel.DeclarationViewModel UIClone([global::Microsoft.FSharp.Core.OptionalArgumentAttribute] global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.ObjectContextViewModel> replaceContextOpt)
    {
      if (global::System.Threading.Volatile.Read(ref initState) < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      global::Vallavan.Prism.ViewModel.ObjectContextViewModel context;
      {
        global::Vallavan.Prism.ViewModel.ObjectContextViewModel context_1 = this.@context;
        global::Vallavan.Prism.ViewModel.ObjectContextViewModel context_2;
        if (replaceContextOpt != null)
          context_2 = replaceContextOpt.Value;
        else
        {
          context_2 = context_1;
        }
        context = context_2;
      }
      global::Vallavan.Prism.ViewModel.ReportDataItemViewModel css = new global::Vallavan.Prism.ViewModel.ReportDataItemViewModel(context, this.@globalDeclRef, this.@identifier, this.@oref, this.@enabled, this.@obsoleteState);
      {
        global::Vallavan.Prism.ViewModel.DeclarationLinkViewModel link_ = this.@link;
        css.Set<global::Vallavan.Prism.ViewModel.DeclarationLinkViewModel>(ref css.link, link_, "Link");
      }
      {
        global::Vallavan.Prism.ViewModel.DeclarationStaticAnalysisViewModel sa_ = this.@staticAnalysis;
        css.Set<global::Vallavan.Prism.ViewModel.DeclarationStaticAnalysisViewModel>(ref css.staticAnalysis, sa_, "StaticAnalysis");
      }
      return css;
    }
    /// <summary>
    /// Writes the four lists inside this node's entry in the fixed order properties, columns,
    /// nested data items, triggers. This is the same order Update uses for the children.
    /// </summary>
    public override void Outline(global::Vallavan.Prism.ViewModel.OutlineWriter writer)
    {
      if (global::System.Threading.Volatile.Read(ref initState) < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      writer.StartWriteOutline(context, this.@OutlineDescriptor, this);
      this.WriteItemsOutline<global::Vallavan.Prism.ViewModel.PropertyViewModel>(writer, properties);
      this.WriteItemsOutline<global::Vallavan.Prism.ViewModel.ReportColumnViewModel>(writer, columns);
      this.WriteItemsOutline<global::Vallavan.Prism.ViewModel.ReportDataItemViewModel>(writer, subitems);
      this.WriteItemsOutline<global::Vallavan.Prism.ViewModel.TriggerViewModel>(writer, triggers);
      writer.StopWriteOutline();
    }
    /// <summary>
    /// Empties the children, then writes the lists back in the order properties, columns, nested
    /// data items, triggers. For example, with two properties and one trigger, the properties come
    /// before the trigger and the empty lists add nothing.
    /// </summary>
    internal void Update()
    {
      if (global::System.Threading.Volatile.Read(ref initState) < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      this.ClearChildren();
      this.WriteDeclarations<global::Vallavan.Prism.ViewModel.PropertyViewModel>(properties);
      this.WriteDeclarations<global::Vallavan.Prism.ViewModel.ReportColumnViewModel>(columns);
      this.WriteDeclarations<global::Vallavan.Prism.ViewModel.ReportDataItemViewModel>(subitems);
      this.WriteDeclarations<global::Vallavan.Prism.ViewModel.TriggerViewModel>(triggers);
      cached = true;
    }
    /// <summary>
    /// Runs Update only when an Add call has cleared cached since the last rebuild, or when no
    /// rebuild has happened yet.
    /// </summary>
    public void Snapshot()
    {
      {
        if (global::System.Threading.Volatile.Read(ref initState) < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        if (this.@cached)
          ;
        else
          this.Update();
      }
    }
    /// <summary>
    /// The identifier's text as returned by Extensions.GetValue.
    /// </summary>
    public string Name
    {
      get
      {
        if (global::System.Threading.Volatile.Read(ref initState) < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        return global::Vallavan.Syntax.Extensions.GetValue(this.@identifier);
      }
    }
    /// <summary>
    /// SeqModule.ReadOnly wraps the live list, so callers cannot cast the result back to a List to
    /// change it. They still see items added later through AddDataItem.
    /// </summary>
    public global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.ReportDataItemViewModel> DataItems
    {
      get
      {
        if (global::System.Threading.Volatile.Read(ref initState) < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        global::System.Collections.Generic.List<global::Vallavan.Prism.ViewModel.ReportDataItemViewModel> subitems = this.@subitems;
        return global::Microsoft.FSharp.Collections.SeqModule.ReadOnly<global::Vallavan.Prism.ViewModel.ReportDataItemViewModel>(subitems);
      }
    }
    /// <summary>
    /// Appends the property and clears cached, so the next Snapshot rebuilds the children with it.
    /// </summary>
    public void AddProperty(global::Vallavan.Prism.ViewModel.PropertyViewModel item)
    {
      if (global::System.Threading.Volatile.Read(ref initState) < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      properties.Add(item);
      cached = false;
    }
    /// <summary>
    /// Triggers are appended in call order, which is the order they are written after the other
    /// lists.
    /// </summary>
    public void AddTrigger(global::Vallavan.Prism.ViewModel.TriggerViewModel item)
    {
      if (global::System.Threading.Volatile.Read(ref initState) < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      triggers.Add(item);
      cached = false;
    }
    /// <summary>
    /// Columns are appended in call order and written after the properties on the next Update.
    /// </summary>
    public void AddColumn(global::Vallavan.Prism.ViewModel.ReportColumnViewModel item)
    {
      if (global::System.Threading.Volatile.Read(ref initState) < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      columns.Add(item);
      cached = false;
    }
    /// <summary>
    /// Appends without a duplicate check, so the same item added twice appears twice in DataItems
    /// and in the rebuilt children.
    /// </summary>
    public void AddDataItem(global::Vallavan.Prism.ViewModel.ReportDataItemViewModel item)
    {
      if (global::System.Threading.Volatile.Read(ref initState) < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      subitems.Add(item);
      cached = false;
    }
  }

  [global::Microsoft.FSharp.Core.SealedAttribute]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  [global::System.Serializable]
  public sealed partial class ReportColumnViewModel : global::Vallavan.Prism.ViewModel.DeclarationLinkableViewModel
  {
        /// <summary>
        /// Stores the column's declaration reference, identifier, expression position, enabled flag
        /// and obsolete state. It creates empty expression-line and property lists and sets
        /// initState to 1 last.
        /// </summary>
        public ReportColumnViewModel(ObjectContextViewModel context, global::Vallavan.Semantics.DeclarationReference globalDeclRef, global::Vallavan.Syntax.Identifier identifier, global::Vallavan.Syntax.Position expressionPosition, bool enabled, global::Vallavan.Syntax.ObsoleteState obsoleteState)
        {
            // The header builder is held in a delegate for ViewUI, so no header element is built
            // during construction.
            this.headerUI = new ViewUI(() => new global::Vallavan.Prism.Container.ReportColumnHeaderBuilder { @this = this, this0 = new global::Microsoft.FSharp.Core.FSharpRef<ReportColumnViewModel>(this) }.Invoke(null));
            Initialize(context, OutlineNodeKind.ReportColumn);
            this.context = context;
            this.globalDeclRef = globalDeclRef;
            this.identifier = identifier;
            this.expressionPosition = expressionPosition;
            this.enabled = enabled;
            this.obsoleteState = obsoleteState;
            // Lines of the column's expression, filled in order by AddExpressionCodeLine and used
            // only by Update.
            this.expCodeLines = new global::System.Collections.Generic.List<global::Vallavan.Prism.ViewModel.CodeLineViewModel>();
            this.properties = new global::System.Collections.Generic.List<global::Vallavan.Prism.ViewModel.PropertyViewModel>();
            this.initState = 1;
        }

    internal global::Vallavan.Syntax.ObsoleteState obsoleteState;
    internal global::Vallavan.Syntax.Identifier identifier;
    internal global::Vallavan.Semantics.DeclarationReference globalDeclRef;
    /// <summary>
    /// Source position of the column's expression, exposed by ExpressionPosition and passed on to
    /// clones.
    /// </summary>
    internal global::Vallavan.Syntax.Position expressionPosition;
    internal bool enabled;
    internal global::Vallavan.Prism.ViewModel.ObjectContextViewModel context;
    internal bool cached;
    internal global::System.Collections.Generic.List<global::Vallavan.Prism.ViewModel.CodeLineViewModel> expCodeLines;
    internal global::System.Collections.Generic.List<global::Vallavan.Prism.ViewModel.PropertyViewModel> properties;
    internal global::Vallavan.Prism.ViewModel.ViewUI headerUI;
    internal int initState;
    public override bool IsHeader
    {
      get
      {
        if (global::System.Threading.Volatile.Read(ref initState) < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        return true;
      }
    }
    public global::System.Windows.UIElement HeaderUI
    {
      get
      {
        if (global::System.Threading.Volatile.Read(ref initState) < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        return headerUI.Value;
      }
    }
    public override bool IsDeclarationEnabled
    {
      get
      {
        if (global::System.Threading.Volatile.Read(ref initState) < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        return this.@enabled;
      }
    }
    public override global::Vallavan.Syntax.ObsoleteState ObsoleteState
    {
      get
      {
        if (global::System.Threading.Volatile.Read(ref initState) < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        return this.@obsoleteState;
      }
    }
    /// <summary>
    /// Text of the column's identifier, via Extensions.GetValue.
    /// </summary>
    public string Name
    {
      get
      {
        if (global::System.Threading.Volatile.Read(ref initState) < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        return global::Vallavan.Syntax.Extensions.GetValue(this.@identifier);
      }
    }
    public global::Vallavan.Syntax.Position ExpressionPosition
    {
      get
      {
        if (global::System.Threading.Volatile.Read(ref initState) < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        return this.@expressionPosition;
      }
    }
    /// <summary>
    /// Empties the children, adds an "Expression" group when there are expression lines, then
    /// writes the properties. For example, a column with three lines and two properties ends with
    /// the group first, holding one code block, followed by the property declarations.
    /// </summary>
    internal void Update()
    {
      if (global::System.Threading.Volatile.Read(ref initState) < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      this.ClearChildren();
      // With no expression lines no Expression group is added, so the children are just the
      // properties.
      if (this.@expCodeLines.Count > 0)
      {
        // Wrapper node named "Expression" that holds the code block, so all lines sit under one
        // group.
        global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.SuperViewModel css = new global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.SuperViewModel();
        {
          css.Name = "Expression";
          // The lines are drawn as a code block's chunks, as a trigger's are.
          global::Vallavan.Prism.ViewModel.CodeBlockViewModel codeBlock = new global::Vallavan.Prism.ViewModel.CodeBlockViewModel(this.@context, expCodeLines);
          // The same list is handed to the code block's constructor and added as its children.
          codeBlock.AddChildren(expCodeLines);
          css.AddChild(codeBlock);
          // When the setting that remembers code line selections is on,
          // LevelCalculateCodeLineProperties is called on the first line only. Index 0 is present
          // because Count > 0 was checked above.
          if (global::Vallavan.Prism.PrismSettings.Instance.RememberCodeLineSelections)
            expCodeLines[0].LevelCalculateCodeLineProperties();
          this.AddChild(css);
        }
      }
      // Properties are written after the Expression group, so the group, when present, is the
      // first child.
      this.WriteDeclarations<global::Vallavan.Prism.ViewModel.PropertyViewModel>(properties);
      cached = true;
    }
    /// <summary>
    /// The rebuild, including the Expression group, happens only while cached is false.
    /// </summary>
    public void Snapshot()
    {
      {
        if (global::System.Threading.Volatile.Read(ref initState) < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        if (this.@cached)
          ;
        else
          this.Update();
      }
    }
    /// <summary>
    /// expressionPosition is carried over, but the clone's expCodeLines list is new and empty, so
    /// the clone shows no Expression group until lines are added to it.
    /// </summary>
    public override global::Vallavan.Prism.ViewModel.DeclarationViewModel UIClone([global::Microsoft.FSharp.Core.OptionalArgumentAttribute] global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.ObjectContextViewModel> replaceContextOpt)
    {
      if (global::System.Threading.Volatile.Read(ref initState) < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      global::Vallavan.Prism.ViewModel.ObjectContextViewModel context;
      {
        global::Vallavan.Prism.ViewModel.ObjectContextViewModel context_1 = this.@context;
        global::Vallavan.Prism.ViewModel.ObjectContextViewModel context_2;
        if (replaceContextOpt != null)
          context_2 = replaceContextOpt.Value;
        else
        {
          context_2 = context_1;
        }
        context = context_2;
      }
      global::Vallavan.Prism.ViewModel.ReportColumnViewModel css = new global::Vallavan.Prism.ViewModel.ReportColumnViewModel(context, this.@globalDeclRef, this.@identifier, this.@expressionPosition, this.@enabled, this.@obsoleteState);
      {
        global::Vallavan.Prism.ViewModel.DeclarationLinkViewModel link_ = this.@link;
        css.Set<global::Vallavan.Prism.ViewModel.DeclarationLinkViewModel>(ref css.link, link_, "Link");
      }
      {
        global::Vallavan.Prism.ViewModel.DeclarationStaticAnalysisViewModel sa_ = this.@staticAnalysis;
        css.Set<global::Vallavan.Prism.ViewModel.DeclarationStaticAnalysisViewModel>(ref css.staticAnalysis, sa_, "StaticAnalysis");
      }
      return css;
    }
    /// <summary>
    /// Only the properties reach the outline; the expression lines are not written between Start
    /// and Stop.
    /// </summary>
    public override void Outline(global::Vallavan.Prism.ViewModel.OutlineWriter writer)
    {
      if (global::System.Threading.Volatile.Read(ref initState) < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      writer.StartWriteOutline(context, this.@OutlineDescriptor, this);
      this.WriteItemsOutline<global::Vallavan.Prism.ViewModel.PropertyViewModel>(writer, properties);
      writer.StopWriteOutline();
    }
    /// <summary>
    /// Appends in call order, which is the order the lines take in the code block. Clearing cached
    /// makes the next Snapshot rebuild the group.
    /// </summary>
    public void AddExpressionCodeLine(global::Vallavan.Prism.ViewModel.CodeLineViewModel codeLineViewModel)
    {
      if (global::System.Threading.Volatile.Read(ref initState) < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      expCodeLines.Add(codeLineViewModel);
      cached = false;
    }
    /// <summary>
    /// Appends and clears cached; the new property shows after the Expression group on the next
    /// rebuild.
    /// </summary>
    public void AddProperty(global::Vallavan.Prism.ViewModel.PropertyViewModel item)
    {
      if (global::System.Threading.Volatile.Read(ref initState) < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      properties.Add(item);
      cached = false;
    }
  }

  [global::Microsoft.FSharp.Core.SealedAttribute]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  [global::System.Serializable]
  public sealed partial class ReportLayoutViewModel : global::Vallavan.Prism.ViewModel.DeclarationLinkableViewModel
  {
        public ReportLayoutViewModel(ObjectContextViewModel context, global::Vallavan.Syntax.Identifier identifier)
        {
            // The header is built by ReportLayoutHeaderBuilder from inside a delegate, not during
            // construction.
            this.headerUI = new ViewUI(() => new global::Vallavan.Prism.Container.ReportLayoutHeaderBuilder { @this = this }.Invoke(null));
            Initialize(context, OutlineNodeKind.ReportLayout);
            this.context = context;
            this.identifier = identifier;
            this.properties = new global::System.Collections.Generic.List<global::Vallavan.Prism.ViewModel.PropertyViewModel>();
        }

    internal global::Vallavan.Syntax.Identifier identifier;
    internal global::Vallavan.Prism.ViewModel.ObjectContextViewModel context;
    internal bool cached;
    internal global::System.Collections.Generic.List<global::Vallavan.Prism.ViewModel.PropertyViewModel> properties;
    internal global::Vallavan.Prism.ViewModel.ViewUI headerUI;
    public override bool IsHeader
    {
      get
      {
        return true;
      }
    }
    public global::System.Windows.UIElement HeaderUI
    {
      get
      {
        return headerUI.Value;
      }
    }
    public string Name
    {
      get
      {
        return global::Vallavan.Syntax.Extensions.GetValue(this.@identifier);
      }
    }
    /// <summary>
    /// Empties the children and writes the properties back, then marks cached so Snapshot skips
    /// further rebuilds.
    /// </summary>
    internal void Update()
    {
      this.ClearChildren();
      this.WriteDeclarations<global::Vallavan.Prism.ViewModel.PropertyViewModel>(properties);
      cached = true;
    }
    /// <summary>
    /// Calls Update only while cached is false, that is, before the first rebuild or after
    /// AddProperty.
    /// </summary>
    public void Snapshot()
    {
      {
        if (this.@cached)
          ;
        else
          this.Update();
      }
    }
    public override global::Vallavan.Prism.ViewModel.DeclarationViewModel UIClone([global::Microsoft.FSharp.Core.OptionalArgumentAttribute] global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.ObjectContextViewModel> replaceContextOpt)
    {
      global::Vallavan.Prism.ViewModel.ObjectContextViewModel context;
      {
        global::Vallavan.Prism.ViewModel.ObjectContextViewModel context_1 = this.@context;
        global::Vallavan.Prism.ViewModel.ObjectContextViewModel context_2;
        if (replaceContextOpt != null)
          context_2 = replaceContextOpt.Value;
        else
        {
          context_2 = context_1;
        }
        context = context_2;
      }
      // The clone's own property list starts empty because the constructor creates it.
      global::Vallavan.Prism.ViewModel.ReportLayoutViewModel css = new global::Vallavan.Prism.ViewModel.ReportLayoutViewModel(context, this.@identifier);
      {
        global::Vallavan.Prism.ViewModel.DeclarationLinkViewModel link_ = this.@link;
        css.Set<global::Vallavan.Prism.ViewModel.DeclarationLinkViewModel>(ref css.link, link_, "Link");
      }
      {
        global::Vallavan.Prism.ViewModel.DeclarationStaticAnalysisViewModel sa_ = this.@staticAnalysis;
        css.Set<global::Vallavan.Prism.ViewModel.DeclarationStaticAnalysisViewModel>(ref css.staticAnalysis, sa_, "StaticAnalysis");
      }
      return css;
    }
    /// <summary>
    /// The properties are nested between Start and Stop for this node's outline entry.
    /// </summary>
    public override void Outline(global::Vallavan.Prism.ViewModel.OutlineWriter writer)
    {
      writer.StartWriteOutline(context, this.@OutlineDescriptor, this);
      this.WriteItemsOutline<global::Vallavan.Prism.ViewModel.PropertyViewModel>(writer, properties);
      writer.StopWriteOutline();
    }
    /// <summary>
    /// Appends and clears cached, so the property shows after the next Snapshot.
    /// </summary>
    public void AddProperty(global::Vallavan.Prism.ViewModel.PropertyViewModel item)
    {
      properties.Add(item);
      cached = false;
    }
  }

  [global::Microsoft.FSharp.Core.SealedAttribute]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  [global::System.Serializable]
  public sealed partial class ReportLabelViewModel : global::Vallavan.Prism.ViewModel.DeclarationLinkableViewModel
  {
        /// <summary>
        /// Stores the label's identifier, optional source text, optional attributes and
        /// translations, and sets initState to 1 last. There are no child lists in this class.
        /// </summary>
        public ReportLabelViewModel(ObjectContextViewModel context, global::Vallavan.Syntax.Identifier identifier, global::Microsoft.FSharp.Core.FSharpValueOption<string> sourceText, global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.LabelAttributes> attributes, global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.IdentifierEqualsString> translations)
        {
            // The header builder is wrapped in a delegate and receives this instance directly and
            // inside an FSharpRef.
            this.headerUI = new ViewUI(() => new global::Vallavan.Prism.Container.ReportLabelHeaderBuilder { @this = this, this0 = new global::Microsoft.FSharp.Core.FSharpRef<ReportLabelViewModel>(this) }.Invoke(null));
            Initialize(context, OutlineNodeKind.ReportLabel);
            this.context = context;
            this.identifier = identifier;
            this.sourceText = sourceText;
            this.attributes = attributes;
            this.translations = translations;
            this.initState = 1;
        }

    /// <summary>
    /// Translation entries as an immutable F# list, passed to clones unchanged.
    /// </summary>
    internal global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.IdentifierEqualsString> translations;
    /// <summary>
    /// A value option: ValueNone when the label has no source text. The SourceText override returns
    /// it.
    /// </summary>
    internal global::Microsoft.FSharp.Core.FSharpValueOption<string> sourceText;
    internal global::Vallavan.Syntax.Identifier identifier;
    internal global::Vallavan.Prism.ViewModel.ObjectContextViewModel context;
    /// <summary>
    /// None when no label attributes were supplied; clones receive the same value.
    /// </summary>
    internal global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.LabelAttributes> attributes;
    internal bool cached;
    internal global::Vallavan.Prism.ViewModel.ViewUI headerUI;
    internal int initState;
    public override bool IsHeader
    {
      get
      {
        if (global::System.Threading.Volatile.Read(ref initState) < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        return true;
      }
    }
    /// <summary>
    /// Returns the value option from the constructor, so a label without source text yields
    /// ValueNone rather than an empty string.
    /// </summary>
    public override global::Microsoft.FSharp.Core.FSharpValueOption<string> SourceText
    {
      get
      {
        if (global::System.Threading.Volatile.Read(ref initState) < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        return sourceText;
      }
    }
    public global::System.Windows.UIElement HeaderUI
    {
      get
      {
        if (global::System.Threading.Volatile.Read(ref initState) < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        return headerUI.Value;
      }
    }
    public string Name
    {
      get
      {
        if (global::System.Threading.Volatile.Read(ref initState) < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        return global::Vallavan.Syntax.Extensions.GetValue(this.@identifier);
      }
    }
    /// <summary>
    /// With no child lists, Update only empties the children, so after a Snapshot the label has
    /// none.
    /// </summary>
    internal void Update()
    {
      if (global::System.Threading.Volatile.Read(ref initState) < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      this.ClearChildren();
      cached = true;
    }
    public void Snapshot()
    {
      {
        if (global::System.Threading.Volatile.Read(ref initState) < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        if (this.@cached)
          ;
        else
          this.Update();
      }
    }
    /// <summary>
    /// All of the label's data lives in constructor arguments, so the clone shows the same text,
    /// attributes and translations.
    /// </summary>
    public override global::Vallavan.Prism.ViewModel.DeclarationViewModel UIClone([global::Microsoft.FSharp.Core.OptionalArgumentAttribute] global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.ObjectContextViewModel> replaceContextOpt)
    {
      if (global::System.Threading.Volatile.Read(ref initState) < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      global::Vallavan.Prism.ViewModel.ObjectContextViewModel context;
      {
        global::Vallavan.Prism.ViewModel.ObjectContextViewModel context_1 = this.@context;
        global::Vallavan.Prism.ViewModel.ObjectContextViewModel context_2;
        if (replaceContextOpt != null)
          context_2 = replaceContextOpt.Value;
        else
        {
          context_2 = context_1;
        }
        context = context_2;
      }
      global::Vallavan.Prism.ViewModel.ReportLabelViewModel css = new global::Vallavan.Prism.ViewModel.ReportLabelViewModel(context, this.@identifier, this.@sourceText, this.@attributes, this.@translations);
      {
        global::Vallavan.Prism.ViewModel.DeclarationLinkViewModel link_ = this.@link;
        css.Set<global::Vallavan.Prism.ViewModel.DeclarationLinkViewModel>(ref css.link, link_, "Link");
      }
      {
        global::Vallavan.Prism.ViewModel.DeclarationStaticAnalysisViewModel sa_ = this.@staticAnalysis;
        css.Set<global::Vallavan.Prism.ViewModel.DeclarationStaticAnalysisViewModel>(ref css.staticAnalysis, sa_, "StaticAnalysis");
      }
      return css;
    }
    /// <summary>
    /// Opens and closes this node's outline entry with nothing inside it.
    /// </summary>
    public override void Outline(global::Vallavan.Prism.ViewModel.OutlineWriter writer)
    {
      if (global::System.Threading.Volatile.Read(ref initState) < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      writer.StartWriteOutline(context, this.@OutlineDescriptor, this);
      writer.StopWriteOutline();
    }
  }
}
