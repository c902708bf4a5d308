namespace Prism.UI;

public partial class Panel
{
	// Replaces the classes with those of a class="" attribute value (null for none), lowered and
	// without repeats; the same set leaves the panel alone.
	private void SetClassList( string classes )
	{
		if ( SameClassList( classes ) )
		{
			return;
		}
		_classList.Clear();
		if ( classes != null )
		{
			foreach ( var c in SplitClasses( classes ) )
			{
				if ( !_classList.Contains( c ) )
				{
					_classList.Add( c );
				}
			}
		}
		ClassesChanged();
	}
}
