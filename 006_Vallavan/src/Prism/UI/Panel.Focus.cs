namespace Prism.UI;

public partial class Panel
{
	// The first child index whose sibling-dependent selectors need restyling.
	internal int SiblingRestyleFrom = int.MaxValue;
}
