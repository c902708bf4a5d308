/*
 * An abstract row pairs an aggregate dependency with an object reference and a context, and
 * exposes the row's filter labels and kind pills. The two sealed subclasses differ only in how
 * they build the reference: the used-by row passes no symbol, while the using row passes the
 * node's symbol. UsageViewModel is a tree node for one usage line and navigates to its link when
 * selected.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Frozen;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.License;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Semantics;
using Vallavan.Site.SharedNavigation;

namespace Vallavan.Prism.ViewModel;

[Serializable, AbstractClass]
public abstract class ObjectUsageViewModel(
    Vallavan.Index.AggregateObjectGraphDependency usage,
    ObjectReferenceViewModel objectRef,
    ObjectContextViewModel context
    ) : Vallavan.Prism.Mvvm.ViewModels.ViewModel()
{
    internal Vallavan.Index.AggregateObjectGraphDependency usage = usage;
    internal ObjectReferenceViewModel objectRef = objectRef;
    internal ObjectContextViewModel context = context;
    // Labels the row as one of its dependencies' categories, so the list header can filter rows by kind.
    internal string[] filterLabels;
    internal IReadOnlyList<ObjectPillViewModel> kindPills;

    public ObjectReferenceViewModel Object => this.objectRef;

    public string[] FilterLabels => this.filterLabels;

    public IReadOnlyList<ObjectPillViewModel> KindPills => this.kindPills;

    public FSharpOption<Link> GetLink()
    {
        // Only symbolic nodes yield a link. The workspace comes from dereferencing the context's
        // workspace handle, and the object is looked up by the symbolic item and linked by its
        // qualified name, with no usage metadata.
        if (this.usage.Node is ObjectGraphNode.Symbolic symbolic)
        {
            var workspace = MemoryManagement.Dereference<WorkspaceViewModel>(this.context.workspace);
            return FSharpOption<Link>.Some(
                Link.NewExternalObjectLink(workspace.Context.Symbols.Object(symbolic.Item).QualifiedNameReference, FSharpValueOption<ObjectUsageMetadata>.ValueNone)
            );
        }

        // For any other node kind the result is null, which F# reads as None.
        return null;
    }
}

[Serializable]
public sealed class ObjectUsedByViewModel(
    Vallavan.Index.AggregateObjectGraphDependency usage,
    ObjectContextViewModel context
    ) : ObjectUsageViewModel(usage, objectRef: new ObjectReferenceViewModel(usage.Node, context, FSharpValueOption<int>.ValueNone), context)
{
    /// <summary>
    /// Code in this class that reads usage or context gets these fields, which hold the same
    /// arguments passed to the base.
    /// </summary>
    internal Vallavan.Index.AggregateObjectGraphDependency usage = usage;
    internal ObjectContextViewModel context = context;
}

[Serializable]
public sealed class ObjectUsingViewModel(
    Vallavan.Index.AggregateObjectGraphDependency usage,
    ObjectContextViewModel context
    ) : ObjectUsageViewModel(usage, objectRef: new ObjectReferenceViewModel(usage.Node, context, usage.Node.Symbol), context)
{
    internal Vallavan.Index.AggregateObjectGraphDependency usage = usage;
    internal ObjectContextViewModel context = context;
}

[Serializable]
public partial class UsageViewModel(
    Link link,
    string line,
    IMemorySafeWorkspaceService context
    ) : TreeNodeViewModel()
{
    internal Link link = link;
    internal string line = line;
    internal IMemorySafeWorkspaceService context = context;
    /// <summary>
    /// localLink starts as the same link; LocalKey reads its Key.
    /// </summary>
    internal Link localLink = link;

    public int LocalKey
    {
        get
        {
            var localKey = this.localLink.Key;
            // Key is an option: None gives 0, and Some 5 gives 5.
            return localKey != null ? localKey.Value : 0;
        }
    }

    public string Line => line;

    /// <summary>
    /// Uses the workspace service's Navigator when a context was given, and otherwise appContext's
    /// Navigator. It passes the link with both other options null.
    /// </summary>
    internal void Dereference() => (this.context?.Navigator ?? this.appContext.Navigator).GoTo(new LinkNavigationOptions(this.link, null, null));

    /// <summary>
    /// Selecting the node in the tree navigates straight to its link.
    /// </summary>
    public override void OnSelect() => this.Dereference();

    public Link Link => this.link;
}
