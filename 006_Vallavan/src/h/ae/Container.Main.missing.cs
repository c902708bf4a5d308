/*
 * Continues an outline query for one module item: the item yields a page layout kind, the outline
 * trees and that kind yield a layout, and the layout is rendered to text and opened as a temporary
 * file. When either step yields nothing, a warning notice is raised and an empty async is returned
 * instead.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace h.ae
{
    internal static partial class Container
    {
        /// <summary>
        /// The continuation of BindOutlineQuery: the page layout of the object, computed from its
        /// outline, is rendered and opened as a temporary text file. An object with no page
        /// layout of its own (an extension or customization) gets a warning notice instead.
        /// </summary>
        [Serializable]
        internal sealed class OpenRenderedPageLayout : FSharpFunc<Vallavan.Services.WorkspaceQuery.OutlineQueryResult, FSharpAsync<Unit>>
        {
            public WorkspaceViewModel @this;
            public Vallavan.Workspace.ModuleItem<AlObject> mi;
            public string objectName;

            internal OpenRenderedPageLayout(WorkspaceViewModel @this, Vallavan.Workspace.ModuleItem<AlObject> mi, string objectName)
            {
                this.@this = @this;
                this.mi = mi;
                this.objectName = objectName;
            }

            public override FSharpAsync<Unit> Invoke(Vallavan.Services.WorkspaceQuery.OutlineQueryResult outline)
            {
                FSharpList<Vallavan.Services.WorkspaceQuery.OutlineTree> trees = outline.Trees;
                FSharpOption<Vallavan.Services.WorkspaceQuery.PageLayoutKind> kind = Vallavan.Services.WorkspaceQuery.PageLayoutQuery.kindOf(this.mi.Item);
                // Null stands for None here, so an item with no kind and a layout that cannot be
                // computed both end in the warning branch.
                FSharpOption<Vallavan.Services.WorkspaceQuery.PageLayout> layout = kind is null ? null : Vallavan.Services.WorkspaceQuery.PageLayoutQuery.computeFromOutline(trees, kind.Value);
                if (layout is null)
                {
                    NotificationViewModelMapExtensions.WarningTrace(this.@this.Context.Notifications, "Show Page Layout", FSharpOption<string>.Some("Page layout preview is only available for page objects (not extensions or customizations)."), null, null, null, null, null);
                    // Zero is a finished async of unit, so the caller's workflow goes on without
                    // opening a file.
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                // The name passed to render is the objectName given at construction, not one read
                // from the item.
                string rendered = Vallavan.Services.WorkspaceQuery.PageLayoutRenderer.render(this.objectName, layout.Value);
                return Vallavan.Basis.Shell.openTemporaryTextFileAsync(rendered);
            }
        }
    }
}
