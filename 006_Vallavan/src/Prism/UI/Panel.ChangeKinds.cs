namespace Prism.UI;

public partial class Panel
{
	// A property that affects layout restyles the layout node; one that changes how far the
	// subtree paints past its box (shadows, outlines, transforms, filters, opacity, stacking)
	// forgets the recorded overflow; any other only repaints.
	private static byte[] BuildChangeKinds()
	{
		var kinds = new byte[(int)StyleProperty.Count];
		for ( var i = 0; i < kinds.Length; i++ )
		{
			var p = (StyleProperty)i;
			kinds[i] = StylePropertyInfo.Get( p ).AffectsLayout
				? (byte)ChangeOther
				: p switch
				{
					StyleProperty.Opacity or StyleProperty.ZIndex or StyleProperty.BoxShadow or StyleProperty.TextShadow or
					StyleProperty.Transform or StyleProperty.TransformOriginX or StyleProperty.TransformOriginY or
					StyleProperty.Filter or StyleProperty.BackdropFilter or StyleProperty.MaskImage or
					StyleProperty.MixBlendMode or StyleProperty.Isolation or
					StyleProperty.OutlineWidth or StyleProperty.OutlineOffset or StyleProperty.OutlineStyle or
					StyleProperty.BorderImageSource or StyleProperty.BorderImageWidth or StyleProperty.BorderImageOutset => (byte)ChangeOverflow,
					_ => (byte)ChangePaint,
				};
		}
		return kinds;
	}
}
