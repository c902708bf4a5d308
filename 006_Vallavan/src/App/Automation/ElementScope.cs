using System;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism;

/// <summary>
/// What an automation target is looked up in: the element named by an automation id or name
/// (Within), or the row at an offset from the selected row of the list so named (Row).
/// </summary>
[Serializable]
public abstract class ElementScope
{
    public static ElementScope NewRow(string list, int offset) => new Row(list, offset);

    public static ElementScope NewWithin(string id) => new Within(id);

    [Serializable]
    public sealed class Row : ElementScope
    {
        internal readonly string list;
        internal readonly int offset;

        internal Row(string list, int offset)
        {
            this.list = list;
            this.offset = offset;
        }
    }

    [Serializable]
    public sealed class Within : ElementScope
    {
        internal readonly string id;

        internal Within(string id) => this.id = id;
    }
}
