/*
 * Closures that connect a text-search view model to filtering. Some are F# predicates that call
 * its accept test, and one passes a stored inner filter and the item to tryCatchFilter. Others are
 * delegate targets that read the current filterTorvalio, and one forwards FilterEventArgs from a
 * WPF CollectionViewSource. Each holds the view model in @this, which keeps it reachable as long
 * as the closure lives.
 */
using System;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Reflection;
using Vallavan.Prism.ViewModel;

namespace h.ab;

internal static class TextSearch
{
	[Serializable]
	internal sealed class TextSearchFilterPredicate : FSharpFunc<object, bool>
	{
		public TextSearchViewModel @this;

		public override bool Invoke(object item)
		{
			return @this.accept(item);
		}
	}

	[Serializable]
	internal sealed class FilterTorvalioHandler
	{
		public TextSearchViewModel @this;

		/// <summary>
		/// filterTorvalio is looked up when called, not when this handler is created.
		/// </summary>
		internal bool Invoke(object delegateArg0)
		{
			return @this.filterTorvalio.Invoke(delegateArg0);
		}
	}

	[Serializable]
	internal sealed class TextSearchAcceptFilter : FSharpFunc<object, bool>
	{
		public TextSearchViewModel @this;

		public override bool Invoke(object item)
		{
			return @this.accept(item);
		}
	}

	[Serializable]
	internal sealed class SafeFilterPredicate : FSharpFunc<object, bool>
	{
		public TextSearchViewModel @this;
		public FSharpFunc<object, bool> arg;

		/// <summary>
		/// The item is not tested here; tryCatchFilter receives both the inner predicate and the
		/// item and produces the result.
		/// </summary>
		public override bool Invoke(object input)
		{
			return @this.tryCatchFilter(arg, input);
		}
	}

	[Serializable]
	internal sealed class FilterTorvalioInvoker
	{
		public TextSearchViewModel @this;

		/// <summary>
		/// Reads filterTorvalio on every call, so replacing it on the view model takes effect without
		/// rebinding.
		/// </summary>
		internal bool Invoke(object delegateArg0)
		{
			return @this.filterTorvalio.Invoke(delegateArg0);
		}
	}

	[Serializable]
	internal sealed class FilterEventHandler
	{
		public TextSearchViewModel @this;

		/// <summary>
		/// FilterEventArgs handlers return nothing, so acceptance can only be reported by setting
		/// it on eventArgs.
		/// </summary>
		internal void Invoke(object sender, FilterEventArgs eventArgs)
		{
			@this.FilterEvent(sender, eventArgs);
		}
	}
}
