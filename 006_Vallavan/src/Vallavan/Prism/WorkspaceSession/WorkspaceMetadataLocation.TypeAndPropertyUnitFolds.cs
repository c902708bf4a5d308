using System;
using System.Collections.Immutable;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.WorkspaceSession;

public static partial class WorkspaceMetadataLocation {
    internal sealed partial class hve : FSharpFunc<NodePath, Unit> {
        public override Unit Invoke(NodePath ctx) {
            // F# represents unit as null in .NET, so null here is the unit value, not a missing
            // result.
            return null;
        }

        /// <summary>
        /// Only instance. The closure holds no state, so every use can share it instead of
        /// allocating a new one.
        /// </summary>
        internal static readonly hve nqt = new();
    }

    [Serializable]
    internal sealed class hvf
        : OptimizedClosures.FSharpFunc<NodePath, Folded<DotNetTypeDeclaration, Unit>, Folded<DotNetTypeDeclaration, Unit>, Unit> {
        [DebuggerNonUserCode]
        internal hvf() {
        }

        /// <summary>
        /// Both fold results are ignored. Returning unit means a type declaration adds nothing,
        /// whatever its children held.
        /// </summary>
        public override Unit Invoke(NodePath ctx, Folded<DotNetTypeDeclaration, Unit> t1acc, Folded<DotNetTypeDeclaration, Unit> t2acc) {
            return null;
        }

        /// <summary>
        /// Stateless, so one shared instance is enough.
        /// </summary>
        internal static readonly hvf nqu = new();
    }

    [Serializable]
    internal sealed class hvg
        : OptimizedClosures.FSharpFunc<NodePath, Identifier, Expression, FSharpOption<Identifier>,
            Folded<Property, Unit>, FSharpFunc<ImmutableArray<Position>, Unit>> {
        [DebuggerNonUserCode]
        internal hvg() {
        }

        [DebuggerNonUserCode]
        public override FSharpFunc<ImmutableArray<Position>, Unit> Invoke(NodePath ctx, Identifier id,
            Expression exp,
            FSharpOption<Identifier> @alias,
            Folded<Property, Unit> pacc) {
            // Takes the first five arguments and returns a closure that waits for the positions.
            // The values captured here are what the resulting hvh sees when it is later invoked.
            return new hvh(this, ctx, id, exp, @alias, pacc);
        }

        internal static readonly hvg nqv = new();
    }

    [Serializable]
    internal sealed class hvh : FSharpFunc<ImmutableArray<Position>, Unit> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public hvg parent;

        public NodePath ctx;

        public Identifier id;

        public Expression exp;

        public FSharpOption<Identifier> @alias;

        public Folded<Property, Unit> pacc;

        [DebuggerNonUserCode]
        internal hvh(hvg parent, NodePath ctx, Identifier id, Expression exp, FSharpOption<Identifier> @alias,
            Folded<Property, Unit> pacc) {
            this.parent = parent;
            this.ctx = ctx;
            this.id = id;
            this.exp = exp;
            this.@alias = @alias;
            this.pacc = pacc;
        }

        /// <summary>
        /// Only the property fold's result is passed on. The identifier, expression, alias and
        /// positions are held but not read here.
        /// </summary>
        public override Unit Invoke(ImmutableArray<Position> p) {
            return pacc.Result;
        }
    }

    [Serializable]
    internal sealed class hvi
        : OptimizedClosures.FSharpFunc<NodePath, Folded<Property, Unit>,
            Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration,
                ImmutableArray<Position>>, Unit>, Unit> {
        [DebuggerNonUserCode]
        internal hvi() {
        }

        public override Unit Invoke(NodePath ctx, Folded<Property, Unit> pacc,
            Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration,
                ImmutableArray<Position>>, Unit> cacc) {
            // Procedure and event results are discarded. A property list and a code section yield
            // unit here, not the folded values.
            return null;
        }

        internal static readonly hvi nqx = new();
    }

    [Serializable]
    internal sealed class hvj
        : OptimizedClosures.FSharpFunc<NodePath, int, string, FSharpList<ObjectReference>,
            Folded<Tuple<Property, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration,
                ImmutableArray<Position>>>, Unit>, FSharpFunc<
            ImmutableArray<Position>, Unit>> {
        [DebuggerNonUserCode]
        internal hvj() {
        }

        [DebuggerNonUserCode]
        public override FSharpFunc<ImmutableArray<Position>, Unit> Invoke(NodePath ctx, int id, string name,
            FSharpList<ObjectReference> interfaces,
            Folded<Tuple<Property, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration,
                ImmutableArray<Position>>>, Unit> cbacc) {
            // The first five arguments are captured. The positions argument is applied later
            // through hvk.
            return new hvk(this, ctx, id, name, interfaces, cbacc);
        }

        internal static readonly hvj nqy = new();
    }

    [Serializable]
    internal sealed class hvk : FSharpFunc<ImmutableArray<Position>, Unit> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public hvj parent;

        public NodePath ctx;

        public int id;

        public string name;

        public FSharpList<ObjectReference> interfaces;

        public Folded<Tuple<Property, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration,
            ImmutableArray<Position>>>, Unit> cbacc;

        [DebuggerNonUserCode]
        internal hvk(hvj parent, NodePath ctx, int id, string name, FSharpList<ObjectReference> interfaces,
            Folded<Tuple<Property, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration,
                ImmutableArray<Position>>>, Unit> cbacc) {
            this.parent = parent;
            this.ctx = ctx;
            this.id = id;
            this.name = name;
            this.interfaces = interfaces;
            this.cbacc = cbacc;
        }

        public override Unit Invoke(ImmutableArray<Position> p) {
            // Only the combined property/code fold result is passed on. The id, name, interface
            // list and positions do not affect the outcome.
            return cbacc.Result;
        }
    }

    [Serializable]
    internal sealed class hvl : OptimizedClosures.FSharpFunc<NodePath, Folded<Property, Unit>, Folded<ProcedureDeclaration, Unit>
        , Unit> {
        [DebuggerNonUserCode]
        internal hvl() {
        }

        public override Unit Invoke(NodePath ctx, Folded<Property, Unit> pacc, Folded<ProcedureDeclaration, Unit> pdacc
        ) {
            // Both fold results are dropped in favour of unit.
            return null;
        }

        internal static readonly hvl nra = new();
    }

    [Serializable]
    internal sealed class hvm
        : OptimizedClosures.FSharpFunc<NodePath, string, FSharpList<ObjectReference>,
            Folded<Tuple<Property, ProcedureDeclaration>, Unit>, ImmutableArray<Position>, Unit> {
        [DebuggerNonUserCode]
        internal hvm() {
        }

        public override Unit Invoke(NodePath ctx, string extends, FSharpList<ObjectReference> name,
            Folded<Tuple<Property, ProcedureDeclaration>, Unit> ibacc, ImmutableArray<Position> p) {
            // Only the member fold result is passed on. The extended name, the references and the
            // positions are not read.
            return ibacc.Result;
        }

        internal static readonly hvm nrb = new();
    }

    [Serializable]
    internal sealed class hvn
        : OptimizedClosures.FSharpFunc<NodePath, Folded<Property, Unit>,
            FSharpOption<Folded<PageLayout, Unit>>, FSharpOption<Folded<PageActions, Unit>>,
            FSharpOption<Folded<PageViews, Unit>>, FSharpFunc<
                FSharpOption<Folded<AnalysisViews, Unit>>,
                FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration,
                    ImmutableArray<Position>>, Unit>, Unit>>> {
        [DebuggerNonUserCode]
        internal hvn() {
        }

        [DebuggerNonUserCode]
        public override FSharpFunc<FSharpOption<Folded<AnalysisViews, Unit>>, FSharpFunc<
            Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration,
                ImmutableArray<Position>>, Unit>, Unit>> Invoke(NodePath ctx, Folded<Property, Unit> pacc,
            FSharpOption<Folded<PageLayout, Unit>> placc,
            FSharpOption<Folded<PageActions, Unit>> paacc, FSharpOption<Folded<PageViews, Unit>> pvacc) {
            // Split point of a seven-argument step. The first five arguments are captured here,
            // and the analysis views and code fold arrive through hvo in a second call.
            return new hvo(this, ctx, pacc, placc, paacc, pvacc);
        }

        internal static readonly hvn nrc = new();
    }

    [Serializable]
    internal sealed class hvo : OptimizedClosures.FSharpFunc<FSharpOption<Folded<AnalysisViews, Unit>>,
        Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration,
            ImmutableArray<Position>>, Unit>,
        Unit> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public hvn parent;

        public NodePath ctx;

        public Folded<Property, Unit> pacc;

        public FSharpOption<Folded<PageLayout, Unit>> placc;

        public FSharpOption<Folded<PageActions, Unit>> paacc;

        public FSharpOption<Folded<PageViews, Unit>> pvacc;

        [DebuggerNonUserCode]
        internal hvo(hvn parent, NodePath ctx, Folded<Property, Unit> pacc,
            FSharpOption<Folded<PageLayout, Unit>> placc,
            FSharpOption<Folded<PageActions, Unit>> paacc, FSharpOption<Folded<PageViews, Unit>> pvacc) {
            this.parent = parent;
            this.ctx = ctx;
            this.pacc = pacc;
            this.placc = placc;
            this.paacc = paacc;
            this.pvacc = pvacc;
        }

        public override Unit Invoke(FSharpOption<Folded<AnalysisViews, Unit>> avacc,
            Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration,
                ImmutableArray<Position>>, Unit> cacc) {
            // Every captured and supplied result is ignored, so a page body folds to unit. An
            // absent option (None) makes no difference here either.
            return null;
        }
    }

    [Serializable]
    internal sealed class hvp
        : OptimizedClosures.FSharpFunc<NodePath, int, string,
            Folded<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>,
                FSharpOption<PageViews>, FSharpOption<AnalysisViews>, Tuple<FSharpList<VariableDeclarations>,
                    ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, Unit>,
            ImmutableArray<Position>, Unit> {
        [DebuggerNonUserCode]
        internal hvp() {
        }

        public override Unit Invoke(NodePath ctx, int id, string name,
            Folded<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, FSharpOption<PageViews>,
                FSharpOption<AnalysisViews>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration,
                    EventDeclaration, ImmutableArray<Position>>>, Unit> pbacc, ImmutableArray<Position> p) {
            // Only the page body result is passed on. The page id, name and positions are carried
            // but not used.
            return pbacc.Result;
        }

        internal static readonly hvp nre = new();
    }

    [Serializable]
    internal sealed class hvq
        : OptimizedClosures.FSharpFunc<NodePath, Folded<Property, Unit>, FSharpOption<Folded<PageExtensionLayout, Unit>>,
            FSharpOption<Folded<PageExtensionActions, Unit>>, FSharpOption<Folded<PageExtensionViews, Unit>>, FSharpFunc
                <FSharpOption<Folded<PageExtensionAnalysisViews, Unit>>,
                    FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration,
                        ImmutableArray<Position>>, Unit>, Unit>>> {
        [DebuggerNonUserCode]
        internal hvq() {
        }

        [DebuggerNonUserCode]
        public override FSharpFunc<FSharpOption<Folded<PageExtensionAnalysisViews, Unit>>, FSharpFunc<
            Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration,
                ImmutableArray<Position>>, Unit>, Unit>> Invoke(NodePath ctx, Folded<Property, Unit> pacc,
            FSharpOption<Folded<PageExtensionLayout, Unit>> pelaccOpt,
            FSharpOption<Folded<PageExtensionActions, Unit>> peaaccOpt,
            FSharpOption<Folded<PageExtensionViews, Unit>> pvaccOpt) {
            // The same split as hvn, for page extensions. The first five arguments wait in hvr for
            // the analysis views and the code fold.
            return new hvr(this, ctx, pacc, pelaccOpt, peaaccOpt, pvaccOpt);
        }

        internal static readonly hvq nrf = new();
    }

    [Serializable]
    internal sealed partial class hvr
        : OptimizedClosures.FSharpFunc<FSharpOption<Folded<PageExtensionAnalysisViews, Unit>>,
            Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration,
                ImmutableArray<Position>>, Unit>, Unit> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public hvq nrg;

        public NodePath ctx;

        public Folded<Property, Unit> pacc;

        public FSharpOption<Folded<PageExtensionLayout, Unit>> pelaccOpt;

        public FSharpOption<Folded<PageExtensionActions, Unit>> peaaccOpt;

        public FSharpOption<Folded<PageExtensionViews, Unit>> pvaccOpt;

        [DebuggerNonUserCode]
        internal hvr(hvq parent, NodePath ctx, Folded<Property, Unit> pacc,
            FSharpOption<Folded<PageExtensionLayout, Unit>> pelaccOpt,
            FSharpOption<Folded<PageExtensionActions, Unit>> peaaccOpt,
            FSharpOption<Folded<PageExtensionViews, Unit>> pvaccOpt) {
            nrg = parent;
            this.ctx = ctx;
            this.pacc = pacc;
            this.pelaccOpt = pelaccOpt;
            this.peaaccOpt = peaaccOpt;
            this.pvaccOpt = pvaccOpt;
        }
    }
}
