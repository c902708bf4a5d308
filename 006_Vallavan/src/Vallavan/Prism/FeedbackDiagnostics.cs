/*
 * Summarises a scanned symbol index by counting the scanned objects per object type and adding a
 * build line when the version carries a non-blank version string.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Syntax;

namespace Vallavan.Prism
{
    public static class FeedbackDiagnostics
    {
        /// <summary>
        /// Counts from an already-built scanned index: objects per type, most frequent first,
        /// plus the application build line when a version is known.
        /// </summary>
        public static WorkspaceSummary workspaceSummary(string sourceKind, WorkspaceSymbolIndex symbols,
            FSharpOption<ApplicationVersion> version)
        {
            FSharpList<ObjectDescriptor> descriptors = symbols.Scan;
            // Groups by the type's string form. OrderByDescending is stable, so types with equal
            // counts keep their first-seen order; for example, 5 pages and 3 tables give pages
            // first.
            IReadOnlyList<KeyValuePair<string, int>> byType = descriptors
                .Select(o => new { Key = o.Reference.ObjectType.ToString() })
                .GroupBy(g => g.Key)
                .Select(g => new KeyValuePair<string, int>(g.Key, g.Count()))
                .OrderByDescending(kv => kv.Value)
                .ToList();
            // An F# None arrives as null here, and a blank version string also gives no build
            // line.
            string buildLine = version == null || string.IsNullOrWhiteSpace(version.Value.navVersion)
                ? null
                : $"{version.Value.navVersion} build {version.Value.build} ({version.Value.countryVersion})";
            // The total is the full scan length, which equals the sum of the per-type counts.
            return new WorkspaceSummary(sourceKind, descriptors.Length, byType, buildLine);
        }
    }
}
