using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Vallavan.Prism.ViewModel
{
    public partial class TypeGroup
    {
        /// <summary>
        /// The rows that use one external type (its name, kind and where it runs, the key the
        /// interop page groups by), one sub-group per object, with their totals. The type's
        /// identity (version, token, CLSID, assembly, COM registration) is the first row's that
        /// has it.
        /// </summary>
        public TypeGroup(ValueTuple<string, ExternalInterop.Kind, string> key, IEnumerable<ExternalDependencyRow> rows)
        {
            var all = rows.ToList();
            this.typeName = key.Item1;
            this.kind = key.Item2;
            this.runOnSummary = key.Item3;
            this.version = all.Select(row => row.version).FirstOrDefault(v => !string.IsNullOrEmpty(v)) ?? "";
            this.rawRef = all.Count > 0 ? all[0].rawRef : "";
            this.publicKeyToken = all.Select(row => row.publicKeyToken).FirstOrDefault(t => !string.IsNullOrEmpty(t)) ?? "";
            this.isSigned = all.Any(row => row.isSigned);
            this.clsid = all.Select(row => row.clsid).FirstOrDefault(c => !string.IsNullOrEmpty(c)) ?? "";
            this.assembly = all.Select(row => row.assembly).FirstOrDefault(a => !string.IsNullOrEmpty(a)) ?? "";
            this.comResolution = all.Select(row => row.comResolution).FirstOrDefault(c => c != null);
            this.subGroups = ListModule.OfSeq(all
                .GroupBy(row => row.objectReference)
                .Select(sub => new ObjectSubGroup(ListModule.OfSeq(sub))));
            this.filteredSubGroups = this.subGroups;
            this.matchReason = "";
            this.objectCount = this.subGroups.Length;
            this.variableCount = all.Count;
            this.usageCount = all.Sum(row => row.usageCount == null ? 0 : row.usageCount.Value);
            this.unusedCount = all.Count(row => row.IsUnused);
            this.hasEvents = all.Any(row => row.withEvents);
            this.alReplacement = "";
            this.assemblyLocation = new Lazy<string>(() => LocateAssembly(this.DotNetAssembly));
        }

        /// <summary>
        /// Where the assembly is installed on this machine: its file in the global assembly cache
        /// folders (the .NET Framework's and the older one), or "" when none holds it.
        /// </summary>
        internal static string LocateAssembly(string assembly)
        {
            if (string.IsNullOrWhiteSpace(assembly))
                return "";
            var name = assembly.Split(',')[0].Trim();
            var windows = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            if (string.IsNullOrEmpty(windows) || name.Length == 0)
                return "";
            foreach (var cache in new[] { Path.Combine(windows, "Microsoft.NET", "assembly"), Path.Combine(windows, "assembly") })
            {
                if (!Directory.Exists(cache))
                    continue;
                foreach (var folder in Directory.EnumerateDirectories(cache))
                {
                    var candidate = Path.Combine(folder, name);
                    if (!Directory.Exists(candidate))
                        continue;
                    var file = Directory.EnumerateFiles(candidate, name + ".dll", SearchOption.AllDirectories).FirstOrDefault();
                    if (file != null)
                        return file;
                }
            }
            return "";
        }
    }
}
