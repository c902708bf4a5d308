namespace Vallavan.Prism.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.FSharp.Core;
    using Vallavan.Basis;
    using Vallavan.Prism.Mvvm.ViewModels.Pages;
    using Vallavan.Prism.Mvvm.ViewModels.Tree;
    using Vallavan.Prism.Mvvm.ViewModels.Windows;
    using Vallavan.Semantics;

    /// <summary>
    /// The usages a "Where used?" search found, in their own window: a forest of the objects they are
    /// in, the declarations they stand in and their lines (UsageForest.Group), with the search's
    /// options and legend pages.
    /// </summary>
    public sealed partial class UsageSearchResultsViewModel : NavigationWindowViewModel, IDisposable
    {
        internal IMemorySafeWorkspaceService workspace;
        internal DeclarationReferenceSearchOptions search;
        internal IReadOnlyList<Link> usages;
        internal ObservableForest forest;

        internal UsageSearchResultsViewModel(IMemorySafeWorkspaceService workspace, DeclarationReferenceSearchOptions search, IReadOnlyList<Link> usages)
        {
            this.workspace = workspace;
            this.search = search;
            this.usages = usages;
            this.forest = new ObservableForest();
            this.Refresh();
        }

        /// <summary>The results of the search in the workspace the view model shows.</summary>
        public static UsageSearchResultsViewModel New(WorkspaceViewModel workspaceViewModel, DeclarationReferenceSearchOptions search, IReadOnlyList<Link> usages) =>
            new UsageSearchResultsViewModel(workspaceViewModel.Context, search, usages);

        public override string WindowTitle =>
            "Usages of " + this.search.TargetDeclarations.First.Localize.DisplayName(this.workspace.Symbols);

        public ObservableForest Forest => this.forest;

        public int UsageCount => this.usages.Count;

        public void AddDefaultPages()
        {
            this.Pages.Add(PageNavigationItems.Create(PrismPageKind.FindUsagesSearchOptions, FSharpOption<bool>.Some(true), null));
            this.Pages.Add(PageNavigationItems.Create(PrismPageKind.Legend, null, null));
        }

        /// <summary>
        /// Builds the forest again from the usages: one root for each object, expanded as the
        /// find-usages setting for result groups says. A node's data is its row: the object, the
        /// declaration the usages stand in, or the line (made from the first usage at its place).
        /// </summary>
        public void Refresh()
        {
            var symbols = this.workspace.Symbols;
            var paths = this.usages.Select(usage => (usage, path: Vallavan.Prism.UsageForest.PathOf(symbols, usage))).ToList();
            var grouped = Vallavan.Prism.UsageForest.Group(paths.Select(p => p.path));
            var rows = new Dictionary<Vallavan.Prism.UsageForest.Key, UsageDataViewModel>();
            foreach (var (usage, path) in paths)
            {
                var info = (usage as Link.ExternalReferenceLink)?.Item;
                for (var i = 0; i < path.Length; i++)
                {
                    if (rows.ContainsKey(path[i]))
                        continue;
                    var qoref = symbols.Object(path[i].ObjectSymbol).QualifiedNameReference;
                    if (i == 0)
                        rows[path[i]] = new ObjectUsageDataViewModel(this.workspace, Link.NewExternalObjectLink(qoref), qoref, FSharpValueOption<ObjectUsageMetadata>.ValueNone);
                    else if (i == path.Length - 1 && usage.Key != null)
                        rows[path[i]] = new CodeLineUsageDataViewModel(this.workspace, usage, info.LineNo, info.Source.IsSome ? info.Source.Value : "", path[i], FSharpValueOption<bool>.NewValueSome(info.IsSkipped), CodeUsageFlags.None);
                    else
                    {
                        var declaration = info.Resolution[^1].Globalize(qoref);
                        rows[path[i]] = new DeclarationUsageDataViewModel(this.workspace, declaration, CodeUsageFlags.None, declaration, declaration.Localize.Link, declaration.Link);
                    }
                }
            }
            ObservableTreeNode NodeOf(Vallavan.Prism.UsageForest.Key key)
            {
                var node = new ObservableTreeNode { Data = rows[key] };
                foreach (var child in grouped.Topology.ChildrenOf(key))
                    node.AddChild(NodeOf(child));
                return node;
            }
            this.forest.rootNodes.Clear();
            foreach (var root in grouped.Topology.Trees)
                this.forest.rootNodes.Add(NodeOf(root));
            this.SetExpansion(PrismSettings.Instance.FindUsagesResultGroupsExpanded ? ExpansionCommand.ExpandAll : ExpansionCommand.CollapseAll);
        }

        public void SetExpansion(ExpansionCommand command) => this.forest.SetExpansion(command, null);

        void IDisposable.Dispose() => this.forest.rootNodes.Clear();
    }
}
