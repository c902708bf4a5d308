using System.Globalization;
using System.Runtime.CompilerServices;

namespace Prism.UI;

// One edge value of a CSS border-image property: a <number>, a pixel length, a percentage,
// or `auto`.
public readonly record struct BorderImageEdge(float Value, BorderImageEdgeKind Kind);

public sealed record BorderImageEdges(BorderImageEdge Top, BorderImageEdge Right, BorderImageEdge Bottom, BorderImageEdge Left)
{
	// All edges the number zero.
	public static readonly BorderImageEdges Zero = new(
		new(0, BorderImageEdgeKind.Number), new(0, BorderImageEdgeKind.Number),
		new(0, BorderImageEdgeKind.Number), new(0, BorderImageEdgeKind.Number));
	public static readonly BorderImageEdges One = new(
		new(1, BorderImageEdgeKind.Number), new(1, BorderImageEdgeKind.Number),
		new(1, BorderImageEdgeKind.Number), new(1, BorderImageEdgeKind.Number));
	// 1 to 4 edges, space-separated, expanded top/right/bottom/left like margin; null fails
	// the declaration.
	public static BorderImageEdges? Parse(string value, bool allowAuto, bool allowPercent)
	{
		// Splits only at top-level spaces, and the trimmed input is split as is.
		var items = StyleParsing.SplitTopLevel(value.Trim(), ' ');
		// More than four values, or none, rejects the whole declaration.
		if (items.Count is < 1 or > 4) return null;
		var parsed = new BorderImageEdge[items.Count];
		for (int i = 0; i < items.Count; i++)
		{
			var item = items[i].ToLowerInvariant();
			// Auto keeps a Value of 0; Resolve replaces it with the caller's auto value.
			if (item == "auto" && allowAuto) { parsed[i] = new(0, BorderImageEdgeKind.Auto); continue; }
			// A bare number wins over a length, and negatives are rejected. Example: "2" is a
			// Number, "2px" falls through to Length.
			if (float.TryParse(item, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) && n >= 0)
			{ parsed[i] = new(n, BorderImageEdgeKind.Number); continue; }
			var length = Length.Parse(item);
			// Only pixels are accepted, plus percentages when allowed; any other unit rejects the
			// declaration.
			if (length is { Value: >= 0 and var v } && (length.Value.Unit == LengthUnit.Pixels || (length.Value.Unit == LengthUnit.Percentage && allowPercent)))
			{ parsed[i] = new(v, length.Value.Unit == LengthUnit.Pixels ? BorderImageEdgeKind.Pixels : BorderImageEdgeKind.Percent); continue; }
			return null; // malformed or not accepted
		}
		// Missing edges copy their opposite side. Example: "1 2" gives top 1, right 2, bottom 1,
		// left 2.
		return parsed.Length switch
		{
			1 => new(parsed[0], parsed[0], parsed[0], parsed[0]),
			2 => new(parsed[0], parsed[1], parsed[0], parsed[1]),
			3 => new(parsed[0], parsed[1], parsed[2], parsed[1]),
			_ => new(parsed[0], parsed[1], parsed[2], parsed[3]),
		};
	}
	// The used value of an edge: numbers multiply the border width, pixels multiply by scale,
	// percentages resolve against the reference dimension, auto yields the given auto value.
	public static float Resolve(BorderImageEdge e, float border, float reference, float scale, float auto)
	{
		// Example: Number 2 with border 5 gives 10; Percent 25 with reference 80 gives 20.
		return e.Kind switch
		{
			BorderImageEdgeKind.Number => e.Value * border,
			BorderImageEdgeKind.Pixels => e.Value * scale,
			BorderImageEdgeKind.Percent => e.Value * reference * 0.01f,
			_ => auto,
		};
	}
}
