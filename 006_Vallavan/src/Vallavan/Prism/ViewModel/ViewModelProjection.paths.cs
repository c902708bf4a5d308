using System.Collections.Generic;
using System.Linq;
using Vallavan.Semantics;

namespace Vallavan.Prism.ViewModel;

// Which of an object's declarations the object page shows as the object's own, and which of its
// rows holds a place, read from their node paths alone (no view model), so the tests compile this
// file with the language model.
public static partial class ViewModelProjection
{
	/// <summary>Whether the property or trigger at this path is the object's own (not a field's, a
	/// key's or a control's): the fold puts the object's own in its properties step.</summary>
	internal static bool ownedByObject(NodePath at) =>
		at?.StepItem?.Parent is NodePath.RootPropertiesStep;

	/// <summary>Of the rows at these node paths, the deepest whose declaration holds the line
	/// starting at this offset in the object's text (its span taken from the start of its first
	/// line; of those begun on that line, only the ones begun first on it, so a key's row holds its
	/// line rather than a property written after it there): the one with the narrowest span, the
	/// first of those in the order given (a row made at the path of the row above it is not deeper
	/// than that row). The object's own path holds none; null when no row holds the line.</summary>
	internal static T deepestHolding<T>(IEnumerable<(T Row, NodePath At)> rows, int lineStart) where T : class
	{
		var holding = new List<(T Row, int Start, int Column, int Stop)>();
		foreach (var (row, at) in rows)
		{
			if (at is null or NodePath.ObjectStep || at.StepItem is not { Positions: { IsEmpty: false } positions })
				continue;
			var span = positions[0];
			var start = span.StartIndex - span.Column;
			if (start <= lineStart && lineStart <= span.StopIndex)
				holding.Add((row, start, span.Column, span.StopIndex));
		}
		var first = holding.Where(h => h.Start == lineStart).Select(h => h.Column).DefaultIfEmpty(0).Min();
		T deepest = null;
		var width = int.MaxValue;
		foreach (var h in holding)
		{
			if ((h.Start < lineStart || h.Column == first) && h.Stop - h.Start < width)
			{
				deepest = h.Row;
				width = h.Stop - h.Start;
			}
		}
		return deepest;
	}
}
