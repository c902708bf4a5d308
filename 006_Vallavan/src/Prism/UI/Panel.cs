using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace Prism.UI;

public partial class Panel
{
	// Drag and drop. A Draggable panel carries a DragType; a drop target accepts the
	// types in DropTypes, or everything at once with "*".
	public bool Draggable { get; set; }
	/// <summary>
	/// Only meaningful when Draggable is set; an empty type matches a drop target only through "*".
	/// </summary>
	public string DragType { get; set; } = "";
	public bool DragGhost { get; set; } = true;
	/// <summary>
	/// Null means the panel accepts no drops at all, not every drop.
	/// </summary>
	public HashSet<string> DropTypes { get; set; }

	public int VirtualIndex { get; set; } = -1;

	public bool Accepts( string type )
	{
		return DropTypes != null && (DropTypes.Contains( "*" ) || DropTypes.Contains( type ));
	}

	// A TopLayer panel paints above the whole tree: after normal siblings, on
	// the viewport, ordered by z-index.
	public bool TopLayer { get; set; }

	// Top layer rules. KeepsTransform keeps ancestor transforms on top layer work,
	// so tooltips and menus can be transformed without making tooltip owners large
	// compositing containers.
	public bool TopLayerKeepsTransform { get; set; }

	// A per-turn nudge on a top-layer panel. Menus nudge themselves up when they'd
	// overflow the screen - a layout Left/Top can't express - so this lives apart.
	public Vector2 TopLayerTranslate { get; set; }

	// A manual nudge applied during the panel's own finalize, on top of its layout
	// position. Positioning a panel by writing Box.Rect or Layout.Left directly gets
	// undone by the next finalize; this survives, since only the flex/anchor position
	// ever gets overwritten.
	internal Vector2 PlacementOffset { get; set; }

	// This panel's rect in window coordinates, after any transforms.
	internal UiRect ScreenBounds()
	{
		var rect = Box.Rect;
		if ( !HasTransform )
		{
			return rect;
		}
		// Four corners are transformed because a rotation or skew can make any of them the extreme
		// on an axis.
		var m = GlobalTransform;
		var p0 = Vector2.Transform( new Vector2( rect.Left, rect.Top ), m );
		var p1 = Vector2.Transform( new Vector2( rect.Right, rect.Top ), m );
		var p2 = Vector2.Transform( new Vector2( rect.Left, rect.Bottom ), m );
		var p3 = Vector2.Transform( new Vector2( rect.Right, rect.Bottom ), m );
		var min = Vector2.Min( Vector2.Min( p0, p1 ), Vector2.Min( p2, p3 ) );
		var max = Vector2.Max( Vector2.Max( p0, p1 ), Vector2.Max( p2, p3 ) );
		return new UiRect( min.X, min.Y, max.X - min.X, max.Y - min.Y );
	}

	// Scrolls the nearest scrollable ancestors until this panel lies in view -
	// what a click into an item needs when the view is scrolled away from it.
	public void ScrollIntoView()
	{
		var r = Box.Rect;
		// The rect is carried outward and shifted by each ancestor's scroll, so every level sees
		// where the panel will land after the inner levels moved.
		for ( var p = Parent; p != null; p = p.Parent )
		{
			if ( !(p.CanScrollX || p.CanScrollY) )
			{
				if ( p.TopLayer )
				{
					// Top layer geometry is outside the ordinary scroll chain.
					break;
				}
				continue;
			}
			var padding = p.Box.RectPadding;
			float dx = 0, dy = 0;
			if ( p.CanScrollY )
			{
				if ( r.Top < padding.Top )
				{
					// Negative delta scrolls back so the top edge meets the padding top.
					dy = r.Top - padding.Top;
				}
				else if ( r.Bottom > padding.Bottom )
				{
					// The smaller of the two keeps the top visible when the panel is taller than
					// the view: a 300px item in a 200px view aligns its top, not its bottom.
					dy = MathF.Min( r.Bottom - padding.Bottom, r.Top - padding.Top );
				}
			}
			if ( p.CanScrollX )
			{
				if ( r.Left < padding.Left )
				{
					dx = r.Left - padding.Left;
				}
				else if ( r.Right > padding.Right )
				{
					dx = MathF.Min( r.Right - padding.Right, r.Left - padding.Left );
				}
			}
			var before = p.ScrollOffset;
			p.ScrollBy( dx, dy );        // clamps, so no-op when already in view
			var moved = p.ScrollOffset - before;
			// Only the distance actually moved is subtracted, so a clamped scroll doesn't
			// overstate the shift for outer ancestors.
			r = new UiRect( r.X - moved.X, r.Y - moved.Y, r.Width, r.Height );
			// A top layer ancestor ends the chain after scrolling itself, since its own position
			// is not part of ordinary scroll geometry.
			if ( p.TopLayer )
			{
				break;
			}
		}
	}

	// Classes, as the class="" attribute: a space separated list.
	public string Classes
	{
		get => string.Join( ' ', _classList );
		set => SetClassList( value );
	}

	// The classes in the order given.
	public IReadOnlyList<string> ClassList => _classList;

	readonly List<string> _classList = new();

	public void AddClass( string classes )
	{
		var changed = false;
		foreach ( var c in SplitClasses( classes ) )
		{
			// Duplicates are skipped, so each name appears at most once in the list.
			if ( _classList.Contains( c ) )
			{
				continue;
			}
			_classList.Add( c );
			changed = true;
		}
		// Restyle only happens when the set really changed.
		if ( changed )
		{
			ClassesChanged();
		}
	}

	public void RemoveClass( string classes )
	{
		var changed = false;
		foreach ( var c in SplitClasses( classes ) )
		{
			// Remove reports whether a name was present, so only real removals restyle.
			changed |= _classList.Remove( c );
		}
		if ( changed )
		{
			ClassesChanged();
		}
	}

	public void SetClass( string className, bool active )
	{
		// The fast path skips the split-and-lower allocation; anything else is routed through
		// AddClass or RemoveClass.
		if ( IsSimpleClassName( className ) )
		{
			if ( _classList.Contains( className ) == active )
			{
				return;
			}
			if ( active )
			{
				_classList.Add( className );
			}
			else
			{
				_classList.Remove( className );
			}
			ClassesChanged();
		}
		else if ( active )
		{
			AddClass( className );
		}
		else
		{
			RemoveClass( className );
		}
	}

	public void ToggleClass( string className )
	{
		SetClass( className, !HasClass( className ) );
	}

	public bool HasClass( string className )
	{
		foreach ( var c in _classList )
		{
			// Matching ignores case here, while AddClass, RemoveClass and HasClasses compare
			// exactly against the lowered names.
			if ( string.Equals( c, className, StringComparison.OrdinalIgnoreCase ) )
			{
				return true;
			}
		}
		return false;
	}

	public bool HasClasses( string[] classes )
	{
		foreach ( var c in classes )
		{
			// Exact comparison: the names passed in must already be lowercase.
			if ( !_classList.Contains( c ) )
			{
				return false;
			}
		}
		return true;
	}

	// Is this the same set the class="" attribute already has? Answers it without
	// splitting or allocating anything. A name with an uppercase character never
	// counts as equal, since stamping would lower it.
	private bool SameClassList( string classes )
	{
		// Null is the empty set.
		if ( classes == null )
		{
			return _classList.Count == 0;
		}
		// The match mask holds at most 64 classes.
		if ( _classList.Count > 64 )
		{
			return false;
		}
		// Bit k records that _classList[k] was named, which is why the list is capped at 64
		// entries.
		ulong matched = 0;
		var count = 0;
		var i = 0;
		while ( true )
		{
			while ( i < classes.Length && char.IsWhiteSpace( classes[i] ) ) i++;
			var start = i;
			while ( i < classes.Length && !char.IsWhiteSpace( classes[i] ) )
			{
				if ( char.IsUpper( classes[i] ) )
				{
					return false;
				}
				i++;
			}
			// No characters consumed means only trailing whitespace remained.
			if ( i == start )
			{
				break;
			}
			var name = classes.AsSpan( start, i - start );
			var index = -1;
			for ( var k = 0; k < _classList.Count; k++ )
			{
				if ( name.SequenceEqual( _classList[k].AsSpan() ) )
				{
					index = k;
					break;
				}
			}
			// A class the panel lacks, or one named twice, is a different set.
			if ( index < 0 || (matched & (1UL << index)) != 0 )
			{
				return false;
			}
			matched |= 1UL << index;
			count++;
		}
		// Every listed class matched exactly once and no stored class is left unnamed.
		return count == _classList.Count;
	}

	private void OwnSelectorsChanged()
	{
		// False restyles only this panel, as its own selector state changed but no other panel's
		// selectors read it.
		MarkStyleDirty( false );
		MarkRulesDirty();
		// The pseudo children mirror this panel's before/content/after, so a
		// change to the panel has to reach them the same way.
		if ( !_hasPseudoElements || _children == null )
		{
			return;
		}
		foreach ( var c in _children )
		{
			if ( c is PseudoElement p )
			{
				p.MarkStyleDirty( false );
				p.MarkRulesDirty();
			}
		}
	}

	// A lowercase name without whitespace can be set directly; anything else goes
	// through the split-and-lower path.
	private static bool IsSimpleClassName( string c )
	{
		// An empty name is sent down the split path, which adds or removes nothing.
		if ( c.Length == 0 )
		{
			return false;
		}
		foreach ( var ch in c )
		{
			if ( char.IsWhiteSpace( ch ) || char.IsUpper( ch ) )
			{
				return false;
			}
		}
		return true;
	}

	static IEnumerable<string> SplitClasses( string classes )
	{
		// Empty entries from repeated whitespace are dropped; names are lowered so "Foo" and "foo"
		// are one class.
		return classes.Split( new[] { ' ', '\t', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries )
			.Select( c => c.ToLowerInvariant() );
	}

	private void ClassesChanged()
	{
		// The broadphase tests see this panel's classes, so the candidates need
		// gathering again.
		_broadphaseDirty = true;
		StyleSelectorsChanged();
	}

	// Some state of this panel changed that a selector (:hover, :intro, :empty,
	// classes...) cares about.
	protected internal void StyleSelectorsChanged()
	{
		// True re-matches rules for the whole subtree, since descendant selectors may test this
		// panel's classes.
		MarkStyleDirty( true );
		if ( Parent != null && StyleSheetParser.SiblingSelectorsSeen )
		{
			// Sibling selectors can only reach later siblings, so restyle begins at the next
			// index; Min keeps an earlier start already requested.
			Parent.SiblingRestyleFrom = Math.Min( Parent.SiblingRestyleFrom, SiblingIndex + 1 );
		}
	}

	public PseudoClass PseudoClass
	{
		get => _pseudoClass;
		set
		{
			if ( _pseudoClass == value )
			{
				return;
			}
			// XOR leaves just the flags that flipped, so one write can be routed by what actually
			// changed.
			var changed = _pseudoClass ^ value;
			_pseudoClass = value;
			// Flags other panels' selectors can see restyle the subtree; the rest
			// only this panel and its pseudo elements.
			if ( (changed & StyleSelector.OtherPanelFlags) == 0 )
			{
				OwnSelectorsChanged();
			}
			else
			{
				StyleSelectorsChanged();
			}
		}
	}

	public bool HasPseudoClass( PseudoClass flag ) => (_pseudoClass & flag) == flag;

	public void SetPseudoClass( PseudoClass flag, bool on )
	{
		// Setting a flag already in that state leaves the value equal and the setter returns
		// without restyling.
		PseudoClass = on
			? _pseudoClass | flag
			: _pseudoClass & ~flag;
	}

	public bool HasHovered => HasPseudoClass( PseudoClass.Hover );
	public bool HasActive => HasPseudoClass( PseudoClass.Active );
	public bool HasFocus => HasPseudoClass( PseudoClass.Focus );
}
