/*
 * Builds F# function objects for a usage-data view model's commands: predicates that decide
 * whether a command can run, and actions that navigate to a link, open a usages window or select a
 * module. Each closure keeps the view model and reads its Link, DeclarationReference or workspace
 * only when invoked, not when it is created. On the go-to-link path, DelayedGoToLink defers
 * GoToLinkAsync, which starts navigation and binds it to SelectPageAction, so the Code page is
 * selected only after navigation completes. A second part turns IdNameFilter values into lists of
 * optional (from, to) id bounds.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Syntax;
using System;

namespace h.ae
{
    internal static partial class UsageData
    {
        internal static FSharpFunc<T, bool> CreateHasLink<T>(UsageDataViewModel @this) =>
            new HasLinkPredicate<T>(@this);

        internal static FSharpFunc<T, FSharpAsync<Unit>> CreateGoToLinkAsync<T>(UsageDataViewModel @this) =>
            new DelayedGoToLink<T>(@this);

        internal static FSharpFunc<T, bool> CreateHasDeclaration<T>(UsageDataViewModel @this) =>
            new HasDeclarationPredicate<T>(@this);

        internal static FSharpFunc<T, Unit> CreateShowUsages<T>(UsageDataViewModel @this) =>
            new ShowUsagesAction<T>(@this);

        internal sealed class UsageFlagsToString : FSharpFunc<CodeUsageFlags, string>
        {
            internal UsageFlagsToString()
            {
            }

            /// <summary>
            /// The text comes from the enum's own ToString, so it follows the declared member
            /// names.
            /// </summary>
            public override string Invoke(CodeUsageFlags value) =>
                value.ToString();

            /// <summary>
            /// Shared stateless instance, reused rather than allocated per call.
            /// </summary>
            internal static readonly UsageFlagsToString Instance = new UsageFlagsToString();
        }

        internal sealed partial class HasLinkPredicate<T> : FSharpFunc<T, bool>
        {
            public UsageDataViewModel @this;

            internal HasLinkPredicate(UsageDataViewModel @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Checked on each invocation, so the result follows later changes to Link; the
            /// argument is ignored.
            /// </summary>
            public override bool Invoke(T arg) =>
                @this.Link is not null;
        }

        internal sealed partial class SelectPageAction : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public UsageDataViewModel @this;

            internal SelectPageAction(UsageDataViewModel @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Runs as the continuation after navigation: it switches the workspace to the Code
            /// page and returns an empty async so the chain completes.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit arg)
            {
                @this.workspace.SelectPage(PrismPageKind.Code);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        internal sealed partial class GoToLinkContinuation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public UsageDataViewModel @this;
            public FSharpAsync<Unit> computation;

            internal GoToLinkContinuation(UsageDataViewModel @this, FSharpAsync<Unit> computation)
            {
                this.@this = @this;
                this.computation = computation;
            }

            /// <summary>
            /// Binding makes the page switch run only after the navigation computation completes;
            /// if navigation fails or is cancelled, that outcome goes through ctxt and the page
            /// switch is skipped.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
                AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, new SelectPageAction(@this));
        }

        internal sealed partial class GoToLinkAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public UsageDataViewModel @this;

            internal GoToLinkAsync(UsageDataViewModel @this)
            {
                this.@this = @this;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Link.Value requires Link to be Some, which is exactly what HasLinkPredicate
                // tests before this command should run.
                var options = new LinkNavigationOptions(@this.Link.Value, null, null);
                // Navigation is requested only when the delayed body runs, not when the command
                // object is built.
                FSharpAsync<Unit> navigation = @this.workspace.Navigator.GoToAsync(options);
                // The returned async, once started, runs the navigation and then the page
                // selection in that order.
                return AsyncPrimitives.MakeAsync<Unit>(new GoToLinkContinuation(@this, navigation));
            }
        }

        internal sealed partial class DelayedGoToLink<T> : FSharpFunc<T, FSharpAsync<Unit>>
        {
            public UsageDataViewModel @this;

            internal DelayedGoToLink(UsageDataViewModel @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Delay defers GoToLinkAsync until the returned async is started, so Invoke alone
            /// performs no navigation and Link is read at start time.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(T arg) =>
                ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new GoToLinkAsync(@this));
        }

        internal sealed partial class HasDeclarationPredicate<T> : FSharpFunc<T, bool>
        {
            public UsageDataViewModel @this;

            internal HasDeclarationPredicate(UsageDataViewModel @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// The type pattern fails when DeclarationReference is None (null), so a missing
            /// declaration gives false without the search check; otherwise the declaration must
            /// also be usage-searchable.
            /// </summary>
            public override bool Invoke(T arg) =>
                @this.DeclarationReference is FSharpOption<DeclarationReference> declaration &&
                DeclarationReferenceSearchExtensions.IsUsageSearchable(declaration.Value);
        }

        internal sealed class AlwaysTrueLinkFilter : FSharpFunc<Link, bool>
        {
            internal AlwaysTrueLinkFilter()
            {
            }

            /// <summary>
            /// Used as the link filter in usage searches so that no link is excluded.
            /// </summary>
            public override bool Invoke(Link link) =>
                true;

            internal static readonly AlwaysTrueLinkFilter Instance = new AlwaysTrueLinkFilter();
        }

        internal sealed partial class ShowUsagesAction<T> : FSharpFunc<T, Unit>
        {
            public UsageDataViewModel @this;

            internal ShowUsagesAction(UsageDataViewModel @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(T arg)
            {
                // Searches for the single current declaration across all object kinds with the
                // pass-all link filter; Value requires DeclarationReference to be Some, as
                // HasDeclarationPredicate checks.
                var options = new DeclarationReferenceSearchOptions(DeclarationTarget.NewSingle(@this.DeclarationReference.Value), FSharpValueOption<int>.ValueNone, SearchObjectFilter.All, FSharpValueOption<bool>.ValueNone, AlwaysTrueLinkFilter.Instance);
                @this.workspace.WorkspaceDialogService.UsagesWindow(options, null);
                return default;
            }
        }

        internal sealed partial class SelectModuleCommand : FSharpFunc<object, Unit>
        {
            public ModuleUsageDataViewModel @this;

            internal SelectModuleCommand(ModuleUsageDataViewModel @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(object args)
            {
                // Does nothing when isItemSelected reports true for the args; only otherwise is
                // the module selected.
                if (CommandArgs.isItemSelected(args))
                {
                    return default;
                }
                else
                {
                    // Selects the module by the Id held in this view model's details.
                    @this.workspace.SelectModule(@this.details.Id);
                    return default;
                }
            }
        }
    }
}

namespace Vallavan.Prism.ViewModel
{
    public static class SymbolSearchIdFilter
    {
        /// <summary>
        /// An Or counts as ID-only only if every alternate is ID-only, checked recursively; ForAll
        /// over an empty alternates list gives true, so an empty Or qualifies.
        /// </summary>
        public static bool isIdOnly(IdNameFilter f) =>
            f.IsId || f.IsIdRange || (f.IsOr && ListModule.ForAll(IsIdOnlyFunc.Instance, ((IdNameFilter.Or)f).alternates));

        public static FSharpList<Tuple<FSharpOption<int>, FSharpOption<int>>> idRanges(IdNameFilter f)
        {
            if (f.IsId)
            {
                // A single id becomes a one-element list with equal bounds: Id 7 gives [(Some 7,
                // Some 7)].
                var i = ((IdNameFilter.Id)f).id;
                return FSharpList<Tuple<FSharpOption<int>, FSharpOption<int>>>.Cons(Tuple.Create(FSharpOption<int>.Some(i), FSharpOption<int>.Some(i)), FSharpList<Tuple<FSharpOption<int>, FSharpOption<int>>>.Empty);
            }
            else if (f.IsIdRange)
            {
                var r = ((IdNameFilter.IdRange)f);
                // Both bounds pass through unchanged, so a None bound stays None in the result.
                return FSharpList<Tuple<FSharpOption<int>, FSharpOption<int>>>.Cons(Tuple.Create(r.fromNo, r.toNo), FSharpList<Tuple<FSharpOption<int>, FSharpOption<int>>>.Empty);
            }
            else if (f.IsOr)
            {
                var alternates = ((IdNameFilter.Or)f).alternates;
                FSharpList<Tuple<FSharpOption<int>, FSharpOption<int>>> idRanges;
                // The ranges of all alternates are joined in order, so Or [Id 3; Id 5] gives
                // [(3,3); (5,5)]; they are built before the ID-only check and discarded if it
                // fails.
                var source = ListModule.Map(IdRangesFunc.Instance, alternates);
                idRanges = ListModule.Concat(source);
                // Every alternate must be ID-only, checked recursively, or the whole Or is
                // rejected. Alternates [Id 3; a name filter] include a non-ID alternate, so the
                // result is empty.
                if (ListModule.ForAll(IsIdOnlyFunc.Instance, alternates))
                {
                    return idRanges;
                }
                else
                {
                    return FSharpList<Tuple<FSharpOption<int>, FSharpOption<int>>>.Empty;
                }
            }
            else
            {
                // Any other filter kind yields an empty list, the same result as a rejected Or.
                return FSharpList<Tuple<FSharpOption<int>, FSharpOption<int>>>.Empty;
            }
        }

        /// <summary>
        /// Wraps isIdOnly as an F# function value so ListModule.ForAll can apply it to each
        /// alternate.
        /// </summary>
        internal sealed class IsIdOnlyFunc : FSharpFunc<IdNameFilter, bool>
        {
            internal IsIdOnlyFunc()
            {
            }

            public override bool Invoke(IdNameFilter f) =>
                isIdOnly(f);

            internal static readonly IsIdOnlyFunc Instance = new IsIdOnlyFunc();
        }

        /// <summary>
        /// Wraps idRanges as an F# function value so ListModule.Map can recurse into Or alternates.
        /// </summary>
        internal sealed class IdRangesFunc : FSharpFunc<IdNameFilter, FSharpList<Tuple<FSharpOption<int>, FSharpOption<int>>>>
        {
            internal IdRangesFunc()
            {
            }

            public override FSharpList<Tuple<FSharpOption<int>, FSharpOption<int>>> Invoke(IdNameFilter f) =>
                idRanges(f);

            internal static readonly IdRangesFunc Instance = new IdRangesFunc();
        }
    }

    internal static class SymbolSearchFilterAdapters
    {
        internal sealed class GuidIdentity : FSharpFunc<Guid, Guid>
        {
            internal GuidIdentity()
            {
            }

            /// <summary>
            /// Returns its argument unchanged.
            /// </summary>
            public override Guid Invoke(Guid g) =>
                g;

            internal static readonly GuidIdentity Instance = new GuidIdentity();
        }
    }
}
