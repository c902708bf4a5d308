/*
 * Builds WPF elements that display workspace items. A type definition becomes one element produced
 * by a view model. An expression becomes one element per rendered code line. The two methods share
 * no state; each passes the workspace context and node path on to the view model or the rendering
 * options.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.FSharp.Core;
using static Vallavan.Prism.ViewModel.CodeColoringView;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;
using static Vallavan.Syntax;

namespace Vallavan.Prism
{
    public static class AppWorkspacePathUi
    {
        public static UIElement getTypeDefinitionUi(IAppWorkspace ctx, NodePath nodePath, TypeDefinition typeDef)
        {
            return UIThread.Safe(FSharpFunc<Unit, UIElement>.FromConverter(_ =>
            {
                // A definition with an object reference gets an external link to it; otherwise it
                // gets the void link.
                var link = typeDef.ObjectReference switch
                {
                    FSharpOption<Vallavan.Syntax.ObjectReference> objectReference => Link.NewExternalObjectLink(objectReference.Value),
                    _ => Link.VoidLink
                };

                // Label attributes come only from text definitions with a non-null first item,
                // code definitions or binary definitions; any other case yields null, which F#
                // reads as None.
                FSharpOption<LabelAttributes> labelAttributes = typeDef switch
                {
                    TypeDefinition.TypeText { Item1: not null } textDef => Microsoft.FSharp.Core.FSharpOption<LabelAttributes>.Some(new LabelAttributes(textDef.Item1.Value)),
                    TypeDefinition.TypeCode codeDef => Microsoft.FSharp.Core.FSharpOption<LabelAttributes>.Some(new LabelAttributes(codeDef.Item1)),
                    TypeDefinition.TypeBinary binaryDef => Microsoft.FSharp.Core.FSharpOption<LabelAttributes>.Some(new LabelAttributes(binaryDef.Item1)),
                    _ => null
                };

                FSharpOption<TypeDefinition> typeDefOption = FSharpOption<TypeDefinition>.Some(typeDef);

                var tdvm = new Vallavan.Prism.ViewModel.TypeDefinitionViewModel(ctx, typeDefOption, link, labelAttributes);

                var ui = tdvm.ui.Value;

                // The font is set as an inherited attached property, and only when the resource
                // resolves to a FontFamily; otherwise the inherited font stays.
                if (Application.Current.TryFindResource("ModernCodeFontFamily") is FontFamily fontFamily)
                {
                    TextBlock.SetFontFamily(ui, fontFamily);
                }

                if (ui is FrameworkElement fe)
                {
                    fe.VerticalAlignment = VerticalAlignment.Center;
                }

                return ui;
            }), null);
        }

        public static IEnumerable<UIElement> getExpressionUi(IAppWorkspace ctx, NodePath nodePath, Expression expr, Position exprPos)
        {
            var opts = new Options(ctx, nodePath, false);
            var codeLines = expression2CodeLines(opts, expr, exprPos);
            foreach (var codeLine in codeLines)
            { yield return codeLine.UI; }
        }
    }
}
