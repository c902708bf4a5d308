using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using Serilog;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Vallavan.Basis;
using Vallavan.Syntax;
using Vallavan.Index.Symbol;
using Vallavan.Workspace;
using Vallavan.Graph;
using Vallavan.Semantics;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.Interfaces;
using Vallavan.Services.FeatureTelemetry;
using static Vallavan.Prism.Command;
using static Vallavan.Prism.Commands.Clipboard;

namespace Vallavan.Prism.ViewModel.FreeTextSearch
{
    using SearchNodeView = Vallavan.Prism.ViewModel.TreeNodeView<FtsDataViewModel>;

    [Serializable(), Sealed]
    public sealed partial class FreeTextSearchViewModel 
        : NavigationWindowViewModel, IKeyBindingsProvider, IDisposable
    {
        internal IMemorySafeWorkspaceService workspaceService;
        internal static Trace<FreeTextSearchViewModel> trace;
        internal Vallavan.Basis.Cleanup.ResourceTracker<FreeTextSearchViewModel> usage;
        internal ILogger logger;
        internal ObservableForest forest;
        internal FreeTextSearchFilterViewModel filter;
        internal IDisposable filterChangedSubscription;
        internal bool isSearching;
        internal bool isTruncated;
        internal FSharpOption<FreeTextSearchEnd> searchEnd;
        internal FSharpOption<FreeTextSearchDataflow> runningSearch;
        internal ObservableCollection<CodePreviewLine> previewLines;
        internal string previewTitle;
        internal int previewVersion;
        internal FSharpOption<Tuple<int, string>> cachedSource;
        internal int previewContextLines;
        internal string statusText;
        internal Stopwatch stopwatch;
        internal int objectCount;
        internal int moduleCount;
        internal ObservableCollection<ObjectTypeChipViewModel> typeChips;
        internal CancellationTokenSource cancellationTokenSource;
        internal ProgressIndex progress;
        internal int lineCount;
        internal int maxLineCount;
        internal int droppedLineCount;
        internal ImmutableArray<int> maxLineCounts;
        internal List<Link> flatResults;

        public void AddDefaultPages()
        {
            Pages.Add(PageNavigationItems.Create(PrismPageKind.SearchSettings, true, null));
            Pages.Add(PageNavigationItems.Create(PrismPageKind.About, null, null));
        }

        public ObservableForest Forest => forest;
        public FreeTextSearchFilterViewModel Filter => filter;

        public bool ShowFilterBar => false;

        public ObservableCollection<ObjectTypeChipViewModel> TypeChips
            => typeChips;

        public bool HasResults
            => forest.rootNodes.Count > 0;

        public string StatusText => statusText;

        internal void SetStatusText(string value)
        {
            statusText = value;
            OnPropertyChanged(nameof(StatusText));
        }

        public ObservableCollection<CodePreviewLine> PreviewLines => previewLines;
        public string PreviewTitle => previewTitle;
        public bool HasPreview => previewLines.Count > 0;

        /// <summary>
        /// Bumping the version also cancels any preview load still in flight.
        /// </summary>
        internal void ClearPreview()
        {
            previewVersion++;
            previewLines.Clear();
            previewTitle = "";
            OnPropertiesChanged(nameof(PreviewTitle), nameof(HasPreview));
        }

        /// <summary>
        /// Loads the code preview for the line node at or above the selection; does nothing when
        /// the selection has no line node.
        /// </summary>
        public void ShowPreview(ObservableTreeNode selected)
        {
            FSharpOption<ObservableTreeNode> lineNode = FreeTextSearchModule.findLineNode(selected);
            if (lineNode == null) { return; }

            ObservableTreeNode node = lineNode.Value;
            LineFtsDataViewModel dataViewModel = (LineFtsDataViewModel)node.Data;
            // Each preview request takes a new version number so that a slower earlier load cannot
            // overwrite a later one.
            previewVersion++;
            int version = previewVersion;

            var nodeView = new SearchNodeView(node);
            FSharpList<SearchNodeView> ancestors = FreeTextSearchModule.ancestors(nodeView);
            // The nearest object ancestor supplies both the breadcrumb name and the highlight
            // lines; without one the breadcrumb is only the extra info, or empty.
            FSharpOption<SearchNodeView> objectNode = ListModule.TryFind(
                FuncConvert.FromFunc<SearchNodeView, bool>(_ => _.Data is ObjectFtsDataViewModel), ancestors);
            FSharpOption<string> info = FreeTextSearchModule.breadcrumbInfo(ancestors);
            string objectName = objectNode != null ? objectNode.Value.Data.Name : "";
            string breadcrumb = info != null
                ? objectName + "  ›  " + info.Value
                : objectName;
            FSharpList<int> highlightAnchors = objectNode != null
                ? SeqModule.ToList(FreeTextSearchModule.collectHighlightLines(objectNode.Value))
                : FSharpList<int>.Empty;

            FSharpAsync<Unit> preview = new h.ae.FreeTextSearch.LoadPreview
            {
                @this = this, line = dataViewModel, version = version, title = breadcrumb, others = highlightAnchors,
            }.Invoke(null);

            // Starts on the calling thread, so the work before the first await runs synchronously;
            // the load logs its own errors.
            FSharpAsync.StartImmediate(preview, null);
        }

#if OTHER_VERSION // the preview read through a language server gateway (LspGateway, CodePreviewHelper stand nowhere); the built preview reads the object's source (h.ae.FreeTextSearch.LoadPreview)
        async Task LoadPreviewAsync(LineFtsDataViewModel dataViewModel, int version, string breadcrumb, FSharpList<int> highlightAnchors)
        {
            var folded = await FSharpAsync.StartAsTask(LspGateway.fileContext(dataViewModel.location), null, null);
            // Discards the result if ClearPreview or a newer ShowPreview bumped the version while
            // the file context was loading.
            if (version != previewVersion) { return; }
            previewTitle = breadcrumb;
            CodePreviewHelper.apply(previewLines, folded, highlightAnchors);
            OnPropertiesChanged(nameof(PreviewTitle), nameof(HasPreview));
        }
#endif

        public bool IsSearching
        {
            get => isSearching;
            set => Set(ref isSearching, value, nameof(IsSearching));
        }

        public int LineCount
        {
            get => lineCount;
            set
            {
                if (SetAndThen(ref lineCount, value, nameof(LineCount)))
                {
                    OnLimitChanged();
                }
            }
        }

        /// <summary>
        /// True only when the search stopped on the limit and the collected line count actually
        /// reached the current maximum.
        /// </summary>
        public bool IsResultLimitReached
            => searchEnd != null
               && searchEnd.Value.Equals(FreeTextSearchEnd.LimitReached)
               && lineCount >= maxLineCount;

        public int MaxLineCount
        {
            get => maxLineCount;
            set
            {
                if (SetAndThen(ref maxLineCount, value, nameof(MaxLineCount)))
                {
                    OnLimitChanged();
                }
            }
        }

        public ImmutableArray<int> MaxLineCounts => maxLineCounts;

        /// <summary>
        /// Offered only when the limit was hit and a larger limit exists in MaxLineCounts; with the
        /// largest limit already in use there is nothing to offer.
        /// </summary>
        public bool IsSearchAgainOffered
            => IsResultLimitReached
               && FreeTextSearchStatus.nextLimit(maxLineCounts, maxLineCount) != null;

        public string SearchAgainText
        {
            get
            {
                FSharpOption<int> nextLimit = FreeTextSearchStatus.nextLimit(maxLineCounts, maxLineCount);
                if (nextLimit == null) { return ""; }
                // Invariant culture keeps the number format fixed regardless of user locale, for
                // example 10000 shows as "10,000".
                return "Search again with "
                    + string.Format(CultureInfo.InvariantCulture, "{0:N0}", nextLimit.Value);
            }
        }

        /// <summary>
        /// These properties all depend on lineCount, maxLineCount or searchEnd, so a change to
        /// either count must refresh every one of them.
        /// </summary>
        internal void OnLimitChanged()
        {
            OnPropertiesChanged(
                nameof(IsResultLimitReached),
                nameof(IsSearchAgainOffered),
                nameof(SearchAgainText),
                nameof(SearchWithNextLimitCommand));
        }

        public ProgressIndex Progress
        {
            get => progress;
            set => Set(ref progress, value, nameof(Progress));
        }

        /// <summary>
        /// Raised in bulk because the search loop writes fields directly instead of going through
        /// the property setters.
        /// </summary>
        internal void UpdateBindings()
        {
            OnPropertiesChanged(
                nameof(LineCount),
                nameof(Progress),
                nameof(SearchCommand),
                nameof(CancelCommand),
                nameof(SearchCommand),
                nameof(SearchWithNextLimitCommand),
                nameof(CopyToClipboardCommand),
                nameof(ChangeSearchScopeCommand));
        }
    }
}
