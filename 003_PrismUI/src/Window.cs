namespace Prism.UI;

/// <summary>
/// A dialog window inside a panel tree - <c>&lt;window title="..."&gt;</c>. Its title is the
/// <c>title</c> attribute.
/// </summary>
public class Window : Panel
{
	public string Title
	{
		get => GetAttribute( "title" );
		set => SetAttribute( "title", value );
	}
}
