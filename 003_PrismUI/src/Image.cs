using System.Numerics;

namespace Prism.UI;

/// <summary>
/// An image element - <c>&lt;image src="a.svg" /&gt;</c>. The source is painted as the panel's
/// background image, and the panel sizes itself from the texture (at the root's scale) unless its
/// style sizes it.
/// </summary>
public class Image : Panel
{
	private string _src;

	public Image()
	{
		Layout.SetMeasureFunction( MeasureTexture );
	}

	public string Src
	{
		get => _src;
		set
		{
			if ( _src == value ) return;
			_src = value;
			if ( string.IsNullOrEmpty( value ) ) Style.Unset( StyleProperty.BackgroundImage );
			else Style.SetObject( StyleProperty.BackgroundImage, new ImageSource( value ) );
			ImageChanged();
		}
	}

	public override void SetProperty( string name, object value )
	{
		if ( name.Equals( "src", StringComparison.OrdinalIgnoreCase ) )
		{
			Src = value?.ToString();
			return;
		}
		base.SetProperty( name, value );
	}

	// The texture's size at the root's scale; a given width or height keeps the aspect ratio.
	private Vector2 MeasureTexture( float width, MeasureConstraint widthMode, float height, MeasureConstraint heightMode )
	{
		var root = FindRootPanel();
		var texture = _src == null ? null : LoadFor( this, root?.Textures, _src );
		if ( texture == null || texture.Width <= 0 || texture.Height <= 0 )
		{
			return new Vector2( widthMode == MeasureConstraint.Exactly ? width : 0, heightMode == MeasureConstraint.Exactly ? height : 0 );
		}
		var scale = root?.Scale ?? 1f;
		float w = texture.Width * scale, h = texture.Height * scale;
		var aspect = w / h;
		if ( widthMode == MeasureConstraint.Exactly && heightMode == MeasureConstraint.Exactly ) return new Vector2( width, height );
		if ( widthMode == MeasureConstraint.Exactly ) return new Vector2( width, Fit( width / aspect, height, heightMode ) );
		if ( heightMode == MeasureConstraint.Exactly ) return new Vector2( Fit( height * aspect, width, widthMode ), height );
		if ( widthMode == MeasureConstraint.AtMost && w > width )
		{
			w = width;
			h = w / aspect;
		}
		if ( heightMode == MeasureConstraint.AtMost && h > height )
		{
			h = height;
			w = h * aspect;
		}
		return new Vector2( w, h );
	}

	private static float Fit( float size, float limit, MeasureConstraint mode ) => mode == MeasureConstraint.AtMost ? MathF.Min( size, limit ) : size;
}
