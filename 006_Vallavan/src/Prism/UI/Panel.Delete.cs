/*
 * Holds the state MatchRules checks before gathering candidates again.
 */
namespace Prism.UI;

public partial class Panel
{
	private bool _broadphaseDirty = true;
	private float _gatheredMediaW = -1, _gatheredMediaH = -1;
}
