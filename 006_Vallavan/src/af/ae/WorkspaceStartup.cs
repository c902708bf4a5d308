/*
 * Static helpers for the workspace startup view model: they build function objects bound to it,
 * keep its diagnostics free of repeats, check a critical module error against a list, and turn a
 * package cache agent's work state into a status line. The diagnostics helpers share the view
 * model's diagnostics collection. AddDiagnosticOnce asks HasMatchingDiagnostic first and appends
 * only when no entry matches. PackageCacheAgentStatusText branches on the agent state's tag and on
 * nested sub-states, and returns fixed text, a formatted count, a file name or an exception
 * message.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Prism;
using Vallavan.Workspace;
using System;
using System.Collections.ObjectModel;
using System.Globalization;

namespace af.ae {
    internal static class WorkspaceStartup {
        /// <summary>
        /// Each call creates a new function object that captures the given view model; mry, mrz and
        /// msa below do the same for other function shapes.
        /// </summary>
        internal static FSharpFunc<T, bool> mrx<T>(WorkspaceStartupViewModel @this) {
            return new h.ae.WorkspaceStartup.gqg<T>(@this);
        }

        internal static FSharpFunc<T, Unit> mry<T>(WorkspaceStartupViewModel @this) {
            return new h.ae.WorkspaceStartup.gqh<T>(@this);
        }

        internal static FSharpFunc<T, bool> mrz<T>(WorkspaceStartupViewModel @this) {
            return new h.ae.WorkspaceStartup.gqi<T>(@this);
        }

        internal static FSharpFunc<T, FSharpAsync<Unit>> msa<T>(WorkspaceStartupViewModel @this) {
            return new h.ae.WorkspaceStartup.gqj<T>(@this);
        }

        /// <summary>
        /// Applies the goo predicate, built from o, to the diagnostics entries until one is
        /// accepted; an empty collection gives false.
        /// </summary>
        internal static bool HasMatchingDiagnostic(WorkspaceStartupViewModel @this, object o) {
            WorkspaceStartupViewModel @this2 = @this;
            ObservableCollection<object> this2 = @this2.diagnostics;
            return SeqModule.Exists<object>(new h.ae.WorkspaceStartup.goo(o), this2);
        }

        /// <summary>
        /// Appends o boxed as an object only when HasMatchingDiagnostic finds no match, so a repeat
        /// call with a value that matches an existing entry leaves the collection unchanged.
        /// </summary>
        internal static void AddDiagnosticOnce<T>(WorkspaceStartupViewModel @this, T o) {
            WorkspaceStartupViewModel @this2 = @this;
            if (HasMatchingDiagnostic(@this, o)) {
                return;
            } else {
                ((Collection<object>)@this2.diagnostics).Add((object)o);
            }
        }

        /// <summary>
        /// Walks the F# list in a loop rather than by recursion, comparing the error with each head
        /// through EquivalentTo and returning true at the first hit. For example, with [a; b] where
        /// only b is equivalent, the first pass moves on to [b] and the second returns true. The
        /// empty list, whose TailOrNull is null, ends the walk with false.
        /// </summary>
        internal static bool ContainsEquivalentError(CriticalModuleError criticalError, FSharpList<CriticalModuleError> list) {
            while (true) {
                if (list.TailOrNull is not null) {
                    FSharpList<CriticalModuleError> loopTemp = list;
                    FSharpList<CriticalModuleError> tailOrNull = loopTemp.TailOrNull;
                    CriticalModuleError headOrDefault = loopTemp.HeadOrDefault;
                    if (criticalError.EquivalentTo(headOrDefault)) {
                        return true;
                    } else {
                        CriticalModuleError criticalError2 = criticalError;
                        list = tailOrNull;
                        criticalError = criticalError2;
                        continue;
                    }
                } else {
                    return false;
                }
            }
        }

        /// <summary>
        /// Expects matchValue to be Some, since Value is read with no check first.
        /// </summary>
        internal static string PackageCacheAgentStatusText(FSharpOption<IPackageCacheModuleAgent> matchValue, Unit unitVar) {
            FSharpOption<IPackageCacheModuleAgent> matchValue2 = matchValue;
            IPackageCacheModuleAgent value = matchValue2.Value;
            PackageCacheModuleAgentState workState = value.WorkState;
            switch (workState.Tag) {
                case 0:
                // Tag 0 and any tag not listed below both read as Initial.
                default: {
                    return "Initial";
                }
                case 3: {
                    // A failed agent reports the message of the exception held in its failure
                    // record.
                    PackageCacheModuleAgentState.Failed failed = (PackageCacheModuleAgentState.Failed)workState;
                    PackageCacheModuleAgentFailure item = failed.Item;
                    return item.Exception.Message;
                }
                case 1: {
                    PackageCacheModuleAgentState.ProcessingPackage processingPackage = (PackageCacheModuleAgentState.ProcessingPackage)workState;
                    PackageCacheProcessingStatus item2 = processingPackage.Item;
                    // The outer tag picks the stage of the package cache work, and stage 0 (or an
                    // unlisted tag) carries a further per-package status.
                    switch (item2.Tag) {
                        case 0:
                        default: {
                            PackageCacheProcessingStatus.PackageProcessing packageProcessing = (PackageCacheProcessingStatus.PackageProcessing)item2;
                            PackageProcessingStatus item3 = packageProcessing.Item;
                            switch (item3.Tag) {
                                case 0:
                                default: {
                                    return "Starting";
                                }
                                case 1: {
                                    return "Seeking zip header";
                                }
                                case 2: {
                                    return "Searching for package manifest file";
                                }
                                case 3: {
                                    return "Extracting package manifest file";
                                }
                                case 5: {
                                    PackageProcessingStatus.ParsingPackageManifestResult parsingPackageManifestResult = (PackageProcessingStatus.ParsingPackageManifestResult)item3;
                                    FSharpResult<Module, Exception> item4 = parsingPackageManifestResult.Item;
                                    // Only the result's error flag is used to choose between the
                                    // two messages.
                                    return item4.IsError ? "Package manifest parse error" : "Package manifest ok";
                                }
                                case 4: {
                                    return "Parsing package manifest";
                                }
                            }
                        }
                        case 1: {
                            PackageCacheProcessingStatus.PackageTransactionCommit packageTransactionCommit = (PackageCacheProcessingStatus.PackageTransactionCommit)item2;
                            FSharpResult<PackageCommit, Exception> item5 = packageTransactionCommit.Item;
                            return item5.IsError ? "Package cache commit failed" : "Package cache commit succeeded";
                        }
                        case 2: {
                            PackageCacheProcessingStatus.ExtractingPackageFiles extractingPackageFiles = (PackageCacheProcessingStatus.ExtractingPackageFiles)item2;
                            int item6 = extractingPackageFiles.Item;
                            // Formatting with G and the invariant culture keeps the text the same
                            // in every locale; for example, 12 gives "Extracting 12 package
                            // files".
                            return "Extracting " + item6.ToString("G", CultureInfo.InvariantCulture) + " package files";
                        }
                        case 3: {
                            PackageCacheProcessingStatus.ExtractingPackageFile extractingPackageFile = (PackageCacheProcessingStatus.ExtractingPackageFile)item2;
                            // Only the file's name goes into the text; the progress index is read
                            // but not shown.
                            ProgressIndex progressIndex = extractingPackageFile.Item2;
                            FilePath path = extractingPackageFile.Item1;
                            return path.Name;
                        }
                        case 4: {
                            PackageCacheProcessingStatus.PartitioningSymbolFile partitioningSymbolFile = (PackageCacheProcessingStatus.PartitioningSymbolFile)item2;
                            ProgressIndex progressIndex = partitioningSymbolFile.Item2;
                            FilePath path = partitioningSymbolFile.objectPath;
                            return path.Name;
                        }
                        case 5: {
                            return "Package successfully added to package cache";
                        }
                    }
                }
                case 2: {
                    // Tags 2 and 4 of the agent state map to the fixed words Ready and Stopped.
                    return "Ready";
                }
                case 4: {
                    return "Stopped";
                }
            }
        }
    }
}
