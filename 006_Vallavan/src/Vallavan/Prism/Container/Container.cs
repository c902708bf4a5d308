/*
 * Builds the header content shown for page-related nodes: system parts, page parts, page user
 * controls, page actions and action references, page views, and the changes that modify controls,
 * actions and views. Each *Content method returns an F# function from Unit to UIElement, and its
 * local Constructor fills a TextContentContainer with skinned, center-aligned Run inlines each
 * time that function is called. The usual shape is a name run with a declaration-reference context
 * menu, then a separator, then a second run for a type or a linked reference. The *SearchFilter
 * and *MatchingId helpers wrap IdNameFilter.Accept over a name so callers can filter nodes.
 */
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using static Vallavan.Prism.Skin;
using static Vallavan.Prism.Skin.Header;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Services;
using Vallavan.Syntax;
using Vallavan.Workspace;
using System.Windows;
using System.Windows.Documents;
using TextElement = Vallavan.Prism.Skin.Header.TextElement;

namespace Vallavan.Prism
{
    internal static partial class Container
    {
        /// <summary>
        /// Builds a header of the part's name, a separator and its system part type. The type run
        /// takes the ObjectType code skin and a fixed "System part" tooltip, and the context menu
        /// uses the view model's stored globalDeclRef.
        /// </summary>
        static FSharpFunc<Unit, UIElement> SystemPartContent(SystemPartControlViewModel @this)
        {
            // FromConverter only wraps Constructor, so no element exists until the returned
            // function is invoked. Each call then builds a fresh TextBlock, which matters because
            // a WPF element can have only one parent.
            return FSharpFunc<Unit, UIElement>.FromConverter(Constructor);
            UIElement Constructor(Unit unitVar0)
            {
                var outerInlines = new TextContentContainer();
                var nameInline = new Run(@this.Name);
                SkinExtensions.ApplySkin(nameInline, TextElement.Name);

                @this.AddDeclarationReferenceContextMenu(NodeLabel.SystemPartControl, @this.globalDeclRef, nameInline);
                // Centering the baseline of each run keeps runs with different skins and the
                // separator aligned on one line.
                nameInline.BaselineAlignment = BaselineAlignment.Center;
                outerInlines.textBlock.Inlines.Add(nameInline);
                var separatorInline = UIHelper.DeclarationHeaderSeparator();
                separatorInline.BaselineAlignment = BaselineAlignment.Center;
                outerInlines.textBlock.Inlines.Add(separatorInline);
                var typeInline = new Run(@this.systemPartType.Name);
                SkinExtensions.ApplySkin(typeInline, Vallavan.Services.WorkspaceQuery.CodeKind.ObjectType);
                typeInline.ToolTip = "System part";
                typeInline.BaselineAlignment = BaselineAlignment.Center;
                outerInlines.textBlock.Inlines.Add(typeInline);
                return outerInlines.textBlock;
            }
        }

        internal static FSharpFunc<Unit, UIElement> PagePartContent(PagePartViewModel @this)
        {
            return FSharpFunc<Unit, UIElement>.FromConverter(Constructor);
            UIElement Constructor(Unit unitVar0)
            {
                // In C#, an F# None option shows up as null, so a null fqn means the part
                // reference has no qualified object. In that case the page control node below is
                // built with no object.
                FSharpOption<QualifiedObjectReference> fqn = @this.partRef.qualifiedObjectRef.Value;
                // This local declaration reference is built from the identifier plus the optional
                // object, and it only feeds the link at the separator's right. The context menu
                // below still uses the view model's globalDeclRef field.
                var globalDeclRef = @this.context.Globalize(DeclarationReference.NewPageControlDeclarationReference(new PageControlNode((@this.identifier), fqn == null ? null : FSharpOption<Vallavan.Syntax.ObjectReference>.Some(fqn.Value.Object))));
                var outerInlines = new TextContentContainer();
                var nameInline = new Run(@this.Name);
                SkinExtensions.ApplySkin(nameInline, TextElement.Name);
                @this.AddDeclarationReferenceContextMenu(NodeLabel.PagePartControl, @this.globalDeclRef, nameInline);
                nameInline.BaselineAlignment = BaselineAlignment.Center;
                outerInlines.textBlock.Inlines.Add(nameInline);
                var separatorInline = UIHelper.DeclarationHeaderSeparator();
                separatorInline.BaselineAlignment = BaselineAlignment.Center;
                outerInlines.textBlock.Inlines.Add(separatorInline);
                // The link comes from the local reference, resolved against the symbols of the
                // dereferenced workspace and passed through ShowInBaseObject.
                var linkString = @this.context.ShowInBaseObject(DeclarationReferenceLinkExtensions.ToLink(globalDeclRef, MemoryManagement.Deref<WorkspaceViewModel>(@this.context.workspace).Context.Symbols));
                // The reference UI receives the link, the Reference display format and the
                // left-click-to-navigate option. The trailing null is F# None for the last
                // optional argument.
                var referenceInline = @this.partRef.ReferenceUI(FSharpOption<Link>.Some(linkString), FSharpOption<ObjectReferenceFormat>.Some(ObjectReferenceFormat.Reference), FSharpOption<bool>.Some(@this.context.options.leftClickToNavigate), null);

                // The reference goes in through the container's Append rather than straight into
                // textBlock.Inlines, unlike the runs above.
                outerInlines.Append(referenceInline);

                return outerInlines.textBlock;
            }
        }

        internal static FSharpFunc<Unit, UIElement> PageUserControlContent(PageUserControlViewModel @this)
        {
            return FSharpFunc<Unit, UIElement>.FromConverter(Constructor);
            UIElement Constructor(Unit unitVar0)
            {
                // controlRef itself may be null, so it is checked before its qualified reference
                // is read. fqn ends up null, or None, either when there is no controlRef or when
                // that reference has no qualified object.
                FSharpOption<QualifiedObjectReference> fqn =
                    LanguagePrimitives.GenericEquality(@this.controlRef, null) ? null : @this.controlRef.qualifiedObjectRef.Value;
                var globalDeclRef = @this.context.Globalize(DeclarationReference.NewPageControlDeclarationReference(
                    new PageControlNode((@this.identifier), fqn == null ? null : FSharpOption<Vallavan.Syntax.ObjectReference>.Some(fqn.Value.Object))));
                var outerInlines = new TextContentContainer();
                var nameInline = new Run(@this.Name);
                SkinExtensions.ApplySkin(nameInline, TextElement.Name);
                @this.AddDeclarationReferenceContextMenu(NodeLabel.PageUserControl, @this.globalDeclRef, nameInline);
                nameInline.BaselineAlignment = BaselineAlignment.Center;
                outerInlines.textBlock.Inlines.Add(nameInline);
                var separatorInline = UIHelper.DeclarationHeaderSeparator();
                separatorInline.BaselineAlignment = BaselineAlignment.Center;
                outerInlines.textBlock.Inlines.Add(separatorInline);
                // The control reference name is always shown, but its tooltip needs a controlRef
                // and its link decoration needs a resolved fqn. For example, with a null
                // controlRef the header ends in a plain, skinned name with no tooltip and no link.
                var controlRefInline = new Run(@this.controlRefName);
                SkinExtensions.ApplySkin(controlRefInline, TextElement.Name);
                controlRefInline.BaselineAlignment = BaselineAlignment.Center;
                outerInlines.textBlock.Inlines.Add(controlRefInline);
                if (!LanguagePrimitives.GenericEquality(@this.controlRef, null))
                    controlRefInline.ToolTip = @this.controlRef.toolTipUI;
                if (fqn != null)
                {
                    FSharpOption<QualifiedObjectReference> qr = fqn;
                    var r = qr.Value;

                    // The run is decorated as an object reference to the resolved qualified
                    // reference, with the view model's own link and the left-click-to-navigate
                    // option.
                    Vallavan.Prism.ViewModel.DeclarationReferenceExtensions.DecorateRun(DeclarationReference.NewObjectReference(r), MemoryManagement.Deref<WorkspaceViewModel>(@this.context.workspace).Context, controlRefInline, @this.GetLink(), null, FSharpOption<bool>.Some(@this.context.options.leftClickToNavigate));
                }

                return outerInlines.textBlock;
            }
        }

        /// <summary>
        /// The declaration reference and node label come in as parameters rather than from the view
        /// model, so one builder serves several action kinds. The header holds only the action's
        /// name.
        /// </summary>
        internal static FSharpFunc<Unit, UIElement> PageActionContent(BasePageActionViewModel @this, DeclarationReference globalDeclRef, NodeLabel nodeLabel)
        {
            return FSharpFunc<Unit, UIElement>.FromConverter(Constructor);
            UIElement Constructor(Unit unitVar0)
            {
                var outerInlines = new TextContentContainer();
                var nameInline = new Run(@this.identifier.Name);
                SkinExtensions.ApplySkin(nameInline, TextElement.Name);
                @this.AddDeclarationReferenceContextMenu(nodeLabel, globalDeclRef, nameInline);
                nameInline.BaselineAlignment = BaselineAlignment.Center;
                outerInlines.textBlock.Inlines.Add(nameInline);
                return outerInlines.textBlock;
            }
        }

        /// <summary>
        /// Adapts AddAppliedMove into an F# callback. Returning null is how C# returns F# unit.
        /// </summary>
        static FSharpFunc<AppliedMoveActionChangeViewModel, Unit> AddAppliedMoveAction(BasePageActionViewModel @this)
        {
            return FSharpFunc<AppliedMoveActionChangeViewModel, Unit>.FromConverter(move =>
            {
                @this.AddAppliedMove(move);
                return null;
            });
        }

        /// <summary>
        /// Builds a header of the reference's name, a separator and the name of the referenced
        /// action as a decorated link.
        /// </summary>
        internal static FSharpFunc<Unit, UIElement> PageActionRefContent(PageActionRefViewModel @this)
        {
            return FSharpFunc<Unit, UIElement>.FromConverter(Constructor);

            UIElement Constructor(Unit unitVar0)
            {
                var outerInlines = new TextContentContainer();
                var nameInline = new Run(@this.identifier.Name);
                SkinExtensions.ApplySkin(nameInline, TextElement.Name);
                @this.AddDeclarationReferenceContextMenu(NodeLabel.PageActionRef, @this.globalDeclRef, nameInline);
                nameInline.BaselineAlignment = BaselineAlignment.Center;
                outerInlines.textBlock.Inlines.Add(nameInline);
                var separatorInline = UIHelper.DeclarationHeaderSeparator();
                separatorInline.BaselineAlignment = BaselineAlignment.Center;
                outerInlines.textBlock.Inlines.Add(separatorInline);
                var moveActionInline = new Run(@this.referencedActionId.Name);
                // The link target is the result of combining the context's node path with the
                // referenced action id, using the workspace symbols. The workspace is dereferenced
                // once for the symbols and once for the context passed to DecorateRun.
                Vallavan.Prism.ViewModel.DeclarationReferenceExtensions.DecorateRun(
                        SemanticAnalysis.Combine(@this.context.nodePath, @this.referencedActionId, MemoryManagement.Deref<WorkspaceViewModel>(@this.context.workspace).Context.Symbols),
                        MemoryManagement.Deref<WorkspaceViewModel>(@this.context.workspace).Context, moveActionInline, @this.GetLink(), null, FSharpOption<bool>.Some(@this.context.options.leftClickToNavigate));
                moveActionInline.BaselineAlignment = BaselineAlignment.Center;
                outerInlines.textBlock.Inlines.Add(moveActionInline);
                return outerInlines.textBlock;
            }
        }

        /// <summary>
        /// Builds a header with only the custom action's name, labelled PageCustomAction for the
        /// context menu.
        /// </summary>
        internal static FSharpFunc<Unit, UIElement> PageCustomActionContent(PageCustomActionViewModel @this)
        {
            return FSharpFunc<Unit, UIElement>.FromConverter(Constructor);
            UIElement Constructor(Unit unitVar0)
            {
                var outerInlines = new TextContentContainer();
                var nameInline = new Run(@this.identifier.Name);
                SkinExtensions.ApplySkin(nameInline, TextElement.Name);
                @this.AddDeclarationReferenceContextMenu(NodeLabel.PageCustomAction, @this.globalDeclRef, nameInline);
                nameInline.BaselineAlignment = BaselineAlignment.Center;
                outerInlines.textBlock.Inlines.Add(nameInline);
                return outerInlines.textBlock;
            }
        }

        /// <summary>
        /// Matches a control by the name of its ControlId.
        /// </summary>
        static FSharpFunc<PageControlViewModel, bool> PageControlViewSearchFilter(IdNameFilter searchExpression)
        {
            return FSharpFunc<PageControlViewModel, bool>.FromConverter((c) => searchExpression.Accept(c.ControlId.Name));
        }

        /// <summary>
        /// Builds a header of a fixed "anchor: " title followed by the anchor id as a decorated
        /// link. This header gets no context menu.
        /// </summary>
        internal static FSharpFunc<Unit, UIElement> ModifyControlChangeContent(ModifyControlChangeViewModel @this)
        {
            return FSharpFunc<Unit, UIElement>.FromConverter(Constructor);
            UIElement Constructor(Unit unitVar0)
            {
                var outerInlines = new TextContentContainer();
                var anchorInline = new Run("anchor" + ": ");
                SkinExtensions.ApplySkin(anchorInline, TextElement.Title);
                anchorInline.ToolTip = "Modify this anchor.";
                anchorInline.BaselineAlignment = BaselineAlignment.Center;
                outerInlines.textBlock.Inlines.Add(anchorInline);
                var anchorLinkInline = new Run(@this.anchorId.Name);
                // The anchor link target is the context node path combined with anchorId, resolved
                // against the workspace symbols.
                Vallavan.Prism.ViewModel.DeclarationReferenceExtensions.DecorateRun(
                        SemanticAnalysis.Combine(@this.context.nodePath, @this.anchorId, MemoryManagement.Deref<WorkspaceViewModel>(@this.context.workspace).Context.Symbols),
                        MemoryManagement.Deref<WorkspaceViewModel>(@this.context.workspace).Context, anchorLinkInline, @this.GetLink(), null, FSharpOption<bool>.Some(@this.context.options.leftClickToNavigate));
                anchorLinkInline.BaselineAlignment = BaselineAlignment.Center;
                outerInlines.textBlock.Inlines.Add(anchorLinkInline);
                return outerInlines.textBlock;
            }
        }

        /// <summary>
        /// Tests an identifier's name against the filter. The logic matches ActionMatchingId.
        /// </summary>
        static FSharpFunc<Identifier, bool> ControlMatchingId(IdNameFilter searchExpression)
        {
            return FSharpFunc<Identifier, bool>.FromConverter((id) =>
            {
                return searchExpression.Accept(id.Name);
            });
        }

        /// <summary>
        /// Matches on the view model's Name, while PageActionContent displays identifier.Name.
        /// </summary>
        static FSharpFunc<BasePageActionViewModel, bool> PageActionViewSearchFilter(IdNameFilter searchExpression)
        {
            return FSharpFunc<BasePageActionViewModel, bool>.FromConverter((ac) => searchExpression.Accept(ac.Name));
        }

        /// <summary>
        /// Built the same way as ModifyControlChangeContent, with actionId as the linked anchor.
        /// </summary>
        internal static FSharpFunc<Unit, UIElement> ModifyActionChangeContent(ModifyActionChangeViewModel @this)
        {
            return FSharpFunc<Unit, UIElement>.FromConverter(Constructor);
            UIElement Constructor(Unit unitVar0)
            {
                var outerInlines = new TextContentContainer();
                var anchorInline = new Run("anchor" + ": ");
                SkinExtensions.ApplySkin(anchorInline, TextElement.Title);
                anchorInline.ToolTip = "Modify this anchor.";
                anchorInline.BaselineAlignment = BaselineAlignment.Center;
                outerInlines.textBlock.Inlines.Add(anchorInline);
                var anchorLinkInline = new Run(@this.actionId.Name);
                Vallavan.Prism.ViewModel.DeclarationReferenceExtensions.DecorateRun(
                        SemanticAnalysis.Combine(@this.context.nodePath, @this.actionId, MemoryManagement.Deref<WorkspaceViewModel>(@this.context.workspace).Context.Symbols),
                        MemoryManagement.Deref<WorkspaceViewModel>(@this.context.workspace).Context, anchorLinkInline, @this.GetLink(), null, FSharpOption<bool>.Some(@this.context.options.leftClickToNavigate));
                anchorLinkInline.BaselineAlignment = BaselineAlignment.Center;
                outerInlines.textBlock.Inlines.Add(anchorLinkInline);
                return outerInlines.textBlock;
            }
        }

        /// <summary>
        /// Tests an identifier's name against the filter. The logic matches ControlMatchingId.
        /// </summary>
        static FSharpFunc<Identifier, bool> ActionMatchingId(IdNameFilter searchExpression)
        {
            return FSharpFunc<Identifier, bool>.FromConverter((id) =>
            {
                return searchExpression.Accept(id.Name);
            });
        }

        /// <summary>
        /// Builds a header with only the view's name, labelled PageView for the context menu.
        /// </summary>
        internal static FSharpFunc<Unit, UIElement> PageViewContent(PageViewViewModel @this)
        {
            return FSharpFunc<Unit, UIElement>.FromConverter(Constructor);
            UIElement Constructor(Unit unitVar0)
            {
                var outerInlines = new TextContentContainer();
                var nameInline = new Run(@this.identifier.Name);
                SkinExtensions.ApplySkin(nameInline, TextElement.Name);
                @this.AddDeclarationReferenceContextMenu(NodeLabel.PageView, @this.globalDeclRef, nameInline);
                nameInline.BaselineAlignment = BaselineAlignment.Center;
                outerInlines.textBlock.Inlines.Add(nameInline);
                return outerInlines.textBlock;
            }
        }

        /// <summary>
        /// Matches a view by its view model's Name.
        /// </summary>
        static FSharpFunc<PageViewViewModel, bool> PageViewViewSearchFilter(IdNameFilter searchExpression)
        {
            return FSharpFunc<PageViewViewModel, bool>.FromConverter((view) => searchExpression.Accept(view.Name));
        }

        /// <summary>
        /// Builds a header with only the view id as a decorated link, with no title prefix and no
        /// context menu. The target is the context node path combined with viewId.
        /// </summary>
        internal static FSharpFunc<Unit, UIElement> ModifyViewChangeContent(ModifyViewChangeViewModel @this)
        {
            return FSharpFunc<Unit, UIElement>.FromConverter(Constructor);
            UIElement Constructor(Unit unitVar0)
            {
                var outerInlines = new TextContentContainer();
                var nameInline = new Run(@this.viewId.Name);
                Vallavan.Prism.ViewModel.DeclarationReferenceExtensions.DecorateRun(
                        SemanticAnalysis.Combine(@this.context.nodePath, @this.viewId, MemoryManagement.Deref<WorkspaceViewModel>(@this.context.workspace).Context.Symbols),
                        MemoryManagement.Deref<WorkspaceViewModel>(@this.context.workspace).Context, nameInline, @this.GetLink(), null, FSharpOption<bool>.Some(@this.context.options.leftClickToNavigate));
                nameInline.BaselineAlignment = BaselineAlignment.Center;
                outerInlines.textBlock.Inlines.Add(nameInline);
                return outerInlines.textBlock;
            }
        }
    }
}
