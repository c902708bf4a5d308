using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel
{
    public static partial class CodeFormatter
    {
        /// <summary>
        /// Raises nothing of its own; each container in the sequence goes in turn to the shared
        /// ContainerChecker instance, in sequence order.
        /// </summary>
        internal static void checkContainers(IEnumerable<Container> containerSequence)
        {
            SeqModule.Iterate<Container>(ContainerChecker.Instance, containerSequence);
        }

        /// <summary>
        /// Lazy: nothing is read from the expression until the returned sequence is enumerated, and
        /// each enumeration starts again from the state given here.
        /// </summary>
        public static IEnumerable<CodeLine> expression2CodeLines(Options context, Expression exp, Position expPos)
        {
            return new ExpressionLineEnumerator(context, exp, expPos, 0, null);
        }

        /// <summary>
        /// Debug text for a container, e.g. start 4, stop 9 over "var x: Integer" gives "(4, 9)x:
        /// In". StopIndex is taken as exclusive, so the slice length is stop - start.
        /// </summary>
        internal static string DescribeContainer(Container container, string source, Unit unitVar0)
        {
            int start = container.Position.StartIndex;
            int stop = container.Position.StopIndex;
            string text;
            // Equal indices give an empty slice; a reversed pair is reported inline instead of
            // letting Substring throw on a negative length.
            if (start <= stop)
            {
                text = source.Substring(start, stop - start);
            }
            else
            {
                text = "[ERROR: expected start <= stop]";
            }
            return FormattableString.Invariant($"({start}, {stop}){text}");
        }

        internal static IEnumerable<System.Windows.Documents.Inline> ToInlines(CodeLine line, IEnumerable<Container> containers)
        {
            return new ContainerInlinesSequence(line, containers, null, null, 0, null);
        }

        /// <summary>
        /// Both checks must hold: the text compares without regard to case, and the token's span
        /// must be exactly as long as the target, so "BREAK" matches "break" only when the span
        /// covers five characters.
        /// </summary>
        internal static bool IsTokenMatch(string s, Position p_T_ID, string target)
        {
            return string.Equals(s, target, StringComparison.OrdinalIgnoreCase) && (p_T_ID.StopIndex - p_T_ID.StartIndex == target.Length);
        }

        /// <summary>
        /// Builds the container for a bare identifier. Break and continue become keywords, and a
        /// table trigger called on a table that extends a base object links to that trigger in the
        /// base object. Every other case falls back to a plain identifier container.
        /// </summary>
        internal static Container ResolveIdentifierContainer(WorkspaceSymbolIndex index, NodePath nodePath, Identifier usage)
        {
            string name = usage.Name;
            Position position = usage.Position;
            DeclarationReference reference = SemanticAnalysis.resolveIdentifier(nodePath, usage, index);
            // Tag 54 is compared as a raw number here. Only when it holds and the token text is
            // exactly break or continue is the identifier shown as a keyword.
            if (reference.Tag == 54 && (CodeFormatter.IsTokenMatch(name, position, "break") || CodeFormatter.IsTokenMatch(name, position, "continue")))
            {
                return Container.NewKeywordContainer(position);
            }
            if (reference.Tag == DeclarationReference.Tags.BuiltInFunctionDeclarationReference)
            {
                DeclarationReference.BuiltInFunctionDeclarationReference builtIn = (DeclarationReference.BuiltInFunctionDeclarationReference)reference;
                BuiltInFunctionDefinition definition = builtIn.Item1;
                // A null result means the built-in name is not a table trigger.
                if (TableTrigger.TryOfFunctionName(definition.Name) != null)
                {
                    FSharpOption<ScopeModule.Scope> scope = builtIn.Item2;
                    // A trigger function resolved as built-in is expected to carry the record
                    // scope it was called on; without one this throws rather than guess a table.
                    if (scope == null)
                    {
                        throw new Exception("Expected scope to be Some");
                    }
                    FSharpValueOption<int> tableSymbol = scope.Value.TryTableSymbol(index);
                    if (tableSymbol.Tag == FSharpValueOption<int>.Tags.ValueSome)
                    {
                        TableTrigger trigger = TableTrigger.TryOfFunctionName(definition.Name).Value;
                        FSharpValueOption<int> baseSymbol = index.TryBasisObjectSymbol(tableSymbol.Item);
                        // The trigger container is produced only when the table resolves to a base
                        // object; a table with no base object keeps a plain identifier container.
                        if (baseSymbol.Tag == FSharpValueOption<int>.Tags.ValueSome)
                        {
                            return Container.NewTableTriggerContainer(position, usage, reference, SemanticAnalysis.ResolveTableTrigger(nodePath, baseSymbol.Item, trigger, index));
                        }
                        return Container.NewIdentifierContainer(position, usage, reference);
                    }
                    return Container.NewIdentifierContainer(position, usage, reference);
                }
            }
            return Container.NewIdentifierContainer(position, usage, reference);
        }

        /// <summary>
        /// Same as ResolveIdentifierContainer but for a call with arguments, which adds CLEAR,
        /// SETCURRENTKEY and TRANSFERFIELDS handling. In every branch the container keeps the
        /// call's own position and reference.
        /// </summary>
        internal static Container ResolveFunctionCallContainer(WorkspaceSymbolIndex index, NodePath nodePath, Identifier usage, Expression args)
        {
            Position position = usage.Position;
            DeclarationReference reference = SemanticAnalysis.resolveIdentifier(nodePath, usage, index);
            if (reference.Tag == DeclarationReference.Tags.BuiltInFunctionDeclarationReference)
            {
                DeclarationReference.BuiltInFunctionDeclarationReference builtIn = (DeclarationReference.BuiltInFunctionDeclarationReference)reference;
                BuiltInFunctionDefinition definition = builtIn.Item1;
                FSharpOption<ScopeModule.Scope> scope = builtIn.Item2;
                // Reached when the built-in carries no scope; only CLEAR is resolved further here,
                // through its first argument.
                if (scope == null)
                {
                    if (!string.Equals(definition.Name, "CLEAR", StringComparison.OrdinalIgnoreCase))
                    {
                        return Container.NewIdentifierContainer(position, usage, reference);
                    }
                    FSharpOption<Expression> recordArgument = SeqModule.TryHead<Expression>(Vallavan.Syntax.Extensions.ArgumentExpressions(args));
                    // With no argument the format call fails with a syntax error, so
                    // recordArgument.Value below is read only when an argument exists.
                    if (recordArgument == null)
                    {
                        PrintfModule.PrintFormatToStringThenFail<Unit, Unit>(new PrintfFormat<Unit, Unit, string, Unit, DeclarationReference>("Syntax error: Expected an argument to CLEAR function: %A%P()", new object[] { reference }, new Type[] { typeof(DeclarationReference) }));
                    }
                    FSharpOption<ScopeModule.Scope> recordScope = SemanticAnalysis.TryExpressionScope(nodePath, recordArgument.Value, index);
                    if (recordScope == null)
                    {
                        return Container.NewIdentifierContainer(position, usage, reference);
                    }
                    FSharpValueOption<int> recordTable = recordScope.Value.TryTableSymbol(index);
                    FSharpValueOption<QualifiedObjectReference> recordObject;
                    if (recordTable.Tag == FSharpValueOption<int>.Tags.ValueSome)
                    {
                        recordObject = FSharpValueOption<QualifiedObjectReference>.NewValueSome(index.Object(recordTable.Item).QualifiedNameReference);
                    }
                    else
                    {
                        recordObject = FSharpValueOption<QualifiedObjectReference>.ValueNone;
                    }
                    // A CLEAR container is produced only when the argument's scope resolves to a
                    // table; the resolved reference itself is not kept.
                    if (recordObject.Tag == FSharpValueOption<QualifiedObjectReference>.Tags.ValueSome)
                    {
                        return Container.NewClearRecordContainer(position, usage, reference);
                    }
                    return Container.NewIdentifierContainer(position, usage, reference);
                }

                if (string.Equals(definition.Name, "SETCURRENTKEY", StringComparison.OrdinalIgnoreCase))
                {
                    FSharpValueOption<int> tableSymbol = scope.Value.TryTableSymbol(index);
                    if (tableSymbol.Tag == FSharpValueOption<int>.Tags.ValueSome)
                    {
                        // Only the first field identifier passed to SETCURRENTKEY is resolved;
                        // Truncate(1) drops the rest, and no fields gives an empty list.
                        FSharpList<Identifier> keyFields = SeqModule.ToList<Identifier>(SeqModule.Truncate<Identifier>(1, Vallavan.Syntax.Extensions.ArgumentIdentifiers(args)));
                        return Container.NewSetCurrentKeyContainer(position, usage, reference, SemanticAnalysis.ResolveKey(nodePath, tableSymbol.Item, keyFields, index));
                    }
                    return Container.NewIdentifierContainer(position, usage, reference);
                }

                if (string.Equals(definition.Name, "TRANSFERFIELDS", StringComparison.OrdinalIgnoreCase))
                {
                    FSharpOption<Expression> sourceArgument = SeqModule.TryHead<Expression>(Vallavan.Syntax.Extensions.ArgumentExpressions(args));
                    if (sourceArgument == null)
                    {
                        PrintfModule.PrintFormatToStringThenFail<Unit, Unit>(new PrintfFormat<Unit, Unit, string, Unit, DeclarationReference>("Syntax error: Expected an argument to TRANSFERFIELDS function: %A%P()", new object[] { reference }, new Type[] { typeof(DeclarationReference) }));
                    }
                    FSharpOption<ScopeModule.Scope> sourceScope = SemanticAnalysis.TryExpressionScope(nodePath, sourceArgument.Value, index);
                    // An argument with no scope still yields a TRANSFERFIELDS container, with no
                    // source object.
                    if (sourceScope == null)
                    {
                        return Container.NewTransferFieldsContainer(position, usage, reference, null);
                    }
                    FSharpValueOption<int> sourceTable = sourceScope.Value.TryTableSymbol(index);
                    FSharpOption<QualifiedObjectReference> sourceObject;
                    if (sourceTable.Tag == FSharpValueOption<int>.Tags.ValueSome)
                    {
                        sourceObject = FSharpOption<QualifiedObjectReference>.Some(index.Object(sourceTable.Item).QualifiedNameReference);
                    }
                    else
                    {
                        sourceObject = null;
                    }
                    return Container.NewTransferFieldsContainer(position, usage, reference, sourceObject);
                }

                if (TableTrigger.TryOfFunctionName(definition.Name) != null)
                {
                    FSharpValueOption<int> tableSymbol = scope.Value.TryTableSymbol(index);
                    if (tableSymbol.Tag == FSharpValueOption<int>.Tags.ValueSome)
                    {
                        TableTrigger trigger = TableTrigger.TryOfFunctionName(definition.Name).Value;
                        FSharpValueOption<int> baseSymbol = index.TryBasisObjectSymbol(tableSymbol.Item);
                        if (baseSymbol.Tag == FSharpValueOption<int>.Tags.ValueSome)
                        {
                            return Container.NewTableTriggerContainer(position, usage, reference, SemanticAnalysis.ResolveTableTrigger(nodePath, baseSymbol.Item, trigger, index));
                        }
                        return Container.NewIdentifierContainer(position, usage, reference);
                    }
                    return Container.NewIdentifierContainer(position, usage, reference);
                }
            }
            return Container.NewIdentifierContainer(position, usage, reference);
        }

        /// <summary>
        /// Turns an integer literal in a call into a container. Only the first argument (matched by
        /// start index) of a scoped built-in can become an object reference, when the scope's data
        /// type maps the value n to an object ID. n of zero or below stays numeric.
        /// </summary>
        internal static IEnumerable<Container> ResolveArgumentContainers(WorkspaceSymbolIndex index, NodePath ctx, int n, Position p_T_INT, CallExpression ce, Position posCurrent, FSharpOption<Position> firstArgPosOpt, Unit unitVar)
        {
            // firstArgPosOpt must be Some here; .Value on None throws.
            if (firstArgPosOpt.Value.StartIndex == posCurrent.StartIndex)
            {
                // ctx.Up is used because ctx points at the argument, while the function name is
                // resolved from the call node.
                DeclarationReference reference = SemanticAnalysis.resolveIdentifier(ctx.Up, ce.Function, index);
                if (reference.Tag == DeclarationReference.Tags.BuiltInFunctionDeclarationReference)
                {
                    DeclarationReference.BuiltInFunctionDeclarationReference builtIn = (DeclarationReference.BuiltInFunctionDeclarationReference)reference;
                    if (builtIn.Item2 != null)
                    {
                        FSharpValueOption<Tuple<DataType, FSharpValueOption<QualifiedName>>> scopeType = ScopeModule.TryDataType(builtIn.Item2.Value);
                        if (scopeType.Tag == FSharpValueOption<int>.Tags.ValueSome && n > 0)
                        {
                            DataType dataType = scopeType.Item.Item1;
                            FSharpValueOption<ObjectReference> objectIdReference = dataType.TryGetObjectIdReference(n);
                            if (objectIdReference.Tag == FSharpValueOption<ObjectReference>.Tags.ValueSome)
                            {
                                ObjectReference qObjectRef = objectIdReference.Item;
                                FSharpValueOption<int> objectSymbol = index.TryObjectSymbol(ctx.ObjectSymbol, qObjectRef);
                                FSharpValueOption<DeclarationReference> resolution;
                                if (objectSymbol.Tag == FSharpValueOption<int>.Tags.ValueSome)
                                {
                                    resolution = FSharpValueOption<DeclarationReference>.NewValueSome(DeclarationReference.NewObjectReference(new QualifiedObjectReference(index.ModuleId(objectSymbol.Item), qObjectRef)));
                                }
                                else
                                {
                                    resolution = FSharpValueOption<DeclarationReference>.ValueNone;
                                }
                                // The container is produced even when the object is not in the
                                // index; it then has no symbol and no resolution.
                                return SeqModule.Singleton<Container>(Container.NewObjectReferenceContainer(p_T_INT, qObjectRef, objectSymbol, resolution));
                            }
                            // A scope type that cannot map n to an object ID leaves a plain
                            // numeric literal.
                            return SeqModule.Singleton<Container>(Container.NewNumericLiteralContainer(p_T_INT));
                        }
                    }
                }
                return SeqModule.Singleton<Container>(Container.NewNumericLiteralContainer(p_T_INT));
            }
            return SeqModule.Singleton<Container>(Container.NewNumericLiteralContainer(p_T_INT));
        }

        /// <summary>
        /// The offset is shared mutable state; enumerating advances it, so the caller's reference
        /// sees the final position.
        /// </summary>
        internal static IEnumerable<Container> TokenizeLines(FSharpRef<int> offset, string text)
        {
            LineTokenInfo tokenInfo = default;
            StringRange range = default;
            return new LineTokenEnumerator(offset, text, 0, 0, tokenInfo, null, range, null, 0, null);
        }

        internal static IEnumerable<Container> EnumerateSourceContainers(string source, FSharpRef<int> offset, int nextPos)
        {
            return new SourceContainerEnumerator(source, offset, nextPos, null, 0, null);
        }

        internal static IEnumerable<Container> SplitContainerText(string source, FSharpRef<int> offset, Container container)
        {
            Position position = default;
            return new ContainerChildren(source, offset, container, position, null, 0, null);
        }

        /// <summary>
        /// Keeps the smallest indentation seen; the first candidate always sets it, e.g. 8 then 4
        /// then 6 leaves 4.
        /// </summary>
        internal static void UpdateMinimumIndentation(FSharpRef<FSharpValueOption<int>> minimumIndentation, int candidate)
        {
            FSharpValueOption<int> current = minimumIndentation.contents;
            if (current.Tag == FSharpValueOption<int>.Tags.ValueSome)
            {
                if (candidate < current.Item)
                {
                    minimumIndentation.contents = FSharpValueOption<int>.NewValueSome(candidate);
                }
            }
            else
            {
                minimumIndentation.contents = FSharpValueOption<int>.NewValueSome(candidate);
            }
        }

        /// <summary>
        /// Collapses buffered containers into one spanning from the first start to the last stop,
        /// e.g. spans 3–5 and 7–12 merge to 3–12 on the first container's line. The buffer and the
        /// driving container are both reset, so each merge starts fresh.
        /// </summary>
        internal static Container MergeBufferedContainers(List<Container> buffer, FSharpRef<FSharpOption<Container>> drivingContainer, Unit unitVar0)
        {
            if (buffer.Count == 0)
            {
                throw new Exception("Cannot join over zero elements");
            }
            Container first = buffer[0];
            Container last = buffer[buffer.Count - 1];
            int startIndex = first.Position.StartIndex;
            int stopIndex = last.Position.StopIndex;
            Position merged = new Position(first.Position.Line, 0, startIndex, stopIndex);
            buffer.Clear();
            Container container;
            if (drivingContainer.contents == null)
            {
                // With no driving container, the last container's kind decides what the merged
                // span becomes.
                container = last.Clone(merged);
            }
            else
            {
                container = drivingContainer.contents.Value.Clone(merged);
            }
            drivingContainer.contents = null;
            return container;
        }

#if OTHER_VERSION // another version of CreateCodeLines; the built copy is in CodeFormatter.LineSplitting.cs
        internal static IEnumerable<CodeLine> CreateCodeLines(PipeLine pipeLine, bool showComments, QualifiedObjectReference owner, IEnumerable<Container> cs, int lineStartIndex)
        {
            // Both predicates enumerate cs, so cs must be safe to enumerate more than once.
            bool hasTaggedContainer = SeqModule.Exists<Container>(ContainerTagPredicate.Instance, cs);
            bool hasContinuation = SeqModule.Exists<Container>(ContinuationPredicates.Instance, cs);
            // Lines are treated as tagged-only when some container is tagged and none is a
            // continuation.
            bool taggedOnly = hasTaggedContainer ? (!hasContinuation) : false;
            return new CodeLineEnumerator(pipeLine, showComments, owner, cs, lineStartIndex, taggedOnly, 0, null);
        }
#endif

        [Serializable]
        [NoEquality]
        [NoComparison]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class Options
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal IMemorySafeWorkspaceService workspaceService;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int selectedObjectSymbol;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal NodePath nodeContext;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool showCommentsByDefault;

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public IMemorySafeWorkspaceService Workspace
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.workspaceService;
                }
            }
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public int SelectedObject
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.selectedObjectSymbol;
                }
            }
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public NodePath NodePath
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.nodeContext;
                }
            }
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public bool DefaultShowComments
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.showCommentsByDefault;
                }
            }

            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(CodeFormatter.Options))]
            public Options(IMemorySafeWorkspaceService workspace, int selectedObject, NodePath nodePath, bool defaultShowComments)
            {
                this.workspaceService = workspace;
                this.selectedObjectSymbol = selectedObject;
                this.nodeContext = nodePath;
                this.showCommentsByDefault = defaultShowComments;
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<CodeFormatter.Options, string>>(new PrintfFormat<FSharpFunc<CodeFormatter.Options, string>, Unit, string, string, CodeFormatter.Options>("%+A")).Invoke(this);
            }

            public IPrismService Application
            {
                get
                {
                    return this.workspaceService.Application;
                }
            }

            public WorkspaceSymbolIndex Symbols
            {
                get
                {
                    return this.workspaceService.Symbols;
                }
            }

            /// <summary>
            /// Set only when the node's object differs from the selected one, i.e. the code shown
            /// comes from another object. Holds that object's symbol.
            /// </summary>
            public FSharpValueOption<int> ImportedFromExtensionalObject
            {
                get
                {
                    int a = this.nodeContext.ObjectSymbol;
                    if (a != this.selectedObjectSymbol)
                    {
                        return FSharpValueOption<int>.NewValueSome(a);
                    }
                    return FSharpValueOption<int>.ValueNone;
                }
            }

            public bool IsExtensionalImport
            {
                get
                {
                    FSharpValueOption<int> matchValue = this.ImportedFromExtensionalObject;
                    return matchValue.Tag == FSharpValueOption<int>.Tags.ValueSome;
                }
            }

            /// <summary>
            /// The object the shown code belongs to: the importing object when it comes from
            /// another object, else the selected one.
            /// </summary>
            public int DefinedInObject
            {
                get
                {
                    FSharpValueOption<int> matchValue = this.ImportedFromExtensionalObject;
                    if (matchValue.Tag == FSharpValueOption<int>.Tags.ValueSome)
                    {
                        return matchValue.Item;
                    }
                    return this.selectedObjectSymbol;
                }
            }

            /// <summary>
            /// For an external link opened in extended-object view (explicitly, or through Current
            /// while the workspace choice is ExtendedObject) inside code from another object, the
            /// link is rebuilt with the flag set and the selected object as its origin. All other
            /// links come back unchanged.
            /// </summary>
            public Link ShowInBaseObject(Link link)
            {
                if (link.Tag == Link.Tags.ExternalReferenceLink)
                {
                    LinkInfo view = ((Link.ExternalReferenceLink)link).Item;
                    bool isExtendedObject = view.View.Equals(LinkView.ExtendedObject, LanguagePrimitives.GenericEqualityComparer) ? true : (view.View.Equals(LinkView.Current, LanguagePrimitives.GenericEqualityComparer) ? this.workspaceService.ViewChoice == PrismViewChoice.ExtendedObject : false);
                    FSharpValueOption<int> matchValue = this.ImportedFromExtensionalObject;
                    if (matchValue.Tag == FSharpValueOption<int>.Tags.ValueSome && isExtendedObject)
                    {
                        ImmutableArray<DeclarationReference> resolution = view.Resolution;
                        WorkspaceSymbolIndex symbols = this.workspaceService.Symbols;
                        return Link.NewExternalReferenceLink(new LinkInfo(view.Object, view.Local, resolution, view.View, true, FSharpValueOption<QualifiedObjectReference>.NewValueSome(symbols.Object(this.selectedObjectSymbol).QualifiedNameReference), view.LineNo, view.IsSkipped, view.Source));
                    }
                    return link;
                }
                return link;
            }
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [NoEquality]
        [NoComparison]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract partial class Container
        {
            /// <summary>
            /// Case number of this container; the Is* properties compare the case against it.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;

            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(CodeFormatter.Container))]
            [DebuggerNonUserCode]
            internal Container(int _tag)
            {
                this._tag = _tag;
            }

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static Container NewKeywordContainer(Position item)
            {
                return new Container.KeywordContainer(item);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsKeywordContainer
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == Container.Tags.KeywordContainer;
                }
            }
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static Container NewIdentifierContainer(Position item1, Identifier item2, DeclarationReference item3)
            {
                return new Container.IdentifierContainer(item1, item2, item3);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsIdentifierContainer
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == Container.Tags.IdentifierContainer;
                }
            }
        }
    }
}
