using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Semantics.PrismPath;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Expression = Vallavan.Syntax.Expression;

namespace Vallavan.Prism
{
    /// <summary>
    /// The workspace service's paths and their UI: the node path of a declaration (by its object
    /// and the position its name starts at, or by its reference: the declaration it names), the declaration's Prism path as
    /// text (compacted: its last step only), and an expression as its object's source writes it.
    /// </summary>
    public static class WorkspacePathUi
    {
        /// <summary>The node path of the declaration of the object whose name starts at localKey.</summary>
        public static FSharpValueOption<NodePath> tryNodePathByKey(WorkspaceSymbolIndex symbols, int objectSymbol, int localKey)
        {
            if (objectSymbol < 0 || objectSymbol >= symbols.ObjectCount)
                return FSharpValueOption<NodePath>.ValueNone;
            var node = symbols.Object(objectSymbol);
            return PrismPathHelpers.tryNodePath(objectSymbol, localKey, new ModuleItem<AlObject>(node.ModuleId, node.Object));
        }

        public static FSharpAsync<FSharpValueOption<NodePath>> tryNodePathByKeyAsync(WorkspaceSymbolIndex symbols, int objectSymbol, int localKey) =>
            FSharpAsync.AwaitTask(System.Threading.Tasks.Task.Run(() => tryNodePathByKey(symbols, objectSymbol, localKey)));

        /// <summary>The node path of the declaration a reference names, found in its object by where
        /// its name starts (the object's own path for an object reference); a local reference is
        /// looked for in the object with the symbol inObject. None for a declaration not found in an
        /// object of the workspace.</summary>
        public static FSharpAsync<FSharpValueOption<NodePath>> tryNodePathAsync(WorkspaceSymbolIndex symbols, DeclarationReference declRef, int inObject = -1) =>
            FSharpAsync.AwaitTask(System.Threading.Tasks.Task.Run(() =>
            {
                var symbol = declRef.ObjectRef is { } qoref ? symbols.TryContextFreeObjectSymbol(qoref)
                    : inObject >= 0 ? FSharpValueOption<int>.NewValueSome(inObject) : FSharpValueOption<int>.ValueNone;
                if (!symbol.IsSome)
                    return FSharpValueOption<NodePath>.ValueNone;
                var key = declRef.IsObjectReference ? symbols.Object(symbol.Item).Object.Identifier?.Position.StartIndex ?? -1
                    : declRef.TryLocalKey is { IsSome: true } local ? local.Item : -1;
                return tryNodePathByKey(symbols, symbol.Item, key);
            }));

        /// <summary>The lines of an expression as its object's source writes them.</summary>
        public static IEnumerable<UIElement> getExpressionUi(IMemorySafeWorkspaceService workspace, int objectSymbol, NodePath nodePath, Expression expr, Position exprPos)
        {
            string source = workspace.Source ?? "";
            string text = exprPos != null && exprPos.StartIndex >= 0 && exprPos.StopIndex < source.Length && exprPos.StopIndex >= exprPos.StartIndex
                ? source.Substring(exprPos.StartIndex, exprPos.StopIndex - exprPos.StartIndex + 1)
                : expr.ToString();
            foreach (var line in text.Split('\n'))
                yield return new TextBlock { Text = line.TrimEnd('\r') };
        }

        /// <summary>The declaration's Prism path as text; compacted, its last step only.</summary>
        public static object getDeclarationPathUi(IMemorySafeWorkspaceService workspace, NodePath nodePath, FSharpOption<bool> compacted)
        {
            var naming = workspace.QualifiedNameFormat == QualifiedNameFormat.Unqualified ? QNaming.Unqualified : QNaming.Qualified;
            var path = PrismPathResolution.nodePathToPrismPath(nodePath, naming, workspace.Symbols);
            bool compact = compacted != null && compacted.Value;
            string text = compact && !path.Steps.IsEmpty ? ListModule.Last(path.Steps).ToString() : path.ToString();
            return new TextBlock { Text = Uri.UnescapeDataString(text), ToolTip = path.ToString() };
        }

        public static FSharpAsync<object> getDeclarationPathUiByKeyAsync(IMemorySafeWorkspaceService workspace, int objectSymbol, int localKey, FSharpOption<bool> compacted) =>
            FSharpAsync.AwaitTask(pathUi(workspace, tryNodePathByKey(workspace.Symbols, objectSymbol, localKey), compacted));

        /// <summary>The path of a declaration, and after it the path of the secondary one when given.</summary>
        public static FSharpAsync<object> getDeclarationPathUiAsync(WorkspaceDialogContext ctx, DeclarationReference declRef, FSharpOption<DeclarationReference> secondaryDeclRef, FSharpOption<bool> compacted) =>
            FSharpAsync.AwaitTask(declarationPathUi(ctx.Workspace, declRef, secondaryDeclRef, compacted, ctx.CurrentObject?.symbol?.Value ?? -1));

        static async System.Threading.Tasks.Task<object> declarationPathUi(IMemorySafeWorkspaceService workspace, DeclarationReference declRef, FSharpOption<DeclarationReference> secondaryDeclRef, FSharpOption<bool> compacted, int currentObject)
        {
            var first = await FSharpAsync.StartAsTask(tryNodePathAsync(workspace.Symbols, declRef, currentObject), null, null);
            var ui = await pathUi(workspace, first, compacted);
            if (secondaryDeclRef == null)
                return ui;
            var second = await FSharpAsync.StartAsTask(tryNodePathAsync(workspace.Symbols, secondaryDeclRef.Value, currentObject), null, null);
            var secondUi = await pathUi(workspace, second, compacted);
            return UIThread.Safe(FuncConvert.FromFunc<Unit, object>(_ =>
            {
                var panel = new StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal };
                panel.Children.Add((UIElement)ui);
                panel.Children.Add(new TextBlock { Text = " → " });
                panel.Children.Add((UIElement)secondUi);
                return panel;
            }), null);
        }

        static System.Threading.Tasks.Task<object> pathUi(IMemorySafeWorkspaceService workspace, FSharpValueOption<NodePath> nodePath, FSharpOption<bool> compacted) =>
            System.Threading.Tasks.Task.FromResult(UIThread.Safe(FuncConvert.FromFunc<Unit, object>(_ =>
                nodePath.IsSome ? getDeclarationPathUi(workspace, nodePath.Value, compacted) : new TextBlock { Text = "(not found)" }), null));
    }
}
