/*
 * Compares NavigationNodeKey values with equal node types but ignores letter case in the name, so
 * "Main" and "main" of one type match.
 */
namespace Vallavan.Prism.WorkspaceSession;

[System.Serializable, Microsoft.FSharp.Core.Sealed, Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public sealed class NavigationNodeKeyEqualityComparer : System.Collections.Generic.EqualityComparer<NavigationNodeKey>
{
    public static System.Collections.Generic.IEqualityComparer<NavigationNodeKey> Instance { get; } = new NavigationNodeKeyEqualityComparer();

    public override bool Equals(NavigationNodeKey x, NavigationNodeKey y) => x._type.Equals(y._type, Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer) && System.StringComparer.OrdinalIgnoreCase.Equals(x._name, y._name);
    /// <summary>
    /// Hashes the name case-insensitively, so keys equal under Equals get equal hashes, and a null
    /// name contributes 0.
    /// </summary>
    public override int GetHashCode(NavigationNodeKey x) => System.HashCode.Combine(x._type, x._name is null ? 0 : System.StringComparer.OrdinalIgnoreCase.GetHashCode(x._name));
}
