using Vallavan.Basis;

namespace Vallavan.Prism;

public static partial class Lifecycle
{
    /// <summary>A new flag with the given start value, as the module's tokens are built.</summary>
    internal static AtomicBool atomicbool(bool initial) => new AtomicBool(initial);
}
