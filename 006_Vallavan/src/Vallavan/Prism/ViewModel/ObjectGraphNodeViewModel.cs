/*
 * Presents an analysed object, held as a qualified object reference, as a graph tree node with the
 * object label and no link. Name and Type are read through that reference, and NavigateCommand
 * wraps Navigate, which returns an asynchronous computation.
 */
using System;
using System.Windows.Input;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;

using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Syntax;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;

using QualifiedObjectReference = Vallavan.Workspace.QualifiedObjectReference;

namespace Vallavan.Prism.ViewModel;

[Serializable]
public sealed partial class ObjectGraphNodeViewModel : GraphNodeViewModel
{
    internal QualifiedObjectReference qoref;
    /// <summary>
    /// Starts at 0 until assigned, and Id returns it unchanged.
    /// </summary>
    internal long nodeId = 0L;
    internal WeakReference<IGraphNodeViewModelContext> context;

    public override ICommand NavigateCommand =>
        FuncCommand.New(FSharpFunc<object, FSharpAsync<Unit>>.FromConverter(_ => this.Navigate()));

    public Vallavan.Syntax.ObjectType Type => this.qoref.Object.Type;
    /// <summary>
    /// Returns the name of the last identifier in the reference's qualified name, so identifiers A,
    /// B, C give C's name; it is null when the reference has no qualified name.
    /// </summary>
    public string Name { get {
        var _ = ReferenceExtensions.AsQualifiedName(this.qoref.Object.Reference);
        if (_.IsSome) {
            var identifiers = _.Value.Identifiers;
            return identifiers[identifiers.Length - 1].Name;
        }
        else return null;
    } }

    public override long Id => nodeId;

    public override NodeLabel Label => NodeLabel.@object;
    public override FSharpValueOption<Link> Link => FSharpValueOption<Link>.ValueNone;
}
