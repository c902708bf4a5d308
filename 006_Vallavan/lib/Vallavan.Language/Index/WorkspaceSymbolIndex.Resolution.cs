using Vallavan.Workspace;

namespace Vallavan.Index.Symbol
{
    public sealed partial class WorkspaceSymbolIndex
    {
        /// <summary>
        /// How far the index resolved the workspace's dependencies: it reads the AL source of the
        /// workspace's own modules only (symbol packages under .alpackages are left out, see
        /// IsIgnored), so the depth is the workspace.
        /// </summary>
        public PackageResolutionDepth PackageResolutionDepth => PackageResolutionDepth.Workspace;

        /// <summary>Whether the index took modules from the package cache; it reads none from it.</summary>
        public bool IsResolvingModulesUsingPackageCache => false;
    }
}
