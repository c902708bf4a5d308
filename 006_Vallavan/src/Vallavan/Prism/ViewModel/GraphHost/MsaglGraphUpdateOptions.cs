using System;
using Microsoft.FSharp.Core;
using Microsoft.Msagl.Drawing;
using Microsoft.Msagl.WpfGraphControl;

namespace Vallavan.Prism.ViewModel.GraphHost;

/// <summary>Options that customise how a graph update performs a diff + apply.</summary>
[Serializable]
public sealed class MsaglGraphUpdateOptions
{
  /// <summary>
  /// Holds the wiring for one rebuild of the drawn graph; values are stored as given, with no null
  /// checks.
  /// </summary>
  public MsaglGraphUpdateOptions(
    FSharpFunc<Unit, Microsoft.Msagl.Drawing.Graph> buildGraph,
    FSharpOption<FSharpFunc<GraphViewer, FSharpFunc<Microsoft.Msagl.Drawing.Graph, Unit>>> registerCards,
    bool useTransitionOverlay,
    FSharpFunc<Exception, Unit> onError )
  {
    BuildGraph = buildGraph;
    RegisterCards = registerCards;
    UseTransitionOverlay = useTransitionOverlay;
    OnError = onError;
  }

  /// <summary>Builds the target MSAGL graph from the latest snapshot. Required.</summary>
  public FSharpFunc<Unit, Microsoft.Msagl.Drawing.Graph> BuildGraph { get; }

  /// <summary>Optional callback for registering MSAGL-level cardCreationPolicy on freshly minted
  /// nodes (instead of the default DSL-stamp-in-viewer.NodeAdded).</summary>
  public FSharpOption<FSharpFunc<GraphViewer, FSharpFunc<Microsoft.Msagl.Drawing.Graph, Unit>>> RegisterCards { get; }

  /// <summary>Forwarded to the diff. Enables the transition-overlay state.</summary>
  public bool UseTransitionOverlay { get; }

  /// <summary>Invoked when diff or apply raises. Defaults to no-op (caller should override).</summary>
  public FSharpFunc<Exception, Unit> OnError { get; }

  /// <summary>Default options: no card policy registration, transition overlay on, errors swallowed.</summary>
  public static MsaglGraphUpdateOptions Default
    => new MsaglGraphUpdateOptions(
      FuncConvert.FromFunc<Unit, Microsoft.Msagl.Drawing.Graph>( _ => throw new Exception( "MsaglGraphUpdateOptions.BuildGraph was not configured" ) ),
      null,
      true,
      FuncConvert.FromAction<Exception>( _ => { } ) );
}
