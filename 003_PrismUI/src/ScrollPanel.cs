namespace Prism.UI;

/// <summary>
/// A panel whose content scrolls vertically - <c>&lt;scrollpanel&gt;</c>; the default stylesheet
/// gives it <c>overflow-y: scroll</c>, which a stylesheet may change.
/// </summary>
public class ScrollPanel : Panel
{
}
