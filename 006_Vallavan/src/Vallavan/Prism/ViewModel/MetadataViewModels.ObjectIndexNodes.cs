// The object index as a tree of node view models (module, object type and object nodes over the
// IndexLevelDescriptor levels), the product's own pieces of MetadataViewModels.cs kept apart: another
// version of the object index, which ObjectIndexViewModel (a forest of ObservableTreeNode) replaces;
// nothing makes these nodes. Out of the build (OtherVersions).
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan;
using Vallavan.ALParser.Common;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Workspace;
using Vallavan.FileSystem;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel {

    using Vallavan.Prism.Mvvm.ViewModels.Al.Object;

    using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Index.Symbol;
  using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;
    // The context the nodes read (from IViewModel.cs, through IViewModel.views.cs).
    public interface IObjectIndexViewModelContext : INodeViewModelContext<ObjectIndexNodeViewModel>
    {
        /// <summary>
        /// Module nodes use the workspace service for their topological sort order and to select
        /// their module.
        /// </summary>
        IWorkspaceService WorkspaceService { get; }
        ObjectViewModel Object { get; }
        Syntax.ObjectFilterEvaluator ObjectFilter { get; }
        bool ObjectIndexShowsObjectType(Syntax.ObjectType objectType);
        bool ObjectIndexRequiresHistoric { get; }
        bool ObjectIndexRequiresBookmarked { get; }
        FSharpSet<Syntax.ObsoleteState> ObjectIndexAcceptedObsoleteStates { get; }
        FSharpSet<Syntax.ObsoleteState> ObjectIndexRejectedObsoleteStates { get; }
    }

    /// <summary>
    /// This is the base class of every index node. It holds the shared context, the level
    /// descriptor for its children, and the pin, accept and descendant flags from which
    /// IsPathAccepted is derived.
    /// </summary>
    [Serializable]
    [AbstractClass]
    public abstract class ObjectIndexNodeViewModel : TreeNodeViewModel {
        /// <summary>
        /// Module nodes and type nodes use this constructor. Object nodes also use it, passing null
        /// so that they get no children level.
        /// </summary>
        public ObjectIndexNodeViewModel(IObjectIndexViewModelContext context, FSharpOption<IndexLevelDescriptor> childrenLevelDescriptor)  {
            this.context = context;
            this.childrenLevelDescriptor = childrenLevelDescriptor;
        }
        public ObjectIndexNodeViewModel(ObjectViewModel parent, FSharpOption<IndexLevelDescriptor> childrenLevelDescriptor) :
            this(parent.context, childrenLevelDescriptor) {
            this.@object = parent;
        }

        internal IObjectIndexViewModelContext context;
        /// <summary>
        /// This is null (None) for leaf nodes, and ApplyExpansion only populates children when it
        /// is present.
        /// </summary>
        internal FSharpOption<IndexLevelDescriptor> childrenLevelDescriptor;
        internal ObjectViewModel @object;
        /// <summary>
        /// The flag properties below have setters only, so these fields are where the values are
        /// read.
        /// </summary>
        internal bool isPinned;
        public abstract string Name { get; }
        internal bool isIncludedStep;
        internal bool hasSearchText;
        internal bool isAccepted;
        public abstract bool NodeMatches(string searchText, StringComparison stringComparison);

        public bool IsObject => this is ObjectNodeObjectIndexViewModel;

        /// <summary>
        /// Cast is lazy, so a child that is not an ObjectIndexNodeViewModel throws only when the
        /// enumeration reaches it.
        /// </summary>
        public IEnumerable<ObjectIndexNodeViewModel> NodeChildren =>
            this.readOnlyChildren.Cast<ObjectIndexNodeViewModel>();

        /// <summary>
        /// Type (classification) and module levels sort on the node's own properties. The object
        /// level sorts through the "ObjectReference." prefix, so its sort paths resolve on the
        /// referenced object.
        /// </summary>
        public static void SetupChilrenView(ICollectionView view, IndexLevelDescriptor viewLevelDescriptor)
        {
            IndexSortDescriptor sortDescriptor = viewLevelDescriptor.Sort;
            IndexLevel level = viewLevelDescriptor.Level;
            // Passing null gives the type and module levels no path prefix.
            FSharpList<SortDescription> sortDescriptions =
                level.IsType || level.IsModule
                    ? sortDescriptor.ToSortDescriptions(level, null)
                    : sortDescriptor.ToSortDescriptions(level, FSharpOption<string>.Some("ObjectReference."));
            // The descriptions are appended without clearing the view first, so running this twice
            // on one view adds each sort description twice.
            foreach (var description in sortDescriptions)
            {
                view.SortDescriptions.Add(description);
            }
        }

        internal ICollectionView childrenView;
        public ICollectionView ChildrenView {
            set => this.Set(ref this.childrenView, value, "ChildrenView"); 
        }
        public bool IsPinned {
            set {
                // This check runs before the pin list changes and even if the value is unchanged.
                // For example, with one node pinned, unpinning it or pinning a second node turns
                // IncludeUnpinned on.
                if (this.context.Pinned.Count == 1 && !this.context.IncludeUnpinned) this.context.IncludeUnpinned = true;
                // Despite its name, this holds true when the path was not accepted before the
                // change.
                var prevIsPathAccepted = !this.IsPathAccepted;
                if (this.SetAndThen(ref this.isPinned, value, "IsPinned")) {
                    // IsPathAccepted depends on isPinned, so it is re-raised whenever the pin
                    // actually changes.
                    this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("IsPathAccepted"));
                    // This keeps context.Pinned in step with the flag, adding the node on pin and
                    // removing it on unpin.
                    if (this.isPinned)
                        this.context.Pinned.Add(this);
                    else 
                        this.context.Pinned.Remove(this);
                    // The view is invalidated only when a node whose path was not accepted becomes
                    // pinned; unpinning does not invalidate it here.
                    if (prevIsPathAccepted && this.isPinned)
                        this.context.InvalidateView();
                }
            }
        }
        public bool HasSearchText {
            set => this.Set(ref this.hasSearchText, value, "HasSearchText");
        }
        public bool IsAccepted {
            set {
                // IsPathAccepted is derived from isAccepted for object nodes, so it is raised
                // along with the change.
                if (this.SetAndThen(ref this.isAccepted, value, "IsAccepted")) {
                    this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("IsPathAccepted"));
                }
            }
        }

        internal bool hasPinnedDescendantOrAcceptedObjectDescendant;
        public bool HasPinnedDescendantOrAcceptedObjectDescendant {
            set {
                // For module and type nodes IsPathAccepted reads this flag, so a change is
                // reported for both properties.
                if (this.SetAndThen(ref this.hasPinnedDescendantOrAcceptedObjectDescendant, value, "HasPinnedDescendantOrAcceptedObjectDescendant")) {
                    this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("IsPathAccepted"));
                }
            }
        }
        /// <summary>
        /// A pinned node is always accepted. An unpinned object node uses isAccepted, and any other
        /// unpinned node uses its descendant flag. For example, an unpinned type node with an
        /// accepted object below it counts as accepted.
        /// </summary>
        public bool IsPathAccepted =>
            (this.isPinned ? 
                true : (this is ObjectNodeObjectIndexViewModel ? 
                            this.isAccepted : this.hasPinnedDescendantOrAcceptedObjectDescendant));
        public bool IsIncludedStep {
            set => this.Set(ref this.isIncludedStep, value, "IsIncludedStep"); 
        }

        /// <summary>
        /// command.WithPath turns the command into a path from this node. If it returns None,
        /// nothing happens.
        /// </summary>
        public void ApplyExpansion(ExpansionCommand command)
        {
            void explore(ObjectIndexNodeViewModel node, ExpansionPath path)
            {
                // On a terminal path, an expand opens the node and then, with terminal paths,
                // every child already loaded below it, so the loaded subtree is opened. Pinned
                // nodes are skipped, and a collapse closes only the node it reaches. Each node
                // touched calls command.Decrement.
                if (path.IsTerminal) {
                    if (command.IsExpand && !node.isPinned) {
                        var levels = command.levels;
                        if (!node.isExpanded)
                            node.isExpanded = true;
                        foreach (var child in node.children) {
                            explore((ObjectIndexNodeViewModel)child, ExpansionPath.Terminal);
                        }
                        // The levels value is read before descending. For example, 7 levels prints
                        // a line to the console saying the limit goes from 7 to 12.
                        if (levels > 5)
                            Console.WriteLine($"[INTERNAL] Increment search limit for number of expansion levels from {levels} to {levels + 5}");
                        command.Decrement();
                    } else if (command.IsCollapse) {
                        node.isExpanded = false;
                        command.Decrement();
                    }
                } else if (path.IsExpand) {
                    // A non-terminal path goes down one name at a time, with head naming the child
                    // to enter and tail holding the rest.
                    var head = path.HeadOrDefault;
                    var tail = path.TailOrNull;

                    // Children are populated on demand, and only when none are loaded yet and a
                    // children level exists.
                    if (node.children.Count == 0 && node.childrenLevelDescriptor != null)
                        node.populate();

                    foreach (var child in node.children) {
                        var childNode = (ObjectIndexNodeViewModel)child;
                        // Every child whose Name equals the head is followed, so children sharing
                        // a name are all explored.
                        if (childNode.Name == head) {
                            explore(childNode, tail);
                        }
                    }
                }
            }
            FSharpOption<ExpansionPath> expansionPath = command.WithPath(this);
            if (expansionPath != null) {
                explore(this, expansionPath.Value);
            }
        }
        /// <summary>
        /// Each read builds a new command. Toggling goes through the IsPinned setter, so its pin
        /// bookkeeping and notifications run.
        /// </summary>
        public ICommand ToggleIsPinnedCommand =>
            FuncCommand.New(FuncConvert.FromAction<object>(_ => { this.IsPinned = !this.isPinned; }));
    }
    [Serializable]
    [Sealed]
    public sealed partial class ModuleNodeObjectIndexViewModel : ObjectIndexNodeViewModel {
        public ModuleNodeObjectIndexViewModel (
            ModuleDefinitionViewModel moduleDef,
            IObjectIndexViewModelContext context,
            FSharpOption<IndexLevelDescriptor> childrenLevelDescriptor
            ) : base (context, childrenLevelDescriptor) {
            this.moduleDef = moduleDef;
            // This sets the new context field, which hides the base field. Both fields hold the
            // same reference, so base members such as IsPinned see the same context.
            this.context = context;
        }

        internal ModuleDefinitionViewModel moduleDef;
        internal new IObjectIndexViewModelContext context;
        public override string Name => this.moduleDef.moduleDefinition.Name;
        /// <summary>
        /// The order comes from the workspace symbols' bottom-up topological sort of this module's
        /// id.
        /// </summary>
        public int ModuleSortOrder =>
            this.context.WorkspaceService.Symbols.TopologicalSortOrder(this.moduleDef.moduleDefinition.Id, TopologicalDirection.BottomUp);
        public string ModulePublisherName => this.moduleDef.moduleDefinition.Publisher;
        public string ModuleName => this.moduleDef.moduleDefinition.Name;

        /// <summary>
        /// Selecting the node selects its module in the workspace by the module definition's id.
        /// </summary>
        public override void OnSelect() { 
            this.context.WorkspaceService.SelectModule(this.moduleDef.moduleDefinition.Id);
        }


    }
    [Serializable]
    [Sealed]
    public sealed class ObjectTypeNodeObjectIndexViewModel : ObjectIndexNodeViewModel {
        /// <summary>
        /// The displayed name is passed separately from the object type; the object type supplies
        /// only TypeSortOrder.
        /// </summary>
        public ObjectTypeNodeObjectIndexViewModel(
            ObjectType objectType,
            string name,
            IObjectIndexViewModelContext context,
            FSharpOption<IndexLevelDescriptor> childrenLevelDescriptor
        ) : base(context, childrenLevelDescriptor) {
            this.objectType = objectType;
            this.name = name;
        }

        internal ObjectType objectType;
        public ObjectType ObjectType => this.objectType;
        internal string name;
        public int TypeSortOrder => this.objectType.SortOrder();
        public override string Name => this.name;
        /// <summary>
        /// This is a substring test under the given comparison. Under OrdinalIgnoreCase "tab"
        /// matches a node named "Table", and an empty search text matches every node.
        /// </summary>
        public override bool NodeMatches(string searchText, StringComparison stringComparison) 
            => this.name.AsSpan().Contains(searchText.AsSpan(), stringComparison);
    }
    [Serializable]
    [Sealed]
    public sealed partial class ObjectNodeObjectIndexViewModel : ObjectIndexNodeViewModel {
        /// <summary>
        /// Object nodes pass null as the children level, so they are leaves and ApplyExpansion
        /// never populates them.
        /// </summary>
        public ObjectNodeObjectIndexViewModel (
            ObjectReferenceViewModel objectRef,
            IObjectIndexViewModelContext context
            ) : base (context, null) {
            this.objectRef = objectRef;
        }

        internal ObjectReferenceViewModel objectRef;

        public bool HasSymbol(int objectSymbol) {
            // When lazySymbol.Value is None, which is held as null, or is Some with a different
            // number, the method returns false.
            switch (this.objectRef.lazySymbol.Value) {
                case { IsSome: true } sym:
                    return sym.Value == objectSymbol;
                default:
                    return false;
            }
        }
        public override string Name => this.objectRef.name;
    }

    // How the object index's module and object nodes match a search text: as its type nodes do,
    // on any part of their name.

    public sealed partial class ModuleNodeObjectIndexViewModel
    {
        /// <summary>
        /// The name tested is the module definition's Name.
        /// </summary>
        public override bool NodeMatches(string searchText, StringComparison stringComparison) =>
            this.Name.AsSpan().Contains(searchText.AsSpan(), stringComparison);
    }

    public sealed partial class ObjectNodeObjectIndexViewModel
    {
        /// <summary>
        /// The name tested is objectRef.name, the referenced object's own name.
        /// </summary>
        public override bool NodeMatches(string searchText, StringComparison stringComparison) =>
            this.Name.AsSpan().Contains(searchText.AsSpan(), stringComparison);
    }
}
