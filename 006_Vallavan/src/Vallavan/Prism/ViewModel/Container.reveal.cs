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
