using System;
using Microsoft.FSharp.Core;

namespace h.ae
{
	// The closure GraphSwapOptions.Default hands a swap as its error handler.
	internal static class GraphHostSwap
	{
		/// <summary>
		/// The default error handler of a graph swap: the error is dropped (as the graph update
		/// options' default does), so a failed swap leaves the host showing what was built.
		/// </summary>
		[Serializable]
		internal sealed class IgnoreSwapError : FSharpFunc<Exception, Unit>
		{
			internal IgnoreSwapError()
			{
			}

			public override Unit Invoke(Exception ex) => null;

			internal static readonly IgnoreSwapError Instance = new IgnoreSwapError();
		}
	}
}
