/*
 * Holds the settings for replacing the graph shown in a host: whether previously registered
 * creators are cleared, an optional step that registers cards against the viewer and the new
 * graph, whether a transition overlay is shown, and a handler for exceptions. All four values are
 * fixed at construction. Default clears creators, registers no cards, uses the overlay and passes
 * errors to IgnoreSwapError.Instance.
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
public sealed class GraphSwapOptions
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal bool _clearRegisteredCreators;

    /// <summary>
    /// A curried function: it is applied to the GraphViewer first, and the function it returns is
    /// then applied to the Graph. The outer option is null when no registration step is given.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal FSharpOption<FSharpFunc<GraphViewer, FSharpFunc<Microsoft.Msagl.Drawing.Graph, Unit>>> _registerCards;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal bool _useTransitionOverlay;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal FSharpFunc<Exception, Unit> _onError;

    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public bool ClearRegisteredCreators => _clearRegisteredCreators;

    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public FSharpOption<FSharpFunc<GraphViewer, FSharpFunc<Microsoft.Msagl.Drawing.Graph, Unit>>> RegisterCards => _registerCards;

    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public bool UseTransitionOverlay => _useTransitionOverlay;

    [CompilationMapping(SourceConstructFlags.Field, 3)]
    public FSharpFunc<Exception, Unit> OnError => _onError;

    /// <summary>
    /// Values are stored as given; a null onError is not replaced by a default handler.
    /// </summary>
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(GraphSwapOptions))]
    public GraphSwapOptions(bool clearRegisteredCreators, FSharpOption<FSharpFunc<GraphViewer, FSharpFunc<Microsoft.Msagl.Drawing.Graph, Unit>>> registerCards, bool useTransitionOverlay, FSharpFunc<Exception, Unit> onError)
    {
        _clearRegisteredCreators = clearRegisteredCreators;
        _registerCards = registerCards;
        _useTransitionOverlay = useTransitionOverlay;
        _onError = onError;
    }

    public override string ToString()
    {
        return ExtraTopLevelOperators.PrintFormatToString((PrintfFormat<FSharpFunc<GraphSwapOptions, string>, Unit, string, string>)(object)new PrintfFormat<FSharpFunc<GraphSwapOptions, string>, Unit, string, string, GraphSwapOptions>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Builds a new instance on every read; the null argument is the F# None for registerCards.
    /// </summary>
    public static GraphSwapOptions Default => new GraphSwapOptions(clearRegisteredCreators: true, null, useTransitionOverlay: true, h.ae.GraphHostSwap.IgnoreSwapError.Instance);
}
