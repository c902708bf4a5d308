using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

/// <summary>The F# list and option functions, called as methods on the list or the option.</summary>
public static class FSharpListExtensions
{
	public static FSharpList<T> Filter<T>(this FSharpList<T> list, Func<T, bool> predicate) =>
		ListModule.Filter(FuncConvert.FromFunc(predicate), list);

	public static FSharpList<U> Map<T, U>(this FSharpList<T> list, Func<T, U> mapping) =>
		ListModule.Map(FuncConvert.FromFunc(mapping), list);

	/// <summary>The values the chooser gives, in order; items it gives None for are left out.</summary>
	public static FSharpList<U> Choose<T, U>(this FSharpList<T> list, Func<T, FSharpOption<U>> chooser) =>
		ListModule.Choose(FuncConvert.FromFunc(chooser), list);

	/// <summary>The first item, or None for the empty list.</summary>
	public static FSharpOption<T> TryHead<T>(this FSharpList<T> list) => ListModule.TryHead(list);

	public static FSharpOption<U> Map<T, U>(this FSharpOption<T> option, Func<T, U> mapping) =>
		option == null ? null : FSharpOption<U>.Some(mapping(option.Value));
}
