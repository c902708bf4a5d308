/*
 * Bundles a tree node, a link and an optional stack trace into one value that describes a
 * navigation destination, exposing each part through read-only properties.
 */
namespace Vallavan.Prism;

using System.Diagnostics;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.Interfaces;
using Vallavan.Semantics;

public struct NavigationTarget {
    /// <summary>
    /// The fields are hidden from the debugger so that only the matching properties show up there.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal ITreeNode node;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal Link link;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal StackTrace stackTrace;

    public NavigationTarget(ITreeNode node, Link link, StackTrace stackTrace) {
        this.node = node;
        this.link = link;
        this.stackTrace = stackTrace;
    }

    public readonly ITreeNode Node => node;

    public readonly Link Link => link;

    public readonly StackTrace StackTrace => stackTrace;

    public override string ToString() => $"{{ Node = {Node}; Link = {Link}; StackTrace = {StackTrace} }}";

    /// <summary>
    /// A null option gives a null stack trace; otherwise the option's value is unwrapped and stored
    /// with the node and link as given.
    /// </summary>
    public static NavigationTarget Of(ITreeNode node, Link link, [OptionalArgument] FSharpOption<StackTrace> stackTrace)
        => new NavigationTarget(node, link, stackTrace != null ? stackTrace.Value : null);
}
