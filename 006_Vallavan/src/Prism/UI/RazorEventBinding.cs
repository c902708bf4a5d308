/*
 * Base for event bindings: it stores the event name in lower case, and Matches compares incoming
 * names against it, also accepting some alias names; subclasses implement Invoke.
 */
using System.Runtime.CompilerServices;

namespace Prism.UI;

internal abstract class RazorEventBinding
{
    protected RazorEventBinding(string eventName)
    {
        EventName = eventName.ToLowerInvariant();
    }

    public string EventName { get; }

    public bool Matches(string name)
    {
        if (EventName == name)
        {
            return true;
        }

        // Aliases work one way only: an oncontextmenu binding matches onrightclick, but an
        // onrightclick binding does not match oncontextmenu.
        return
           (EventName is "onwheel" or "onmousewheel" && name == "onmousewheel") ||
           (EventName == "oncontextmenu" && name == "onrightclick") ||
           (EventName == "onfocusin" && name == "onfocus") ||
           (EventName == "onfocusout" && name == "onblur") ||
           (EventName == "onmouseenter" && name == "onmouseover") ||
           (EventName == "onmouseleave" && name == "onmouseout");
    }

    public abstract void Invoke(PanelEvent e);
}
