using Microsoft.FSharp.Core;
using Vallavan.Basis;

namespace Vallavan.Prism.ViewModel;

internal static partial class Container
{
    /// <summary>A setting's folder can always be shown (the file explorer shows what is there).</summary>
    internal static FSharpFunc<T, bool> CanRevealInExplorer<T>() => FuncConvert.FromFunc<T, bool>(_ => true);

    /// <summary>Shows the package cache folder the setting resolves to in the file explorer.</summary>
    internal static FSharpFunc<T, Unit> RevealInExplorer<T>(PackageCachePathSettingViewModel setting) =>
        FuncConvert.FromAction<T>(_ => Shell.revealInFileExplorer(setting.physicalPath));
}

internal static partial class Container
{
    /// <summary>Selects the dependency's module in the workspace (its page and the object index follow).</summary>
    internal sealed class SelectDependencyModule : FSharpFunc<object, Unit>
    {
        internal readonly CommonModuleDependencyViewModel dependency;

        internal SelectDependencyModule(CommonModuleDependencyViewModel dependency) => this.dependency = dependency;

        public override Unit Invoke(object _)
        {
            this.dependency.workspace.Context.SelectModule(this.dependency.id);
            return null;
        }
    }
}
