using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Syntax;
using Vallavan.Workspace;
using PPath = Vallavan.Syntax.PrismPath.PrismPath;

namespace Vallavan.Semantics.PrismPath
{
    /// <summary>How a path names its object: with its namespace (Qualified) or by its name alone.</summary>
    [Serializable]
    public enum QNaming
    {
        Qualified,
        Unqualified,
    }

    /// <summary>Why a path does not resolve: it is not a path (SyntaxError), it names kinds of
    /// elements that cannot be resolved (ValidationError, one message each), it matches more than
    /// one element (Ambiguous), or nothing (NotFound).</summary>
    [Serializable]
    public abstract partial class PrismPathResolutionError : IEquatable<PrismPathResolutionError>
    {
        public static class Tags
        {
            public const int SyntaxError = 0;
            public const int ValidationError = 1;
            public const int Ambiguous = 2;
            public const int NotFound = 3;
        }

        public abstract int Tag { get; }
        public bool IsSyntaxError => Tag == Tags.SyntaxError;
        public bool IsValidationError => Tag == Tags.ValidationError;
        public bool IsAmbiguous => Tag == Tags.Ambiguous;
        public bool IsNotFound => Tag == Tags.NotFound;

        public static PrismPathResolutionError NewSyntaxError(Exception item) => new SyntaxError(item);
        public static PrismPathResolutionError NewValidationError(FSharpList<string> item) => new ValidationError(item);
        public static PrismPathResolutionError Ambiguous { get; } = new _Ambiguous();
        public static PrismPathResolutionError NotFound { get; } = new _NotFound();

        [Serializable]
        public sealed class SyntaxError : PrismPathResolutionError
        {
            public SyntaxError(Exception item) { Item = item; }
            public Exception Item { get; }
            public override int Tag => Tags.SyntaxError;
        }
        [Serializable]
        public sealed class ValidationError : PrismPathResolutionError
        {
            public ValidationError(FSharpList<string> item) { Item = item; }
            public FSharpList<string> Item { get; }
            public override int Tag => Tags.ValidationError;
        }
        [Serializable]
        internal sealed class _Ambiguous : PrismPathResolutionError { public override int Tag => Tags.Ambiguous; }
        [Serializable]
        internal sealed class _NotFound : PrismPathResolutionError { public override int Tag => Tags.NotFound; }

        public bool Equals(PrismPathResolutionError other) =>
            other is not null && other.Tag == Tag && this switch
            {
                SyntaxError s => s.Item?.Message == ((SyntaxError)other).Item?.Message,
                ValidationError v => v.Item.SequenceEqual(((ValidationError)other).Item),
                _ => true,
            };
        public override bool Equals(object obj) => Equals(obj as PrismPathResolutionError);
        public override int GetHashCode() => Tag;
        public override string ToString() => this switch
        {
            SyntaxError s => "SyntaxError " + s.Item?.Message,
            ValidationError v => "ValidationError " + string.Join("; ", v.Item),
            _ => IsAmbiguous ? "Ambiguous" : "NotFound",
        };
    }

    /// <summary>
    /// Paths and the declarations they name. A path starts with its object (its type and its name,
    /// or its id) and goes down through the object's declarations, each step a kind and a name:
    /// Field, Key, FieldGroup, EnumValue, Procedure, Trigger, Parameter, Variable (a procedure's or
    /// trigger's parameters and variables are below it; a field's triggers are below the field), and
    /// the other elements the object page shows (Property, PageControlArea, PageControl, PageAction...:
    /// each kind a node path step's case); a Runtime step at the end names the element before it.
    /// </summary>
    public static class PrismPathResolution
    {
        /// <summary>The kind of step a runtime event appended to an object's path has.</summary>
        public const string RuntimeStepKind = "Runtime";

        /// <summary>The path of the element a node path ends at. Steps that name nothing (code,
        /// expressions, lists of declarations) are left out; property steps become Property steps.</summary>
        public static PPath nodePathToPrismPath(NodePath path, QNaming naming, WorkspaceSymbolIndex symbols)
        {
            var steps = new List<Syntax.PrismPath.PrismPathStep>();
            var descend = path.Descend.ToList();
            var objectStep = descend.OfType<NodePath.ObjectStep>().FirstOrDefault();
            if (objectStep != null)
                steps.Add(ObjectStep(objectStep.Item.Node, naming));
            else if (path.ObjectSymbol >= 0 && symbols != null && path.ObjectSymbol < symbols.ObjectCount)
                steps.Add(ObjectStep(symbols.Object(path.ObjectSymbol).Object, naming));
            foreach (var p in descend)
            {
                if (p.IsTopStep || p.IsObjectStep) continue;
                if (p.TryDeclarationIdentifier is not { } id) continue;
                steps.Add(new Syntax.PrismPath.PrismPathStep(StepKind(p.GetType().Name), id.Value.Name));
            }
            return new PPath(ListModule.OfSeq(steps));
        }

        static Syntax.PrismPath.PrismPathStep ObjectStep(AlObject obj, QNaming naming) =>
            new(obj.ObjectType.ToString(),
                naming == QNaming.Qualified && !obj.Namespace.IsGlobal
                    ? obj.Namespace + "." + (QualifiedName.NeedsQuotes(obj.Identifier.Name) ? "\"" + obj.Identifier.Name + "\"" : obj.Identifier.Name)
                    : obj.Identifier.Name);

        /// <summary>The kind a node path's step is written with: the step's case without "Step";
        /// the property steps are all "Property".</summary>
        static string StepKind(string caseName)
        {
            var name = caseName.TrimStart('_');
            if (name.EndsWith("Step")) name = name.Substring(0, name.Length - 4);
            return name.EndsWith("Property") || name == "RootProperties" || name == "PropertyValue" ? "Property" : name;
        }

        /// <summary>The kinds of steps a path can have: those nodePathToPrismPath writes, and Runtime.</summary>
        static readonly HashSet<string> StepKinds = new(typeof(NodePath).GetNestedTypes().Where(t => t.IsSubclassOf(typeof(NodePath)))
            .Select(t => StepKind(t.Name)).Append(RuntimeStepKind), StringComparer.OrdinalIgnoreCase);

        /// <summary>The path with a runtime event (a database or page trigger event) added.</summary>
        public static PPath appendRuntimeStep(string runtimeEvent, PPath path) => path.Append(RuntimeStepKind, runtimeEvent);

        /// <summary>The object a path starts at, when its first step names an object type.</summary>
        public static FSharpOption<ObjectReference> tryObjectReference(PPath path)
        {
            if (path == null || path.IsEmpty) return null;
            var first = path.Steps.Head;
            if (!TryObjectType(first.Kind, out var type)) return null;
            return FSharpOption<ObjectReference>.Some(
                int.TryParse(first.Name, out var id) ? ObjectReference.Of(type, id) : ObjectReference.Of(type, first.Name));
        }

        /// <summary>The path of an object, named by its name.</summary>
        public static FSharpOption<PPath> tryObjectPrismPath(ObjectReference oref, string name) =>
            oref == null || string.IsNullOrEmpty(name) ? null
                : FSharpOption<PPath>.Some(new PPath(FSharpList<Syntax.PrismPath.PrismPathStep>.Empty).Append(oref.Type.ToString(), name));

        /// <summary>The path of a link: its object (named by nameOf) and the declaration the link
        /// names. A link to no object, or one whose declaration has no path step, has no path.</summary>
        public static FSharpOption<PPath> tryLinkPrismPath(Link link, FSharpFunc<ObjectReference, string> nameOf, FSharpOption<QNaming> naming)
        {
            if (link?.ObjectReference is not { } qoref || nameOf == null) return null;
            var name = nameOf.Invoke(qoref.Object);
            if (tryObjectPrismPath(qoref.Object, name) is not { } objectPath) return null;
            if (link.IsExternalObjectLink) return objectPath;
            var local = link.Localize;
            var kind = local switch
            {
                Link.FieldLink => "Field",
                Link.KeyLink => "Key",
                Link.FieldGroupLink => "FieldGroup",
                Link.EnumValueLink => "EnumValue",
                Link.ProcedureLink => "Procedure",
                Link.TriggerLink => "Trigger",
                Link.VariableLink => "Variable",
                Link.PropertyLink => "Property",
                _ => null,
            };
            if (kind == null || local.TryKeyIdentifier is not { } id) return null;
            return FSharpOption<PPath>.Some(objectPath.Value.Append(kind, id.Value.Name));
        }

        /// <summary>
        /// The declaration a path names, in the object it starts at (an external reference to the
        /// declaration). A path of an object alone resolves to no declaration (Ok with none): the
        /// caller looks the object up itself.
        /// </summary>
        public static FSharpResult<FSharpOption<DeclarationReference>, PrismPathResolutionError> resolve(PPath path, ObjectIndexStore store, WorkspaceSymbolIndex symbols)
        {
            var found = Find(path, symbols ?? store?.ctx);
            if (found.IsError) return FSharpResult<FSharpOption<DeclarationReference>, PrismPathResolutionError>.NewError(found.ErrorValue);
            var (objectSymbol, decl) = found.ResultValue;
            // An element that is no declaration (a property...) names its object.
            if (decl?.Reference == null) return FSharpResult<FSharpOption<DeclarationReference>, PrismPathResolutionError>.NewOk(null);
            var qoref = (symbols ?? store.ctx).Object(objectSymbol).QualifiedNameReference;
            return FSharpResult<FSharpOption<DeclarationReference>, PrismPathResolutionError>.NewOk(
                FSharpOption<DeclarationReference>.Some(DeclarationReference.NewExternalReference(qoref, decl.Reference)));
        }

        /// <summary>The node path of the element a path names (the object's when the path names only
        /// an object), as an async computation.</summary>
        public static FSharpAsync<FSharpResult<FSharpOption<NodePath>, PrismPathResolutionError>> resolveAsync(PPath path, WorkspaceSymbolIndex symbols) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc((Unit _) =>
            {
                var found = Find(path, symbols);
                FSharpResult<FSharpOption<NodePath>, PrismPathResolutionError> result;
                if (found.IsError)
                    result = FSharpResult<FSharpOption<NodePath>, PrismPathResolutionError>.NewError(found.ErrorValue);
                else
                {
                    var (objectSymbol, decl) = found.ResultValue;
                    var nodePath = decl?.Path ?? (objectSymbol >= 0 ? Declarations.ObjectPath(symbols.Object(objectSymbol).ModuleId, objectSymbol, symbols.Object(objectSymbol).Object) : null);
                    result = FSharpResult<FSharpOption<NodePath>, PrismPathResolutionError>.NewOk(nodePath == null ? null : FSharpOption<NodePath>.Some(nodePath));
                }
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Return(result);
            }));

        static bool TryObjectType(string kind, out ObjectType type) =>
            Enum.TryParse(kind, true, out type) && !int.TryParse(kind, out _) && Enum.IsDefined(type);

        /// <summary>The object a path starts at and the declaration (null for none) its further
        /// steps name.</summary>
        static FSharpResult<(int, Declaration), PrismPathResolutionError> Find(PPath path, WorkspaceSymbolIndex symbols)
        {
            static FSharpResult<(int, Declaration), PrismPathResolutionError> Error(PrismPathResolutionError e) =>
                FSharpResult<(int, Declaration), PrismPathResolutionError>.NewError(e);

            if (path == null || path.IsEmpty)
                return Error(PrismPathResolutionError.NewSyntaxError(new FormatException("The path is empty.")));
            var steps = path.Steps.ToList();
            if (!TryObjectType(steps[0].Kind, out _))
                return Error(PrismPathResolutionError.NewSyntaxError(new FormatException($"'{steps[0].Kind}' is not an object type.")));
            // A runtime event's step names nothing in the source: the path names the element the event is of.
            while (steps.Count > 1 && string.Equals(steps[^1].Kind, RuntimeStepKind, StringComparison.OrdinalIgnoreCase))
                steps.RemoveAt(steps.Count - 1);
            var unknown = steps.Skip(1).Select(s => s.Kind).Where(k => !StepKinds.Contains(k)).Distinct().ToList();
            if (unknown.Count > 0)
                return Error(PrismPathResolutionError.NewValidationError(ListModule.OfSeq(unknown.Select(k => $"Steps of kind '{k}' cannot be resolved.").ToList())));
            if (steps.Count == 1)
            {
                var objectOnly = symbols == null ? new List<int>() : symbols.Lookup(tryObjectReference(path).Value).ToList();
                return FSharpResult<(int, Declaration), PrismPathResolutionError>.NewOk((objectOnly.Count == 1 ? objectOnly[0] : -1, null));
            }
            if (symbols == null) return Error(PrismPathResolutionError.NotFound);

            var objects = symbols.Lookup(tryObjectReference(path).Value).ToList();
            if (objects.Count == 0) return Error(PrismPathResolutionError.NotFound);
            if (objects.Count > 1) return Error(PrismPathResolutionError.Ambiguous);
            var node = symbols.Object(objects[0]);
            if (steps.Skip(1).Any(s => !Declarations.Kinds.Contains(s.Kind, StringComparer.OrdinalIgnoreCase)))
                return FindOnObjectPage(node, steps, symbols);

            var candidates = Declarations.Of(node.ModuleId, node.Symbol, node.Object).ToList();
            Declaration match = null;
            foreach (var step in steps.Skip(1))
            {
                var matches = candidates.Where(d => string.Equals(d.Kind, step.Kind, StringComparison.OrdinalIgnoreCase) &&
                                                    string.Equals(d.Identifier.Name, step.Name, StringComparison.OrdinalIgnoreCase)).ToList();
                if (matches.Count == 0) return Error(PrismPathResolutionError.NotFound);
                if (matches.Count > 1) return Error(PrismPathResolutionError.Ambiguous);
                match = matches[0];
                candidates = match.Children.ToList();
            }
            return FSharpResult<(int, Declaration), PrismPathResolutionError>.NewOk((node.Symbol, match));
        }

        /// <summary>The element of an object whose path has the steps: among the node paths the
        /// object page reads its declarations and properties at (a fold of the object), the one
        /// that ends at a named element and whose path is the same.</summary>
        static FSharpResult<(int, Declaration), PrismPathResolutionError> FindOnObjectPage(ObjectSymbolIndexNode node, List<Syntax.PrismPath.PrismPathStep> steps, WorkspaceSymbolIndex symbols)
        {
            var paths = new List<NodePath>();
            var builder = NodePathContextBuilderModule.NodePathContextBuilder(new NodePathContextBuilderModule.NodePathContextBuilderOptions(
                true, true, true, true, symbols, FSharpOption<FSharpFunc<NodePath, Unit>>.Some(FuncConvert.FromAction<NodePath>(paths.Add))));
            Vallavan.Folder.Folder.FRecurse(node.Object, NodePath.NewTop(new ObjectMetadataStep(node.ModuleId, node.Symbol)), builder,
                Vallavan.Folder.RecursionControlModule.NoAl, Vallavan.Folder.SystemFields.None, (Unit)null, Vallavan.Folder.SuperCombiner.Defaults<NodePath, Unit>(null, (a, b) => null));
            var wanted = new PPath(ListModule.OfSeq(steps.Skip(1)));
            var matches = paths.Where(p => p.TryDeclarationIdentifier != null && wanted.Equals(new PPath(nodePathToPrismPath(p, QNaming.Unqualified, symbols).Steps.Tail)))
                .Distinct().ToList();
            if (matches.Count != 1)
                return FSharpResult<(int, Declaration), PrismPathResolutionError>.NewError(matches.Count == 0 ? PrismPathResolutionError.NotFound : PrismPathResolutionError.Ambiguous);
            var match = matches[0];
            return FSharpResult<(int, Declaration), PrismPathResolutionError>.NewOk((node.Symbol,
                new Declaration(steps[^1].Kind, match.TryDeclarationIdentifier.Value, match, match.TryLocalDeclarationReference() ?? ElementReference(match))));
        }

        /// <summary>The reference the object page gives an element that is no declaration of its
        /// object's code (a control or its area, an action or its area, a view...); null for others.</summary>
        static DeclarationReference ElementReference(NodePath path) => path switch
        {
            NodePath.PageControlAreaStep s => DeclarationReference.NewPageControlDeclarationReference(s.Item.Node),
            NodePath.PageControlStep s => DeclarationReference.NewPageControlDeclarationReference(s.Item.Node.Control),
            NodePath.PageActionAreaStep s => DeclarationReference.NewPageActionDeclarationReference(s.Item.Node),
            NodePath.PageActionStep s => DeclarationReference.NewPageActionDeclarationReference(s.Item.Node.Action),
            NodePath.PageViewStep s => DeclarationReference.NewPageViewDeclarationReference(s.Item.Node),
            NodePath.AnalysisViewStep s => DeclarationReference.NewAnalysisViewDeclarationReference(s.Item.Node),
            NodePath.ReportColumnStep s => DeclarationReference.NewReportColumnDeclarationReference(s.Item.Node),
            NodePath.QueryFilterStep s => DeclarationReference.NewQueryFilterDeclarationReference(s.Item.Node),
            NodePath.XmlPortTextElementStep s => DeclarationReference.NewXmlPortTextElementDeclarationReference(s.Item.Node),
            NodePath.XmlPortTextAttributeStep s => DeclarationReference.NewXmlPortTextAttributeDeclarationReference(s.Item.Node),
            _ => null,
        };
    }

    /// <summary>Node paths from an object's symbol and a place in its text.</summary>
    public static class PrismPathHelpers
    {
        /// <summary>The node path of the declaration of an object whose name starts at localKey (the
        /// object's own path when localKey is where the object's name starts).</summary>
        public static FSharpValueOption<NodePath> tryNodePath(int objectSymbol, int localKey, ModuleItem<AlObject> item)
        {
            if (item?.Item == null) return FSharpValueOption<NodePath>.ValueNone;
            var obj = item.Item;
            if (obj.Identifier != null && obj.Identifier.Position.StartIndex == localKey)
                return FSharpValueOption<NodePath>.NewValueSome(Declarations.ObjectPath(item.ModuleId, objectSymbol, obj));
            var stack = new Stack<Declaration>(Declarations.Of(item.ModuleId, objectSymbol, obj).Reverse());
            while (stack.Count > 0)
            {
                var d = stack.Pop();
                if (d.Identifier.Position.StartIndex == localKey) return FSharpValueOption<NodePath>.NewValueSome(d.Path);
                foreach (var c in d.Children.Reverse()) stack.Push(c);
            }
            return FSharpValueOption<NodePath>.ValueNone;
        }
    }

    /// <summary>A declaration a path step can name: its kind, name, node path, its reference
    /// within its object, and the declarations below it.</summary>
    sealed class Declaration
    {
        public Declaration(string kind, Identifier identifier, NodePath path, DeclarationReference reference, Func<IEnumerable<Declaration>> children = null)
        {
            Kind = kind;
            Identifier = identifier;
            Path = path;
            Reference = reference;
            this.children = children;
        }
        readonly Func<IEnumerable<Declaration>> children;
        public string Kind { get; }
        public Identifier Identifier { get; }
        public NodePath Path { get; }
        public DeclarationReference Reference { get; }
        public IEnumerable<Declaration> Children => children?.Invoke() ?? Enumerable.Empty<Declaration>();
    }

    static class Declarations
    {
        public static readonly string[] Kinds = { "Field", "Key", "EnumValue", "Procedure", "Trigger", "Parameter", "Variable" };

        public static NodePath ObjectPath(Guid moduleId, int objectSymbol, AlObject obj) =>
            NodePath.NewObjectStep(new Step<AlObject>(NodePath.NewTop(new ObjectMetadataStep(moduleId, objectSymbol)), obj, ImmutableArray.Create(obj.Position)));

        /// <summary>The declarations of an object, in the order they are written within each kind.</summary>
        public static IEnumerable<Declaration> Of(Guid moduleId, int objectSymbol, AlObject obj)
        {
            var top = ObjectPath(moduleId, objectSymbol, obj);
            foreach (var f in obj.Fields.Flatten())
            {
                var fieldPath = NodePath.NewFieldStep(new Step<Tuple<int, bool, Identifier, TypeDefinition>>(top, f.Item1, f.Item3));
                var triggers = f.Item2.SimpleProperties().OfType<Property.TriggerProperty>().ToList();
                yield return new Declaration("Field", f.Item1.Item3, fieldPath,
                    DeclarationReference.NewFieldDeclarationReference(new TypedIdentifier(f.Item1.Item3, f.Item1.Item4)),
                    () => triggers.Select(t => Trigger(fieldPath, t)));
            }
            foreach (var k in obj.Keys.Flatten())
                yield return new Declaration("Key", k.Item2, NodePath.NewKeyStep(new Step<Key>(top, k, k.Item5)), DeclarationReference.NewKeyDeclarationReference(k.Item2));
            foreach (var v in obj.EnumValues.Flatten())
                yield return new Declaration("EnumValue", v.Item2, NodePath.NewEnumValueStep(new Step<EnumValue>(top, v, v.Item4)), DeclarationReference.NewEnumValueDeclarationReference(v.Item2));
            foreach (var v in obj.Variables.Flatten())
                yield return Variable(top, v, VariableScope.NewGlobal(null));
            foreach (var p in obj.Procedures.Flatten())
            {
                var procPath = NodePath.NewProcedureStep(new Step<ProcedureDeclaration>(top, p, p.Item3));
                yield return new Declaration("Procedure", p.Item1.Item3, procPath,
                    DeclarationReference.NewProcedureDeclarationReference(p.Item1),
                    () => Parameters(procPath, p.Item1.Item4).Concat(Locals(procPath, p.Item2)));
            }
            foreach (var t in obj.Triggers.SimpleProperties().OfType<Property.TriggerProperty>())
                yield return Trigger(top, t);
        }

        static Declaration Trigger(NodePath parent, Property.TriggerProperty t)
        {
            var path = NodePath.NewTriggerStep(new Step<TriggerHeader>(parent, new TriggerHeader(t.Item2, t.Item4), t.Item6));
            return new Declaration("Trigger", t.Item2, path, DeclarationReference.NewTriggerDeclarationReference(t.Item2),
                () => Parameters(path, t.Item3).Concat(Locals(path, t.Item5)));
        }

        static IEnumerable<Declaration> Parameters(NodePath parent, ParameterDeclaration parameters) =>
            parameters == null ? Enumerable.Empty<Declaration>() :
            parameters.Flatten().Select(p => new Declaration("Parameter", p.Item2,
                NodePath.NewParameterStep(new Step<ParameterDeclaration>(parent, p, p.Item4)),
                DeclarationReference.NewParameterDeclarationReference(new TypedIdentifier(p.Item2, p.Item3), p.Item1)));

        static IEnumerable<Declaration> Locals(NodePath parent, FSharpOption<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>> body) =>
            body?.Value.Item1 is { } vars ? vars.Value.Flatten().Select(v => Variable(parent, v, VariableScope.Local)) : Enumerable.Empty<Declaration>();

        static Declaration Variable(NodePath parent, VariableDeclaration v, VariableScope scope) =>
            new("Variable", v.Identifier, NodePath.NewVariableStep(new Step<VariableDeclaration>(parent, v, v.Positions)),
                DeclarationReference.NewVariableDeclarationReference(new TypedIdentifier(v.Identifier, v.TypeDefinition), scope));
    }
}

namespace Vallavan.Semantics
{
    public abstract partial class DeclarationReference
    {
        /// <summary>The link to the declaration: within its object for a local reference, in the
        /// named object for an external one (VoidLink for references that name no declaration).</summary>
        public Link Link => this switch
        {
            ExternalReference e => Semantics.Link.NewExternalReferenceLink(e.Item1, ImmutableArray.Create<DeclarationReference>(this), e.Item2.Link),
            ObjectReference o => Semantics.Link.NewExternalObjectLink(o.Item),
            FieldDeclarationReference f => Semantics.Link.NewFieldLink(f.Item.Identifier),
            SystemFieldDeclarationReference s => Semantics.Link.NewSystemFieldLink(s.Item),
            FieldModificationDeclarationReference m => Semantics.Link.NewFieldModificationLink(m.Item),
            FieldGroupModificationDeclarationReference g => Semantics.Link.NewFieldGroupModificationLink(g.Item),
            KeyDeclarationReference k => Semantics.Link.NewKeyLink(k.Item),
            EnumValueDeclarationReference v => Semantics.Link.NewEnumValueLink(v.Item),
            ProcedureDeclarationReference p => Semantics.Link.NewProcedureLink(p.Item.Item3, FSharpValueOption<Identifier>.ValueNone, CodeUsageFlags.None),
            TriggerDeclarationReference t => Semantics.Link.NewTriggerLink(t.Item, FSharpValueOption<Identifier>.ValueNone, CodeUsageFlags.None),
            ParameterDeclarationReference p => Semantics.Link.NewParameterLink(p.Item1.Identifier),
            VariableDeclarationReference v => Semantics.Link.NewVariableLink(v.Item1.Identifier),
            PageControlDeclarationReference c => Semantics.Link.NewPageControlLink(c.Item, FSharpValueOption<Identifier>.ValueNone),
            PageActionDeclarationReference a => Semantics.Link.NewPageActionLink(a.Item),
            PageViewDeclarationReference v => Semantics.Link.NewPageViewLink(v.Item),
            AnalysisViewDeclarationReference v => Semantics.Link.NewAnalysisViewLink(v.Item),
            ReportDataItemDeclarationReference d => Semantics.Link.NewReportDataItemLink(d.typedIdentifier.Identifier),
            ReportColumnDeclarationReference c => Semantics.Link.NewReportColumnLink(c.Item, FSharpValueOption<Identifier>.ValueNone),
            QueryDataItemDeclarationReference d => Semantics.Link.NewQueryDataItemLink(d.typedIdentifier.Identifier),
            QueryColumnDeclarationReference c => Semantics.Link.NewQueryColumnLink(c.identifier),
            QueryFilterDeclarationReference f => Semantics.Link.NewQueryFilterLink(f.Item),
            XmlPortTableElementDeclarationReference x => Semantics.Link.NewXmlPortTableElementLink(x.typedIdentifier.Identifier),
            XmlPortTextElementDeclarationReference x => Semantics.Link.NewXmlPortTextElementLink(x.Item),
            XmlPortTextAttributeDeclarationReference x => Semantics.Link.NewXmlPortTextAttributeLink(x.Item),
            DotNetTypeDeclarationReference d => Semantics.Link.NewDotNetTypeLink(d.Item1, FSharpValueOption<Identifier>.ValueNone),
            _ => Semantics.Link.VoidLink,
        };
    }
}

namespace Vallavan.Workspace
{
    /// <summary>An item and the module it comes from.</summary>
    [Serializable]
    public sealed record ModuleItem<T>(Guid ModuleId, T Item);
}
