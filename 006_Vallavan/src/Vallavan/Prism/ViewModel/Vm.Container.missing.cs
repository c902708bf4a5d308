using System;
using System.Linq;
using System.Text.RegularExpressions;
using Vallavan.Index;
using KindEntry = System.Tuple<Vallavan.Index.ObjectDependencyKind, string, string>;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// The dependency kinds' pills: each kind's label (its name in lower case, words joined by
    /// hyphens, e.g. "raise-event", which iconOf turns back into "RaiseEvent") and description
    /// (its name in words), in the kinds' order.
    /// </summary>
    public static partial class DependencyKindLabels
    {
        internal static readonly KindEntry[] kindEntries =
            Enum.GetValues<ObjectDependencyKind>()
                .Where(kind => kind != ObjectDependencyKind.Unspecified)
                .Select(kind => new KindEntry(kind, label(kind), description(kind)))
                .ToArray();

        /// <summary>The table triggers a dependency runs (OnBefore…/OnAfter…Trigger).</summary>
        internal static readonly ObjectDependencyKind[] triggerKinds =
            Enum.GetValues<ObjectDependencyKind>()
                .Where(kind => kind.ToString().StartsWith("On", StringComparison.Ordinal) && kind.ToString().EndsWith("Trigger", StringComparison.Ordinal))
                .ToArray();

        /// <summary>The kinds that read an object as a data source.</summary>
        internal static readonly ObjectDependencyKind[] dataSourceKinds =
        {
            ObjectDependencyKind.SourceTable,
            ObjectDependencyKind.QueryDataItem,
            ObjectDependencyKind.ReportDataItem,
            ObjectDependencyKind.XmlPortTableElement,
        };

        internal static readonly string eventSubscriberLabel = label(ObjectDependencyKind.EventSubscriber);

        internal static readonly string[] filterLabelList = kindEntries.Select(entry => entry.Item2).ToArray();

        internal static string label(ObjectDependencyKind kind) =>
            string.Join("-", words(kind)).ToLowerInvariant();

        internal static string description(ObjectDependencyKind kind)
        {
            var text = string.Join(" ", words(kind)).ToLowerInvariant();
            return char.ToUpperInvariant(text[0]) + text.Substring(1);
        }

        internal static string[] words(ObjectDependencyKind kind) =>
            Regex.Matches(kind.ToString(), "[A-Z]+(?![a-z])|[A-Z][a-z]*|[a-z]+|[0-9]+").Select(m => m.Value).ToArray();
    }

    public static partial class ObjectIndexXamlPathResolver
    {
        /// <summary>The object index's rows are tree nodes: what a row shows is under its Data.</summary>
        internal static readonly Vallavan.Basis.XamlPath.XamlPath dataPath =
            Vallavan.Basis.XamlPath.XamlPath.Empty.Property(Microsoft.FSharp.Core.FSharpFunc<Mvvm.ViewModels.Tree.ObservableTreeNode, string>.FromConverter(_ => "Data"));
    }
}
