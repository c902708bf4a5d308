/*
 * Closure classes hand the text constant search window's and its result rows' behaviour to
 * F#-typed commands and callbacks as FSharpFunc values. Each class holds the view model it works
 * on in its @this field, and its Invoke reads that view model's state or calls one of its methods.
 * Most commands come as a pair: a Can… predicate that reads the view model's flags and an action
 * that then runs. IsInScope decides object by object whether the search looks at it, and RunSearch
 * carries what one search needs into LoadResults.
 */
namespace Vallavan.Prism;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

// The commands and the scope of the text constant search window (FindTextConstantsViewModel) and of
// its result rows (TextConstantSearchResultViewModel).
static partial class FindTextConstants
{
    /// <summary>
    /// Whether an object is searched: every object, the objects the workspace's object filter
    /// accepts, or the current object alone, as the window's scope says.
    /// </summary>
    internal sealed class IsInScope : FSharpFunc<QualifiedObjectReference, bool>
    {
        public FindTextConstantsViewModel @this;

        internal IsInScope(FindTextConstantsViewModel @this) => this.@this = @this;

        /// <summary>
        /// Any scope other than the two named ones falls to the last arm, which matches only the
        /// view model's current object; with no current object, every object is out of scope.
        /// </summary>
        public override bool Invoke(QualifiedObjectReference qoref) => @this.searchScope switch
        {
            SearchScopeEnum.AllObjects => true,
            SearchScopeEnum.CurrentObjectFilter => Accepts(@this.context.ObjectFilter, qoref.Object, @this.context.SymbolIndex.IdAndName(qoref.Object)),
            _ => @this.context.CurrentObjectReference is { } current && current.Value.Equals(qoref.Object),
        };

        /// <summary>Whether the object filter accepts the object (its id and name, when the index has it).</summary>
        static bool Accepts(ObjectFilter filter, ObjectReference oref, FSharpOption<IdAndName> idAndName)
        {
            // The id comes from the index first, then from an id reference; an object known only
            // by name and absent from the index gets -1, which an id range filter always rejects
            // because of its id >= 0 test.
            int id = idAndName != null ? idAndName.Value.Id : oref.Reference is Reference.IdReference r ? r.Item : -1;
            // Without an index entry or a name on the reference, the name is empty, so a name
            // filter tests its pattern against "".
            string name = idAndName != null ? idAndName.Value.Name : oref.Reference.Name.IsSome ? oref.Reference.Name.Value : "";
            // A range with a missing bound is open on that side: with 50000 and no upper bound, id
            // 50100 passes and 49999 fails. A pipe accepts when any inner filter does, so an empty
            // pipe accepts nothing. Only the AllObjects tag reaches true in the last arm.
            return filter switch
            {
                ObjectFilter.ObjectsWithName byName => byName.Item.IsMatch(name),
                ObjectFilter.ObjectsWithId byId => id == byId.Item,
                ObjectFilter.ObjectsWithinIdRange range => id >= 0
                    && (range.Item1 == null || id >= range.Item1.Value)
                    && (range.Item2 == null || id <= range.Item2.Value),
                ObjectFilter.ObjectFilterPipe pipe => pipe.Item.Any(inner => Accepts(inner, oref, idAndName)),
                _ => filter.Tag == ObjectFilter.Tags.AllObjects,
            };
        }
    }

    /// <summary>The search as an operation: the dataflow over the objects, then the results shown.</summary>
    internal sealed class RunSearch : FSharpFunc<OperationViewModel, FSharpAsync<Unit>>
    {
        public FindTextConstantsViewModel @this;
        /// <summary>
        /// These references are kept as given and passed to LoadResults on each Invoke; the closure
        /// itself builds and fills nothing.
        /// </summary>
        public TextConstantSearch search;
        public List<TextConstantSearchResultViewModel> results;
        public Dispatcher dispatcher;

        internal RunSearch(FindTextConstantsViewModel @this, TextConstantSearch search, List<TextConstantSearchResultViewModel> results, Dispatcher dispatcher)
        {
            this.@this = @this;
            this.search = search;
            this.results = results;
            this.dispatcher = dispatcher;
        }

        /// <summary>
        /// Each operation it is invoked with runs its own LoadResults over the same search, results
        /// list and dispatcher.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(OperationViewModel op) => LoadResults(@this, search, results, dispatcher, op);
    }

    internal sealed class CanSearch : FSharpFunc<object, bool>
    {
        public FindTextConstantsViewModel @this;
        internal CanSearch(FindTextConstantsViewModel @this) => this.@this = @this;
        /// <summary>
        /// The flag is read on every query, so the command's enabled state follows the view model
        /// at the time it is asked.
        /// </summary>
        public override bool Invoke(object _) => @this.CanSubmitSearch;
    }

    internal sealed class StartSearch : FSharpFunc<object, Unit>
    {
        public FindTextConstantsViewModel @this;
        internal StartSearch(FindTextConstantsViewModel @this) => this.@this = @this;
        public override Unit Invoke(object _)
        {
            @this.Search();
            // Null is how compiled code gives F#'s unit value, which this closure's type requires
            // it to return.
            return null;
        }
    }

    /// <summary>A search can be cancelled while it runs.</summary>
    internal sealed class CanCancel : FSharpFunc<object, bool>
    {
        public FindTextConstantsViewModel @this;
        internal CanCancel(FindTextConstantsViewModel @this) => this.@this = @this;
        /// <summary>
        /// Both parts are needed: while searching, a missing current operation still leaves nothing
        /// to cancel.
        /// </summary>
        public override bool Invoke(object _) => @this.searching && @this.currentOp != null;
    }

    /// <summary>Cancels the running search's operation; its results so far are still shown.</summary>
    internal sealed class CancelSearch : FSharpFunc<object, Unit>
    {
        public FindTextConstantsViewModel @this;
        internal CancelSearch(FindTextConstantsViewModel @this) => this.@this = @this;
        public override Unit Invoke(object _)
        {
            // With no operation, only the bindings are refreshed; refreshing after the cancel lets
            // bound commands and state read the view model again.
            @this.currentOp?.Cancel();
            @this.UpdateBindings();
            return null;
        }
    }

    internal sealed class ExpansionAlwaysEnabled : FSharpFunc<object, bool>
    {
        public override bool Invoke(object _) => true;
        /// <summary>
        /// It holds no state, so one shared instance serves every window.
        /// </summary>
        internal static readonly ExpansionAlwaysEnabled Instance = new ExpansionAlwaysEnabled();
    }

    /// <summary>Expands or collapses the result tree, as the command's parameter says.</summary>
    internal sealed class ChangeExpansionState : FSharpFunc<object, Unit>
    {
        public FindTextConstantsViewModel @this;
        internal ChangeExpansionState(FindTextConstantsViewModel @this) => this.@this = @this;
        public override Unit Invoke(object parameter)
        {
            // Any parameter that is not an ExpansionCommand is ignored, and the tree is left as it
            // is.
            if (parameter is ExpansionCommand command)
                @this.forest.SetExpansion(command, null);
            return null;
        }
    }

    internal sealed class CanCopyToClipboard : FSharpFunc<object, bool>
    {
        public FindTextConstantsViewModel @this;
        internal CanCopyToClipboard(FindTextConstantsViewModel @this) => this.@this = @this;
        /// <summary>
        /// An empty results list disables copying, so the clipboard is never set from an empty
        /// search.
        /// </summary>
        public override bool Invoke(object _) => @this.results.Count > 0;
    }

    /// <summary>Copies the results, one line each: the object and the constant's value.</summary>
    internal sealed class CopyToClipboard : FSharpFunc<object, Unit>
    {
        public FindTextConstantsViewModel @this;
        internal CopyToClipboard(FindTextConstantsViewModel @this) => this.@this = @this;
        public override Unit Invoke(object _)
        {
            StringBuilder sb = new StringBuilder();
            // One line per result is appended in the results list's order, grouped by the result's
            // Group text.
            foreach (TextConstantSearchResultViewModel result in @this.results)
                Line(sb, result.Group, result.ConstantValue);
            Clipboard.SetText(sb.ToString());
            return null;
        }
    }

    internal sealed class Navigate : FSharpFunc<object, Unit>
    {
        public TextConstantSearchResultViewModel @this;
        internal Navigate(TextConstantSearchResultViewModel @this) => this.@this = @this;
        public override Unit Invoke(object _)
        {
            @this.Dereference();
            return null;
        }
    }

    /// <summary>Copies one result's constant value.</summary>
    internal sealed class Copy : FSharpFunc<object, Unit>
    {
        public TextConstantSearchResultViewModel @this;
        internal Copy(TextConstantSearchResultViewModel @this) => this.@this = @this;
        public override Unit Invoke(object _)
        {
            // Clipboard.SetText throws on null, so a missing value copies an empty string instead.
            Clipboard.SetText(@this.ConstantValue ?? "");
            return null;
        }
    }

    /// <summary>Goes to the object that declares the constant.</summary>
    internal sealed class NavigateObject : FSharpFunc<object, Unit>
    {
        public TextConstantSearchResultViewModel @this;
        internal NavigateObject(TextConstantSearchResultViewModel @this) => this.@this = @this;
        public override Unit Invoke(object _)
        {
            // The link carries only the constant's object reference and no usage metadata, so it
            // opens the object itself, unlike Navigate, which dereferences the result's own link.
            @this.context.Navigator.GoTo(new LinkNavigationOptions(Link.NewExternalObjectLink(@this.link.ObjectReference, FSharpValueOption<ObjectUsageMetadata>.ValueNone), null, null));
            return null;
        }
    }

    /// <summary>The result's path (its object step, then its declaration step when it has one), built when first shown.</summary>
    internal sealed class BuildNodePath
    {
        public TextConstantSearchResultViewModel @this;
        internal BuildNodePath(TextConstantSearchResultViewModel @this) => this.@this = @this;
        internal object Invoke()
        {
            // The object step comes first, so the path has one step, or two when the result has a
            // declaration.
            var steps = new List<object> { @this.ObjectStep };
            if (@this.DeclarationStep is { } declaration)
                steps.Add(declaration);
            return steps;
        }
    }
}
