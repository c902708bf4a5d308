/*
 * Turns a semantic Link into the display name of its kind, chosen by the link's Tag value from a
 * fixed table of names. External reference links wrap a local link and are named after that inner
 * link. The caller therefore sees the kind of the thing linked to, not a separate external kind.
 */
using Vallavan.Semantics;

namespace Vallavan.Prism
{
    public static class SyntaxTypeLinkExtensions
    {
        public static string SyntaxType(Link link)
        {
            // Tag picks the name: for example, Tag 15 gives "Parameter" and Tag 10 gives
            // "Procedure". The numbers here must stay in step with Link's Tag values, or the names
            // shown will be shifted.
            switch (link.Tag)
            {
                case 0: return "Void";
                case 1: return "Field";
                case 2: return "System Field";
                case 3: return "Field Modification";
                case 4: return "Field Group";
                case 5: return "Field Group Modification";
                case 6: return "Trigger";
                case 7: return "Database Trigger Event";
                case 8: return "Page Trigger Event";
                case 9: return "Variable";
                case 10: return "Procedure";
                case 11: return "Event";
                case 12: return "Return Variable";
                case 13: return "Annotation";
                case 14: return "Key";
                case 15: return "Parameter";
                case 16: return "Enum Value";
                case 17: return "Option Value";
                case 18: return "DotNet Assembly";
                case 19: return "DotNet Type";
                case 20: return "Property";
                case 21: return "Table Relation";
                case 22: return "Condition";
                case 23: return "Control";
                case 24: return "Control Area";
                case 25: return "Control Change";
                case 26: return "Action";
                case 27: return "Action Area";
                case 28: return "Action Change";
                case 29: return "Page View";
                case 30: return "Page View Change";
                case 31: return "Analysis View";
                case 32: return "Analysis View Change";
                case 33: return "Request Page";
                case 34: return "Data Item";
                case 35: return "Layout";
                case 36: return "Label";
                case 37: return "Add Columns";
                case 38: return "Column";
                case 39: return "Add Data Items";
                case 40: return "Modify Data Set";
                case 41: return "Data Item";
                case 42: return "Query Column";
                case 43: return "Query Filter";
                case 44: return "Table Element";
                case 45: return "Text Attribute";
                case 46: return "Text Element";
                case 47: return "Field Attribute";
                case 48: return "Field Element";
                case 49: return "System-defined Variable";
                case 50: return "Built-in Function";
                case 51: return "Data Type";
                case 52: return "Code Line";
                case 53: return "Object";
                // Tag 54 is handled as an external reference. The link is cast to
                // ExternalReferenceLink, and the name comes from a recursive call on its Local
                // link, so a chain of external links is followed until a local kind is reached.
                case 54:
                    var external = (Link.ExternalReferenceLink)link;
                    LinkInfo info = external.Item;
                    return SyntaxType(info.Local);
                // Any other Tag value falls back to "Field" instead of throwing.
                default: return "Field";
            }
        }
    }
}
