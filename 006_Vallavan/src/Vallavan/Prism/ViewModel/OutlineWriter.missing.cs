using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Prism.Mvvm.ViewModels.Tree;

namespace Vallavan.Prism.ViewModel;

public sealed partial class OutlineWriter
{
    /// <summary>A writer at the root, with nothing written yet.</summary>
    public OutlineWriter(ObjectViewSettingsViewModel objectViewSettings, OutlineWriterBehavior behavior, ILogger logger)
    {
        this.objectViewSettings = objectViewSettings;
        this.behavior = behavior;
        this.logger = logger;
        root = FSharpList<TreeNodeView<OutlineDataViewModel>>.Empty;
        level = 0;
        current = FSharpValueOption<TreeNodeView<OutlineDataViewModel>>.ValueNone;
        allNodeKinds = OutlineNodeKind.None;
        hasExtensionImports = false;
        inheritedDescriptorsStack = FSharpList<OutlineNodeDescriptor>.Empty;
    }

    /// <summary>
    /// What was written: the top-level nodes in the order they were written (the root list is built
    /// newest first), the union of every node kind written, and whether any node is an extension import.
    /// </summary>
    public OutlineResult Output =>
        new OutlineResult(ListModule.Reverse(root), allNodeKinds, hasExtensionImports);

    /// <summary>A node must carry its outline data; one without is reported.</summary>
    internal void CheckData(OutlineDataViewModel data)
    {
        if (data == null)
        {
            logger?.Warning("OutlineWriter: a node has no outline data");
        }
    }

    /// <summary>Checks each child's data and, in turn, its children.</summary>
    internal void CheckChildren(IEnumerable<TreeNodeView<OutlineDataViewModel>> children)
    {
        foreach (var child in children)
        {
            CheckData(child.Data);
            CheckChildren(child.Children);
        }
    }
}

public sealed partial class OutlineDataViewModel
{
    /// <summary>
    /// A node's data: the context and settings it is shown with, its own descriptor and the one merged
    /// with its ancestors', and the declaration it stands for. Its base descriptor starts as its own.
    /// </summary>
    public OutlineDataViewModel(ObjectContextViewModel context, ObjectViewSettingsViewModel viewSettings,
                                OutlineNodeDescriptor descriptor, OutlineNodeDescriptor inheritedDescriptor, object declaration)
    {
        this.context = context;
        this.viewSettings = viewSettings;
        this.descriptor = descriptor;
        this.inheritedDescriptor = inheritedDescriptor;
        this.declaration = declaration;
        baseDescriptor = descriptor;
    }

    /// <summary>The node's descriptor merged with its ancestors' (kinds and flags pass down).</summary>
    public OutlineNodeDescriptor Descriptor => inheritedDescriptor;

    public ObjectViewSettingsViewModel ViewSettings => viewSettings;

    /// <summary>What the node stands for: a declaration, the object or a group of them.</summary>
    public object Declaration => declaration;
}
