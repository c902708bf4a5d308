/*
 * Holds small function objects that derive from FSharpFunc or expose an Invoke method, so F#
 * higher-order code can call back into the object index view model, a WorkspaceSymbolIndex, a
 * column or a filter. Each one captures its target in public fields and forwards a single call.
 * They fall into a few groups: predicates and comparers for filtering and ordering groups, string
 * rewriters for the search expression, add/remove/handler-factory sets for column and filter
 * change events, and node builders. The node builders capture the tree under construction
 * (newTree, newObjects, the parent node and the remaining level descriptors) and pass it to
 * CreateNode or CreateNodeAdder. Many builders take their input in two steps, first a group,
 * module or object type and then the member symbols, so the result of the first step can be stored
 * and given member lists later. The static constructor sets the view model's trace and then
 * publishes a stage value with a volatile write.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels.Al.ObjectIndex;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.ObjectIndexClosures;

internal static partial class ObjectIndex
{
    /// <summary>
    /// Static field hidden from debugger variable windows. Reading or writing it is a static-member
    /// access of ObjectIndex, so it also runs the static constructor below.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static int initState;

    /// <summary>
    /// Runs once, on the first access to a static member of ObjectIndex itself. Using a nested type
    /// such as AlwaysTrue.Instance does not run it, so ObjectIndexViewModel.trace stays unset until
    /// something touches ObjectIndex directly.
    /// </summary>
    static ObjectIndex()
    {
        // Creates the view model's trace from the Prism activity source. Other code may read it
        // once the stage value written below is visible.
        ViewModel.ObjectIndexViewModel.trace = new Vallavan.Basis.Trace<ViewModel.ObjectIndexViewModel>(Vallavan.Basis.PrismActivitySources.activitySource);
        // The volatile write comes after the trace assignment, so a thread that reads initStage with a
        // volatile read and sees this value also sees the trace already set. Keep the trace
        // assignment above it.
        Volatile.Write(ref ViewModel.ObjectIndexViewModel.initStage, 5);
    }

    /// <summary>
    /// Predicate over int symbols that accepts every input. One shared Instance can be passed
    /// wherever a filter is required but nothing should be excluded.
    /// </summary>
    internal sealed class AlwaysTrue : FSharpFunc<int, bool>
    {
        internal AlwaysTrue()
        {
        }

        /// <summary>
        /// Ignores its argument and never reads any state, so the result does not depend on which
        /// symbol is passed.
        /// </summary>
        public override bool Invoke(int _arg1)
        {
            return true;
        }

        internal static readonly AlwaysTrue Instance = new AlwaysTrue();
    }

    /// <summary>
    /// Plain delegate-style wrapper that forwards an ObjectIndexProperty to the view model's
    /// resolveDataProperty function. The captured view model is read on each call, so a later
    /// replacement of resolveDataProperty is picked up.
    /// </summary>
    internal sealed class ResolveDataPropertyClosure1
    {
        public ViewModel.ObjectIndexViewModel @this;

        internal string Invoke(ObjectIndexProperty arg)
        {
            return this.@this.resolveDataProperty.Invoke(arg);
        }
    }

    /// <summary>
    /// Same forwarding as ResolveDataPropertyClosure1. It is a separate type but behaves the same
    /// for the same view model.
    /// </summary>
    internal sealed class ResolveDataPropertyClosure2
    {
        public ViewModel.ObjectIndexViewModel @this;

        internal string Invoke(ObjectIndexProperty arg)
        {
            return this.@this.resolveDataProperty.Invoke(arg);
        }
    }

    /// <summary>
    /// Maps a module Guid to the view model's optional root path segments. The option is returned
    /// unchanged, so callers must handle the None case themselves.
    /// </summary>
    internal sealed class ModuleRoot : FSharpFunc<Guid, FSharpOption<string[]>>
    {
        public ViewModel.ObjectIndexViewModel @this;

        public override FSharpOption<string[]> Invoke(Guid moduleId)
        {
            return this.@this.moduleRoot(moduleId);
        }
    }

    /// <summary>
    /// Rewrites the filter's SearchExpression in place. narrow can be any string-to-string
    /// function, for example one of the WithNamespace or WithFolder rewriters below.
    /// </summary>
    internal sealed class NarrowSearchExpression : FSharpFunc<Unit, Unit>
    {
        public ViewModel.ObjectIndexViewModel @this;
        public FSharpFunc<string, string> narrow;

        public override Unit Invoke(Unit unitVar0)
        {
            // Reads the current expression, passes it through narrow and assigns the result back
            // through the property setter, so whatever that setter triggers runs once per
            // invocation.
            this.@this.filter.SearchExpression = narrow.Invoke(this.@this.filter.SearchExpression);
            // The Unit value is represented as null when F# functions are called from C#, so
            // returning null is the normal completion.
            return null;
        }
    }

    /// <summary>
    /// Appends or applies a namespace term to a search expression through
    /// LocationTermsModule.withNamespace. fullName is optional and is passed through as an option,
    /// so handling None is left to withNamespace.
    /// </summary>
    internal sealed class WithNamespace1 : FSharpFunc<string, string>
    {
        public FSharpOption<string> fullName;

        internal WithNamespace1(FSharpOption<string> fullName)
        {
            this.fullName = fullName;
        }

        public override string Invoke(string expression)
        {
            return ViewModel.LocationTermsModule.withNamespace(fullName, expression);
        }
    }

    /// <summary>
    /// Counterpart to WithNamespace1 for folder terms. Here fullName is a plain string rather than
    /// an option.
    /// </summary>
    internal sealed class WithFolder : FSharpFunc<string, string>
    {
        public string fullName;

        internal WithFolder(string fullName)
        {
            this.fullName = fullName;
        }

        public override string Invoke(string expression)
        {
            return ViewModel.LocationTermsModule.withFolder(fullName, expression);
        }
    }

    /// <summary>
    /// Maps an object symbol to its optional namespace segments by forwarding to the view model's
    /// namespaceSegments.
    /// </summary>
    internal sealed class NamespaceSegments : FSharpFunc<int, FSharpOption<IReadOnlyList<string>>>
    {
        public ViewModel.ObjectIndexViewModel @this;

        public override FSharpOption<IReadOnlyList<string>> Invoke(int symbol)
        {
            return this.@this.namespaceSegments(symbol);
        }
    }

    /// <summary>
    /// Same rewrite as WithNamespace1, kept as its own type with an identical capture of an
    /// optional fullName.
    /// </summary>
    internal sealed class WithNamespace2 : FSharpFunc<string, string>
    {
        public FSharpOption<string> fullName;

        internal WithNamespace2(FSharpOption<string> fullName)
        {
            this.fullName = fullName;
        }

        public override string Invoke(string expression)
        {
            return ViewModel.LocationTermsModule.withNamespace(fullName, expression);
        }
    }

    /// <summary>
    /// Maps an object symbol to its optional folder segments by forwarding to the view model's
    /// folderSegments.
    /// </summary>
    internal sealed class FolderSegments : FSharpFunc<int, FSharpOption<IReadOnlyList<string>>>
    {
        public ViewModel.ObjectIndexViewModel @this;

        public override FSharpOption<IReadOnlyList<string>> Invoke(int symbol)
        {
            return this.@this.folderSegments(symbol);
        }
    }

    /// <summary>
    /// Stateless projection from a module view model to a (Id, Name) pair. The single Instance can
    /// be shared because it captures nothing.
    /// </summary>
    internal sealed class ModuleToKeyValue : FSharpFunc<Mvvm.ViewModels.Al.Module.ModuleViewModel, KeyValuePair<Guid, string>>
    {
        internal ModuleToKeyValue()
        {
        }

        public override KeyValuePair<Guid, string> Invoke(Mvvm.ViewModels.Al.Module.ModuleViewModel md)
        {
            return new KeyValuePair<Guid, string>(md.Id, md.Name);
        }

        internal static readonly ModuleToKeyValue Instance = new ModuleToKeyValue();
    }

    /// <summary>
    /// Looks up the module Guid that owns a symbol in the captured WorkspaceSymbolIndex. The index
    /// is fixed at construction, so a closure keeps answering from the index it was built with.
    /// </summary>
    internal sealed class SymbolModuleId1 : FSharpFunc<int, Guid>
    {
        public WorkspaceSymbolIndex objectArg;

        internal SymbolModuleId1(WorkspaceSymbolIndex objectArg)
        {
            this.objectArg = objectArg;
        }

        public override Guid Invoke(int symbol)
        {
            return objectArg.ModuleId(symbol);
        }
    }

    /// <summary>
    /// Looks up a symbol's object in the captured index and returns only its ObjectType, for
    /// grouping or filtering by type.
    /// </summary>
    internal sealed class SymbolObjectType1 : FSharpFunc<int, Vallavan.Syntax.ObjectType>
    {
        public WorkspaceSymbolIndex objectArg;

        internal SymbolObjectType1(WorkspaceSymbolIndex objectArg)
        {
            this.objectArg = objectArg;
        }

        public override Vallavan.Syntax.ObjectType Invoke(int symbol)
        {
            return objectArg.Object(symbol).ObjectType;
        }
    }

    /// <summary>
    /// Comparer over group tuples whose third item holds the member symbols. Only that count is
    /// compared; the name, flag and path-group list are ignored.
    /// </summary>
    internal sealed class CompareByMemberCount : OptimizedClosures.FSharpFunc<Tuple<string, bool, IReadOnlyList<int>, FSharpList<ViewModel.PathGroup<int>>>, Tuple<string, bool, IReadOnlyList<int>, FSharpList<ViewModel.PathGroup<int>>>, int>
    {
        internal CompareByMemberCount()
        {
        }

        public override int Invoke(Tuple<string, bool, IReadOnlyList<int>, FSharpList<ViewModel.PathGroup<int>>> x, Tuple<string, bool, IReadOnlyList<int>, FSharpList<ViewModel.PathGroup<int>>> y)
        {
            // Sort by member count, largest first.
            int yCount = y.Item3.Count;
            int xCount = x.Item3.Count;
            // Comparing y to x instead of x to y reverses the order. For example, x with 3 members
            // and y with 5 gives 5.CompareTo(3) = 1, so x sorts after y. Equal counts return 0 and
            // leave their relative order to the sort.
            return yCount.CompareTo(xCount);
        }

        internal static readonly CompareByMemberCount Instance = new CompareByMemberCount();
    }

    /// <summary>
    /// Orders path groups by the number of members that allMembers returns for each, largest first.
    /// </summary>
    internal sealed class ComparePathGroupsByMemberCount : OptimizedClosures.FSharpFunc<ViewModel.PathGroup<int>, ViewModel.PathGroup<int>, int>
    {
        public ViewModel.ObjectIndexViewModel @this;

        public override int Invoke(ViewModel.PathGroup<int> x, ViewModel.PathGroup<int> y)
        {
            // Sort by member count, largest first.
            int yCount = this.@this.allMembers(y).Count;
            int xCount = this.@this.allMembers(x).Count;
            // allMembers is called for both groups on every comparison, so sorting n groups makes
            // about two calls per comparison rather than one per group.
            return yCount.CompareTo(xCount);
        }
    }

    /// <summary>
    /// Builds the root preview node for a proposed list of levels, using the view model's
    /// prefiltered object symbols.
    /// </summary>
    internal sealed class BuildPreview
    {
        public ViewModel.ObjectIndexViewModel @this;

        internal ObjectIndexPreviewNodeViewModel Invoke(IReadOnlyList<ObjectIndexLevel> levels)
        {
            // Copies the prefiltered symbols into an array once, so the preview and the root's
            // count below both come from the same snapshot even if the source changes afterward.
            int[] objects = SeqModule.ToArray<int>(this.@this.prefilteredObjectSymbols);
            // previewNodes returns the child nodes together with a depth. Both are unpacked below
            // and stored on the root node.
            Tuple<ObjectIndexPreviewNodeViewModel[], int> preview = this.@this.previewNodes(SeqModule.ToList<ObjectIndexLevel>(levels), objects, 1, 6);
            ObjectIndexPreviewNodeViewModel[] root = preview.Item1;
            int depth = preview.Item2;
            // The root's count is the snapshot length, so an empty prefiltered set yields a root
            // with count 0 and whatever children previewNodes returns for no objects.
            return new ObjectIndexPreviewNodeViewModel(ObjectIndexLevel.Root, "", false, objects.Length, root, depth);
        }
    }

    /// <summary>
    /// Two-argument predicate over optional segments and a deferred segment supplier that always
    /// returns true. It never invokes the supplier, so any segments that supplier would compute are
    /// never computed.
    /// </summary>
    internal sealed class AlwaysTrueSegments : OptimizedClosures.FSharpFunc<FSharpOption<IReadOnlyList<string>>, FSharpFunc<Unit, FSharpOption<IReadOnlyList<string>>>, bool>
    {
        internal AlwaysTrueSegments()
        {
        }

        public override bool Invoke(FSharpOption<IReadOnlyList<string>> _arg6, FSharpFunc<Unit, FSharpOption<IReadOnlyList<string>>> _arg5)
        {
            return true;
        }

        internal static readonly AlwaysTrueSegments Instance = new AlwaysTrueSegments();
    }

    /// <summary>
    /// Deferred supplier of an object's folder segments. folderSegments runs only when Invoke is
    /// called, and on every call, with no caching here.
    /// </summary>
    internal sealed class ObjectFolderSegments : FSharpFunc<Unit, FSharpOption<IReadOnlyList<string>>>
    {
        public ViewModel.ObjectIndexViewModel @this;
        public int objectSymbol;

        public override FSharpOption<IReadOnlyList<string>> Invoke(Unit unitVar0)
        {
            return this.@this.folderSegments(objectSymbol);
        }
    }

    /// <summary>
    /// Attaches a handler to the captured column's PropertyChanged event. It forms the add half of
    /// an add/remove pair with RemoveColumnPropertyChanged.
    /// </summary>
    internal sealed class AddColumnPropertyChanged : FSharpFunc<PropertyChangedEventHandler, Unit>
    {
        public ObjectIndexColumnViewModel column;

        internal AddColumnPropertyChanged(ObjectIndexColumnViewModel column)
        {
            this.column = column;
        }

        public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
        {
            column.PropertyChanged += eventDelegate;
            return null;
        }
    }

    /// <summary>
    /// Detaches a handler from the captured column. Removal only succeeds for a delegate equal to
    /// one that was added, and each handler built by CreatePropertyChangedHandler wraps a new
    /// invoker object, so the exact added instance must be kept and passed here.
    /// </summary>
    internal sealed class RemoveColumnPropertyChanged : FSharpFunc<PropertyChangedEventHandler, Unit>
    {
        public ObjectIndexColumnViewModel column;

        internal RemoveColumnPropertyChanged(ObjectIndexColumnViewModel column)
        {
            this.column = column;
        }

        public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
        {
            column.PropertyChanged -= eventDelegate;
            return null;
        }
    }

    /// <summary>
    /// Adapts a curried F# callback taking sender and event args to the two-parameter shape
    /// PropertyChangedEventHandler expects.
    /// </summary>
    internal sealed class PropertyChangedInvoker
    {
        public FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback;

        public PropertyChangedInvoker(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
        {
            this.callback = callback;
        }

        internal void Invoke(object sender, PropertyChangedEventArgs e)
        {
            // InvokeFast applies both arguments in one call when the callback supports
            // two-argument invocation, and otherwise applies sender and then the args one at a
            // time.
            FSharpFunc<object, PropertyChangedEventArgs>.InvokeFast<Unit>(callback, sender, e);
        }
    }

    /// <summary>
    /// Factory that turns a curried callback into a PropertyChangedEventHandler. Each call creates
    /// a new invoker and a new delegate, so two handlers made from the same callback are not equal
    /// to each other.
    /// </summary>
    internal sealed class CreatePropertyChangedHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler>
    {
        internal CreatePropertyChangedHandler()
        {
        }

        public override PropertyChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
        {
            return new PropertyChangedEventHandler(new PropertyChangedInvoker(callback).Invoke);
        }

        internal static readonly CreatePropertyChangedHandler Instance = new CreatePropertyChangedHandler();
    }

    /// <summary>
    /// Handler body that raises the view model's columnsChanged event for any column property
    /// change. The specific PropertyChangedEventArgs are discarded and listeners receive
    /// EventArgs.Empty.
    /// </summary>
    internal sealed class TriggerColumnsChanged : FSharpFunc<PropertyChangedEventArgs, Unit>
    {
        public ViewModel.ObjectIndexViewModel @this;

        public override Unit Invoke(PropertyChangedEventArgs _arg7)
        {
            // The sender is the view model's self-reference taken from @this.contents and passed
            // through CheckThis before the event fires.
            this.@this.columnsChanged.Trigger(LanguagePrimitives.IntrinsicFunctions.CheckThis<ViewModel.ObjectIndexViewModel>(this.@this.@this.contents), EventArgs.Empty);
            return null;
        }
    }

    /// <summary>
    /// Forwards a tree node to the view model's matches function to get its NodeMatch result.
    /// </summary>
    internal sealed class MatchNode : FSharpFunc<ObservableTreeNode, ViewModel.NodeMatch>
    {
        public ViewModel.ObjectIndexViewModel @this;

        public override ViewModel.NodeMatch Invoke(ObservableTreeNode node)
        {
            return this.@this.matches(node);
        }
    }

    /// <summary>
    /// Add half of the subscription pair for the filter's FilterChanged event, bound to one filter
    /// view model captured at construction.
    /// </summary>
    internal sealed class AddFilterChanged : FSharpFunc<FSharpHandler<Unit>, Unit>
    {
        public ViewModel.ObjectIndexFilterViewModel eventTarget;

        internal AddFilterChanged(ViewModel.ObjectIndexFilterViewModel eventTarget)
        {
            this.eventTarget = eventTarget;
        }

        public override Unit Invoke(FSharpHandler<Unit> eventDelegate)
        {
            eventTarget.FilterChanged += eventDelegate;
            return null;
        }
    }

    /// <summary>
    /// Remove half of the FilterChanged pair. As with the column pair, it removes only a delegate
    /// equal to one previously added.
    /// </summary>
    internal sealed class RemoveFilterChanged : FSharpFunc<FSharpHandler<Unit>, Unit>
    {
        public ViewModel.ObjectIndexFilterViewModel eventTarget;

        internal RemoveFilterChanged(ViewModel.ObjectIndexFilterViewModel eventTarget)
        {
            this.eventTarget = eventTarget;
        }

        public override Unit Invoke(FSharpHandler<Unit> eventDelegate)
        {
            eventTarget.FilterChanged -= eventDelegate;
            return null;
        }
    }

    /// <summary>
    /// Adapts a curried F# callback on sender and Unit to the two-parameter
    /// FSharpHandler&lt;Unit&gt; shape used by FilterChanged.
    /// </summary>
    internal sealed class UnitHandlerInvoker
    {
        public FSharpFunc<object, FSharpFunc<Unit, Unit>> callback;

        public UnitHandlerInvoker(FSharpFunc<object, FSharpFunc<Unit, Unit>> callback)
        {
            this.callback = callback;
        }

        internal void Invoke(object sender, Unit args)
        {
            FSharpFunc<object, Unit>.InvokeFast<Unit>(callback, sender, args);
        }
    }

    /// <summary>
    /// Factory that wraps a curried callback in a new FSharpHandler&lt;Unit&gt;. A new invoker is
    /// created per call, so each result is a distinct delegate.
    /// </summary>
    internal sealed class CreateUnitHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<Unit, Unit>>, FSharpHandler<Unit>>
    {
        internal CreateUnitHandler()
        {
        }

        public override FSharpHandler<Unit> Invoke(FSharpFunc<object, FSharpFunc<Unit, Unit>> callback)
        {
            return new FSharpHandler<Unit>(new UnitHandlerInvoker(callback).Invoke);
        }

        internal static readonly CreateUnitHandler Instance = new CreateUnitHandler();
    }

    /// <summary>
    /// Delegate-style wrapper that ignores its Unit argument and runs the view model's lowercase
    /// refresh.
    /// </summary>
    internal sealed class RefreshClosure
    {
        public ViewModel.ObjectIndexViewModel @this;

        internal void Invoke(Unit obj)
        {
            this.@this.refresh();
        }
    }

    internal sealed class StartAsyncTask : FSharpFunc<Unit, Task<Unit>>
    {
        public ViewModel.ObjectIndexViewModel @_;

        internal StartAsyncTask(ViewModel.ObjectIndexViewModel @_)
        {
            this.@_ = @_;
        }

        /// <summary>
        /// Builds the task state machine on the stack, copies in the captured view model, and
        /// starts it.
        /// </summary>
        public override Task<Unit> Invoke(Unit unitVar0)
        {
            AsyncTaskStateMachine stateMachine = default(AsyncTaskStateMachine);
            stateMachine.@_ = @_;
            // The builder must be created before Start because the machine reports its result and
            // exceptions through this builder.
            stateMachine.Data.MethodBuilder = AsyncTaskMethodBuilder<Unit>.Create();
            // Start runs the machine synchronously on the calling thread until its first
            // incomplete await. The machine is passed by ref so the builder inside it is updated
            // in place.
            stateMachine.Data.MethodBuilder.Start(ref stateMachine);
            // The Task is read from the same local struct that Start received by ref, so it is the
            // task that Start and any later resumption complete.
            return stateMachine.Data.MethodBuilder.Task;
        }
    }

    internal partial struct AsyncTaskStateMachine : IAsyncStateMachine, IResumableStateMachine<TaskStateMachineData<Unit>>
    {
        /// <summary>
        /// Holds the method builder and the result for the resumable machine. It is exposed through
        /// the interface property below so resumption code can read and replace it.
        /// </summary>
        public TaskStateMachineData<Unit> Data;
        /// <summary>
        /// Records where execution continues on the next MoveNext after an await.
        /// </summary>
        public int ResumptionPoint;
        public ViewModel.ObjectIndexViewModel @_;
        /// <summary>
        /// Holds the pending ValueTask awaiter while the machine is suspended.
        /// </summary>
        public ValueTaskAwaiter awaiter;
        public FSharpOption<Exception> savedExn;

        public void SetStateMachine(IAsyncStateMachine state)
        {
            // Forwards to the builder so the boxed copy of the machine is the one resumed after
            // the first suspension.
            Data.MethodBuilder.SetStateMachine(state);
        }

        int IResumableStateMachine<TaskStateMachineData<Unit>>.ResumptionPoint => ResumptionPoint;

        TaskStateMachineData<Unit> IResumableStateMachine<TaskStateMachineData<Unit>>.Data
        {
            get => Data;
            set => Data = value;
        }
    }

    /// <summary>
    /// Two-argument node builder: given a group value and its member symbols, it calls CreateNode
    /// with the captured view model, selection, tree, object map and remaining level descriptors.
    /// It returns both the created node and the descriptor list from CreateNode.
    /// </summary>
    internal sealed class CreateGroupNode : OptimizedClosures.FSharpFunc<object, IReadOnlyList<int>, Tuple<ObservableTreeNode, FSharpList<ObjectIndexLevelDescriptor>>>
    {
        public ViewModel.ObjectIndexViewModel @this;
        public FSharpOption<int> selectedObjectIndexNodeSymbol;
        public List<ObservableTreeNode> newTree;
        public Dictionary<int, ObservableTreeNode> newObjects;
        public FSharpList<ObjectIndexLevelDescriptor> remainingLevelDescriptors;

        public override Tuple<ObservableTreeNode, FSharpList<ObjectIndexLevelDescriptor>> Invoke(object data, IReadOnlyList<int> members)
        {
            return af.ae.ObjectIndex.CreateNode(this.@this, selectedObjectIndexNodeSymbol, newTree, newObjects, remainingLevelDescriptors, data, members);
        }
    }

    internal sealed class SetupViewSorting
    {
        public ViewModel.ObjectIndexViewModel @this;
        public ObjectIndexLevelDescriptor childLevelDescriptor;

        internal SetupViewSorting(ViewModel.ObjectIndexViewModel @this, ObjectIndexLevelDescriptor childLevelDescriptor)
        {
            this.@this = @this;
            this.childLevelDescriptor = childLevelDescriptor;
        }

        /// <summary>
        /// Passes the view as an ICollectionView to setupViewSorting together with the child
        /// level's descriptor, so the sort setup for the children follows that level.
        /// </summary>
        internal void Invoke(ListCollectionView view)
        {
            ICollectionView collectionView = view;
            this.@this.setupViewSorting(collectionView, childLevelDescriptor);
        }
    }

    /// <summary>
    /// One-argument node adder with the group value already captured. Each call with a member list
    /// creates one node and attaches it either to the tree or to the parent.
    /// </summary>
    internal sealed class AddGroupNode : FSharpFunc<IReadOnlyList<int>, Unit>
    {
        public ViewModel.ObjectIndexViewModel @this;
        public FSharpOption<int> selectedObjectIndexNodeSymbol;
        public List<ObservableTreeNode> newTree;
        public Dictionary<int, ObservableTreeNode> newObjects;
        public FSharpOption<ObservableTreeNode> parentNode;
        public FSharpList<ObjectIndexLevelDescriptor> remainingLevelDescriptors;
        public object data;

        internal AddGroupNode(ViewModel.ObjectIndexViewModel @this, FSharpOption<int> selectedObjectIndexNodeSymbol, List<ObservableTreeNode> newTree, Dictionary<int, ObservableTreeNode> newObjects, FSharpOption<ObservableTreeNode> parentNode, FSharpList<ObjectIndexLevelDescriptor> remainingLevelDescriptors, object data)
        {
            this.@this = @this;
            this.selectedObjectIndexNodeSymbol = selectedObjectIndexNodeSymbol;
            this.newTree = newTree;
            this.newObjects = newObjects;
            this.parentNode = parentNode;
            this.remainingLevelDescriptors = remainingLevelDescriptors;
            this.data = data;
        }

        public override Unit Invoke(IReadOnlyList<int> members)
        {
            // Only the node from CreateNode reaches AddToTreeOrParent; the descriptor list CreateNode returns is dropped here.
            // CreateGroupNode, by contrast, hands both back to its caller.
            af.ae.ObjectIndex.AddToTreeOrParent(newTree, parentNode, af.ae.ObjectIndex.CreateNode(this.@this, selectedObjectIndexNodeSymbol, newTree, newObjects, remainingLevelDescriptors, data, members).Item1);
            return null;
        }
    }

    internal sealed class SearchNamespace : FSharpFunc<object, Unit>
    {
        public ViewModel.ObjectIndexViewModel @this;
        public ViewModel.PathGroup<int> group;

        internal SearchNamespace(ViewModel.ObjectIndexViewModel @this, ViewModel.PathGroup<int> group)
        {
            this.@this = @this;
            this.group = group;
        }

        public override Unit Invoke(object _arg8)
        {
            // The command argument is ignored. The palette opens with a single "ns" token built
            // from the group's fullName, so it is filtered to that group only.
            this.@this.workspace.WorkspaceDialogService.SearchPaletteDialog(FSharpList<string>.Cons(Vallavan.Services.WorkspaceQuery.PaletteFilterModule.makeToken("ns", group.fullName), FSharpList<string>.Empty));
            return null;
        }
    }

    internal sealed class CreateGroupNodeForMembers : FSharpFunc<IReadOnlyList<int>, Tuple<ObservableTreeNode, FSharpList<ObjectIndexLevelDescriptor>>>
    {
        /// <summary>
        /// The partially applied builder from CreateGroupNodeFromPathGroup. It is invoked unchanged
        /// with each member list.
        /// </summary>
        public FSharpFunc<IReadOnlyList<int>, Tuple<ObservableTreeNode, FSharpList<ObjectIndexLevelDescriptor>>> clo1;

        internal CreateGroupNodeForMembers(FSharpFunc<IReadOnlyList<int>, Tuple<ObservableTreeNode, FSharpList<ObjectIndexLevelDescriptor>>> clo1)
        {
            this.clo1 = clo1;
        }

        public override Tuple<ObservableTreeNode, FSharpList<ObjectIndexLevelDescriptor>> Invoke(IReadOnlyList<int> arg10)
        {
            return clo1.Invoke(arg10);
        }
    }

    /// <summary>
    /// Applies the two-step createGroup to a path group, passed as object, and wraps the remaining
    /// member-list step in CreateGroupNodeForMembers.
    /// </summary>
    internal sealed class CreateGroupNodeFromPathGroup : FSharpFunc<ObjectIndexPathGroupViewModel, FSharpFunc<IReadOnlyList<int>, Tuple<ObservableTreeNode, FSharpList<ObjectIndexLevelDescriptor>>>>
    {
        public FSharpFunc<object, FSharpFunc<IReadOnlyList<int>, Tuple<ObservableTreeNode, FSharpList<ObjectIndexLevelDescriptor>>>> createGroup;

        internal CreateGroupNodeFromPathGroup(FSharpFunc<object, FSharpFunc<IReadOnlyList<int>, Tuple<ObservableTreeNode, FSharpList<ObjectIndexLevelDescriptor>>>> createGroup)
        {
            this.createGroup = createGroup;
        }

        public override FSharpFunc<IReadOnlyList<int>, Tuple<ObservableTreeNode, FSharpList<ObjectIndexLevelDescriptor>>> Invoke(ObjectIndexPathGroupViewModel arg00)
        {
            // createGroup runs here with only the path group. The node itself is not created until
            // the returned function receives members.
            FSharpFunc<IReadOnlyList<int>, Tuple<ObservableTreeNode, FSharpList<ObjectIndexLevelDescriptor>>> clo1 = createGroup.Invoke(arg00);
            return new CreateGroupNodeForMembers(clo1);
        }
    }

    /// <summary>
    /// Third forwarder to resolveDataProperty. Unlike the first two, it takes the view model
    /// through its constructor.
    /// </summary>
    internal sealed class ResolveDataPropertyClosure3
    {
        public ViewModel.ObjectIndexViewModel @this;

        internal ResolveDataPropertyClosure3(ViewModel.ObjectIndexViewModel @this)
        {
            this.@this = @this;
        }

        internal string Invoke(ObjectIndexProperty arg)
        {
            return this.@this.resolveDataProperty.Invoke(arg);
        }
    }

    /// <summary>
    /// Installs a children comparer on a collection view, built from one level's kind, that level's
    /// sort direction and the child sort descriptions.
    /// </summary>
    internal sealed class ApplyChildrenComparer
    {
        public ObjectIndexLevelDescriptor levelDescriptor;
        public SortDescription[] childSorts;

        public ApplyChildrenComparer(ObjectIndexLevelDescriptor levelDescriptor, SortDescription[] childSorts)
        {
            this.levelDescriptor = levelDescriptor;
            this.childSorts = childSorts;
        }

        internal void Invoke(ListCollectionView view)
        {
            // Setting CustomSort replaces any SortDescriptions on a ListCollectionView, so the
            // child sort descriptions are passed into the comparer rather than added to the view.
            view.CustomSort = new ObjectIndexPathGroupChildrenComparer(levelDescriptor.Level, levelDescriptor.Sort.Direction, childSorts);
        }
    }

    /// <summary>
    /// Forwards a member list to the adder returned by CreateNodeAdder for one path group.
    /// </summary>
    internal sealed class AddPathGroupMembers1 : FSharpFunc<IReadOnlyList<int>, Unit>
    {
        public FSharpFunc<IReadOnlyList<int>, Unit> clo1;

        internal AddPathGroupMembers1(FSharpFunc<IReadOnlyList<int>, Unit> clo1)
        {
            this.clo1 = clo1;
        }

        public override Unit Invoke(IReadOnlyList<int> arg10)
        {
            return clo1.Invoke(arg10);
        }
    }

    internal sealed class AddPathGroup1 : FSharpFunc<ObjectIndexPathGroupViewModel, FSharpFunc<IReadOnlyList<int>, Unit>>
    {
        public ViewModel.ObjectIndexViewModel @this;
        public FSharpOption<int> selectedObjectIndexNodeSymbol;
        public List<ObservableTreeNode> newTree;
        public Dictionary<int, ObservableTreeNode> newObjects;
        public FSharpOption<ObservableTreeNode> parentNode;
        public FSharpList<ObjectIndexLevelDescriptor> remainingLevelDescriptors;

        internal AddPathGroup1(ViewModel.ObjectIndexViewModel @this, FSharpOption<int> selectedObjectIndexNodeSymbol, List<ObservableTreeNode> newTree, Dictionary<int, ObservableTreeNode> newObjects, FSharpOption<ObservableTreeNode> parentNode, FSharpList<ObjectIndexLevelDescriptor> remainingLevelDescriptors)
        {
            this.@this = @this;
            this.selectedObjectIndexNodeSymbol = selectedObjectIndexNodeSymbol;
            this.newTree = newTree;
            this.newObjects = newObjects;
            this.parentNode = parentNode;
            this.remainingLevelDescriptors = remainingLevelDescriptors;
        }

        public override FSharpFunc<IReadOnlyList<int>, Unit> Invoke(ObjectIndexPathGroupViewModel arg00)
        {
            // The path group is applied now; CreateNodeAdder runs with the captured context, and the returned
            // function receives the members later.
            FSharpFunc<IReadOnlyList<int>, Unit> clo1 = af.ae.ObjectIndex.CreateNodeAdder(this.@this, selectedObjectIndexNodeSymbol, newTree, newObjects, parentNode, remainingLevelDescriptors, arg00);
            return new AddPathGroupMembers1(clo1);
        }
    }

    internal sealed class AddPathGroupMembers2 : FSharpFunc<IReadOnlyList<int>, Unit>
    {
        public FSharpFunc<IReadOnlyList<int>, Unit> clo1;

        internal AddPathGroupMembers2(FSharpFunc<IReadOnlyList<int>, Unit> clo1)
        {
            this.clo1 = clo1;
        }

        public override Unit Invoke(IReadOnlyList<int> arg10)
        {
            return clo1.Invoke(arg10);
        }
    }

    /// <summary>
    /// Same two-step path-group adder as AddPathGroup1, capturing the same context and calling
    /// CreateNodeAdder with it.
    /// </summary>
    internal sealed class AddPathGroup2 : FSharpFunc<ObjectIndexPathGroupViewModel, FSharpFunc<IReadOnlyList<int>, Unit>>
    {
        public ViewModel.ObjectIndexViewModel @this;
        public FSharpOption<int> selectedObjectIndexNodeSymbol;
        public List<ObservableTreeNode> newTree;
        public Dictionary<int, ObservableTreeNode> newObjects;
        public FSharpOption<ObservableTreeNode> parentNode;
        public FSharpList<ObjectIndexLevelDescriptor> remainingLevelDescriptors;

        internal AddPathGroup2(ViewModel.ObjectIndexViewModel @this, FSharpOption<int> selectedObjectIndexNodeSymbol, List<ObservableTreeNode> newTree, Dictionary<int, ObservableTreeNode> newObjects, FSharpOption<ObservableTreeNode> parentNode, FSharpList<ObjectIndexLevelDescriptor> remainingLevelDescriptors)
        {
            this.@this = @this;
            this.selectedObjectIndexNodeSymbol = selectedObjectIndexNodeSymbol;
            this.newTree = newTree;
            this.newObjects = newObjects;
            this.parentNode = parentNode;
            this.remainingLevelDescriptors = remainingLevelDescriptors;
        }

        public override FSharpFunc<IReadOnlyList<int>, Unit> Invoke(ObjectIndexPathGroupViewModel arg00)
        {
            // The path group is fixed here. The returned wrapper feeds each later member list to
            // the same adder.
            FSharpFunc<IReadOnlyList<int>, Unit> clo1 = af.ae.ObjectIndex.CreateNodeAdder(this.@this, selectedObjectIndexNodeSymbol, newTree, newObjects, parentNode, remainingLevelDescriptors, arg00);
            return new AddPathGroupMembers2(clo1);
        }
    }

    /// <summary>
    /// Same symbol-to-module lookup as SymbolModuleId1 against its own captured index.
    /// </summary>
    internal sealed class SymbolModuleId2 : FSharpFunc<int, Guid>
    {
        public WorkspaceSymbolIndex objectArg;

        internal SymbolModuleId2(WorkspaceSymbolIndex objectArg)
        {
            this.objectArg = objectArg;
        }

        public override Guid Invoke(int symbol)
        {
            return objectArg.ModuleId(symbol);
        }
    }

    /// <summary>
    /// Accepts a List&lt;int&gt; of members and passes it on as IReadOnlyList&lt;int&gt;, which
    /// List&lt;int&gt; implements, so the same adder serves list-shaped member collections.
    /// </summary>
    internal sealed class AddModuleMemberList : FSharpFunc<List<int>, Unit>
    {
        public FSharpFunc<IReadOnlyList<int>, Unit> clo1;

        internal AddModuleMemberList(FSharpFunc<IReadOnlyList<int>, Unit> clo1)
        {
            this.clo1 = clo1;
        }

        public override Unit Invoke(List<int> arg10)
        {
            return clo1.Invoke(arg10);
        }
    }

    /// <summary>
    /// Two-step adder keyed by module: it creates the module's node adder now and returns a
    /// function that takes that module's members as a List&lt;int&gt;.
    /// </summary>
    internal sealed class AddModuleFromList : FSharpFunc<Mvvm.ViewModels.Al.Module.ModuleViewModel, FSharpFunc<List<int>, Unit>>
    {
        public ViewModel.ObjectIndexViewModel @this;
        public FSharpOption<int> selectedObjectIndexNodeSymbol;
        public List<ObservableTreeNode> newTree;
        public Dictionary<int, ObservableTreeNode> newObjects;
        public FSharpOption<ObservableTreeNode> parentNode;
        public FSharpList<ObjectIndexLevelDescriptor> remainingLevelDescriptors;

        public override FSharpFunc<List<int>, Unit> Invoke(Mvvm.ViewModels.Al.Module.ModuleViewModel arg00)
        {
            FSharpFunc<IReadOnlyList<int>, Unit> clo1 = af.ae.ObjectIndex.CreateNodeAdder(this.@this, selectedObjectIndexNodeSymbol, newTree, newObjects, parentNode, remainingLevelDescriptors, arg00);
            return new AddModuleMemberList(clo1);
        }
    }

    /// <summary>
    /// Array counterpart of AddModuleMemberList. int[] also implements IReadOnlyList&lt;int&gt;, so
    /// the array is passed on without copying.
    /// </summary>
    internal sealed class AddModuleMemberArray : FSharpFunc<int[], Unit>
    {
        public FSharpFunc<IReadOnlyList<int>, Unit> clo1;

        internal AddModuleMemberArray(FSharpFunc<IReadOnlyList<int>, Unit> clo1)
        {
            this.clo1 = clo1;
        }

        public override Unit Invoke(int[] arg10)
        {
            return clo1.Invoke(arg10);
        }
    }

    /// <summary>
    /// Same module adder as AddModuleFromList, but its second step takes the members as an int
    /// array.
    /// </summary>
    internal sealed class AddModuleFromArray : FSharpFunc<Mvvm.ViewModels.Al.Module.ModuleViewModel, FSharpFunc<int[], Unit>>
    {
        public ViewModel.ObjectIndexViewModel @this;
        public FSharpOption<int> selectedObjectIndexNodeSymbol;
        public List<ObservableTreeNode> newTree;
        public Dictionary<int, ObservableTreeNode> newObjects;
        public FSharpOption<ObservableTreeNode> parentNode;
        public FSharpList<ObjectIndexLevelDescriptor> remainingLevelDescriptors;

        public override FSharpFunc<int[], Unit> Invoke(Mvvm.ViewModels.Al.Module.ModuleViewModel arg00)
        {
            FSharpFunc<IReadOnlyList<int>, Unit> clo1 = af.ae.ObjectIndex.CreateNodeAdder(this.@this, selectedObjectIndexNodeSymbol, newTree, newObjects, parentNode, remainingLevelDescriptors, arg00);
            return new AddModuleMemberArray(clo1);
        }
    }

    /// <summary>
    /// Same object-type lookup as SymbolObjectType1 against its own captured index.
    /// </summary>
    internal sealed class SymbolObjectType2 : FSharpFunc<int, Vallavan.Syntax.ObjectType>
    {
        public WorkspaceSymbolIndex objectArg;

        internal SymbolObjectType2(WorkspaceSymbolIndex objectArg)
        {
            this.objectArg = objectArg;
        }

        public override Vallavan.Syntax.ObjectType Invoke(int symbol)
        {
            return objectArg.Object(symbol).ObjectType;
        }
    }

    /// <summary>
    /// Passes a List&lt;int&gt; of members to the adder built for one object type.
    /// </summary>
    internal sealed class AddObjectTypeMemberList : FSharpFunc<List<int>, Unit>
    {
        public FSharpFunc<IReadOnlyList<int>, Unit> clo1;

        internal AddObjectTypeMemberList(FSharpFunc<IReadOnlyList<int>, Unit> clo1)
        {
            this.clo1 = clo1;
        }

        public override Unit Invoke(List<int> arg10)
        {
            return clo1.Invoke(arg10);
        }
    }

    /// <summary>
    /// Two-step adder keyed by object type view model: it builds the adder through CreateNodeAdder
    /// and then waits for that type's member list.
    /// </summary>
    internal sealed class AddObjectType : FSharpFunc<ViewModel.ObjectTypeViewModel, FSharpFunc<List<int>, Unit>>
    {
        public ViewModel.ObjectIndexViewModel @this;
        public FSharpOption<int> selectedObjectIndexNodeSymbol;
        public List<ObservableTreeNode> newTree;
        public Dictionary<int, ObservableTreeNode> newObjects;
        public FSharpOption<ObservableTreeNode> parentNode;
        public FSharpList<ObjectIndexLevelDescriptor> remainingLevelDescriptors;

        public override FSharpFunc<List<int>, Unit> Invoke(ViewModel.ObjectTypeViewModel arg00)
        {
            FSharpFunc<IReadOnlyList<int>, Unit> clo1 = af.ae.ObjectIndex.CreateNodeAdder(this.@this, selectedObjectIndexNodeSymbol, newTree, newObjects, parentNode, remainingLevelDescriptors, arg00);
            return new AddObjectTypeMemberList(clo1);
        }
    }

    /// <summary>
    /// Forwards an expansion command to the view model's SetExpansion.
    /// </summary>
    internal sealed class SetExpansionClosure : FSharpFunc<ExpansionCommand, Unit>
    {
        public ViewModel.ObjectIndexViewModel @this;

        public override Unit Invoke(ExpansionCommand command)
        {
            this.@this.SetExpansion(command);
            return null;
        }
    }

    /// <summary>
    /// Runs the view model's ApplyViewSettings and ignores its Unit argument.
    /// </summary>
    internal sealed class ApplyViewSettingsClosure : FSharpFunc<Unit, Unit>
    {
        public ViewModel.ObjectIndexViewModel @this;

        public override Unit Invoke(Unit unitVar)
        {
            this.@this.ApplyViewSettings();
            return null;
        }
    }

    /// <summary>
    /// Runs the view model's uppercase Refresh, which is a separate member from the lowercase
    /// refresh that RefreshClosure calls.
    /// </summary>
    internal sealed class RefreshCommandClosure : FSharpFunc<Unit, Unit>
    {
        public ViewModel.ObjectIndexViewModel @this;

        public override Unit Invoke(Unit unitVar)
        {
            this.@this.Refresh();
            return null;
        }
    }
}
