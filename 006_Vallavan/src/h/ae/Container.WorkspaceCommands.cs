/*
 * Holds the small function objects that a workspace view model uses as command bodies, predicates
 * and projections, each being an FSharpFunc whose Invoke carries the logic and whose public fields
 * carry the captured view model, index, ID or computation. Synchronous commands return null as the
 * F# unit value and mostly forward to the context's dialog service or to the view model. The async
 * ones are chains: a body object builds an FSharpAsync with MakeAsync around an await object,
 * whose Bind runs one computation and then hands control to a continuation object, ending in a
 * Success activation. The solution metrics export runs in the order command, operation, body,
 * await, save.
 */
namespace h.ae
{
    internal static partial class Container
    {
        /// <summary>produces a TransitiveOnlyPackageModuleViewModel from a module, with the sorted names of its dependents</summary>
        [global::System.Serializable]
        internal sealed class ToTransitiveOnlyViewModel : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Workspace.Module, global::Vallavan.Prism.ViewModel.TransitiveOnlyPackageModuleViewModel>
        {
            /// <summary>
            /// Index captured at construction; it is used both to find the dependents of a module
            /// and to turn each dependent ID back into a module.
            /// </summary>
            public global::Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ToTransitiveOnlyViewModel(global::Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols)
            {
                this.symbols = symbols;
            }

            /// <summary>
            /// Builds the view model from the module and the names of the modules that depend on
            /// it. The IDs from ModuleDependents go through Choose with TryGetModuleById, which
            /// drops any ID the index cannot resolve. The rest are mapped to names, sorted with F#
            /// string ordering, which is ordinal, and made into a list. Example: dependents {g1,
            /// g2, g3} with g3 unknown and names "b" and "A" give ["A"; "b"], because 'A' (65)
            /// sorts before 'b' (98). An empty dependent set gives an empty list. Two modules with
            /// the same name both stay in the list.
            /// </summary>
            public override global::Vallavan.Prism.ViewModel.TransitiveOnlyPackageModuleViewModel Invoke(global::Vallavan.Workspace.Module md)
            {
                global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Workspace.Module, string> mapping = ModuleName.Instance;

                // A fresh chooser is created on each call because it has to capture the same index
                // that this object holds.
                global::Microsoft.FSharp.Core.FSharpFunc<global::System.Guid, global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Workspace.Module>> chooser = new TryGetModuleById(symbols);

                // Dependents of md are looked up by md.Id, so only the ID of the module matters
                // for this list.
                global::System.Collections.Immutable.ImmutableHashSet<global::System.Guid> deps = symbols.ModuleDependents(md.Id);

                // Read inside out: Choose, then Map, then Sort, then ToList. Sort has to buffer
                // the whole sequence, so every dependent is resolved before the list is built.
                global::Microsoft.FSharp.Collections.FSharpList<string> depNames = global::Microsoft.FSharp.Collections.SeqModule.ToList<string>(global::Microsoft.FSharp.Collections.SeqModule.Sort<string>(global::Microsoft.FSharp.Collections.SeqModule.Map<global::Vallavan.Workspace.Module, string>(mapping, global::Microsoft.FSharp.Collections.SeqModule.Choose<global::System.Guid, global::Vallavan.Workspace.Module>(chooser, deps))));

                // The module itself is passed through unchanged next to the computed name list.
                return new global::Vallavan.Prism.ViewModel.TransitiveOnlyPackageModuleViewModel(md, depNames);
            }
        }

        /// <summary>resolves a module ID to an Option of Module from the symbol index</summary>
        [global::System.Serializable]
        internal sealed class TryGetModuleById : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Guid, global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Workspace.Module>>
        {
            /// <summary>
            /// Index queried on every call. Any other object holding the same index sees the same
            /// lookups.
            /// </summary>
            public global::Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal TryGetModuleById(global::Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols)
            {
                this.symbols = symbols;
            }

            /// <summary>
            /// Returns the index's option unchanged, so an unknown ID comes back as None, which
            /// Choose then skips.
            /// </summary>
            public override global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Workspace.Module> Invoke(global::System.Guid moduleId)
            {
                return symbols.TryGetModule(moduleId);
            }
        }

        /// <summary>maps a module to its Name</summary>
        [global::System.Serializable]
        internal sealed class ModuleName : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Workspace.Module, string>
        {
            /// <summary>
            /// One shared instance. The function captures nothing, so a single object can serve
            /// every mapping.
            /// </summary>
            internal static readonly ModuleName Instance = new ModuleName();

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ModuleName()
            {
            }

            /// <summary>
            /// Gives the module's Name as stored, which is the key that ToTransitiveOnlyViewModel
            /// sorts by.
            /// </summary>
            public override string Invoke(global::Vallavan.Workspace.Module module)
            {
                return module.Name;
            }
        }

        /// <summary>predicate matching a workspace module view model by its module Id</summary>
        [global::System.Serializable]
        internal sealed class WorkspaceModuleHasId : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.WorkspaceModuleViewModel, bool>
        {
            /// <summary>
            /// ID to match, fixed when the predicate is built. Each ID being searched for needs its
            /// own instance.
            /// </summary>
            public global::System.Guid id;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal WorkspaceModuleHasId(global::System.Guid id)
            {
                this.id = id;
            }

            /// <summary>
            /// Compares the ID of the module wrapped by the view model, not any ID held on the view
            /// model itself.
            /// </summary>
            public override bool Invoke(global::Vallavan.Prism.ViewModel.WorkspaceModuleViewModel viewModel)
            {
                // F# generic equality on Guid compares the values, so two separately created Guids
                // with the same bytes match.
                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<global::System.Guid>(viewModel.Module.Id, id);
            }
        }

        /// <summary>returns true if the unresolved dependency view model's Id equals the given ID</summary>
        [global::System.Serializable]
        internal sealed class UnresolvedDependencyHasId : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.UnresolvedModuleDependencyViewModel, bool>
        {
            /// <summary>
            /// ID the predicate looks for among unresolved dependency view models.
            /// </summary>
            public global::System.Guid id;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal UnresolvedDependencyHasId(global::System.Guid id)
            {
                this.id = id;
            }

            /// <summary>
            /// Matches on the view model's own Id property, not on a wrapped module as
            /// WorkspaceModuleHasId does.
            /// </summary>
            public override bool Invoke(global::Vallavan.Prism.ViewModel.UnresolvedModuleDependencyViewModel viewModel)
            {
                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<global::System.Guid>(viewModel.Id, id);
            }
        }

        /// <summary>maps a PrismFeature to its SortOrder</summary>
        [global::System.Serializable]
        internal sealed class FeatureSortOrder : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.License.PrismFeature, int>
        {
            /// <summary>
            /// One shared stateless instance, used as a key selector when features are ordered by
            /// SortOrder.
            /// </summary>
            internal static readonly FeatureSortOrder Instance = new FeatureSortOrder();

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal FeatureSortOrder()
            {
            }

            /// <summary>
            /// Features that have the same SortOrder compare as equal under this key, so their
            /// relative order depends on the sort that uses it.
            /// </summary>
            public override int Invoke(global::Vallavan.License.PrismFeature feature)
            {
                return feature.SortOrder;
            }
        }

        /// <summary>maps a PrismFeature to its SortOrder</summary>
        [global::System.Serializable]
        internal sealed class OtherFeatureSortOrder : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.License.PrismFeature, int>
        {
            /// <summary>
            /// Second stateless instance with the same projection as FeatureSortOrder, kept as its
            /// own type and singleton.
            /// </summary>
            internal static readonly OtherFeatureSortOrder Instance = new OtherFeatureSortOrder();

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal OtherFeatureSortOrder()
            {
            }

            public override int Invoke(global::Vallavan.License.PrismFeature feature)
            {
                return feature.SortOrder;
            }
        }

        /// <summary>reveals the current object in the object index</summary>
        [global::System.Serializable]
        internal sealed class RevealCurrentObjectIndexNodeCommand : global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// View model whose object index node is revealed. It is a public field set by the code
            /// that builds the command, since no constructor is declared here.
            /// </summary>
            public global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this;

            /// <summary>
            /// The command parameter is ignored, so the command behaves the same whatever the view
            /// passes.
            /// </summary>
            public override global::Microsoft.FSharp.Core.Unit Invoke(object parameter)
            {
                this.@this.RevealCurrentObjectIndexNode();

                // Null is how F# represents the unit value, so returning it means the command
                // finished.
                return null;
            }
        }

        /// <summary>starts a busy cursor at background priority and disposes it right away</summary>
        [global::System.Serializable]
        internal sealed class StartBusyCursor : global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// Shared instance. The command captures no state.
            /// </summary>
            internal static readonly StartBusyCursor Instance = new StartBusyCursor();

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal StartBusyCursor()
            {
            }

            /// <summary>
            /// The busy cursor is started and then disposed at once, so any visible effect is
            /// limited to what Start queues at Background dispatcher priority.
            /// </summary>
            public override global::Microsoft.FSharp.Core.Unit Invoke(object parameter)
            {
                // The priority is passed as Some Background, so the cursor work is queued below
                // input and render priorities.
                global::Vallavan.Prism.BusyCursor.Start(global::Microsoft.FSharp.Core.FSharpOption<global::System.Windows.Threading.DispatcherPriority>.Some(global::System.Windows.Threading.DispatcherPriority.Background)).Dispose();

                return null;
            }
        }

        /// <summary>calls ReopenAsync on the context</summary>
        [global::System.Serializable]
        internal sealed class ReopenCommand : global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// View model whose Context does the reopening. It is assigned from outside, since no
            /// constructor is declared.
            /// </summary>
            public global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this;

            /// <summary>
            /// Hands back the context's async unchanged, without starting it, so nothing reopens
            /// until the caller runs the returned computation.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(object parameter)
            {
                return this.@this.Context.ReopenAsync();
            }
        }

        /// <summary>updates the view choice and, for Object views, navigates to the current object again</summary>
        [global::System.Serializable]
        internal sealed class ChangeViewChoiceBody : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// View model whose view choice is set and whose navigator is used.
            /// </summary>
            public global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this;
            /// <summary>
            /// Choice to apply, captured when the body is built and read when the delayed body
            /// runs.
            /// </summary>
            public global::Vallavan.Prism.ViewModel.PrismViewChoice value;

            /// <summary>
            /// Sets the choice first, then decides whether navigation is needed. In this order the
            /// navigator runs after the view model already reports the new choice.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                this.@this.SetViewChoice(value);

                // Becomes true only for Object and ExtendedObject. Every other choice, Dependency
                // included, leaves it false.
                global::System.Boolean matchVal = false;

                if (value == global::Vallavan.Prism.ViewModel.PrismViewChoice.Object)
                {
                    matchVal = true;
                }
                else if (value == global::Vallavan.Prism.ViewModel.PrismViewChoice.ExtendedObject)
                {
                    matchVal = true;
                }
                else
                {
                    matchVal = false;
                }

                // Object views re-show the current object, so they reload it. Other views complete
                // at once.
                if (matchVal)
                {
                    // ReloadPolicy.Reload asks the navigator to fetch the current object again
                    // instead of reusing what is already shown.
                    global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> c = this.@this.workspaceService.Navigator.GoToCurrentAsync(global::Vallavan.Prism.ReloadPolicy.Reload);

                    // Wraps the navigation in AwaitGoToCurrent. The returned async completes only
                    // after GoToCurrentAsync has finished, and a failure there passes to whoever
                    // awaits this body.
                    return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new AwaitGoToCurrent(c));
                }
                else
                {
                    // Zero is the async that completes at once with unit, used when the choice
                    // needs no navigation.
                    return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
            }
        }

        /// <summary>returns success for unit</summary>
        [global::System.Serializable]
        internal sealed class ViewChoiceDone : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            /// <summary>
            /// Shared final step of the view choice chain. It completes the activation with unit.
            /// </summary>
            internal static readonly ViewChoiceDone Instance = new ViewChoiceDone();

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ViewChoiceDone()
            {
            }

            /// <summary>
            /// Success passes the unit result (null) to the activation's continuation, which ends
            /// this async chain.
            /// </summary>
            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
            {
                return global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>.Success(ctxt, null);
            }
        }

        /// <summary>ignores unit and creates an async computation returning success unit</summary>
        [global::System.Serializable]
        internal sealed class ViewChoiceContinue : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// Shared continuation run after the navigation finishes. It only finishes the chain.
            /// </summary>
            internal static readonly ViewChoiceContinue Instance = new ViewChoiceContinue();

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ViewChoiceContinue()
            {
            }

            /// <summary>
            /// Discards the navigation's unit result and builds the async that completes through
            /// ViewChoiceDone.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(ViewChoiceDone.Instance);
            }
        }

        /// <summary>awaits computation then passes result to next async step</summary>
        [global::System.Serializable]
        internal sealed class AwaitGoToCurrent : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            /// <summary>
            /// Navigation async awaited by this step. It is hidden from the debugger's variable
            /// views.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal AwaitGoToCurrent(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation)
            {
                this.computation = computation;
            }

            /// <summary>
            /// Bind runs the captured computation inside the current activation, so cancellation
            /// and errors flow through ctxt, and then calls ViewChoiceContinue with its result.
            /// </summary>
            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
            {
                // ViewChoiceContinue only completes. The whole chain's result is therefore just
                // the end of the navigation.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>(ctxt, this.computation, ViewChoiceContinue.Instance);
            }
        }

        /// <summary>true when the item is a view choice other than the current one, or the dependency view</summary>
        [global::System.Serializable]
        internal sealed class IsViewChoiceChange<T> : global::Microsoft.FSharp.Core.FSharpFunc<T, bool>
        {
            /// <summary>
            /// View model whose current prismViewChoice the candidate is compared against.
            /// </summary>
            public global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this;

            /// <summary>
            /// Serves as a can-run check: it accepts only items that are a PrismViewChoice and
            /// would change the view, with Dependency always accepted.
            /// </summary>
            public override bool Invoke(T x)
            {
                // tryCastAs gives a value option. Items of any other type, or null, take the false
                // branch.
                global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Prism.ViewModel.PrismViewChoice> choice = global::Vallavan.Basis.TypeOperations.tryCastAs<global::Vallavan.Prism.ViewModel.PrismViewChoice>(x);

                if (choice.IsSome)
                {
                    global::Vallavan.Prism.ViewModel.PrismViewChoice selected = choice.Value;

                    // True if the choice differs from the current one; otherwise true only when it
                    // is Dependency. Example: current Object and item Object gives false, current
                    // Dependency and item Dependency gives true, current Object and item
                    // Dependency gives true.
                    return selected != this.@this.prismViewChoice ? true : selected == global::Vallavan.Prism.ViewModel.PrismViewChoice.Dependency;
                }
                else
                {
                    // A parameter that is not a PrismViewChoice can never run the command.
                    return false;
                }
            }
        }

        /// <summary>changes the view choice when the item is a view choice</summary>
        [global::System.Serializable]
        internal sealed class ChangeViewChoiceHandler<T> : global::Microsoft.FSharp.Core.FSharpFunc<T, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// View model whose ChangeViewChoiceAsync is called once the parameter is known to be a
            /// choice.
            /// </summary>
            public global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this;

            /// <summary>
            /// Returns a delayed async. The cast and the call to ChangeViewChoiceAsync happen only
            /// when the result is run, not when Invoke returns.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(T x)
            {
                // The item is captured in the body object so the delayed step can read it when it
                // runs.
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Microsoft.FSharp.Core.Unit>(new ChangeViewChoiceHandlerBody<T>(this.@this, x));
            }
        }

        /// <summary>inner delayed computation: changes the view choice if the item is one</summary>
        [global::System.Serializable]
        internal sealed class ChangeViewChoiceHandlerBody<T> : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// View model passed on from ChangeViewChoiceHandler.
            /// </summary>
            public global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this;
            /// <summary>
            /// Command parameter, which may be of any type. It is checked only when the body runs.
            /// </summary>
            public T x;
      internal ChangeViewChoiceHandlerBody(global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this, T x) { this.@this = @this; this.x = x; }

            /// <summary>
            /// Repeats the cast from IsViewChoiceChange on its own and does not rely on that check
            /// having passed, so a non-choice item finishes without doing anything.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                // Same tryCastAs test as in IsViewChoiceChange. The two decide on the same item in
                // the same way.
                global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Prism.ViewModel.PrismViewChoice> choice = global::Vallavan.Basis.TypeOperations.tryCastAs<global::Vallavan.Prism.ViewModel.PrismViewChoice>(this.x);

                if (choice.IsSome)
                {
                    global::Vallavan.Prism.ViewModel.PrismViewChoice selected = choice.Value;

                    // ChangeViewChoiceAsync only builds an async here. Awaiting it in the next
                    // step is what actually runs the change.
                    global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> c = this.@this.ChangeViewChoiceAsync(selected);

                    // AwaitChangeViewChoice binds the change and then completes through
                    // ViewChoiceHandlerContinue, so this async ends when the change ends.
                    return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new AwaitChangeViewChoice(c));
                }
                else
                {
                    // Non-choice items complete at once with unit.
                    return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
            }
        }

        /// <summary>returns success for unit</summary>
        [global::System.Serializable]
        internal sealed class ViewChoiceHandlerDone : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            /// <summary>
            /// Shared final step of the handler chain. It completes with unit.
            /// </summary>
            internal static readonly ViewChoiceHandlerDone Instance = new ViewChoiceHandlerDone();

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ViewChoiceHandlerDone()
            {
            }

            /// <summary>
            /// Hands the unit result (null) to the activation's success continuation.
            /// </summary>
            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
            {
                return global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>.Success(ctxt, null);
            }
        }

        /// <summary>ignores unit and creates an async computation returning success unit</summary>
        [global::System.Serializable]
        internal sealed class ViewChoiceHandlerContinue : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// Shared continuation after ChangeViewChoiceAsync. It discards the result and
            /// finishes.
            /// </summary>
            internal static readonly ViewChoiceHandlerContinue Instance = new ViewChoiceHandlerContinue();

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ViewChoiceHandlerContinue()
            {
            }

            /// <summary>
            /// Builds the async that ends in ViewChoiceHandlerDone.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(ViewChoiceHandlerDone.Instance);
            }
        }

        /// <summary>awaits computation then passes result to next async step</summary>
        [global::System.Serializable]
        internal sealed class AwaitChangeViewChoice : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            /// <summary>
            /// The ChangeViewChoiceAsync computation that this step awaits.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal AwaitChangeViewChoice(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation)
            {
                this.computation = computation;
            }

            /// <summary>
            /// Bind runs the view choice change within ctxt and then continues with
            /// ViewChoiceHandlerContinue. Exceptions or cancellation from the change go to ctxt's
            /// handlers.
            /// </summary>
            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
            {
                return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>(ctxt, this.computation, ViewChoiceHandlerContinue.Instance);
            }
        }

        /// <summary>true when there is a current object reference</summary>
        [global::System.Serializable]
        internal sealed class HasCurrentObjectReference : global::Microsoft.FSharp.Core.FSharpFunc<object, bool>
        {
            /// <summary>
            /// View model whose workspace service holds the current object reference.
            /// </summary>
            public global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this;

            /// <summary>
            /// Serves as a can-run check. It reads the reference each time it is called, so the
            /// answer follows the latest navigation.
            /// </summary>
            public override bool Invoke(object parameter)
            {
                // Only null counts as no current object. Any non-null reference makes this true.
                return this.@this.workspaceService.CurrentObjectReference != null;
            }
        }

        /// <summary>shows the Go To Position dialog via the context's dialog service</summary>
        [global::System.Serializable]
        internal sealed class GoToPositionCommand : global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// View model whose context dialog service shows the dialog.
            /// </summary>
            public global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this;

            /// <summary>
            /// Ignores the parameter. The dialog is opened through the context's
            /// WorkspaceDialogService, not through the workspace service.
            /// </summary>
            public override global::Microsoft.FSharp.Core.Unit Invoke(object parameter)
            {
                this.@this.Context.WorkspaceDialogService.GoToPositionDialog();

                return null;
            }
        }

        /// <summary>shows the Go To Path dialog via the context's dialog service</summary>
        [global::System.Serializable]
        internal sealed class GoToPrismPathCommand : global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// View model whose context dialog service shows the path dialog.
            /// </summary>
            public global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this;

            public override global::Microsoft.FSharp.Core.Unit Invoke(object parameter)
            {
                this.@this.Context.WorkspaceDialogService.GoToPrismPathDialog();

                return null;
            }
        }

        /// <summary>shows the Search Palette dialog with an empty filter</summary>
        [global::System.Serializable]
        internal sealed class SearchPaletteCommand : global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// View model whose context dialog service shows the palette.
            /// </summary>
            public global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this;

            public override global::Microsoft.FSharp.Core.Unit Invoke(object parameter)
            {
                // An empty list opens the palette without a mode filter.
                // SearchPaletteWithModeCommand passes one entry instead.
                this.@this.Context.WorkspaceDialogService.SearchPaletteDialog(global::Microsoft.FSharp.Collections.FSharpList<string>.Empty);

                return null;
            }
        }

        /// <summary>toggles the IsExpanded flag on the root ObjectIndexNode</summary>
        [global::System.Serializable]
        internal sealed class ToggleObjectIndexCommand : global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// View model whose objectIndex node is toggled. Set through the constructor.
            /// </summary>
            public global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ToggleObjectIndexCommand(global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Flips the current state, so running the command twice in a row leaves the node as it
            /// was.
            /// </summary>
            public override global::Microsoft.FSharp.Core.Unit Invoke(object parameter)
            {
                // Reads and writes the same IsExpanded property. Any change notification it raises
                // comes from the node itself.
                this.@this.objectIndex.IsExpanded = !this.@this.objectIndex.IsExpanded;

                return null;
            }
        }

        /// <summary>shows the Search Palette dialog, filtered by the given mode if it is a string</summary>
        [global::System.Serializable]
        internal sealed class SearchPaletteWithModeCommand : global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// View model whose context dialog service opens the palette.
            /// </summary>
            public global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this;

            /// <summary>
            /// The parameter selects the palette mode. Only a string is used.
            /// </summary>
            public override global::Microsoft.FSharp.Core.Unit Invoke(object mode)
            {
                global::Microsoft.FSharp.Collections.FSharpList<string> c;

                // The as-cast gives null for a null parameter and for any non-string, and both
                // cases take the empty-list branch.
                global::System.String modeText = mode as global::System.String;

                if (modeText != null)
                {
                    global::System.String kind = modeText;

                    // Builds a one-item list holding the string unchanged. Example: parameter
                    // "Types" gives ["Types"].
                    c = global::Microsoft.FSharp.Collections.FSharpList<string>.Cons(kind, global::Microsoft.FSharp.Collections.FSharpList<string>.Empty);
                }
                else
                {
                    // No mode filter: the same empty list that SearchPaletteCommand passes.
                    c = global::Microsoft.FSharp.Collections.FSharpList<string>.Empty;
                }

                // The mode list is passed on as is. How an entry is read is left to the dialog
                // service.
                this.@this.Context.WorkspaceDialogService.SearchPaletteDialog(c);

                return null;
            }
        }

        /// <summary>shows the Pinned Search dialog, filtered by the given mode if it is a string</summary>
        [global::System.Serializable]
        internal sealed class PinnedSearchCommand : global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// View model whose context dialog service opens the pinned search dialog.
            /// </summary>
            public global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this;

            /// <summary>
            /// Builds the mode list the same way as SearchPaletteWithModeCommand, but opens the
            /// pinned search dialog.
            /// </summary>
            public override global::Microsoft.FSharp.Core.Unit Invoke(object mode)
            {
                global::Microsoft.FSharp.Collections.FSharpList<string> c;

                // Non-string or null parameters give an empty list.
                global::System.String modeText = mode as global::System.String;

                if (modeText != null)
                {
                    global::System.String kind = modeText;

                    c = global::Microsoft.FSharp.Collections.FSharpList<string>.Cons(kind, global::Microsoft.FSharp.Collections.FSharpList<string>.Empty);
                }
                else
                {
                    c = global::Microsoft.FSharp.Collections.FSharpList<string>.Empty;
                }

                // Passes zero or one mode entries to the pinned search dialog.
                this.@this.Context.WorkspaceDialogService.PinnedSearchDialog(c);

                return null;
            }
        }

        /// <summary>goes to the current object</summary>
        [global::System.Serializable]
        internal sealed class GoToCurrentObjectCommand : global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// View model that performs the navigation. Assigned from outside, since no constructor
            /// is declared.
            /// </summary>
            public global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this;

            public override global::Microsoft.FSharp.Core.Unit Invoke(object parameter)
            {
                this.@this.GoToCurrentObject();

                return null;
            }
        }

        /// <summary>opens the Free Text Search dialog with the requested scope</summary>
        [global::System.Serializable]
        internal sealed class FreeTextSearchCommand : global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// View model whose context dialog service opens the free text search.
            /// </summary>
            public global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this;

            /// <summary>
            /// The parameter may be a boxed SearchScopeEnum. Anything else falls back to the
            /// default scope.
            /// </summary>
            public override global::Microsoft.FSharp.Core.Unit Invoke(object s)
            {
                // A boxed enum value is unboxed and used. null, strings or other types give
                // AllObjects.
                global::Vallavan.Prism.ViewModel.SearchScopeEnum scope = s is global::Vallavan.Prism.ViewModel.SearchScopeEnum ? (global::Vallavan.Prism.ViewModel.SearchScopeEnum)s : global::Vallavan.Prism.ViewModel.SearchScopeEnum.AllObjects;

                // Opens the dialog with the chosen scope, so the command never fails on a bad
                // parameter.
                this.@this.Context.WorkspaceDialogService.FreeTextSearchDialog(scope);

                return null;
            }
        }

        /// <summary>explores the current workspace path</summary>
        [global::System.Serializable]
        internal sealed class ExploreWorkspacePathCommand : global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// View model whose workspace service dialog service does the exploring. Set through
            /// the constructor.
            /// </summary>
            public global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ExploreWorkspacePathCommand(global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Unlike the dialog commands above, this goes through
            /// workspaceService.WorkspaceDialogService, not Context.
            /// </summary>
            public override global::Microsoft.FSharp.Core.Unit Invoke(object parameter)
            {
                this.@this.workspaceService.WorkspaceDialogService.ExploreWorkspacePath();

                return null;
            }
        }

        /// <summary>shows a save-file dialog for Excel, then starts the solution metrics report as an operation</summary>
        [global::System.Serializable]
        internal sealed class SaveSolutionMetricsCommand : global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// View model that supplies the dialog service, the operations list and the logger.
            /// </summary>
            public global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal SaveSolutionMetricsCommand(global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Asks for a target file first. The export is queued only after a file is chosen, so
            /// cancelling leaves nothing started.
            /// </summary>
            public override global::Microsoft.FSharp.Core.Unit Invoke(object parameter)
            {
                // The dialog service is reached through CheckThis on the view model's self
                // reference. F# uses CheckThis to reject a self reference read before construction
                // has finished. The filter string limits the choice to *.xlsx files, and the last
                // two arguments are null.
                global::Microsoft.FSharp.Core.FSharpOption<global::System.IO.FileInfo> fi = global::Vallavan.Prism.DialogServiceExtensions.TrySaveFileDialog(global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<global::Vallavan.Prism.ViewModel.WorkspaceViewModel>(this.@this.@this.contents).Context.DialogService, "Save solution metrics to Excel file", ".xlsx", "Excel files (*.xlsx)|*.xlsx", null, null);

                // A null option is F# None, which means the dialog gave no file.
                global::System.Boolean matchVal = fi == null;

                if (matchVal)
                {
                    return null;
                }
                else
                {
                    // Unwraps the chosen FileInfo. Only its FullName is used later.
                    global::System.IO.FileInfo fi2 = fi.Value;

                    // The start function receives the operation view model, so the report can
                    // report progress through that operation.
                    global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.Mvvm.ViewModels.Operation.OperationViewModel, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> startFn = new SaveSolutionMetricsOperation(this.@this, fi2);

                    // StartOperation registers and starts the work on the workspace's operations
                    // list with the view model's logger. The title is set on the returned
                    // operation after it has been started.
                    global::Vallavan.Prism.ViewModel.OperationsViewModelMapExtensions.StartOperation(this.@this.workspaceService.Operations, startFn, this.@this.logger, null, null, null).GeneralTitle = "Saving solution metrics (Excel)";

                    return null;
                }
            }
        }

        /// <summary>creates the delayed solution metrics computation for an operation</summary>
        [global::System.Serializable]
        internal sealed class SaveSolutionMetricsOperation : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.Mvvm.ViewModels.Operation.OperationViewModel, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// View model whose workspace service supplies the symbol index for the report.
            /// </summary>
            public global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this;
            /// <summary>
            /// Target file chosen in the save dialog.
            /// </summary>
            public global::System.IO.FileInfo fi;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal SaveSolutionMetricsOperation(global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this, global::System.IO.FileInfo fi)
            {
                this.@this = @this;
                this.fi = fi;
            }

            /// <summary>
            /// Called by StartOperation with the operation view model. Returns a delayed async, so
            /// nothing happens until the operation runs it.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Operation.OperationViewModel op)
            {
                // Delay postpones building the report options until the computation starts, so the
                // options use the operation's handler at that moment.
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Microsoft.FSharp.Core.Unit>(new SaveSolutionMetricsBody(this.@this, this.fi, op));
            }
        }

        /// <summary>builds the report options with the operation's progress handler, yields briefly, then saves the report</summary>
        [global::System.Serializable]
        internal sealed class SaveSolutionMetricsBody : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// View model that supplies the symbols.
            /// </summary>
            public global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this;
            public global::System.IO.FileInfo fi;
            /// <summary>
            /// Operation whose ProgressHandler the report writes to.
            /// </summary>
            public global::Vallavan.Prism.Mvvm.ViewModels.Operation.OperationViewModel op;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal SaveSolutionMetricsBody(global::Vallavan.Prism.ViewModel.WorkspaceViewModel @this, global::System.IO.FileInfo fi, global::Vallavan.Prism.Mvvm.ViewModels.Operation.OperationViewModel op)
            {
                this.@this = @this;
                this.fi = fi;
                this.op = op;
            }

            /// <summary>
            /// Builds the options, then awaits a short sleep before saving, so the file write comes
            /// after the async has yielded instead of running while the operation is still
            /// starting.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                // The options combine the full path of the file, the current symbol index and the
                // operation's progress handler. Symbols is read here, before the sleep.
                global::Vallavan.Prism.Reporting.SolutionMetricsReport.Options options = new global::Vallavan.Prism.Reporting.SolutionMetricsReport.Options(this.fi.FullName, this.@this.workspaceService.Symbols, this.op.ProgressHandler);

                // Sleep(1) waits about 1 millisecond, which is enough to make the computation
                // yield to the scheduler.
                global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation = global::Microsoft.FSharp.Control.FSharpAsync.Sleep(1);

                // AwaitSaveSolutionMetrics binds the sleep and then runs SaveSolutionMetricsExcel
                // with these options.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new AwaitSaveSolutionMetrics(options, computation));
            }
        }

        /// <summary>saves the Excel file and reveals it in the file explorer</summary>
        [global::System.Serializable]
        internal sealed class SaveSolutionMetricsExcel : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// Report options carrying the path, the symbols and the progress handler.
            /// </summary>
            public global::Vallavan.Prism.Reporting.SolutionMetricsReport.Options options;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal SaveSolutionMetricsExcel(global::Vallavan.Prism.Reporting.SolutionMetricsReport.Options options)
            {
                this.options = options;
            }

            /// <summary>
            /// Runs synchronously once the sleep has finished. The file is written before the
            /// explorer is asked to show it.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                // Writes the workbook to options.FileName. If it throws, the reveal is skipped and
                // the exception flows into the async and so to the operation.
                global::Vallavan.Prism.Reporting.SolutionMetricsReport.saveExcelFile(this.options);

                // Reveals the same path that was just written, so the user sees the new file.
                global::Vallavan.Basis.Shell.revealInFileExplorer(this.options.FileName);

                // Completes the async with unit once both steps are done.
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>awaits the computation, then saves the Excel file</summary>
        [global::System.Serializable]
        internal sealed class AwaitSaveSolutionMetrics : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            /// <summary>
            /// Options passed to SaveSolutionMetricsExcel after the await.
            /// </summary>
            public global::Vallavan.Prism.Reporting.SolutionMetricsReport.Options options;

            /// <summary>
            /// The short sleep awaited before the save. It is hidden from the debugger's variable
            /// views.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal AwaitSaveSolutionMetrics(global::Vallavan.Prism.Reporting.SolutionMetricsReport.Options options, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation)
            {
                this.options = options;
                this.computation = computation;
            }

            /// <summary>
            /// Bind runs the sleep within ctxt and then builds and runs the save step. Cancelling
            /// during the sleep stops the chain before any file is written.
            /// </summary>
            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
            {
                // A new SaveSolutionMetricsExcel is created on each invocation, so each run
                // carries its own options.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>(ctxt, this.computation, new SaveSolutionMetricsExcel(this.options));
            }
        }
    }
}
