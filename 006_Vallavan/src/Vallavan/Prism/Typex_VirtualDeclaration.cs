using Vallavan.Syntax;

namespace Vallavan.Index;

/// <summary>
/// Declarations the compiler adds to an object (system fields) rather than the source declaring them.
/// </summary>
public static class Typex_VirtualDeclaration
{
    /// <summary>The identifier a system field is declared under.</summary>
    public static Identifier __n1dd2f73af2d457637e12fcc6(SystemField sf) => sf.Name;
}
