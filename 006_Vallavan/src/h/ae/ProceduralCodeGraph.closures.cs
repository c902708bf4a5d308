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
        [Serializable]
        internal sealed class faa<T> : FSharpFunc<T, bool>
        {
            public ProceduralGraphViewModel proceduralGraph;
            internal faa(ProceduralGraphViewModel proceduralGraph) => this.proceduralGraph = proceduralGraph;
            public override bool Invoke(T arg) => Vallavan.Prism.ViewModel.ProceduralCodeGraph.canLesserDepthLimit<T>(this.proceduralGraph).Invoke(arg);
        }

        [Serializable]
        internal sealed class fab<T> : FSharpFunc<T, Unit>
        {
            public ProceduralGraphViewModel proceduralGraph;
            internal fab(ProceduralGraphViewModel proceduralGraph) => this.proceduralGraph = proceduralGraph;
            public override Unit Invoke(T arg) => Vallavan.Prism.ViewModel.ProceduralCodeGraph.lesserDepthLimit<T>(this.proceduralGraph).Invoke(arg);
        }

        [Serializable]
        internal sealed class fac<T> : FSharpFunc<T, bool>
        {
            public ProceduralGraphViewModel proceduralGraph;
            internal fac(ProceduralGraphViewModel proceduralGraph) => this.proceduralGraph = proceduralGraph;
            public override bool Invoke(T arg) => Vallavan.Prism.ViewModel.ProceduralCodeGraph.canGreaterDepthLimit<T>(this.proceduralGraph).Invoke(arg);
        }

        [Serializable]
        internal sealed class fad<T> : FSharpFunc<T, Unit>
        {
            public ProceduralGraphViewModel proceduralGraph;
            internal fad(ProceduralGraphViewModel proceduralGraph) => this.proceduralGraph = proceduralGraph;
            public override Unit Invoke(T arg) => Vallavan.Prism.ViewModel.ProceduralCodeGraph.greaterDepthLimit<T>(this.proceduralGraph).Invoke(arg);
        }

        [Serializable]
        internal sealed class fae<T> : FSharpFunc<T, Unit>
        {
            public ProceduralGraphViewModel proceduralGraph;
            internal fae(ProceduralGraphViewModel proceduralGraph) => this.proceduralGraph = proceduralGraph;
            public override Unit Invoke(T arg) => Vallavan.Prism.ViewModel.ProceduralCodeGraph.reset<T>(this.proceduralGraph).Invoke(arg);
        }

        [Serializable]
        internal sealed class faf<T> : FSharpFunc<T, Unit>
        {
            public ProceduralGraphViewModel proceduralGraph;
            internal faf(ProceduralGraphViewModel proceduralGraph) => this.proceduralGraph = proceduralGraph;
            public override Unit Invoke(T arg) => Vallavan.Prism.ViewModel.ProceduralCodeGraph.saveToPngFile<T>(this.proceduralGraph).Invoke(arg);
        }

        /// <summary>Opens the link in the graph's workspace.</summary>
        [Serializable]
        internal sealed class far : FSharpFunc<Unit, Microsoft.FSharp.Control.FSharpAsync<Unit>>
        {
            public ProceduralGraphViewModel proceduralGraph;
            public Vallavan.Semantics.Link link;
            internal far(ProceduralGraphViewModel proceduralGraph, Vallavan.Semantics.Link link)
            {
                this.proceduralGraph = proceduralGraph;
                this.link = link;
            }
            public override Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(Unit unitVar) =>
                ((Vallavan.Prism.IMemorySafeWorkspaceService)this.proceduralGraph.Context.Workspace).NavigateToLinkAsync(new Vallavan.Prism.LinkNavigationOptions(this.link, null, null));
        }
    }
}
