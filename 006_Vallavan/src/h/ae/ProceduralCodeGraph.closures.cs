/*
 * Wraps the procedural graph view model's command functions as F# function objects. Each closure
 * stores the graph and, on every call, asks the ProceduralCodeGraph module for the function bound
 * to that graph and applies it to the command argument. The guards return bool and the actions
 * return unit, while the link closure returns the workspace's navigation async instead. Nothing is
 * cached, so each call sees the graph as it is at that moment.
 */
using System;
using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;

namespace h.ae
{
    // The closures behind the procedural flow-graph window's commands: the depth steps with their
    // guards, reset, the PNG export (the same jobs as ProceduralCodeGraph's command functions) and
    // opening a link.
    internal static class ProceduralCodeGraph
    {
        /// <summary>
        /// T is the command parameter's type; it is passed through untouched to the module
        /// function.
        /// </summary>
        [Serializable]
        internal sealed class CanLesserDepthLimit<T> : FSharpFunc<T, bool>
        {
            public ProceduralGraphViewModel proceduralGraph;
            internal CanLesserDepthLimit(ProceduralGraphViewModel proceduralGraph) => this.proceduralGraph = proceduralGraph;
            /// <summary>
            /// The module function is obtained and applied on every call, so the answer reflects
            /// the graph at the call, not at construction.
            /// </summary>
            public override bool Invoke(T arg) => Vallavan.Prism.ViewModel.ProceduralCodeGraph.canLesserDepthLimit<T>(this.proceduralGraph).Invoke(arg);
        }

        [Serializable]
        internal sealed class LesserDepthLimit<T> : FSharpFunc<T, Unit>
        {
            public ProceduralGraphViewModel proceduralGraph;
            internal LesserDepthLimit(ProceduralGraphViewModel proceduralGraph) => this.proceduralGraph = proceduralGraph;
            public override Unit Invoke(T arg) => Vallavan.Prism.ViewModel.ProceduralCodeGraph.lesserDepthLimit<T>(this.proceduralGraph).Invoke(arg);
        }

        [Serializable]
        internal sealed class CanGreaterDepthLimit<T> : FSharpFunc<T, bool>
        {
            public ProceduralGraphViewModel proceduralGraph;
            internal CanGreaterDepthLimit(ProceduralGraphViewModel proceduralGraph) => this.proceduralGraph = proceduralGraph;
            public override bool Invoke(T arg) => Vallavan.Prism.ViewModel.ProceduralCodeGraph.canGreaterDepthLimit<T>(this.proceduralGraph).Invoke(arg);
        }

        [Serializable]
        internal sealed class GreaterDepthLimit<T> : FSharpFunc<T, Unit>
        {
            public ProceduralGraphViewModel proceduralGraph;
            internal GreaterDepthLimit(ProceduralGraphViewModel proceduralGraph) => this.proceduralGraph = proceduralGraph;
            public override Unit Invoke(T arg) => Vallavan.Prism.ViewModel.ProceduralCodeGraph.greaterDepthLimit<T>(this.proceduralGraph).Invoke(arg);
        }

        [Serializable]
        internal sealed class ResetGraph<T> : FSharpFunc<T, Unit>
        {
            public ProceduralGraphViewModel proceduralGraph;
            internal ResetGraph(ProceduralGraphViewModel proceduralGraph) => this.proceduralGraph = proceduralGraph;
            public override Unit Invoke(T arg) => Vallavan.Prism.ViewModel.ProceduralCodeGraph.reset<T>(this.proceduralGraph).Invoke(arg);
        }

        [Serializable]
        internal sealed class SaveGraphToPngFile<T> : FSharpFunc<T, Unit>
        {
            public ProceduralGraphViewModel proceduralGraph;
            internal SaveGraphToPngFile(ProceduralGraphViewModel proceduralGraph) => this.proceduralGraph = proceduralGraph;
            public override Unit Invoke(T arg) => Vallavan.Prism.ViewModel.ProceduralCodeGraph.saveToPngFile<T>(this.proceduralGraph).Invoke(arg);
        }

        /// <summary>Opens the link in the graph's workspace.</summary>
        [Serializable]
        internal sealed class OpenLinkInWorkspace : FSharpFunc<Unit, Microsoft.FSharp.Control.FSharpAsync<Unit>>
        {
            public ProceduralGraphViewModel proceduralGraph;
            public Vallavan.Semantics.Link link;
            /// <summary>
            /// The graph and the link are both fixed at construction; Invoke takes only unit, so
            /// the link cannot change from one call to the next.
            /// </summary>
            internal OpenLinkInWorkspace(ProceduralGraphViewModel proceduralGraph, Vallavan.Semantics.Link link)
            {
                this.proceduralGraph = proceduralGraph;
                this.link = link;
            }
            /// <summary>
            /// The workspace must implement IMemorySafeWorkspaceService, or the cast throws
            /// InvalidCastException; the link goes into the navigation options with the other two
            /// options left null.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(Unit unitVar) =>
                ((Vallavan.Prism.IMemorySafeWorkspaceService)this.proceduralGraph.Context.Workspace).NavigateToLinkAsync(new Vallavan.Prism.LinkNavigationOptions(this.link, null, null));
        }
    }
}
