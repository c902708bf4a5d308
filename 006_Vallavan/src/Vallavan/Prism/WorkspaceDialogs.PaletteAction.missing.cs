using System;
using System.Linq;
using System.Windows.Controls;
using Microsoft.FSharp.Collections;

namespace Vallavan.Prism
{
    public static partial class WorkspaceDialogs
    {
        /// <summary>The runnable commands of a menu's items, each with its path joined by the separator and its shortcut.</summary>
        internal static FSharpList<Tuple<string, string, MenuItem>> commandsOf(string separator, ItemCollection items) =>
            ListModule.OfSeq(items.OfType<MenuItem>().SelectMany(item => itemCommands(separator, FSharpList<string>.Empty, item)));
    }
}
