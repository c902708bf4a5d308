/*
 * Chooses and inspects the view-model containers that a code view renders for source tokens.
 * getIdentifierContainer, getConditionalIdentifierContainer and getConditionalIntegerContainer
 * resolve a token against the WorkspaceSymbolIndex through a NodePath, then pick a Container case
 * from what it resolves to: a keyword, a table trigger, SETCURRENTKEY, TRANSFERFIELDS, a CLEAR of
 * a record, an object reference, a numeric literal or a plain identifier. TryGetPosition and
 * TryGetDeclarationReference read those cases back, ToStringDebug prints one against its source
 * text, itWithGreenTree turns a line's containers into WPF inlines, and navigateToDeclaration
 * sends the workspace navigator to a reference's link.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Expression = Vallavan.Syntax.Expression;

namespace Vallavan.Prism.ViewModel
{
    [AutoOpen]
    public static partial class CodeViewModels
    {
        public const int INDENTATION_SPACES = 4;

        internal static void navigateToDeclaration(
            CodeViewModels.DeclarationReferenceViewModel viewModel,
            FSharpOption<Link> sourceLink,
            RoutedEventArgs eventArgs
        ) {
            // The target link is computed from the declaration reference through the workspace
            // symbols at click time; the source link is passed along so the navigator knows where
            // the jump started.
            viewModel.workspace.Navigator.GoTo(new NavigationOptions(viewModel.declRef.Link(viewModel.workspace.Symbols), sourceLink, null));
        }

        /// <summary>
        /// Cases built from an identifier keep their position in item1, single-token cases in item,
        /// and subsequent text-literal lines in item2; any case not listed yields null, which F#
        /// reads as None.
        /// </summary>
        public static FSharpOption<Position> TryGetPosition(CodeViewModels.Container container) {
            switch(container) {
                case CodeViewModels.Container.KeywordContainer keyword: { return FSharpOption<Position>.Some(keyword.item);}
                case CodeViewModels.Container.IdentifierContainer identifier: { return FSharpOption<Position>.Some(identifier.item1);}
                case CodeViewModels.Container.SetCurrentKeyContainer setCurrentKey: { return FSharpOption<Position>.Some(setCurrentKey.item1);}
                case CodeViewModels.Container.TransferFieldsContainer transferFields: { return FSharpOption<Position>.Some(transferFields.item1);}
                case CodeViewModels.Container.ClearRecordContainer clearRecord: { return FSharpOption<Position>.Some(clearRecord.item1);}
                case CodeViewModels.Container.TableTriggerContainer tableTrigger: { return FSharpOption<Position>.Some(tableTrigger.item1);}
                case CodeViewModels.Container.ObjectReferenceContainer objectReference: { return FSharpOption<Position>.Some(objectReference.item1);}
                case CodeViewModels.Container.AssignOperatorContainer assignOperator: { return FSharpOption<Position>.Some(assignOperator.item);}
                case CodeViewModels.Container.DotOperatorContainer dotOperator: { return FSharpOption<Position>.Some(dotOperator.item);}
                case CodeViewModels.Container.SymbolOperatorContainer symbolOperator: { return FSharpOption<Position>.Some(symbolOperator.item);}
                case CodeViewModels.Container.TextOperatorContainer textOperator: { return FSharpOption<Position>.Some(textOperator.item);}
                case CodeViewModels.Container.SemicolonContainer semicolon: { return FSharpOption<Position>.Some(semicolon.item);}
                case CodeViewModels.Container.ColonContainer colon: { return FSharpOption<Position>.Some(colon.item);}
                case CodeViewModels.Container.CommaContainer comma: { return FSharpOption<Position>.Some(comma.item);}
                case CodeViewModels.Container.BracketContainer bracket: { return FSharpOption<Position>.Some(bracket.item);}
                case CodeViewModels.Container.NumericLiteralContainer numericLiteral: { return FSharpOption<Position>.Some(numericLiteral.item);}
                case CodeViewModels.Container.DateTimeLiteralContainer dateTimeLiteral: { return FSharpOption<Position>.Some(dateTimeLiteral.item);}
                case CodeViewModels.Container.BooleanLiteralContainer booleanLiteral: { return FSharpOption<Position>.Some(booleanLiteral.item);}
                case CodeViewModels.Container.TextLiteralContainer textLiteral: { return FSharpOption<Position>.Some(textLiteral.item);}
                case CodeViewModels.Container.TextLiteralSubsequentLineContainer subsequentLine: { return FSharpOption<Position>.Some(subsequentLine.item2);}
                default: { return null; }
            }
        }

        /// <summary>
        /// Only the identifier-like cases carry a reference, in item3; other token kinds have
        /// nothing to navigate to and give None.
        /// </summary>
        public static FSharpOption<DeclarationReference> TryGetDeclarationReference(CodeViewModels.Container container) {
            switch(container) {
                case CodeViewModels.Container.IdentifierContainer identifier: { return FSharpOption<DeclarationReference>.Some(identifier.item3);}
                case CodeViewModels.Container.SetCurrentKeyContainer setCurrentKey: { return FSharpOption<DeclarationReference>.Some(setCurrentKey.item3);}
                case CodeViewModels.Container.TransferFieldsContainer transferFields: { return FSharpOption<DeclarationReference>.Some(transferFields.item3);}
                case CodeViewModels.Container.ClearRecordContainer clearRecord: { return FSharpOption<DeclarationReference>.Some(clearRecord.item3);}
                case CodeViewModels.Container.TableTriggerContainer tableTrigger: { return FSharpOption<DeclarationReference>.Some(tableTrigger.item3);}
                case CodeViewModels.Container.ObjectReferenceContainer objectReference:
                {
                    // An object reference stores its target as a value option that is ValueNone
                    // when the object symbol was not found, so it is converted here to a reference
                    // option.
                    FSharpValueOption<DeclarationReference> target = objectReference.item4;
                    if(target.IsSome) {
                        return FSharpOption<DeclarationReference>.Some(target.Item);
                    }
                    return null;
                }
                default: { return null; }
            }
        }

        /// <summary>
        /// StopIndex is treated as exclusive, since the substring length is stop minus start: start
        /// 4 and stop 9 take five characters and print as "(4, 9)" followed by them.
        /// </summary>
        internal static string ToStringDebug(CodeViewModels.Container @this, string source, Unit unit) {
            int start = @this.Position.StartIndex;
            int stop = @this.Position.StopIndex;
            string text;
            if(start <= stop) {
                text = source.Substring(start, stop - start);
            }
            else {
                // An inverted span yields a marker instead of letting Substring throw on a
                // negative length.
                text = "[ERROR: expected start <= stop]";
            }
            return $"({start}, {stop}){text}";
        }

        internal static IEnumerable<Inline> itWithGreenTree(CodeViewModels.CodeLine line, IEnumerable<CodeViewModels.Container> containers) {
            // The line and its containers go to GreenTreeInlines, with the remaining constructor
            // state starting out as null, null, 0 and null.
            return new CodeViewModels.GreenTreeInlines(line, containers, null, null, 0, null);
        }

        /// <summary>
        /// Matches only when the text equals the target ignoring case and the token's span is
        /// exactly as long as the target; "Break" spanning 10 to 15 matches "break" because 15
        /// minus 10 is 5.
        /// </summary>
        internal static bool getString(string s, Position p_T_ID, string target) {
            if(string.Equals(s, target, StringComparison.OrdinalIgnoreCase)) {
                return ((p_T_ID.StopIndex - p_T_ID.StartIndex) == target.Length);
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// Resolves a plain identifier usage. Words that resolve to nothing but read as break or
        /// continue become keyword tokens; a built-in function that names a table trigger and is
        /// called on a table with a basis object becomes a table-trigger token; anything else stays
        /// an identifier carrying its resolved reference.
        /// </summary>
        internal static CodeViewModels.Container getIdentifierContainer(WorkspaceSymbolIndex index, NodePath nodePath, Identifier usage) {
            string name = usage.Name;
            Position position = usage.Position;
            DeclarationReference declRef = nodePath.Resolve(usage, index);
            // break and continue are treated as keywords only when the name does not resolve, so a
            // declaration with that name still wins.
            if(declRef.IsUnresolvable) {
                bool isKeyword;
                if(getString(name, position, "break")) {
                    isKeyword = true;
                }
                else {
                    isKeyword = getString(name, position, "continue");
                }
                if(isKeyword) {
                    return CodeViewModels.Container.NewKeywordContainer(position);
                }
            }

            if(declRef is DeclarationReference.BuiltInFunctionDeclarationReference builtIn) {
                BuiltInFunctionDefinition function = builtIn.Item1;
                // TryOfFunctionName is checked here and called again below; the later .Value
                // relies on this check having returned Some.
                if(TableTrigger.TryOfFunctionName(function.Name) != null) {
                    FSharpOption<ScopeModule.Scope> scope = builtIn.Item2;
                    // Built-in trigger functions are expected to carry the scope they are called
                    // on; a missing scope throws rather than falling back to a plain identifier.
                    if(scope == null) {
                        throw new System.Exception("Expected scope to be Some");
                    }
                    FSharpValueOption<int> tableSymbol = scope.Value.TryTableSymbol(index);
                    if(tableSymbol.IsSome) {
                        TableTrigger trigger = TableTrigger.TryOfFunctionName(function.Name).Value;
                        // The trigger is resolved on the table's basis object, not on the table
                        // itself; without a basis object the code falls through to a plain
                        // identifier container.
                        FSharpValueOption<int> basisSymbol = index.TryBasisObjectSymbol(tableSymbol.Item);
                        if(basisSymbol.IsSome) {
                            return CodeViewModels.Container.NewTableTriggerContainer(position, usage, declRef, nodePath.ResolveTableTrigger(basisSymbol.Item, trigger, index));
                        }
                    }
                }
            }

            return CodeViewModels.Container.NewIdentifierContainer(position, usage, declRef);
        }

        /// <summary>
        /// Resolves the function name of a call that has arguments. The checks depend on the scope:
        /// CLEAR is recognised only when the function has no scope, while SETCURRENTKEY,
        /// TRANSFERFIELDS and table triggers are recognised only when it has one. Every unmatched
        /// name or failed lookup ends as a plain identifier container.
        /// </summary>
        internal static CodeViewModels.Container getConditionalIdentifierContainer(WorkspaceSymbolIndex index, NodePath nodePath, Identifier usage, Expression args) {
            Position position = usage.Position;
            DeclarationReference declRef = nodePath.Resolve(usage, index);
            if(declRef is DeclarationReference.BuiltInFunctionDeclarationReference builtIn) {
                string name = builtIn.Item1.Name;
                FSharpOption<ScopeModule.Scope> scope = builtIn.Item2;
                if(scope == null) {
                    // A scopeless CLEAR becomes a record clear only when its first argument
                    // resolves to a scope that is a table; any other argument leaves it an
                    // identifier.
                    if(string.Equals(name, "CLEAR", StringComparison.OrdinalIgnoreCase)) {
                        FSharpOption<Expression> firstArgument = SeqModule.TryHead<Expression>(Vallavan.Syntax.Extensions.ArgumentExpressions(args));
                        if(firstArgument == null) {
                            // PrintFormatToStringThenFail formats the message, with %A rendering
                            // the reference, and throws, so firstArgument.Value below is reached
                            // only when an argument exists.
                            PrintfModule.PrintFormatToStringThenFail<Unit, Unit>(
                                new PrintfFormat<Unit, Unit, string, Unit, DeclarationReference>(
                                    "Syntax error: Expected an argument to CLEAR function: %A%P()",
                                    new object[] { declRef },
                                    new Type[] { typeof(DeclarationReference) }
                                )
                            );
                        }

                        FSharpOption<ScopeModule.Scope> argumentScope = nodePath.ResolveScope(firstArgument.Value, index);
                        if(argumentScope == null) {
                            return CodeViewModels.Container.NewIdentifierContainer(position, usage, declRef);
                        }
                        FSharpValueOption<int> tableSymbol = argumentScope.Value.TryTableSymbol(index);
                        if(tableSymbol.IsSome) {
                            return CodeViewModels.Container.NewClearRecordContainer(position, usage, declRef);
                        }
                        return CodeViewModels.Container.NewIdentifierContainer(position, usage, declRef);
                    }
                }
                else if(string.Equals(name, "SETCURRENTKEY", StringComparison.OrdinalIgnoreCase)) {
                    // The key is resolved against the table the function is called on; if that
                    // scope is not a table, no key resolution happens.
                    FSharpValueOption<int> tableSymbol = scope.Value.TryTableSymbol(index);
                    if(tableSymbol.IsSome) {
                        // Only the first argument identifier is kept, so SETCURRENTKEY(No, Name)
                        // passes a one-element list holding No to ResolveKey.
                        FSharpList<Identifier> keyFields = SeqModule.ToList<Identifier>(SeqModule.Truncate<Identifier>(1, Vallavan.Syntax.Extensions.ArgumentIdentifiers(args)));
                        return CodeViewModels.Container.NewSetCurrentKeyContainer(position, usage, declRef, nodePath.ResolveKey(tableSymbol.Item, keyFields, index));
                    }
                    return CodeViewModels.Container.NewIdentifierContainer(position, usage, declRef);
                }
                else if(string.Equals(name, "TRANSFERFIELDS", StringComparison.OrdinalIgnoreCase)) {
                    // As with CLEAR, a missing first argument is treated as a syntax error and
                    // throws.
                    FSharpOption<Expression> firstArgument = SeqModule.TryHead<Expression>(Vallavan.Syntax.Extensions.ArgumentExpressions(args));
                    if(firstArgument == null) {
                        PrintfModule.PrintFormatToStringThenFail<Unit, Unit>(
                            new PrintfFormat<Unit, Unit, string, Unit, DeclarationReference>(
                                "Syntax error: Expected an argument to TRANSFERFIELDS function: %A%P()",
                                new object[] { declRef },
                                new Type[] { typeof(DeclarationReference) }
                            )
                        );
                    }

                    FSharpOption<ScopeModule.Scope> argumentScope = nodePath.ResolveScope(firstArgument.Value, index);
                    if(argumentScope == null) {
                        // When the argument's scope cannot be resolved, the token is still a
                        // TRANSFERFIELDS container, just with no source table.
                        return CodeViewModels.Container.NewTransferFieldsContainer(position, usage, declRef, null);
                    }
                    FSharpValueOption<int> tableSymbol = argumentScope.Value.TryTableSymbol(index);
                    FSharpOption<QualifiedObjectReference> sourceTable;
                    if(tableSymbol.IsSome) {
                        // The source table is recorded by the qualified name reference of the
                        // object behind the argument's table symbol; a non-table argument leaves
                        // it None.
                        sourceTable = FSharpOption<QualifiedObjectReference>.Some(index.Object(tableSymbol.Item).QualifiedNameReference);
                    }
                    else {
                        sourceTable = null;
                    }
                    return CodeViewModels.Container.NewTransferFieldsContainer(position, usage, declRef, sourceTable);
                }
                else if(TableTrigger.TryOfFunctionName(name) != null) {
                    FSharpValueOption<int> tableSymbol = scope.Value.TryTableSymbol(index);
                    if(tableSymbol.IsSome) {
                        TableTrigger trigger = TableTrigger.TryOfFunctionName(name).Value;
                        FSharpValueOption<int> basisSymbol = index.TryBasisObjectSymbol(tableSymbol.Item);
                        if(basisSymbol.IsSome) {
                            return CodeViewModels.Container.NewTableTriggerContainer(position, usage, declRef, nodePath.ResolveTableTrigger(basisSymbol.Item, trigger, index));
                        }
                        return CodeViewModels.Container.NewIdentifierContainer(position, usage, declRef);
                    }
                    return CodeViewModels.Container.NewIdentifierContainer(position, usage, declRef);
                }
            }

            return CodeViewModels.Container.NewIdentifierContainer(position, usage, declRef);
        }

        /// <summary>
        /// Decides how an integer literal inside a call is shown, always as a one-element sequence.
        /// Only when the literal is the call's first argument, the function is a scoped built-in
        /// with type information, and n is positive, can the number be read as an object ID of the
        /// scope's data type; then it becomes an object reference, otherwise a numeric literal.
        /// </summary>
        internal static IEnumerable<CodeViewModels.Container> getConditionalIntegerContainer(WorkspaceSymbolIndex index, NodePath ctx, int n, Position p_T_INT, CallExpression ce, Position posCurrent, FSharpOption<Position> firstArgPosOpt, Unit unit) {
            // firstArgPosOpt must be Some; reading .Value on None throws.
            Position firstArgPos = firstArgPosOpt.Value;
            // Comparing start indexes tells whether the current token is the first argument; a
            // literal in any later argument stays numeric.
            if(firstArgPos.StartIndex == posCurrent.StartIndex) {
                // ctx points at the literal's node, so the call's function is resolved one level
                // up, in the node that holds the call.
                DeclarationReference declRef = ctx.Up.Resolve(ce.Function, index);
                if(declRef is DeclarationReference.BuiltInFunctionDeclarationReference builtIn && builtIn.Item2 != null) {
                    FSharpValueOption<Tuple<DataType, FSharpValueOption<QualifiedName>>> typeInfo = ScopeModule.TryTypeInfo(builtIn.Item2.Value);
                    // n of 0 or less never maps to an object and is shown as a number.
                    if(typeInfo.IsSome && n > 0) {
                        DataType dataType = typeInfo.Item.Item1;
                        // The data type decides whether the number names an object; a type with no
                        // object ID reference for n leaves a numeric literal.
                        FSharpValueOption<ObjectReference> objectIdReference = dataType.TryGetObjectIdReference(n);
                        if(objectIdReference.IsSome) {
                            ObjectReference reference = objectIdReference.Item;
                            // The object is looked up relative to the current object symbol; the
                            // reference container is still produced when the lookup fails, with
                            // ValueNone as its target, so it shows as an object reference that
                            // cannot be navigated.
                            FSharpValueOption<int> objectSymbol = index.TryObjectSymbol(ctx.ObjectSymbol, reference);
                            FSharpValueOption<DeclarationReference> target;
                            if(objectSymbol.IsSome) {
                                // A found object is targeted through its module id combined with
                                // the literal's reference.
                                target = FSharpValueOption<DeclarationReference>.NewValueSome(DeclarationReference.NewObjectReference(new QualifiedObjectReference(index.ModuleId(objectSymbol.Item), reference)));
                            }
                            else {
                                target = FSharpValueOption<DeclarationReference>.ValueNone;
                            }
                            return SeqModule.Singleton<CodeViewModels.Container>(CodeViewModels.Container.NewObjectReferenceContainer(p_T_INT, reference, objectSymbol, target));
                        }

                        return SeqModule.Singleton<CodeViewModels.Container>(CodeViewModels.Container.NewNumericLiteralContainer(p_T_INT));
                    }
                }
            }

            return SeqModule.Singleton<CodeViewModels.Container>(CodeViewModels.Container.NewNumericLiteralContainer(p_T_INT));
        }
    }
}
