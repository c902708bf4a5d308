/*
 * Holds built-in default rules as CSS text and parses them on the first read of Instance. Before
 * caching, it lowers the load order of every parsed node by 50000, so the sheet sorts ahead of
 * author sheets and later author rules can override it. Each later read returns the same cached
 * sheet.
 */
namespace Prism.UI;

/// <summary>
/// UA stylesheet applied before author CSS; the author can override any rule.
/// </summary>
public static class DefaultStyleSheet
{
    private const string Css = """
        textentry, input {
            pointer-events: all;
            cursor: text;
            white-space: nowrap;
            overflow: hidden;
        }
        button {
            pointer-events: all;
            cursor: pointer;
        }
        scrollpanel {
            overflow-y: scroll;
            pointer-events: all;
        }
        virtuallist {
            flex-direction: column;
            overflow-y: scroll;
            pointer-events: all;
        }
        slider {
            pointer-events: all;
        }
        scrollbar {
            position: absolute;
            pointer-events: all;
            opacity: 0.5;
            transition: opacity 0.15s ease-out;
            cursor: default;
        }
        scrollbar:hover, scrollbar.dragging {
            opacity: 1;
        }
        scrollbar > .thumb {
            position: absolute;
            background-color: #ffffff80;
            border-radius: 100px;
            opacity: 0.7;
            transition: opacity 0.15s ease-out;
        }
        scrollbar > .thumb:hover, scrollbar.dragging > .thumb {
            opacity: 1;
        }
        """;

    /// <summary>
    /// Stays null until the first read of Instance, which fills it once.
    /// </summary>
    private static StyleSheet? s_sheet;

    /// <summary>The parsed UA sheet, ordered below author CSS.</summary>
    public static StyleSheet Instance
    {
        get
        {
            if (s_sheet is not null) return s_sheet;
            var sheet = StyleSheet.Parse(Css, "default.scss", null, false);

            // Keep UA rules below every author rule.
            foreach (var b in sheet.Nodes)
                b.LoadOrder -= 50000;

            // The sheet is cached only after the shift, so each caller sees the lowered load order
            // and the shift runs once per cached sheet.
            s_sheet = sheet;
            return sheet;
        }
    }
}
