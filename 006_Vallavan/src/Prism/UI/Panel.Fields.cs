using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace Prism.UI;

public partial class Panel
{
	// What a change to each style property touches, indexed by StyleProperty.
	private static readonly byte[] s_changeKinds = BuildChangeKinds();

	// What a style change touches, from narrowest to widest.
	private const int ChangePaint = 0;
	private const int ChangeOverflow = 1;
	private const int ChangeOther = 2;

	private PseudoClass _pseudoClass;

	public PanelBox Box;

	private bool _paintDirty = true;
	private bool _paintOrderDirty = true;
	// Whether this panel's paint can be cached; -1 until looked up.
	private sbyte _paintCacheable = -1;

	private float _paintOpacity = 1f;
	private readonly List<StyleSelector> _activeRules = new();
	private bool _styleDirty = true;
	private int _paintedStyleVersion = -1;
	private float _paintedOpacity = -1f;
	private bool _rulesDirty = true;
	private bool _candidatesDirty = true;

	private bool _effectivePointerEvents;

	private List<Panel> _children;
	private string _elementName;
	private string _id;
	private int _auxLeading;
	private int _auxTrailing;

	private Dictionary<string, string> _attributes;

	// Named handlers, lowercased ('onclick').
	private List<(string Name, Action<PanelEvent> Handler)> _listeners;

	private Vector2 _scrollOffset;
	private bool _scrolled;
	private bool _finalizePending;

	// Where a smooth scroll is heading. The offset follows it instead of jumping.
	private Vector2? _scrollTarget;
	private bool _stepping;    // The stepper setting the offset, which keeps the glide.
	private bool _smoothFresh; // A new glide: its first frame is capped, not paid in full.
	/// <summary>
	/// After 50ms at rate 20, e^-1 of the distance, about 37%, remains.
	/// </summary>
	private const float SmoothScrollRate = 20f;    // Per second - decays 63% every 50 ms.

	private bool _pinnedToBottom;

	// One per panel, created the first time its scroll overflow allows scrolling
	// on that axis.
	private ScrollBar _scrollbarX, _scrollbarY;

	private List<Panel> _paintOrder;

	// How far the painted subtree reaches past this panel's box, and whether that
	// is known from the last paint.
	private Vector4 _overflow;
	private UiRect _subtreeRect;
	private bool _overflowKnown;
	private UiRect _paintBounds;

	// The placement relative to the parent this panel was last finalized with.
	private Vector4 _layoutRelative = new Vector4( float.NaN );

	// What the cached paint was recorded with.
	private UiPaintCache _paintCache;
	private Matrix3x2 _paintedTransform;
	private Vector4 _paintedClip;
	private Vector4 _paintedClipRadii;
	private float _paintedScale;
	private ITextEngine _paintedText;
	private IUiTextureProvider _paintedTextures;
	private bool _paintedInLayer;

	private List<StyleSheet> _styleSheets;

	// Scratch styles for the cascade, shared per thread.
	[ThreadStatic]
	private static Styles t_cascaded;
	[ThreadStatic]
	private static Styles t_nextTarget;

	private Styles _cascaded;
	private Styles _nextTarget;
	private Styles _target;
	private List<StyleBlock> _candidates;
	private bool _subtreeRulesDirty;
	private bool _styleComputedOnce;
	private List<RunningTransition> _transitions;
	private List<RuleCandidate> _ruleCandidates;
	private List<RuleCandidate> _gathered;
	private bool _hasPseudoElements;
	internal string PendingSound;
	private Dictionary<string, string> _custom;
	private Dictionary<string, string> _customScratch;
	private Dictionary<Styles.DeferredDeclaration, (Dictionary<string, string> Custom, Styles Parsed)> _deferredCache;
	private List<AnimationState> _animations;
	private string _appliedAreas;

	// The widest kind of change during one BuildComputed, and what the change
	// being handled touches.
	[ThreadStatic]
	private static int t_changeKind;
	/// <summary>
	/// Outside BuildComputed every change counts as the widest kind.
	/// </summary>
	private int _changeKind = ChangeOther;

	// The CSS order this panel was last laid out with, and whether any child of
	// this one has a nonzero order.
	private int _layoutOrder;
	private bool _orderedLayout;
}
