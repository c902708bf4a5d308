/*
 * Holds the captured state for the Navigator's asynchronous navigation steps. Each class stores
 * the Navigator and the values one step needs, and these are set by its constructor. The step then
 * runs later from that captured state.
 */
using Vallavan.Prism.Mvvm.ViewModels.History;
using Microsoft.FSharp.Control;

namespace Vallavan.Prism;

internal static partial class NavigatorClosures
{
    internal sealed partial class NavigateToLink
    {
        internal NavigateToLink(Navigator @this, LinkNavigationOptions options)
        {
            this.@this = @this;
            this.options = options;
        }
    }

    internal sealed partial class AddHistoryAndNavigate
    {
        internal AddHistoryAndNavigate(Navigator @this, LinkNavigationOptions options, INavigator self)
        {
            this.@this = @this;
            this.options = options;
            this.self = self;
        }
    }

    internal sealed partial class NotifyHistoryChanged
    {
        internal NotifyHistoryChanged(Navigator @this)
        {
            this.@this = @this;
        }
    }

    internal sealed partial class BindNavigateThenNotify
    {
        /// <summary>
        /// The computation is stored unstarted. An F# async does nothing until it is run, so
        /// holding it here has no effect by itself.
        /// </summary>
        internal BindNavigateThenNotify(Navigator @this, FSharpAsync<Microsoft.FSharp.Core.Unit> computation)
        {
            this.@this = @this;
            this.computation = computation;
        }
    }

    internal sealed partial class GoToCurrent
    {
        internal GoToCurrent(Navigator @this, LinkNavigationBehaviorOptions behavior)
        {
            this.@this = @this;
            this.behavior = behavior;
        }
    }

    internal sealed partial class UpdateRecentItem
    {
        internal UpdateRecentItem(Navigator @this, HistoryItem current)
        {
            this.@this = @this;
            this.current = current;
        }
    }

    internal sealed partial class BindNavigateThenUpdateRecent
    {
        /// <summary>
        /// current is captured when the closure is built, so a later change of the navigator's
        /// index does not change which HistoryItem this step works on.
        /// </summary>
        internal BindNavigateThenUpdateRecent(Navigator @this, HistoryItem current, FSharpAsync<Microsoft.FSharp.Core.Unit> computation)
        {
            this.@this = @this;
            this.current = current;
            this.computation = computation;
        }
    }

    internal sealed partial class ReloadCurrent
    {
        internal ReloadCurrent(Navigator @this, ReloadPolicy policy)
        {
            this.@this = @this;
            this.policy = policy;
        }
    }
}
