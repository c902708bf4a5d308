/*
 * Holds the last two stages of a curried F# procedure callback as FSharpFunc subclasses.
 * ProcedureReturnTypeFolder carries the earlier stage's arguments in public fields. Applying it to
 * a return type accumulator makes a ProcedureAtPosition, which keeps a reference back to it
 * together with that accumulator. Applying that stage to a position array returns null, the
 * runtime value of F# Unit, and does nothing else.
 */
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Syntax;
using Vallavan.Semantics;
using Vallavan.Folder;
namespace Vallavan.Prism.WorkspaceSession
{
    public static partial class WorkspaceMetadataLocation
    {
        /// <summary>
        /// Second stage of the curried procedure callback (see ProcedureFolder): it holds the first
        /// call's arguments and takes the return type accumulator.
        /// </summary>
        internal sealed class ProcedureReturnTypeFolder : FSharpFunc<Folded<FSharpOption<ReturnType>, Unit>, FSharpFunc<ImmutableArray<Position>, Unit>>
        {
            /// <summary>
            /// These are the earlier stage's arguments, stored unchanged; Invoke doesn't read them
            /// and only passes this object on.
            /// </summary>
            public ProcedureFolder parent;
            public NodePath ctx;
            public Folded<FSharpList<Annotation>, Unit> annoacc;
            public ProcedureScope ps;
            public Identifier id;
            public Folded<ParameterDeclaration, Unit> pdacc;

            internal ProcedureReturnTypeFolder(ProcedureFolder parent, NodePath ctx, Folded<FSharpList<Annotation>, Unit> annoacc, ProcedureScope ps, Identifier id, Folded<ParameterDeclaration, Unit> pdacc)
            {
                this.parent = parent;
                this.ctx = ctx;
                this.annoacc = annoacc;
                this.ps = ps;
                this.id = id;
                this.pdacc = pdacc;
            }

            /// <summary>
            /// Each call builds a new final stage and nothing is cached, so one folder can be
            /// applied to several accumulators.
            /// </summary>
            public override FSharpFunc<ImmutableArray<Position>, Unit> Invoke(Folded<FSharpOption<ReturnType>, Unit> rtacc) =>
                new ProcedureAtPosition(this, rtacc);
        }

        /// <summary>
        /// Last stage of the procedure callback: like VariableDefinitionAtPosition it yields Unit for
        /// every position list.
        /// </summary>
        internal sealed class ProcedureAtPosition : FSharpFunc<ImmutableArray<Position>, Unit>
        {
            public ProcedureReturnTypeFolder parent;
            public Folded<FSharpOption<ReturnType>, Unit> rtacc;

            internal ProcedureAtPosition(ProcedureReturnTypeFolder parent, Folded<FSharpOption<ReturnType>, Unit> rtacc)
            {
                this.parent = parent;
                this.rtacc = rtacc;
            }

            public override Unit Invoke(ImmutableArray<Position> p) => null;
        }
    }
}
