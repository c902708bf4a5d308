/*
 * Builds dependency-kind filter view models for an object usage list, opens the usages window for
 * an object in two directions, draws a procedure's scope label, and loads a procedure's source
 * text asynchronously and copies it to the clipboard. Each class is an F# function object whose
 * public fields hold the values it was created with. For filters, AddKindFilter creates each
 * filter and subscribes to its PropertyChanged event through the add, remove and delegate-factory
 * objects below, so that selecting a filter calls onKindFilterChanged on the list. For source
 * text, GetProcedureSourceAsync looks up the file, BindProcedureSourceFile passes it to
 * ReadProcedureSourceFile, and BindProcedureSourceText passes the text to SliceProcedureSource,
 * which cuts out sourceRange. Most of the work here reaches the workspace by dereferencing a
 * weakWorkspace reference at the moment it runs.
 */
namespace h.ae {
    internal static partial class Container {

        internal sealed partial class AddKindFilter : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<   int, global::System.Tuple<string, int>, global::Microsoft.FSharp.Core.Unit> {
            /// <summary>
            /// Creates one filter for a (kind, s) pair. The tooltip and icon are looked up from the
            /// kind, and s is passed on as the fourth constructor argument. The filter's
            /// PropertyChanged event is hooked up before the filter is added to either list, so a
            /// selection change made later through the UI already reaches onKindFilterChanged. The
            /// index alone decides which of the two collections gets the filter.
            /// </summary>
            public override global::Microsoft.FSharp.Core.Unit Invoke(int index, global::System.Tuple<string, int> tupledArg) {
                global::System.String kind = tupledArg.Item1;
                global::System.Int32 s = tupledArg.Item2;
                global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.DependencyKindFilterViewModel filter = new global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.DependencyKindFilterViewModel(kind, global::Vallavan.Prism.ViewModel.DependencyKindLabels.toolTipOf(kind), global::Vallavan.Prism.ViewModel.DependencyKindLabels.iconOf(kind), s);
                // Wraps the filter's PropertyChanged event as an F# event, built from an add
                // function, a remove function and a delegate factory, and subscribes
                // OnKindFilterSelectionChanged to it. Add and remove each capture this same filter
                // instance, so subscribing and unsubscribing act on one event.
                global::Microsoft.FSharp.Control.CommonExtensions.AddToObservable<global::System.ComponentModel.PropertyChangedEventArgs>(((global::System.IObservable<global::System.ComponentModel.PropertyChangedEventArgs>)(global::Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<global::System.ComponentModel.PropertyChangedEventHandler, global::System.ComponentModel.PropertyChangedEventArgs>(((global::Microsoft.FSharp.Core.FSharpFunc<global::System.ComponentModel.PropertyChangedEventHandler, global::Microsoft.FSharp.Core.Unit>)(new global::h.ae.Container.AddKindFilterPropertyChanged(filter))), ((global::Microsoft.FSharp.Core.FSharpFunc<global::System.ComponentModel.PropertyChangedEventHandler, global::Microsoft.FSharp.Core.Unit>)(new global::h.ae.Container.RemoveKindFilterPropertyChanged(filter))), ((global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpFunc<global::System.Object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.ComponentModel.PropertyChangedEventArgs, global::Microsoft.FSharp.Core.Unit>>, global::System.ComponentModel.PropertyChangedEventHandler>)global::h.ae.Container.CreateKindFilterPropertyChangedHandler.Instance)))), ((global::Microsoft.FSharp.Core.FSharpFunc<global::System.ComponentModel.PropertyChangedEventArgs, global::Microsoft.FSharp.Core.Unit>)(new global::h.ae.Container.OnKindFilterSelectionChanged(this.@this, filter))));
                // The comparison is strict. With primaryKindFilterCount = 3, indices 0, 1 and 2 go
                // to kindFilters and index 3 onward goes to moreKindFilters. A count of 0 sends
                // every filter to moreKindFilters.
                if (index < this.@this.primaryKindFilterCount) {
                    ((global::System.Collections.ObjectModel.Collection<global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.DependencyKindFilterViewModel>)(this.@this.kindFilters)).Add(filter);
                } else {
                    ((global::System.Collections.ObjectModel.Collection<global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.DependencyKindFilterViewModel>)(this.@this.moreKindFilters)).Add(filter);
                }
                // F# unit is represented as null here.
                return null;
            }
        }


        /// <summary>
        /// The add half of the filter's event wrapper. It attaches the delegate made by
        /// CreateKindFilterPropertyChangedHandler to one filter's PropertyChanged event.
        /// </summary>
        [global::System.Serializable]
        internal sealed class AddKindFilterPropertyChanged : global::Microsoft.FSharp.Core.FSharpFunc<global::System.ComponentModel.PropertyChangedEventHandler, global::Microsoft.FSharp.Core.Unit> {
            /// <summary>
            /// The filter whose PropertyChanged event is hooked. It is set once by the constructor.
            /// </summary>
            public global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.DependencyKindFilterViewModel filter;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal AddKindFilterPropertyChanged(global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.DependencyKindFilterViewModel filter) {
                this.filter = filter;
            }
            /// <summary>
            /// Adds the handler when the event wrapper gains a subscriber; RemoveKindFilterPropertyChanged removes the same
            /// delegate, so both must act on the same filter instance.
            /// </summary>
            public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.ComponentModel.PropertyChangedEventHandler eventDelegate) {
                    ((global::System.ComponentModel.INotifyPropertyChanged)(this.filter)).PropertyChanged += eventDelegate;
                return null;
            }
        }


        /// <summary>
        /// The remove half of the filter's event wrapper. Removing a handler from a .NET event only
        /// succeeds with a delegate equal to the one that was added, so this must receive the same
        /// delegate that AddKindFilterPropertyChanged attached to the same filter.
        /// </summary>
        [global::System.Serializable]
        internal sealed class RemoveKindFilterPropertyChanged : global::Microsoft.FSharp.Core.FSharpFunc<global::System.ComponentModel.PropertyChangedEventHandler, global::Microsoft.FSharp.Core.Unit> {
            public global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.DependencyKindFilterViewModel filter;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal RemoveKindFilterPropertyChanged(global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.DependencyKindFilterViewModel filter) {
                this.filter = filter;
            }
            /// <summary>
            /// Detaches the given delegate from the filter's PropertyChanged event. Removing a
            /// delegate that was never attached does nothing.
            /// </summary>
            public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.ComponentModel.PropertyChangedEventHandler eventDelegate) {
                    ((global::System.ComponentModel.INotifyPropertyChanged)(this.filter)).PropertyChanged -= eventDelegate;
                return null;
            }
        }


        /// <summary>
        /// Adapts a curried F# callback, which takes the sender and then the event args, into an
        /// ordinary two-argument method. Its Invoke method can then back a
        /// PropertyChangedEventHandler delegate.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Serializable]
        internal sealed class KindFilterPropertyChangedInvoker {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<global::System.Object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.ComponentModel.PropertyChangedEventArgs, global::Microsoft.FSharp.Core.Unit>> callback;
            public KindFilterPropertyChangedInvoker(global::Microsoft.FSharp.Core.FSharpFunc<global::System.Object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.ComponentModel.PropertyChangedEventArgs, global::Microsoft.FSharp.Core.Unit>> callback) {
                this.callback = callback;
            }
            internal void Invoke(global::System.Object sender, global::System.ComponentModel.PropertyChangedEventArgs e) {
                // InvokeFast applies both arguments in one call when the callback supports
                // two-argument invocation. Otherwise it applies them one at a time. The result is
                // the same either way.
                global::Microsoft.FSharp.Core.FSharpFunc<global::System.Object, global::System.ComponentModel.PropertyChangedEventArgs>.InvokeFast<global::Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
            }
        }


        /// <summary>
        /// The delegate factory given to the event wrapper. For each subscription it turns the F#
        /// callback into a PropertyChangedEventHandler, which is the type the filter's event
        /// accepts.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CreateKindFilterPropertyChangedHandler : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpFunc<global::System.Object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.ComponentModel.PropertyChangedEventArgs, global::Microsoft.FSharp.Core.Unit>>, global::System.ComponentModel.PropertyChangedEventHandler> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal CreateKindFilterPropertyChangedHandler() {
            }
            /// <summary>
            /// Each call builds a new invoker and a new delegate. The remove step must therefore be
            /// handed the delegate this call returned, not a freshly built one.
            /// </summary>
            public override global::System.ComponentModel.PropertyChangedEventHandler Invoke(global::Microsoft.FSharp.Core.FSharpFunc<global::System.Object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.ComponentModel.PropertyChangedEventArgs, global::Microsoft.FSharp.Core.Unit>> callback) {
                var x = new global::h.ae.Container.KindFilterPropertyChangedInvoker(callback);
                return new global::System.ComponentModel.PropertyChangedEventHandler(x.Invoke);
            }
            /// <summary>
            /// A single shared instance is enough because the factory holds no state.
            /// </summary>
            internal static readonly global::h.ae.Container.CreateKindFilterPropertyChangedHandler Instance = new global::h.ae.Container.CreateKindFilterPropertyChangedHandler();
        }


        /// <summary>
        /// Reacts to property changes on one filter and forwards only selection changes to the
        /// usage list, together with the filter that changed.
        /// </summary>
        [global::System.Serializable]
        internal sealed class OnKindFilterSelectionChanged : global::Microsoft.FSharp.Core.FSharpFunc<global::System.ComponentModel.PropertyChangedEventArgs, global::Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Vallavan.Prism.ViewModel.ObjectUsageListViewModel @this;
            public global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.DependencyKindFilterViewModel filter;
            internal OnKindFilterSelectionChanged(global::Vallavan.Prism.ViewModel.ObjectUsageListViewModel @this, global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.DependencyKindFilterViewModel filter) { this.@this = @this; this.filter = filter; }
            public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.ComponentModel.PropertyChangedEventArgs e) {
                // String.Equals compares ordinally and is case sensitive. A null PropertyName,
                // which by convention means that all properties changed, does not match. Such a
                // notification and changes to any other property are ignored.
                if (global::System.String.Equals(e.PropertyName, "IsSelected")) {
                    ((global::Vallavan.Prism.ViewModel.ObjectUsageListViewModel)this.@this).onKindFilterChanged(this.filter);
                    return null;
                }
                return null;
            }
        }


        /// <summary>
        /// A predicate that reports whether a filter is selected. It holds no state, so one shared
        /// instance serves every caller.
        /// </summary>
        [global::System.Serializable]
        internal sealed class IsKindFilterSelected : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.DependencyKindFilterViewModel, global::System.Boolean> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal IsKindFilterSelected() {
            }
            public override global::System.Boolean Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.DependencyKindFilterViewModel filter) {
                return filter.IsSelected;
            }
            internal static readonly global::h.ae.Container.IsKindFilterSelected Instance = new global::h.ae.Container.IsKindFilterSelected();
        }

        /// <summary>
        /// Command body that opens the usages window listing what references the object shown in
        /// the context. When the usage node is symbolic, the search is narrowed to that symbol.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ShowObjectUsedByUsages : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Object, global::Microsoft.FSharp.Core.Unit> {
            public global::Vallavan.Prism.ViewModel.ObjectUsedByViewModel @_;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ShowObjectUsedByUsages(global::Vallavan.Prism.ViewModel.ObjectUsedByViewModel @_) {
                this.@_ = @_;
            }
            public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.Object parameter) {
                // The search target is an object reference built from context.Q applied to
                // shownObjectSymbol.
                var referencingObjects = ((global::Vallavan.Semantics.DeclarationReference)(global::Vallavan.Semantics.DeclarationReference.NewObjectReference(this.@_.context.Q(this.@_.context.shownObjectSymbol))));
                var roots = ((global::Vallavan.Prism.ViewModel.ObjectContextViewModel)(this.@_.context));
                // The workspace is held through a weak reference and dereferenced here, each time
                // the command runs.
                var ws = global::Vallavan.Basis.MemoryManagement.Deref<global::Vallavan.Prism.ViewModel.WorkspaceViewModel>(roots.weakWorkspace);
                var workspaceDialogService = ws.Context.WorkspaceDialogService;
                var target = ((global::Vallavan.Semantics.DeclarationTarget)(global::Vallavan.Semantics.DeclarationTarget.NewSingle(referencingObjects)));
                // The kind of node decides the object filter. A syntactic node searches with no
                // object filter, and a symbolic node restricts the search to its own symbol.
                global::Vallavan.Index.ObjectGraphNode node = this.@_.usage.Node;
                global::Vallavan.Semantics.SearchObjectFilter searchObjectFilter;
                if (((global::System.Object)node) is global::Vallavan.Index.ObjectGraphNode.Syntactic) {
                    searchObjectFilter = global::Vallavan.Semantics.SearchObjectFilter.None;
                } else {
                    // This branch casts to Symbolic without checking. Any node that is neither
                    // Syntactic nor Symbolic would throw InvalidCastException here.
                    global::Vallavan.Index.ObjectGraphNode.Symbolic symbolic = ((global::Vallavan.Index.ObjectGraphNode.Symbolic)(object)node);
                    searchObjectFilter = global::Vallavan.Semantics.SearchObjectFilter.NewSingle(symbolic.Item);
                }
                // The options combine a single target, the object filter chosen above, ValueNone
                // for both the int and the bool option, and a link predicate that accepts every
                // link. The second argument to UsagesWindow is null.
                workspaceDialogService.UsagesWindow(new global::Vallavan.Semantics.DeclarationReferenceSearchOptions(target, global::Microsoft.FSharp.Core.FSharpValueOption<global::System.Int32>.ValueNone, searchObjectFilter, global::Microsoft.FSharp.Core.FSharpValueOption<global::System.Boolean>.ValueNone, global::h.ae.Container.AcceptAnyUsedByLink.Instance), null);
                return null;
            }
        }


        /// <summary>
        /// A link predicate for the used-by search. It returns true for every link, so the search
        /// drops no links.
        /// </summary>
        [global::System.Serializable]
        internal sealed class AcceptAnyUsedByLink : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Semantics.Link, global::System.Boolean> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal AcceptAnyUsedByLink() {
            }
            public override global::System.Boolean Invoke(global::Vallavan.Semantics.Link link) {
                return true;
            }
            internal static readonly global::h.ae.Container.AcceptAnyUsedByLink Instance = new global::h.ae.Container.AcceptAnyUsedByLink();
        }

        [global::System.Serializable]
        internal sealed class ShowObjectUsingUsagesCanExecute : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Object, global::Vallavan.Prism.CommandArgumentStatus> {
            /// <summary>
            /// The symbol id is captured when this object is created, so the enabled state it
            /// reports is fixed for the life of this object.
            /// </summary>
            public global::Microsoft.FSharp.Core.FSharpValueOption<global::System.Int32> referenceSymbol;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ShowObjectUsingUsagesCanExecute(global::Microsoft.FSharp.Core.FSharpValueOption<global::System.Int32> referenceSymbol) {
                this.referenceSymbol = referenceSymbol;
            }
            /// <summary>
            /// The command is disabled with the reason "unresolved object" when the reference has
            /// no symbol, and enabled otherwise. ShowObjectUsingUsages reads referenceSymbol.Value without its own
            /// check, so it relies on this guard running first.
            /// </summary>
            public override global::Vallavan.Prism.CommandArgumentStatus Invoke(global::System.Object parameter) {
                // For FSharpValueOption, tag 0 is ValueNone and tag 1 is ValueSome. A missing
                // symbol therefore disables the command and gives the reason text.
                if ((this.referenceSymbol.Tag == 0)) {
                    return global::Vallavan.Prism.CommandArgumentStatus.NewConditionFailure("unresolved object");
                } else {
                    return global::Vallavan.Prism.CommandArgumentStatus.Enabled;
                }
            }
        }

        /// <summary>
        /// Command body for the "using" direction. It is paired with
        /// ShowObjectUsingUsagesCanExecute, which gates it on referenceSymbol.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ShowObjectUsingUsages : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Object, global::Microsoft.FSharp.Core.Unit> {
            /// <summary>
            /// The view model whose context supplies both the workspace and the shown object symbol
            /// used as the source filter.
            /// </summary>
            public global::Vallavan.Prism.ViewModel.ObjectUsingViewModel @_;
            public global::Microsoft.FSharp.Core.FSharpValueOption<global::System.Int32> referenceSymbol;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ShowObjectUsingUsages(global::Vallavan.Prism.ViewModel.ObjectUsingViewModel @_, global::Microsoft.FSharp.Core.FSharpValueOption<global::System.Int32> referenceSymbol) {
                this.@_ = @_;
                this.referenceSymbol = referenceSymbol;
            }
            /// <summary>
            /// Opens the usages window for the referenced object, limited to usages coming from the
            /// object of this context. This is the reverse of ShowObjectUsedByUsages, which searches for references to
            /// the context object itself.
            /// </summary>
            public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.Object parameter) {
                // Resolves the symbol id through the workspace's Symbols table to the object's
                // qualified name reference, and wraps that as the search target.
                // referenceSymbol.Value throws if the option is ValueNone.
                var referencedObject = ((global::Vallavan.Semantics.DeclarationReference)(global::Vallavan.Semantics.DeclarationReference.NewObjectReference(global::Vallavan.Basis.MemoryManagement.Deref<global::Vallavan.Prism.ViewModel.WorkspaceViewModel>(((global::Vallavan.Prism.ViewModel.ObjectContextViewModel)(this.@_.context)).weakWorkspace).Context.Symbols.Object(this.referenceSymbol.Value).QualifiedNameReference)));
                var roots = ((global::Vallavan.Prism.ViewModel.ObjectContextViewModel)(this.@_.context));
                var ws = global::Vallavan.Basis.MemoryManagement.Deref<global::Vallavan.Prism.ViewModel.WorkspaceViewModel>(roots.weakWorkspace);
                // The search target is the referenced object, and NewSingle(shownObjectSymbol)
                // narrows the search to usages from the shown object. The int and bool options are
                // ValueNone, and the link predicate accepts all links.
                ws.Context.WorkspaceDialogService.UsagesWindow(new global::Vallavan.Semantics.DeclarationReferenceSearchOptions(((global::Vallavan.Semantics.DeclarationTarget)(global::Vallavan.Semantics.DeclarationTarget.NewSingle(referencedObject))), global::Microsoft.FSharp.Core.FSharpValueOption<global::System.Int32>.ValueNone, global::Vallavan.Semantics.SearchObjectFilter.NewSingle(this.@_.context.shownObjectSymbol), global::Microsoft.FSharp.Core.FSharpValueOption<global::System.Boolean>.ValueNone, global::h.ae.Container.AcceptAnyUsingLink.Instance), null);
                return null;
            }
        }


        /// <summary>
        /// A link predicate for the "using" search. It returns true for every link, so the search
        /// drops no links.
        /// </summary>
        [global::System.Serializable]
        internal sealed class AcceptAnyUsingLink : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Semantics.Link, global::System.Boolean> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal AcceptAnyUsingLink() {
            }
            public override global::System.Boolean Invoke(global::Vallavan.Semantics.Link link) {
                return true;
            }
            internal static readonly global::h.ae.Container.AcceptAnyUsingLink Instance = new global::h.ae.Container.AcceptAnyUsingLink();
        }

        /// <summary>
        /// Builds the scope label for a procedure: a TextBlock holding a bracketed letter, with the
        /// full scope name as its tooltip.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ProcedureScopeLabel : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::System.Windows.UIElement> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Vallavan.Prism.ViewModel.ProcedureViewModel @this;
            public override global::System.Windows.UIElement Invoke(global::Microsoft.FSharp.Core.Unit unitVar0) {
                var v = new global::System.Windows.Controls.TextBlock(){
                        // A minimum width of 30 device-independent units gives each label the same
                        // minimum width, whichever letter it shows.
                        MinWidth = 30
                    };
                {
                    // The scope's union tag picks the letter. Tag 1, for example, gives "(I)" with
                    // the tooltip "Internal". A tag outside 0 to 2 matches no case and leaves an
                    // empty TextBlock with no tooltip.
                    var scope_c = this.@this.scope.Tag;
                    switch (scope_c) {
                        case 0: {
                            v.Inlines.Add("(L)");
                            ((global::System.Windows.FrameworkElement)(v)).ToolTip = ((global::System.Object)("Local"));
                            break;
                        }
                        case 1: {
                            v.Inlines.Add("(I)");
                            ((global::System.Windows.FrameworkElement)(v)).ToolTip = ((global::System.Object)("Internal"));
                            break;
                        }
                        case 2: {
                            v.Inlines.Add("(P)");
                            ((global::System.Windows.FrameworkElement)(v)).ToolTip = ((global::System.Object)("Protected"));
                            break;
                        }
                    }
                }
                // A new element is built on every call, so callers do not share one UI element.
                return ((global::System.Windows.UIElement)(v));
            }
        }


        /// <summary>
        /// A static predicate that reads IsEventPublisher from an annotation. It has no state, so
        /// it is a static method rather than an instance.
        /// </summary>
        [global::System.Serializable]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        internal static class IsEventPublisherAnnotation {
            internal static global::System.Boolean Invoke(global::Vallavan.Prism.ViewModel.AnnotationViewModel annotation) {
                return annotation.IsEventPublisher;
            }
        }


        /// <summary>
        /// The subscriber counterpart of IsEventPublisherAnnotation. It reads IsEventSubscriber
        /// from an annotation.
        /// </summary>
        [global::System.Serializable]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        internal static class IsEventSubscriberAnnotation {
            internal static global::System.Boolean Invoke(global::Vallavan.Prism.ViewModel.AnnotationViewModel annotation) {
                return annotation.IsEventSubscriber;
            }
        }

        /// <summary>
        /// Third step of the source chain. It receives the looked-up file info and passes the
        /// ProcedureViewModel and addTrailingSemicolon on unchanged to the slicing step.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ReadProcedureSourceFile : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Workspace.SourceFileInfo, global::Microsoft.FSharp.Control.FSharpAsync<global::System.String>> {
            public global::Vallavan.Prism.ViewModel.ProcedureViewModel @_;
            /// <summary>
            /// Decides whether the final text ends with an added semicolon. It travels through
            /// every step of the chain without being changed.
            /// </summary>
            public global::System.Boolean addTrailingSemicolon;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ReadProcedureSourceFile(global::Vallavan.Prism.ViewModel.ProcedureViewModel @_, global::System.Boolean addTrailingSemicolon) {
                this.@_ = @_;
                this.addTrailingSemicolon = addTrailingSemicolon;
            }
            /// <summary>
            /// Reads the whole file text and passes it on to SliceProcedureSource for slicing.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::System.String> Invoke(global::Vallavan.Workspace.SourceFileInfo sourceInfo) {
                // An F# Async is cold, so creating the read computation does not start the read.
                // The file is read only when BindProcedureSourceText binds the computation.
                global::Microsoft.FSharp.Control.FSharpAsync<global::System.String> computation = sourceInfo.Source.ReadTextAsync();
                // Wraps the bind step in a new async. The read and the slicing happen when this
                // async is run.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::System.String>(((global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::System.String>, global::Microsoft.FSharp.Control.AsyncReturn>)(new global::h.ae.Container.BindProcedureSourceText(this.@_, this.addTrailingSemicolon, computation))));
            }
        }

        /// <summary>
        /// Last processing step. It cuts the procedure's range out of the whole file text and, if
        /// asked, appends a semicolon.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SliceProcedureSource : global::Microsoft.FSharp.Core.FSharpFunc<global::System.String, global::Microsoft.FSharp.Control.FSharpAsync<global::System.String>> {
            public global::Vallavan.Prism.ViewModel.ProcedureViewModel @_;
            public global::System.Boolean addTrailingSemicolon;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal SliceProcedureSource(global::Vallavan.Prism.ViewModel.ProcedureViewModel @_, global::System.Boolean addTrailingSemicolon) {
                this.@_ = @_;
                this.addTrailingSemicolon = addTrailingSemicolon;
            }
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::System.String> Invoke(global::System.String source) {
                global::System.ReadOnlySpan<global::System.Char> readOnlySpan = ((global::System.ReadOnlySpan<global::System.Char>)(global::System.MemoryExtensions.AsSpan(source)));
                // For the text "abcdefgh" with StartIndex 2 and Length 3, the slice is "cde". A
                // range that reaches past the end of the text makes Slice throw
                // ArgumentOutOfRangeException, which surfaces as a failure of the async.
                var sourceText = ((global::System.ReadOnlySpan<global::System.Char>)(readOnlySpan.Slice(this.@_.sourceRange.StartIndex, this.@_.sourceRange.Length))).ToString();
                // With the flag set, the example above yields "cde;". Without it, the result is
                // "cde" unchanged.
                if (this.addTrailingSemicolon) {
                    global::System.String value = global::System.String.Concat(sourceText, ";");
                    // The result is already computed, so this async only reports it as its success
                    // value.
                    return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::System.String>(((global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::System.String>, global::Microsoft.FSharp.Control.AsyncReturn>)(new global::h.ae.Container.ReturnProcedureSourceWithSemicolon(value))));
                } else {
                    global::System.String src = sourceText;
                    // This branch returns the sliced text exactly as cut, with nothing appended.
                    return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::System.String>(((global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::System.String>, global::Microsoft.FSharp.Control.AsyncReturn>)(new global::h.ae.Container.ReturnProcedureSource(src))));
                }
            }
        }

        /// <summary>
        /// Second step of the source chain. It holds the cold file-read computation and, when
        /// activated, runs the read and then the slicing.
        /// </summary>
        [global::System.Serializable]
        internal sealed class BindProcedureSourceText : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::System.String>, global::Microsoft.FSharp.Control.AsyncReturn> {
            public global::Vallavan.Prism.ViewModel.ProcedureViewModel @_;
            public global::System.Boolean addTrailingSemicolon;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::System.String> computation;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal BindProcedureSourceText(global::Vallavan.Prism.ViewModel.ProcedureViewModel @_, global::System.Boolean addTrailingSemicolon, global::Microsoft.FSharp.Control.FSharpAsync<global::System.String> computation) {
                this.@_ = @_;
                this.addTrailingSemicolon = addTrailingSemicolon;
                this.computation = computation;
            }
            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::System.String> ctxt) {
                // Runs the file read first and passes its text on to SliceProcedureSource.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::System.String, global::System.String>(ctxt, this.computation, new global::h.ae.Container.SliceProcedureSource(this.@_, this.addTrailingSemicolon));
            }
        }

        /// <summary>
        /// First bind of the source chain. It holds the cold file-lookup computation and continues
        /// into the file read once the lookup succeeds.
        /// </summary>
        [global::System.Serializable]
        internal sealed class BindProcedureSourceFile : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::System.String>, global::Microsoft.FSharp.Control.AsyncReturn> {
            public global::Vallavan.Prism.ViewModel.ProcedureViewModel @_;
            public global::System.Boolean addTrailingSemicolon;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Workspace.SourceFileInfo> computation;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal BindProcedureSourceFile(global::Vallavan.Prism.ViewModel.ProcedureViewModel @_, global::System.Boolean addTrailingSemicolon, global::Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Workspace.SourceFileInfo> computation) {
                this.@_ = @_;
                this.addTrailingSemicolon = addTrailingSemicolon;
                this.computation = computation;
            }
            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::System.String> ctxt) {
                // Runs the source file lookup first and passes the result on to ReadProcedureSourceFile.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::System.String, global::Vallavan.Workspace.SourceFileInfo>(ctxt, this.computation, new global::h.ae.Container.ReadProcedureSourceFile(this.@_, this.addTrailingSemicolon));
            }
        }

        /// <summary>
        /// Entry point of the source chain. It turns a procedure view model into an async that
        /// yields the procedure's source text, optionally ending with a semicolon.
        /// </summary>
        [global::System.Serializable]
        internal sealed class GetProcedureSourceAsync : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::System.String>> {
            public global::Vallavan.Prism.ViewModel.ProcedureViewModel @_;
            public global::System.Boolean addTrailingSemicolon;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal GetProcedureSourceAsync(global::Vallavan.Prism.ViewModel.ProcedureViewModel @_, global::System.Boolean addTrailingSemicolon) {
                this.@_ = @_;
                this.addTrailingSemicolon = addTrailingSemicolon;
            }
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::System.String> Invoke(global::Microsoft.FSharp.Core.Unit unitVar) {
                // The weak workspace reference is dereferenced when Invoke is called, not later
                // when the returned async runs.
                var ws = global::Vallavan.Basis.MemoryManagement.Deref<global::Vallavan.Prism.ViewModel.WorkspaceViewModel>(this.@_.context.weakWorkspace);
                // The file is looked up through the object the procedure is defined in, not
                // through the procedure itself. The procedure's sourceRange is then applied to
                // that file's text.
                var sourceInfo = global::Vallavan.Workspace.ObjectLookup.SourceFileInfoAsync(ws.Context.Symbols, this.@_.context.DefinedInObject);
                // The lookup is not run here. It runs when the returned async is started, through
                // BindProcedureSourceFile.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::System.String>(((global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::System.String>, global::Microsoft.FSharp.Control.AsyncReturn>)(new global::h.ae.Container.BindProcedureSourceFile(this.@_, this.addTrailingSemicolon, sourceInfo))));
            }
        }

        /// <summary>
        /// Completes the async with the string that already ends in a semicolon.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ReturnProcedureSourceWithSemicolon : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::System.String>, global::Microsoft.FSharp.Control.AsyncReturn> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::System.String value;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ReturnProcedureSourceWithSemicolon(global::System.String value) {
                this.value = value;
            }
            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::System.String> ctxt) {
                return global::Microsoft.FSharp.Control.AsyncActivation<global::System.String>.Success(ctxt, this.value);
            }
        }

        /// <summary>
        /// Completes the async with the sliced text unchanged. Apart from its field name, it
        /// behaves the same as ReturnProcedureSourceWithSemicolon.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ReturnProcedureSource : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::System.String>, global::Microsoft.FSharp.Control.AsyncReturn> {
            public global::System.String src;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ReturnProcedureSource(global::System.String src) {
                this.src = src;
            }
            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::System.String> ctxt) {
                return global::Microsoft.FSharp.Control.AsyncActivation<global::System.String>.Success(ctxt, this.src);
            }
        }

        /// <summary>
        /// Enables the copy command only while the procedure reports HasSource. The value is read
        /// on each call, so the command follows changes to HasSource whenever its can-execute state
        /// is queried again.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CopyProcedureSourceCanExecute : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Object, global::System.Boolean> {
            public global::Vallavan.Prism.ViewModel.ProcedureViewModel @this;
            public override global::System.Boolean Invoke(global::System.Object parameter) {
                return this.@this.HasSource;
            }
        }

        /// <summary>
        /// The copy command body. Wrapping the work in Delay means that telemetry and the source
        /// request happen each time the returned async is run, not when Invoke is called.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CopyProcedureSourceExecute : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Object, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
            public global::Vallavan.Prism.ViewModel.ProcedureViewModel @this;
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::System.Object parameter) {
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Microsoft.FSharp.Core.Unit>(new global::h.ae.Container.CopyProcedureSourceAsync(this.@this));
            }
        }

        /// <summary>
        /// The delayed body of the copy command. It records telemetry, requests the source and
        /// chains the result into BindProcedureSourceToClipboard.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CopyProcedureSourceAsync : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
            public global::Vallavan.Prism.ViewModel.ProcedureViewModel @this;
            internal CopyProcedureSourceAsync(global::Vallavan.Prism.ViewModel.ProcedureViewModel @this) { this.@this = @this; }
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar) {
                // The workspace is dereferenced here only to get its id for the telemetry event.
                var ws = global::Vallavan.Basis.MemoryManagement.Deref<global::Vallavan.Prism.ViewModel.WorkspaceViewModel>(this.@this.context.weakWorkspace);
                // Telemetry fires before any source is read, so it is recorded even when the copy
                // later finds no text to put on the clipboard.
                global::Vallavan.Services.FeatureTelemetry.FeatureTelemetry.Trigger(global::Vallavan.Services.FeatureTelemetry.TelemetryEventKind.ProcedureCopyToClipboard, global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Workspace.WorkspaceId>.Some(ws.Context.Id), null, null);
                // The source is requested through GetSourceAsync with the argument true. The
                // returned computation is cold and only runs when it is bound.
                global::Microsoft.FSharp.Control.FSharpAsync<global::System.String> computation = this.@this.GetSourceAsync(true);
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(((global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>)(new global::h.ae.Container.BindProcedureSourceToClipboard(this.@this, computation))));
            }
        }

        /// <summary>
        /// Puts a procedure's source text on the clipboard and shows a "copied" notification. Null,
        /// empty or whitespace-only text does nothing and shows no notification.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CopyProcedureSourceToClipboard : global::Microsoft.FSharp.Core.FSharpFunc<global::System.String, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
            public global::Vallavan.Prism.ViewModel.ProcedureViewModel @this;
            internal CopyProcedureSourceToClipboard(global::Vallavan.Prism.ViewModel.ProcedureViewModel @this) { this.@this = @this; }
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::System.String source) {
                // For "   ", the check is true and the async completes at once. The same check
                // keeps null away from Clipboard.SetText, which rejects null.
                if (global::System.String.IsNullOrWhiteSpace(source)) {
                    return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                } else {
                    // WPF's Clipboard must be used from an STA thread, so this step must run on
                    // such a thread, for example the UI thread.
                    global::System.Windows.Clipboard.SetText(source);
                    // The workspace is dereferenced again at this point to reach the notification
                    // list that gets the copied-to-clipboard notice.
                    var notifications = ((global::Vallavan.Prism.ViewModel.WorkspaceViewModel)(global::Vallavan.Basis.MemoryManagement.Deref<global::Vallavan.Prism.ViewModel.WorkspaceViewModel>(this.@this.context.weakWorkspace))).Context.Notifications;
                    global::Vallavan.Prism.ViewModel.NotificationViewModelMapExtensions.CopiedToClipboard(notifications, null, null);
                    // Both branches finish with an empty async that yields unit.
                    return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
            }
        }

        [global::System.Serializable]
        internal sealed partial class BindProcedureSourceToClipboard : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
            /// <summary>
            /// The procedure view model and the cold source computation created by
            /// CopyProcedureSourceAsync, both set only through the constructor.
            /// </summary>
            public global::Vallavan.Prism.ViewModel.ProcedureViewModel @this;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::System.String> computation;
        internal BindProcedureSourceToClipboard(global::Vallavan.Prism.ViewModel.ProcedureViewModel @this, global::Microsoft.FSharp.Control.FSharpAsync<global::System.String> computation) { this.@this = @this; this.computation = computation; }
        }
    }
}
