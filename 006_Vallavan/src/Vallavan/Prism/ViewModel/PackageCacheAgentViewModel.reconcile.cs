namespace Vallavan.Prism.ViewModel;

using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Vallavan.Workspace;

// The rows of the package cache view after the agent rescanned: rows of packages that are gone go,
// packages that came get a row.
public sealed partial class PackageCacheAgentViewModel
{
    /// <summary>Brings the rows in line with the agent's packages (on the UI thread); true when a row came or went.</summary>
    internal bool reconcilePackages() =>
        UIThread.Safe(FuncConvert.FromFunc<Unit, bool>(_ =>
        {
            IPackageCacheModuleAgent[] current = this.agent.Packages;
            var byPath = new Dictionary<string, IPackageCacheModuleAgent>();
            foreach (IPackageCacheModuleAgent package in current)
                byPath[package.LocalPath.ToString()] = package;
            bool changed = false;
            for (int i = this.packages.Count - 1; i >= 0; i--)
            {
                PackageCacheModuleAgentViewModel row = this.packages[i];
                string path = row.agent.LocalPath.ToString();
                if (byPath.TryGetValue(path, out IPackageCacheModuleAgent package) && ReferenceEquals(package, row.agent))
                {
                    byPath.Remove(path);
                    continue;
                }
                if (this.selectedPackage == row)
                    this.SelectedPackage = null;
                row.cts.Cancel();
                this.packages.RemoveAt(i);
                changed = true;
            }
            foreach (IPackageCacheModuleAgent package in current.Where(p => byPath.ContainsKey(p.LocalPath.ToString())))
            {
                this.packages.Add(new PackageCacheModuleAgentViewModel(this, package));
                changed = true;
            }
            return changed;
        }), null);
}
