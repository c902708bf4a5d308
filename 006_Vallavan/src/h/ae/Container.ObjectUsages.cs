/*
 * Function objects that ObjectUsageListViewModel uses to turn a flat list of object usages into an
 * observable tree and to keep it in step with its settings. AddModuleGroupNode builds one root
 * node per module group. It then either splits the group into type groups (AddTypeGroupNode with
 * TypeGroupSortKey and UsageIdNameKey) or adds the usages directly as leaves ordered by
 * UsageTypeNameKey. Other members supply fixed dependency-kind sets and the excluded-kind filter,
 * and label ordering for filters. The rest subscribe to or unsubscribe from settings changes and
 * rebuild the tree when GroupsByType changes. Stateless functions are shared through a static
 * Instance; those that carry a tree node, set or view model are created per use.
 */
using System.Collections.Generic;
using Vallavan.Prism.Mvvm.ViewModels.Al.Module;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Prism.ViewModel;
using Vallavan.Syntax;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using IntrinsicFunctions = Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions;

namespace h.ae;

internal static partial class Container {
    /// <summary>
    /// Maps any tree node to the constant property name "Data", the property that every builder
    /// here fills with a group view model or a usage; the node argument is ignored.
    /// </summary>
    [global::System.Serializable]
    internal sealed class DataPropertyName : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode, string> {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal DataPropertyName() {
        }
        public override string Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode x) {
            return "Data";
        }
        internal static readonly global::h.ae.Container.DataPropertyName Instance = new global::h.ae.Container.DataPropertyName();
    }
    /// <summary>
    /// Supplies one fixed set of ten dependency kinds covering events, interfaces and type
    /// extension. Each call allocates a fresh array, so a caller that changes its copy does not
    /// affect later callers.
    /// </summary>
    [global::System.Serializable]
    internal sealed class EventAndInterfaceDependencyKinds : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Vallavan.Index.ObjectDependencyKind[]> {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal EventAndInterfaceDependencyKinds() {
        }
        public override global::Vallavan.Index.ObjectDependencyKind[] Invoke(global::Microsoft.FSharp.Core.Unit unit) {
            return new global::Vallavan.Index.ObjectDependencyKind[] { global::Vallavan.Index.ObjectDependencyKind.HasEvent, global::Vallavan.Index.ObjectDependencyKind.InterfaceDeclaration, global::Vallavan.Index.ObjectDependencyKind.InterfaceImplementation, global::Vallavan.Index.ObjectDependencyKind.SubscribedBy, global::Vallavan.Index.ObjectDependencyKind.SubscribesTo, global::Vallavan.Index.ObjectDependencyKind.TemporaryInterfaceImplementation, global::Vallavan.Index.ObjectDependencyKind.ImplementsInterfaceTypes, global::Vallavan.Index.ObjectDependencyKind.ImplementsInterfaceModuleMethod, global::Vallavan.Index.ObjectDependencyKind.ExtendsType, global::Vallavan.Index.ObjectDependencyKind.ExtendedBy };
        }
        internal static readonly global::h.ae.Container.EventAndInterfaceDependencyKinds Instance = new global::h.ae.Container.EventAndInterfaceDependencyKinds();
    }
    /// <summary>
    /// Takes Unit and forwards to af.ae.Container.DependencyKinds, returning whatever array of
    /// (kind, string, string) triples that call yields; this wrapper lets the call be passed where
    /// an F# function value is expected.
    /// </summary>
    [global::System.Serializable]
    internal sealed class CreateDependencyKinds : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::System.Tuple<global::Vallavan.Index.ObjectDependencyKind, string, string>[]> {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal CreateDependencyKinds() {
        }
        public override global::System.Tuple<global::Vallavan.Index.ObjectDependencyKind, string, string>[] Invoke(global::Microsoft.FSharp.Core.Unit unit) {
            return global::af.ae.Container.DependencyKinds();
        }
        internal static readonly global::h.ae.Container.CreateDependencyKinds Instance = new global::h.ae.Container.CreateDependencyKinds();
    }
    /// <summary>
    /// Produces the constant label text "Event subscriber" on each call; the Unit argument carries
    /// no data.
    /// </summary>
    [global::System.Serializable]
    internal sealed class EventSubscriberLabel : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, string> {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal EventSubscriberLabel() {
        }
        public override string Invoke(global::Microsoft.FSharp.Core.Unit unit) {
            return "Event subscriber";
        }
        internal static readonly global::h.ae.Container.EventSubscriberLabel Instance = new global::h.ae.Container.EventSubscriberLabel();
    }
    /// <summary>
    /// Supplies a fixed set of four dependency kinds about containment, packaging and dependencies,
    /// as a new array on every call.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ContainmentDependencyKinds : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Vallavan.Index.ObjectDependencyKind[]> {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ContainmentDependencyKinds() {
        }
        public override global::Vallavan.Index.ObjectDependencyKind[] Invoke(global::Microsoft.FSharp.Core.Unit unit) {
            return new global::Vallavan.Index.ObjectDependencyKind[] { global::Vallavan.Index.ObjectDependencyKind.Contains, global::Vallavan.Index.ObjectDependencyKind.PackagedWithin, global::Vallavan.Index.ObjectDependencyKind.HasDependency, global::Vallavan.Index.ObjectDependencyKind.DependencyOf };
        }
        internal static readonly global::h.ae.Container.ContainmentDependencyKinds Instance = new global::h.ae.Container.ContainmentDependencyKinds();
    }
    /// <summary>
    /// Takes Unit and forwards to af.ae.Container.DependencyKindTitles, handing back that call's
    /// string array unchanged.
    /// </summary>
    [global::System.Serializable]
    internal sealed class CreateDependencyKindTitles : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, string[]> {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal CreateDependencyKindTitles() {
        }
        public override string[] Invoke(global::Microsoft.FSharp.Core.Unit unit) {
            return global::af.ae.Container.DependencyKindTitles();
        }
        internal static readonly global::h.ae.Container.CreateDependencyKindTitles Instance = new global::h.ae.Container.CreateDependencyKindTitles();
    }
    /// <summary>
    /// Predicate over (kind, label, text) triples that keeps a triple only when its kind is absent
    /// from the shared excluded-kinds array; only Item1 takes part in the test.
    /// </summary>
    [global::System.Serializable]
    internal sealed class IsNotExcludedKind : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::Vallavan.Index.ObjectDependencyKind, string, string>, bool> {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal IsNotExcludedKind() {
        }
        public override bool Invoke(global::System.Tuple<global::Vallavan.Index.ObjectDependencyKind, string, string> tupledArg) {
            global::Vallavan.Index.ObjectDependencyKind kind = tupledArg.Item1;
            string label = tupledArg.Item2;
            string text = tupledArg.Item3;
            // The excluded set is read through LazyExcludedDependencyKinds.Value on every call, so
            // each triple is checked against the array that property returns at that moment.
            global::Vallavan.Index.ObjectDependencyKind[] excludedKinds = global::h.ae.Container.LazyExcludedDependencyKinds.Value;
            // A null array is rejected with ArgumentNullException named "array" before any
            // comparison, so a missing exclusion list fails loudly instead of letting every kind
            // through.
            if ((object)excludedKinds == null) {
                throw new global::System.ArgumentNullException("array");
            }
            // Linear search that stops at the first equal kind. With a three-element excluded
            // array matching at index 1, it checks indexes 0 and 1, stops with found true and
            // returns false. With no match it scans all three and returns true, and an empty array
            // returns true at once.
            bool found = false;
            int index = 0;
            while (!found && index < excludedKinds.Length) {
                found = kind == excludedKinds[index];
                index = index + 1;
            }
            return !found;
        }
        internal static readonly global::h.ae.Container.IsNotExcludedKind Instance = new global::h.ae.Container.IsNotExcludedKind();
    }
    /// <summary>
    /// Membership predicate over a captured HashSet of strings; the set's own comparer decides
    /// equality, and the set is held by reference, so later changes to it show up in later calls.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ContainedInSet : global::Microsoft.FSharp.Core.FSharpFunc<string, bool> {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::System.Collections.Generic.HashSet<string> objectArg;
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ContainedInSet(global::System.Collections.Generic.HashSet<string> objectArg) {
            this.objectArg = objectArg;
        }
        public override bool Invoke(string item) {
            return objectArg.Contains(item);
        }
    }
    /// <summary>
    /// Turns a usage's module definition into an F# option: a null definition becomes None, which
    /// F# represents as null, and anything else becomes Some. AddModuleGroupNode reverses this when
    /// it unpacks the key.
    /// </summary>
    [global::System.Serializable]
    internal sealed class UsageModuleOption : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel, global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.Mvvm.ViewModels.Al.Module.ModuleViewModel>> {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal UsageModuleOption() {
        }
        public override global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.Mvvm.ViewModels.Al.Module.ModuleViewModel> Invoke(global::Vallavan.Prism.ViewModel.ObjectUsageViewModel usage) {
            global::Vallavan.Prism.Mvvm.ViewModels.Al.Module.ModuleViewModel moduleDefinition = usage.Object.moduleDefinition;
            if ((object)moduleDefinition == null) {
                return null;
            }
            return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.Mvvm.ViewModels.Al.Module.ModuleViewModel>.Some(moduleDefinition);
        }
        internal static readonly global::h.ae.Container.UsageModuleOption Instance = new global::h.ae.Container.UsageModuleOption();
    }
    /// <summary>
    /// Comparer for (module option, usages) groups that puts higher ModuleSortOrder first. Each
    /// group's order is read from its first usage only, so every usage in a group is expected to
    /// share one module order. SeqModule.Head throws on a group with no usages.
    /// </summary>
    [global::System.Serializable]
    internal sealed class CompareModuleGroupsDescending : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::System.Tuple<global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.Mvvm.ViewModels.Al.Module.ModuleViewModel>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel>>, global::System.Tuple<global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.Mvvm.ViewModels.Al.Module.ModuleViewModel>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel>>, int> {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal CompareModuleGroupsDescending() {
        }
        public override int Invoke(global::System.Tuple<global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.Mvvm.ViewModels.Al.Module.ModuleViewModel>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel>> first, global::System.Tuple<global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.Mvvm.ViewModels.Al.Module.ModuleViewModel>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel>> second) {
            int secondOrder;
            IEnumerable<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel> usages = second.Item2;
            secondOrder = global::Microsoft.FSharp.Collections.SeqModule.Head<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel>(usages).Object.ModuleSortOrder;
            usages = first.Item2;
            int firstOrder = global::Microsoft.FSharp.Collections.SeqModule.Head<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel>(usages).Object.ModuleSortOrder;
            // Returns +1, 0 or -1 without subtraction, so large orders cannot overflow. With first
            // order 2 and second order 5 the result is 1 - 0 = 1, which puts the first group after
            // the second and gives descending order.
            return (secondOrder > firstOrder ? 1 : 0) - (secondOrder < firstOrder ? 1 : 0);
        }
        internal static readonly global::h.ae.Container.CompareModuleGroupsDescending Instance = new global::h.ae.Container.CompareModuleGroupsDescending();
    }
    [global::System.Serializable]
    internal sealed class AddModuleGroupNode : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.Mvvm.ViewModels.Al.Module.ModuleViewModel>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel>>, global::Microsoft.FSharp.Core.Unit> {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::Vallavan.Prism.ViewModel.ObjectUsageListViewModel @this;

        /// <summary>
        /// Target collection for the finished module nodes; since it is observable, each Add
        /// notifies listeners right away.
        /// </summary>
        public global::System.Collections.ObjectModel.ObservableCollection<global::Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode> roots;

        public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.Tuple<global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.Mvvm.ViewModels.Al.Module.ModuleViewModel>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel>> tupledArg) {
            global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.Mvvm.ViewModels.Al.Module.ModuleViewModel> moduleOption = tupledArg.Item1;
            IEnumerable<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel> usages = tupledArg.Item2;
            global::Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode group;
            global::Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode node = new global::Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode();
            global::Vallavan.Prism.Mvvm.ViewModels.Al.Module.ModuleViewModel module;
            // None arrives as a null option reference, so the null check maps it to a null module
            // for the group view model; Some yields its Value.
            if ((object)moduleOption != null) {
                module = moduleOption.Value;
            }
            else {
                module = null;
            }
            // The module group header is created with a count argument of 0; this builder does not
            // fill it from the number of usages.
            node.Data = new global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.DependencyModuleGroupViewModel(module, 0);
            group = node;
            // When groupsByType is set, usages are split by object type (UsageObjectType). The
            // type groups are ordered by the type's sort order (TypeGroupSortKey), and each
            // becomes a child node holding its own sorted usages.
            if (this.@this.settings.groupsByType) {
                global::Microsoft.FSharp.Collections.SeqModule.Iterate<global::System.Tuple<global::Vallavan.Syntax.ObjectType, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel>>>(
                    new global::h.ae.Container.AddTypeGroupNode(group),
                    global::Microsoft.FSharp.Collections.SeqModule.SortBy<global::System.Tuple<global::Vallavan.Syntax.ObjectType, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel>>, int>(
                        global::h.ae.Container.TypeGroupSortKey.Instance,
                        global::Microsoft.FSharp.Collections.SeqModule.GroupBy<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel, global::Vallavan.Syntax.ObjectType>(global::h.ae.Container.UsageObjectType.Instance, usages)));
            } else {
                // Without type grouping, usages hang directly under the module node. They are
                // ordered by the tuple (type sort order, name), which F# compares field by field,
                // with strings compared ordinally: (1,"B") precedes (2,"A"), and (1,"A") precedes
                // (1,"B").
                global::Microsoft.FSharp.Collections.SeqModule.Iterate<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel>(
                    new global::h.ae.Container.AddUsageToModuleGroup(group),
                    global::Microsoft.FSharp.Collections.SeqModule.SortBy<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel, global::System.Tuple<int, string>>(global::h.ae.Container.UsageTypeNameKey.Instance, usages));
            }
            // The group joins roots only after all its children are attached, so the single Add
            // notification delivers a fully populated subtree.
            this.roots.Add(group);
            return null;
        }
    }
    /// <summary>
    /// Grouping key that reads the object type of the usage's referenced object; AddModuleGroupNode
    /// groups on it before the type groups are sorted.
    /// </summary>
    [global::System.Serializable]
    internal sealed class UsageObjectType : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel, global::Vallavan.Syntax.ObjectType> {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal UsageObjectType() {
        }
        public override global::Vallavan.Syntax.ObjectType Invoke(global::Vallavan.Prism.ViewModel.ObjectUsageViewModel usage) {
            global::Vallavan.Prism.ViewModel.ObjectReferenceViewModel objectViewModel = usage.Object;
            global::Vallavan.Syntax.ObjectReference reference = objectViewModel.qualifiableObjectRef.Object;
            return reference.Type;
        }
        internal static readonly global::h.ae.Container.UsageObjectType Instance = new global::h.ae.Container.UsageObjectType();
    }
    [global::System.Serializable]
    internal sealed class TypeGroupSortKey : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::Vallavan.Syntax.ObjectType, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel>>, int> {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal TypeGroupSortKey() {
        }
        /// <summary>
        /// Orders type groups by the key that ObjectTypeNameExtensions returns for the type of the group's
        /// first usage. Every usage in the group has the same type because the groups are formed on
        /// that type, so the first usage stands for the whole group.
        /// </summary>
        public override int Invoke(global::System.Tuple<global::Vallavan.Syntax.ObjectType, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel>> tupledArg) {
            global::Vallavan.Syntax.ObjectType objectType = tupledArg.Item1;
            IEnumerable<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel> usages = tupledArg.Item2;
            global::Vallavan.Prism.ViewModel.ObjectReferenceViewModel objectViewModel = global::Microsoft.FSharp.Collections.SeqModule.Head<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel>(usages).Object;
            global::Vallavan.Syntax.ObjectReference reference = objectViewModel.qualifiableObjectRef.Object;
            return global::Vallavan.Syntax.ObjectTypeExtensions.SortOrder(reference.Type);
        }
        internal static readonly global::h.ae.Container.TypeGroupSortKey Instance = new global::h.ae.Container.TypeGroupSortKey();
    }
    /// <summary>
    /// Builds one type group node under the captured module group node, fills it with leaves for
    /// its usages and then attaches it.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AddTypeGroupNode : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::Vallavan.Syntax.ObjectType, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel>>, global::Microsoft.FSharp.Core.Unit> {
        public global::Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode group;
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal AddTypeGroupNode(global::Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode group) {
            this.group = group;
        }
        public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.Tuple<global::Vallavan.Syntax.ObjectType, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel>> tupledArg) {
            global::Vallavan.Syntax.ObjectType objectType = tupledArg.Item1;
            IEnumerable<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel> usages = tupledArg.Item2;
            global::Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode typeGroup;
            global::Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode node = new global::Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode();
            global::Vallavan.Prism.ViewModel.ObjectReferenceViewModel firstObject = global::Microsoft.FSharp.Collections.SeqModule.Head<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel>(usages).Object;
            // The header takes the group's type plus the keyword of the first usage's type; since
            // the groups are formed on that type, any usage would give the same keyword. Head
            // throws if the group is empty, and the count argument is fixed at 0.
            node.Data = new global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.DependencyTypeGroupViewModel(objectType, global::Vallavan.Syntax.ObjectTypeExtensions.Keyword(firstObject.qualifiableObjectRef.Object.Type), 0);
            typeGroup = node;
            // Inside a type group, leaves are ordered by (Id, name): Id decides first and name
            // only breaks ties between equal Ids. SortBy is stable, so usages equal on both keep
            // their incoming order.
            global::Microsoft.FSharp.Collections.SeqModule.Iterate<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel>(
                new global::h.ae.Container.AddUsageToTypeGroup(typeGroup),
                global::Microsoft.FSharp.Collections.SeqModule.SortBy<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel, global::System.Tuple<int, string>>(global::h.ae.Container.UsageIdNameKey.Instance, usages));
            // Like the module node, the type node is added to its parent only after its own
            // children are in place.
            this.group.AddChild(typeGroup);
            return null;
        }
    }
    /// <summary>
    /// Sort key pairing the referenced object's Id with its name for ordering usages within one
    /// type group.
    /// </summary>
    [global::System.Serializable]
    internal sealed class UsageIdNameKey : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel, global::System.Tuple<int, string>> {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal UsageIdNameKey() {
        }
        public override global::System.Tuple<int, string> Invoke(global::Vallavan.Prism.ViewModel.ObjectUsageViewModel usage) {
            return new global::System.Tuple<int, string>(usage.Object.Id, usage.Object.name);
        }
        internal static readonly global::h.ae.Container.UsageIdNameKey Instance = new global::h.ae.Container.UsageIdNameKey();
    }
    /// <summary>
    /// Adds one leaf node whose Data is the usage itself under the captured type group node. It
    /// does the same work as AddUsageToModuleGroup, just under a type group instead of a module
    /// group.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AddUsageToTypeGroup : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel, global::Microsoft.FSharp.Core.Unit> {
        public global::Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode typeGroup;
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal AddUsageToTypeGroup(global::Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode typeGroup) {
            this.typeGroup = typeGroup;
        }
        public override global::Microsoft.FSharp.Core.Unit Invoke(global::Vallavan.Prism.ViewModel.ObjectUsageViewModel usage) {
            global::Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode parent = this.typeGroup;
            global::Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode node = new global::Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode();
            node.Data = usage;
            parent.AddChild(node);
            return null;
        }
    }
    /// <summary>
    /// Sort key for usages placed directly under a module group. Leading with the type's sort order
    /// keeps objects of one type together even without type nodes, and the name orders them within
    /// a type.
    /// </summary>
    [global::System.Serializable]
    internal sealed class UsageTypeNameKey : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel, global::System.Tuple<int, string>> {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal UsageTypeNameKey() {
        }
        public override global::System.Tuple<int, string> Invoke(global::Vallavan.Prism.ViewModel.ObjectUsageViewModel usage) {
            global::Vallavan.Prism.ViewModel.ObjectReferenceViewModel objectViewModel = usage.Object;
            global::Vallavan.Syntax.ObjectReference reference = objectViewModel.qualifiableObjectRef.Object;
            return new global::System.Tuple<int, string>(global::Vallavan.Syntax.ObjectTypeExtensions.SortOrder(reference.Type), usage.Object.name);
        }
        internal static readonly global::h.ae.Container.UsageTypeNameKey Instance = new global::h.ae.Container.UsageTypeNameKey();
    }
    /// <summary>
    /// Adds one leaf node carrying the usage directly under the captured module group node; it is
    /// used only when type grouping is off.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AddUsageToModuleGroup : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel, global::Microsoft.FSharp.Core.Unit> {
        public global::Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode group;
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal AddUsageToModuleGroup(global::Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode group) {
            this.group = group;
        }
        public override global::Microsoft.FSharp.Core.Unit Invoke(global::Vallavan.Prism.ViewModel.ObjectUsageViewModel usage) {
            global::Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode parent = this.group;
            global::Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode node = new global::Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode();
            node.Data = usage;
            parent.AddChild(node);
            return null;
        }
    }
    /// <summary>
    /// Reacts to a change in the text search by calling refreshView on the captured list view
    /// model. Which search raised it is ignored, and the tree itself is not rebuilt.
    /// </summary>
    [global::System.Serializable]
    internal sealed class RefreshOnFilterUpdated : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.TextSearchViewModel, global::Microsoft.FSharp.Core.Unit> {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::Vallavan.Prism.ViewModel.ObjectUsageListViewModel @this;
        public override global::Microsoft.FSharp.Core.Unit Invoke(global::Vallavan.Prism.ViewModel.TextSearchViewModel _arg3) {
            this.@this.refreshView();
            return null;
        }
    }
    /// <summary>
    /// Subscribes a given handler to the captured settings object's PropertyChanged event through
    /// its INotifyPropertyChanged interface.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AddSettingsPropertyChanged : global::Microsoft.FSharp.Core.FSharpFunc<global::System.ComponentModel.PropertyChangedEventHandler, global::Microsoft.FSharp.Core.Unit> {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::Vallavan.Prism.ViewModel.DependencyListSettingsViewModel eventTarget;

        [global::System.Diagnostics.DebuggerNonUserCode]
        internal AddSettingsPropertyChanged(global::Vallavan.Prism.ViewModel.DependencyListSettingsViewModel eventTarget) {
            this.eventTarget = eventTarget;
        }

        /// <summary>
        /// Each Invoke adds one subscription, so invoking it twice with the same handler makes that
        /// handler run twice per change.
        /// </summary>
        public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.ComponentModel.PropertyChangedEventHandler eventDelegate) {
            ((global::System.ComponentModel.INotifyPropertyChanged)eventTarget).PropertyChanged += eventDelegate;
            return null;
        }
    }
    /// <summary>
    /// Counterpart to AddSettingsPropertyChanged that detaches a handler from the same settings
    /// object's PropertyChanged event.
    /// </summary>
    [global::System.Serializable]
    internal sealed class RemoveSettingsPropertyChanged : global::Microsoft.FSharp.Core.FSharpFunc<global::System.ComponentModel.PropertyChangedEventHandler, global::Microsoft.FSharp.Core.Unit> {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::Vallavan.Prism.ViewModel.DependencyListSettingsViewModel eventTarget;
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal RemoveSettingsPropertyChanged(global::Vallavan.Prism.ViewModel.DependencyListSettingsViewModel eventTarget) {
            this.eventTarget = eventTarget;
        }

        /// <summary>
        /// Event removal matches by delegate equality, so this must receive the very delegate that
        /// was added. A handler rebuilt through CreateSettingsPropertyChangedHandler wraps a new
        /// invoker and will not match.
        /// </summary>
        public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.ComponentModel.PropertyChangedEventHandler eventDelegate) {
            ((global::System.ComponentModel.INotifyPropertyChanged)eventTarget).PropertyChanged -= eventDelegate;
            return null;
        }
    }
    /// <summary>
    /// Holds a curried F# callback (sender, then event args) and exposes it as a two-argument
    /// method that a PropertyChangedEventHandler can point at.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto), global::System.Runtime.CompilerServices.SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class SettingsPropertyChangedInvoker {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.ComponentModel.PropertyChangedEventArgs, global::Microsoft.FSharp.Core.Unit>> callback;
        public SettingsPropertyChangedInvoker(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.ComponentModel.PropertyChangedEventArgs, global::Microsoft.FSharp.Core.Unit>> callback) {
            this.callback = callback;
        }
        internal void Invoke(object sender, global::System.ComponentModel.PropertyChangedEventArgs e) {
            // InvokeFast applies both arguments in one step instead of calling the callback with
            // sender and then calling the returned function with e.
            global::Microsoft.FSharp.Core.FSharpFunc<object, global::System.ComponentModel.PropertyChangedEventArgs>.InvokeFast(callback, sender, e);
        }
    }
    /// <summary>
    /// Wraps an F# callback into a standard PropertyChangedEventHandler that the add and remove
    /// functions above can take.
    /// </summary>
    [global::System.Serializable]
    internal sealed class CreateSettingsPropertyChangedHandler : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.ComponentModel.PropertyChangedEventArgs, global::Microsoft.FSharp.Core.Unit>>, global::System.ComponentModel.PropertyChangedEventHandler> {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal CreateSettingsPropertyChangedHandler() {
        }
        public override global::System.ComponentModel.PropertyChangedEventHandler Invoke(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.ComponentModel.PropertyChangedEventArgs, global::Microsoft.FSharp.Core.Unit>> callback) {
            // Every call creates a new invoker and a new delegate bound to it, so the returned
            // handler must be kept if it is later to be removed.
            return new global::System.ComponentModel.PropertyChangedEventHandler(new global::h.ae.Container.SettingsPropertyChangedInvoker(callback).Invoke);
        }
        internal static readonly global::h.ae.Container.CreateSettingsPropertyChangedHandler Instance = new global::h.ae.Container.CreateSettingsPropertyChangedHandler();
    }
    [global::System.Serializable]
    internal sealed class RebuildOnGroupsByType : global::Microsoft.FSharp.Core.FSharpFunc<global::System.ComponentModel.PropertyChangedEventArgs, global::Microsoft.FSharp.Core.Unit> {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::Vallavan.Prism.ViewModel.ObjectUsageListViewModel @this;

        public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.ComponentModel.PropertyChangedEventArgs e) {
            // string.Equals compares ordinally and case-sensitively, so only the exact name
            // "GroupsByType" triggers a rebuild. A null or empty PropertyName, often used to mean
            // that all properties changed, does not.
            if (string.Equals(e.PropertyName, "GroupsByType")) {
                this.@this.buildTree();
                this.@this.refreshView();
                // The order matters: buildTree recreates the roots, refreshView then applies the
                // current view to them, and only then is RootNodes announced so that listeners
                // read the finished tree. CheckThis guards the self reference used to reach the
                // object that raises the notification.
                IntrinsicFunctions.CheckThis<global::Vallavan.Prism.ViewModel.ObjectUsageListViewModel>(this.@this.@this.contents).OnPropertyChanged("RootNodes");
                return null;
            }
            return null;
        }
    }
    /// <summary>
    /// Projects a usage to its FilterLabels array, the labels by which that usage can be filtered.
    /// </summary>
    [global::System.Serializable]
    internal sealed class UsageFilterLabels : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.ObjectUsageViewModel, string[]> {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal UsageFilterLabels() {
        }
        public override string[] Invoke(global::Vallavan.Prism.ViewModel.ObjectUsageViewModel _arg152) {
            return _arg152.FilterLabels;
        }
        internal static readonly global::h.ae.Container.UsageFilterLabels Instance = new global::h.ae.Container.UsageFilterLabels();
    }
    /// <summary>
    /// Identity on label strings, returning each label unchanged so that the label itself can serve
    /// as a key.
    /// </summary>
    [global::System.Serializable]
    internal sealed class FilterLabelIdentity : global::Microsoft.FSharp.Core.FSharpFunc<string, string> {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal FilterLabelIdentity() {
        }
        public override string Invoke(string x) {
            return x;
        }
        internal static readonly global::h.ae.Container.FilterLabelIdentity Instance = new global::h.ae.Container.FilterLabelIdentity();
    }
    /// <summary>
    /// Sort key for (label, count) pairs that ranks only by DependencyKindLabels.order of the
    /// label; the count does not affect the position.
    /// </summary>
    [global::System.Serializable]
    internal sealed class FilterLabelOrder : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, int>, int> {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal FilterLabelOrder() {
        }
        public override int Invoke(global::System.Tuple<string, int> tupledArg) {
            string label = tupledArg.Item1;
            int count = tupledArg.Item2;
            return global::Vallavan.Prism.ViewModel.DependencyKindLabels.order(label);
        }
        internal static readonly global::h.ae.Container.FilterLabelOrder Instance = new global::h.ae.Container.FilterLabelOrder();
    }
    [global::System.Serializable]
    internal sealed partial class AddKindFilter : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, global::System.Tuple<string, int>, global::Microsoft.FSharp.Core.Unit> {
        /// <summary>
        /// List view model that this two-argument function (an int and a (label, count) pair) acts
        /// on when it adds a kind filter.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::Vallavan.Prism.ViewModel.ObjectUsageListViewModel @this;
    }
}
