/*
 * Wraps a package cache agent view model for a window and hands it out unchanged, so the window
 * binds to its packages and commands, and adds a command that runs the supplied copy callback.
 */
namespace Vallavan.Prism.ViewModel;

using System;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Core = Microsoft.FSharp.Core;

[Serializable]
public sealed class PackageCacheViewModel : WindowViewModel
{
    internal PackageCacheAgentViewModel packageCache;
    internal Core.FSharpFunc<Core.Unit, Core.Unit> copyDefenderScript;
    public PackageCacheViewModel(Core.FSharpFunc<Core.Unit, Core.Unit> copyDefenderScript, PackageCacheAgentViewModel packageCache)
    {
        this.copyDefenderScript = copyDefenderScript;
        this.packageCache = packageCache;
    }
    /// <summary>The cache's packages and their commands, which the window shows.</summary>
    public PackageCacheAgentViewModel PackageCache => packageCache;
    /// <summary>
    /// A new command is built on each read; it ignores its parameter and passes unit to the
    /// callback.
    /// </summary>
    public IRelayCommand<object> CopyPowershellScriptToClipboardCommand =>
        Command.Sync<object>(FuncConvert.FromAction<object>(_ =>
        {
            this.copyDefenderScript.Invoke(null);
        }), null);
}
