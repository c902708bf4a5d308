using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Syntax
{
    /// <summary>
    /// One AL object as parsed from source: its header (type, id, name, namespace, what it extends
    /// or implements) and its declarations (properties, fields, keys, field groups, enum values,
    /// global variables, procedures, event declarations and triggers), with their positions.
    /// </summary>
    [Serializable]
    public sealed partial class AlObject
    {
        public ObjectType ObjectType { get; init; }
        public FSharpValueOption<int> Id { get; init; }
        public Identifier Identifier { get; init; }
        public NamespaceName Namespace { get; init; } = NamespaceName.Global;
        public FSharpList<NamespaceName> Usings { get; init; } = FSharpList<NamespaceName>.Empty;
        /// <summary>The object an extension or customization extends.</summary>
        public FSharpOption<ObjectReference> Extends { get; init; }
        /// <summary>The interfaces a codeunit or enum implements, or an interface extends.</summary>
        public FSharpList<ObjectReference> Implements { get; init; } = FSharpList<ObjectReference>.Empty;
        public Property Properties { get; init; } = Property.NoProperties;
        public Field Fields { get; init; } = Field.NoFields;
        public Key Keys { get; init; } = Key.NoKeys;
        public FieldGroup FieldGroups { get; init; } = FieldGroup.NoFieldGroups;
        public EnumValue EnumValues { get; init; } = EnumValue.NoEnumValues;
        public VariableDeclarations Variables { get; init; } = VariableDeclarations.NoVariables;
        public ProcedureDeclaration Procedures { get; init; } = ProcedureDeclaration.NoProcedures;
        public EventDeclaration Events { get; init; } = EventDeclaration.NoEvents;
        /// <summary>The object's triggers (OnRun, OnInsert...), each a TriggerProperty.</summary>
        public Property Triggers { get; init; } = Property.NoProperties;
        /// <summary>Where the whole object is written, from its keyword to its closing brace.</summary>
        public Position Position { get; init; } = Position.Zero;
        /// <summary>The file the object was read from.</summary>
        public string Path { get; init; }

        // The body sections of pages, reports, queries, xmlports and dotnet packages (none when
        // the object has no such section).
        public FSharpOption<PageLayout> Layout { get; init; }
        public FSharpOption<PageActions> Actions { get; init; }
        public FSharpOption<PageViews> Views { get; init; }
        public FSharpOption<AnalysisViews> AnalysisViews { get; init; }
        public FSharpOption<PageExtensionLayout> ExtensionLayout { get; init; }
        public FSharpOption<PageExtensionActions> ExtensionActions { get; init; }
        public FSharpOption<PageExtensionViews> ExtensionViews { get; init; }
        public FSharpOption<DataSet> DataSet { get; init; }
        public FSharpOption<DataSetChanges> DataSetChanges { get; init; }
        /// <summary>A report's request page: properties (and triggers), layout, actions, code,
        /// the requestpage keyword and its positions.</summary>
        public FSharpOption<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>> RequestPage { get; init; }
        /// <summary>A report extension's request page: properties (and triggers), the layout and
        /// action changes it makes, code, the requestpage keyword and its positions.</summary>
        public FSharpOption<Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>> RequestPageExtension { get; init; }
        /// <summary>The request page's properties (and triggers), code and keyword, a report's (or an
        /// xmlport's) or a report extension's; null when the object has none.</summary>
        public Tuple<Property, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier> RequestPageParts =>
            RequestPage?.Value is { } page ? Tuple.Create(page.Item1, page.Item4, page.Item5)
            : RequestPageExtension?.Value is { } extension ? Tuple.Create(extension.Item1, extension.Item4, extension.Item5) : null;
        public FSharpOption<Rendering> Rendering { get; init; }
        public FSharpOption<Labels> Labels { get; init; }
        /// <summary>A query's elements.</summary>
        public FSharpOption<QueryElements> Elements { get; init; }
        /// <summary>An xmlport's schema.</summary>
        public FSharpOption<XmlPortSchema> Schema { get; init; }
        /// <summary>A dotnet package's assemblies.</summary>
        public DotNetAssembly Assemblies { get; init; } = DotNetAssembly.NoAssemblies;

        public ObjectType Type() => ObjectType;
        public string Name() => Identifier.Name;

        /// <summary>The object as others reference it by name.</summary>
        public ObjectReference NameReference =>
            new ObjectReference(ObjectType, Syntax.Reference.NewNameReference(new QualifiedName(Identifier)));
        /// <summary>The object as others reference it by id (by name for types without ids).</summary>
        public ObjectReference IdReference =>
            Id.IsSome ? new ObjectReference(ObjectType, Syntax.Reference.NewIdReference(Id.Item)) : NameReference;
        /// <summary>The name with its namespace.</summary>
        public QualifiedName QualifiedName =>
            new QualifiedName(Namespace.Identifiers.Add(Identifier));

        public override string ToString() =>
            ObjectTypeNameExtensions.ObjectTypeToAlStringHack(ObjectType) + (Id.IsSome ? " " + Id.Item : "") + " " + Identifier.Name;
    }

    /// <summary>A problem the parser found in a file: its code, severity, message and place.</summary>
    [Serializable]
    public sealed record ParseDiagnostic(string Id, ParseDiagnosticSeverity Severity, string Message, Position Position)
    {
        public bool IsError => Severity == ParseDiagnosticSeverity.Error;
        public override string ToString() => $"{Id} ({Position.Line + 1},{Position.Column + 1}): {Message}";
    }

    public enum ParseDiagnosticSeverity { Hidden, Info, Warning, Error }

    /// <summary>A parsed AL file: its objects and the parser's diagnostics.</summary>
    [Serializable]
    public sealed record ParsedCompilationUnit(string Path, FSharpList<AlObject> Objects, ImmutableArray<ParseDiagnostic> Diagnostics)
    {
        public int ErrorCount => Diagnostics.Count(d => d.IsError);
        public bool HasErrors => ErrorCount > 0;
    }
}
