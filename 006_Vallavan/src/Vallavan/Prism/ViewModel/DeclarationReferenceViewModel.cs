using Microsoft.FSharp.Core;
using Vallavan.Index;
using Vallavan.Semantics;
using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Services;
using Vallavan.Services.WorkspaceQuery;
using Vallavan.Syntax;
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.ViewModels.Async;
using Vallavan.Prism.Mvvm.ViewModels.Tree;

namespace Vallavan.Prism.ViewModel;
#nullable disable

public static partial class DeclarationReferenceViewModelModule
{
    [Serializable]
    public sealed partial class DeclarationReferenceViewModel : TreeNodeViewModel
    {
        internal FSharpOption<DeclarationReference> secondaryDeclRef;

        internal DeclarationReference declRef;

        internal IAppWorkspace context;

        /// <summary>The object as the workspace knows it (its module and name), or as written when it does not.</summary>
        static Vallavan.Workspace.QualifiedObjectReference Qualify(IAppWorkspace context, ObjectReference oref) =>
            context.SymbolIndex.TryPickup(oref) is { } found ? found.Value : new Vallavan.Workspace.QualifiedObjectReference(Guid.Empty, oref);

        public DeclarationReferenceViewModel(IAppWorkspace context, DeclarationReference declRef)
        {
            this.context = context;
            this.declRef = declRef;
        }

        /// <summary>
        /// The tooltip is an async value, so the declaration text is completed later and the run
        /// shows it once ready.
        /// </summary>
        public AsyncValueViewModel ToolTip(ObjectReference origin) {
            return Map_AsyncValueViewModel.VoidReturnToUnitValueViewModel<object>(DeclarationReferenceExtensions.CompleteToolTip(declRef, context, origin, secondaryDeclRef), null);
        }

        /// <summary>
        /// Sets the tooltip of a run to the declaration reference, seen from the current object reference of the workspace.
        /// Nothing happens when there is no current object reference.
        /// </summary>
        public static void AdornPropertyToolTip(IAppWorkspace context, Run run, DeclarationReference declRef) {
            var origin = context.CurrentObjectReference;
            // A null option means there is no current object reference, so the run keeps its
            // existing tooltip.
            if (origin == null) {
            } else {
                var value = origin.Value;
                ((FrameworkContentElement)run).ToolTip = new DeclarationReferenceViewModel(context, declRef).ToolTip(value);
            }
        }

        /// <summary>
        /// Sets the object reference style, then the tooltip for the object reference as a
        /// declaration.
        /// </summary>
        public static void AdornPropertyObject(IAppWorkspace context, Run run, ObjectReference oref) {
            ((FrameworkContentElement)run).Style = SkinResources.lookupAs<Style>(CodeStyles.Key(CodeKind.ObjectReference));
            AdornPropertyToolTip(context, run, Vallavan.Semantics.DeclarationReference.NewObjectReference(Qualify(context, oref)));
        }

        public static void AdornPropertyField(IAppWorkspace context, Run run, DeclarationReference fieldRef) {
            ((FrameworkContentElement)run).Style = SkinResources.lookupAs<Style>(CodeStyles.Key(CodeKind.Field));
            AdornPropertyToolTip(context, run, fieldRef);
        }

        /// <summary>
        /// The field is wrapped as an external reference into the given table, so the tooltip and
        /// style treat it like any other field declaration reference.
        /// </summary>
        public static void AdornPropertyField(IAppWorkspace context, Run run, ObjectReference tableRef, TypedIdentifier field) {
            AdornPropertyField(context, run, Vallavan.Semantics.DeclarationReference.NewExternalReference(Qualify(context, tableRef), Vallavan.Semantics.DeclarationReference.NewFieldDeclarationReference(field)));
        }

        /// <summary>
        /// Adorn a run with the tooltip of the declaration reference.
        /// 
        /// When the declaration reference is resolvable, the run also gets a hand cursor and a MouseLeftButtonUp handler
        /// that navigates to the declaration, seen from the given object reference.
        /// </summary>
        public void Adorn(Run run, FSharpOption<Link> sourceLinkOpt, ObjectReference origin) {
            var viewModel = this;
            ((FrameworkContentElement)run).ToolTip = viewModel.ToolTip(origin);
            // Unresolvable references get only the tooltip, with no cursor or click handler, since
            // there is nowhere to navigate.
            if (declRef.IsResolvable) {
                ((FrameworkContentElement)run).Cursor = Cursors.Hand;
                // Each call adds another handler, so adorning the same run twice navigates twice
                // per click.
                run.MouseLeftButtonUp += delegate(object _arg1, MouseButtonEventArgs _arg2)
                {
                    // Resolution happens on every click rather than when adorning, so it sees the
                    // declaration as it is at click time.
                    context.Navigator.GoTo(new LinkNavigationOptions(FindUsages.resolveReference(declRef, origin).Link, sourceLinkOpt, null));
                };
            }
        }
    }
}
