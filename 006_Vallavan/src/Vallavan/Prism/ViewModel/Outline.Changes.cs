/*
 * Models outline entries for page changes: modifying or moving controls; adding, modifying or
 * moving actions; and the page view that groups properties and control changes. Each entry builds
 * its child list lazily. Add methods clear the cached flag, Snapshot calls Update only while that
 * flag is false, and Update clears the children, writes the items in a fixed order and sets the
 * flag again. Outline writes the same items, in the same order, between StartWriteOutline and
 * StopWriteOutline. UIClone builds a new entry from constructor arguments, optionally under
 * another context, and then copies link and static analysis.
 */
namespace Vallavan.Prism.ViewModel
{
    using System;
    using System.Collections.Generic;

    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;

    using Vallavan.Syntax;
    using Vallavan.Semantics;


    [Serializable()]
    [CompilationMappingAttribute(SourceConstructFlags.ObjectType)]
    public sealed partial class ModifyControlChangeViewModel : ControlChangeViewModel
    {
        /// <summary>
        /// The context the outline is written under, and the context UIClone falls back to when no
        /// replacement is given.
        /// </summary>
        internal ObjectContextViewModel context;
        internal Identifier anchorId;
        /// <summary>
        /// True once Update has run and nothing has been added since; AddProperty and AddTrigger
        /// reset it so the next Snapshot rebuilds.
        /// </summary>
        internal bool cached;
        /// <summary>
        /// Properties are written before triggers in both Update and Outline, so the child list and
        /// the outline keep the same order.
        /// </summary>
        internal List<PropertyViewModel> properties;
        internal List<TriggerViewModel> triggers;
        internal ViewUI headerUI;

        public System.Windows.UIElement HeaderUI => this.headerUI.Value;

        /// <summary>
        /// Rebuilds only when the children are stale, so two Snapshot calls with no Add between
        /// them run Update at most once.
        /// </summary>
        public void Snapshot()
        {
            if (this.cached)
                return;

            this.Update();
        }

        /// <summary>
        /// Update ignores the flag and always rebuilds, so it can be called directly to force a
        /// refresh.
        /// </summary>
        internal void Update()
        {
            // Clearing comes first so each rebuild starts over instead of adding to what the
            // previous Update wrote.
            this.ClearChildren();
            this.WriteDeclarations(this.properties);
            this.WriteDeclarations(this.triggers);
            // The flag is set only after both writes finish, so an exception in either write
            // leaves it false and the next Snapshot tries again.
            this.cached = true;
        }


        public override string SyntaxName
        {
            get
            {
                // The modify kinds carry no positioning, so their attributes are always
                // OutlineNodeAttrs.None, unlike the positioned move and add entries.
                var kind = OutlineNodeKind.ModifyControl;
                return OutlineNodeKind.ToPrettyStringWithAttrs(
                    kind,
                    OutlineNodeAttrs.None,
                    true,
                    false
                );
            }
        }

        /// <summary>
        /// The clone receives only the context and anchor id through its constructor, plus link and
        /// static analysis afterwards; this method passes none of the properties or triggers
        /// already added here.
        /// </summary>
        public override DeclarationViewModel UIClone(
            FSharpOption<ObjectContextViewModel> replaceContextOpt = null
        )
        {
            // A null option or None (F# represents None as null) falls through the ?. to
            // this.context, as does Some(null); Some(ctx) with a non-null ctx places the clone
            // under another object context.
            var ctx = replaceContextOpt?.Value ?? this.context;
            ModifyControlChangeViewModel clone =
                new ModifyControlChangeViewModel(
                    ctx,
                    this.anchorId
                );
            // Link and static analysis are not constructor arguments, so they are applied after
            // construction through Set, with the public property name.
            clone.Set(ref clone.link, this.link, nameof(this.Link));
            clone.Set(
                ref clone.staticAnalysis,
                this.staticAnalysis,
                nameof(this.StaticAnalysis)
            );
            return clone;
        }

        public override void Outline(OutlineWriter writer)
        {
            // Start and Stop are paired, and the items are written between them so they sit inside
            // this entry's outline.
            writer.StartWriteOutline(
                this.context,
                this.OutlineDescriptor,
                declaration: this
            );
            this.WriteItemsOutline(writer, this.properties);
            this.WriteItemsOutline(writer, this.triggers);
            writer.StopWriteOutline();

        }

        /// <summary>
        /// Adding does not touch the child list; it only marks it stale, so many adds cost a single
        /// rebuild at the next Snapshot.
        /// </summary>
        public void AddProperty(PropertyViewModel property)
        {
            this.properties.Add(property);
            this.cached = false; // Defer Update until needed
        }

        /// <summary>
        /// A trigger added after a property still appears after all properties on the next rebuild,
        /// because Update writes the two lists in turn rather than in insertion order.
        /// </summary>
        public void AddTrigger(TriggerViewModel trigger)
        {
            this.triggers.Add(trigger);
            this.cached = false;
        }
    }

    [Serializable(), CompilationMapping(SourceConstructFlags.ObjectType)]
    public sealed partial class MoveControlChangeViewModel : ControlChangeViewModel
    {
        /// <summary>
        /// Turned into outline attributes by OfPositioning in SyntaxName, and exposed as an arrow
        /// character through PositioningArrow.
        /// </summary>
        internal Positioning positioning;
        /// <summary>
        /// An immutable F# list that Matches searches and UIClone hands unchanged to the clone.
        /// </summary>
        internal FSharpList<Identifier> controlsToMoveIds;
        internal ObjectContextViewModel context;
        internal Identifier anchorControlId;
        /// <summary>
        /// True after Update has run; Snapshot then returns without rebuilding.
        /// </summary>
        internal bool cached;
        internal ViewUI headerUI;

        /// <summary>
        /// Yields null instead of throwing when headerUI has not been set.
        /// </summary>
        public System.Windows.UIElement HeaderUI => this.headerUI?.Value;
        public Positioning Positioning => this.positioning;
        public char PositioningArrow => Extensions.TryPositioningArrow(this.positioning);

        public override string SyntaxName
        {
            get
            {
                // The positioning becomes attributes on a fixed MoveControls descriptor, so the
                // pretty name varies with positioning while the kind stays the same.
                var attrs = OutlineNodeAttrsModule.OfPositioning(this.positioning);
                var descriptor = new OutlineNodeDescriptor(OutlineNodeKind.MoveControls, attrs);
                return descriptor.ToPrettyString(
                    FSharpOption<bool>.Some(true),
                    FSharpOption<bool>.Some(false)
                );
            }
        }

        public void Snapshot()
        {
            if (this.cached)
                return;
            this.Update();
        }

        /// <summary>
        /// Nothing is written after clearing, so the moved control ids never become child
        /// declarations.
        /// </summary>
        internal void Update()
        {
            this.ClearChildren();
            cached = true;
        }

        /// <summary>
        /// A match on the entry itself wins first. Otherwise the entry matches when any moved id
        /// passes the filter: a filter that accepts one of three ids returns true, and an empty id
        /// list returns false.
        /// </summary>
        public override bool Matches(IdNameFilter searchExpression)
        {
            if (base.Matches(searchExpression))
                return true;

            var ids = controlsToMoveIds;
            // Exists stops at the first id that the ControlIdMatchesFilter function accepts.
            return SeqModule.Exists(
                new ControlIdMatchesFilter(searchExpression),
                ids
            );
        }

        public override DeclarationViewModel UIClone(
            FSharpOption<ObjectContextViewModel> replaceContextOpt = null
        )
        {
            var ctx = replaceContextOpt?.Value ?? this.context;
            // Anchor, positioning and id list all go to the constructor, so the clone shares the
            // same immutable id list.
            MoveControlChangeViewModel clone =
                new MoveControlChangeViewModel(
                    ctx,
                    this.anchorControlId,
                    this.positioning,
                    this.controlsToMoveIds
                );
            clone.Set(ref clone.link, this.link, nameof(this.Link));
            clone.Set(
                ref clone.staticAnalysis,
                this.staticAnalysis,
                nameof(this.StaticAnalysis)
            );
            return clone;
        }

        /// <summary>
        /// No items are written between Start and Stop, matching Update, which writes no children.
        /// </summary>
        public override void Outline(OutlineWriter writer)
        {
            writer.StartWriteOutline(
                this.context,
                this.OutlineDescriptor,
                declaration: this
            );
            writer.StopWriteOutline();
        }
    }

    [Serializable(), CompilationMapping(SourceConstructFlags.ObjectType)]
    public sealed partial class AddActionChangeViewModel : ActionChangeViewModel
    {
        internal Positioning positioning;
        internal ObjectContextViewModel context;
        internal Identifier anchorId;
        /// <summary>
        /// An immutable F# list of actions that Update writes as children, Outline writes as items,
        /// Matches searches and UIClone passes on as is.
        /// </summary>
        internal FSharpList<BasePageActionViewModel> actions;
        /// <summary>
        /// True after Update; while it holds, Snapshot returns without rebuilding.
        /// </summary>
        internal bool cached;
        internal ViewUI headerUI;

        public System.Windows.UIElement HeaderUI => this.headerUI?.Value;
        public override string SyntaxName
        {
            get
            {
                var attrs = OutlineNodeAttrsModule.OfPositioning(this.positioning);
                var descriptor = new OutlineNodeDescriptor(OutlineNodeKind.AddActions, attrs);
                return descriptor.ToPrettyString(
                    FSharpOption<bool>.Some(true),
                    FSharpOption<bool>.Some(false)
                );
            }
        }

        public Positioning Positioning => this.positioning;
        public char PositioningArrow => Extensions.TryPositioningArrow(this.positioning);
        public FSharpList<BasePageActionViewModel> Actions => this.actions;

        public void Snapshot()
        {
            if (this.cached)
                return;

            this.Update();
        }

        internal void Update()
        {
            this.ClearChildren();
            this.WriteDeclarations(this.actions);
            this.cached = true;
        }

        /// <summary>
        /// When the entry itself does not match, each action is tested with ActionMatchesFilter; an
        /// empty action list gives false.
        /// </summary>
        public override bool Matches(IdNameFilter searchExpression)
        {
            if (base.Matches(searchExpression))
                return true;

            var acts = actions;
            return SeqModule.Exists(
                new ActionMatchesFilter(searchExpression),
                acts
            );
        }

        /// <summary>
        /// Unlike the modify entries, this clone receives the action list through its constructor,
        /// so the actions come with it.
        /// </summary>
        public override DeclarationViewModel UIClone(
            FSharpOption<ObjectContextViewModel> replaceContextOpt = null
        )
        {
            var ctx = replaceContextOpt?.Value ?? this.context;
            AddActionChangeViewModel clone = 
                new AddActionChangeViewModel(
                    ctx, 
                    this.anchorId,
                    this.positioning,
                    this.actions
                );
            clone.Set(ref clone.link, this.link, nameof(this.Link));
            clone.Set(
                ref clone.staticAnalysis,
                this.staticAnalysis,
                nameof(this.StaticAnalysis)
            );
            return clone;
        }

        public override void Outline(OutlineWriter writer)
        {
            writer.StartWriteOutline(
                this.context,
                this.OutlineDescriptor,
                declaration: this
            );
            this.WriteItemsOutline(writer, this.actions);
            writer.StopWriteOutline();

        }
    }

    [Serializable(), CompilationMapping(SourceConstructFlags.ObjectType)]
    public sealed partial class ModifyActionChangeViewModel : ActionChangeViewModel
    {
        /// <summary>
        /// Holds the same property and trigger lists as ModifyControlChangeViewModel, keyed by an
        /// action id instead of an anchor control.
        /// </summary>
        internal ObjectContextViewModel context;
        internal Identifier actionId;
        internal bool cached;
        internal List<PropertyViewModel> properties;
        internal List<TriggerViewModel> triggers;
        internal ViewUI headerUI;

        public System.Windows.UIElement HeaderUI => this.headerUI.Value;

        public void Snapshot()
        {
            if (this.cached)
                return;

            this.Update();
        }

        public override string SyntaxName
        {
            get
            {
                var kind = OutlineNodeKind.ModifyAction;
                return OutlineNodeKind.ToPrettyStringWithAttrs(
                    kind,
                    OutlineNodeAttrs.None,
                    true,
                    false
                );
            }
        }

        /// <summary>
        /// The steps match the control version: clear, properties, triggers, then set the flag.
        /// </summary>
        internal void Update()
        {
            this.ClearChildren();
            this.WriteDeclarations(this.properties);
            this.WriteDeclarations(this.triggers);
            this.cached = true;
        }

        /// <summary>
        /// Only the context and action id reach the constructor; the properties and triggers are
        /// not passed to the clone.
        /// </summary>
        public override DeclarationViewModel UIClone(
            FSharpOption<ObjectContextViewModel> replaceContextOpt = null
        )
        {
            var ctx = replaceContextOpt?.Value ?? this.context;
            ModifyActionChangeViewModel clone =
                new ModifyActionChangeViewModel(
                    ctx,
                    this.actionId
                );
            clone.Set(ref clone.link, this.link, nameof(this.Link));
            clone.Set(
                ref clone.staticAnalysis,
                this.staticAnalysis,
                nameof(this.StaticAnalysis)
            );
            return clone;
        }

        public override void Outline(OutlineWriter writer)
        {
            writer.StartWriteOutline(
                this.context,
                this.OutlineDescriptor,
                declaration: this
            );
            this.WriteItemsOutline(writer, this.properties);
            this.WriteItemsOutline(writer, this.triggers);
            writer.StopWriteOutline();

        }

        public void AddProperty(PropertyViewModel property)
        {
            this.properties.Add(property);
            this.cached = false; // Defer Update until needed
        }

        public void AddTrigger(TriggerViewModel trigger)
        {
            this.triggers.Add(trigger);
            // As with AddProperty, the rebuild waits for the next Snapshot.
            this.cached = false;
        }
    }

    [Serializable(), CompilationMapping(SourceConstructFlags.ObjectType)]
    public sealed partial class MoveActionChangeViewModel : ActionChangeViewModel
    {
        internal Positioning positioning;
        internal ObjectContextViewModel context;
        internal Identifier anchorId;
        /// <summary>
        /// Searched by Matches and handed unchanged to the clone, but never written as children by
        /// Update or Outline.
        /// </summary>
        internal FSharpList<Identifier> actionIdsToMove;
        internal bool cached;
        internal ViewUI headerUI;

        public System.Windows.UIElement HeaderUI => this.headerUI?.Value;

        public override string SyntaxName
        {
            get
            {
                var attrs = OutlineNodeAttrsModule.OfPositioning(this.positioning);
                var descriptor = new OutlineNodeDescriptor(OutlineNodeKind.MoveActions, attrs);
                return descriptor.ToPrettyString(
                    FSharpOption<bool>.Some(true),
                    FSharpOption<bool>.Some(false)
                );
            }
        }

        public Positioning Positioning => this.positioning;
        public char PositioningArrow => Extensions.TryPositioningArrow(this.positioning);

        public void Snapshot()
        {
            if (this.cached)
                return;

            this.Update();
        }

        /// <summary>
        /// Clears and writes nothing, so a move-actions entry has no child declarations.
        /// </summary>
        internal void Update()
        {
            this.ClearChildren();
            cached = true;
        }

        /// <summary>
        /// Mirrors the move-controls search, applying ActionIdMatchesFilter to the ids of the
        /// actions being moved.
        /// </summary>
        public override bool Matches(IdNameFilter searchExpression)
        {
            if (base.Matches(searchExpression))
                return true;

            var ids = actionIdsToMove;
            return SeqModule.Exists(
                new ActionIdMatchesFilter(searchExpression),
                ids
            );
        }

        public override DeclarationViewModel UIClone(
            FSharpOption<ObjectContextViewModel> replaceContextOpt = null
        )
        {
            var ctx = replaceContextOpt?.Value ?? this.context;
            MoveActionChangeViewModel clone =
                new MoveActionChangeViewModel(ctx,
                    this.anchorId,
                    this.positioning,
                    this.actionIdsToMove
                );
            clone.Set(ref clone.link, this.link, nameof(this.Link));
            clone.Set(
                ref clone.staticAnalysis,
                this.staticAnalysis,
                nameof(this.StaticAnalysis)
            );
            return clone;
        }

        /// <summary>
        /// Writes an empty outline node, with nothing between Start and Stop.
        /// </summary>
        public override void Outline(OutlineWriter writer)
        {
            writer.StartWriteOutline(
                this.context,
                this.OutlineDescriptor,
                declaration: this
            );
            writer.StopWriteOutline();
        }
    }

    [Serializable(), CompilationMapping(SourceConstructFlags.ObjectType)]
    public sealed partial class PageViewViewModel : DeclarationLinkableViewModel
    {
        /// <summary>
        /// Together with the context, obsoleteState, identifier, globalDeclRef and enabled are the
        /// constructor arguments UIClone passes on.
        /// </summary>
        internal ObsoleteState obsoleteState;
        internal Identifier identifier;
        internal DeclarationReference globalDeclRef;
        internal bool enabled;
        internal ObjectContextViewModel context;
        internal bool cached;
        /// <summary>
        /// Properties come before control changes in both Update and Outline.
        /// </summary>
        internal List<PropertyViewModel> properties;
        /// <summary>
        /// Holds entries typed as the ControlChangeViewModel base, such as the modify and move
        /// control entries above.
        /// </summary>
        internal List<ControlChangeViewModel> controlChanges;
        internal ViewUI headerUI;

        /// <summary>
        /// A page view always reports itself as a header entry.
        /// </summary>
        public override bool IsHeader => true;
        public System.Windows.UIElement HeaderUI => this.headerUI.Value;

        /// <summary>
        /// Computed from the identifier by Extensions.ToName on every read; no name is stored.
        /// </summary>
        public string Name => Extensions.ToName(identifier);

        public void Snapshot()
        {
            if (this.cached)
                return;

            this.Update();
        }

        internal void Update()
        {
            this.ClearChildren();
            WriteDeclarations(this.properties);
            WriteDeclarations(this.controlChanges);
            this.cached = true;
        }

        public override DeclarationViewModel UIClone(
            FSharpOption<ObjectContextViewModel> replaceContextOpt = null
        )
        {
            var ctx = replaceContextOpt?.Value ?? this.context;
            // The clone keeps the page's identity, enablement and obsolete state, but this method
            // passes none of its properties or control changes.
            PageViewViewModel clone =
                new PageViewViewModel(
                    ctx,
                    this.globalDeclRef,
                    this.identifier,
                    this.enabled,
                    this.obsoleteState
                );
            clone.Set(ref clone.link, this.link, nameof(this.Link));
            clone.Set(
                ref clone.staticAnalysis,
                this.staticAnalysis,
                nameof(this.StaticAnalysis)
            );
            return clone;
        }

        public override void Outline(OutlineWriter writer)
        {
            // The casts select DeclarationViewModel's OutlineDescriptor and pass the declaration
            // positionally rather than by the named argument the change entries use.
            writer.StartWriteOutline(
                this.context,
                ((DeclarationViewModel)this).OutlineDescriptor,
                ((DeclarationViewModel)this)
            );
            this.WriteItemsOutline(writer, this.properties);
            this.WriteItemsOutline(writer, this.controlChanges);
            writer.StopWriteOutline();
        }

        /// <summary>
        /// Like the change entries, adding here clears the cached flag, so the next Snapshot
        /// rebuilds the child list.
        /// </summary>
        public void AddProperty(PropertyViewModel prop)
        {
            this.properties.Add(prop);
            this.cached = false;
        }

        public void AddControlChange(ControlChangeViewModel controlChange)
        {
            // A control change added here appears after all properties on the next rebuild.
            this.controlChanges.Add(controlChange);
            this.cached = false;
        }
    }
}
