using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Semantics
{
    /// <summary>How code uses a declaration: read, assigned, passed, called...</summary>
    [Flags]
    public enum CodeUsageFlags
    {
        None = 0,
        Reference = 1,
        ReferenceBit = 1,
        Assignment = 2,
        Address = 4,
        IncomingParameter = 8,
        OutgoingParameter = 16,
        OperationArgument = 32,
        OperationArgumentIncomingRef = 64,
        OperationArgumentOutgoingRef = 128,
        CalcFormula = 256,
        ExternalReference = 512,
    }

    /// <summary>One step of a node path: the path it continues, the node it stands for and the
    /// node's positions.</summary>
    [Serializable]
    public sealed partial class Step<T> : IEquatable<Step<T>>
    {
        public Step(NodePath parent, T node, ImmutableArray<Position> positions)
        {
            Parent = parent;
            Node = node;
            Positions = positions.IsDefault ? ImmutableArray<Position>.Empty : positions;
        }
        public NodePath Parent { get; }
        public T Node { get; }
        public ImmutableArray<Position> Positions { get; }
        public bool Equals(Step<T> other) =>
            other is not null && Equals(Parent, other.Parent) && EqualityComparer<T>.Default.Equals(Node, other.Node);
        public override bool Equals(object obj) => Equals(obj as Step<T>);
        public override int GetHashCode() => HashCode.Combine(Parent, Node);
    }

    /// <summary>The top of a node path: the module and object symbol it starts from (-1 when the
    /// path is not in an object).</summary>
    [Serializable]
    public sealed record ObjectMetadataStep(Guid ModuleId, int ObjectSymbol)
    {
        public static ObjectMetadataStep None { get; } = new ObjectMetadataStep(Guid.Empty, -1);
    }

    /// <summary>The header of a trigger: its name and return value.</summary>
    [Serializable]
    public sealed record TriggerHeader(Identifier Identifier, FSharpOption<ReturnType> ReturnType);

    /// <summary>A page control and the object a part control shows.</summary>
    [Serializable]
    public sealed record PageControlNode(Identifier Control, FSharpOption<ObjectReference> SubObjectReference);

    [Serializable]
    public sealed record PageControlChangeStep(Identifier Change, FSharpList<Identifier> AdditionalIdentifiers);
    [Serializable]
    public sealed record PageActionStep(Identifier Action, FSharpOption<ObjectReference> RunObjectReference);
    [Serializable]
    public sealed record PageActionRefStep(Identifier Action, Identifier ActionReference);
    [Serializable]
    public sealed record PageActionChangeStep(Identifier Change, FSharpList<Identifier> AdditionalIdentifiers);
    [Serializable]
    public sealed record PageViewChangeStep(Identifier Change, FSharpList<Identifier> AdditionalIdentifiers, Identifier LinkId);
    [Serializable]
    public sealed record AnalysisViewChangeStep(Identifier Change, FSharpList<Identifier> AdditionalIdentifiers, Identifier LinkId);
    [Serializable]
    public sealed record ReportAddDataItemsStep(Positioning Positioning, Identifier Anchor);
    [Serializable]
    public sealed record QueryColumnStep(Identifier Name, Identifier DataItemTable, FSharpOption<Identifier> Field, FSharpOption<Identifier> Method);
    [Serializable]
    public sealed record DotNetTypeStep(Identifier Identifier, FSharpOption<Identifier> Alias);
    /// <summary>A call as a node path steps into it: the function called and its arguments.</summary>
    [Serializable]
    public sealed record CallExpression(Identifier Function, FSharpList<Expression> Arguments);
    /// <summary>A member access (left.Right) as a step view shows it.</summary>
    [Serializable]
    public sealed record DotExpression(Expression Lhs, Identifier Rhs);

    /// <summary>
    /// The object a link is resolved in and how it is shown: the declarations the link resolves to
    /// (empty when not resolved), the view, whether it is shown in the base object and the object it
    /// is shown in then, its line number, whether it is skipped, and the source line it comes from.
    /// </summary>
    [Serializable]
    public sealed record LinkInfo(
        QualifiedObjectReference Object,
        Link Local,
        ImmutableArray<DeclarationReference> Resolution,
        LinkView View,
        bool ShowInBaseObject,
        FSharpValueOption<QualifiedObjectReference> ShownIn,
        FSharpValueOption<int> LineNo,
        bool IsSkipped,
        FSharpValueOption<string> Source)
    {
        public LinkInfo(QualifiedObjectReference obj, Link local, ImmutableArray<DeclarationReference> resolution, LinkView view, bool showInBaseObject, FSharpValueOption<int> lineNo, bool isSkipped, FSharpValueOption<string> source)
            : this(obj, local, resolution, view, showInBaseObject, FSharpValueOption<QualifiedObjectReference>.ValueNone, lineNo, isSkipped, source) { }

        public static LinkInfo Create(QualifiedObjectReference obj, Link local, FSharpOption<ImmutableArray<DeclarationReference>> resolution, FSharpOption<LinkView> view) =>
            new LinkInfo(obj, local, resolution?.Value ?? ImmutableArray<DeclarationReference>.Empty, view?.Value ?? LinkView.Current, false,
                FSharpValueOption<QualifiedObjectReference>.ValueNone, FSharpValueOption<int>.ValueNone, false, FSharpValueOption<string>.ValueNone);
    }

    /// <summary>A key for a navigation target: the object and the kind of place in it.</summary>
    [Serializable]
    public sealed record NavigationKey(QualifiedObjectReference ObjectReference, string Kind)
    {
        /// <summary>The module the object is in.</summary>
        public Guid ModuleId => ObjectReference.Module;
        /// <summary>The declaration's place in its object (procedures first, then triggers, the
        /// key the palette knows its insights by); -1 for other places.</summary>
        public int LocalKey { get; init; } = -1;
        /// <summary>Where the name of a local, a parameter or a field's or control's trigger starts
        /// in the object's text (its object may declare others of its name); -1 for other places.</summary>
        public int Place { get; init; } = -1;
        /// <summary>The declaration's name; empty for the object itself.</summary>
        public string Label { get; init; } = "";
    }
}
