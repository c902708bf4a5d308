/*
 * Supplies per-node callbacks, written as F# function objects, that turn already-folded pieces of
 * an object body into one flat sequence of Container values. The appender classes join the Result
 * of several Folded accumulators with Seq.append in a fixed order, so that, for example,
 * properties come before procedures and procedures before events. The resolver classes return a
 * single accumulator's Result unchanged. The factory classes first capture their arguments in a
 * closure that later receives a position array. Each stateless type is shared through a static
 * Instance, and because Seq.append is lazy, nothing is enumerated until the caller walks the
 * returned sequence.
 */
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

public static partial class CodeFormatter
{
    internal sealed partial class TableBodyAppender : FSharpFunc<System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>, System.Collections.Generic.IEnumerable<Container>>
    {
        /// <summary>
        /// Yields every Container from tbacc.Result, followed by every Container from
        /// SystemFieldsAccumulator.Result, whatever position array is passed. Both Result
        /// properties are read when Invoke runs, but Seq.append waits to enumerate them until the
        /// caller walks the result.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<Container> Invoke(System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position> p)
        {
            return SeqModule.Append<Container>(tbacc.Result, SystemFieldsAccumulator.Result);
        }
    }

    /// <summary>
    /// Curried function taking a node path, an integer, a name, an object reference and the folded
    /// body accumulator. It returns a one-argument function that still waits for the position
    /// array. Deriving from OptimizedClosures.FSharpFunc lets F# callers pass all five arguments in
    /// one Invoke call instead of building a chain of partial applications.
    /// </summary>
    internal sealed class BodyClosureFactory : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, int, string, Vallavan.Syntax.ObjectReference, Vallavan.Folder.Folded<System.Tuple<Property, Fields, Keys, FSharpOption<FieldGroups>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>, System.Collections.Generic.IEnumerable<Container>>, FSharpFunc<System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>, System.Collections.Generic.IEnumerable<Container>>>
    {
        internal BodyClosureFactory()
        {
        }

        /// <summary>
        /// Holds no state, so one shared instance can serve every call.
        /// </summary>
        internal static readonly BodyClosureFactory Instance = new BodyClosureFactory();

        public override FSharpFunc<System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>, System.Collections.Generic.IEnumerable<Container>> Invoke(Vallavan.Semantics.NodePath ctx, int id, string name, Vallavan.Syntax.ObjectReference bid, Vallavan.Folder.Folded<System.Tuple<Property, Fields, Keys, FSharpOption<FieldGroups>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>, System.Collections.Generic.IEnumerable<Container>> tbacc)
        {
            // Captures the arguments in a closure instead of producing the body now, so
            // tbacc.Result is only read once the position array is supplied.
            return new BodyClosure(this, ctx, id, name, bid, tbacc);
        }
    }

    /// <summary>
    /// Second stage of BodyClosureFactory. It holds the five captured arguments plus the factory
    /// that created it, and produces the body sequence when it is given the positions.
    /// </summary>
    internal sealed class BodyClosure : FSharpFunc<System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>, System.Collections.Generic.IEnumerable<Container>>
    {
        internal BodyClosure(BodyClosureFactory factory, Vallavan.Semantics.NodePath ctx, int id, string name, Vallavan.Syntax.ObjectReference bid, Vallavan.Folder.Folded<System.Tuple<Property, Fields, Keys, FSharpOption<FieldGroups>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>, System.Collections.Generic.IEnumerable<Container>> tbacc)
        {
            Factory = factory;
            this.ctx = ctx;
            this.id = id;
            this.name = name;
            ObjectRef = bid;
            this.tbacc = tbacc;
        }

        /// <summary>
        /// Keeps the back-reference to the factory out of debugger views, so inspecting a closure
        /// shows only the captured arguments.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public BodyClosureFactory Factory;

        public Vallavan.Semantics.NodePath ctx;

        public int id;

        public string name;

        public Vallavan.Syntax.ObjectReference ObjectRef;

        /// <summary>
        /// Folded accumulator for a body made of a Property, Fields, Keys, optional FieldGroups and
        /// a tuple of variable, procedure and event declarations with positions. Its Result is the
        /// whole output of this closure.
        /// </summary>
        public Vallavan.Folder.Folded<System.Tuple<Property, Fields, Keys, FSharpOption<FieldGroups>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>, System.Collections.Generic.IEnumerable<Container>> tbacc;

        public override System.Collections.Generic.IEnumerable<Container> Invoke(System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position> p)
        {
            // Returns the already-folded sequence as it stands, whatever positions are passed in.
            return tbacc.Result;
        }
    }

    /// <summary>
    /// Joins three folded parts into one sequence: properties first, then query elements, then the
    /// declaration tuple. Consumers therefore see members in that order.
    /// </summary>
    internal sealed class MemberListAppender : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Folder.Folded<Property, System.Collections.Generic.IEnumerable<Container>>, Vallavan.Folder.Folded<QueryElements, System.Collections.Generic.IEnumerable<Container>>, Vallavan.Folder.Folded<System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, System.Collections.Generic.IEnumerable<Container>>, System.Collections.Generic.IEnumerable<Container>>
    {
        internal MemberListAppender()
        {
        }

        internal static readonly MemberListAppender Instance = new MemberListAppender();

        public override System.Collections.Generic.IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Folder.Folded<Property, System.Collections.Generic.IEnumerable<Container>> pacc, Vallavan.Folder.Folded<QueryElements, System.Collections.Generic.IEnumerable<Container>> eacc, Vallavan.Folder.Folded<System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, System.Collections.Generic.IEnumerable<Container>> cacc)
        {
            // The inner Append is built first, so the result is (pacc then eacc) then cacc. If
            // pacc yields 2 containers, eacc 3 and cacc 1, enumeration gives those 6 in that
            // order. ctx matches the callback shape but does not change the output.
            return SeqModule.Append<Container>(SeqModule.Append<Container>(pacc.Result, eacc.Result), cacc.Result);
        }
    }

    /// <summary>
    /// Final step for a body of Property, QueryElements and the declaration tuple. It takes the
    /// node path, an integer, a name, the folded body and the positions, and returns the folded
    /// Result directly. The factory classes, by contrast, return a closure first.
    /// </summary>
    internal sealed class QueryBodyResolver : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, int, string, Vallavan.Folder.Folded<System.Tuple<Property, QueryElements, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>, System.Collections.Generic.IEnumerable<Container>>, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>, System.Collections.Generic.IEnumerable<Container>>
    {
        internal QueryBodyResolver()
        {
        }

        internal static readonly QueryBodyResolver Instance = new QueryBodyResolver();

        public override System.Collections.Generic.IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, int id, string name, Vallavan.Folder.Folded<System.Tuple<Property, QueryElements, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>, System.Collections.Generic.IEnumerable<Container>> qbacc, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position> p)
        {
            return qbacc.Result;
        }
    }

    /// <summary>
    /// Combines properties with two optional sections and then appends the declarations. The
    /// optional sections are an XmlPortSchema accumulator and the accumulator bound to rpacc, which
    /// is built from Property, optional PageLayout, optional PageActions, the declaration tuple, an
    /// Identifier and positions.
    /// </summary>
    internal sealed class OptionalSectionsAppender : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Folder.Folded<Property, System.Collections.Generic.IEnumerable<Container>>, FSharpOption<Vallavan.Folder.Folded<XmlPortSchema, System.Collections.Generic.IEnumerable<Container>>>, FSharpOption<Vallavan.Folder.Folded<System.Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Identifier, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, System.Collections.Generic.IEnumerable<Container>>>, Vallavan.Folder.Folded<System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, System.Collections.Generic.IEnumerable<Container>>, System.Collections.Generic.IEnumerable<Container>>
    {
        internal OptionalSectionsAppender()
        {
        }

        internal static readonly OptionalSectionsAppender Instance = new OptionalSectionsAppender();

        public override System.Collections.Generic.IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Folder.Folded<Property, System.Collections.Generic.IEnumerable<Container>> pacc, FSharpOption<Vallavan.Folder.Folded<XmlPortSchema, System.Collections.Generic.IEnumerable<Container>>> sacc, FSharpOption<Vallavan.Folder.Folded<System.Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Identifier, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, System.Collections.Generic.IEnumerable<Container>>> rpacc, Vallavan.Folder.Folded<System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, System.Collections.Generic.IEnumerable<Container>> cacc)
        {
            System.Collections.Generic.IEnumerable<Container> properties = pacc.Result;
            // F# compiles the None case of FSharpOption as null. A null sacc therefore means the
            // schema section is absent, and the properties pass through unchanged; otherwise the
            // schema's containers follow the properties.
            System.Collections.Generic.IEnumerable<Container> withSchema = sacc == null
                ? properties
                : SeqModule.Append<Container>(properties, sacc.Value.Result);
            // Applies the same null test to rpacc, on top of the sequence built so far. Example:
            // with sacc None and rpacc Some, the output is properties, then rpacc's containers,
            // then cacc's.
            System.Collections.Generic.IEnumerable<Container> withRequestPage = rpacc == null
                ? withSchema
                : SeqModule.Append<Container>(withSchema, rpacc.Value.Result);
            // The declaration part is not optional and is appended last, so the output always ends
            // with cacc's containers.
            return SeqModule.Append<Container>(withRequestPage, cacc.Result);
        }
    }

    /// <summary>
    /// Pass-through resolver for a body tuple of Property, optional XmlPortSchema, an optional
    /// page-like tuple and the declaration tuple. These element types match the four accumulators
    /// that OptionalSectionsAppender takes.
    /// </summary>
    internal sealed class XmlBodyResolver : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, int, string, Vallavan.Folder.Folded<System.Tuple<Property, FSharpOption<XmlPortSchema>, FSharpOption<System.Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Identifier, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>, System.Collections.Generic.IEnumerable<Container>>, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>, System.Collections.Generic.IEnumerable<Container>>
    {
        internal XmlBodyResolver()
        {
        }

        internal static readonly XmlBodyResolver Instance = new XmlBodyResolver();

        public override System.Collections.Generic.IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, int id, string name, Vallavan.Folder.Folded<System.Tuple<Property, FSharpOption<XmlPortSchema>, FSharpOption<System.Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Identifier, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>, System.Collections.Generic.IEnumerable<Container>> xbacc, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position> p)
        {
            // The optional sections are already merged inside xbacc, so its Result is returned as
            // it stands; id, name and the positions are not consulted.
            return xbacc.Result;
        }
    }

    /// <summary>
    /// Joins properties, procedures and events, in that order, from three separate accumulators.
    /// </summary>
    internal sealed class PropertyProcedureEventAppender : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Folder.Folded<Property, System.Collections.Generic.IEnumerable<Container>>, Vallavan.Folder.Folded<ProcedureDeclaration, System.Collections.Generic.IEnumerable<Container>>, Vallavan.Folder.Folded<EventDeclaration, System.Collections.Generic.IEnumerable<Container>>, System.Collections.Generic.IEnumerable<Container>>
    {
        internal PropertyProcedureEventAppender()
        {
        }

        internal static readonly PropertyProcedureEventAppender Instance = new PropertyProcedureEventAppender();

        public override System.Collections.Generic.IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Folder.Folded<Property, System.Collections.Generic.IEnumerable<Container>> pacc, Vallavan.Folder.Folded<ProcedureDeclaration, System.Collections.Generic.IEnumerable<Container>> pdacc, Vallavan.Folder.Folded<EventDeclaration, System.Collections.Generic.IEnumerable<Container>> edacc)
        {
            // Nests the Appends from the left, as MemberListAppender does. An empty accumulator
            // contributes nothing, so a body with no procedures yields its properties followed
            // directly by its events.
            return SeqModule.Append<Container>(SeqModule.Append<Container>(pacc.Result, pdacc.Result), edacc.Result);
        }
    }

    /// <summary>
    /// Pass-through for a body of Property, ProcedureDeclaration and EventDeclaration. Unlike the
    /// other resolvers it takes no integer, only a node path, a name, the folded body and the
    /// positions.
    /// </summary>
    internal sealed class BodyResolver : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, string, Vallavan.Folder.Folded<System.Tuple<Property, ProcedureDeclaration, EventDeclaration>, System.Collections.Generic.IEnumerable<Container>>, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>, System.Collections.Generic.IEnumerable<Container>>
    {
        internal BodyResolver()
        {
        }

        internal static readonly BodyResolver Instance = new BodyResolver();

        public override System.Collections.Generic.IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, string name, Vallavan.Folder.Folded<System.Tuple<Property, ProcedureDeclaration, EventDeclaration>, System.Collections.Generic.IEnumerable<Container>> bacc, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position> p)
        {
            return bacc.Result;
        }
    }

    /// <summary>
    /// Places property containers ahead of enum value containers in the joined sequence.
    /// </summary>
    internal sealed class PropertyEnumValueAppender : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Folder.Folded<Property, System.Collections.Generic.IEnumerable<Container>>, Vallavan.Folder.Folded<EnumValue, System.Collections.Generic.IEnumerable<Container>>, System.Collections.Generic.IEnumerable<Container>>
    {
        internal PropertyEnumValueAppender()
        {
        }

        internal static readonly PropertyEnumValueAppender Instance = new PropertyEnumValueAppender();

        public override System.Collections.Generic.IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Folder.Folded<Property, System.Collections.Generic.IEnumerable<Container>> pacc, Vallavan.Folder.Folded<EnumValue, System.Collections.Generic.IEnumerable<Container>> vacc)
        {
            // The order of arguments to Append sets the output order; swapping them would list
            // enum values before properties.
            return SeqModule.Append<Container>(pacc.Result, vacc.Result);
        }
    }

    /// <summary>
    /// Counterpart of BodyClosureFactory for bodies of Property and EnumValue. It also takes an F#
    /// list of object references and captures that list in the closure.
    /// </summary>
    internal sealed class EnumBodyFactory : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, int, string, FSharpList<Vallavan.Syntax.ObjectReference>, Vallavan.Folder.Folded<System.Tuple<Property, EnumValue>, System.Collections.Generic.IEnumerable<Container>>, FSharpFunc<System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>, System.Collections.Generic.IEnumerable<Container>>>
    {
        internal EnumBodyFactory()
        {
        }

        internal static readonly EnumBodyFactory Instance = new EnumBodyFactory();

        public override FSharpFunc<System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>, System.Collections.Generic.IEnumerable<Container>> Invoke(Vallavan.Semantics.NodePath ctx, int id, string name, FSharpList<Vallavan.Syntax.ObjectReference> interfaces, Vallavan.Folder.Folded<System.Tuple<Property, EnumValue>, System.Collections.Generic.IEnumerable<Container>> bacc)
        {
            // Returns a closure rather than the sequence, so the caller must still apply the
            // position array to get any containers.
            return new EnumBodyClosure(this, ctx, id, name, interfaces, bacc);
        }
    }

    /// <summary>
    /// Holds the arguments given to EnumBodyFactory until the position array arrives, mirroring
    /// BodyClosure.
    /// </summary>
    internal sealed class EnumBodyClosure : FSharpFunc<System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>, System.Collections.Generic.IEnumerable<Container>>
    {
        internal EnumBodyClosure(EnumBodyFactory factory, Vallavan.Semantics.NodePath ctx, int id, string name, FSharpList<Vallavan.Syntax.ObjectReference> interfaces, Vallavan.Folder.Folded<System.Tuple<Property, EnumValue>, System.Collections.Generic.IEnumerable<Container>> bacc)
        {
            Factory = factory;
            this.ctx = ctx;
            this.id = id;
            this.name = name;
            this.interfaces = interfaces;
            this.bacc = bacc;
        }

        /// <summary>
        /// As in BodyClosure, keeps the factory reference out of debugger displays.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public EnumBodyFactory Factory;

        public Vallavan.Semantics.NodePath ctx;

        public int id;

        public string name;

        public FSharpList<Vallavan.Syntax.ObjectReference> interfaces;

        public Vallavan.Folder.Folded<System.Tuple<Property, EnumValue>, System.Collections.Generic.IEnumerable<Container>> bacc;

        public override System.Collections.Generic.IEnumerable<Container> Invoke(System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position> p)
        {
            // Like BodyClosure, yields bacc.Result whatever positions are given; interfaces and
            // the other captured values are kept on the closure only.
            return bacc.Result;
        }
    }

    /// <summary>
    /// Has the same five-argument shape as EnumBodyFactory, except that it takes a single
    /// ObjectReference instead of a list and returns an ObjectAccessThunk instead of an
    /// EnumBodyClosure.
    /// </summary>
    internal sealed class ChainFolder : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, int, string, Vallavan.Syntax.ObjectReference, Vallavan.Folder.Folded<System.Tuple<Property, EnumValue>, System.Collections.Generic.IEnumerable<Container>>, FSharpFunc<System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>, System.Collections.Generic.IEnumerable<Container>>>
    {
        internal ChainFolder()
        {
        }

        internal static readonly ChainFolder Instance = new ChainFolder();

        public override FSharpFunc<System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>, System.Collections.Generic.IEnumerable<Container>> Invoke(Vallavan.Semantics.NodePath ctx, int id, string name, Vallavan.Syntax.ObjectReference oref, Vallavan.Folder.Folded<System.Tuple<Property, EnumValue>, System.Collections.Generic.IEnumerable<Container>> bacc)
        {
            // Passes itself first, then the five arguments in the order received. The position
            // array is supplied later, when the returned function is invoked.
            return new ObjectAccessThunk(this, ctx, id, name, oref, bacc);
        }
    }
}
