/*
 * Static entry points that open save dialogs, auxiliary windows and background jobs for a
 * workspace, each driven by a WorkspaceDialogContext. The save methods ask
 * ctx.DialogService.SaveFile for a path. A cancelled dialog comes back as an F# None, which is
 * null at runtime, and the method returns without doing any work. A chosen path is passed,
 * together with the context, to a job object that is either handed to ctx.Workspace.Operations.Map
 * or started directly as an F# async. Several entry points first record a telemetry event carrying
 * the workspace id and a symbol; the window methods take a window from ctx.Windows, make the main
 * window its owner, set a view model as DataContext and show it.
 */
using Microsoft.FSharp.Core;
using System;
using Microsoft.FSharp.Collections;
using System.Collections.Immutable;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.IO;
using System.Reactive.Disposables;
using System.Threading;
using Microsoft.FSharp.Control;
using static Microsoft.FSharp.Core.ByRefKinds;
using static Vallavan.Basis.MemoryManagement;
using Vallavan.Semantics;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.ViewModel.TableRelationsGraph;
using Path = System.IO.Path;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Syntax;
using Vallavan.Services.FeatureTelemetry;
using static Vallavan.Prism.ViewModel.TableRelationsGraph.ExploreTableRelationsViewModel;
using Vallavan.Prism.Mvvm.ViewModels;

namespace Vallavan.Prism
{
    public static partial class WorkspaceDialogs
    {

        public static void saveUsagesDialog(WorkspaceDialogContext ctx)
        {
            // The filter offers both CSV and XML, and the chosen extension later picks the job.
            // The two trailing arguments are passed as None.
            Microsoft.FSharp.Core.FSharpOption<System.IO.FileInfo> chosenFile = ctx.DialogService.SaveFile($"Save Usages", ".csv", "CSV files (*.csv)|*.csv|XML files (*.xml)|*.xml", null, null);
            if (!((object)chosenFile == null))
            {
                System.IO.FileInfo filePath = chosenFile.Value;
                // FileInfo.Extension includes the leading dot, and string.Equals compares
                // ordinally. So only an extension of exactly ".csv" reaches the CSV job; every
                // other extension falls through to the XML job.
                string extension = ((System.IO.FileSystemInfo)filePath).Extension;
                if (string.Equals(extension, ".csv"))
                {
                    // Map registers the job as an operation under ctx.OperationContext. No title
                    // is set for either format here.
                    ctx.Workspace.Operations.Map(new WorkspaceDialogs.SaveUsagesCsvJob(ctx, filePath), ctx.OperationContext, null, null);
                }
                else
                {
                    ctx.Workspace.Operations.Map(new WorkspaceDialogs.SaveUsagesXmlJob(ctx, filePath), ctx.OperationContext, null, null);
                }
                return;
            }
            else
            {
                return;
            }
        }

        public static void saveObjectDependenciesDialog(WorkspaceDialogContext ctx)
        {
            // Telemetry is sent before the dialog opens, so a cancelled dialog is still counted.
            // The symbol is passed as the raw option and may be None.
            Vallavan.Services.FeatureTelemetry.FeatureTelemetry.Trigger(TelemetryEventKind.OpenSaveObjectDependenciesDialog, Microsoft.FSharp.Core.FSharpOption<Vallavan.Workspace.WorkspaceId>.Some(ctx.WorkspaceId), ctx.CurrentObject.symbol, null);
            // Unlike the usages dialog, the fourth argument is Some(true) and only a CSV filter is
            // offered.
            Microsoft.FSharp.Core.FSharpOption<System.IO.FileInfo> chosenFile = ctx.DialogService.SaveFile($"Save Object Dependencies", ".csv", "CSV file (*.csv)|*.csv", Microsoft.FSharp.Core.FSharpOption<bool>.Some(true), null);
            if (!((object)chosenFile == null))
            {
                System.IO.FileInfo filePath = chosenFile.Value;
                // The job is typed as a function from the operation's view model to an async,
                // which is the shape Operations.Map accepts.
                Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.Mvvm.ViewModels.Operation.OperationViewModel, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> job = new WorkspaceDialogs.SaveObjectDependenciesJob(ctx, filePath);
                // Map returns the OperationViewModel it created, and its Title is set right after
                // it is registered.
                ctx.Workspace.Operations.Map(job, ctx.OperationContext, null, null, null).Title = "Saving categorized object usages (CSV)";
                return;
            }
            else
            {
                return;
            }
        }

        public static void saveUnreferencedObjectsDialog(WorkspaceDialogContext ctx)
        {
            // Same pattern as the object-dependencies dialog: telemetry first, then a CSV-only
            // save dialog, then a titled operation.
            Vallavan.Services.FeatureTelemetry.FeatureTelemetry.Trigger(TelemetryEventKind.OpenSaveUnreferencedObjectsDialog, Microsoft.FSharp.Core.FSharpOption<Vallavan.Workspace.WorkspaceId>.Some(ctx.WorkspaceId), ctx.CurrentObject.symbol, null);
            Microsoft.FSharp.Core.FSharpOption<System.IO.FileInfo> chosenFile = ctx.DialogService.SaveFile($"Save Unreferenced Objects", ".csv", "CSV file (*.csv)|*.csv", Microsoft.FSharp.Core.FSharpOption<bool>.Some(true), null);
            if (!((object)chosenFile == null))
            {
                System.IO.FileInfo filePath = chosenFile.Value;
                Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.Mvvm.ViewModels.Operation.OperationViewModel, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> job = new WorkspaceDialogs.SaveUnreferencedObjectsJob(ctx, filePath);
                ctx.Workspace.Operations.Map(job, ctx.OperationContext, null, null, null).Title = "Saving unreferenced objects (CSV)";
                return;
            }
            else
            {
                return;
            }
        }

        public static void saveOnPremProcedureUsagesDialog(WorkspaceDialogContext ctx)
        {
            Vallavan.Services.FeatureTelemetry.FeatureTelemetry.Trigger(TelemetryEventKind.OpenSaveOnPremProcedureUsagesDialog, Microsoft.FSharp.Core.FSharpOption<Vallavan.Workspace.WorkspaceId>.Some(ctx.WorkspaceId), ctx.CurrentObject.symbol, null);
            Microsoft.FSharp.Core.FSharpOption<System.IO.FileInfo> chosenFile = ctx.DialogService.SaveFile($"Save OnPrem Procedure Usages", ".csv", "CSV file (*.csv)|*.csv", Microsoft.FSharp.Core.FSharpOption<bool>.Some(true), null);
            if (!((object)chosenFile == null))
            {
                System.IO.FileInfo filePath = chosenFile.Value;
                // This call uses the four-argument Map overload and still sets the title on the
                // returned operation.
                ctx.Workspace.Operations.Map(new WorkspaceDialogs.SaveOnPremProcedureUsagesJob(ctx, filePath), ctx.OperationContext, null, null).Title = "Saving OnPrem usages (CSV)";
                return;
            }
            else
            {
                return;
            }
        }

        public static void saveObjectAstDialog(WorkspaceDialogContext ctx, Microsoft.FSharp.Core.FSharpOption<int> target)
        {
            // No telemetry is sent for the AST export, and it offers only an XML filter.
            Microsoft.FSharp.Core.FSharpOption<System.IO.FileInfo> chosenFile = ctx.DialogService.SaveFile($"Save Object AST", ".xml", "XML file (*.xml)|*.xml", null, null);
            if (!((object)chosenFile == null))
            {
                System.IO.FileInfo filePath = chosenFile.Value;
                Microsoft.FSharp.Core.FSharpOption<int> currentSymbol = ctx.CurrentObject.symbol;
                Microsoft.FSharp.Core.FSharpOption<int> chosenSymbol;
                // An explicit target takes precedence; when it is None, the export falls back to
                // the symbol of the current object.
                if (target == null)
                {
                    chosenSymbol = currentSymbol;
                }
                else
                {
                    chosenSymbol = target;
                }
                // If neither the target nor the current object has a symbol, nothing is written,
                // even though a file was chosen.
                if (!((object)chosenSymbol == null))
                {
                    int symbol = chosenSymbol.Value;
                    // Delay wraps the job so its body runs only when the async starts, not while
                    // it is being built.
                    Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> saveAst = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new WorkspaceDialogs.SaveObjectAstJob(ctx, filePath, symbol));
                    // Start is called with no cancellation token and outside Operations.Map, so
                    // this export gets no operation entry or title.
                    Microsoft.FSharp.Control.FSharpAsync.Start(saveAst, null);
                    return;
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }

        public static void dumpSymbolIndex(WorkspaceDialogContext ctx, string rawWorkspacePath)
        {
            // No dialog is shown: the dump goes under the system temp directory, in the
            // subdirectory named by DefaultOutputDirectoryName, and the raw workspace path is
            // passed alongside it.
            Vallavan.Index.WorkspaceSymbolIndexDumpInfo dumpInfo = new Vallavan.Index.WorkspaceSymbolIndexDumpInfo(Path.Join(Path.GetTempPath(), global::Vallavan.Index.WorkspaceSymbolIndexDumpInfo.DefaultOutputDirectoryName), rawWorkspacePath);
            Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.Mvvm.ViewModels.Operation.OperationViewModel, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> dumpJob = new WorkspaceDialogs.DumpSymbolIndexJob(ctx, dumpInfo);
            // The dump runs as an untitled operation through the same Map pipeline as the save
            // jobs.
            ctx.Workspace.Operations.Map(dumpJob, ctx.OperationContext, null, null, null);
        }

        public static void exploreTableRelations(WorkspaceDialogContext ctx, int origin)
        {
            Vallavan.Services.FeatureTelemetry.FeatureTelemetry.Trigger(TelemetryEventKind.OpenExploreTableRelationsWindow, Microsoft.FSharp.Core.FSharpOption<Vallavan.Workspace.WorkspaceId>.Some(ctx.WorkspaceId), ctx.CurrentObject.symbol, null);
            // The busy cursor is started and disposed at once, before the relation checks below
            // run.
            global::Vallavan.Prism.BusyCursor.Start(Microsoft.FSharp.Core.FSharpOption<System.Windows.Threading.DispatcherPriority>.Some(DispatcherPriority.Background)).Dispose();
            // Both relation-kind sets are checked from the origin symbol. If neither has a match,
            // the method returns without creating the window.
            bool hasCoreRelations = ViewModel.TableRelationsGraph.ExploreTableRelationsViewModel.HasRelationsOfAnyKind(ctx.Workspace.Symbols, origin, ExploreTableRelationsViewModel.CoreRelationKinds);
            bool hasReadingRelations = ViewModel.TableRelationsGraph.ExploreTableRelationsViewModel.HasRelationsOfAnyKind(ctx.Workspace.Symbols, origin, ExploreTableRelationsViewModel.ReadingRelationKinds);
            if (!(!hasCoreRelations && !hasReadingRelations))
            {
                System.Windows.Window window = ctx.Windows.GetWindow(PrismWindowKind.ExploreTableRelations);
                window.Owner = ctx.MainWindow;
                ExploreTableRelationsViewModel viewModel = new ExploreTableRelationsViewModel(ctx.Workspace, $"Explore table relations", origin, new WorkspaceDialogs.CloseWindow(window));
                // When only reading relations exist, reading objects are switched on in the view
                // model before the window is shown.
                if (!hasCoreRelations && hasReadingRelations)
                {
                    viewModel.EnableReadingObjects();
                }
                // One CompositeDisposable collects all four subscriptions. The window-event
                // handler receives this same collection, while the focus handler receives only the
                // window.
                var disposables = new System.Reactive.Disposables.CompositeDisposable();
                // CreateEvent turns the add and remove delegates for a window event into an F#
                // observable. Subscribing attaches the handler, and disposing the returned
                // subscription detaches it.
                disposables.Add(global::Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable<System.EventArgs>(global::Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<System.EventHandler, System.EventArgs>(new WorkspaceDialogs.WindowEventAdd(window), new WorkspaceDialogs.WindowEventRemove(window), WorkspaceDialogs.WindowEventHandler.Instance), new WorkspaceDialogs.OnWindowEvent(disposables)));
                disposables.Add(global::Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable<System.Windows.Input.KeyboardFocusChangedEventArgs>(global::Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<System.Windows.Input.KeyboardFocusChangedEventHandler, System.Windows.Input.KeyboardFocusChangedEventArgs>(new WorkspaceDialogs.FocusEventAdd(window), new WorkspaceDialogs.FocusEventRemove(window), WorkspaceDialogs.FocusEventHandler.Instance), new WorkspaceDialogs.OnFocusChanged(window)));
                // FindControl returns a weak reference, so GetTarget dereferences it before the
                // list view's selection event is wrapped.
                System.WeakReference<System.Windows.Controls.ListView> includedReference = window.FindControl<System.Windows.Controls.ListView>($"IncludedObjectsListView");
                System.Windows.Controls.ListView listView = global::Vallavan.Basis.MemoryManagement.GetTarget<System.Windows.Controls.ListView>(includedReference);
                disposables.Add(global::Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable<System.Windows.Controls.SelectionChangedEventArgs>(global::Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<System.Windows.Controls.SelectionChangedEventHandler, System.Windows.Controls.SelectionChangedEventArgs>(new WorkspaceDialogs.IncludedSelectionAdd(listView), new WorkspaceDialogs.IncludedSelectionRemove(listView), WorkspaceDialogs.IncludedSelectionHandler.Instance), new WorkspaceDialogs.OnIncludedSelectionChanged(viewModel)));
                System.WeakReference<System.Windows.Controls.ListView> excludedReference = window.FindControl<System.Windows.Controls.ListView>($"ExcludedObjectsListView");
                // The listView variable is reused for the excluded list, and the included list's
                // subscription was already created from the earlier value.
                listView = global::Vallavan.Basis.MemoryManagement.GetTarget<System.Windows.Controls.ListView>(excludedReference);
                disposables.Add(global::Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable<System.Windows.Controls.SelectionChangedEventArgs>(global::Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<System.Windows.Controls.SelectionChangedEventHandler, System.Windows.Controls.SelectionChangedEventArgs>(new WorkspaceDialogs.ExcludedSelectionAdd(listView), new WorkspaceDialogs.ExcludedSelectionRemove(listView), WorkspaceDialogs.ExcludedSelectionHandler.Instance), new WorkspaceDialogs.OnExcludedSelectionChanged(viewModel)));
                ((System.Windows.FrameworkElement)window).DataContext = (object)viewModel;
                // Show is non-modal: the method returns while the window stays open, and the
                // subscriptions stay alive with it.
                window.Show();
                return;
            }
            else
            {
                return;
            }
        }

        public static void goToPositionDialog(WorkspaceDialogContext ctx, Microsoft.FSharp.Core.FSharpFunc<int, bool> goToPosition)
        {
            TelemetryEventKind telemetryEventKind = TelemetryEventKind.OpenPositionDialog;
            Microsoft.FSharp.Core.FSharpOption<Vallavan.Workspace.WorkspaceId> workspaceId = Microsoft.FSharp.Core.FSharpOption<Vallavan.Workspace.WorkspaceId>.Some(ctx.WorkspaceId);
            CurrentObjectContext currentObject = ctx.CurrentObject;
            // The current object's symbol is read with .Value, so this dialog expects a current
            // object that has a symbol.
            Vallavan.Services.FeatureTelemetry.FeatureTelemetry.Trigger(telemetryEventKind, workspaceId, Microsoft.FSharp.Core.FSharpOption<int>.Some(currentObject.symbol.Value), null);
            System.Windows.Window window = ctx.Windows.GetWindow(PrismWindowKind.GoToPosition);
            window.Owner = ctx.MainWindow;
            ((System.Windows.FrameworkElement)window).DataContext = (object)new global::Vallavan.Prism.Mvvm.ViewModels.Windows.GoToPositionViewModel(0, new System.Func<int, bool>(goToPosition.Invoke), PrismSettings.Instance, $"Go to position");
            // ShowDialog is modal and blocks this method until the window closes.
            window.ShowDialog();
        }

        public static void usagesWindow(WorkspaceDialogContext ctx, DeclarationReferenceSearchOptions declRefSearch, Microsoft.FSharp.Core.FSharpOption<System.Windows.Window> ownerWindow)
        {
            // This null Nullable<bool> stands in for an unset candidate-selection flag in the
            // telemetry payload.
            Nullable<bool> @default = default(Nullable<bool>);
            // The first declaration reference is captured here and passed to the usages job
            // together with the full search options.
            global::Vallavan.Semantics.DeclarationReference declReference = declRefSearch.TargetDeclarations.First;
            // The target object is resolved against the workspace symbols and used only as the
            // telemetry symbol.
            int target = declRefSearch.GetTargetObject(ctx.Workspace.Symbols);
            TelemetryEventKind telemetryEventKind;
            global::Vallavan.Semantics.DeclarationTarget targetDeclarations = declRefSearch.TargetDeclarations;
            global::Vallavan.Semantics.DeclarationTarget.Single singleTarget;
            // The telemetry kind comes from the target's shape. Built-in functions give
            // FindBuiltInFunctionObjectUsages; any other target is treated as Single, giving
            // FindObjectUsages for an object reference and FindDeclarationUsages for every other
            // declaration.
            if (targetDeclarations is global::Vallavan.Semantics.DeclarationTarget.BuiltInFunctions)
            {
                telemetryEventKind = TelemetryEventKind.FindBuiltInFunctionObjectUsages;
            }
            else
            {
                singleTarget = (targetDeclarations as global::Vallavan.Semantics.DeclarationTarget.Single);
                if (singleTarget.Item.Tag == global::Vallavan.Semantics.DeclarationReference.Tags.ObjectReference)
                {
                    telemetryEventKind = TelemetryEventKind.FindObjectUsages;
                }
                else
                {
                    telemetryEventKind = TelemetryEventKind.FindDeclarationUsages;
                }
            }
            Microsoft.FSharp.Core.FSharpValueOption<bool> candidateSelection = declRefSearch.UseCandidateObjectSelection;
            Nullable<bool> candidateSelectionValue;
            // For FSharpValueOption, Tag 1 is ValueSome, so the candidate-selection flag is copied
            // only when set and otherwise stays null.
            if (candidateSelection.Tag == 1)
            {
                candidateSelectionValue = new System.Nullable<bool>(candidateSelection.Item);
            }
            else
            {
                candidateSelectionValue = @default;
            }
            Nullable<bool> fromAlPage = candidateSelectionValue;
            // Both branches below report the built-in function count as the telemetry count; only
            // the syntax-type list differs between them.
            int builtInCount = declRefSearch.TargetDeclarations.BuiltInFunctionCount;
            int count2 = builtInCount;
            targetDeclarations = declRefSearch.TargetDeclarations;
            int telemetryCount;
            Microsoft.FSharp.Core.FSharpValueOption<System.Collections.Immutable.ImmutableArray<string>> syntaxTypes;
            if (targetDeclarations is global::Vallavan.Semantics.DeclarationTarget.BuiltInFunctions)
            {
                int count3 = count2;
                telemetryCount = count3;
                syntaxTypes = Microsoft.FSharp.Core.FSharpValueOption<System.Collections.Immutable.ImmutableArray<string>>.ValueNone;
            }
            else
            {
                singleTarget = (targetDeclarations as global::Vallavan.Semantics.DeclarationTarget.Single);
                global::Vallavan.Semantics.DeclarationReference declRef = singleTarget.Item;
                int count3 = count2;
                telemetryCount = count3;
                // For a single declaration, the syntax types form a one-element array holding its
                // SyntaxType. For built-in functions they are ValueNone.
                syntaxTypes = Microsoft.FSharp.Core.FSharpValueOption<System.Collections.Immutable.ImmutableArray<string>>.NewValueSome(System.Collections.Immutable.ImmutableArray.Create<string>(declRef.SyntaxType));
            }
            // The payload bundles the count, the syntax types and the candidate-selection flag
            // with the event kind chosen above.
            Vallavan.Services.FeatureTelemetry.FeatureTelemetry.Trigger(telemetryEventKind, Microsoft.FSharp.Core.FSharpOption<Vallavan.Workspace.WorkspaceId>.Some(ctx.WorkspaceId), Microsoft.FSharp.Core.FSharpOption<int>.Some(target), Microsoft.FSharp.Core.FSharpOption<object>.Some((object)new global::UsagesTelemetryPayload<int, Microsoft.FSharp.Core.FSharpValueOption<System.Collections.Immutable.ImmutableArray<string>>, Nullable<bool>>(telemetryCount, syntaxTypes, fromAlPage)));
            // The usages job receives the same telemetry kind and runs unmanaged, with no
            // cancellation token.
            Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> showUsages = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new WorkspaceDialogs.ShowUsagesJob(ctx, declRefSearch, ownerWindow, declReference, telemetryEventKind));
            Microsoft.FSharp.Control.FSharpAsync.Start(showUsages, null);
        }

        public static void flowsWindow(WorkspaceDialogContext ctx, FlowOptions options)
        {
            // Notifications given in the options take precedence; otherwise the workspace's own
            // notification collection is used.
            Vallavan.Prism.Mvvm.ViewModels.Notification.NotificationCollectionViewModel notifications = options.Notifications == null ? ctx.Workspace.Notifications : options.Notifications.Value;
            Microsoft.FSharp.Core.FSharpOption<Vallavan.Semantics.DeclarationReference> anyDeclRef = options.Scenario.TryAnyDeclarationReference;
            // A scenario without any declaration reference is logged with no symbol.
            if (anyDeclRef == null)
            {
                Vallavan.Services.FeatureTelemetry.FeatureTelemetry.Trigger(options.Scenario.TelemetryEventKind, Microsoft.FSharp.Core.FSharpOption<Vallavan.Workspace.WorkspaceId>.Some(ctx.WorkspaceId), null, null);
            }
            else
            {
                global::Vallavan.Semantics.DeclarationReference declRef = anyDeclRef.Value;
                // The declaration may not resolve to an object symbol; Tag 1 marks ValueSome, and
                // any other tag leaves the telemetry symbol as None.
                Microsoft.FSharp.Core.FSharpValueOption<int> objectSymbol = declRef.TryObjectSymbol(ctx.Workspace.Symbols);
                Microsoft.FSharp.Core.FSharpOption<int> telemetrySymbol;
                if (objectSymbol.Tag == 1)
                {
                    int symbol = objectSymbol.Item;
                    telemetrySymbol = Microsoft.FSharp.Core.FSharpOption<int>.Some(symbol);
                }
                else
                {
                    telemetrySymbol = null;
                }
                Vallavan.Services.FeatureTelemetry.FeatureTelemetry.Trigger(options.Scenario.TelemetryEventKind, Microsoft.FSharp.Core.FSharpOption<Vallavan.Workspace.WorkspaceId>.Some(ctx.WorkspaceId), telemetrySymbol, null);
            }
            // The job receives the same token source that supplies the start token, so cancelling
            // that source cancels the started async.
            CancellationTokenSource cancellationTokenSource = new System.Threading.CancellationTokenSource();
            Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> showFlows = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new WorkspaceDialogs.ShowFlowsJob(ctx, options, notifications, cancellationTokenSource));
            Microsoft.FSharp.Control.FSharpAsync.Start(showFlows, Microsoft.FSharp.Core.FSharpOption<System.Threading.CancellationToken>.Some(cancellationTokenSource.Token));
        }

        public static void proceduralGraphWindow(WorkspaceDialogContext ctx, int declNodeId, global::Vallavan.License.FlowDirection direction, Microsoft.FSharp.Core.FSharpOption<int> limit)
        {
            // The To direction maps to the To event, and every other direction maps to the From
            // event.
            TelemetryEventKind telemetryEventKind = ((direction == global::Vallavan.License.FlowDirection.To) ? TelemetryEventKind.OpenProceduralGraphToWindow : TelemetryEventKind.OpenProceduralGraphFromWindow);
            // findProceduralGraph builds the job from the node, the direction, the optional limit
            // and the telemetry kind; Map then registers it as an operation.
            Vallavan.Prism.Mvvm.ViewModels.Operation.OperationViewModel operation = ctx.Workspace.Operations.Map(WorkspaceDialogs.findProceduralGraph<Vallavan.Prism.Mvvm.ViewModels.Operation.OperationViewModel>(ctx, limit, direction, declNodeId, telemetryEventKind), ctx.OperationContext, null, null, null);
            // GeneralTitle is set here rather than Title, unlike the save operations.
            operation.GeneralTitle = "Find procedural flow-graph";
        }

        /// <summary>
        /// Returns true only if each word in words[index..count) occurs in the setting title,
        /// ignoring case. For example, a title of "Show Line Numbers" with words ["line", "NUM"],
        /// count 2 and index 0 gives true, while ["line", "tab"] returns false at index 1.
        /// </summary>
        internal static bool titleContainsAll(Vallavan.Prism.Mvvm.ViewModels.Pages.SettingEntry setting, string[] words, int count, int index)
        {
            // An empty range, where index >= count, returns true without reading the title. count
            // must not exceed words.Length, or the indexing fails.
            while (index < count)
            {
                string word = words[index];
                if (!setting.Title.Contains(word, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
                index = index + 1;
            }
            return true;
        }

        internal static string menuItemHeaderText(System.Windows.Controls.MenuItem item)
        {
            // Only two header shapes are read: a plain string or a TextBlock. Any other header,
            // including null, yields the empty string.
            object header = ((System.Windows.Controls.HeaderedItemsControl)item).Header;
            if (header is string text)
            {
                return text;
            }
            if (header is System.Windows.Controls.TextBlock textBlock)
            {
                return textBlock.Text;
            }
            return "";
        }

        internal static Microsoft.FSharp.Core.FSharpOption<System.Windows.Controls.Menu> tryFindMainMenu(object node)
        {
            Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpOption<System.Windows.Controls.Menu>> search = WorkspaceDialogs.MainMenuSearch.Instance;
            // The node itself is checked first, and a Menu counts only when IsMainMenu is set.
            if (node is System.Windows.Controls.Menu menu && menu.IsMainMenu)
            {
                return Microsoft.FSharp.Core.FSharpOption<System.Windows.Controls.Menu>.Some(menu);
            }
            if (node is System.Windows.DependencyObject parent)
            {
                // The search applies MainMenuSearch to each logical child in order and returns the
                // first Some it produces.
                return Microsoft.FSharp.Collections.SeqModule.TryPick<object, System.Windows.Controls.Menu>(search, Microsoft.FSharp.Collections.SeqModule.Cast<object>(System.Windows.LogicalTreeHelper.GetChildren(parent)));
            }
            // A node that is not a DependencyObject has no logical children, so the search ends
            // with None, which is null.
            return null;
        }

    }
}
