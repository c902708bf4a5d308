/*
 * Turns a Link into a short readable label for its kind. KindDisplayName switches on the union tag
 * and returns a fixed string for each case. For an external reference link it returns the label of
 * the link that one points to instead. The AutoOpen attribute makes the function available to F#
 * code that opens the enclosing Vallavan.Prism namespace without naming the module.
 */
using System.Runtime.CompilerServices;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;

namespace Vallavan.Prism;

[Microsoft.FSharp.Core.AutoOpen]
[Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
public static class LinkExtensions
{
    /// <summary>
    /// Resolves the label in a loop rather than by recursion: tag 50 replaces a with its Item.Local
    /// and tries again. Tag 1 and any tag outside 0 to 50 leave the switch and get "Field". A null
    /// a throws when Tag is read.
    /// </summary>
    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 0 })]
    public static string KindDisplayName(Link a)
    {
        while (true)
        {
            switch (a.Tag)
            {
                case 0:
                    return "Void";
                // Tag 1 has no return of its own; it breaks out of the switch and shares the final
                // "Field" result.
                case 1:
                    break;
                case 2:
                    return "Field Modification";
                case 3:
                    return "Field Group";
                case 4:
                    return "Field Group Modification";
                case 5:
                    return "Trigger";
                case 6:
                    return "Database Trigger Event";
                case 7:
                    return "Page Trigger Event";
                case 8:
                    return "Variable";
                case 9:
                    return "Procedure";
                case 10:
                    return "Event";
                case 11:
                    return "Return Variable";
                case 12:
                    return "Annotation";
                case 13:
                    return "Key";
                case 14:
                    return "Parameter";
                case 15:
                    return "Enum Value";
                case 16:
                    return "DotNet Assembly";
                case 17:
                    return "DotNet Type";
                case 18:
                    return "Property";
                case 19:
                    return "Table Relation";
                case 20:
                    return "Condition";
                case 21:
                    return "Control";
                case 22:
                    return "Control Area";
                case 23:
                    return "Control Change";
                case 24:
                    return "Action";
                case 25:
                    return "Action Area";
                case 26:
                    return "Action Change";
                case 27:
                    return "Page View";
                case 28:
                    return "Page View Change";
                case 29:
                    return "Request Page";
                // Tag 37 returns this same "Data Item" text, so the label alone cannot tell those
                // two kinds apart.
                case 30:
                    return "Data Item";
                case 31:
                    return "Layout";
                case 32:
                    return "Label";
                case 33:
                    return "Add Columns";
                case 34:
                    return "Column";
                case 35:
                    return "Add Data Items";
                case 36:
                    return "Modify Data Set";
                case 37:
                    return "Data Item";
                case 38:
                    return "Query Column";
                case 39:
                    return "Query Filter";
                case 40:
                    return "Table Element";
                case 41:
                    return "Text Attribute";
                case 42:
                    return "Text Element";
                case 43:
                    return "Field Attribute";
                case 44:
                    return "Field Element";
                case 45:
                    return "System-defined Variable";
                case 46:
                    return "Built-in Function";
                case 47:
                    return "Data Type";
                case 48:
                    return "Code Line";
                case 49:
                    return "Object";
                // Example: an external reference link whose Item.Local is a tag-9 link yields
                // "Procedure". The loop stops only when Local is not itself a tag-50 link.
                case 50:
                    {
                        // The cast assumes tag 50 always belongs to the ExternalReferenceLink
                        // case. Its Item supplies the LinkInfo whose Local link takes the place of
                        // a.
                        Link.ExternalReferenceLink externalReferenceLink = (Link.ExternalReferenceLink)(object)a;
                        LinkInfo item = externalReferenceLink.Item;
                        a = item.Local;
                        continue;
                    }
            }

            // Reached only from case 1 or from a tag with no case, because every other case either
            // returns or continues the loop.
            break;
        }

        return "Field";
    }
}
