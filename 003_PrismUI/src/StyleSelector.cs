namespace Prism.UI;

/// <summary>
/// One compound of a parsed selector (element, #id, .classes, [attributes], :pseudo classes and
/// tests) linked to the compound on its left through <see cref="Parent"/> and a combinator. The
/// rightmost compound stands for the whole selector: the parser gives it the text, the sheet its
/// block, and the cascade tests panels against it.
/// </summary>
public sealed class StyleSelector
{
	// Pseudo class flags that some selector tests on a panel other than the one it styles (an
	// ancestor, a sibling, a :has() descendant). A change to one of them restyles the subtree,
	// any other flag only the panel itself.
	internal static PseudoClass OtherPanelFlags;

	const PseudoClass PseudoElementFlags = PseudoClass.Before | PseudoClass.After;

	public string AsString { get; set; } = "";

	// The rule this selector belongs to, set by Finalize.
	public StyleBlock Block { get; private set; }

	// Specificity of the whole selector: 100 per id, 10 per class, attribute, pseudo class or
	// test, 1 per element name; :where() adds nothing.
	public int SelfScore { get; private set; }
	public int Score => SelfScore;

	public string Element;
	public string Id;
	public string[] Classes;
	public AttributeSelector[] Attributes;
	public bool UniversalSelector;
	public PseudoClass Flags;

	public StyleSelector Parent;
	// Combinator to Parent: child (>), next sibling (+) or later sibling (~); descendant otherwise.
	public bool ImmediateParent;
	public bool AdjacentSibling;
	public bool GeneralSibling;

	// A nested rule's link to its enclosing rule: "&..." must also match one of AnyOf, a nested
	// selector without & must have an ancestor matching one of DescendantOf.
	public StyleSelector[] AnyOf;
	public StyleSelector[] DescendantOf;

	public StyleSelector Not;
	public StyleSelector[] Is;
	public bool IsWhere;
	public StyleSelector[] Has;
	public Func<Panel, bool> NthChild;

	List<(Func<Panel, bool> Test, int Score)> _tests;

	public void AddTest( Func<Panel, bool> test, int score )
	{
		( _tests ??= new() ).Add( (test, score) );
	}

	public void Finalize( StyleBlock block )
	{
		Block = block;
		SelfScore = ComputeScore();
		NoteOtherPanelFlags( false );
	}

	int ComputeScore()
	{
		var score = 0;
		if ( Id != null ) score += 100;
		score += 10 * ((Classes?.Length ?? 0) + (Attributes?.Length ?? 0) + CountBits( Flags & ~PseudoElementFlags ));
		// A pseudo element counts as an element name.
		score += CountBits( Flags & PseudoElementFlags );
		if ( Element != null ) score += 1;
		if ( NthChild != null ) score += 10;
		if ( _tests != null )
		{
			foreach ( var t in _tests ) score += t.Score;
		}
		if ( Not != null ) score += Not.ComputeScore();
		if ( Is != null && !IsWhere ) score += MaxScore( Is );
		if ( Has != null ) score += MaxScore( Has );
		if ( AnyOf != null ) score += MaxScore( AnyOf );
		if ( DescendantOf != null ) score += MaxScore( DescendantOf );
		if ( Parent != null ) score += Parent.ComputeScore();
		return score;
	}

	static int MaxScore( StyleSelector[] list )
	{
		var max = 0;
		foreach ( var s in list ) max = Math.Max( max, s.ComputeScore() );
		return max;
	}

	static int CountBits( PseudoClass flags ) => System.Numerics.BitOperations.PopCount( (uint)flags );

	void NoteOtherPanelFlags( bool other )
	{
		if ( other ) OtherPanelFlags |= Flags & ~PseudoElementFlags;
		Parent?.NoteOtherPanelFlags( true );
		Not?.NoteOtherPanelFlags( other );
		NoteAll( Is, other );
		NoteAll( AnyOf, other );
		NoteAll( DescendantOf, true );
		NoteAll( Has, true );
	}

	static void NoteAll( StyleSelector[] list, bool other )
	{
		if ( list == null ) return;
		foreach ( var s in list ) s.NoteOtherPanelFlags( other );
	}

	// A cheap first pass on what changes seldom - element name, id and classes of the styled
	// compound - so the cascade only runs the full test on panels that may match.
	public bool TestBroadphase( Panel panel )
	{
		if ( !TestBroadphaseOwn( panel ) ) return false;
		if ( AnyOf == null ) return true;
		foreach ( var a in AnyOf )
		{
			if ( a.TestBroadphase( panel ) ) return true;
		}
		return false;
	}

	// Whether the selector matches the panel. forceFlag adds pseudo classes the panel is tested
	// as having; ::before and ::after rules match only when it names that pseudo element.
	public bool Test( Panel panel, PseudoClass forceFlag = PseudoClass.None )
	{
		if ( (Flags & PseudoElementFlags) != (forceFlag & PseudoElementFlags) ) return false;
		return Matches( panel, forceFlag & ~PseudoElementFlags );
	}

	bool Matches( Panel panel, PseudoClass force )
	{
		if ( panel == null || !MatchesCompound( panel, force ) ) return false;
		if ( Parent == null ) return true;
		if ( ImmediateParent ) return Parent.Matches( panel.Parent, PseudoClass.None );
		if ( AdjacentSibling ) return Parent.Matches( PreviousContentSibling( panel ), PseudoClass.None );
		if ( GeneralSibling )
		{
			for ( var s = PreviousContentSibling( panel ); s != null; s = PreviousContentSibling( s ) )
			{
				if ( Parent.Matches( s, PseudoClass.None ) ) return true;
			}
			return false;
		}
		for ( var a = panel.Parent; a != null; a = a.Parent )
		{
			if ( Parent.Matches( a, PseudoClass.None ) ) return true;
		}
		return false;
	}

	bool MatchesCompound( Panel panel, PseudoClass force )
	{
		if ( !TestBroadphaseOwn( panel ) ) return false;
		var flags = Flags & ~PseudoElementFlags;
		if ( ((panel.PseudoClass | force) & flags) != flags ) return false;
		if ( Attributes != null )
		{
			foreach ( var a in Attributes )
			{
				if ( !a.Test( panel ) ) return false;
			}
		}
		if ( NthChild != null && (panel.IsAuxiliary || !NthChild( panel )) ) return false;
		if ( _tests != null )
		{
			foreach ( var t in _tests )
			{
				if ( !t.Test( panel ) ) return false;
			}
		}
		if ( Not != null && Not.Matches( panel, force ) ) return false;
		if ( Is != null && !Any( Is, panel, force ) ) return false;
		if ( AnyOf != null && !Any( AnyOf, panel, force ) ) return false;
		if ( DescendantOf != null )
		{
			var found = false;
			for ( var a = panel.Parent; a != null && !found; a = a.Parent )
			{
				found = Any( DescendantOf, a, PseudoClass.None );
			}
			if ( !found ) return false;
		}
		if ( Has != null && !HasMatch( panel ) ) return false;
		return true;
	}

	// The broadphase of this compound alone (AnyOf is tested in full by MatchesCompound).
	bool TestBroadphaseOwn( Panel panel )
	{
		if ( Element != null && panel.ElementName != Element ) return false;
		if ( Id != null && !string.Equals( panel.Id, Id, StringComparison.OrdinalIgnoreCase ) ) return false;
		if ( Classes != null )
		{
			foreach ( var c in Classes )
			{
				if ( !panel.HasClass( c ) ) return false;
			}
		}
		return true;
	}

	static bool Any( StyleSelector[] list, Panel panel, PseudoClass force )
	{
		foreach ( var s in list )
		{
			if ( s.Matches( panel, force ) ) return true;
		}
		return false;
	}

	// :has(): a relative selector of one compound is taken from the panel (> a child, + the next
	// sibling, ~ a later sibling, else any descendant); a longer one matches any descendant.
	bool HasMatch( Panel panel )
	{
		foreach ( var h in Has )
		{
			if ( h.Parent == null && h.AdjacentSibling )
			{
				if ( h.Matches( NextContentSibling( panel ), PseudoClass.None ) ) return true;
			}
			else if ( h.Parent == null && h.GeneralSibling )
			{
				for ( var s = NextContentSibling( panel ); s != null; s = NextContentSibling( s ) )
				{
					if ( h.Matches( s, PseudoClass.None ) ) return true;
				}
			}
			else if ( h.Parent == null && h.ImmediateParent )
			{
				foreach ( var c in panel.Children )
				{
					if ( !c.IsAuxiliary && h.Matches( c, PseudoClass.None ) ) return true;
				}
			}
			else if ( AnyDescendant( panel, h ) )
			{
				return true;
			}
		}
		return false;
	}

	static bool AnyDescendant( Panel panel, StyleSelector s )
	{
		foreach ( var c in panel.Children )
		{
			if ( c.IsAuxiliary ) continue;
			if ( s.Matches( c, PseudoClass.None ) || AnyDescendant( c, s ) ) return true;
		}
		return false;
	}

	static Panel PreviousContentSibling( Panel p )
	{
		for ( var s = p.PreviousSibling; s != null; s = s.PreviousSibling )
		{
			if ( !s.IsAuxiliary ) return s;
		}
		return null;
	}

	static Panel NextContentSibling( Panel p )
	{
		for ( var s = p.NextSibling; s != null; s = s.NextSibling )
		{
			if ( !s.IsAuxiliary ) return s;
		}
		return null;
	}

	public override string ToString() => AsString;
}
