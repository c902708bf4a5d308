using Microsoft.FSharp.Core;
using Vallavan.Syntax;

#nullable enable
namespace Vallavan.Prism.WorkspaceSession
{
    public readonly partial struct NavigationNode
    {
        /// <summary>
        /// The node for a place inside a declaration that a link's local key (a start index in
        /// the object's text) points at: a code line node at that offset. A negative key is no
        /// place, and gives ValueNone.
        /// </summary>
        public static FSharpValueOption<NavigationNode> TryOfLocalKey(int key) =>
            key < 0
                ? FSharpValueOption<NavigationNode>.ValueNone
                : FSharpValueOption<NavigationNode>.NewValueSome(
                    new NavigationNode(new NavigationNodeKey(NavigationNodeType.CodeLine, string.Empty), FSharpValueOption<int>.NewValueSome(key)));
    }

    /// <summary>Builds the identifiers of links rebuilt from stored nodes.</summary>
    internal static class StoredLinkIdentifiers
    {
        /// <summary>
        /// An identifier with the name, starting at the start index in the object's text (a link's
        /// local key); the line and column are not stored, so they are 0.
        /// </summary>
        public static Identifier identifier(string name, int startIndex) =>
            new Identifier(name, new Position(0, 0, startIndex, startIndex + System.Math.Max(name.Length, 1) - 1));
    }
}
