using System.Collections.Generic;
using System.Linq;

namespace Vallavan.Semantics
{
    public static class CodeUsageFlagsModule
    {
        /// <summary>The single flags set in the value, lowest first (None gives none).</summary>
        public static IEnumerable<CodeUsageFlags> enumerate(CodeUsageFlags flags) =>
            System.Enum.GetValues<CodeUsageFlags>()
                .Where(flag => flag != CodeUsageFlags.None && (flags & flag) == flag)
                .Distinct()
                .OrderBy(flag => (int)flag);
    }
}
