/*
 * Turns style sheets, inline declarations and custom properties into this panel's computed style,
 * then layers running transitions and keyframe animations on top of it. ComputeStyle drives each
 * pass. When rules are dirty, MatchRules gathers candidate blocks by media and broadphase, tests
 * them and sorts them. The active rules and the inline style are then cascaded into thread-static
 * scratch styles and resolved, transitions are started, and a private target copy is kept only
 * while something animates. BuildComputed writes that target, the transitions and the animations
 * into ComputedStyle and reports inherited changes so that children restyle. The flags
 * _candidatesDirty, _rulesDirty, _styleDirty and _subtreeRulesDirty decide how much of this
 * reruns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace Prism.UI;

public partial class Panel
{
	/// <summary>
	/// The values painted and laid out this frame; BuildComputed writes into this one instance in
	/// place rather than replacing it.
	/// </summary>
	public Styles ComputedStyle { get; } = new Styles();

	// Whether a transition or animation is still running, so the panel needs restyling each frame.
	public bool IsAnimatingStyle => _transitions?.Count > 0 || AnyAnimationRunning;

	/// <summary>
	/// Inline declarations; ComputeStyle adds them after every matched rule, so they come last in
	/// the cascade.
	/// </summary>
	public PanelInlineStyle Style { get; }

	/// <summary>
	/// Scratch styles that ApplyAnimation resolves the two surrounding keyframes into, reused on
	/// every call.
	/// </summary>
	private Styles _animationFrom, _animationTo;

	/// <summary>
	/// Set by Resolve with this panel's own font size, and handed to layout by
	/// OnComputedStyleChanged.
	/// </summary>
	private StyleResolveContext _resolveContext;

	// The context this panel's lengths were last resolved against.
	internal StyleResolveContext ResolveContext => _resolveContext;

	/// <summary>
	/// Compares the new target with the previous one, property by property, and for each change
	/// starts, replaces or drops a RunningTransition. Times arrive in milliseconds: duration 300
	/// with delay 100 gives Start = now + 0.1 and Duration = 0.3. Duration 0 with delay 200 still
	/// starts one, with Duration clamped to 0.0001 s, so the value jumps once the delay is over.
	/// </summary>
	private void StartTransitions( double now )
	{
		if ( !_styleComputedOnce )
		{
			return; // First compute - snap to style with no transition.
		}

		// The transition list comes from the incoming style, so the rules that caused the change
		// decide how it animates.
		var queued = _nextTarget.GetObject<TransitionList>( StyleProperty.Transition );
		var next = _nextTarget.Values;
		// Target still holds what the previous compute aimed at, because ComputeStyle calls this
		// before overwriting _target.
		var burned = Target.Values;
		var prior = ComputedStyle.Values;

		for ( var i = 0; i < next.Length; i++ )
		{
			var p = (StyleProperty)i;
			// An unchanged property needs nothing, and the transition and animation-name lists
			// themselves are never interpolated.
			if ( next[i].Equals( burned[i] ) || p is StyleProperty.Transition or StyleProperty.AnimationName )
			{
				continue;
			}

			var index = FindTransition( p );
			// No entry for this property, or zero total time: the new value should simply snap in.
			if ( queued == null || !queued.TryGet( p, out var t ) || (t.Duration + t.Delay) <= 0 )
			{
				// No transition is queued: a running transition would otherwise run on, stuck.
				if ( index >= 0 )
				{
					_transitions.RemoveAt( index );
				}
				continue;
			}

			// Prefer exactly what is on screen over what the style left behind: the
			// transition then starts where the eye is.
			var from = prior[i].IsSet ? prior[i] : burned[i];
			// Values that cannot be interpolated, such as unlike kinds, snap instead, and any
			// transition already running on the property is dropped.
			if ( !StyleInterpolation.CanInterpolate( p, in from, in next[i] ) )
			{
				if ( index >= 0 )
				{
					_transitions.RemoveAt( index );
				}
				continue;
			}

			// Start includes the delay; BuildComputed holds progress at 0 until it is reached,
			// showing From in the meantime.
			var running = new RunningTransition
			{
				Property = p,
				From = from,
				To = next[i],
				Start = now + t.Delay / 1000d,
				Duration = Math.Max( t.Duration / 1000d, 0.0001 ),
				Easing = Easing.Get( t.TimingFunction )
			};

			// At most one transition runs per property: a retarget replaces it in place, starting
			// from the current on-screen value.
			if ( index >= 0 ) _transitions[index] = running;
			else ( _transitions ??= new List<RunningTransition>() ).Add( running );
		}
	}

	/// <summary>
	/// Linear search by property; -1 when the list is null or holds no transition for it.
	/// </summary>
	private int FindTransition( StyleProperty p )
	{
		if ( _transitions == null )
		{
			return -1;
		}
		for ( var i = 0; i < _transitions.Count; i++ )
		{
			if ( _transitions[i].Property == p )
			{
				return i;
			}
		}
		return -1;
	}

	// Matches the running animations to the animation names by name, in order, so
	// a second animation of the same name can run at the same time.
	private void UpdateAnimation( double now, Styles target )
	{
		// Parallel animation lists (duration, delay, and so on) are addressed by position in this
		// name list, which AnimationState.Index records.
		var names = target.GetObject<StyleList>( StyleProperty.AnimationName );
		var count = names?.Count ?? 0;
		// Nothing is declared and nothing is tracked, so no list is allocated.
		if ( count == 0 && _animations?.Count is not > 0 )
		{
			return;
		}

		// Each state starts unseen. States still unseen after the matching loop below are no
		// longer named and are removed.
		_animations ??= new List<AnimationState>();
		foreach ( var a in _animations )
		{
			a.Seen = false;
		}

		for ( var i = 0; i < count; i++ )
		{
			// Missing entries read as "none". A skipped entry still advances i, so for "fade,
			// none, spin" the spin animation gets Index 2 and reads the third duration.
			var name = names.String( i, "none" );
			if ( name.Length == 0 || name.Equals( "none", StringComparison.OrdinalIgnoreCase ) )
			{
				continue;
			}

			AnimationState state = null;
			foreach ( var a in _animations )
			{
				// Takes the first unseen state of this name, so "fade, fade" pairs with two
				// separate states rather than one.
				if ( !a.Seen && a.Name == name )
				{
					state = a;
					break;
				}
			}
			if ( state == null )
			{
				// A newly named animation starts its clock at this compute's time.
				state = new AnimationState { Name = name, Start = now };
				_animations.Add( state );
			}
			state.Seen = true;
			state.Index = i;
			// Keyframes are looked up once per state. A name with no keyframes stays tracked, but
			// with Applies and Running both false, so it never writes values.
			if ( state.Frames == null )
			{
				state.Frames = FindKeyFrames( name );
				state.Applies = state.Running = state.Frames != null;
			}
		}

		for ( var i = _animations.Count - 1; i >= 0; i-- )
		{
			if ( !_animations[i].Seen ) _animations.RemoveAt( i );
		}
		if ( _animations.Count > 1 )
		{
			// Running order is list order, not discovery order.
			_animations.Sort( ( a, b ) => a.Index.CompareTo( b.Index ) );
		}
	}

	/// <summary>
	/// A paused animation has Running false, so it does not keep IsAnimatingStyle, and with it
	/// per-frame restyling, alive.
	/// </summary>
	private bool AnyAnimationRunning
	{
		get
		{
			if ( _animations == null )
			{
				return false;
			}
			foreach ( var a in _animations )
			{
				if ( a.Applies && a.Running )
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Whether something is still visibly moving to an end: any transition, or a running animation
	/// with a finite iteration count. An infinite one would never finish, so it is not counted.
	/// </summary>
	internal bool IsOutroPlaying
	{
		get
		{
			if ( _transitions?.Count > 0 )
			{
				return true;
			}
			if ( _animations == null )
			{
				return false;
			}
			foreach ( var a in _animations )
			{
				if ( a.Applies && a.Running && !a.Infinite )
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Thread-static and shared by every panel on the thread, so ComputeStyle must finish with them
	/// before another panel computes. It nulls its references afterwards and copies into _target
	/// when the values must persist.
	/// </summary>
	private static Styles CascadedScratch => t_cascaded ??= new Styles();

	private static Styles NextTargetScratch => t_nextTarget ??= new Styles();

	// What the computed style is heading for - its own copy while something
	// animates towards it, the computed style itself otherwise.
	private Styles Target => _target ?? ComputedStyle;

	/// <summary>
	/// The target must outlive the scratch when transitions or animations are declared or running,
	/// because StartTransitions compares against Target on the next compute and ApplyAnimation
	/// reads the animation lists from it.
	/// </summary>
	private bool NeedsOwnTarget( Styles next )
	{
		return next.GetObject<TransitionList>( StyleProperty.Transition )?.Items is { Count: > 0 } ||
			   next.GetObject<StyleList>( StyleProperty.AnimationName )?.Count > 0 ||
			   _transitions?.Count > 0 ||
			   _animations?.Count > 0;
	}

	public IReadOnlyList<StyleSheet> StyleSheets => _styleSheets ?? (IReadOnlyList<StyleSheet>)Array.Empty<StyleSheet>();

	/// <summary>
	/// Adding a sheet that is already present does nothing; otherwise this panel and every
	/// descendant regather their candidates.
	/// </summary>
	public void AddStyleSheet( StyleSheet sheet )
	{
		_styleSheets ??= new List<StyleSheet>();
		if ( _styleSheets.Contains( sheet ) )
		{
			return;
		}
		_styleSheets.Add( sheet );
		InvalidateSheets();
	}

	public void RemoveStyleSheet( StyleSheet sheet )
	{
		// Invalidates only when the sheet was actually present and removed.
		if ( _styleSheets?.Remove( sheet ) ?? false )
		{
			InvalidateSheets();
		}
	}

	public StyleSheet AddStyleSheetFromText( string scss, string fileName = "inline" )
	{
		// Parses the given text under the given file name and returns the sheet so the caller can
		// remove it later.
		var sheet = StyleSheet.Parse( scss, fileName, null, true );
		AddStyleSheet( sheet );
		return sheet;
	}

	// The sheets that apply to this subtree changed: gather candidates again everywhere below.
	internal void InvalidateSheets()
	{
		// Marks all three levels dirty, since new sheets change candidates, matched rules and
		// values alike.
		_candidatesDirty = true;
		_rulesDirty = true;
		_styleDirty = true;
		if ( _children == null )
		{
			return;
		}
		foreach ( var c in _children )
		{
			c.InvalidateSheets();
		}
	}

	/// <summary>
	/// Marks only this panel's rules; OwnSelectorsChanged uses it for changes that other panels'
	/// selectors cannot see.
	/// </summary>
	private void MarkRulesDirty()
	{
		_rulesDirty = true;
	}

	// Marks the style for recomputing; with rules, the matched rules of the whole
	// subtree too.
	internal void MarkStyleDirty( bool rules )
	{
		if ( !rules )
		{
			_styleDirty = true;
			return;
		}
		// Already set means this subtree was marked and MatchRules has not yet cleared it, so the
		// recursion stops here and is not repeated.
		if ( _subtreeRulesDirty )
		{
			return;
		}
		_subtreeRulesDirty = true;
		_rulesDirty = true;
		_styleDirty = true;
		if ( _children == null )
		{
			return;
		}
		foreach ( var c in _children )
		{
			c.MarkStyleDirty( true );
		}
	}

	public IReadOnlyList<StyleSelector> ActiveRules => _activeRules;

	// Media queries see the outermost root's size, in unscaled pixels.
	private void MediaSize( out float w, out float h )
	{
		// Walks to the outermost RootPanel, so nested roots still use the top window's size.
		var root = this as RootPanel;
		for ( var p = Parent; p != null; p = p.Parent )
		{
			root = p as RootPanel ?? root;
		}
		// The scale is floored at 0.0001 to avoid dividing by zero; bounds 2560 wide at scale 2
		// give 1280. With no root, 1920 by 1080 is assumed.
		w = root != null ? root.PanelBounds.Width / MathF.Max( root.Scale, 0.0001f ) : 1920f;
		h = root != null ? root.PanelBounds.Height / MathF.Max( root.Scale, 0.0001f ) : 1080f;
	}

	// Collects the style blocks from this panel's and its ancestors' sheets whose
	// media matches and whose broadphase admits this panel. Deeper sheets rank
	// higher, then later sheets.
	private void GatherCandidates( float mediaW, float mediaH )
	{
		// Both lists are reused: _candidates deduplicates blocks, and _gathered carries each
		// block's sheet rank.
		_candidates ??= new List<StyleBlock>();
		_candidates.Clear();
		_gathered ??= new List<RuleCandidate>();
		_gathered.Clear();

		// Depth is counted from the top, so the walk below starts at this panel's depth and
		// decreases it toward the root.
		var depth = 0;
		for ( var p = Parent; p != null; p = p.Parent )
		{
			depth++;
		}

		// A pseudo element matches through its owner.
		var subject = this is PseudoElement && Parent != null ? Parent : this;
		for ( var p = this; p != null; p = p.Parent, depth-- )
		{
			if ( p._styleSheets == null )
			{
				continue;
			}
			for ( var i = 0; i < p._styleSheets.Count; i++ )
			{
				var sheet = p._styleSheets[i];
				// A panel at depth 3 with its sheet at index 1 ranks 3073; a root sheet at index 0
				// ranks 0. Deeper sheets outrank any ancestor sheet while indices stay under 1024.
				var rank = depth * 1024 + Math.Min( i, 1023 );
				foreach ( var block in sheet.Nodes )
				{
					// A block whose media query fails at this size never becomes a candidate;
					// MatchRules regathers when the size changes.
					if ( block.Media != null && !block.Media.Matches( mediaW, mediaH ) )
					{
						continue;
					}
					foreach ( var selector in block.Selectors )
					{
						if ( !selector.TestBroadphase( subject ) )
						{
							continue;
						}
						// One passing selector is enough to make the block a candidate, and the
						// block is added only once, so the loop breaks after the first pass.
						if ( !_candidates.Contains( block ) )
						{
							_candidates.Add( block );
							_gathered.Add( new RuleCandidate { Block = block, SheetRank = rank } );
						}
						break;
					}
				}
			}
		}

		// Records what this gather was based on, so MatchRules can tell when it is stale.
		_candidatesDirty = false;
		_broadphaseDirty = false;
		_gatheredMediaW = mediaW;
		_gatheredMediaH = mediaH;
	}

	private void MatchRules()
	{
		MediaSize( out var mediaW, out var mediaH );
		// Pseudo elements regather on every match, and any panel regathers when the media size
		// differs from the recorded one.
		if ( _candidatesDirty || _broadphaseDirty || _gathered == null || this is PseudoElement ||
			 mediaW != _gatheredMediaW || mediaH != _gatheredMediaH )
		{
			GatherCandidates( mediaW, mediaH );
		}

		_activeRules.Clear();
		// Works on a copy of _gathered, because the in-place filtering below would otherwise
		// destroy the cached candidates.
		var rules = _ruleCandidates ??= new List<RuleCandidate>();
		rules.Clear();
		rules.AddRange( _gathered );

		var kept = 0;
		Panel subject = this;
		var pseudo = PseudoClass.None;
		// A pseudo element is tested through its owner, with its own pseudo flag.
		if ( this is PseudoElement pseudoElement && Parent != null )
		{
			subject = Parent;
			pseudo = pseudoElement.Flag;
		}

		var wantBefore = false;
		var wantAfter = false;
		for ( var i = 0; i < rules.Count; i++ )
		{
			var rule = rules[i];
			// A normal panel also checks whether any block styles its ::before or ::after. Each
			// test stops once one is found.
			if ( pseudo == PseudoClass.None )
			{
				if ( rule.Block.HasBefore && !wantBefore && rule.Block.Test( this, PseudoClass.Before ) != null )
				{
					wantBefore = true;
				}
				if ( rule.Block.HasAfter && !wantAfter && rule.Block.Test( this, PseudoClass.After ) != null )
				{
					wantAfter = true;
				}
			}
			var match = rule.Block.Test( subject, pseudo );
			if ( match != null )
			{
				rule.Match = match;
				// Compacts the matches to the front in place, keeping their gathered order.
				rules[kept++] = rule;
			}
		}
		rules.RemoveRange( kept, rules.Count - kept );
		_subtreeRulesDirty = false;

		// Specificity, then sheet rank, then load order.
		rules.Sort( ( a, b ) =>
		{
			// Ascending order puts the strongest rule last: AddDeclarations applies the rules in
			// this order, and WinningRule scans from the end.
			var c = a.Match.SelfScore.CompareTo( b.Match.SelfScore );
			if ( c != 0 )
			{
				return c;
			}
			c = a.SheetRank.CompareTo( b.SheetRank );
			// Load order breaks the remaining ties, so the result does not depend on how the sort
			// handles equal entries.
			return c != 0 ? c : a.Block.LoadOrder.CompareTo( b.Block.LoadOrder );
		} );
		foreach ( var rule in rules )
		{
			_activeRules.Add( rule.Match );
		}
		_rulesDirty = false;

		// Also runs when pseudo elements already exist, so that unwanted ones are deleted.
		if ( pseudo == PseudoClass.None && (wantBefore || wantAfter || _hasPseudoElements) )
		{
			UpdatePseudoElements( wantBefore, wantAfter );
		}
	}

	// Creates, keeps or deletes the ::before and ::after children.
	private void UpdatePseudoElements( bool wantBefore, bool wantAfter )
	{
		// A Label never gets pseudo children.
		if ( this is Label )
		{
			wantBefore = wantAfter = false;
		}

		PseudoElement before = null;
		PseudoElement after = null;
		if ( _children != null )
		{
			foreach ( var c in _children )
			{
				if ( c is PseudoElement pe )
				{
					if ( pe.IsAfter )
					{
						after = pe;
					}
					else
					{
						before = pe;
					}
				}
			}
		}

		if ( wantBefore && before == null )
		{
			// ::before goes first among the children and ::after goes last.
			AddChild( new PseudoElement( false ), 0 );
		}
		else if ( !wantBefore && before != null )
		{
			// The deletion is immediate, so the child does not go through the queued :outro
			// delete.
			before.Delete( true );
		}
		else
		{
			// A kept pseudo element restyles, since its owner's matches changed.
			before?.StyleSelectorsChanged();
		}

		if ( wantAfter && after == null )
		{
			AddChild( new PseudoElement( true ) );
		}
		else if ( !wantAfter && after != null )
		{
			after.Delete( true );
		}
		else
		{
			after?.StyleSelectorsChanged();
		}

		// Remembered so a later MatchRules still calls this method and can remove them.
		_hasPseudoElements = wantBefore || wantAfter;
	}

	// Recomputes this panel's style as needed and returns whether anything its
	// children inherit changed.
	internal bool ComputeStyle( in StyleResolveContext root, bool parentChanged, double now )
	{
		var rulesChanged = false;
		if ( _rulesDirty || _candidatesDirty )
		{
			// The sound winners are captured before rematching, so a change in which rule supplies
			// a sound can be detected.
			var soundIn = WinningRule( StyleProperty.SoundIn );
			var soundOut = WinningRule( StyleProperty.SoundOut );
			MatchRules();
			rulesChanged = true;
			// A rule with a sound that starts or stops applying plays it.
			if ( _styleComputedOnce )
			{
				var newSoundIn = WinningRule( StyleProperty.SoundIn );
				// A new SoundIn winner takes precedence. Otherwise the sound plays when the former
				// SoundOut rule no longer matches. Nothing plays on the first compute.
				if ( newSoundIn != null && newSoundIn != soundIn )
				{
					PendingSound = newSoundIn.Block.Styles.GetString( StyleProperty.SoundIn );
				}
				else if ( soundOut != null && !_activeRules.Contains( soundOut ) )
				{
					PendingSound = soundOut.Block.Styles.GetString( StyleProperty.SoundOut );
				}
			}
		}

		var customChanged = false;
		// Reruns the cascade when this panel is dirty, its rules changed, or its parent's
		// inherited values changed.
		if ( _styleDirty || rulesChanged || parentChanged )
		{
			// Custom properties are computed first, because AddDeclarations substitutes var()
			// references against _custom.
			customChanged = ComputeCustomProperties();
			_cascaded = CascadedScratch;
			_nextTarget = NextTargetScratch;
			_cascaded.Clear();
			// Rules in ascending rank, then the inline style, so each later declaration overrides
			// earlier ones.
			foreach ( var rule in _activeRules )
			{
				AddDeclarations( rule.Block.Styles );
			}
			AddDeclarations( Style );
			Resolve( _cascaded, _nextTarget, in root );

			// A pseudo element without content isn't displayed.
			if ( this is PseudoElement && PseudoElement.EvaluateContent( _nextTarget.GetString( StyleProperty.Content ), Parent ) == null )
			{
				_nextTarget.SetEnum( StyleProperty.Display, DisplayMode.None );
			}

			// A none or hidden border style zeroes the widths, so layout and paint see no border
			// at all.
			var borderStyle = _nextTarget.GetEnumValue( StyleProperty.BorderStyle, (int)BorderStyle.Solid );
			if ( borderStyle == (int)BorderStyle.None || borderStyle == (int)BorderStyle.Hidden )
			{
				_nextTarget.SetLength( StyleProperty.BorderLeftWidth, Length.Zero );
				_nextTarget.SetLength( StyleProperty.BorderTopWidth, Length.Zero );
				_nextTarget.SetLength( StyleProperty.BorderRightWidth, Length.Zero );
				_nextTarget.SetLength( StyleProperty.BorderBottomWidth, Length.Zero );
			}

			// Must run before _target is overwritten, because StartTransitions reads the old
			// target through Target.
			StartTransitions( now );
			var next = _nextTarget;
			_cascaded = _nextTarget = null;
			// The scratch is reused by the next panel, so a target that must persist is copied.
			if ( NeedsOwnTarget( next ) )
			{
				_target ??= new Styles();
				_target.CopyFrom( next );
			}
			else
			{
				_target = null;
			}
			UpdateAnimation( now, next );
			_styleDirty = false;
			// Without its own target, the fresh values are read straight from the scratch; passing
			// null makes BuildComputed read Target, which is _target.
			return BuildComputed( in root, now, _target == null ? next : null ) | customChanged;
		}

		// Nothing to recascade, but transitions and animations still advance with the current
		// time.
		return BuildComputed( in root, now, null ) | customChanged;
	}

	public IReadOnlyDictionary<string, string> CustomProperties => _custom;

	// Merges the inherited custom properties with those of the matched rules and
	// the inline style, substituting var() references. Returns whether the set changed.
	private bool ComputeCustomProperties()
	{
		// When nothing here declares custom properties, the parent's dictionary is shared by
		// reference, and it counts as changed only if the reference differs.
		var inherited = Parent?._custom;
		var any = Style.CustomProperties != null;
		foreach ( var rule in _activeRules )
		{
			any |= rule.Block.Styles.CustomProperties != null;
		}
		if ( !any )
		{
			var changed = _custom != inherited;
			_custom = inherited;
			return changed;
		}

		// The merge order is parent, then rules by rank, then inline, so later sources overwrite
		// earlier ones.
		var merged = _customScratch ??= new Dictionary<string, string>( StringComparer.Ordinal );
		merged.Clear();
		if ( inherited != null )
		{
			foreach ( var kv in inherited )
			{
				merged[kv.Key] = kv.Value;
			}
		}
		foreach ( var rule in _activeRules )
		{
			MergeCustom( merged, rule.Block.Styles.CustomProperties );
		}
		MergeCustom( merged, Style.CustomProperties );

		// A property whose references can't be substituted - a cycle, say - is invalid.
		List<string> invalid = null;
		// Invalid entries are found before any substitution. They are then removed, so a reference
		// to one later substitutes to nothing.
		foreach ( var kv in merged )
		{
			if ( Styles.UsesVar( kv.Value ) && VarSubstitution.Substitute( kv.Value, merged, kv.Key ) == null )
			{
				( invalid ??= new List<string>() ).Add( kv.Key );
			}
		}
		if ( invalid != null )
		{
			foreach ( var key in invalid )
			{
				merged.Remove( key );
			}
		}
		// The keys are snapshotted because values are reassigned during the loop. A failed
		// substitution stores an empty string.
		foreach ( var key in merged.Keys.ToArray() )
		{
			if ( Styles.UsesVar( merged[key] ) )
			{
				merged[key] = VarSubstitution.Substitute( merged[key], merged, key ) ?? "";
			}
		}

		// An unchanged result keeps the old dictionary. This keeps the reference stable, which
		// AddDeclarations uses to decide whether its parsed var() declarations are still valid.
		if ( _custom != null && _custom != inherited && _custom.Count == merged.Count &&
			 merged.All( kv => _custom.TryGetValue( kv.Key, out var value ) && value == kv.Value ) )
		{
			return false;
		}
		// Copied, because merged is scratch that the next call clears.
		_custom = new Dictionary<string, string>( merged, StringComparer.Ordinal );
		return true;
	}

	/// <summary>
	/// Later entries overwrite earlier ones with the same name; a null source adds nothing.
	/// </summary>
	private static void MergeCustom( Dictionary<string, string> into, Dictionary<string, string> from )
	{
		if ( from == null )
		{
			return;
		}
		foreach ( var kv in from )
		{
			into[kv.Key] = kv.Value;
		}
	}

	// Cascades a declaration block in. Declarations holding var() are parsed once
	// per set of custom properties; one that fails to parse unsets its longhands.
	private void AddDeclarations( Styles s )
	{
		_cascaded.Add( s );
		var deferred = s.Deferred;
		if ( deferred == null || deferred.Count <= 0 )
		{
			return;
		}

		// Each deferred declaration caches its parse together with the _custom dictionary it was
		// parsed against; a different reference forces a reparse.
		_deferredCache ??= new Dictionary<Styles.DeferredDeclaration, (Dictionary<string, string> Custom, Styles Parsed)>();
		var values = _cascaded.Values;
		foreach ( var d in deferred )
		{
			if ( !_deferredCache.TryGetValue( d, out var entry ) || entry.Custom != _custom )
			{
				var text = VarSubstitution.Substitute( d.Value, _custom, null );
				Styles parsed = null;
				if ( text != null )
				{
					parsed = new Styles();
					// Text that substitutes but then fails to parse counts the same as a failed
					// substitution.
					if ( !parsed.Set( d.Property, text ) )
					{
						parsed = null;
					}
				}
				entry = (_custom, parsed);
				_deferredCache[d] = entry;
			}

			if ( entry.Parsed == null )
			{
				foreach ( var p in Styles.LonghandsOf( d.Property ) ?? Array.Empty<StyleProperty>() )
				{
					// A failed declaration unsets a longhand only where the block's own SetOrder
					// for it is below this declaration's Order. Resolve then treats Unset as
					// inherit for inherited properties and as not set otherwise.
					if ( s.SetOrder( p ) < d.Order )
					{
						values[(int)p] = new StyleValue { IsSet = true, Object = Styles.CssWideKeyword.Unset };
					}
				}
			}
			else
			{
				var parsedValues = entry.Parsed.Values;
				for ( var i = 0; i < parsedValues.Length; i++ )
				{
					// Likewise, a parsed value lands only where the block's own SetOrder for that
					// property is below the declaration's Order.
					if ( parsedValues[i].IsSet && s.SetOrder( (StyleProperty)i ) < d.Order )
					{
						values[i] = parsedValues[i];
					}
				}
			}
		}
	}

	// The highest ranked matched rule that sets a property.
	private StyleSelector WinningRule( StyleProperty p )
	{
		// The list is sorted ascending, so the last rule that sets the property has the highest
		// rank.
		for ( var i = _activeRules.Count - 1; i >= 0; i-- )
		{
			if ( _activeRules[i].Block.Styles.IsSet( p ) )
			{
				return _activeRules[i];
			}
		}
		return null;
	}

	// Turns the cascaded values into computed ones: keywords, inheritance, the
	// font size first, then every dependent unit against it.
	private void Resolve( Styles cascaded, Styles target, in StyleResolveContext root )
	{
		var parent = Parent?.ComputedStyle;
		var from = cascaded.Values;
		var to = target.Values;

		// The font size is resolved first, because em and similar units in every other property
		// depend on it. With no parent and no FontSize, the root font size is used.
		var parentFont = parent?.GetLength( StyleProperty.FontSize )?.Value ?? root.RootFontSize;
		ref var fontValue = ref from[(int)StyleProperty.FontSize];
		float fontSize;
		if ( !fontValue.IsSet )
		{
			fontSize = parentFont;
		}
		else if ( fontValue.Object is Styles.CssWideKeyword fontKeyword )
		{
			// initial gives the root font size; inherit and unset give the parent's. With a parent
			// at 16, 1.5em resolves to 24.
			fontSize = fontKeyword == Styles.CssWideKeyword.Initial ? root.RootFontSize : parentFont;
		}
		else
		{
			fontSize = ResolveFontSize( fontValue.Length, parentFont, in root );
		}

		var ctx = new StyleResolveContext( root.Scale, fontSize, root.RootFontSize, root.ViewportWidth, root.ViewportHeight );
		_resolveContext = ctx;

		for ( var i = 0; i < to.Length; i++ )
		{
			var p = (StyleProperty)i;
			var info = StylePropertyInfo.Get( p );
			if ( p == StyleProperty.FontSize )
			{
				// The font size is stored already in pixels, so children read it directly as their
				// parent font.
				to[i] = new StyleValue { IsSet = true, Number = fontSize, Unit = LengthUnit.Pixels };
				continue;
			}
			// inherit, or unset on an inherited property, copies the parent value; any other
			// keyword leaves the property unset.
			if ( from[i].IsSet && from[i].Object is Styles.CssWideKeyword keyword )
			{
				var inherit = keyword == Styles.CssWideKeyword.Inherit ||
							  (keyword == Styles.CssWideKeyword.Unset && info.Inherited);
				to[i] = inherit && parent != null ? parent.Values[i] : default;
				continue;
			}
			if ( from[i].IsSet )
			{
				to[i] = ResolveValue( p, info, in from[i], in ctx );
			}
			else if ( info.Inherited && parent != null )
			{
				// An inherited property that no rule sets takes the parent's computed value.
				to[i] = parent.Values[i];
			}
			else
			{
				to[i] = default;
			}
		}

		// currentColor is this panel's own computed color.
		var color = to[(int)StyleProperty.FontColor].IsSet ? to[(int)StyleProperty.FontColor].Color : UiColor.White;
		for ( var i = 0; i < to.Length; i++ )
		{
			if ( to[i].IsSet && to[i].Object == Styles.CurrentColor )
			{
				to[i] = new StyleValue { IsSet = true, Color = color };
			}
		}
		target.Touch();
	}

	public KeyFrames FindKeyFrames( string name )
	{
		// Searches from this panel up to the root; the first sheet on the nearest panel that
		// defines the name wins.
		for ( var p = this; p != null; p = p.Parent )
		{
			if ( p._styleSheets == null )
			{
				continue;
			}
			foreach ( var sheet in p._styleSheets )
			{
				if ( sheet.KeyFrames.TryGetValue( name, out var frames ) )
				{
					return frames;
				}
			}
		}
		return null;
	}

	// Plays every animation from the start again.
	public void RestartAnimation()
	{
		if ( _animations == null )
		{
			return;
		}
		// Uses the root's time, or 0 for a detached panel.
		var now = FindRootPanel()?.Time ?? 0d;
		foreach ( var a in _animations )
		{
			a.Start = now;
			a.PausedAt = -1;
			a.Applies = a.Running = a.Frames != null;
		}
		// Marks the style dirty so the next ComputeStyle rebuilds with the reset states.
		_styleDirty = true;
	}

	// Writes the target, then running transitions, then animations into the
	// computed style. Returns whether an inherited property changed.
	private bool BuildComputed( in StyleResolveContext root, double now, Styles source )
	{
		var computed = ComputedStyle.Values;
		var from = (source ?? Target).Values;
		var inheritedChanged = false;
		var anyChanged = false;
		var layoutChanged = false;
		// t_changeKind starts at paint-only and ApplyValue widens it. Later writes override
		// earlier ones, so the order is target, then transitions, then animations.
		t_changeKind = ChangePaint;

		for ( var i = 0; i < computed.Length; i++ )
		{
			var v = from[i];
			ApplyValue( computed, i, in v, ref anyChanged, ref inheritedChanged, ref layoutChanged );
		}

		if ( _transitions != null )
		{
			// Walks backwards so RemoveAt does not skip entries.
			for ( var i = _transitions.Count - 1; i >= 0; i-- )
			{
				var t = _transitions[i];
				var elapsed = now - t.Start;
				// A finished transition is dropped; its property already holds the target value
				// from the first pass.
				if ( elapsed >= t.Duration )
				{
					_transitions.RemoveAt( i );
					continue;
				}
				// Progress is held at 0 during the delay. With Start 10.0, Duration 0.3 and now
				// 10.15, the value passed to the easing is 0.5.
				var progress = elapsed <= 0 ? 0f : t.Easing.Evaluate( (float)(elapsed / t.Duration) );
				var v = StyleInterpolation.Lerp( t.Property, in t.From, in t.To, progress );
				ApplyValue( computed, (int)t.Property, in v, ref anyChanged, ref inheritedChanged, ref layoutChanged );
			}
		}

		if ( _animations != null )
		{
			for ( var i = 0; i < _animations.Count; i++ )
			{
				var a = _animations[i];
				if ( a.Applies && a.Frames != null )
				{
					ApplyAnimation( a, now, in root, computed, ref anyChanged, ref inheritedChanged, ref layoutChanged );
				}
			}
		}

		// Only real changes mark paint dirty and the parent's paint order, which z-index may
		// affect. _changeKind is visible to OnComputedStyleChanged only during this call.
		if ( anyChanged )
		{
			ComputedStyle.Touch();
			_paintDirty = true;
			if ( Parent != null )
			{
				Parent._paintOrderDirty = true;
			}
			_changeKind = t_changeKind;
			OnComputedStyleChanged( layoutChanged );
			_changeKind = ChangeOther;
		}
		_styleComputedOnce = true;
		return inheritedChanged;
	}

	private static void ApplyValue( Span<StyleValue> dst, int i, in StyleValue v, ref bool anyChanged, ref bool inheritedChanged, ref bool layoutChanged )
	{
		// Equal values change nothing and widen no flags.
		if ( dst[i].Equals( v ) )
		{
			return;
		}
		dst[i] = v;
		anyChanged = true;
		// The per-property table widens the change kind. Paint-only changes spare layout in
		// OnComputedStyleChanged.
		t_changeKind = Math.Max( t_changeKind, s_changeKinds[i] );
		var info = StylePropertyInfo.Get( (StyleProperty)i );
		if ( info.Inherited )
		{
			inheritedChanged = true;
		}
		if ( info.AffectsLayout )
		{
			layoutChanged = true;
		}
	}

	// Applies one keyframe animation at the given time: timing, delay, iteration,
	// direction, fill and pause from the target style.
	private void ApplyAnimation( AnimationState a, double now, in StyleResolveContext root, Span<StyleValue> dst, ref bool anyChanged, ref bool inheritedChanged, ref bool layoutChanged )
	{
		var target = Target;
		var index = a.Index;
		// Every list is read at the animation's Index and converted from milliseconds to seconds.
		// Missing values default to 0 s, 1 iteration, normal direction, no fill, running, and
		// ease.
		var duration = (target.GetObject<StyleList>( StyleProperty.AnimationDuration )?.Number( index, 0f ) ?? 0f) / 1000f;
		var delay = (target.GetObject<StyleList>( StyleProperty.AnimationDelay )?.Number( index, 0f ) ?? 0f) / 1000f;
		var iterations = target.GetObject<StyleList>( StyleProperty.AnimationIterationCount )?.Number( index, 1f ) ?? 1f;
		var direction = (AnimationDirection)(int)(target.GetObject<StyleList>( StyleProperty.AnimationDirection )?.Number( index, 0f ) ?? 0f);
		var fill = (AnimationFillMode)(int)(target.GetObject<StyleList>( StyleProperty.AnimationFillMode )?.Number( index, 0f ) ?? 0f);
		var paused = (target.GetObject<StyleList>( StyleProperty.AnimationPlayState )?.Number( index, 0f ) ?? 0f) > 0f;
		var easing = Easing.Get( target.GetObject<StyleList>( StyleProperty.AnimationTimingFunction )?.String( index, "ease" ) );
		a.Infinite = float.IsPositiveInfinity( iterations );

		// A paused animation holds its time; resuming shifts the start by the pause.
		if ( paused )
		{
			// The first paused frame records the time, and later frames evaluate at that frozen
			// time.
			if ( a.PausedAt < 0 )
			{
				a.PausedAt = now;
			}
			now = a.PausedAt;
		}
		else if ( a.PausedAt >= 0 )
		{
			// Resuming shifts the start by the time spent paused: paused at 5.0 and resumed at 7.0
			// adds 2 s to Start.
			a.Start += now - a.PausedAt;
			a.PausedAt = -1;
		}
		a.Running = !paused;

		// A zero duration never applies, and the animation stops counting as running.
		if ( duration <= 0 )
		{
			a.Applies = a.Running = false;
			return;
		}

		var elapsed = now - a.Start - delay;
		var finished = false;
		float progress;
		if ( elapsed < 0 )
		{
			// During the delay, only backwards or both fill shows the start frame; otherwise
			// nothing is written.
			if ( fill != AnimationFillMode.Backwards && fill != AnimationFillMode.Both )
			{
				return;
			}
			progress = 0f;
		}
		else
		{
			var cycles = elapsed / duration;
			// Duration 2 s, 3 iterations and elapsed 7 give 3.5 cycles, so the animation is
			// finished. Without forwards or both fill it stops applying; with it, cycles is
			// clamped to 3.
			if ( !a.Infinite && cycles >= iterations )
			{
				finished = true;
				a.Running = false;
				if ( fill != AnimationFillMode.Forwards && fill != AnimationFillMode.Both )
				{
					a.Applies = false;
					return;
				}
				cycles = iterations;
			}
			var iteration = (int)Math.Floor( cycles );
			progress = (float)(cycles - iteration);
			// A finished animation rests on the last iteration's end, not the next one's start.
			if ( finished && progress == 0f && cycles > 0 )
			{
				// Continuing that example, 3 cycles would give iteration 3 at progress 0. It
				// becomes iteration 2 at progress 1, the end of the last run.
				progress = 1f;
				iteration--;
			}
			// Alternate reverses odd iterations and alternate-reverse reverses even ones; the
			// reversal is decided after the finish adjustment above.
			var reverse = direction switch
			{
				AnimationDirection.Reverse => true,
				AnimationDirection.Alternate => iteration % 2 == 1,
				AnimationDirection.AlternateReverse => iteration % 2 == 0,
				_ => false,
			};
			if ( reverse )
			{
				progress = 1f - progress;
			}
		}

		// Finds the keyframes on either side of progress and the eased fraction between them. When
		// no segment is found, nothing is written.
		if ( !a.Frames.FindSegment( progress, easing, out var fromFrame, out var toFrame, out var t ) )
		{
			return;
		}

		// Keyframe lengths resolve against the target's font size, and against the root's when the
		// target has none.
		var ctx = new StyleResolveContext( root.Scale, target.GetLength( StyleProperty.FontSize )?.Value ?? root.RootFontSize,
			root.RootFontSize, root.ViewportWidth, root.ViewportHeight );
		_animationFrom ??= new Styles();
		_animationTo ??= new Styles();
		ResolveInto( fromFrame.Styles, _animationFrom, in ctx );
		ResolveInto( toFrame.Styles, _animationTo, in ctx );
		var fromValues = _animationFrom.Values;
		var toValues = _animationTo.Values;
		for ( var i = 0; i < fromValues.Length; i++ )
		{
			// Any property set in either frame is interpolated.
			if ( !fromValues[i].IsSet && !toValues[i].IsSet )
			{
				continue;
			}
			var v = StyleInterpolation.Lerp( (StyleProperty)i, in fromValues[i], in toValues[i], t );
			ApplyValue( dst, i, in v, ref anyChanged, ref inheritedChanged, ref layoutChanged );
		}
	}

	private static void ResolveInto( Styles src, Styles dst, in StyleResolveContext ctx )
	{
		var from = src.Values;
		var to = dst.Values;
		for ( var i = 0; i < from.Length; i++ )
		{
			// Unset properties are cleared, so values from the previous call do not linger in the
			// reused scratch.
			to[i] = from[i].IsSet
				? ResolveValue( (StyleProperty)i, StylePropertyInfo.Get( (StyleProperty)i ), in from[i], in ctx )
				: default;
		}
	}

	// Pushes the new computed style to where it matters: paint-only changes stop
	// here, overflow changes forget the cached overflow, the rest restyle the layout.
	protected virtual void OnComputedStyleChanged( bool layoutChanged )
	{
		// Paint-only and overflow-only changes stop before layout; an overflow change also forgets
		// the cached overflow.
		if ( _changeKind != ChangeOther )
		{
			if ( _changeKind == ChangeOverflow )
			{
				InvalidateOverflow();
			}
			return;
		}

		InvalidateOverflow();
		// This panel is placed by its parent's grid areas.
		Layout.ApplyStyle( ComputedStyle, _resolveContext, GridStyle.AreasOf( Parent?.ComputedStyle ) );

		// Children place themselves by this panel's grid areas.
		var areas = ComputedStyle.GetString( StyleProperty.GridTemplateAreas );
		// A reference comparison: a new areas string makes every child reapply its style against
		// this panel's areas.
		if ( !ReferenceEquals( areas, _appliedAreas ) )
		{
			_appliedAreas = areas;
			var childAreas = GridStyle.AreasOf( ComputedStyle );
			if ( _children != null )
			{
				foreach ( var c in _children )
				{
					c.Layout.ApplyStyle( c.ComputedStyle, c._resolveContext, childAreas );
				}
			}
		}

		// A changed CSS order makes the parent reorder its layout children.
		var order = (int)ComputedStyle.GetNumber( StyleProperty.Order, 0 );
		if ( order != _layoutOrder )
		{
			_layoutOrder = order;
			Parent?.SyncLayoutOrder();
		}

		// Scrollable panels register with the root so their scrollbars can be updated.
		if ( OverflowX == OverflowMode.Scroll || OverflowY == OverflowMode.Scroll || _scrollbarX != null || _scrollbarY != null )
		{
			FindRootPanel()?.ScrollContainers.Add( this );
		}
	}

	// Orders the layout node's children by their CSS order, ties in tree order.
	internal void SyncLayoutOrder()
	{
		if ( _children == null )
		{
			return;
		}
		var any = false;
		foreach ( var c in _children )
		{
			any |= c._layoutOrder != 0;
		}
		// Nothing to do when no child has an order and the layout was not ordered before. After
		// the last nonzero order is cleared, one more pass restores tree order.
		if ( !any && !_orderedLayout )
		{
			return;
		}
		_orderedLayout = any;

		// OrderBy is stable, so ties keep tree order.
		var ordered = _children.OrderBy( c => c._layoutOrder ).ToArray();
		for ( var i = 0; i < ordered.Length; i++ )
		{
			// Only mismatched positions are reinserted, so a layout already in order is left
			// alone.
			if ( Layout.Node.ChildCount <= i || Layout.Node.GetChild( i ) != ordered[i].Layout.Node )
			{
				Layout.InsertChild( ordered[i].Layout, i );
			}
		}
	}

	internal bool StyleComputedOnce => _styleComputedOnce;

	/// <summary>
	/// Out-of-date style or a live transition or animation means another ComputeStyle is needed.
	/// </summary>
	internal bool NeedsStyleUpdate => StyleOutOfDate || IsAnimatingStyle;

	internal bool StyleOutOfDate => _styleDirty || _rulesDirty || _candidatesDirty;

	private sealed class AnimationState
	{
		public KeyFrames Frames;
		public double Start;
		/// <summary>
		/// The position in the animation-name list, used to read the parallel animation lists.
		/// </summary>
		public int Index;
		/// <summary>
		/// Whether this animation writes into the computed style at all.
		/// </summary>
		public bool Applies;
		/// <summary>
		/// Whether the animation is advancing; it is false while paused and once finished.
		/// </summary>
		public bool Running;
		public bool Infinite;
		/// <summary>
		/// Set during UpdateAnimation's matching pass; states left unseen are removed.
		/// </summary>
		public bool Seen;
		public string Name = "";
		/// <summary>
		/// The time the animation was paused at, or -1 while it is not paused.
		/// </summary>
		public double PausedAt = -1;
	}

	private struct RuleCandidate
	{
		public StyleBlock Block;
		/// <summary>
		/// Tree depth times 1024 plus the sheet index, as GatherCandidates computes it.
		/// </summary>
		public int SheetRank;
		public StyleSelector Match;
	}

	private struct RunningTransition
	{
		public StyleProperty Property;
		public StyleValue From;
		public StyleValue To;
		/// <summary>
		/// In seconds of panel time, with the delay already added.
		/// </summary>
		public double Start;
		public double Duration;
		public Easing Easing;
	}
}
