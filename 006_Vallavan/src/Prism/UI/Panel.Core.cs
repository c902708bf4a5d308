using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Text;

namespace Prism.UI;

public partial class Panel
{
	public Panel()
	{
		_elementName = DefaultElementName( GetType() );
		Style = new PanelInlineStyle( this );
		Layout = new PanelLayout( this );
		// A new panel starts as :intro and :empty until it has content children.
		PseudoClass = PseudoClass.Intro | PseudoClass.Empty;
	}

	public Panel( string classes ) : this()
	{
		if ( !string.IsNullOrWhiteSpace( classes ) )
		{
			AddClass( classes );
		}
	}

	// The tag name, for type selectors. Renaming restyles, since type selectors
	// may now match differently.
	public string ElementName
	{
		get => _elementName;
		set
		{
			// Tag names are stored lowercased, so "DIV" and "div" are the same name.
			value = value.ToLowerInvariant();
			if ( value == _elementName )
			{
				return;
			}
			_elementName = value;
			ClassesChanged();
			// Positional selectors such as nth-of-type depend on sibling tag names, so later
			// siblings restyle as well.
			if ( Parent != null && StyleSheetParser.PositionalSelectorsSeen )
			{
				Parent.SiblingRestyleFrom = Math.Min( Parent.SiblingRestyleFrom, SiblingIndex + 1 );
			}
		}
	}

	static readonly Dictionary<Type, string> s_elementNames = new();

	// The default tag name for a type: the name, lowered, with the generic arity
	// backtick taken off.
	static string DefaultElementName( Type t )
	{
		// The cache is static and may be hit from several threads, hence the lock.
		lock ( s_elementNames )
		{
			if ( !s_elementNames.TryGetValue( t, out var name ) )
			{
				name = t.Name.ToLowerInvariant();
				var tick = name.IndexOf( '`' );
				if ( tick >= 0 )
				{
					// "List`1" becomes "list".
					name = name[..tick];
				}
				s_elementNames[t] = name;
			}
			return name;
		}
	}

	// The exact-match id=""; for unique panels you need to find again.
	public string Id
	{
		get => _id;
		set
		{
			if ( _id == value )
			{
				return;
			}
			_id = value;
			// Id is routed through the class path because id selectors are tested in the same
			// broadphase.
			ClassesChanged();
		}
	}

	// Anything you want to hang off a panel without having to subclass it.
	public object UserData { get; set; }

	public Panel Parent { get; private set; }
	/// <summary>
	/// One shared empty list, so a childless panel allocates nothing; it must never be written to.
	/// </summary>
	static readonly List<Panel> s_noChildren = new();
	public IReadOnlyList<Panel> Children => _children ?? s_noChildren;
	public int ChildrenCount => _children?.Count ?? 0;
	public bool HasChildren => ChildrenCount > 0;

	// Position among siblings. Sibling cursors and similar selectors need to know
	// a panel's place in the order, not just whether something precedes it.
	public int SiblingIndex { get; private set; }
	/// <summary>
	/// Relies on SiblingIndex being kept current by RenumberChildren.
	/// </summary>
	public Panel PreviousSibling => Parent == null || SiblingIndex <= 0 ? null : Parent._children[SiblingIndex - 1];
	public Panel NextSibling => Parent == null || SiblingIndex + 1 >= Parent.ChildrenCount
		? null
		: Parent._children[SiblingIndex + 1];

	public void AddChild( Panel child, int index = -1 )
	{
		ArgumentNullException.ThrowIfNull( child );
		if ( child == this )
		{
			throw new ArgumentException( "A panel can't be its own child." );
		}
		// Already here? Then this is a reorder, not a reparent - and a reparent
		// would run through RemoveChild below, which for a top-level panel fires
		// OnPanelRemoved.
		if ( child.Parent == this )
		{
			if ( index >= 0 )
			{
				SetChildIndex( child, index );
			}
			return;
		}

		// Detach from the old parent first, so a panel is never in two child lists.
		child.Parent?.RemoveChild( child );
		_children ??= new List<Panel>();
		// Out of range or negative appends.
		if ( index < 0 || index > _children.Count )
		{
			index = _children.Count;
		}
		// Regular children sit between the leading and trailing auxiliaries.
		if ( !child.IsAuxiliary )
		{
			// For example with one ::before and one ::after among five children, a regular child
			// lands between index 1 and 4.
			index = Math.Clamp( index, _auxLeading, _children.Count - _auxTrailing );
		}
		_children.Insert( index, child );
		child.Parent = this;
		// Renumbering from the insertion point is enough, since earlier indices didn't move.
		RenumberChildren( index );
		// The layout node keeps its own child list, which must mirror the panel order.
		Layout.InsertChild( child.Layout, index );
		if ( _orderedLayout )
		{
			SyncLayoutOrder();
		}
		child.OnParentChanged();
		ChildrenChanged( child );
		// A new parent changes its position among the siblings, which a
		// positional selector cares about, and it may bring new sheets.
		child.StyleSelectorsChanged();
		child.InvalidateSheets();
	}

	public T AddChild<T>( string classes = null ) where T : Panel, new()
	{
		var panel = new T();
		if ( !string.IsNullOrWhiteSpace( classes ) )
		{
			panel.AddClass( classes );
		}
		AddChild( panel );
		return panel;
	}

	public void RemoveChild( Panel child )
	{
		if ( child.Parent != this || _children == null )
		{
			return;
		}

		var index = child.SiblingIndex;
		// SiblingIndex is the child's position, so it is removed without a search.
		_children.RemoveAt( index );
		child.Parent = null;
		RenumberChildren( index );
		Layout.RemoveChild( child.Layout );
		// The root is found after unlinking the child but from this panel, so it still reaches the
		// tree the child just left.
		FindRootPanel()?.OnPanelRemoved( child, this );
		child.OnParentChanged();
		ChildrenChanged( null );
	}

	public void SetChildIndex( Panel child, int index )
	{
		if ( child.Parent != this || _children == null )
		{
			return;
		}

		// Clamped to an existing slot; inserting after the remove can therefore never go past the
		// end.
		index = Math.Clamp( index, 0, _children.Count - 1 );
		if ( !child.IsAuxiliary )
		{
			// Max guards a list made only of auxiliaries, where the content range would otherwise
			// invert.
			index = Math.Clamp( index, _auxLeading, Math.Max( _auxLeading, _children.Count - 1 - _auxTrailing ) );
		}
		if ( child.SiblingIndex == index )
		{
			return;
		}

		_children.RemoveAt( child.SiblingIndex );
		_children.Insert( index, child );
		// A move can shift every index between the old and new slot, so all are renumbered.
		RenumberChildren( 0 );

		// The layout node keeps its own child list, independent of our panels.
		Layout.RemoveChild( child.Layout );
		Layout.InsertChild( child.Layout, index );
		if ( _orderedLayout )
		{
			SyncLayoutOrder();
		}

		ChildrenChanged( child );
	}

	public void SortChildren( Comparison<Panel> comparison )
	{
		if ( _children == null || _children.Count < 2 )
		{
			return;
		}

		// The original index is carried along because List.Sort is not stable.
		var entries = _children.Select( ( p, i ) => (p, i) ).ToList();
		// Equal items keep their original order - same promise as LINQ's OrderBy.
		entries.Sort( _auxLeading, ContentChildCount, Comparer<(Panel p, int i)>.Create( ( a, b ) =>
		{
			var c = comparison( a.Item1, b.Item1 );
			return c != 0 ? c : a.Item2.CompareTo( b.Item2 );
		} ) );
		var moved = false;
		for ( var i = 0; i < entries.Count; i++ )
		{
			// Detecting no movement lets an already sorted list skip renumbering and relayout.
			moved |= _children[i] != entries[i].Item1;
			_children[i] = entries[i].Item1;
		}
		if ( !moved )
		{
			return;
		}

		RenumberChildren( 0 );
		foreach ( var c in _children )
		{
			// All layout children are removed then reinserted in the new order, keeping the layout
			// node in step.
			Layout.RemoveChild( c.Layout );
		}
		for ( var i = 0; i < _children.Count; i++ )
		{
			Layout.InsertChild( _children[i].Layout, i );
		}
		if ( _orderedLayout )
		{
			SyncLayoutOrder();
		}
		// Positions may have changed anywhere, so every panel's first/last flags are checked.
		ChildrenChanged();
	}

	private void RenumberChildren( int from )
	{
		if ( _children == null )
		{
			return;
		}
		if ( StyleSheetParser.PositionalSelectorsSeen || StyleSheetParser.SiblingSelectorsSeen )
		{
			// Index changes from `from` on affect positional and sibling selectors, so their
			// restyle starts there.
			SiblingRestyleFrom = Math.Min( SiblingRestyleFrom, from );
		}
		for ( var i = from; i < _children.Count; i++ )
		{
			_children[i].SiblingIndex = i;
		}
	}

	private void ChildrenChanged() => ChildrenChanged( null, true );

	private void ChildrenChanged( Panel changed, bool all = false )
	{
		_paintOrderDirty = true;
		InvalidateOverflow();
		// Counted before the flags below, which rely on the content range.
		CountAuxiliary();
		// A Label's :empty isn't about its children.
		if ( this is not Label )
		{
			// :empty counts only content children, so a panel holding just ::before and ::after is
			// still empty.
			SetPseudoClass( PseudoClass.Empty, ContentChildCount == 0 );
		}
		if ( _children != null )
		{
			int from, to;
			if ( all )
			{
				// Every position may have changed - check every panel.
				for ( var i = 0; i < _children.Count; i++ )
				{
					_children[i].UpdateChildPositionFlags();
				}
			}
			else
			{
				from = _auxLeading;
				to = _children.Count - 1 - _auxTrailing;
				// An insertion or removal can only change the first/last/only flags
				// of the two content children at each end, and of the one changed.
				ReadOnlySpan<int> edges = [from, from + 1, to - 1, to];
				foreach ( var i in edges )
				{
					if ( i >= from && i <= to )
					{
						_children[i].UpdateChildPositionFlags();
					}
				}
				if ( changed?.Parent == this )
				{
					changed.UpdateChildPositionFlags();
				}
			}
		}
		OnChildrenChanged();
	}

	private void UpdateChildPositionFlags()
	{
		if ( IsAuxiliary )
		{
			return;
		}
		// A panel with no parent counts as the only child.
		var count = Parent?.ContentChildCount ?? 1;
		var index = ContentIndex;
		var flags = PseudoClass;
		flags = index == 0 ? flags | PseudoClass.FirstChild : flags & ~PseudoClass.FirstChild;
		flags = index == count - 1 ? flags | PseudoClass.LastChild : flags & ~PseudoClass.LastChild;
		flags = count == 1 ? flags | PseudoClass.OnlyChild : flags & ~PseudoClass.OnlyChild;
		PseudoClass = flags;
	}

	// Pseudo element children sit at the edges and aren't content.
	internal virtual bool IsAuxiliary => false;
	internal int ContentChildCount => ChildrenCount - _auxLeading - _auxTrailing;
	internal int ContentIndex => SiblingIndex - (Parent?._auxLeading ?? 0);

	private void CountAuxiliary()
	{
		_auxLeading = _auxTrailing = 0;
		if ( _children == null )
		{
			return;
		}
		// Leading auxiliaries are ::before elements; an ::after can't be counted as leading.
		while ( _auxLeading < _children.Count && _children[_auxLeading].IsAuxiliary &&
				_children[_auxLeading] is PseudoElement e1 && !e1.IsAfter )
		{
			_auxLeading++;
		}
		// The bound stops the trailing count from reclaiming panels already counted as leading.
		while ( _auxTrailing < _children.Count - _auxLeading &&
				_children[_children.Count - 1 - _auxTrailing].IsAuxiliary )
		{
			_auxTrailing++;
		}
	}

	protected virtual void OnChildrenChanged()
	{
	}

	protected virtual void OnParentChanged()
	{
	}

	public RootPanel FindRootPanel()
	{
		var p = this;
		while ( p.Parent != null )
		{
			p = p.Parent;
		}
		// Null when the topmost ancestor isn't a RootPanel, i.e. the tree is detached.
		return p as RootPanel;
	}

	public bool IsAncestor( Panel ancestor )
	{
		// The walk starts at this panel, so a panel counts as its own ancestor.
		for ( var p = this; p != null; p = p.Parent )
		{
			if ( p == ancestor )
			{
				return true;
			}
		}
		return false;
	}

	public IEnumerable<Panel> Descendants
	{
		get
		{
			// Snapshot: the caller may delete or add panels as it walks.
			foreach ( var c in Children.ToArray() )
			{
				yield return c;
				foreach ( var d in c.Descendants )
				{
					yield return d;
				}
			}
		}
	}

	public Panel FindChildWithClass( string className )
	{
		foreach ( var c in Children )
		{
			if ( c.HasClass( className ) )
			{
				return c;
			}
			var found = c.FindChildWithClass( className );
			if ( found != null )
			{
				return found;
			}
		}
		return null;
	}

	public bool IsDeleting { get; private set; }
	public bool IsDeleted { get; private set; }
	public bool IsValid => !IsDeleted;

	// A panel in a rooted tree is queued at its root so it can play its :outro
	// first; immediate deletes it right away.
	public virtual void Delete( bool immediate = false )
	{
		if ( IsDeleted )
		{
			return;
		}
		// A second Delete while already queued falls through and deletes at once.
		if ( !immediate && !IsDeleting && Parent != null )
		{
			var root = FindRootPanel();
			if ( root != null )
			{
				// An animation on :outro gets a chance to run before the panel
				// actually goes.
				IsDeleting = true;
				// Setting :outro restyles the panel so an outro animation or transition can start.
				SetPseudoClass( PseudoClass.Outro, true );
				root.QueueDelete( this );
				return;
			}
		}
		FinishDelete();
	}

	internal void FinishDelete()
	{
		if ( IsDeleted )
		{
			return;
		}
		// Set before OnDeleted and the child deletes, so code reached from there already sees the
		// panel as going.
		IsDeleting = true;
		OnDeleted();
		// Children are deleted immediately, since the outro, if any, was already played by this
		// panel.
		DeleteChildren( true );
		Parent?.RemoveChild( this );
		IsDeleted = true;
	}

	public void DeleteChildren( bool immediate = false )
	{
		if ( _children == null )
		{
			return;
		}
		// A copy, because each delete removes the child from _children.
		var children = _children.ToArray();
		// Deleted from the end, so removal never shifts the indices of children not yet deleted.
		for ( var i = children.Length - 1; i >= 0; i-- )
		{
			children[i].Delete( immediate );
		}
	}

	protected virtual void OnDeleted()
	{
	}

	public virtual void Tick()
	{
	}

	internal virtual void TickInternal()
	{
		Tick();
	}

	// Whether this panel is displayed and not fully transparent.
	public bool IsVisible => ComputedStyle.GetEnumValue( StyleProperty.Display, (int)DisplayMode.Flex ) != (int)DisplayMode.None &&
							 ComputedStyle.GetNumber( StyleProperty.Opacity, 1f ) > 0f;

	public bool IsVisibleInTree
	{
		get
		{
			for ( var p = this; p != null; p = p.Parent )
			{
				if ( !p.IsVisible )
				{
					return false;
				}
			}
			return true;
		}
	}

	public string GetAttribute( string name )
	{
		return _attributes?.GetValueOrDefault( name );
	}

	public void SetAttribute( string name, string value )
	{
		// Setting the value already stored, or null on a missing key, changes nothing and restyles
		// nothing.
		if ( _attributes?.GetValueOrDefault( name ) == value )
		{
			return;
		}
		if ( value == null )
		{
			_attributes?.Remove( name );
		}
		else
		{
			( _attributes ??= new Dictionary<string, string>( StringComparer.OrdinalIgnoreCase ) )[name] = value;
		}
		// Only an attribute selector can see what just changed.
		if ( StyleSheetParser.AttributeSelectorsSeen )
		{
			StyleSelectorsChanged();
		}
		// A pseudo element with content="attr(...)" generates text from an
		// attribute of its owner, so an attribute change has to reach it.
		if ( _children == null )
		{
			return;
		}
		foreach ( var c in _children )
		{
			( c as PseudoElement )?.RefreshContent();
		}
	}

	// Applies a property set from markup. Class, style, id, disabled and checked
	// map to panel state; anything else is stored as an attribute.
	public virtual void SetProperty( string name, object value )
	{
		switch ( name.ToLowerInvariant() )
		{
			case "class":
				SetClassList( value?.ToString() );
				break;
			case "style":
				// Inline style, replacing whatever was set inline before.
				Style.Clear();
				if ( value != null )
				{
					Style.SetInline( value.ToString() );
				}
				break;
			case "id":
				Id = value?.ToString();
				break;
			case "disabled":
				// Markup booleans: "true", the attribute's own name or an empty string all mean
				// on; anything else is off.
				var disabled = value is bool b ? b : value as string is "true" or "disabled" or "";
				SetPseudoClass( PseudoClass.Disabled, disabled );
				// Kept as an empty attribute when on, so [disabled] selectors see it.
				SetAttribute( name, disabled ? "" : null );
				break;
			case "checked":
				var checkd = value is bool c ? c : value as string is "true" or "checked" or "";
				SetPseudoClass( PseudoClass.Checked, checkd );
				SetAttribute( name, checkd ? "" : null );
				break;
			default:
				SetAttribute( name, value?.ToString() );
				break;
		}
	}

	public override string ToString()
	{
		var cls = _classList.Count > 0 ? "." + string.Join( '.', _classList ) : "";
		var id = Id != null ? "#" + Id : "";
		return ElementName + id + cls;
	}

	// For debugging - print the tree with positions and sizes. Panels dump their
	// own extra state through DumpExtra.
	public string DumpTree()
	{
		var sb = new StringBuilder();
		Dump( sb, 0 );
		return sb.ToString();
	}

	protected virtual string DumpExtra()
	{
		return "";
	}

	private void Dump( StringBuilder sb, int depth )
	{
		sb.Append( ' ', depth * 2 )
		  .Append( ToString() )
		  .Append( DumpExtra() )
		  .Append( ' ' )
		  .Append( $"[{Box.Rect.X:0.#},{Box.Rect.Y:0.#} {Box.Rect.Width:0.#}x{Box.Rect.Height:0.#}]" )
		  .Append( '\n' );
		foreach ( var c in Children )
		{
			c.Dump( sb, depth + 1 );
		}
	}

	// Set by paint from the computed transforms, for the hit tests.
	public bool HasTransform { get; internal set; }

	// The transform paint last applied to this panel, ancestors included.
	public Matrix3x2 GlobalTransform { get; internal set; } = Matrix3x2.Identity;

	// Named event handlers, alongside the virtual callbacks below. The name is
	// lowercased on the way in.
	public void AddEventListener( string name, Action<PanelEvent> handler )
	{
		( _listeners ??= new List<(string, Action<PanelEvent>)>() )
			.Add( ( name.ToLowerInvariant(), handler ) );
	}

	internal List<RazorEventBinding> RazorEvents;

	protected virtual void OnEvent( PanelEvent e )
	{
		switch ( e.Name )
		{
			case "onclick" when e is MousePanelEvent me:
				OnClick( me );
				break;
			case "onrightclick" when e is MousePanelEvent me:
				OnRightClick( me );
				break;
			case "onmousedown" when e is MousePanelEvent me:
				OnMouseDown( me );
				break;
			case "onmouseup" when e is MousePanelEvent me:
				OnMouseUp( me );
				break;
			case "onmousemove" when e is MousePanelEvent me:
				OnMouseMove( me );
				break;
			case "onmouseover" when e is MousePanelEvent me:
				OnMouseOver( me );
				break;
			case "onmouseout" when e is MousePanelEvent me:
				OnMouseOut( me );
				break;
			case "onmousewheel" when e is MousePanelEvent me:
				OnMouseWheel( me );
				break;
			case "onkeydown" when e is KeyPanelEvent ke:
				OnKeyDown( ke );
				break;
			case "onkeyup" when e is KeyPanelEvent ke:
				OnKeyUp( ke );
				break;
			case "onkeypress" when e is KeyPanelEvent ke:
				OnKeyPress( ke );
				break;
			case "onfocus":
				OnFocus( e );
				break;
			case "onblur":
				OnBlur( e );
				break;
		}

		if ( _listeners != null )
		{
			// A copy, so a handler may add or remove listeners while events are dispatched.
			foreach ( var (name, handler) in _listeners.ToArray() )
			{
				// A listener on "onmousewheel" also receives "onwheel" events.
				if ( name == e.Name || (name == "onmousewheel" && e.Name == "onwheel") )
				{
					handler( e );
					// Any matching listener marks the event handled, whether it did anything or
					// not.
					e.Handled = true;
				}
			}
		}
		if ( RazorEvents != null )
		{
			foreach ( var b in RazorEvents.ToArray() )
			{
				if ( b.Matches( e.Name ) )
				{
					b.Invoke( e );
					e.Handled = true;
				}
			}
		}
	}

	protected virtual void OnClick( MousePanelEvent e )
	{
	}

	protected virtual void OnRightClick( MousePanelEvent e )
	{
	}

	protected virtual void OnMouseDown( MousePanelEvent e )
	{
	}

	protected virtual void OnMouseUp( MousePanelEvent e )
	{
	}

	protected virtual void OnMouseMove( MousePanelEvent e )
	{
	}

	protected virtual void OnMouseOver( MousePanelEvent e )
	{
	}

	protected virtual void OnMouseOut( MousePanelEvent e )
	{
	}

	protected virtual void OnKeyDown( KeyPanelEvent e )
	{
	}

	protected virtual void OnKeyUp( KeyPanelEvent e )
	{
	}

	protected virtual void OnKeyPress( KeyPanelEvent e )
	{
	}

	protected virtual void OnFocus( PanelEvent e )
	{
	}

	protected virtual void OnBlur( PanelEvent e )
	{
	}

	// Whether this panel can hold keyboard focus at all.
	public virtual bool AcceptsFocus => false;

	// Text entries and anything else that reads raw keys.
	public bool AcceptsKeyInput { get; set; }

	// Gives this panel focus at its root.
	public void Focus()
	{
		FindRootPanel()?.SetFocus( this );
	}

	public void Blur()
	{
		var root = FindRootPanel();
		// Only the focused panel can blur itself; otherwise the focus is left alone.
		if ( root?.FocusedPanel == this )
		{
			root.SetFocus( null );
		}
	}

	public PanelLayout Layout { get; }

	public Vector2 ScrollOffset
	{
		get => _scrollOffset;
		set
		{
			if ( value == _scrollOffset )
			{
				return;
			}
			_scrollOffset = value;
			// Any offset write except the stepper's own cancels a running smooth scroll.
			if ( !_stepping )
			{
				// Anything but the smooth scroll stepper discards a glide in flight.
				_scrollTarget = null;
			}
			_scrolled = true;

			var p = this;
			// Ancestors are flagged up to the first already pending, whose chain above must
			// already be flagged.
			while ( p != null && !p._finalizePending )
			{
				p._finalizePending = true;
				p = p.Parent;
			}
			FindRootPanel()?.InvalidateLayoutPositions();
		}
	}

	public Vector2 ScrollSize { get; private set; }

	public OverflowMode OverflowX => (OverflowMode)ComputedStyle.GetEnumValue( StyleProperty.OverflowX, 0 );
	public OverflowMode OverflowY => (OverflowMode)ComputedStyle.GetEnumValue( StyleProperty.OverflowY, 0 );

	public bool ClipsChildren => OverflowX != OverflowMode.Visible || OverflowY != OverflowMode.Visible;
	public bool IsScrollable => CanScrollY;    // The common case

	public bool CanScrollY => OverflowY == OverflowMode.Scroll &&
							  ScrollSize.Y > Box.RectPadding.Height + 0.5f;

	public bool CanScrollX => OverflowX == OverflowMode.Scroll &&
							  ScrollSize.X > Box.RectPadding.Width + 0.5f;

	public Vector2 MaxScrollOffset => new(
		MathF.Max( 0, ScrollSize.X - Box.RectPadding.Width ),
		MathF.Max( 0, ScrollSize.Y - Box.RectPadding.Height ) );

	public void ScrollBy( float dy )
	{
		ScrollBy( 0, dy );
	}

	public void ScrollBy( float dx, float dy )
	{
		var max = MaxScrollOffset;
		ScrollOffset = new Vector2(
			Math.Clamp( ScrollOffset.X + dx, 0, max.X ),
			Math.Clamp( ScrollOffset.Y + dy, 0, max.Y ) );
	}

	// The offset a running smooth scroll is heading for - the same as ScrollOffset
	// once it's arrived, or straight away when it never glides.
	public Vector2 ScrollTarget => _scrollTarget ?? ScrollOffset;

	public bool IsSmoothScrolling => _scrollTarget.HasValue;

	// Glide towards an offset instead of jumping to it; wheel again and the
	// distance to go grows, clamped to the scroll range.
	public void SmoothScrollBy( float dx, float dy )
	{
		var max = MaxScrollOffset;
		// Adding to the target, not the current offset, makes repeated wheel steps accumulate.
		var target = ScrollTarget;
		var next = new Vector2(
			Math.Clamp( target.X + dx, 0, max.X ),
			Math.Clamp( target.Y + dy, 0, max.Y ) );
		if ( next == target )
		{
			return;
		}
		var root = FindRootPanel();
		if ( root == null )
		{
			// With no root there is no stepper to run the glide, so it jumps instead.
			ScrollTo( next );
			return;
		}
		// Only the first call of a glide marks it fresh; further wheel steps mid-glide don't reset
		// the cap.
		_smoothFresh |= _scrollTarget == null;
		_scrollTarget = next;
		// The root's stepper then calls StepSmoothScroll each frame.
		root.SmoothScrollers.Add( this );
	}

	// Advances one smooth scroll, returning whether it needs more frames.
	// Exponential towards the target, so it eases out with no segment bookkeeping.
	internal bool StepSmoothScroll( float dt )
	{
		if ( _scrollTarget is not { } target || IsDeleted )
		{
			_scrollTarget = null;
			return false;
		}
		// The first frame of a glide is capped, so a slow frame before it doesn't
		// count as motion.
		if ( _smoothFresh )
		{
			dt = MathF.Min( dt, 1f / 60f );
			_smoothFresh = false;
		}
		var max = MaxScrollOffset;
		// The range may have shrunk since the target was set, so it is clamped again.
		target = new Vector2( Math.Clamp( target.X, 0, max.X ), Math.Clamp( target.Y, 0, max.Y ) );
		var delta = target - ScrollOffset;
		var atTarget = delta.Length() < 0.5f;
		var next = atTarget
			? target
			: ScrollOffset + delta * (1f - MathF.Exp( -SmoothScrollRate * dt ));
		// The flag stops the ScrollOffset setter from cancelling the glide being stepped.
		_stepping = true;
		ScrollOffset = next;
		_stepping = false;
		// Within half a pixel the offset snaps to the target and the glide ends.
		_scrollTarget = next == target ? null : target;
		return _scrollTarget != null;
	}

	public void ScrollToBottom()
	{
		var max = MathF.Max( 0, ScrollSize.Y - Box.RectPadding.Height );
		ScrollOffset = new Vector2( ScrollOffset.X, max );
		// The view keeps following the end as content grows, see FinalizeLayout.
		_pinnedToBottom = true;
	}

	// A chat log, an output pane - content that grows at its end, where wanting
	// the view to stay at that end is the default rather than a special
	// request. The view actually pins only while it's already there.
	public bool PreferScrollToBottom { get; set; }
}
