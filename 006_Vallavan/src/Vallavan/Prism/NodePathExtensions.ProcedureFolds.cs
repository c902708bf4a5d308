/*
 * Builds the folding functions that walk procedure and event declarations and return the first
 * node path any part of them yields. Each class is an F# function value whose Invoke receives the
 * results already folded from a node's children and combines them, passing on the first ValueSome.
 * Children are tried in source order: annotations, then parameters, then return type for a header;
 * variable declarations, then statements for a body; variables, then procedures, then events for a
 * declaration section. Folders built with an initial value put it ahead of every child result.
 * Stateless folders are reached through a single static Instance, and the procedure header folder
 * is curried so its last two arguments can be supplied later.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.OptimizedClosures;
using Vallavan.Folder;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Syntax;

namespace Vallavan.Prism
{
    public static partial class NodePathExtensions
    {
        /// <summary>
        /// Folds a parameter's type; the parameter's own evaluation and identifier play no part, so
        /// only the folded type can supply the path.
        /// </summary>
        [Serializable]
        internal sealed class ParameterTypeFolder : FSharpFunc<NodePath, ParameterEvaluation, Identifier, Folded<TypeDefinition, FSharpValueOption<NodePath>>, ImmutableArray<Position>, FSharpValueOption<NodePath>>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ParameterTypeFolder()
            {
            }

            public override FSharpValueOption<NodePath> Invoke(NodePath ctx, ParameterEvaluation pe, Identifier id, Folded<TypeDefinition, FSharpValueOption<NodePath>> tacc, ImmutableArray<Position> p)
            {
                // Whatever the type fold produced, ValueSome or ValueNone, passes through
                // unchanged.
                return tacc.Result;
            }

            /// <summary>
            /// The folder keeps no state, so this one shared instance is used for every parameter.
            /// </summary>
            internal static readonly ParameterTypeFolder Instance = new ParameterTypeFolder();
        }

        /// <summary>
        /// Folds a procedure body, preferring the stored initial value, then the optional variable
        /// declarations, then the statements.
        /// </summary>
        [Serializable]
        internal sealed class ProcedureBodyFolder : FSharpFunc<NodePath, FSharpOption<Folded<VariableDeclarations, FSharpValueOption<NodePath>>>, Folded<Statement, FSharpValueOption<NodePath>>, ImmutableArray<Position>, FSharpValueOption<NodePath>>
        {
            /// <summary>
            /// Path handed in when the folder is built; while it is ValueSome it wins over anything
            /// the body's children return.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpValueOption<NodePath> initial;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ProcedureBodyFolder(FSharpValueOption<NodePath> initial)
            {
                this.initial = initial;
            }

            public override FSharpValueOption<NodePath> Invoke(NodePath ctx, FSharpOption<Folded<VariableDeclarations, FSharpValueOption<NodePath>>> vacc, Folded<Statement, FSharpValueOption<NodePath>> sacc, ImmutableArray<Position> p)
            {
                FSharpValueOption<NodePath> fSharpValueOption;
                // An absent declarations block arrives as null, which is how an F# None option is
                // represented, so it must be checked before reading Value.
                if (vacc != null)
                {
                    FSharpValueOption<NodePath> result = vacc.Value.Result;
                    // The declarations result is consulted only when initial is ValueNone;
                    // otherwise initial is kept as it stands.
                    fSharpValueOption = ((initial.Tag == Microsoft.FSharp.Core.FSharpValueOption<NodePath>.Tags.ValueNone) ? result : initial);
                }
                else
                {
                    // With no declarations block, only initial and the statements remain as
                    // candidates.
                    fSharpValueOption = initial;
                }
                FSharpValueOption<NodePath> fSharpValueOption2 = fSharpValueOption;
                FSharpValueOption<NodePath> result2 = sacc.Result;
                // Statements are the last resort; for example, initial ValueNone, vacc null and
                // sacc.Result ValueSome x yields x, while initial ValueSome y yields y whatever
                // the statements hold.
                return (fSharpValueOption2.Tag == Microsoft.FSharp.Core.FSharpValueOption<NodePath>.Tags.ValueNone) ? result2 : fSharpValueOption2;
            }
        }

        /// <summary>
        /// Folds a procedure's return type; the optional identifier beside it adds nothing, so the
        /// result is that of the type definition.
        /// </summary>
        [Serializable]
        internal sealed class ReturnTypeFolder : FSharpFunc<NodePath, FSharpOption<Identifier>, Folded<TypeDefinition, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ReturnTypeFolder()
            {
            }

            /// <summary>
            /// The context and identifier are accepted to fit the fold's signature but do not
            /// affect the result.
            /// </summary>
            public override FSharpValueOption<NodePath> Invoke(NodePath ctx, FSharpOption<Identifier> idOpt, Folded<TypeDefinition, FSharpValueOption<NodePath>> tdacc)
            {
                return tdacc.Result;
            }

            internal static readonly ReturnTypeFolder Instance = new ReturnTypeFolder();
        }

        /// <summary>
        /// First stage of the header fold: it takes the context, annotations, scope, name and
        /// parameters and returns a function that still waits for the return type and positions.
        /// </summary>
        [Serializable]
        internal sealed class ProcedureHeaderFolder : FSharpFunc<NodePath, Folded<FSharpList<Annotation>, FSharpValueOption<NodePath>>, ProcedureScope, Identifier, Folded<ParameterDeclaration, FSharpValueOption<NodePath>>, FSharpFunc<Folded<FSharpOption<ReturnType>, FSharpValueOption<NodePath>>, FSharpFunc<ImmutableArray<Position>, FSharpValueOption<NodePath>>>>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ProcedureHeaderFolder()
            {
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            public override FSharpFunc<Folded<FSharpOption<ReturnType>, FSharpValueOption<NodePath>>, FSharpFunc<ImmutableArray<Position>, FSharpValueOption<NodePath>>> Invoke(NodePath ctx, Folded<FSharpList<Annotation>, FSharpValueOption<NodePath>> annoacc, ProcedureScope ps, Identifier id, Folded<ParameterDeclaration, FSharpValueOption<NodePath>> pdacc)
            {
                // A fresh closure captures the five arguments so the rest of the header can be
                // applied afterwards; the path is only computed once that closure is invoked.
                return new ProcedureHeaderRestFolder(this, ctx, annoacc, ps, id, pdacc);
            }

            internal static readonly ProcedureHeaderFolder Instance = new ProcedureHeaderFolder();
        }

        /// <summary>
        /// Second stage of the header fold, holding everything the first stage received until the
        /// return type result and positions arrive.
        /// </summary>
        [Serializable]
        internal sealed class ProcedureHeaderRestFolder : FSharpFunc<Folded<FSharpOption<ReturnType>, FSharpValueOption<NodePath>>, ImmutableArray<Position>, FSharpValueOption<NodePath>>
        {
            /// <summary>
            /// Reference back to the folder that created this closure.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public ProcedureHeaderFolder outer;

            /// <summary>
            /// Context, scope and identifier are stored along with the two accumulators, but only
            /// the accumulators are read when the path is chosen.
            /// </summary>
            public NodePath ctx;

            public Folded<FSharpList<Annotation>, FSharpValueOption<NodePath>> annoacc;

            public ProcedureScope ps;

            public Identifier id;

            public Folded<ParameterDeclaration, FSharpValueOption<NodePath>> pdacc;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ProcedureHeaderRestFolder(ProcedureHeaderFolder outer, NodePath ctx, Folded<FSharpList<Annotation>, FSharpValueOption<NodePath>> annoacc, ProcedureScope ps, Identifier id, Folded<ParameterDeclaration, FSharpValueOption<NodePath>> pdacc)
            {
                this.outer = outer;
                this.ctx = ctx;
                this.annoacc = annoacc;
                this.ps = ps;
                this.id = id;
                this.pdacc = pdacc;
            }

            /// <summary>
            /// Chooses among annotations, parameters and return type in that order, so a hit in an
            /// annotation hides any hit further along the header.
            /// </summary>
            public override FSharpValueOption<NodePath> Invoke(Folded<FSharpOption<ReturnType>, FSharpValueOption<NodePath>> rtoacc, ImmutableArray<Position> p)
            {
                Folded<FSharpList<Annotation>, FSharpValueOption<NodePath>> annoacc = this.annoacc;
                Folded<ParameterDeclaration, FSharpValueOption<NodePath>> folded = pdacc;
                FSharpValueOption<NodePath> result = annoacc.Result;
                FSharpValueOption<NodePath> result2 = folded.Result;
                FSharpValueOption<NodePath> fSharpValueOption = result;
                // Annotations come ahead of parameters; if the annotations give ValueNone the
                // parameters' result is used, whatever it is.
                FSharpValueOption<NodePath> ctx2 = ((fSharpValueOption.Tag == Microsoft.FSharp.Core.FSharpValueOption<NodePath>.Tags.ValueNone) ? result2 : result);
                // The return type is checked only when neither annotations nor parameters matched;
                // for example, ValueNone, ValueNone and ValueSome r gives r.
                return (ctx2.Tag == Microsoft.FSharp.Core.FSharpValueOption<NodePath>.Tags.ValueNone) ? rtoacc.Result : ctx2;
            }
        }

        /// <summary>
        /// Fold for a procedure list with no entries; since there is nothing to search, it returns
        /// the value it was built with.
        /// </summary>
        [Serializable]
        internal sealed class EmptyProceduresFolder : FSharpFunc<NodePath, FSharpValueOption<NodePath>>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpValueOption<NodePath> initial;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal EmptyProceduresFolder(FSharpValueOption<NodePath> initial)
            {
                this.initial = initial;
            }

            /// <summary>
            /// The context is ignored, so an empty list yields initial unchanged, ValueNone
            /// included.
            /// </summary>
            public override FSharpValueOption<NodePath> Invoke(NodePath ctx)
            {
                return initial;
            }
        }

        /// <summary>
        /// Merges two folded procedure declarations, keeping the first one's path when it has one.
        /// </summary>
        [Serializable]
        internal sealed class ProcedureListFolder : FSharpFunc<NodePath, Folded<ProcedureDeclaration, FSharpValueOption<NodePath>>, Folded<ProcedureDeclaration, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ProcedureListFolder()
            {
            }

            /// <summary>
            /// The left side wins: ValueSome a with ValueSome b gives a, and ValueNone with
            /// ValueSome b gives b, so across a chain of merges the earliest procedure that matches
            /// decides the result.
            /// </summary>
            public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Folded<ProcedureDeclaration, FSharpValueOption<NodePath>> pd1acc, Folded<ProcedureDeclaration, FSharpValueOption<NodePath>> pd2acc)
            {
                FSharpValueOption<NodePath> result = pd1acc.Result;
                FSharpValueOption<NodePath> result2 = pd2acc.Result;
                FSharpValueOption<NodePath> fSharpValueOption = result;
                return (fSharpValueOption.Tag == Microsoft.FSharp.Core.FSharpValueOption<NodePath>.Tags.ValueNone) ? result2 : result;
            }

            /// <summary>
            /// Only the two arguments decide the result, so one shared instance does for every
            /// merge.
            /// </summary>
            internal static readonly ProcedureListFolder Instance = new ProcedureListFolder();
        }

        /// <summary>
        /// Folds a whole procedure declaration from its header result and an optional body result.
        /// </summary>
        [Serializable]
        internal sealed class ProcedureDeclarationFolder : FSharpFunc<NodePath, ProcedureDeclaration, Folded<Tuple<FSharpList<Annotation>, ProcedureScope, Identifier, ParameterDeclaration, FSharpOption<ReturnType>, ImmutableArray<Position>>, FSharpValueOption<NodePath>>, FSharpOption<Folded<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>, FSharpValueOption<NodePath>>>, ImmutableArray<Position>, FSharpValueOption<NodePath>>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ProcedureDeclarationFolder()
            {
            }
            public override FSharpValueOption<NodePath> Invoke(NodePath ctx, ProcedureDeclaration node, Folded<Tuple<FSharpList<Annotation>, ProcedureScope, Identifier, ParameterDeclaration, FSharpOption<ReturnType>, ImmutableArray<Position>>, FSharpValueOption<NodePath>> phacc, FSharpOption<Folded<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>, FSharpValueOption<NodePath>>> pbacc, ImmutableArray<Position> p)
            {
                var result = phacc.Result;
                // A procedure without a body arrives with pbacc as null, the F# None
                // representation, and must not be dereferenced.
                if (pbacc != null)
                {
                    var result2 = pbacc.Value.Result;
                    // Header before body: the body's path is used only when the header produced
                    // ValueNone.
                    return result.Tag == FSharpValueOption<NodePath>.Tags.ValueNone ? result2 : result;
                }

                // With no body, the header result stands alone, even when it is ValueNone.
                return result;
            }

            internal static readonly ProcedureDeclarationFolder Instance = new ProcedureDeclarationFolder();
        }

        /// <summary>
        /// Folds an event header from its annotations and parameters; the event name adds nothing
        /// to the result.
        /// </summary>
        [Serializable]
        internal sealed class EventHeaderFolder : FSharpFunc<NodePath, Folded<FSharpList<Annotation>, FSharpValueOption<NodePath>>, Identifier, Folded<ParameterDeclaration, FSharpValueOption<NodePath>>, ImmutableArray<Position>, FSharpValueOption<NodePath>>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal EventHeaderFolder()
            {
            }

            public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Folded<FSharpList<Annotation>, FSharpValueOption<NodePath>> annosacc, Identifier id, Folded<ParameterDeclaration, FSharpValueOption<NodePath>> pdacc, ImmutableArray<Position> p)
            {
                FSharpValueOption<NodePath> result = annosacc.Result;
                FSharpValueOption<NodePath> result2 = pdacc.Result;
                FSharpValueOption<NodePath> fSharpValueOption = result;
                // Annotations take precedence; the parameters' result is returned only when the
                // annotations give ValueNone.
                return (fSharpValueOption.Tag == Microsoft.FSharp.Core.FSharpValueOption<NodePath>.Tags.ValueNone) ? result2 : result;
            }

            internal static readonly EventHeaderFolder Instance = new EventHeaderFolder();
        }

        /// <summary>
        /// Fold for an empty event list; like the empty procedure case, it returns the value it was
        /// built with and ignores the context.
        /// </summary>
        [Serializable]
        internal sealed class EmptyEventsFolder : FSharpFunc<NodePath, FSharpValueOption<NodePath>>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpValueOption<NodePath> initial;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal EmptyEventsFolder(FSharpValueOption<NodePath> initial)
            {
                this.initial = initial;
            }

            public override FSharpValueOption<NodePath> Invoke(NodePath ctx)
            {
                return initial;
            }
        }

        /// <summary>
        /// Merges two folded event declarations with the same left-first rule as procedure lists.
        /// </summary>
        [Serializable]
        internal sealed class EventListFolder : FSharpFunc<NodePath, Folded<EventDeclaration, FSharpValueOption<NodePath>>, Folded<EventDeclaration, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal EventListFolder()
            {
            }

            public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Folded<EventDeclaration, FSharpValueOption<NodePath>> ed1acc, Folded<EventDeclaration, FSharpValueOption<NodePath>> ed2acc)
            {
                FSharpValueOption<NodePath> result = ed1acc.Result;
                FSharpValueOption<NodePath> result2 = ed2acc.Result;
                FSharpValueOption<NodePath> fSharpValueOption = result;
                // For example, ValueSome a with ValueNone gives a, and ValueNone with ValueNone
                // gives ValueNone.
                return (fSharpValueOption.Tag == Microsoft.FSharp.Core.FSharpValueOption<NodePath>.Tags.ValueNone) ? result2 : result;
            }

            internal static readonly EventListFolder Instance = new EventListFolder();
        }

        /// <summary>
        /// An event declaration is just its header, so folding it means passing on the header's
        /// result.
        /// </summary>
        [Serializable]
        internal sealed class EventDeclarationFolder : FSharpFunc<NodePath, Folded<Tuple<FSharpList<Annotation>, Identifier, ParameterDeclaration, ImmutableArray<Position>>, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal EventDeclarationFolder()
            {
            }

            public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Folded<Tuple<FSharpList<Annotation>, Identifier, ParameterDeclaration, ImmutableArray<Position>>, FSharpValueOption<NodePath>> ehacc)
            {
                return ehacc.Result;
            }

            internal static readonly EventDeclarationFolder Instance = new EventDeclarationFolder();
        }

        /// <summary>
        /// Folds a declaration section from its variable declarations, procedures and events, with
        /// an initial value ahead of all three.
        /// </summary>
        [Serializable]
        internal sealed class DeclarationsFolder : FSharpFunc<NodePath, Folded<FSharpList<VariableDeclarations>, FSharpValueOption<NodePath>>, Folded<ProcedureDeclaration, FSharpValueOption<NodePath>>, Folded<EventDeclaration, FSharpValueOption<NodePath>>, ImmutableArray<Position>, FSharpValueOption<NodePath>>
        {
            /// <summary>
            /// Path fixed when the folder is built; when it is ValueSome none of the folded
            /// children can change the result.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpValueOption<NodePath> initial;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal DeclarationsFolder(FSharpValueOption<NodePath> initial)
            {
                this.initial = initial;
            }

            public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Folded<FSharpList<VariableDeclarations>, FSharpValueOption<NodePath>> vdsacc, Folded<ProcedureDeclaration, FSharpValueOption<NodePath>> pdacc, Folded<EventDeclaration, FSharpValueOption<NodePath>> edacc, ImmutableArray<Position> p)
            {
                FSharpValueOption<NodePath> result = vdsacc.Result;
                FSharpValueOption<NodePath> obj;
                // Step one: initial if set, else the variable declarations' result.
                if (!(initial.Tag == Microsoft.FSharp.Core.FSharpValueOption<NodePath>.Tags.ValueNone))
                {
                    obj = initial;
                }
                else
                {
                    obj = result;
                }

                FSharpValueOption<NodePath> result2 = pdacc.Result;
                FSharpValueOption<NodePath> fSharpValueOption;
                // Step two: the procedures are consulted only when neither initial nor the
                // variables supplied a path.
                if (obj.Tag != Microsoft.FSharp.Core.FSharpValueOption<NodePath>.Tags.ValueNone)
                {
                    fSharpValueOption = obj;
                }
                else
                {
                    fSharpValueOption = result2;
                }

                FSharpValueOption<NodePath> result3 = edacc.Result;
                FSharpValueOption<NodePath> fSharpValueOption2 = fSharpValueOption;
                // Step three: events last; with initial, variables and procedures all ValueNone,
                // the events' result is returned as is.
                return (fSharpValueOption2.Tag == Microsoft.FSharp.Core.FSharpValueOption<NodePath>.Tags.ValueNone) ? result3 : fSharpValueOption2;
            }
        }

        [Serializable]
        internal sealed partial class TypeReferenceFolder : FSharpFunc<NodePath, TypeDefinition, Folded<QualifiedName, FSharpValueOption<NodePath>>, ImmutableArray<Position>, FSharpValueOption<NodePath>>
        {
            /// <summary>
            /// The type definition and positions passed to Invoke are not read, so the folder needs
            /// no fields and is built with nothing.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal TypeReferenceFolder()
            {
            }

            /// <summary>
            /// A type reference holds nothing of its own to match; the path comes from its folded
            /// name.
            /// </summary>
            public override FSharpValueOption<NodePath> Invoke(NodePath ctx, TypeDefinition td, Folded<QualifiedName, FSharpValueOption<NodePath>> qnacc, ImmutableArray<Position> p)
            {
                return qnacc.Result;
            }
        }
    }
}
