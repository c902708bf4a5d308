using System.Numerics;

namespace Prism.UI;

public sealed partial class UiDrawList
{
	/// <summary>
	/// A new quad: into the cache being recorded between BeginPaint and EndPaint, else into a loose
	/// segment. It starts cleared, untransformed and clipped to the current clip.
	/// </summary>
	public ref UiQuad Add()
	{
		ref UiQuad quad = ref _target != null ? ref _target.Add() : ref AddLoose();
		quad = default;
		quad.Transform = Matrix3x2.Identity;
		quad.Clip = CurrentClip;
		quad.ClipRadii = CurrentClipRadii;
		return ref quad;
	}
}
