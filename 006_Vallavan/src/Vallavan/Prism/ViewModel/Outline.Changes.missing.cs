/*
 * Constructors for the change nodes of page extensions and customizations, plus three small
 * predicates over an id-name filter. Each constructor stores its context and the id of the element
 * it targets, copies that id into identifier, and registers the node under its outline kind
 * through Initialize. Modify and page-view nodes also get a header delegate and empty lists; add
 * and move nodes keep the positioning and F# list they were given. The predicate classes are F#
 * function values, so F# code can take them where it expects a function.
 */
namespace Vallavan.Prism.ViewModel
{
    using System.Collections.Generic;

    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;

    using Vallavan.Syntax;
    using Vallavan.Semantics;

    // The change entries of a page extension or customization as their clones make them: the
    // context, the element they change (its name is what the filter matches) and what they hold;
    // their child lists start empty and are built on the first Snapshot.

    public sealed partial class ModifyControlChangeViewModel
    {
        public ModifyControlChangeViewModel(ObjectContextViewModel context, Identifier anchorId)
        {
            // The lambda captures this and builds the header content only when the ViewUI invokes
            // it, passing null as the argument.
            this.headerUI = new ViewUI(() => global::Vallavan.Prism.Container.ModifyControlChangeContent(this).Invoke(null));
            this.context = context;
            this.anchorId = anchorId;
            // The anchor id doubles as the node's identifier, so this change is named and filtered
            // by the control it changes.
            this.identifier = anchorId;
            // ModifyControl is one of the kinds the Controls filter type covers, so hiding
            // Controls hides this change.
            Initialize(context, OutlineNodeKind.ModifyControl);
            this.properties = new List<PropertyViewModel>();
            this.triggers = new List<TriggerViewModel>();
        }
    }

    public sealed partial class MoveControlChangeViewModel
    {
        public MoveControlChangeViewModel(ObjectContextViewModel context, Identifier anchorControlId, Positioning positioning, FSharpList<Identifier> controlsToMoveIds)
        {
            this.context = context;
            this.anchorControlId = anchorControlId;
            this.identifier = anchorControlId;
            // MoveControls also falls under the Controls filter type.
            Initialize(context, OutlineNodeKind.MoveControls);
            this.positioning = positioning;
            this.controlsToMoveIds = controlsToMoveIds;
        }
    }

    public sealed partial class AddActionChangeViewModel
    {
        public AddActionChangeViewModel(ObjectContextViewModel context, Identifier anchorId, Positioning positioning, FSharpList<BasePageActionViewModel> actions)
        {
            this.context = context;
            this.anchorId = anchorId;
            this.identifier = anchorId;
            // AddActions falls under the Actions filter type.
            Initialize(context, OutlineNodeKind.AddActions);
            this.positioning = positioning;
            this.actions = actions;
        }
    }

    public sealed partial class ModifyActionChangeViewModel
    {
        public ModifyActionChangeViewModel(ObjectContextViewModel context, Identifier actionId)
        {
            this.headerUI = new ViewUI(() => global::Vallavan.Prism.Container.ModifyActionChangeContent(this).Invoke(null));
            this.context = context;
            this.actionId = actionId;
            this.identifier = actionId;
            // ModifyAction also falls under the Actions filter type, together with the other
            // action change kinds.
            Initialize(context, OutlineNodeKind.ModifyAction);
            this.properties = new List<PropertyViewModel>();
            this.triggers = new List<TriggerViewModel>();
        }
    }

    public sealed partial class MoveActionChangeViewModel
    {
        public MoveActionChangeViewModel(ObjectContextViewModel context, Identifier anchorId, Positioning positioning, FSharpList<Identifier> actionIdsToMove)
        {
            this.context = context;
            this.anchorId = anchorId;
            this.identifier = anchorId;
            Initialize(context, OutlineNodeKind.MoveActions);
            this.positioning = positioning;
            this.actionIdsToMove = actionIdsToMove;
        }
    }

    public sealed partial class PageViewViewModel
    {
        public PageViewViewModel(ObjectContextViewModel context, DeclarationReference globalDeclRef, Identifier identifier, bool enabled, ObsoleteState obsoleteState)
        {
            this.headerUI = new ViewUI(() => global::Vallavan.Prism.Container.PageViewContent(this).Invoke(null));
            // PageView is one of the kinds the Views filter type covers.
            Initialize(context, OutlineNodeKind.PageView);
            this.context = context;
            this.globalDeclRef = globalDeclRef;
            this.identifier = identifier;
            this.enabled = enabled;
            this.obsoleteState = obsoleteState;
            this.properties = new List<PropertyViewModel>();
            this.controlChanges = new List<ControlChangeViewModel>();
        }
    }

    /// <summary>Whether a moved control's id passes the filter.</summary>
    internal sealed class ControlIdMatchesFilter(IdNameFilter filter) : FSharpFunc<Identifier, bool>
    {
        /// <summary>
        /// The identifier itself is matched against the filter, the same test ActionIdMatchesFilter
        /// makes.
        /// </summary>
        public override bool Invoke(Identifier id) => filter.Matches(id);
    }

    /// <summary>Whether an added action passes the filter.</summary>
    internal sealed class ActionMatchesFilter(IdNameFilter filter) : FSharpFunc<BasePageActionViewModel, bool>
    {
        /// <summary>
        /// Here the action decides whether it matches, so the test is not limited to a bare id.
        /// </summary>
        public override bool Invoke(BasePageActionViewModel action) => action.Matches(filter);
    }

    /// <summary>Whether a moved action's id passes the filter.</summary>
    internal sealed class ActionIdMatchesFilter(IdNameFilter filter) : FSharpFunc<Identifier, bool>
    {
        public override bool Invoke(Identifier id) => filter.Matches(id);
    }
}
