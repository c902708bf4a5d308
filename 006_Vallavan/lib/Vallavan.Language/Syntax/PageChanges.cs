using System;
using Microsoft.FSharp.Collections;

namespace Vallavan.Syntax
{
    // The page changes and group control read as their callers read them: an add or move change
    // as one tuple (where, anchor, what), a group control's kind by name.

    public abstract partial class ConcreteControlChange
    {
        public sealed partial class Add
        {
            public Tuple<Positioning, Identifier, PageControl> Item => Tuple.Create(_item1, _item2, _item3);
        }
        public sealed partial class Move
        {
            public Tuple<Positioning, Identifier, FSharpList<Identifier>> Item => Tuple.Create(_item1, _item2, _item3);
        }
    }

    public abstract partial class ConcreteActionChange
    {
        public sealed partial class Add
        {
            public Tuple<Positioning, Identifier, PageAction> Item => Tuple.Create(_item1, _item2, _item3);
        }
        public sealed partial class Move
        {
            public Tuple<Positioning, Identifier, FSharpList<Identifier>> Item => Tuple.Create(_item1, _item2, _item3);
        }
    }

    public abstract partial class ConcretePageControl
    {
        public sealed partial class PageGroupControl
        {
            public PageGroupKind Kind => _item1;
        }
    }
}
