using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.FSharp.Core;
using Vallavan.Semantics;
using Vallavan.Services.WorkspaceQuery;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;

public static partial class CodeFormatter
{
    public abstract partial class Container
    {
        /// <summary>
        /// The piece as the code display draws it: its text from the source in the look of its
        /// kind. A name is colored by what it resolves to, with the declaration's tooltip and
        /// navigation to it; SETCURRENTKEY, TRANSFERFIELDS and a table trigger's method add a
        /// context menu that goes to the key, opens the fields mapping or goes to the trigger. A
        /// text literal's further line starts with its indent. A newline draws nothing.
        /// </summary>
        internal IEnumerable<Inline> Inlines(Options context, QualifiedObjectReference owner, string source)
        {
            if (Tag == Tags.NewlineContainer)
                yield break;
            if (this is TextLiteralSubsequentLineContainer subsequentLine && subsequentLine._indent > 0)
                yield return new Run(new string(' ', subsequentLine._indent));

            Run run = PositionedRun(source);
            switch (this)
            {
                case IdentifierContainer identifier:
                    Decorate(context, owner, run, identifier.item1, identifier.item3);
                    break;
                case ClearRecordContainer clear:
                    Decorate(context, owner, run, clear.item1, clear.item3);
                    break;
                case SetCurrentKeyContainer key:
                    Decorate(context, owner, run, key.item1, key.item3);
                    if (key.item4.IsResolvable)
                        AddMenuItem(run, "Go to key", new CodeLineNavigationHandler(context, owner, source, key.item1, key.item4));
                    break;
                case TableTriggerContainer trigger:
                    Decorate(context, owner, run, trigger.item1, trigger.item3);
                    if (trigger.item4.IsResolvable)
                        AddMenuItem(run, "Go to trigger", new TriggerArgsHandler(context, owner, source, trigger.item4, trigger.item1));
                    break;
                case TransferFieldsContainer transfer:
                    Decorate(context, owner, run, transfer.item1, transfer.item3);
                    // The fields go from the argument's table (right) to the table the method is
                    // called on (left); the mapping opens when both are known.
                    if (transfer.item4 != null
                        && transfer.item3 is DeclarationReference.BuiltInFunctionDeclarationReference builtIn
                        && builtIn.Item2 != null
                        && builtIn.Item2.Value.TryTableSymbol(context.workspaceService.Symbols) is { IsSome: true } target
                        && context.workspaceService.Symbols.TryContextFreeObjectSymbol(transfer.item4.Value) is { IsSome: true } from)
                        AddMenuItem(run, "Show TransferFields mapping", new TransferFieldsHandler(context, owner, from.Item, target.Item));
                    break;
                case ObjectReferenceContainer objectReference:
                    if (objectReference.item4.IsSome)
                        Decorate(context, owner, run, objectReference.item1, objectReference.item4.Item);
                    else
                        SkinExtensions.ApplySkin(run, CodeKind.ObjectReference);
                    break;
                default:
                    SkinExtensions.ApplySkin(run, KindOf(Tag));
                    break;
            }
            yield return run;
        }

        /// <summary>The look of a piece that names nothing.</summary>
        static CodeKind KindOf(int tag) => tag switch
        {
            Tags.KeywordContainer => CodeKind.Keyword,
            Tags.AssignOperatorContainer or Tags.SymbolOperatorContainer or Tags.TextOperatorContainer => CodeKind.Operator,
            Tags.DotOperatorContainer => CodeKind.Dot,
            Tags.SemicolonContainer or Tags.ColonContainer => CodeKind.Punctuation,
            Tags.CommaContainer => CodeKind.Comma,
            Tags.BracketContainer => CodeKind.Bracket,
            Tags.NumericLiteralContainer => CodeKind.Number,
            Tags.DateTimeLiteralContainer => CodeKind.DateTimeLiteral,
            Tags.BooleanLiteralContainer => CodeKind.Boolean,
            Tags.TextLiteralContainer or Tags.TextLiteralSubsequentLineContainer => CodeKind.StringLiteral,
            Tags.CommentContainer => CodeKind.Comment,
            _ => CodeKind.Default,
        };

        /// <summary>
        /// Colors a name by its declaration (ApplySemanticStyle) and gives it the declaration's
        /// tooltip and navigation, from the code line the name stands on.
        /// </summary>
        void Decorate(Options context, QualifiedObjectReference owner, Run run, Position position, DeclarationReference reference)
        {
            Link sourceLink = Link.NewExternalReferenceLink(LinkInfo.Create(owner, Link.NewCodeLineLink(position.StartIndex), null, null));
            reference.Globalize(owner).DecorateRun(context.workspaceService, run, FSharpOption<Link>.Some(sourceLink), null, null);
            ApplySemanticStyle(run, FSharpValueOption<bool>.ValueNone);
        }

        /// <summary>Adds an entry to the run's context menu that runs the handler when clicked.</summary>
        static void AddMenuItem(Run run, string header, FSharpFunc<RoutedEventArgs, Unit> handler)
        {
            var item = new MenuItem { Header = header };
            item.Click += (_, e) => handler.Invoke(e);
            run.ContextMenu ??= new ContextMenu();
            run.ContextMenu.Items.Add(item);
        }
    }
}
