using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Controls;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Serilog;

namespace Vallavan.Prism.ViewModel;
using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

[Sealed]
[Serializable]
public sealed partial class OutlineWriter
{
    /// <summary>
    /// Walks only the top-level list; each node's data and children are checked in turn.
    /// </summary>
    public void Check(OutlineResult result)
    {
        var nodes = result.Forest;
        while (nodes.TailOrNull is FSharpList<TreeNodeView<OutlineDataViewModel>> tail)
        {
            var node = nodes.HeadOrDefault;
            CheckData(node.Data);
            CheckChildren(node.Children);
            nodes = tail;
        }
    }
    internal ObjectViewSettingsViewModel objectViewSettings;
    internal ILogger logger;
    internal OutlineWriterBehavior behavior;
    internal FSharpList<TreeNodeView<OutlineDataViewModel>> root;
    internal int level;
    internal FSharpValueOption<TreeNodeView<OutlineDataViewModel>> current;
    internal OutlineNodeKind allNodeKinds;
    internal bool hasExtensionImports;
    internal FSharpList<OutlineNodeDescriptor> inheritedDescriptorsStack;
    public void StartWriteVirtualOutline(ObjectContextViewModel context, OutlineNodeDescriptor descriptor, object declaration)
    {
        // Marks the node virtual; such nodes are dropped on hoist when they have no children.
        StartWriteOutline(context, new(descriptor.kind, descriptor.attrs | OutlineNodeAttrs.Virtual), declaration);
    }
    public void StartWriteOutline(ObjectContextViewModel context, OutlineNodeDescriptor descriptor, object declaration)
    {
        bool hasImports;
        // Virtual nodes never count as extension imports, even inside an extensional import
        // context.
        if (context.IsExtensionalImport) { hasImports = !descriptor.attrs.HasFlag(OutlineNodeAttrs.Virtual); } else hasImports = false;
        OutlineNodeDescriptor descr;
        if (hasImports)
        {
            hasExtensionImports = true;
            descr = new(descriptor.kind, descriptor.attrs | OutlineNodeAttrs.ExtensionImport);
        }
        else
        {
            descr = descriptor;
        }
        // Collects every kind written, across all nodes, as a union of flag bits.
        this.allNodeKinds = new(this.allNodeKinds.value | descr.kind.value);
        var found = this.inheritedDescriptorsStack;
        OutlineNodeDescriptor mergedDescr;
        // An empty stack means a top-level node, so nothing is inherited and the merged descriptor
        // is its own.
        if (found.TailOrNull == null)
        {
            mergedDescr = descr;
        }
        else
        {
            var d = found.HeadOrDefault;
            // A child's merged descriptor ORs its own kind and flags with the parent's merged one,
            // so flags pass down to all descendants.
            mergedDescr = new OutlineNodeDescriptor(new OutlineNodeKind(d.kind.value | descr.kind.value), d.attrs | descr.attrs);
        }
        this.inheritedDescriptorsStack = FSharpList<OutlineNodeDescriptor>.Cons(mergedDescr, this.inheritedDescriptorsStack);
        OutlineDataViewModel data;
        // Under Baseline, declarations are cloned with this writer's view settings so the outline
        // shows them that way; the clone keeps the original parent.
        if (declaration is DeclarationViewModel declvm && this.behavior.Equals(OutlineWriterBehavior.Baseline))
        {
            var viewContext = context.WithObjectViewSettings(this.objectViewSettings);
            var clone = declvm.UIClone(FSharpOption<ObjectContextViewModel>.Some(viewContext));
            clone.Parent = declvm.Parent;
            data = new OutlineDataViewModel(viewContext, this.objectViewSettings, descr, mergedDescr, clone);
        }
        else
        {
            data = new OutlineDataViewModel(context, this.objectViewSettings, descr, mergedDescr, declaration);
        }

        var node = new TreeNodeView<OutlineDataViewModel>(new ObservableTreeNode());
        node.node.Data = data;
        // The parent link is set now, but the node is added to the parent's children only in
        // StopWriteOutline, after the include decision.
        node.UnsafeSetParent(this.current);
        this.current = FSharpValueOption<TreeNodeView<OutlineDataViewModel>>.NewValueSome(node);
        this.level = this.level + 1;
    }
    public void StopWriteOutline()
    {
        // Stop must pair with a prior start; at level zero there is no open node to close, so the
        // call fails instead of corrupting the stack.
        if (this.level == 0)
            throw new Exception("OutlineWriter: Cannot stop at root level.");
        var find0 = this.inheritedDescriptorsStack;
        // Pops the descriptor pushed by the matching start; popping an empty list leaves it empty
        // rather than throwing.
        this.inheritedDescriptorsStack = find0.TailOrNull switch { null => FSharpList<OutlineNodeDescriptor>.Empty, _ => find0.TailOrNull };
        var mergedDescriptor = this.current.Value.Data.Descriptor;
        // Baseline behavior always writes every node; other behaviors let the view settings choose
        // Write, Hoist or Skip.
        var willInclude = this.behavior.Equals(OutlineWriterBehavior.Baseline) ? OutlineWriteAction.Write : this.objectViewSettings.ToSettings_OutlineWriteAction(this.current.Value.Data);
        if (this.level == 1)
        {
            switch (willInclude.Tag)
            {
                // Skip drops the node but keeps its children (hoists them): at top level each child goes to the
                // root list, except a virtual child with no children of its own.
                case OutlineWriteAction.Tags.Skip:
                    { var find1 = this.current.Value; var children = Microsoft.FSharp.Collections.SeqModule.ToList<TreeNodeView<OutlineDataViewModel>>(find1.Children); while (children.TailOrNull is FSharpList<TreeNodeView<OutlineDataViewModel>> cons0) { var node = children.HeadOrDefault; { if (!node.Data.IsVirtual || node.node.Children.Count > 0) this.root = FSharpList<TreeNodeView<OutlineDataViewModel>>.Cons(node, this.root); } children = cons0; } this.current = FSharpValueOption<TreeNodeView<OutlineDataViewModel>>.ValueNone; }
                    break;
                case OutlineWriteAction.Tags.SkipTree:
                    this.current = FSharpValueOption<TreeNodeView<OutlineDataViewModel>>.ValueNone;
                    break;
                default:
                    // A kept top-level node is consed onto the root, so the root list ends up in
                    // reverse order of completion.
                    this.root = FSharpList<TreeNodeView<OutlineDataViewModel>>.Cons(this.current.Value, this.root); this.current = FSharpValueOption<TreeNodeView<OutlineDataViewModel>>.ValueNone;
                    break;
            }
        }
        else
        {
            switch (willInclude.Tag)
            {
                // Skip below top level hoists the children straight to the parent node; the
                // same rule drops childless virtual children.
                case OutlineWriteAction.Tags.Skip:
                    { var find2 = this.current.Value; var children = Microsoft.FSharp.Collections.SeqModule.ToList<TreeNodeView<OutlineDataViewModel>>(find2.Children); while (children.TailOrNull is FSharpList<TreeNodeView<OutlineDataViewModel>> cons0) { var node = children.HeadOrDefault; { if (!node.Data.IsVirtual || node.node.Children.Count > 0) { this.current.Value.Parent.Value.node.AddChild(node.node); } } children = cons0; } }
                    break;
                case OutlineWriteAction.Tags.SkipTree:
                    break;
                default:
                    // A node joins its parent only when it closes, so a skipped node takes its
                    // whole subtree with it.
                    this.current.Value.Parent.Value.node.AddChild(this.current.Value.node);
                    break;
            }
            // Moving to the parent happens for every action, so Skip and Hoist still unwind the
            // cursor.
            this.current = this.current.Value.Parent;
        }
        {
            // The closed node's merged descriptor is folded into its parent's base descriptor, so
            // kinds and flags rise up the tree as well as down.
            var find3 = this.current; if (find3.IsSome) { find3.Value.Data.BaseDescriptor = mergedDescriptor; }
        }
        this.level = this.level - 1;
    }
}

[Serializable]
[Sealed]
public sealed partial class OutlineDataViewModel : ViewModel
{
    internal ObjectViewSettingsViewModel viewSettings;
    internal OutlineNodeDescriptor inheritedDescriptor;
    public object ExtensionTooltip => this.declaration switch { DeclarationViewModel declvm => declvm.ExtensionTooltip, _ => this.context.ExtensionDescriptor };
    public bool IsVirtual => this.descriptor.attrs.HasFlag(OutlineNodeAttrs.Virtual);
    public bool ShowVirtual => this.viewSettings.includeVirtual;
    public OutlineNodeKind IntrinsicKind => this.descriptor.kind;

    internal OutlineNodeDescriptor descriptor;
    public OutlineNodeDescriptor BaseDescriptor
    {
        set
        {
            if (!(value.Equals(this.baseDescriptor)))
            {
                // The base descriptor only ever gains bits; an assignment ORs in and never clears
                // them.
                this.baseDescriptor = new(new(this.baseDescriptor.kind.value | value.kind.value), this.baseDescriptor.attrs | value.attrs);
                this.OnPropertyChanged(nameof(BaseDescriptor));
            }
        }
    }
    internal object declaration;
    internal ObjectContextViewModel context;
    public string NodeTypeName => this.descriptor.kind.Equals(OutlineNodeKind.None) ? this.descriptor.ToPrettyString(null, null) : ("Virtual" + this.descriptor.ToPrettyString(null, null));
    internal OutlineNodeDescriptor baseDescriptor;
}
