/*
 * Bundles the six callbacks a graph host calls into. One handles hover and receives an optional
 * viewer object; three handle click, right click and background click and receive a
 * GraphHostPointer; two take no data and mark layout start and completion. The constructor fixes
 * all six and the properties only read them, so a bundle never changes after it is built. Empty
 * supplies a bundle whose callbacks all do nothing, so a host can be given hooks without reacting
 * to anything.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Versioning;
using Microsoft.FSharp.Core;
using Microsoft.Msagl.Drawing;
using Microsoft.Msagl.WpfGraphControl;

namespace Vallavan.Prism.ViewModel.GraphHost;

[Serializable]
[NoEquality]
[NoComparison]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed class GraphHostHooks
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal FSharpFunc<FSharpOption<IViewerObject>, Unit> _hover;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal FSharpFunc<GraphHostPointer, Unit> _click;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal FSharpFunc<GraphHostPointer, Unit> _rightClick;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal FSharpFunc<GraphHostPointer, Unit> _backgroundClick;

    /// <summary>
    /// Unit carries no data; from C# it is passed and returned as null, which is what the Empty
    /// callbacks below return.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal FSharpFunc<Unit, Unit> _layoutStarted;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal FSharpFunc<Unit, Unit> _layoutComplete;

    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public FSharpFunc<FSharpOption<IViewerObject>, Unit> Hover => _hover;

    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public FSharpFunc<GraphHostPointer, Unit> Click => _click;

    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public FSharpFunc<GraphHostPointer, Unit> RightClick => _rightClick;

    [CompilationMapping(SourceConstructFlags.Field, 3)]
    public FSharpFunc<GraphHostPointer, Unit> BackgroundClick => _backgroundClick;

    [CompilationMapping(SourceConstructFlags.Field, 4)]
    public FSharpFunc<Unit, Unit> LayoutStarted => _layoutStarted;

    [CompilationMapping(SourceConstructFlags.Field, 5)]
    public FSharpFunc<Unit, Unit> LayoutComplete => _layoutComplete;

    /// <summary>
    /// Stores each callback as given, with no null check; a null argument stays null and throws
    /// only when the host invokes it.
    /// </summary>
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(GraphHostHooks))]
    public GraphHostHooks(FSharpFunc<FSharpOption<IViewerObject>, Unit> hover, FSharpFunc<GraphHostPointer, Unit> click, FSharpFunc<GraphHostPointer, Unit> rightClick, FSharpFunc<GraphHostPointer, Unit> backgroundClick, FSharpFunc<Unit, Unit> layoutStarted, FSharpFunc<Unit, Unit> layoutComplete)
    {
        _hover = hover;
        _click = click;
        _rightClick = rightClick;
        _backgroundClick = backgroundClick;
        _layoutStarted = layoutStarted;
        _layoutComplete = layoutComplete;
    }

    public override string ToString()
    {
        // Formats through the F# %+A structured printer, which lists the record's fields by name.
        return ExtraTopLevelOperators.PrintFormatToString((PrintfFormat<FSharpFunc<GraphHostHooks, string>, Unit, string, string>)(object)new PrintfFormat<FSharpFunc<GraphHostHooks, string>, Unit, string, string, GraphHostHooks>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Builds a fresh instance on every read from six separate callbacks, one per field, each of
    /// which does nothing.
    /// </summary>
    public static GraphHostHooks Empty => new GraphHostHooks(
        FSharpFunc<FSharpOption<IViewerObject>, Unit>.FromConverter(_ => null),
        FSharpFunc<GraphHostPointer, Unit>.FromConverter(_ => null),
        FSharpFunc<GraphHostPointer, Unit>.FromConverter(_ => null),
        FSharpFunc<GraphHostPointer, Unit>.FromConverter(_ => null),
        FSharpFunc<Unit, Unit>.FromConverter(_ => null),
        FSharpFunc<Unit, Unit>.FromConverter(_ => null));
}
