/*
 * Builds F# function objects that test a HistoryLink's id against a captured Guid, and turns a
 * semantic Link's union tag into a readable kind name. The predicates fit anywhere an F# function
 * from HistoryLink to bool is expected.
 */
using System;
using Microsoft.FSharp.Core;
using Vallavan.Semantics;

#nullable enable
namespace Vallavan.Prism.Predicates
{
    internal static class HistoryLinkPredicates
    {
        internal sealed class HasId : FSharpFunc<Vallavan.Prism.HistoryLink, bool>
        {
            /// <summary>
            /// Set at construction; Invoke compares each link's id to it with Guid equality.
            /// </summary>
            public Guid id;

            [System.Diagnostics.DebuggerNonUserCode]
            internal HasId(Guid id)
            {
                this.id = id;
            }

            public override bool Invoke(Vallavan.Prism.HistoryLink x)
                => x.id.Equals(id);
        }

        internal sealed class HasSameId : FSharpFunc<Vallavan.Prism.HistoryLink, bool>
        {
            public Guid id;

            [System.Diagnostics.DebuggerNonUserCode]
            internal HasSameId(Guid id)
            {
                this.id = id;
            }

            /// <summary>
            /// Same test as HasId: true exactly when the link's id equals the captured Guid.
            /// </summary>
            public override bool Invoke(Vallavan.Prism.HistoryLink x)
                => x.id.Equals(id);
        }
    }
}

namespace Vallavan.Prism
{
    [AutoOpen]
    public static class Linkxtensions
    {
        /// <summary>
        /// Tag 19 unwraps an external reference and names its Local link instead, so one wrapping a
        /// tag 5 link reads "Procedure"; tags outside 0 to 23 fall back to "Field".
        /// </summary>
        public static string KindName(Vallavan.Semantics.Link a) => a.Tag switch
        {
            0 => "Void",
            1 => "Field",
            2 => "Trigger",
            3 => "Variable",
            4 => "Event",
            5 => "Procedure",
            6 => "Return parameter",
            7 => "Annotation",
            8 => "Key",
            9 => "Parameter",
            10 => "Property",
            11 => "Table relation",
            12 => "Table relation field",
            13 => "Dataport field",
            14 => "Page control",
            15 => "Action",
            16 => "System function",
            17 => "System function name space",
            18 => "Object",
            19 => KindName(((Vallavan.Semantics.Link.ExternalReferenceLink)(object)a).Item.Local),
            20 => "Code line",
            21 => "Data element",
            22 => "Menu node",
            23 => "Documentation trigger",
            _ => "Field"
        };
    }
}
#nullable restore
