using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;

namespace Vallavan.Syntax
{
    /// <summary>Functions on the syntax (the F# module Extensions), with the shapes it reads
    /// declarations into.</summary>
    public static class Extensions
    {
        // ---- identifiers ------------------------------------------------------------------------

        public static Identifier GetIdentifier(Identifier id) => id;
        public static Identifier GetIdentifier(Property p) => p.name();
        public static FSharpOption<Identifier> TryGetIdentifier(Identifier id) => id == null ? null : FSharpOption<Identifier>.Some(id);
        public static FSharpOption<Identifier> TryGetIdentifier(Property p) => p.name() is { } id ? FSharpOption<Identifier>.Some(id) : null;
        /// <summary>A property's name (the F# Property.Property; a member of that name cannot stand in the class Property).</summary>
        public static Identifier Property(this Syntax.Property p) => p.name();
        /// <summary>The name as written, without quotes.</summary>
        public static string GetValue(Identifier id) => id.WithoutSpecialCharacters();
        public static string Text(Identifier id) => id.WithoutSpecialCharacters();
        public static string ToText(Identifier id) => id.WithoutSpecialCharacters();
        public static string ToName(Identifier id) => id.WithoutSpecialCharacters();
        public static string IdentifierName(Identifier id) => id.WithoutSpecialCharacters();
        /// <summary>The name as AL writes it: quoted when it needs quotes.</summary>
        public static string ToSource(Identifier id)
        {
            var name = id.WithoutSpecialCharacters();
            return QualifiedName.NeedsQuotes(name) ? "\"" + name.Replace("\"", "\"\"") + "\"" : name;
        }
        public static string ToFormatted(Identifier id) => ToSource(id);

        // ---- objects ----------------------------------------------------------------------------

        public static ObjectType ObjectType(AlObject o) => o.ObjectType;
        public static string ObjectName(AlObject o) => o.Identifier.Name;

        /// <summary>The object a Record, Codeunit, Page... type refers to.</summary>
        public static FSharpOption<ObjectReference> TryObjectReference(TypeDefinition type) => type.TryObjectRef;
        /// <summary>The object a type refers to, read without a referencing object.</summary>
        public static FSharpValueOption<ObjectReference> TryGetContextFreeReference(TypeDefinition type) =>
            type.TryObjectRef is { } r ? FSharpValueOption<ObjectReference>.NewValueSome(r.Value) : FSharpValueOption<ObjectReference>.ValueNone;
        public static FSharpValueOption<ObjectReference> TryGetContextFreeReference(TypedIdentifier typed) => TryGetContextFreeReference(typed.Type);
        /// <summary>The object a DotNet type's name binds to, as a reference by that name.</summary>
        public static ObjectReference NamedTypeBinding(QualifiedName name) =>
            new ObjectReference(Syntax.ObjectType.DotNet, Reference.NewNameReference(name));

        // ---- positioning ------------------------------------------------------------------------

        /// <summary>The arrow a page extension's placement is drawn with.</summary>
        public static char PositioningArrow(Positioning p) => p.Tag switch
        {
            Positioning.Tags.Before => '↑',
            Positioning.Tags.After => '↓',
            Positioning.Tags.First => '⤒',
            _ => '⤓',
        };
        public static char TryPositioningArrow(FSharpOption<Positioning> p) => p == null ? ' ' : PositioningArrow(p.Value);
        public static char TryPositioningArrow(Positioning p) => p == null ? ' ' : PositioningArrow(p);
        public static string ToArrow(Positioning p) => PositioningArrow(p).ToString();

        // ---- calls ------------------------------------------------------------------------------

        /// <summary>The arguments of a call (its argument list flattened).</summary>
        public static IEnumerable<Expression> ArgumentExpressions(Expression args)
        {
            var stack = new Stack<Expression>();
            stack.Push(args is Expression.Call call ? call.Item2 : args);
            while (stack.Count > 0)
            {
                var e = stack.Pop();
                if (e is Expression.Tuple t) { stack.Push(t.Item2); stack.Push(t.Item1); }
                else if (!e.IsEmpty) yield return e;
            }
        }
        /// <summary>The arguments of a call that are plain names.</summary>
        public static IEnumerable<Identifier> ArgumentIdentifiers(Expression args) =>
            ArgumentExpressions(args).OfType<Expression.Identifier>().Select(i => i.Item);

        /// <summary>What an [EventSubscriber] attribute subscribes to: the publisher object, the
        /// event, and the field (for validate events).</summary>
        [Serializable]
        public sealed record EventSubscriberReference(ObjectReference Publisher, string EventName, FSharpOption<Identifier> Field)
        {
            /// <summary>The publisher object (the attribute's object argument).</summary>
            public ObjectReference ObjectReference => Publisher;
            /// <summary>The event's name as an identifier.</summary>
            public Identifier Identifier => Identifier.Of(EventName);
        }

        /// <summary>What an [EventSubscriber(ObjectType::X, X::"Name", 'Event', 'Field', ...)]
        /// attribute subscribes to; none for other attributes or when the object or event is not given.</summary>
        public static FSharpOption<EventSubscriberReference> TryEventSubscriberReference(Annotation annotation)
        {
            if (!annotation.IsEventSubscriber) return null;
            var publisher = Index.Symbol.WorkspaceSymbolIndex.SubscribedObject(annotation);
            var args = annotation.Arguments.ToList();
            if (publisher == null || args.Count < 3 || args[2] is not Expression.String eventName) return null;
            var field = args.Count > 3 && args[3] is Expression.String f && f.Item1.Length > 0
                ? FSharpOption<Identifier>.Some(Identifier.Of(f.Item1)) : null;
            return FSharpOption<EventSubscriberReference>.Some(new EventSubscriberReference(publisher, eventName.Item1, field));
        }

        // ---- declarations -----------------------------------------------------------------------

        [Serializable]
        public sealed record ParameterDeclarationMeta(ParameterEvaluation ParameterEvaluation, Identifier Identifier, TypeDefinition TypeDefinition);
        [Serializable]
        public sealed record VariableDeclarationMeta(Identifier Identifier, TypeDefinition TypeDefinition);
        [Serializable]
        public sealed record ProcedureDeclarationMeta(
            Tuple<FSharpList<Annotation>, ProcedureScope, Identifier, ParameterDeclaration, FSharpOption<ReturnType>, ImmutableArray<Position>> Header,
            FSharpOption<ReturnType> ReturnType,
            FSharpList<VariableDeclarationMeta> VariableDeclaration);
        [Serializable]
        public sealed record EventDeclarationMeta(Tuple<FSharpList<Annotation>, Identifier, ParameterDeclaration, ImmutableArray<Position>> Header, FSharpOption<Statement> Body);
        [Serializable]
        public sealed record ObjectMeta(int Index, string Name)
        {
            /// <summary>The object by name, and its type.</summary>
            public ObjectReference Reference { get; init; }
            public Syntax.ObjectType Type { get; init; }
        }

        /// <summary>Functions that read declarations out of the syntax's trees.</summary>
        public static class SyntaxExtensions
        {
            public static IEnumerable<ProcedureDeclarationMeta> GetProcedures(ProcedureDeclaration p) =>
                p.Flatten().Select(x => new ProcedureDeclarationMeta(x.Item1, x.Item1.Item5,
                    x.Item2 != null && x.Item2.Value.Item1 != null
                        ? ListModule.OfSeq(x.Item2.Value.Item1.Value.Flatten().Select(v => new VariableDeclarationMeta(v.Identifier, v.TypeDefinition)).ToList())
                        : FSharpList<VariableDeclarationMeta>.Empty));
            public static IEnumerable<EventDeclarationMeta> GetEvents(EventDeclaration e) =>
                e.Flatten().Select(x => new EventDeclarationMeta(x.Item, null));
            public static IEnumerable<VariableDeclarationMeta> GetVariableDeclarations(VariableDeclarations v) =>
                v.Flatten().Select(x => new VariableDeclarationMeta(x.Identifier, x.TypeDefinition));
            /// <summary>An object's global variables.</summary>
            public static IEnumerable<VariableDeclarationMeta> GetVariableDeclarations(AlObject o) => GetVariableDeclarations(o.Variables);
            public static IEnumerable<VariableDeclarationMeta> GetVariableDeclarations(FSharpOption<VariableDeclarations> v) =>
                v == null ? Enumerable.Empty<VariableDeclarationMeta>() : GetVariableDeclarations(v.Value);
            public static IEnumerable<ParameterDeclarationMeta> GetParameters(ParameterDeclaration p) =>
                p.Flatten().Select(x => new ParameterDeclarationMeta(x.Item1, x.Item2, x.Item3));
            public static ObjectMeta GetObjectMeta(AlObject o) => new ObjectMeta(o.Id.IsSome ? o.Id.Item : 0, o.Identifier.Name) { Reference = o.NameReference, Type = o.ObjectType };
            /// <summary>The name as AL writes it: quoted when it needs quotes.</summary>
            public static string ToSyntaxString(Identifier id) => ToSource(id);
        }
    }
}
