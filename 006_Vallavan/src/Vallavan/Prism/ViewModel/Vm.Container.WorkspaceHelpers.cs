/*
 * Static helpers for workspace view models. The main helper builds an F# async workflow in two
 * phases that share one dictionary: first it counts, per module id, the workspace's compilation
 * units that hold an exception, then it gives every module summary an ObjectMetrics built from the
 * caller's counts plus that error tally. If the counting phase throws, the tally is emptied and
 * the second phase still runs. The other members are short wrappers: predicates, path and symbol
 * lookups, a comparer, change notifications, history-flag updates and event subscription.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.Messaging.Messages;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Al.Module;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels.Al.ObjectIndex;
using Vallavan.Prism.Mvvm.ViewModels.History;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel
{
    static partial class Container
    {
        /// <summary>
        /// Nothing runs until the returned async is started. metricsByModule maps module ids to raw
        /// counts for ObjectMetrics.OfCounts, and a module with no entry gets an empty count array.
        /// </summary>
        public static FSharpAsync<Unit> LoadModuleSummaryAsync(WorkspaceModulesViewModel @this, Dictionary<Guid, Int32[]> metricsByModule)
        {
            var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
            // Written only by the first phase and read only by the second, so it must be complete
            // before any summary is assigned.
            var errorsByModule = new Dictionary<Guid, Int32>();

            // Bind makes the try-with counting phase finish, normally or through the handler,
            // before the summary loop starts.
            return builder
            .Bind(
                builder.TryWith(
                    computation: builder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ =>
                        builder.For(
                            sequence: @this.workspace.CompilationUnits.ToArray(),
                            body: FSharpFunc<CompilationUnitViewModel, FSharpAsync<Unit>>.FromConverter((compilationUnit) =>
                                {
                                    // Units without a module have no id to charge, so they are
                                    // skipped even when they failed.
                                    if (compilationUnit.HasException && compilationUnit.Module != null)
                                    {
                                        var id = compilationUnit.Module.Id;
                                        var errors = 0;

                                        // For three failing units of one module, the first sets 1
                                        // and the next two raise it to 2 and then 3.
                                        if (errorsByModule.TryGetValue(id, out errors))
                                        {
                                            errorsByModule[id] = errors + 1;
                                            return builder.Zero();
                                        }
                                        else
                                        {
                                            errorsByModule[id] = 1;
                                            return builder.Zero();
                                        }
                                    }
                                    return builder.Zero();
                                })))),

                    catchHandler: FSharpFunc<Exception, FSharpAsync<Unit>>.FromConverter((ex) =>
                    {
                        // Only exceptions from the counting loop land here. Clearing the
                        // dictionary means every module then reports zero errors rather than a
                        // partly built tally.
                        errorsByModule.Clear();
                        return builder.Zero();
                    })
                ),
                FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter((unitVar0) =>
                {
                    var computation2 = builder
                    .Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ =>
                        builder
                        .For(
                            sequence: @this.moduleSummaryArray,
                            body: FSharpFunc<WorkspaceModuleViewModel, FSharpAsync<Unit>>.FromConverter((moduleAgentViewModel) =>
                            {
                                var errCount = 0;
                                // Modules with no failing unit are absent from the dictionary and
                                // report 0.
                                if (!errorsByModule.TryGetValue(moduleAgentViewModel.ModuleId, out errCount))
                                {
                                    errCount = 0;
                                }

                                int[] metrics = null;
                                if (metricsByModule.TryGetValue(moduleAgentViewModel.ModuleId, out metrics))
                                {
                                    moduleAgentViewModel.ObjectMetrics = ObjectMetrics.OfCounts(metrics, errCount);
                                    return builder.Zero();
                                }
                                else
                                {
                                    // The error count is kept even when the caller supplied no
                                    // metrics for this module.
                                    moduleAgentViewModel.ObjectMetrics = ObjectMetrics.OfCounts(Array.Empty<int>(), errCount);
                                    return builder.Zero();
                                }
                            }))));
                    return computation2;
                })
            );
        }

        public static bool HasStatusMessage(DiscoveredModuleViewModel disc)
        {
            // A null, empty or whitespace-only message counts as having no status message.
            return !string.IsNullOrWhiteSpace(disc.StatusMessage);
        }

        public static bool HasRuntimePackageSignature(DiscoveredModuleViewModel x)
        {
            return x.HasRuntimePackageSignature;
        }

        public static WorkspaceCompilationUnitDiagnosticsViewModel CreateCompilationUnitDiagnostics(WorkspaceViewModel @this)
        {
            return new WorkspaceCompilationUnitDiagnosticsViewModel(@this);
        }

        public static string ObjectIndexPath(ObjectIndexProperty property)
        {
            return ObjectIndexPathCache.propertyPaths[property];
        }

        public static string ObjectIndexDataPath(ObjectIndexProperty property)
        {
            return ObjectIndexPathCache.dataPropertyPaths[property];
        }

        public static bool IsSymbolInModule(WorkspaceViewModel @this, Guid selectedId, int x)
        {
            // Compares the module id that the symbol index records for symbol x with the selected
            // module's id.
            return @this.workspaceService.Symbols.ModuleId(x).Equals(selectedId);
        }

        public static ObjectType SymbolObjectType(WorkspaceSymbolIndex symbols, int symbol)
        {
            return symbols.Object(symbol).ObjectType;
        }

        public static Tuple<ObjectType, int> CountByObjectType(Tuple<ObjectType, IEnumerable<int>> tupledArg)
        {
            var objectType = tupledArg.Item1;
            var symbols = tupledArg.Item2;
            // Count() walks the whole sequence. A group of three symbol ids yields its object type
            // paired with 3.
            return new Tuple<ObjectType, int>(objectType, symbols.Count());
        }

        public static int CompareTagName(SelectableTranslationLanguageViewModel a, SelectableTranslationLanguageViewModel b)
        {
            // Ignores case and does not depend on the current culture, so "abc" and "ABC" compare
            // as equal.
            return StringComparer.InvariantCultureIgnoreCase.Compare(a.TagName, b.TagName);
        }

        public static void UpdateDefaultTranslationLanguage(WorkspaceViewModel workspace)
        {
            workspace.updateDefaultTranslationLanguage();
        }

        public static void RefreshFeatures(WorkspaceViewModel @this)
        {
            // Raises notifications for the feature-dependent properties and commands first, then
            // re-evaluates the conditional pages and refreshes the object index.
            @this.OnPropertiesChanged(new string[] { "IsEndUserFeatureLimited", "EnabledFeatures", "DisabledFeatures", "ExploreOutlineCommand", "ShowModuleRelationsCommand", "CurrentObject", "CurrentObjectLines", "HasDeveloperFeature", "CurrentObjectLines" });
            @this.EvaluateConditionalPages();
            @this.ObjectIndex.Refresh();
        }

        public static void UpdateRepositoryInformation(WorkspaceViewModel @this, RepositoryUpdateRequestedMessage message)
        {
            // Always passes true, whatever the message contains.
            @this.modules.UpdateRepositoryInformation(true);
        }

        public static void ApplyHistoryChange(WorkspaceViewModel @this, HistoryChangedMessage message)
        {
            // The history link is resolved against the workspace symbol index, and entries that do
            // not resolve to an object symbol are ignored.
            var symbol = message.Item.Link.TryContextFreeObjectSymbol(@this.workspaceService.Symbols);
            if (!symbol.IsSome)
            {
                return;
            }

            // The object reference for the resolved symbol is the one whose historic flag follows
            // the history list.
            var reference = @this.workspaceService.GetObjectReference(symbol.Item);
            switch (message.Kind)
            {
                case HistoryChangeKind.Added:
                    reference.IsHistoric = true;
                    return;
                case HistoryChangeKind.Removed:
                    reference.IsHistoric = false;
                    return;
                default:
                    // Only Added and Removed are handled. Any other kind throws and leaves the
                    // flag unchanged.
                    throw new ArgumentOutOfRangeException(nameof(message));
            }
        }

        public static void AddPropertyChangedHandler(WorkspaceCodeGraphViewModel eventTarget, PropertyChangedEventHandler eventDelegate)
        {
            // To detach later, pass the same delegate instance to RemovePropertyChangedHandler. An
            // equal but separately created delegate that wraps a different closure will not match.
            eventTarget.PropertyChanged += eventDelegate;
        }

        public static void RemovePropertyChangedHandler(WorkspaceCodeGraphViewModel eventTarget, PropertyChangedEventHandler eventDelegate)
        {
            // Removing a delegate that was never added does nothing.
            eventTarget.PropertyChanged -= eventDelegate;
        }
    }
}
