/*
 * Gives declaration references their look in the UI: a coloured run with an async tooltip and
 * optional click navigation, and a stacked tooltip panel describing the reference. DecorateRun
 * colours the run and, when allowed, subscribes its left-button release to navigateDeclarationRef,
 * handing that subscription to the workspace context. toolTipElement builds the panel from the
 * reference's type, name, definition, documentation link, secondary reference and module
 * descriptor, using empty text blocks as spacer lines.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Core;
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Vallavan.Semantics;
using Vallavan.Index;
using Vallavan.Syntax;
using Vallavan.Services;
using System.ComponentModel;
using Microsoft.FSharp.Control;
using System.Reactive.Linq;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels.Async;

namespace Vallavan.Prism.ViewModel
{
    [AutoOpen]
    public static partial class DeclarationReferenceExtensions
    {
        public static void DecorateRun(this DeclarationReference @this, IMemorySafeWorkspaceService context, Run run, [OptionalArgument] FSharpOption<Link> sourceLink, [OptionalArgument] FSharpOption<DeclarationReference> secondaryDeclRef, [OptionalArgument] FSharpOption<bool> navigate)
        {
            run.ToolTip = AsyncValueViewModel.Of(context.GetDeclarationPathUiAsync(@this, secondaryDeclRef, null));

            Colorize(@this, run);

            // Navigation is on unless navigate is explicitly Some(false); None and Some(true) both
            // allow it, while unresolvable references never get it.
            if (@this.IsResolvable && !Equals(navigate, FSharpOption<bool>.Some(false)))
            {
                run.Cursor = Cursors.Hand;

                // FromEvent attaches the handler when subscribed and detaches it when that
                // subscription is disposed; the subscription itself goes to
                // ManageCurrentObjectResource.
                context.ManageCurrentObjectResource(Observable.FromEvent<MouseButtonEventHandler, MouseButtonEventArgs>(
                    callback => (sender, e) => callback(e),
                    eventDelegate => run.MouseLeftButtonUp += eventDelegate,
                    eventDelegate => run.MouseLeftButtonUp -= eventDelegate).Subscribe(
                                       obj => navigateDeclarationRef(@this, sourceLink, context, obj)));
            }
        }

        public static UIElement to_UIElement(this DeclarationReference @this, IMemorySafeWorkspaceService context, [OptionalArgument] FSharpOption<DeclarationReference> secondaryDeclRef) =>
            toolTipElement(@this, context.Symbols, secondaryDeclRef);

        /// <summary>The tooltip of a reference, its names read from the workspace's symbols.</summary>
        internal static UIElement toolTipElement(DeclarationReference @this, WorkspaceSymbolIndex symbols, FSharpOption<DeclarationReference> secondaryDeclRef)
        {
            StackPanel sp = new StackPanel();

            // Object references show no name, which later also drops the arrow before the
            // definition.
            var declarationName = @this.IsObjectRef ? "" : @this.DisplayName(symbols);

            var type = @this.SyntaxType;

            var uri = @this.DocumentationLink;

            var moduleId = @this.TryGetModuleId;

            var resolvable = @this.TryGetTypeDefinition;

            var header = new TextBlock(new Run(""));

            var sep = new TextBlock(new Run(""));

            var tt = new TextBlock();
            var tn = new Run(type);
            SkinExtensions.ApplySkin(tn, Skin.Header.TextElement.Subtitle);
            tt.Inlines.Add(tn);

            var tb = new TextBlock();
            tb.Inlines.Add(new Run(declarationName));

            if (resolvable is not null)
            {
                var definition = resolvable.Value.ToString();
                var del = new Run(" → ");
                SkinExtensions.ApplySkin(del, Vallavan.Services.WorkspaceQuery.CodeKind.Operator);

                // The arrow is skipped only for an empty name; a null name still gets it.
                if (declarationName is null || declarationName.Length != 0)
                {
                    tb.Inlines.Add(del);
                }
                else
                {
                    // Don't need delim here since there's no declaration
                }
                tb.Inlines.Add(new Run(definition));
            }

            sp.Children.Add(tt);
            sp.Children.Add(sep);
            sp.Children.Add(tb);

            // The documentation link is shown as hyperlink text below an empty spacer line.
            if (uri is not null)
            {
                sp.Children.Add(header);

                var h = new Hyperlink(new Run(uri));
                var link = new TextBlock(h);

                sp.Children.Add(link);
                
            }

            if(secondaryDeclRef is not null && secondaryDeclRef.Value.IsResolvable)
            {
                // The hint for a resolvable secondary reference is picked by its Tag, with a
                // general context-menu hint for any other tag.
                string opt = secondaryDeclRef.Value.Tag switch
                {
                    10 =>
                        "A matching key was found. Use context menu on SETCURRENTKEY to navigate to the key.",
                    18 =>
                        "Trigger code is available. Use context menu to navigate to trigger.",
                    _ => "Use context menu for navigation options."
                };
                var optText = new TextBlock(new Run(""));
                var bogusLog = new TextBlock(new Run(opt));
                sp.Children.Add(optText);
                sp.Children.Add(bogusLog);
            }
            else if(secondaryDeclRef is not null)
            {
                var bogusSep = new TextBlock(new Run(""));
                // An unresolvable secondary reference shows its message when it is an
                // UnresolvableReference; any other case shows an empty line.
                string exc = secondaryDeclRef.Value is DeclarationReference.UnresolvableReference ns ? ns.Item : "";
                var bogusLog = new TextBlock(new Run(exc + ""));
                sp.Children.Add(bogusSep);
                sp.Children.Add(bogusLog);
            }

            if (moduleId.IsSome)
            {
                // The descriptor is looked up only when a module id exists, and its lines are
                // added only when the lookup returns Some.
                var moduleDesc = tryModuleDescriptor(moduleId.Value, symbols);
                if (moduleDesc is not null)
                {
                    var moduleDescText = moduleDesc.Value;
                    sp.Children.Add(new TextBlock(new Run("")));
                    sp.Children.Add(new TextBlock(new Run(moduleDescText)));
                }
            }

            return sp;
        }
    }
}
