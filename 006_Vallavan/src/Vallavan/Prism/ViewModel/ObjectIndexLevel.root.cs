using System.Diagnostics;

namespace Vallavan.Prism.ViewModel
{
    // The level of the root of the object index's grouping preview: it stands above every level
    // and holds all the objects.
    public sealed partial class ObjectIndexLevel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ObjectIndexLevel _unique_Root = new ObjectIndexLevel(5);

        public static ObjectIndexLevel Root => _unique_Root;

        public bool IsRoot => Tag == 5;
    }
}
