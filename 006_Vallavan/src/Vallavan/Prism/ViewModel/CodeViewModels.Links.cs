/*
 * Connects WPF click events to code navigation and gathers the inline text runs for one code line.
 * The attach methods subscribe lambdas that capture the context and declaration reference given at
 * attach time. Key navigation builds a link at the position's start, adds text taken from the
 * source, and hands both to the host navigator.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel
{
    public static partial class CodeViewModels
    {
        internal static void AttachFunctionLink(Run link, CodeProjectionContext context, Vallavan.Semantics.DeclarationReference functionDeclRef)
        {
            // Each call adds another handler, so attaching twice to the same Run fires navigation
            // twice per click.
            link.MouseLeftButtonUp += (sender, e) => OnFunctionLinkClicked(context, functionDeclRef, e);
        }

        internal static void AttachUnderFunctionLink(Run link, CodeProjectionContext context, Vallavan.Semantics.DeclarationReference functionDeclRef)
        {
            link.MouseLeftButtonUp += (sender, e) => OnUnderFunctionLinkClicked(context, functionDeclRef, e);
        }

        internal static void AttachKeyNavigation(MenuItem menuItem, CodeProjectionContext context, QualifiedObjectReference owner, string source, Position p, Vallavan.Semantics.DeclarationReference keyDeclRef)
        {
            menuItem.Click += (sender, e) => GoToKeyDeclaration(context, owner, source, p, keyDeclRef);
        }

        private static void GoToKeyDeclaration(CodeProjectionContext context, QualifiedObjectReference owner, string source, Position p, Vallavan.Semantics.DeclarationReference keyDeclRef)
        {
            // The text is computed from the source at the position's start index and becomes the
            // external link's final field.
            string text = StringTypeExtensions.__n15f0f7abb48948a0d72d734d(source, p.StartIndex).ToString();
            Vallavan.Semantics.Link codeLineLink = Vallavan.Semantics.Link.NewCodeLineLink(p.StartIndex);
            Vallavan.Semantics.LinkInfo info = Vallavan.Semantics.LinkInfo.Create(owner, codeLineLink, null, null);
            Vallavan.Semantics.Link externalLink = Vallavan.Semantics.Link.NewExternalReferenceLink(
                new Vallavan.Semantics.LinkInfo(info.Object, info.Local, info.Resolution, info.View, info.ShowInBaseObject, info.LineNo, info.IsSkipped, FSharpValueOption<string>.NewValueSome(text)));
            // The external link goes through context.ShowInBaseObject before it is wrapped as the
            // navigation target.
            FSharpOption<Vallavan.Semantics.Link> target = FSharpOption<Vallavan.Semantics.Link>.Some(context.ShowInBaseObject(externalLink));
            context.Host.Navigator.GoTo(new NavigationOptions(keyDeclRef.Globalize(owner).Link(context.Host.Symbols), target, null));
        }

        internal static IEnumerable<Inline> LineInlines(CodeLine line, IEnumerable<Container> containers)
        {
            foreach (Container container in containers)
            {
                // Lazy: nothing runs until enumerated, and inlines come out in container order.
                foreach (Inline inline in container.Inlines(line.context, line.owner, line.source))
                {
                    yield return inline;
                }
            }
        }
    }
}
