/*
 * Builds the repository-assignment and object-counting stages of the workspace modules view
 * model's initialization as chained F# async steps. AddRepositoryForModule fills a shared
 * path-to-RepositoryViewModel dictionary per module, reusing a cached view model when its state
 * key still matches. AssignRepositoriesStep then walks the module array and sets each module's
 * Repository from that dictionary. MarkCommonRepositoriesStep then flags the repositories as
 * common only when exactly one was found, and CountObjectsStep sets the view model's
 * CommonRepository and tallies indexed objects per module and type before passing the tallies to
 * ApplyObjectCountsStep. Each stage binds a For loop to a continuation that returns the next
 * delayed stage, so a stage's body runs only after the previous loop completes, and every stage
 * works on the same dictionary instance.
 */
namespace h.ae
{
    internal static partial class Container
    {
        /// <summary>
        /// Per-module function that registers the module's discovered repository in repositoryMap,
        /// choosing between a cached RepositoryViewModel and a freshly created one.
        /// </summary>
        [System.Serializable]
        internal sealed class AddRepositoryForModule : 
            Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.WorkspaceModuleViewModel, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Vallavan.Prism.ViewModel.WorkspaceModulesViewModel @this;
            /// <summary>
            /// When true the cache is bypassed and a new repository view model is always created.
            /// </summary>
            public bool forceDiff;
            /// <summary>
            /// Shared output keyed by repository root path; the later assignment, common-flag and
            /// CommonRepository steps read this same instance.
            /// </summary>
            public System.Collections.Generic.Dictionary<Vallavan.FileSystem.FilePath, Vallavan.Prism.Mvvm.ViewModels.Git.RepositoryViewModel> repositoryMap;
            /// <summary>
            /// Passed unchanged to CreateRepositoryViewModel for every path that needs a new view
            /// model.
            /// </summary>
            public System.Collections.Generic.Dictionary<Vallavan.FileSystem.FilePath, System.Collections.Generic.List<string>> foldersByRepository;

            /// <summary>
            /// Adds at most one entry per repository path: modules with no discovered path, or
            /// whose path is already in repositoryMap, are skipped, so the first module seen for a
            /// path decides its view model. Every branch returns the empty async, so all the work
            /// happens synchronously when the function is invoked and the returned computation does
            /// nothing.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Vallavan.Prism.ViewModel.WorkspaceModuleViewModel moduleAgentViewModel)
            {
                Microsoft.FSharp.Core.FSharpOption<Vallavan.FileSystem.FilePath> discoverRepositoryPath = moduleAgentViewModel.DiscoverRepositoryPath;
                // A null FSharpOption is None, meaning no repository was discovered for this
                // module; nothing is recorded for it here.
                if (discoverRepositoryPath == null)
                {
                    return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }

                Microsoft.FSharp.Core.FSharpOption<Vallavan.FileSystem.FilePath> rootOpt = discoverRepositoryPath;
                Vallavan.FileSystem.FilePath repoPath = rootOpt.Value;

                // A path already mapped by an earlier module is kept as is, so several modules in
                // one repository share a single view model.
                if (repositoryMap.ContainsKey(repoPath))
                {
                    return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }

                Vallavan.Prism.Mvvm.ViewModels.Git.RepositoryViewModel repositoryViewModel;
                // Cache lookup is skipped entirely on this path, even if a cached entry exists for
                // repoPath.
                if (forceDiff)
                {
                    repositoryViewModel = af.ae.Container.CreateRepositoryViewModel(this.@this, foldersByRepository, repoPath);
                }
                else
                {
                    System.Tuple<string, System.DateTime, Vallavan.Prism.Mvvm.ViewModels.Git.RepositoryViewModel> entry = null;
                    // The cache entry is a (state string, timestamp, view model) tuple; a miss
                    // always falls through to creating a new view model.
                    if (this.@this.repositoryCache.TryGetValue(repoPath, out entry))
                    {
                        Vallavan.Prism.Mvvm.ViewModels.Git.RepositoryViewModel obj = entry.Item3;
                        System.DateTime dt = entry.Item2;
                        string st = entry.Item1;
                        // Recomputes the repository's current state key so it can be compared with
                        // the one stored alongside the cached view model.
                        Microsoft.FSharp.Core.FSharpValueOption<System.Tuple<string, System.DateTime>> stateKey = Vallavan.Prism.ViewModel.RepositoryViewModelModule.stateKey(repoPath);
                        
                        // Reuse needs the current key to be present (ValueSome, tag 1) and both
                        // parts to equal the cached ones; for example cached (s, t1) against
                        // current (s, t2) with t1 different from t2 rebuilds the view model, and a
                        // ValueNone key always rebuilds.
                        if (stateKey.Tag == 1 && 
                            string.Equals(stateKey.Item.Item1, st) && 
                            System.DateTime.Equals(stateKey.Item.Item2, dt))
                        {
                            repositoryViewModel = obj;
                        }
                        else
                        {
                            repositoryViewModel = af.ae.Container.CreateRepositoryViewModel(this.@this, foldersByRepository, repoPath);
                        }
                    }
                    else
                    {
                        repositoryViewModel = af.ae.Container.CreateRepositoryViewModel(this.@this, foldersByRepository, repoPath);
                    }
                }

                // A null result leaves the path out of repositoryMap, so a later module with the
                // same path tries again, and if it stays absent AssignModuleRepository gives
                // modules of that path a null Repository.
                if (repositoryViewModel != null)
                {
                    repositoryMap[repoPath] = repositoryViewModel;
                    return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }

                return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Continuation for the bind below: ignores the unit result of the first computation and
        /// hands back the stored next computation.
        /// </summary>
        [System.Serializable]
        internal sealed class DiscoverContinuation : 
            Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2;

            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal DiscoverContinuation(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2)
            {
                this.computation2 = computation2;
            }

            /// <summary>
            /// Returns the same stored computation on every call; it is not rebuilt or started
            /// here.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                return computation2;
            }
        }

        /// <summary>
        /// Async body that runs computation1 and then continues with part2's result inside the same
        /// activation context.
        /// </summary>
        [System.Serializable]
        internal sealed class DiscoverBind : 
            Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2;

            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal DiscoverBind(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            /// <summary>
            /// AsyncPrimitives.Bind runs computation1 with ctxt and, on success, calls part2 with
            /// unit and runs the computation it returns, so the second stage starts only after the
            /// first one finishes.
            /// </summary>
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation1, part2);
            }
        }

        /// <summary>
        /// Per-module function that sets the module's Repository from the entries collected in
        /// repositoryMap.
        /// </summary>
        [System.Serializable]
        internal sealed class AssignModuleRepository : 
            Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.WorkspaceModuleViewModel, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// Read-only here; it must already hold the entries added by AddRepositoryForModule
            /// when this function runs.
            /// </summary>
            public System.Collections.Generic.Dictionary<Vallavan.FileSystem.FilePath, Vallavan.Prism.Mvvm.ViewModels.Git.RepositoryViewModel> repositoryMap;

            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal AssignModuleRepository(System.Collections.Generic.Dictionary<Vallavan.FileSystem.FilePath, Vallavan.Prism.Mvvm.ViewModels.Git.RepositoryViewModel> repositoryMap)
            {
                this.repositoryMap = repositoryMap;
            }

            /// <summary>
            /// Each module ends with Repository either set to its mapped view model or set to null;
            /// every branch returns the empty async.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Vallavan.Prism.ViewModel.WorkspaceModuleViewModel moduleAgentViewModel)
            {
                Microsoft.FSharp.Core.FSharpOption<Vallavan.FileSystem.FilePath> discoverRepositoryPath = moduleAgentViewModel.DiscoverRepositoryPath;
                // Only the no-path case also calls UpdateAgent after clearing Repository; the
                // unmapped-path case below clears Repository without that call.
                if (discoverRepositoryPath == null)
                {
                    moduleAgentViewModel.Repository = null;
                    moduleAgentViewModel.UpdateAgent();
                    return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }

                Microsoft.FSharp.Core.FSharpOption<Vallavan.FileSystem.FilePath> rootOpt = discoverRepositoryPath;
                Vallavan.FileSystem.FilePath repoPath = rootOpt.Value;

                Microsoft.FSharp.Core.FSharpOption<Vallavan.Prism.Mvvm.ViewModels.Git.RepositoryViewModel> repoOpt;
                Vallavan.Prism.Mvvm.ViewModels.Git.RepositoryViewModel found = null;
                // The lookup result is wrapped as an F# option, where a null reference stands for
                // None.
                if (repositoryMap.TryGetValue(repoPath, out found))
                {
                    repoOpt = Microsoft.FSharp.Core.FSharpOption<Vallavan.Prism.Mvvm.ViewModels.Git.RepositoryViewModel>.Some(found);
                }
                else
                {
                    repoOpt = null;
                }

                // A discovered path with no entry in repositoryMap, such as one whose view model
                // came back null, leaves the module without a repository.
                if (repoOpt == null)
                {
                    moduleAgentViewModel.Repository = null;
                    return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }

                Microsoft.FSharp.Core.FSharpOption<Vallavan.Prism.Mvvm.ViewModels.Git.RepositoryViewModel> repoVal = repoOpt;
                moduleAgentViewModel.Repository = repoVal.Value;
                
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Continuation for the module-assignment bind: discards the loop's unit result and returns
        /// the delayed common-flag stage.
        /// </summary>
        [System.Serializable]
        internal sealed class AssignContinuation : 
            Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2;

            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal AssignContinuation(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2)
            {
                this.computation2 = computation2;
            }

            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                return computation2;
            }
        }

        /// <summary>
        /// Sequences the module-assignment loop before the common-flag stage within one async
        /// activation.
        /// </summary>
        [System.Serializable]
        internal sealed class AssignBind : 
            Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2;

            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal AssignBind(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation1, part2);
            }
        }

        /// <summary>
        /// First stage in this chain: assigns repositories to modules, then moves on to marking
        /// common repositories.
        /// </summary>
        [System.Serializable]
        internal sealed class AssignRepositoriesStep : 
            Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Vallavan.Prism.ViewModel.WorkspaceModulesViewModel @this;
            public System.Collections.Generic.Dictionary<Vallavan.FileSystem.FilePath, Vallavan.Prism.Mvvm.ViewModels.Git.RepositoryViewModel> repositoryMap;

            /// <summary>
            /// Builds the loop, the delayed next stage and the bind, then wraps them with
            /// MakeAsync; nothing runs until the returned async is started.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                // For over moduleSummaryArray applies AssignModuleRepository to each module in
                // array order, one after another.
                Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1 = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.For(
                    this.@this.moduleSummaryArray, 
                    new h.ae.Container.AssignModuleRepository(repositoryMap));

                // Delay keeps MarkCommonRepositoriesStep from running until this point is reached,
                // so it sees Repository already set on every module.
                Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> fuckedDelay = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(
                    new h.ae.Container.MarkCommonRepositoriesStep(this.@this, repositoryMap));

                Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2 = new h.ae.Container.AssignContinuation(fuckedDelay);

                // Yields an async that runs the assignment loop, then the continuation, then the
                // delayed common-flag stage.
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new h.ae.Container.AssignBind(computation1, part2));
            }
        }

        /// <summary>
        /// Second stage: sets IsCommon on every repository view model, then continues with object
        /// counting.
        /// </summary>
        [System.Serializable]
        internal sealed class MarkCommonRepositoriesStep : 
            Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Vallavan.Prism.ViewModel.WorkspaceModulesViewModel @this;
            public System.Collections.Generic.Dictionary<Vallavan.FileSystem.FilePath, Vallavan.Prism.Mvvm.ViewModels.Git.RepositoryViewModel> repositoryMap;

            internal MarkCommonRepositoriesStep(Vallavan.Prism.ViewModel.WorkspaceModulesViewModel @this, System.Collections.Generic.Dictionary<Vallavan.FileSystem.FilePath, Vallavan.Prism.Mvvm.ViewModels.Git.RepositoryViewModel> repositoryMap)
            {
                this.@this = @this;
                this.repositoryMap = repositoryMap;
            }

            /// <summary>
            /// The common flag depends only on how many distinct repository paths were mapped, not
            /// on how many modules share them.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                // Example: three modules all under one root give one key and true; modules under
                // two different roots give two keys and false; no mapped repositories gives false.
                bool isSingleRepository = repositoryMap.Keys.Count == 1;

                // Every repository view model in the map receives the same flag value.
                Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1 = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.For(
                    repositoryMap.Values,
                    new h.ae.Container.SetRepositoryCommonFlag(isSingleRepository));

                // The same flag is captured for CountObjectsStep, which sets CommonRepository from
                // it without recounting the map.
                Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> fuckedDelay = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(
                    new h.ae.Container.CountObjectsStep(this.@this, repositoryMap, isSingleRepository));

                Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2 = new h.ae.Container.MarkCommonContinuation(fuckedDelay);

                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new h.ae.Container.MarkCommonBind(computation1, part2));
            }
        }

        /// <summary>
        /// Per-repository function that writes the precomputed single-repository flag to IsCommon.
        /// </summary>
        [System.Serializable]
        internal sealed class SetRepositoryCommonFlag : 
            Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.Mvvm.ViewModels.Git.RepositoryViewModel, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            public bool isSingleRepository;

            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SetRepositoryCommonFlag(bool isSingleRepository)
            {
                this.isSingleRepository = isSingleRepository;
            }

            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Vallavan.Prism.Mvvm.ViewModels.Git.RepositoryViewModel repo)
            {
                // Both values are set, so a repository flagged in an earlier run is cleared again
                // when more than one repository is now present.
                repo.IsCommon = isSingleRepository;
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Continuation for the common-flag bind: returns the delayed object-counting stage once
        /// the flag loop has finished.
        /// </summary>
        [System.Serializable]
        internal sealed class MarkCommonContinuation : 
            Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2;

            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal MarkCommonContinuation(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2)
            {
                this.computation2 = computation2;
            }

            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                return computation2;
            }
        }

        /// <summary>
        /// Sequences the common-flag loop before the object-counting stage within one async
        /// activation.
        /// </summary>
        [System.Serializable]
        internal sealed class MarkCommonBind : 
            Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2;

            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal MarkCommonBind(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation1, part2);
            }
        }

        /// <summary>
        /// Third stage: publishes the common repository on the view model, counts indexed objects
        /// per module and type, then continues with ApplyObjectCountsStep.
        /// </summary>
        [System.Serializable]
        internal sealed class CountObjectsStep : 
            Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Vallavan.Prism.ViewModel.WorkspaceModulesViewModel @this;
            public System.Collections.Generic.Dictionary<Vallavan.FileSystem.FilePath, Vallavan.Prism.Mvvm.ViewModels.Git.RepositoryViewModel> repositoryMap;
            public bool isSingleRepository;

            internal CountObjectsStep(Vallavan.Prism.ViewModel.WorkspaceModulesViewModel @this, System.Collections.Generic.Dictionary<Vallavan.FileSystem.FilePath, Vallavan.Prism.Mvvm.ViewModels.Git.RepositoryViewModel> repositoryMap, bool isSingleRepository)
            {
                this.@this = @this;
                this.repositoryMap = repositoryMap;
                this.isSingleRepository = isSingleRepository;
            }

            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                // The view model is read through the contents of the ref cell held by the owner;
                // CheckThis throws if that reference is still null.
                Vallavan.Prism.ViewModel.WorkspaceModulesViewModel this4 = Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<Vallavan.Prism.ViewModel.WorkspaceModulesViewModel>(this.@this.@this.contents);
                
                // First is reached only when the map holds exactly one entry, so it cannot fail on
                // an empty map here.
                if (isSingleRepository)
                {
                    Vallavan.Prism.ViewModel.WorkspaceModulesViewModel this5 = this4;
                    Vallavan.Prism.Mvvm.ViewModels.Git.RepositoryViewModel first = System.Linq.Enumerable.First(repositoryMap).Value;
                    this5.CommonRepository = first;
                }
                else
                {
                    Vallavan.Prism.ViewModel.WorkspaceModulesViewModel this6 = this4;
                    // With zero or several repositories there is no single common one, so any
                    // earlier value is cleared.
                    this6.CommonRepository = null;
                }

                // Fresh per run: keyed by module id, each value is a fixed-length array of counts
                // indexed by object type.
                System.Collections.Generic.Dictionary<System.Guid, int[]> metricsByModule = new System.Collections.Generic.Dictionary<System.Guid, int[]>();

                // Every indexed object symbol is visited once, sequentially, and tallied into
                // metricsByModule.
                Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1 = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.For(
                    this.@this.workspaceService.Symbols.Objects, 
                    new h.ae.Container.CountModuleObject(metricsByModule));

                // The tallies are handed on only after the counting loop has finished.
                Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> fuckedDelay = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(
                    new h.ae.Container.ApplyObjectCountsStep(this.@this, metricsByModule));

                Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2 = new h.ae.Container.CountContinuation(fuckedDelay);

                // Yields an async that runs the counting loop, then the continuation, then the
                // delayed apply stage.
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new h.ae.Container.CountBind(computation1, part2));
            }
        }

        /// <summary>
        /// Per-object function that increments the count for the object's type within its module's
        /// array.
        /// </summary>
        [System.Serializable]
        internal sealed class CountModuleObject : 
            Microsoft.FSharp.Core.FSharpFunc<Vallavan.Index.Symbol.ObjectSymbolIndexNode, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            public System.Collections.Generic.Dictionary<System.Guid, int[]> metricsByModule;

            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal CountModuleObject(System.Collections.Generic.Dictionary<System.Guid, int[]> metricsByModule)
            {
                this.metricsByModule = metricsByModule;
            }

            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Vallavan.Index.Symbol.ObjectSymbolIndexNode node)
            {
                // The name reference's type enum value is used directly as the array index, so it
                // must lie between 0 and 20 or indexing throws.
                int objectTypeIndex = (int)node.NameReference.Type;
                int[] metrics = null;

                // Example: a module with objects of types 2, 2 and 5 first gets a new array with
                // slot 2 at 1, then slot 2 rises to 2, then slot 5 becomes 1.
                if (metricsByModule.TryGetValue(node.ModuleId, out metrics))
                {
                    metrics[objectTypeIndex]++;
                    return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }

                // A module seen for the first time gets a new 21-slot zeroed array with its first
                // object already counted.
                int[] newMetrics = Microsoft.FSharp.Collections.ArrayModule.ZeroCreate<int>(21);
                newMetrics[objectTypeIndex] = 1;
                metricsByModule[node.ModuleId] = newMetrics;
                
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Continuation for the counting bind: returns the delayed apply stage after the counting
        /// loop ends.
        /// </summary>
        [System.Serializable]
        internal sealed class CountContinuation : 
            Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2;

            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal CountContinuation(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2)
            {
                this.computation2 = computation2;
            }

            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                return computation2;
            }
        }

        /// <summary>
        /// Sequences the object-counting loop before the apply stage within one async activation.
        /// </summary>
        [System.Serializable]
        internal sealed class CountBind : 
            Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2;

            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal CountBind(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation1, part2);
            }
        }

        [System.Serializable]
        internal sealed partial class ApplyObjectCountsStep : 
            Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// Owning view model reference carried into the final stage.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Vallavan.Prism.ViewModel.WorkspaceModulesViewModel @this;
            /// <summary>
            /// Per-module object counts built by CountModuleObject, keyed by module id with one
            /// 21-slot array per module.
            /// </summary>
            public System.Collections.Generic.Dictionary<System.Guid, int[]> metricsByModule;
        }
    }
}
