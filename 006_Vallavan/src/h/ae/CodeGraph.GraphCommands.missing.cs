/*
 * Constructors for four graph command closures: each stores the view model it acts on and, where
 * it needs them, the link to open or the async to await before selecting a flow page. Nothing is
 * checked, so a null argument is stored as given.
 */
using Microsoft.FSharp.Core;
using Vallavan.Semantics;

namespace h.ae
{
	// The constructors of CodeGraph.GraphCommands.cs's partial closures: each takes the fields it reads.
	static partial class CodeGraph
	{
		internal sealed partial class NavigateToActiveLink
		{
			internal NavigateToActiveLink(Vallavan.Prism.ViewModel.ActiveCodeGraphServiceViewModel @this, Link link)
			{
				this.@this = @this;
				this.link = link;
			}
		}

		internal sealed partial class GoToObjectLink
		{
			internal GoToObjectLink(Vallavan.Prism.ViewModel.ObjectGraphDataViewModel @this) => this.@this = @this;
		}

		internal sealed partial class SelectFlowPageForObject
		{
			internal SelectFlowPageForObject(Vallavan.Prism.ViewModel.ObjectGraphDataViewModel @this) => this.@this = @this;
		}

		internal sealed partial class AwaitThenSelectFlowPageForObject
		{
			/// <summary>
			/// An F# async is cold, so storing the computation here starts nothing; it runs only
			/// when it is itself run.
			/// </summary>
			internal AwaitThenSelectFlowPageForObject(Vallavan.Prism.ViewModel.ObjectGraphDataViewModel @this, Microsoft.FSharp.Control.FSharpAsync<Unit> computation)
			{
				this.@this = @this;
				this.computation = computation;
			}
		}
	}
}
