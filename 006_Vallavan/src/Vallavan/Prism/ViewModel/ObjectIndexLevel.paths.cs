using System.Diagnostics;

namespace Vallavan.Prism.ViewModel
{
    // The object index's path levels: objects grouped by their namespace (its segments, "A.B.C")
    // or by the folder of their source file (its segments below the module's root).
    public sealed partial class ObjectIndexLevel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ObjectIndexLevel _unique_PathSegment = new ObjectIndexLevel(3);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ObjectIndexLevel _unique_Folder = new ObjectIndexLevel(4);

        /// <summary>Groups objects by the segments of their namespace.</summary>
        public static ObjectIndexLevel PathSegment => _unique_PathSegment;

        public bool IsPathSegment => Tag == 3;

        /// <summary>Groups objects by the folders of their source file.</summary>
        public static ObjectIndexLevel Folder => _unique_Folder;

        public bool IsFolder => Tag == 4;
    }
}
