/*
 * Builds the selectable option lists behind a graph's layout settings and then pushes the chosen
 * options onto an MSAGL graph. create wraps the layout kinds, edge routings and layer directions
 * in read-only observable collections, and it picks each starting selection with small predicate
 * objects that compare by F# structural equality. applyToGraph later reads the selected layout and
 * edge routing from that config and hands them to GraphLayout, asking for extra curve smoothing
 * when that choice is selected. toLayerDirection maps a direction choice to MSAGL's LayerDirection
 * and needs an automatic choice to be resolved first.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Quotations;
using Microsoft.Msagl.Core.Routing;
using System.Text.Json;
using Microsoft.Msagl.Layout.Layered;
using Microsoft.Msagl.Drawing;
using Microsoft.Msagl.Core.Layout;
using Microsoft.Msagl.WpfGraphControl;
using System.Collections.ObjectModel;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.ViewModel.Msagl;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.ViewModel.GraphControl;

namespace Vallavan.Prism.ViewModel.GraphControl
{
  [CompilationMapping(SourceConstructFlags.Module)]
  [RequireQualifiedAccess]
  public static partial class MsaglGraphLayoutConfigModule
  {
    /// <summary>
    /// Predicate used by create to find the list item whose value equals the requested starting
    /// layout; the layout is held in a field so that the object can be passed as a function.
    /// </summary>
    [Serializable]
    internal sealed class MatchesInitialLayout : FSharpFunc<ListItemViewModel<MsaglLayoutKind>, bool>
    {
      public MsaglLayoutKind initialLayout;

      [DebuggerNonUserCode]
      internal MatchesInitialLayout(MsaglLayoutKind initialLayout)
      {
        this.initialLayout = initialLayout;
      }

      public override bool Invoke(ListItemViewModel<MsaglLayoutKind> x)
      {
        // GenericEqualityComparer gives structural equality, so equal layout values match even
        // when they are distinct instances.
        return x.Value.Equals(initialLayout, LanguagePrimitives.GenericEqualityComparer);
      }
    }

    /// <summary>
    /// Filter that lets every edge routing choice through, so the routing list in create holds all
    /// of MsaglGraphSettings.EdgeRoutings; one shared instance serves every call.
    /// </summary>
    [Serializable]
    internal sealed class AcceptAnyEdgeRouting : FSharpFunc<EdgeRoutingChoice, bool>
    {
      [DebuggerNonUserCode]
      internal AcceptAnyEdgeRouting()
      {
      }

      public override bool Invoke(EdgeRoutingChoice _arg1)
      {
        return true;
      }

      internal static readonly AcceptAnyEdgeRouting Instance = new AcceptAnyEdgeRouting();
    }

    [Serializable]
    internal sealed class MatchesInitialEdgeRouting : FSharpFunc<ListItemViewModel<EdgeRoutingChoice>, bool>
    {
      public EdgeRoutingMode initialEdgeRouting;

      [DebuggerNonUserCode]
      internal MatchesInitialEdgeRouting(EdgeRoutingMode initialEdgeRouting)
      {
        this.initialEdgeRouting = initialEdgeRouting;
      }

      public override bool Invoke(ListItemViewModel<EdgeRoutingChoice> x)
      {
        // The mode is wrapped in the Msagl case before the comparison, so only an item that
        // carries that exact mode matches, and the smooth-curves item can never become the
        // starting routing this way.
        return x.Value.Equals(EdgeRoutingChoice.NewMsagl(initialEdgeRouting), LanguagePrimitives.GenericEqualityComparer);
      }
    }

    /// <summary>
    /// Filter that keeps every layer direction, so the list passed to create is offered unchanged.
    /// </summary>
    [Serializable]
    internal sealed class AcceptAnyLayerDirection : FSharpFunc<LayerDirectionChoice, bool>
    {
      [DebuggerNonUserCode]
      internal AcceptAnyLayerDirection()
      {
      }

      public override bool Invoke(LayerDirectionChoice _arg2)
      {
        return true;
      }

      internal static readonly AcceptAnyLayerDirection Instance = new AcceptAnyLayerDirection();
    }

    /// <summary>
    /// Predicate used by create to find the item equal to the requested starting layer direction.
    /// </summary>
    [Serializable]
    internal sealed class MatchesInitialLayerDirection : FSharpFunc<ListItemViewModel<LayerDirectionChoice>, bool>
    {
      public LayerDirectionChoice initialLayerDirection;

      [DebuggerNonUserCode]
      internal MatchesInitialLayerDirection(LayerDirectionChoice initialLayerDirection)
      {
        this.initialLayerDirection = initialLayerDirection;
      }

      public override bool Invoke(ListItemViewModel<LayerDirectionChoice> x)
      {
        return x.Value.Equals(initialLayerDirection, LanguagePrimitives.GenericEqualityComparer);
      }
    }

    /// <summary>
    /// Converts a concrete direction choice by its union tag; for example, tag 3 yields
    /// LayerDirection.TB and tag 2 yields RL.
    /// </summary>
    public static LayerDirection toLayerDirection(LayerDirectionChoice choice)
    {
      switch (choice.Tag)
      {
        // Tag 0 is the automatic choice, which has no MSAGL equivalent, so callers must swap it
        // for a concrete direction first or this throws.
        case 0:
          throw new Exception("LayerDirectionChoice.Auto must be resolved to a concrete direction before assignment.");
        case 2:
          return LayerDirection.RL;
        case 3:
          return LayerDirection.TB;
        case 4:
          return LayerDirection.BT;
        // Any tag not listed, including 1, falls back to left-to-right.
        default:
          return LayerDirection.LR;
      }
    }

    /// <summary>
    /// These properties forward to shared values held in the static fields of this module's other piece (MsaglGraphLayoutConfigModule.Choices.cs). The setters write
    /// through, so a change is seen by every user of these lists.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpList<ListItemViewModel<LayerDirectionChoice>> allLayerDirectionChoices
    {
      get
      {
        return MsaglGraphLayoutConfigModule.layerDirections;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    internal static ListItemViewModel<LayerDirectionChoice> allLayerDirectionItem1
    {
      get
      {
        return MsaglGraphLayoutConfigModule.auto;
      }
      set
      {
        MsaglGraphLayoutConfigModule.auto = value;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    internal static ListItemViewModel<LayerDirectionChoice> allLayerDirectionItem2
    {
      get
      {
        return MsaglGraphLayoutConfigModule.lr;
      }
      set
      {
        MsaglGraphLayoutConfigModule.lr = value;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    internal static ListItemViewModel<LayerDirectionChoice> allLayerDirectionItem3
    {
      get
      {
        return MsaglGraphLayoutConfigModule.rl;
      }
      set
      {
        MsaglGraphLayoutConfigModule.rl = value;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    internal static ListItemViewModel<LayerDirectionChoice> allLayerDirectionItem4
    {
      get
      {
        return MsaglGraphLayoutConfigModule.tb;
      }
      set
      {
        MsaglGraphLayoutConfigModule.tb = value;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    internal static ListItemViewModel<LayerDirectionChoice> allLayerDirectionItem5
    {
      get
      {
        return MsaglGraphLayoutConfigModule.bt;
      }
      set
      {
        MsaglGraphLayoutConfigModule.bt = value;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpList<ListItemViewModel<LayerDirectionChoice>> concreteLayerDirectionChoices
    {
      get
      {
        return MsaglGraphLayoutConfigModule.edgeRoutingChoices;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    internal static ListItemViewModel<LayerDirectionChoice> concreteLayerDirectionItem1
    {
      get
      {
        return MsaglGraphLayoutConfigModule.edgeLr;
      }
      set
      {
        MsaglGraphLayoutConfigModule.edgeLr = value;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    internal static ListItemViewModel<LayerDirectionChoice> concreteLayerDirectionItem2
    {
      get
      {
        return MsaglGraphLayoutConfigModule.edgeRl;
      }
      set
      {
        MsaglGraphLayoutConfigModule.edgeRl = value;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    internal static ListItemViewModel<LayerDirectionChoice> concreteLayerDirectionItem3
    {
      get
      {
        return MsaglGraphLayoutConfigModule.edgeTb;
      }
      set
      {
        MsaglGraphLayoutConfigModule.edgeTb = value;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    internal static ListItemViewModel<LayerDirectionChoice> concreteLayerDirectionItem4
    {
      get
      {
        return MsaglGraphLayoutConfigModule.edgeBt;
      }
      set
      {
        MsaglGraphLayoutConfigModule.edgeBt = value;
      }
    }

    /// <summary>
    /// Assembles a config from three option lists and their starting selections. Layouts come from
    /// MsaglGraphSettings.Layouts filtered by layoutFilter, edge routings come from
    /// MsaglGraphSettings.EdgeRoutings unfiltered, and layer directions are the caller's list as
    /// given. Each selection is searched for inside the collection just built, so every selected
    /// item is an element of its own list.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1 })]
    public static MsaglGraphLayoutConfig create(FSharpFunc<MsaglLayoutKind, bool> layoutFilter, MsaglLayoutKind initialLayout, EdgeRoutingMode initialEdgeRouting, FSharpList<ListItemViewModel<LayerDirectionChoice>> layerDirections, LayerDirectionChoice initialLayerDirection)
    {
      ReadOnlyObservableCollection<ListItemViewModel<MsaglLayoutKind>> item = new ReadOnlyObservableCollection<ListItemViewModel<MsaglLayoutKind>>(ListItemViewModels.toObservableCollection<MsaglLayoutKind>(layoutFilter, MsaglGraphSettings.Layouts));
      // SeqModule.Find throws KeyNotFoundException when nothing matches, so initialLayout must be
      // a layout that layoutFilter accepts or create fails here.
      ListItemViewModel<MsaglLayoutKind> layoutChoice = SeqModule.Find<ListItemViewModel<MsaglLayoutKind>>(new MatchesInitialLayout(initialLayout), item);
      ReadOnlyObservableCollection<ListItemViewModel<EdgeRoutingChoice>> item2 = new ReadOnlyObservableCollection<ListItemViewModel<EdgeRoutingChoice>>(ListItemViewModels.toObservableCollection<EdgeRoutingChoice>(AcceptAnyEdgeRouting.Instance, MsaglGraphSettings.EdgeRoutings));
      // Fails the same way if no routing item carries the Msagl case with initialEdgeRouting.
      ListItemViewModel<EdgeRoutingChoice> edgeRoutingChoice = SeqModule.Find<ListItemViewModel<EdgeRoutingChoice>>(new MatchesInitialEdgeRouting(initialEdgeRouting), item2);
      ReadOnlyObservableCollection<ListItemViewModel<LayerDirectionChoice>> item3 = new ReadOnlyObservableCollection<ListItemViewModel<LayerDirectionChoice>>(ListItemViewModels.toObservableCollection<LayerDirectionChoice>(AcceptAnyLayerDirection.Instance, layerDirections));
      // The direction search throws if initialLayerDirection is absent from layerDirections; the
      // list is not filtered, so the caller decides which directions can be picked.
      return new MsaglGraphLayoutConfig(item, layoutChoice, item2, edgeRoutingChoice, item3, SeqModule.Find<ListItemViewModel<LayerDirectionChoice>>(new MatchesInitialLayerDirection(initialLayerDirection), item3));
    }

    /// <summary>
    /// Reads the selections at the moment of the call, so later changes to the config reach the
    /// graph only through another call.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1 })]
    public static void applyToGraph(MsaglGraphLayoutConfig config, Microsoft.Msagl.Drawing.Graph graph)
    {
      EdgeRoutingChoice value = config.SelectedEdgeRouting.Value;
      // Smooth curves is not an MSAGL routing mode of its own: the layout runs with Sugiyama
      // splines, and smoothing is then requested on the graph.
      if (value is EdgeRoutingChoice._SmoothCurves)
      {
        GraphLayout.applyLayoutSettings(config.SelectedLayout.Value, EdgeRoutingMode.SugiyamaSplines, graph);
        SmoothEdgeCurves.Request(graph);
        return;
      }
      // Any other choice is taken to be the Msagl case, and the routing mode it carries goes
      // straight to the layout settings.
      EdgeRoutingChoice.Msagl obj = (EdgeRoutingChoice.Msagl)value;
      EdgeRoutingMode item = obj.item;
      GraphLayout.applyLayoutSettings(config.SelectedLayout.Value, item, graph);
    }
  }
}
