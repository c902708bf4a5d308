/*
 * Supplies FSharpFunc closures for the built-in function search view model. Closures bound to a
 * BuiltInFunctionSearchViewModel act on it: Collapse and Expand set IsExpanded, CanSearch reports
 * AnySelected, and RunSearch calls Search, which lets them serve as event handlers or command
 * callbacks. The other closures keep no state: key functions that return a fixed string,
 * predicates on Chosen, a link predicate that accepts every link, and a name filter that reads the
 * view model's filter text each time it runs. The stateless FSharpFunc classes are shared through
 * static Instance fields.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Collections.Immutable;
using Vallavan.Basis;
using Vallavan.Syntax;
using Vallavan.Semantics;
using Vallavan.Graph;
using Vallavan.Workspace;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Vallavan.Prism.ViewModel.Helpers
{
    internal static class BuiltInFunctionSearch
    {
        /// <summary>
        /// Returns a new Collapse closure on each call. The T argument is ignored, so one factory
        /// serves any event argument type.
        /// </summary>
        internal static global::Microsoft.FSharp.Core.FSharpFunc<T, global::Microsoft.FSharp.Core.Unit> CollapseHandler<T>(global::Vallavan.Prism.ViewModel.BuiltInFunctionSearchViewModel @this)
        {
            return new global::Vallavan.Prism.ViewModel.Closures.BuiltInFunctionSearch.Collapse<T>(@this: @this);
        }

        /// <summary>
        /// Same as CollapseHandler, except the closure sets IsExpanded to true.
        /// </summary>
        internal static global::Microsoft.FSharp.Core.FSharpFunc<T, global::Microsoft.FSharp.Core.Unit> ExpandHandler<T>(global::Vallavan.Prism.ViewModel.BuiltInFunctionSearchViewModel @this)
        {
            return new global::Vallavan.Prism.ViewModel.Closures.BuiltInFunctionSearch.Expand<T>(@this: @this);
        }
    }
}

namespace Vallavan.Prism.ViewModel.Closures
{
    internal static partial class BuiltInFunctionSearch
    {
        /// <summary>
        /// Returns "RimdGroup" for every function, so grouping by this key puts all items into one
        /// group.
        /// </summary>
        [global::System.Serializable]
        internal sealed class RimdGroupKey : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.BuiltInFunctionViewModel, string>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal RimdGroupKey()
            {
            }

            public override string Invoke(global::Vallavan.Prism.ViewModel.BuiltInFunctionViewModel x)
            {
                return "RimdGroup";
            }

            /// <summary>
            /// Holds no state, so one shared instance serves every caller.
            /// </summary>
            internal static readonly global::Vallavan.Prism.ViewModel.Closures.BuiltInFunctionSearch.RimdGroupKey Instance = new global::Vallavan.Prism.ViewModel.Closures.BuiltInFunctionSearch.RimdGroupKey();
        }

        /// <summary>
        /// Returns the same string for every function, so when used as a sort key it leaves all
        /// items tied.
        /// </summary>
        [global::System.Serializable]
        internal sealed class NameSortKey : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.BuiltInFunctionViewModel, string>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal NameSortKey()
            {
            }

            public override string Invoke(global::Vallavan.Prism.ViewModel.BuiltInFunctionViewModel x)
            {
                return "NameSort";
            }

            internal static readonly global::Vallavan.Prism.ViewModel.Closures.BuiltInFunctionSearch.NameSortKey Instance = new global::Vallavan.Prism.ViewModel.Closures.BuiltInFunctionSearch.NameSortKey();
        }

        /// <summary>
        /// Keeps functions whose Name contains the view model's current search text.
        /// </summary>
        [global::System.Serializable]
        internal sealed class NameMatchesFilter : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.BuiltInFunctionViewModel, bool>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Vallavan.Prism.ViewModel.BuiltInFunctionSearchViewModel @this;

            public override bool Invoke(global::Vallavan.Prism.ViewModel.BuiltInFunctionViewModel x)
            {
                // Ordinal, case-insensitive substring test; for example, name "Abs" matches filter
                // "ab". The filter text is read on every call, so a later change applies without
                // building a new closure. An empty filter matches every name, because an empty
                // span is found in any span.
                return MemoryExtensions.Contains(MemoryExtensions.AsSpan(x.Name), MemoryExtensions.AsSpan(@this.searchFilterExpression), StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Predicate that keeps functions whose Chosen flag is set.
        /// </summary>
        [global::System.Serializable]
        internal sealed class IsChosen : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.BuiltInFunctionViewModel, bool>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal IsChosen()
            {
            }

            public override bool Invoke(global::Vallavan.Prism.ViewModel.BuiltInFunctionViewModel function)
            {
                return function.Chosen;
            }

            internal static readonly global::Vallavan.Prism.ViewModel.Closures.BuiltInFunctionSearch.IsChosen Instance = new global::Vallavan.Prism.ViewModel.Closures.BuiltInFunctionSearch.IsChosen();
        }

        [global::System.Serializable]
        internal sealed partial class Collapse<T> : global::Microsoft.FSharp.Core.FSharpFunc<T, global::Microsoft.FSharp.Core.Unit>
        {
            public global::Vallavan.Prism.ViewModel.BuiltInFunctionSearchViewModel @this;

            /// <summary>
            /// The argument is ignored; the closure only collapses the view model.
            /// </summary>
            public override global::Microsoft.FSharp.Core.Unit Invoke(T argument)
            {
                @this.IsExpanded = false;
                return null;
            }
        }

        [global::System.Serializable]
        internal sealed partial class Expand<T> : global::Microsoft.FSharp.Core.FSharpFunc<T, global::Microsoft.FSharp.Core.Unit>
        {
            public global::Vallavan.Prism.ViewModel.BuiltInFunctionSearchViewModel @this;

            public override global::Microsoft.FSharp.Core.Unit Invoke(T argument)
            {
                @this.IsExpanded = true;
                return null;
            }
        }

        /// <summary>
        /// ChosenFilter and ChosenSelector are static-method forms of the same Chosen test as
        /// IsChosen, for callers that take a plain method instead of an FSharpFunc object.
        /// </summary>
        [global::System.Serializable]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal static class ChosenFilter
        {
            internal static bool Invoke(global::Vallavan.Prism.ViewModel.BuiltInFunctionViewModel function)
            {
                return function.Chosen;
            }
        }

        [global::System.Serializable]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal static class ChosenSelector
        {
            internal static bool Invoke(global::Vallavan.Prism.ViewModel.BuiltInFunctionViewModel x)
            {
                return x.Chosen;
            }
        }

        /// <summary>
        /// Link predicate that returns true for every link, including null, because the argument is
        /// never read.
        /// </summary>
        [global::System.Serializable]
        internal sealed class AcceptAnyLink : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Semantics.Link, bool>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal AcceptAnyLink()
            {
            }

            public override bool Invoke(global::Vallavan.Semantics.Link link)
            {
                return true;
            }

            internal static readonly global::Vallavan.Prism.ViewModel.Closures.BuiltInFunctionSearch.AcceptAnyLink Instance = new global::Vallavan.Prism.ViewModel.Closures.BuiltInFunctionSearch.AcceptAnyLink();
        }

        /// <summary>
        /// Can-execute check for the search: the parameter is ignored, and the result follows the
        /// view model's AnySelected at the moment of the call.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CanSearch : global::Microsoft.FSharp.Core.FSharpFunc<object, bool>
        {
            public global::Vallavan.Prism.ViewModel.BuiltInFunctionSearchViewModel @this;

            public override bool Invoke(object parameter)
            {
                return @this.AnySelected;
            }
        }

        /// <summary>
        /// Runs the search on the bound view model; the parameter is ignored and null is returned
        /// as Unit.
        /// </summary>
        [global::System.Serializable]
        internal sealed class RunSearch : global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.Unit>
        {
            public global::Vallavan.Prism.ViewModel.BuiltInFunctionSearchViewModel @this;

            public override global::Microsoft.FSharp.Core.Unit Invoke(object parameter)
            {
                @this.Search();
                return null;
            }
        }
    }
}
