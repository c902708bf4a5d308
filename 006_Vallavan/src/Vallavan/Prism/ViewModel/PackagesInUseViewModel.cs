/*
 * Backs the dialog that lists packages a wipe could not delete because something holds them. The
 * constructor keeps the blocked packages and the optional retry, and builds the holder list once,
 * so later reads never recompute it. Headline and Advice feed both the window and the copied
 * details. The retry command closes the window and then runs the retry, if one was given.
 */
namespace Vallavan.Prism.ViewModel;

using System;
using System.Globalization;
using System.Text;
using System.Windows;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Core = Microsoft.FSharp.Core;

[Serializable]
public sealed class PackagesInUseViewModel : WindowViewModel
{
    internal Core.FSharpOption<Core.FSharpFunc<Core.Unit, Core.Unit>> retry;
    internal FSharpList<BlockedPackageViewModel> packages;
    internal FSharpList<BlockingHolderViewModel> holders;
    internal FSharpRef<PackagesInUseViewModel> @this;
    /// <summary>
    /// The holders are the blocked packages regrouped by what holds them (each package once per
    /// holder), the holder blocking the most packages first.
    /// </summary>
    public PackagesInUseViewModel(FSharpList<BlockedPackageViewModel> packages, Core.FSharpOption<Core.FSharpFunc<Core.Unit, Core.Unit>> retry)
    {
        // The self-reference cell starts empty and is filled as the constructor's last step, after
        // the holder list is built.
        this.@this = new FSharpRef<PackagesInUseViewModel>(null);
        this.packages = packages;
        this.retry = retry;
        var pairs = ListModule.Collect(global::Prism.Core.PackageCache.PairHoldersWithPackage.Instance, packages);
        var groups = ListModule.GroupBy(global::Prism.Core.PackageCache.HolderKeyOfPair.Instance, pairs);
        this.holders = ListModule.SortWith(global::Prism.Core.PackageCache.CompareByPackageCountDescending.Instance, ListModule.Map(global::Prism.Core.PackageCache.ToBlockingHolder.Instance, groups));
        this.@this.contents = this;
    }
    public FSharpList<BlockingHolderViewModel> Holders => holders;
    public string Headline
    {
        get
        {
            // Exactly one package gives its name; any other count, including zero, gives the
            // count, so three packages read "3 packages could not be deleted because they are in
            // use."
            if (!packages.IsEmpty && packages.Tail.IsEmpty)
                return string.Concat(packages.Head.displayName, " could not be deleted because it is in use.");
            return string.Concat(packages.Length.ToString(null, CultureInfo.InvariantCulture), " packages could not be deleted because they are in use.");
        }
    }
    public string Advice =>
        "Close the workspace, server or command shown below, then try again. A package stays in the cache while anything is using it.";
    public bool CanRetry => retry != null;
    public IRelayCommand<object> CopyDetailsCommand =>
        Command.Sync<object>(FuncConvert.FromAction<object>(_ =>
        {
            var details = new StringBuilder();
            details.AppendLine(Headline);
            details.AppendLine(Advice);
            // Only package names are copied, one per line after the headline and advice; holders
            // are left out.
            foreach (var package in packages)
                details.AppendLine(package.displayName);
            Clipboard.SetText(details.ToString());
        }), null);
    public IRelayCommand<object> RetryCommand =>
        Command.Sync<object>(FuncConvert.FromAction<object>(_ =>
        {
            // The window closes before the retry starts, so whatever the retry shows opens with
            // this dialog already gone.
            CloseWindow();
            if (retry != null)
                retry.Value.Invoke(null);
        }), Core.FSharpOption<Core.FSharpFunc<object, bool>>.Some(FuncConvert.FromFunc<object, bool>(_ => CanRetry)));
    public IRelayCommand<object> CloseCommand =>
        Command.Sync<object>(FuncConvert.FromAction<object>(_ =>
        {
            CloseWindow();
        }), null);
}
