/*
 * Parses AL source text with the AL code-analysis library's parser and converts its syntax tree,
 * together with the parser's diagnostics, into the app's F# syntax values. ParseCompilationUnit
 * collects the diagnostics first, sorted by offset. It then walks the root's children, tracking
 * the current namespace and using directives, and hands each recognised object to Object. Object
 * dispatches the object's children by kind name to the declaration, type, property, statement and
 * expression converters, which call one another recursively, and Join turns each collected list
 * into the right-nested pairs the syntax expects. The only state shared across calls is lineBase,
 * which Object sets for each object so that positions inside it count lines from its first line.
 */
using System.Collections.Immutable;
using System.Globalization;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Nav = Microsoft.Dynamics.Nav.CodeAnalysis;
using NavSyntax = Microsoft.Dynamics.Nav.CodeAnalysis.Syntax;

namespace Vallavan.Syntax
{
    /// <summary>
    /// Reads AL source into the app's syntax: the AL compiler's parser (the served compiler
    /// package) builds its syntax tree and diagnostics, and this class turns the tree's objects
    /// and declarations into <see cref="AlObject"/>s.
    /// </summary>
    public sealed partial class AlParser
    {
        /// <summary>
        /// The parsed tree is kept so that Pos can map any span back to a line and column through
        /// GetLineSpan; every position this class builds passes through it.
        /// </summary>
        readonly NavSyntax.SyntaxTree tree;
        /// <summary>The file line of the object being read: positions within it count their lines from there.</summary>
        int lineBase;

        /// <summary>
        /// Private: instances come only from ParseCompilationUnit, one per tree, because lineBase
        /// is reset for each object as that tree is read.
        /// </summary>
        AlParser(NavSyntax.SyntaxTree tree) { this.tree = tree; }

        /// <summary>Parses the text of one .al file.</summary>
        public static ParsedCompilationUnit ParseCompilationUnit(string text, string path = "")
        {
            // A null path becomes an empty string before it reaches the parser.
            var tree = NavSyntax.SyntaxTree.ParseObjectText(text, path ?? "", null, null, default);
            var parser = new AlParser(tree);
            var root = tree.GetRoot(default);
            // Diagnostics are materialised before any object is read. lineBase is still 0 at this
            // point, so their positions carry file lines, whereas Object later shifts lineBase for
            // the positions inside each object. Sorting by StartIndex puts them in source-offset
            // order.
            var diagnostics = tree.GetDiagnostics(CancellationToken.None)
                .Select(parser.Diagnostic)
                .OrderBy(d => d.Position.StartIndex)
                .ToImmutableArray();
            // Objects is a lazy iterator, and ToList runs it to the end here, so the objects are
            // read one after another while this parser and its lineBase are in use.
            return new ParsedCompilationUnit(path, ListModule.OfSeq(parser.Objects(root).ToList()), diagnostics);
        }

        /// <summary>
        /// Reads the whole file as text and parses it, passing the file path on to the result.
        /// </summary>
        public static ParsedCompilationUnit ParseFile(string path) => ParseCompilationUnit(File.ReadAllText(path), path);

        ParseDiagnostic Diagnostic(Nav.Diagnostics.Diagnostic d)
        {
            // Any severity other than Error, Warning and Info collapses to Hidden.
            var severity = d.Severity switch
            {
                Nav.Diagnostics.DiagnosticSeverity.Error => ParseDiagnosticSeverity.Error,
                Nav.Diagnostics.DiagnosticSeverity.Warning => ParseDiagnosticSeverity.Warning,
                Nav.Diagnostics.DiagnosticSeverity.Info => ParseDiagnosticSeverity.Info,
                _ => ParseDiagnosticSeverity.Hidden,
            };
            var span = d.Location.SourceSpan;
            // The message is formatted with the invariant culture, so its text does not depend on
            // the machine's locale.
            return new ParseDiagnostic(d.Id, severity, d.GetMessage(CultureInfo.InvariantCulture), Pos(span));
        }

        // ---- positions and names ----------------------------------------------------------

        Position Pos(Nav.TextSpan span)
        {
            // lineBase is subtracted from the reported line, so spans inside an object come out
            // relative to the object's first line while the offsets stay absolute in the file.
            var line = tree.GetLineSpan(span).StartLinePosition;
            // The last value is an inclusive end offset. A span from 10 to 15 gives 10..14, and an
            // empty span at 10 gives 10..10 rather than 10..9, because Max keeps the end from
            // falling below the start.
            return new Position(line.Line - lineBase, line.Character, span.Start, Math.Max(span.Start, span.End - 1));
        }
        /// <summary>
        /// A missing node maps to Position.Zero instead of failing, so optional syntax such as an
        /// absent name still yields a value.
        /// </summary>
        Position Pos(Nav.SyntaxNode node) => node == null ? Position.Zero : Pos(node.Span);
        Position Pos(NavSyntax.SyntaxToken token) => Pos(token.Span);
        /// <summary>
        /// Gives zero or one position, matching the position arrays the app's syntax attaches to
        /// each node; a null node gives an empty array.
        /// </summary>
        ImmutableArray<Position> Positions(Nav.SyntaxNode node) => node == null ? ImmutableArray<Position>.Empty : ImmutableArray.Create(Pos(node));

        /// <summary>
        /// A missing name yields an empty identifier at Position.Zero. Otherwise ValueText is
        /// preferred over the raw Text, and the result is passed through Identifier.Unquote.
        /// </summary>
        Identifier Id(NavSyntax.IdentifierNameSyntax name) =>
            name == null ? new Identifier("", Position.Zero) : new Identifier(Identifier.Unquote(name.Identifier.ValueText ?? name.Identifier.Text), Pos(name));
        Identifier Id(NavSyntax.SyntaxToken token) => new Identifier(Identifier.Unquote(token.ValueText ?? token.Text), Pos(token));

        /// <summary>A name written as a (possibly dotted) name node.</summary>
        QualifiedName QName(Nav.SyntaxNode node)
        {
            // A null node gives a name with no parts.
            if (node == null) return new QualifiedName(ImmutableArray<Identifier>.Empty);
            var ids = new List<Identifier>();
            // Walks depth first and stops at each IdentifierNameSyntax, so identifiers are
            // collected in source order and the dots and other tokens between them are dropped; a
            // dotted name A.B.C gives three identifiers.
            void Walk(Nav.SyntaxNode n)
            {
                if (n is NavSyntax.IdentifierNameSyntax id) { ids.Add(Id(id)); return; }
                foreach (var c in n.ChildNodes()) Walk(c);
            }
            Walk(node);
            return new QualifiedName(ids.ToImmutableArray());
        }

        /// <summary>A reference to an object by id or by name (ObjectNameOrId, ObjectNameReference).</summary>
        Reference Ref(Nav.SyntaxNode node)
        {
            // A missing node becomes a name reference with no parts rather than null.
            if (node == null) return Reference.NewNameReference(new QualifiedName(ImmutableArray<Identifier>.Empty));
            var text = node.ToString().Trim();
            // Text that parses as an integer, such as 18, becomes an id reference; anything else,
            // such as Customer or a dotted name, is read as a qualified name through QName.
            // NumberStyles.Integer also accepts a leading sign.
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var id))
                return Reference.NewIdReference(id);
            return Reference.NewNameReference(QName(node));
        }

        /// <summary>
        /// Returns the source text of a node with the surrounding whitespace trimmed; a null node
        /// gives an empty string.
        /// </summary>
        static string Text(Nav.SyntaxNode node) => node?.ToString().Trim() ?? "";

        static string Unquote(string literal)
        {
            // Only text that both starts and ends with a single quote is treated as a quoted
            // literal: the outer quotes are removed and each doubled quote inside becomes one, so
            // 'It''s' becomes It's. Shorter or unquoted text comes back unchanged, which lets
            // callers pass any property text through this method.
            if (literal.Length >= 2 && literal[0] == '\'' && literal[^1] == '\'')
                return literal.Substring(1, literal.Length - 2).Replace("''", "'");
            return literal;
        }

        /// <summary>
        /// Throughout this class, node kinds are compared as the names of the analyzer's kind enum.
        /// A null node gives an empty string, which matches no case.
        /// </summary>
        static string KindOf(Nav.SyntaxNode node) => node?.Kind.ToString() ?? "";

        // ---- objects ------------------------------------------------------------------------

        static readonly Dictionary<string, ObjectType> objectKinds = new()
        {
            ["TableObject"] = ObjectType.Table,
            ["TableExtensionObject"] = ObjectType.TableExtension,
            ["PageObject"] = ObjectType.Page,
            ["PageExtensionObject"] = ObjectType.PageExtension,
            ["ReportObject"] = ObjectType.Report,
            ["ReportExtensionObject"] = ObjectType.ReportExtension,
            ["CodeunitObject"] = ObjectType.Codeunit,
            ["XmlPortObject"] = ObjectType.XmlPort,
            ["QueryObject"] = ObjectType.Query,
            ["ControlAddInObject"] = ObjectType.ControlAddIn,
            ["EnumType"] = ObjectType.Enum,
            ["EnumExtensionType"] = ObjectType.EnumExtension,
            ["PageCustomizationObject"] = ObjectType.PageCustomization,
            ["ProfileObject"] = ObjectType.Profile,
            ["ProfileExtensionObject"] = ObjectType.ProfileExtension,
            ["DotNetPackage"] = ObjectType.DotNet,
            ["Interface"] = ObjectType.Interface,
            ["PermissionSet"] = ObjectType.PermissionSet,
            ["PermissionSetExtension"] = ObjectType.PermissionSetExtension,
            ["Entitlement"] = ObjectType.Entitlement,
        };

        /// <summary>
        /// Only the root's direct children are examined. A child whose kind is not a key of
        /// objectKinds is skipped, so any object kind missing from that table produces no AlObject
        /// and no error.
        /// </summary>
        IEnumerable<AlObject> Objects(Nav.SyntaxNode root)
        {
            // The namespace declared most recently above an object applies to it; objects that
            // come before any namespace declaration stay in the global namespace.
            var ns = NamespaceName.Global;
            var usings = new List<NamespaceName>();
            foreach (var child in root.ChildNodes())
            {
                if (child is NavSyntax.NamespaceDeclarationSyntax nsd) { ns = NamespaceName.Of(QName(nsd.Name)); continue; }
                if (KindOf(child) == "UsingDirective") { usings.Add(NamespaceName.Of(QName(child))); continue; }
                // Each object receives a copy of the usings seen so far, so a using directive that
                // follows an object is not attached to it.
                if (child is NavSyntax.ObjectSyntax obj && objectKinds.TryGetValue(KindOf(obj), out var type))
                    yield return Object(obj, type, ns, ListModule.OfSeq(usings.ToList()));
            }
        }

        AlObject Object(NavSyntax.ObjectSyntax obj, ObjectType type, NamespaceName ns, FSharpList<NamespaceName> usings)
        {
            // The object's own position is its place in the file; the positions within it count
            // their lines from its first line (offsets stay the file's).
            lineBase = 0;
            var position = Pos(obj);
            lineBase = position.Line;
            // The id stays ValueNone when the object has no id or its id text is not an integer.
            FSharpValueOption<int> id = FSharpValueOption<int>.ValueNone;
            // FSharpOption represents None as null, so an object that extends nothing reports no
            // extended object.
            FSharpOption<ObjectReference> extends = null;
            var implements = new List<ObjectReference>();
            var fields = new List<Field>();
            var keys = new List<Key>();
            var groups = new List<FieldGroup>();
            var values = new List<EnumValue>();
            var variables = new List<VariableDeclarations>();
            var procedures = new List<ProcedureDeclaration>();
            var events = new List<EventDeclaration>();
            var triggers = new List<Property>();
            // Body receives this parser and collects the children that the cases below do not
            // name; its results are read into the AlObject after the loop.
            var body = new Body(this);

            // Children are dispatched by kind name, and the lists fill in source order, which Join
            // later preserves.
            foreach (var child in obj.ChildNodes())
            {
                switch (KindOf(child))
                {
                    case "ObjectId":
                        if (int.TryParse(Text(child), NumberStyles.Integer, CultureInfo.InvariantCulture, out var n))
                            id = FSharpValueOption<int>.NewValueSome(n);
                        break;
                    case "ObjectNameReference":
                        // Codeunits and enums list the interfaces they implement; interfaces list
                        // the interfaces they extend.
                        implements.Add(new ObjectReference(ObjectType.Interface, Ref(child)));
                        break;
                    // An ObjectReference child is dropped when ExtendedType gives no base type for
                    // this object's kind.
                    case "ObjectReference":
                        // The extended object of an extension or page customization.
                        if (ObjectTypeExtensions.ExtendedType(type) is { IsSome: true } baseType)
                            extends = FSharpOption<ObjectReference>.Some(new ObjectReference(baseType.Item, Ref(child)));
                        break;
                    case "FieldList":
                    case "FieldExtensionList":
                        // Both full field definitions and modify entries are handed to FieldOf,
                        // which tells them apart by node type.
                        foreach (var f in child.ChildNodes()) fields.Add(FieldOf(f));
                        break;
                    case "KeyList":
                        // Only KeySyntax children are read; any other children of the key list are
                        // ignored.
                        foreach (var k in child.ChildNodes().OfType<NavSyntax.KeySyntax>()) keys.Add(KeyOf(k));
                        break;
                    case "FieldGroupList":
                    case "FieldGroupExtensionList":
                        foreach (var g in child.ChildNodes()) groups.Add(FieldGroupOf(g));
                        break;
                    case "EnumValue":
                        // Enum values appear as direct children of the object, not inside a list
                        // node.
                        values.Add(EnumValueOf((NavSyntax.EnumValueSyntax)child));
                        break;
                    case "GlobalVarSection":
                    case "VarSection":
                        // Each var section becomes one group of declarations. When an object has
                        // several sections, Join nests the groups so that the order between
                        // sections is kept.
                        variables.Add(Variables(child, VariableScope.NewGlobal(null)));
                        break;
                    case "MethodDeclaration":
                        var method = (NavSyntax.MethodDeclarationSyntax)child;
                        // Attributes are read once and shared: a method that carries an
                        // event-publisher attribute is recorded both as an event and as a
                        // procedure.
                        var annotations = Annotations(method.Attributes);
                        if (annotations.Any(a => a.IsEventPublisher))
                            events.Add(EventOf(method, annotations));
                        procedures.Add(ProcedureOf(method, annotations));
                        break;
                    case "TriggerDeclaration":
                        triggers.Add(TriggerOf((NavSyntax.TriggerDeclarationSyntax)child));
                        break;
                    default:
                        // Every kind not named above is passed to Body.
                        body.Read(child);
                        break;
                }
            }

            // Interfaces that an enum or codeunit implements are the only ObjectNameReference
            // children; an interface's own list names the interfaces it extends.
            return new AlObject
            {
                ObjectType = type,
                Id = id,
                Identifier = Id(obj.Name),
                Namespace = ns,
                Usings = usings,
                Extends = extends,
                Implements = ListModule.OfSeq(implements),
                Properties = PropertiesOf(obj.PropertyList),
                Fields = Join(fields, Field.NoFields, (a, b) => Field.NewFieldPair(a, b)),
                Keys = Join(keys, Key.NoKeys, (a, b) => Key.NewKeyPair(a, b)),
                FieldGroups = Join(groups, FieldGroup.NoFieldGroups, (a, b) => FieldGroup.NewFieldGroupPair(a, b)),
                EnumValues = Join(values, EnumValue.NoEnumValues, (a, b) => EnumValue.NewEnumValuePair(a, b)),
                Variables = Join(variables, VariableDeclarations.NoVariables, (a, b) => VariableDeclarations.NewVariables(a, b)),
                Procedures = Join(procedures, ProcedureDeclaration.NoProcedures, (a, b) => ProcedureDeclaration.NewProcedures(a, b)),
                Events = Join(events, EventDeclaration.NoEvents, (a, b) => EventDeclaration.NewEvents(a, b)),
                Triggers = Join(triggers, Property.NoProperties, (a, b) => Property.NewProperties(Tuple.Create(a, b, ImmutableArray<Position>.Empty))),
                Position = position,
                Path = tree.FilePath,
                Layout = body.Layout,
                Actions = body.Actions,
                Views = body.Views,
                AnalysisViews = body.AnalysisViews,
                ExtensionLayout = body.ExtensionLayout,
                ExtensionActions = body.ExtensionActions,
                ExtensionViews = body.ExtensionViews,
                DataSet = body.DataSet,
                DataSetChanges = body.DataSetChanges,
                RequestPage = body.RequestPage,
                RequestPageExtension = body.RequestPageExtension,
                Rendering = body.Rendering,
                Labels = body.Labels,
                Elements = body.Elements,
                Schema = body.Schema,
                Assemblies = body.Assemblies,
            };
        }

        /// <summary>Builds the pairwise tree the app's syntax uses for lists, keeping source order.</summary>
        static T Join<T>(List<T> items, T empty, Func<T, T, T> pair)
        {
            // Folds from the right: [a, b, c] becomes pair(a, pair(b, c)). A single item is
            // returned unchanged, without a pair, and an empty list returns the given empty value.
            if (items.Count == 0) return empty;
            T result = items[items.Count - 1];
            for (int i = items.Count - 2; i >= 0; i--) result = pair(items[i], result);
            return result;
        }

        // ---- declarations -------------------------------------------------------------------

        Field FieldOf(Nav.SyntaxNode node)
        {
            // The first identifier child is the fallback name for nodes that are not FieldSyntax,
            // such as a table extension's modify entry. For those nodes the number stays 0 and the
            // type stays unspecified with empty text.
            NavSyntax.IdentifierNameSyntax name = node.ChildNodes().OfType<NavSyntax.IdentifierNameSyntax>().FirstOrDefault();
            int no = 0;
            TypeDefinition type = TypeDefinition.NewTypeSimpleUnspecified("");
            var triggers = new List<Property>();
            NavSyntax.PropertyListSyntax props = null;
            if (node is NavSyntax.FieldSyntax field)
            {
                name = field.Name;
                // A field number that does not parse leaves no at 0.
                int.TryParse(field.No.ValueText, NumberStyles.Integer, CultureInfo.InvariantCulture, out no);
                type = TypeOf(field.Type);
                props = field.PropertyList;
                foreach (var t in field.Triggers) triggers.Add(TriggerOf(t));
            }
            else
            {
                // A field modification in a table extension (modify("Name") { ... }).
                props = node.ChildNodes().OfType<NavSyntax.PropertyListSyntax>().FirstOrDefault();
                foreach (var t in node.ChildNodes().OfType<NavSyntax.TriggerDeclarationSyntax>()) triggers.Add(TriggerOf(t));
            }
            var properties = PropertiesOf(props);
            // Triggers are appended after the properties and nest to the left. Properties P with
            // triggers t1 and t2 become Properties(Properties(P, t1), t2), while a field with no
            // properties starts from its first trigger alone. This is the opposite direction to
            // Join's right nesting.
            foreach (var t in triggers) properties = properties.IsNoProperties ? t : Property.NewProperties(Tuple.Create(properties, t, ImmutableArray<Position>.Empty));
            // The header tuple holds the field number, a constant true, the name and the type.
            var header = Tuple.Create(no, true, Id(name), type);
            return Field.NewFieldDefinition(header, properties, Positions(node));
        }

        /// <summary>
        /// A key counts as enabled unless its properties hold Enabled set to false, so a key with
        /// no Enabled property is enabled. The property list is converted twice: once for this test
        /// and once for the stored properties.
        /// </summary>
        Key KeyOf(NavSyntax.KeySyntax key) =>
            Key.NewKeyDefinition(
                !PropertiesOf(key.PropertyList).IsFalse("Enabled"),
                Id(key.Name),
                ListModule.OfSeq(key.Fields.Select(Id).ToList()),
                PropertiesOf(key.PropertyList),
                Positions(key));

        FieldGroup FieldGroupOf(Nav.SyntaxNode node)
        {
            // The first identifier child is taken as the group's name and the rest as the fields
            // it lists; when there are none, the name is empty and placed at the group node.
            var names = node.ChildNodes().OfType<NavSyntax.IdentifierNameSyntax>().Select(Id).ToList();
            var name = names.Count > 0 ? names[0] : new Identifier("", Pos(node));
            return FieldGroup.NewFieldGroupDefinition(
                name,
                ListModule.OfSeq(names.Skip(1).ToList()),
                PropertiesOf(node.ChildNodes().OfType<NavSyntax.PropertyListSyntax>().FirstOrDefault()),
                Positions(node));
        }

        EnumValue EnumValueOf(NavSyntax.EnumValueSyntax value)
        {
            // An ordinal that does not parse becomes 0.
            int.TryParse(value.Id.ValueText, NumberStyles.Integer, CultureInfo.InvariantCulture, out var ordinal);
            return EnumValue.NewEnumValueDefinition(ordinal, Id(value.Name), PropertiesOf(value.PropertyList), Positions(value));
        }

        /// <summary>
        /// Each attribute argument is converted with Expr through its first child node, or through
        /// the argument node itself when it has no children. An attribute without an argument list
        /// gets an empty argument list.
        /// </summary>
        FSharpList<Annotation> Annotations(NavSyntax.SyntaxList<NavSyntax.MemberAttributeSyntax> attributes) =>
            ListModule.OfSeq(attributes.Select(a => new Annotation(
                Id(a.Name),
                ListModule.OfSeq((a.ArgumentList?.ChildNodes() ?? Enumerable.Empty<Nav.SyntaxNode>())
                    .Select(arg => Expr(arg.ChildNodes().FirstOrDefault() ?? arg)).ToList()),
                Positions(a))).ToList());

        /// <summary>
        /// The modifier is compared in lower case, so LOCAL and Local both map to Local; a missing
        /// modifier or any other word gives Global.
        /// </summary>
        ProcedureScope ScopeOf(NavSyntax.SyntaxToken accessModifier) =>
            (accessModifier.ValueText ?? accessModifier.Text ?? "").ToLowerInvariant() switch
            {
                "local" => ProcedureScope.Local,
                "internal" => ProcedureScope.Internal,
                "protected" => ProcedureScope.Protected,
                _ => ProcedureScope.Global,
            };

        ParameterDeclaration Parameters(NavSyntax.ParameterListSyntax list)
        {
            var items = new List<ParameterDeclaration>();
            foreach (var p in list?.ChildNodes().OfType<NavSyntax.ParameterSyntax>() ?? Enumerable.Empty<NavSyntax.ParameterSyntax>())
            {
                // A var keyword is detected by its token having a non-empty span; an absent token
                // has length zero, and the parameter is then passed by value.
                var evaluation = p.VarKeyword.Span.Length > 0 ? ParameterEvaluation.IsVar : ParameterEvaluation.IsValue;
                items.Add(ParameterDeclaration.NewParameter(evaluation, Id(p.Name), TypeOf(p.Type), Positions(p)));
            }
            // No parameters gives NoParameters, and a single parameter is returned on its own.
            return Join(items, ParameterDeclaration.NoParameters, (a, b) => ParameterDeclaration.NewParameters(a, b));
        }

        FSharpOption<ReturnType> ReturnOf(NavSyntax.ReturnValueSyntax rv)
        {
            // Without a declared data type there is no return value, which is returned as null,
            // FSharpOption's None.
            if (rv == null || rv.DataType == null) return null;
            var type = TypeOf(rv.DataType);
            // A name token with an empty span means the return value is unnamed.
            return FSharpOption<ReturnType>.Some(rv.Name != null && rv.Name.Identifier.Span.Length > 0
                ? ReturnType.NewNamedReturn(Id(rv.Name), type)
                : ReturnType.NewUnNamedReturn(type));
        }

        FSharpOption<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>> BodyOf(NavSyntax.MethodOrTriggerDeclarationSyntax m)
        {
            // A method or trigger with no body gives None (null). Its local variables are read
            // only when a body exists, and they use local scope.
            if (m.Body == null) return null;
            var vars = m.Variables == null ? null : FSharpOption<VariableDeclarations>.Some(Variables(m.Variables, VariableScope.Local));
            return FSharpOption<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>>.Some(
                Tuple.Create(vars, Stmt(m.Body), Positions(m.Body)));
        }

        ProcedureDeclaration ProcedureOf(NavSyntax.MethodDeclarationSyntax m, FSharpList<Annotation> annotations)
        {
            var header = Tuple.Create(annotations, ScopeOf(m.AccessModifier), Id(m.Name), Parameters(m.ParameterList), ReturnOf(m.ReturnValue), Positions(m));
            return ProcedureDeclaration.NewProcedure(header, BodyOf(m), Positions(m));
        }

        EventDeclaration EventOf(NavSyntax.MethodDeclarationSyntax m, FSharpList<Annotation> annotations) =>
            EventDeclaration.NewEvent(Tuple.Create(annotations, Id(m.Name), Parameters(m.ParameterList), Positions(m)));

        Property TriggerOf(NavSyntax.TriggerDeclarationSyntax t) =>
            Property.NewTriggerProperty(Tuple.Create(Annotations(t.Attributes), Id(t.Name), Parameters(t.ParameterList), ReturnOf(t.ReturnValue), BodyOf(t), Positions(t)));

        VariableDeclarations Variables(Nav.SyntaxNode section, VariableScope scope)
        {
            var items = new List<VariableDeclarations>();
            // The protected test scans only the section's direct tokens. When it finds one, every
            // variable declared in that section is marked Protected.
            bool isProtected = section.Tokens().Any(t => string.Equals(t.Text, "protected", StringComparison.OrdinalIgnoreCase));
            foreach (var decl in section.ChildNodes())
            {
                if (decl is NavSyntax.VariableDeclarationSyntax v)
                {
                    items.Add(VariableDeclarations.NewVariable(new VariableDeclaration(Id(v.Name), TypeOf(v.Type), Annotations(v.Attributes),
                        isProtected ? VariableAccessModifier.Protected : VariableAccessModifier.Default, Positions(v))));
                }
                else if (KindOf(decl) == "VariableListDeclaration")
                {
                    // a, b, c: Integer;
                    var type = TypeOf(decl.ChildNodes().LastOrDefault());
                    // The type is the list node's last child. Names are the identifiers whose
                    // parent kind is VariableDeclarationName and that do not sit within a type
                    // reference, so identifiers written inside the type are not taken as
                    // variables. Each name gets the same type, no attributes, default access and
                    // the whole list's position.
                    foreach (var name in decl.DescendantNodes().OfType<NavSyntax.IdentifierNameSyntax>().Where(n => n.Parent is not NavSyntax.TypeReferenceBaseSyntax && n.Parent?.Parent is not NavSyntax.TypeReferenceBaseSyntax && n.Parent.Kind.ToString() == "VariableDeclarationName"))
                        items.Add(VariableDeclarations.NewVariable(new VariableDeclaration(Id(name), type, FSharpList<Annotation>.Empty, VariableAccessModifier.Default, Positions(decl))));
                }
            }
            return Join(items, VariableDeclarations.NoVariables, (a, b) => VariableDeclarations.NewVariables(a, b));
        }

        // ---- types ----------------------------------------------------------------------------

        static readonly Dictionary<string, Func<Reference, TypeDefinition>> objectTypes = new(StringComparer.OrdinalIgnoreCase)
        {
            ["Record"] = r => TypeDefinition.NewTypeRecord(r, ImmutableArray<Position>.Empty),
            ["Codeunit"] = r => TypeDefinition.NewTypeCodeunit(r, ImmutableArray<Position>.Empty),
            ["Interface"] = r => TypeDefinition.NewTypeInterface(r, ImmutableArray<Position>.Empty),
            ["ControlAddIn"] = r => TypeDefinition.NewTypeControlAddIn(r, ImmutableArray<Position>.Empty),
            ["Page"] = r => TypeDefinition.NewTypePage(r, ImmutableArray<Position>.Empty),
            ["TestPage"] = r => TypeDefinition.NewTypeTestPage(r, ImmutableArray<Position>.Empty),
            ["TestRequestPage"] = r => TypeDefinition.NewTypeTestRequestPage(r, ImmutableArray<Position>.Empty),
            ["Report"] = r => TypeDefinition.NewTypeReport(r, ImmutableArray<Position>.Empty),
            ["XmlPort"] = r => TypeDefinition.NewTypeXmlPort(r, ImmutableArray<Position>.Empty),
            ["Query"] = r => TypeDefinition.NewTypeQuery(r, ImmutableArray<Position>.Empty),
            ["Enum"] = r => TypeDefinition.NewTypeEnum(r, ImmutableArray<Position>.Empty),
        };

        /// <summary>
        /// Cases are tried in order, from the specific syntax classes down to the general
        /// DataTypeSyntax and the text fallback. A null node gives an unspecified type with empty
        /// text.
        /// </summary>
        TypeDefinition TypeOf(Nav.SyntaxNode node)
        {
            switch (node)
            {
                case null:
                    return TypeDefinition.NewTypeSimpleUnspecified("");
                case NavSyntax.RecordTypeReferenceSyntax rec:
                {
                    var inner = TypeOf(rec.DataType);
                    // A temporary keyword with a non-empty span turns a record type into a
                    // temporary record with the same reference; any array dimensions are then
                    // wrapped around that record type.
                    if (rec.Temporary.Span.Length > 0 && inner is TypeDefinition.TypeRecord r)
                        inner = TypeDefinition.NewTypeTemporaryRecord(r.reference, r.commaPositions);
                    return WithArray(rec.Array, inner);
                }
                case NavSyntax.SimpleTypeReferenceSyntax simple:
                    return WithArray(simple.Array, TypeOf(simple.DataType));
                case NavSyntax.TypeReferenceBaseSyntax other:
                    // Other type references are read through their last child.
                    return TypeOf(other.ChildNodes().LastOrDefault());
                case NavSyntax.LengthDataTypeSyntax length:
                {
                    var typeName = length.TypeName.ValueText ?? length.TypeName.Text;
                    FSharpOption<int> size = int.TryParse(length.Length.ValueText, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? FSharpOption<int>.Some(n) : null;
                    // Code without a readable length gets size 0, while Text and SecretText keep
                    // the length as an option and get None. Names are compared ignoring case, and
                    // any length type name other than Code and SecretText is read as Text.
                    if (string.Equals(typeName, "Code", StringComparison.OrdinalIgnoreCase)) return TypeDefinition.NewTypeCode(size?.Value ?? 0);
                    if (string.Equals(typeName, "SecretText", StringComparison.OrdinalIgnoreCase)) return TypeDefinition.NewTypeSecretText(size);
                    return TypeDefinition.NewTypeText(size);
                }
                case NavSyntax.SubtypedDataTypeSyntax sub:
                {
                    var typeName = sub.TypeName.ValueText ?? sub.TypeName.Text;
                    var reference = Ref(sub.Subtype);
                    // The type name is looked up in objectTypes ignoring case, so Record Customer
                    // becomes a record type that names Customer, and Codeunit 50100 becomes a
                    // codeunit type by id. A name not in that table keeps the whole node text as
                    // an unspecified type.
                    return objectTypes.TryGetValue(typeName, out var make) ? make(reference) : TypeDefinition.NewTypeSimpleUnspecified(Text(sub));
                }
                case NavSyntax.OptionDataTypeSyntax option:
                    // Each option value yields its first identifier child, or None when it has
                    // none, so the list keeps one entry for each written value.
                    return TypeDefinition.NewTypeOption(ListModule.OfSeq(
                        (option.OptionValues?.ChildNodes() ?? Enumerable.Empty<Nav.SyntaxNode>())
                            .Select(v => v.ChildNodes().OfType<NavSyntax.IdentifierNameSyntax>().FirstOrDefault() is { } id
                                ? FSharpOption<Identifier>.Some(Id(id)) : null).ToList()));
                case NavSyntax.GenericNamedDataTypeSyntax generic:
                {
                    var args = generic.TypeArguments.Select(a => TypeOf(a)).ToList();
                    var typeName = generic.TypeName.ValueText ?? generic.TypeName.Text;
                    // Dictionary with exactly two type arguments becomes a dictionary type. Every
                    // other generic name is read as a list of its first argument, or of TypeAny
                    // when there are no arguments.
                    if (string.Equals(typeName, "Dictionary", StringComparison.OrdinalIgnoreCase) && args.Count == 2)
                        return TypeDefinition.NewTypeDictionary(args[0], args[1]);
                    return TypeDefinition.NewTypeList(args.Count > 0 ? args[0] : TypeDefinition.TypeAny);
                }
                case NavSyntax.LabelDataTypeSyntax label:
                {
                    var labelNode = label.ChildNodes().OfType<NavSyntax.LabelSyntax>().FirstOrDefault();
                    // A label type without a label node has empty text and no attributes.
                    return labelNode == null
                        ? TypeDefinition.NewTypeLabel("", null)
                        : TypeDefinition.NewTypeLabel(Unquote(Text(labelNode.LabelText)), LabelAttributesOf(labelNode.Properties));
                }
                case NavSyntax.DataTypeSyntax data:
                {
                    // DotNet and TextConst types are recognised by kind before the plain type-name
                    // path is tried.
                    if (KindOf(data) == "DotNetDataType")
                        return TypeDefinition.NewTypeDotNet(QName(data), null);
                    // Each IdentifierEqualsLiteral pair gives its first identifier and the
                    // unquoted text of its last child.
                    if (KindOf(data) == "TextConstDataType")
                        return TypeDefinition.NewTypeTextConst(ListModule.OfSeq(data.DescendantNodes().Where(n => KindOf(n) == "IdentifierEqualsLiteral")
                            .Select(n => new IdentifierEqualsString(n.ChildNodes().OfType<NavSyntax.IdentifierNameSyntax>().Select(Id).FirstOrDefault(), Unquote(Text(n.ChildNodes().LastOrDefault())))).ToList()));
                    // The simple type name falls back from ValueText to Text and then to the
                    // node's full text.
                    var typeName = data.TypeName.ValueText ?? data.TypeName.Text ?? Text(data);
                    return SimpleType(typeName);
                }
                default:
                    // Anything else is read by its source text as a simple type name.
                    return SimpleType(Text(node));
            }
        }

        TypeDefinition WithArray(NavSyntax.ArraySyntax array, TypeDefinition element)
        {
            // Without an array clause or a dimension list, the element type is returned unchanged.
            if (array == null || array.DimensionList == null) return element;
            // Each dimension that does not parse as an integer becomes 0; array[10, 2] of Integer
            // gives dimensions [10; 2] around Integer.
            var dims = array.DimensionList.ChildNodes()
                .Select(d => int.TryParse(Text(d), NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : 0).ToList();
            return TypeDefinition.NewTypeArray(ListModule.OfSeq(dims), element);
        }

        FSharpOption<LabelAttributes> LabelAttributesOf(Nav.SyntaxNode properties)
        {
            // No property node gives None. A present node always gives Some, even when none of its
            // properties is recognised.
            if (properties == null) return null;
            FSharpOption<string> comment = null; bool locked = false; FSharpOption<int> maxLength = null;
            foreach (var p in properties.ChildNodes())
            {
                // Each property's name is its first direct token and its value the text of its
                // last child node. Only Comment, Locked and MaxLength are read, ignoring case, and
                // Locked is true only for the text true.
                var name = p.Tokens().FirstOrDefault().ValueText ?? "";
                var value = Text(p.ChildNodes().LastOrDefault());
                if (string.Equals(name, "Comment", StringComparison.OrdinalIgnoreCase)) comment = FSharpOption<string>.Some(Unquote(value));
                else if (string.Equals(name, "Locked", StringComparison.OrdinalIgnoreCase)) locked = string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
                else if (string.Equals(name, "MaxLength", StringComparison.OrdinalIgnoreCase) && int.TryParse(value, out var m)) maxLength = FSharpOption<int>.Some(m);
            }
            return FSharpOption<LabelAttributes>.Some(new LabelAttributes(comment, locked, maxLength));
        }

        /// <summary>The type definition of a type written by name alone (Integer, Boolean, Guid...).</summary>
        public static TypeDefinition SimpleType(string typeName) =>
            TypeDefinition.OfSimpleName(typeName) ?? TypeDefinition.NewTypeSimpleUnspecified(typeName);

        // ---- properties -----------------------------------------------------------------------

        Property PropertiesOf(NavSyntax.PropertyListSyntax list)
        {
            // A null list gives NoProperties. Only PropertySyntax children are converted, and they
            // are joined in source order with right nesting.
            var items = new List<Property>();
            foreach (var p in list?.ChildNodes().OfType<NavSyntax.PropertySyntax>() ?? Enumerable.Empty<NavSyntax.PropertySyntax>())
                items.Add(PropertyOf(p));
            return Join(items, Property.NoProperties, (a, b) => Property.NewProperties(Tuple.Create(a, b, ImmutableArray<Position>.Empty)));
        }

        Property PropertyOf(NavSyntax.PropertySyntax p)
        {
            // The property name is the trimmed source text of the name node, without unquoting.
            var name = new Identifier(p.Name.ToString().Trim(), Pos(p.Name));
            var pos = Positions(p);
            var value = (Nav.SyntaxNode)p.Value;
            var text = Text(value);
            // The value's kind selects the property form. A case that breaks out, such as an
            // integer value that does not parse, falls through to the name-based checks after the
            // switch.
            switch (KindOf(value))
            {
                case "BooleanPropertyValue":
                    return Property.NewBooleanProperty(Tuple.Create(name, string.Equals(text, "true", StringComparison.OrdinalIgnoreCase), pos));
                case "Int32SignedPropertyValue":
                case "IntegerPropertyValue":
                    if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n))
                        return Property.NewIntProperty(Tuple.Create(name, n, pos));
                    break;
                case "EnumPropertyValue":
                    return Property.NewEnumLiteralProperty(Tuple.Create(name, Identifier.Unquote(text), pos));
                case "LabelPropertyValue":
                {
                    var label = value.DescendantNodes().OfType<NavSyntax.LabelSyntax>().FirstOrDefault();
                    // When a label syntax node is found, its text and attributes are used;
                    // otherwise the whole value text is unquoted and no attributes are attached.
                    return Property.NewLabelProperty(Tuple.Create(name, label == null ? Unquote(text) : Unquote(Text(label.LabelText)), label == null ? null : LabelAttributesOf(label.Properties), pos));
                }
                case "StringPropertyValue":
                    return Property.NewStringProperty(Tuple.Create(name, Unquote(text), pos));
                case "ObjectReferencePropertyValue":
                {
                    // The referenced object type comes from the property name, not from the value.
                    var type = ObjectTypeOfProperty(name.Name);
                    return Property.NewObjectReferenceProperty(Tuple.Create(name, new ObjectReference(type, Ref(value.ChildNodes().FirstOrDefault() ?? value)), pos));
                }
                case "TableRelationPropertyValue":
                    return Property.NewTableRelationProperty(Tuple.Create(name, TableRelations(value), pos));
                case "CalculationFormulaPropertyValue":
                case "CalcFormulaPropertyValue":
                    // The first node at or below the value whose kind ends in
                    // CalculationFormulaStatement is converted. If there is none, the switch
                    // breaks and the name-based checks run.
                    if (CalcFormulaOf(value.DescendantNodesAndSelf().FirstOrDefault(n => KindOf(n).EndsWith("CalculationFormulaStatement"))) is { } cf)
                        return Property.NewCalcFormulaProperty(Tuple.Create(name, cf, pos));
                    break;
                case "CommaSeparatedIdentifierOrLiteralPropertyValue":
                case "OptionValuesPropertyValue":
                    // The raw text is split on commas, and each part is trimmed and passed to
                    // Identifier.Unquote, so Open, Released gives Open and Released.
                    return Property.NewOptionStringProperty(Tuple.Create(name, ListModule.OfSeq(text.Split(',').Select(s => Identifier.Unquote(s.Trim())).ToList()), pos));
            }
            // A calculation formula can also stand directly as the value.
            if (name.Name.Equals("CalcFormula", StringComparison.OrdinalIgnoreCase) && CalcFormulaOf(value) is { } formula)
                return Property.NewCalcFormulaProperty(Tuple.Create(name, formula, pos));
            // A TableRelation property whose value has some other kind is still read as table
            // relations.
            if (name.Name.Equals("TableRelation", StringComparison.OrdinalIgnoreCase))
                return Property.NewTableRelationProperty(Tuple.Create(name, TableRelations(value), pos));
            // Anything left over is stored as unquoted string text.
            return Property.NewStringProperty(Tuple.Create(name, Unquote(text), pos));
        }

        /// <summary>
        /// The name is compared in lower case. CardPageId gives Page and DefaultLayout gives
        /// Report, while SourceTable and any unlisted name give Table.
        /// </summary>
        static ObjectType ObjectTypeOfProperty(string name) => name.ToLowerInvariant() switch
        {
            "sourcetable" or "tableno" or "lookuptable" => ObjectType.Table,
            "lookuppageid" or "drilldownpageid" or "cardpageid" or "runobject" => ObjectType.Page,
            "defaultlayout" => ObjectType.Report,
            _ => ObjectType.Table,
        };

        FSharpList<TableRelation> TableRelations(Nav.SyntaxNode value)
        {
            var relations = new List<TableRelation>();
            // Every relation statement or expression at or below the value becomes one relation,
            // in document order.
            foreach (var node in value.DescendantNodesAndSelf().Where(n => KindOf(n) == "TableRelationStatement" || KindOf(n) == "TableRelationExpression"))
            {
                // The target table is the first child that is a name or identifier, and the filter
                // is the first WhereExpression child.
                var target = node.ChildNodes().FirstOrDefault(c => c is NavSyntax.NameSyntax || KindOf(c) == "QualifiedName" || c is NavSyntax.IdentifierNameSyntax);
                var where = node.ChildNodes().FirstOrDefault(c => KindOf(c) == "WhereExpression");
                // Inside an if or else branch, the parent's other WhereExpression is the branch
                // condition; a relation outside such a branch gets no condition.
                var condition = node.Parent is { } parent && (KindOf(parent) == "IfTableRelationExpression" || KindOf(parent) == "ElseTableRelationExpression")
                    ? Conditions(parent.ChildNodes().FirstOrDefault(c => KindOf(c) == "WhereExpression" && c != where))
                    : FSharpList<Condition>.Empty;
                relations.Add(new TableRelation(condition, QName(target), Conditions(where)));
            }
            // If no relation node was found, the first name anywhere in the value becomes the
            // target, with the first where clause below the value as its filter. If there is no
            // name either, the list stays empty.
            if (relations.Count == 0)
            {
                var target = value.DescendantNodesAndSelf().FirstOrDefault(n => n is NavSyntax.NameSyntax);
                if (target != null) relations.Add(new TableRelation(FSharpList<Condition>.Empty, QName(target), Conditions(value.DescendantNodes().FirstOrDefault(n => KindOf(n) == "WhereExpression"))));
            }
            return ListModule.OfSeq(relations);
        }

        FSharpList<Condition> Conditions(Nav.SyntaxNode where)
        {
            // No where clause gives an empty list.
            if (where == null) return FSharpList<Condition>.Empty;
            var list = new List<Condition>();
            // Every matching expression below the clause becomes one condition, in document order.
            foreach (var f in where.DescendantNodes().Where(n => KindOf(n) is "SimpleFieldExpression" or "ConstExpression" or "FieldFilterExpression" or "FilterExpression" or "FieldUpperLimitExpression"))
            {
                var parts = f.ChildNodes().ToList();
                // An expression with no child nodes is skipped.
                if (parts.Count == 0) continue;
                // The first child is the field being filtered; a first child that is not an
                // identifier is kept as its text.
                var field = parts[0] is NavSyntax.IdentifierNameSyntax fid ? Id(fid) : new Identifier(Text(parts[0]), Pos(parts[0]));
                // The right side is the last child, or null when there is only one child.
                var rhs = parts.Count > 1 ? parts[^1] : null;
                var kind = KindOf(f);
                // CONST and FILTER values are unquoted, UPPERLIMIT keeps its raw text, and every
                // other kind becomes a FIELD reference.
                ConditionExpression value = kind switch
                {
                    "ConstExpression" => ConditionExpression.NewCONST(Unquote(Text(rhs))),
                    "FilterExpression" => ConditionExpression.NewFILTER(Unquote(Text(rhs))),
                    "FieldUpperLimitExpression" => ConditionExpression.NewUPPERLIMIT(Text(rhs)),
                    _ => rhs is NavSyntax.IdentifierNameSyntax rid ? ConditionExpression.NewFIELD(Id(rid)) : ConditionExpression.NewFIELD(new Identifier(Text(rhs), Pos(rhs))),
                };
                // The field side of a field(...) condition is the last identifier.
                if (kind == "SimpleFieldExpression" && parts.Count >= 2 && parts[1] is NavSyntax.IdentifierNameSyntax target)
                    value = ConditionExpression.NewFIELD(Id(target));
                list.Add(new Condition(field, value));
            }
            return ListModule.OfSeq(list);
        }

        CalcFormula CalcFormulaOf(Nav.SyntaxNode node)
        {
            // A null node, or one whose kind does not end in CalculationFormulaStatement, gives
            // null, which callers treat as no formula.
            if (node == null) return null;
            var kind = KindOf(node);
            if (!kind.EndsWith("CalculationFormulaStatement")) return null;
            // The kind name without its suffix selects the method, so
            // CountCalculationFormulaStatement gives Count; a prefix not listed gives Sum.
            var method = kind.Replace("CalculationFormulaStatement", "") switch
            {
                "Exist" => CalcMethod.Exist,
                "Count" => CalcMethod.Count,
                "Average" => CalcMethod.Average,
                "Min" => CalcMethod.Min,
                "Max" => CalcMethod.Max,
                "Lookup" => CalcMethod.Lookup,
                _ => CalcMethod.Sum,
            };
            // Negation is detected as a minus among the node's direct tokens.
            bool negated = node.Tokens().Any(t => t.Text == "-");
            var target = node.ChildNodes().FirstOrDefault(c => c is NavSyntax.NameSyntax);
            var where = node.ChildNodes().FirstOrDefault(c => KindOf(c) == "WhereExpression");
            return new CalcFormula(method, negated, QName(target), Conditions(where));
        }

        // ---- code -----------------------------------------------------------------------------

        Statement Stmt(Nav.SyntaxNode node)
        {
            // Positions are taken before the null check, because Positions itself gives an empty
            // array for null.
            var p = Positions(node);
            switch (node)
            {
                case null:
                    return Statement.EmptyStatement;
                case NavSyntax.BlockSyntax block:
                    return Statement.NewBlock(Seq(block.Statements), p);
                case NavSyntax.AssignmentStatementSyntax assign:
                    return Statement.NewAssignment(Expr(assign.Target), AssignOperator.Assign, Expr(assign.Source), p);
                case NavSyntax.CompoundAssignmentStatementSyntax compound:
                {
                    // The operator is the first direct token that ends in =. For example, += gives
                    // AddAssign, and a token not in the list falls back to plain Assign.
                    var op = node.Tokens().Select(t => t.Text).FirstOrDefault(t => t.EndsWith("=")) switch
                    {
                        "+=" => AssignOperator.AddAssign,
                        "-=" => AssignOperator.SubtractAssign,
                        "*=" => AssignOperator.MultiplyAssign,
                        "/=" => AssignOperator.DivideAssign,
                        _ => AssignOperator.Assign,
                    };
                    return Statement.NewAssignment(Expr(compound.Target), op, Expr(compound.Source), p);
                }
                case NavSyntax.IfStatementSyntax ifs:
                    // With no else branch the result is IfThen; otherwise it is IfThenElse.
                    return ifs.ElseStatement == null
                        ? Statement.NewIfThen(Expr(ifs.Condition), Stmt(ifs.Statement), p)
                        : Statement.NewIfThenElse(Expr(ifs.Condition), Stmt(ifs.Statement), Stmt(ifs.ElseStatement), p);
                case NavSyntax.CaseStatementSyntax cs:
                {
                    // Each case line's values become one expression through ExprList, so a single
                    // value stays itself and several become right-nested tuples.
                    var lines = cs.CaseLines.Select(l => Case.NewCaseBranch(ExprList(l.Expressions), Stmt(l.Statement), Positions(l))).ToList();
                    // Join already returns NoCases for an empty list, so both branches agree.
                    var cases = lines.Count == 0 ? Case.NoCases : Join(lines, Case.NoCases, (a, b) => Case.NewCasePair(a, b, ImmutableArray<Position>.Empty));
                    var caseElse = cs.CaseElse == null ? CaseElse.NoElse : CaseElse.NewElse(Seq(cs.CaseElse.ElseStatements), Positions(cs.CaseElse));
                    return Statement.NewCaseStatement(Expr(cs.Expression), cases, caseElse, p);
                }
                case NavSyntax.WhileStatementSyntax ws:
                    return Statement.NewWhile(Expr(ws.Condition), Stmt(ws.Statement), p);
                case NavSyntax.RepeatStatementSyntax rs:
                    return Statement.NewRepeat(Seq(rs.Statements), Expr(rs.Condition), p);
                case NavSyntax.ForStatementSyntax fs:
                {
                    // The direction is DownTo only when downto appears among the for statement's
                    // direct tokens, compared ignoring case.
                    var down = node.Tokens().Any(t => string.Equals(t.Text, "downto", StringComparison.OrdinalIgnoreCase));
                    return Statement.NewFor(Expr(fs.LoopVariable), Expr(fs.InitialValue), down ? ForDirection.DownTo : ForDirection.To, Expr(fs.EndValue), Stmt(fs.Statement), p);
                }
                case NavSyntax.ForEachStatementSyntax fe:
                    return Statement.NewForEach(Expr(fe.IterationVariable), Expr(fe.Expression), Stmt(fe.Statement), p);
                case NavSyntax.WithStatementSyntax with:
                    return Statement.NewWith(Expr(with.WithId), Stmt(with.Statement), p);
                case NavSyntax.ExitStatementSyntax exit:
                    // An exit with a value and a bare exit are distinct statements.
                    return exit.ExitValue == null ? Statement.NewExit(p) : Statement.NewExitWith(Expr(exit.ExitValue), p);
                case NavSyntax.AssertErrorStatementSyntax ae:
                    return Statement.NewAssertError(Stmt(ae.Statement), p);
            }
            // Kinds without a dedicated syntax class are matched by name, and anything still
            // unmatched is read as an expression statement.
            switch (KindOf(node))
            {
                case "BreakStatement": return Statement.NewBreak(p);
                case "EmptyStatement": return Statement.EmptyStatement;
                // An expression statement wraps its first child.
                case "ExpressionStatement": return Statement.NewExpressionStatement(Expr(node.ChildNodes().FirstOrDefault()));
            }
            return Statement.NewExpressionStatement(Expr(node));
        }

        Statement Seq(IEnumerable<Nav.SyntaxNode> statements)
        {
            // An empty list gives EmptyStatement, and a single statement is returned without a
            // Sequence; longer lists nest to the right.
            var list = statements.Select(Stmt).ToList();
            return Join(list, Statement.EmptyStatement, (a, b) => Statement.NewSequence(a, b, ImmutableArray<Position>.Empty));
        }
        Statement Seq<T>(NavSyntax.SyntaxList<T> statements) where T : Nav.SyntaxNode => Seq(statements.Cast<Nav.SyntaxNode>());

        Expression ExprList(IEnumerable<Nav.SyntaxNode> items)
        {
            // An empty list gives Expression.Empty, a single item is returned as itself, and more
            // items nest as Tuple(a, Tuple(b, c)).
            var list = items.Select(Expr).ToList();
            return Join(list, Expression.Empty, (a, b) => Expression.NewTuple(a, b, ImmutableArray<Position>.Empty));
        }
        Expression ExprList<T>(NavSyntax.SeparatedSyntaxList<T> items) where T : Nav.SyntaxNode => ExprList(items.Cast<Nav.SyntaxNode>());

        /// <summary>
        /// Maps binary expression kinds to operators. Expr uses Eq for any kind not listed and
        /// handles RangeExpression separately.
        /// </summary>
        static readonly Dictionary<string, BinaryOperator> binaryOperators = new()
        {
            ["AddExpression"] = BinaryOperator.Plus,
            ["SubtractExpression"] = BinaryOperator.Minus,
            ["MultiplyExpression"] = BinaryOperator.Mul,
            ["DivideExpression"] = BinaryOperator.Div,
            ["IntegerDivideExpression"] = BinaryOperator.Div_1,
            ["ModuloExpression"] = BinaryOperator.Mod,
            ["EqualsExpression"] = BinaryOperator.Eq,
            ["NotEqualsExpression"] = BinaryOperator.Neq,
            ["GreaterThanExpression"] = BinaryOperator.Greater,
            ["GreaterThanOrEqualExpression"] = BinaryOperator.GreaterEq,
            ["LessThanExpression"] = BinaryOperator.Less,
            ["LessThanOrEqualExpression"] = BinaryOperator.LessEq,
            ["LogicalOrExpression"] = BinaryOperator.Or,
            ["LogicalAndExpression"] = BinaryOperator.And,
            ["LogicalXorExpression"] = BinaryOperator.Xor_1,
            ["InListExpression"] = BinaryOperator.In,
        };

        Expression Expr(Nav.SyntaxNode node)
        {
            var p = Positions(node);
            switch (node)
            {
                case null:
                    return Expression.Empty;
                case NavSyntax.IdentifierNameSyntax id:
                    return Expression.NewIdentifier(Id(id));
                case NavSyntax.MemberAccessExpressionSyntax ma:
                    // Member access becomes a Dot operator whose right side is the member name as
                    // an identifier, so Rec.Name gives Dot(Rec, Name).
                    return Expression.NewBinaryOp(Expr(ma.Expression), BinaryOperator.Dot, Expression.NewIdentifier(Id(ma.Name)), p);
                case NavSyntax.OptionAccessExpressionSyntax oa:
                    // Option access, such as Status::Open, becomes a Lookup operator.
                    return Expression.NewBinaryOp(Expr(oa.Expression), BinaryOperator.Lookup, Expr(oa.Name), p);
                case NavSyntax.InvocationExpressionSyntax inv:
                    // A call with no argument list gets Expression.Empty as its arguments, through
                    // ExprList of an empty sequence.
                    return Expression.NewCall(Expr(inv.Expression), ExprList(inv.ArgumentList?.ChildNodes() ?? Enumerable.Empty<Nav.SyntaxNode>()), p);
                case NavSyntax.ElementAccessExpressionSyntax ea:
                    return Expression.NewIndex(Expr(ea.Expression), ExprList(ea.ArgumentList?.ChildNodes() ?? Enumerable.Empty<Nav.SyntaxNode>()), p);
                case NavSyntax.ParenthesizedExpressionSyntax par:
                    return Expression.NewParenthesized(Expr(par.Expression), p);
                case NavSyntax.UnaryExpressionSyntax un:
                {
                    var op = KindOf(un) switch
                    {
                        "UnaryMinusExpression" => UnaryOperator.Minus,
                        "UnaryPlusExpression" => UnaryOperator.Plus,
                        _ => UnaryOperator.Not,
                    };
                    return Expression.NewUnaryOp(op, Expr(un.Expression), p);
                }
                case NavSyntax.BinaryExpressionSyntax bin:
                    if (KindOf(bin) == "RangeExpression") return Expression.NewRange(Expr(bin.Left), Expr(bin.Right), p);
                    // A binary kind missing from binaryOperators becomes Eq.
                    return Expression.NewBinaryOp(Expr(bin.Left), binaryOperators.TryGetValue(KindOf(bin), out var bop) ? bop : BinaryOperator.Eq, Expr(bin.Right), p);
                case NavSyntax.LiteralExpressionSyntax lit:
                    return Literal(lit.Literal, p);
            }
            var kind = KindOf(node);
            // Literal values reached without a LiteralExpressionSyntax wrapper are also sent to
            // Literal.
            if (kind.EndsWith("LiteralValue")) return Literal(node, p);
            var children = node.ChildNodes().ToList();
            // A wrapper node with one child is unwrapped, several children become a tuple list,
            // and a leaf becomes a literal of its raw text.
            if (children.Count == 1) return Expr(children[0]);
            if (children.Count > 1) return ExprList(children);
            return Expression.NewLiteral(Tuple.Create(Text(node), p));
        }

        Expression Literal(Nav.SyntaxNode literal, ImmutableArray<Position> p)
        {
            var text = Text(literal);
            switch (KindOf(literal))
            {
                case "StringLiteralValue":
                    // String literals are unquoted, so doubled quotes inside collapse to single
                    // quotes.
                    return Expression.NewString(Tuple.Create(Unquote(text), p));
                case "BooleanLiteralValue":
                    return Expression.NewBoolean(Tuple.Create(string.Equals(text, "true", StringComparison.OrdinalIgnoreCase), p));
                case "Int32SignedLiteralValue":
                    // An integer that does not fit Int32, a decimal that does not parse, and every
                    // literal kind not listed here fall through to a raw text literal.
                    if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i)) return Expression.NewInteger(Tuple.Create(i, p));
                    break;
                case "DecimalSignedLiteralValue":
                    if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out var d)) return Expression.NewDecimal(Tuple.Create(d, p));
                    break;
            }
            return Expression.NewLiteral(Tuple.Create(text, p));
        }
    }

    internal static class PropertyLookup
    {
        /// <summary>
        /// Yields only the node's direct tokens, not those of its descendants. Several checks above
        /// depend on this, such as the for direction, the negation of a calculation formula and the
        /// protected keyword of a var section.
        /// </summary>
        internal static IEnumerable<NavSyntax.SyntaxToken> Tokens(this Nav.SyntaxNode node) =>
            node.ChildNodesAndTokens().Where(x => x.IsToken).Select(x => x.AsToken());

        /// <summary>True when the list holds the named boolean property set to false.</summary>
        internal static bool IsFalse(this Property p, string name) =>
            p.SimpleProperties().Any(x => x is Property.BooleanProperty b && string.Equals(b.Item1.Name, name, StringComparison.OrdinalIgnoreCase) && !b.Item2);
    }
}
