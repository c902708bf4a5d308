/*
 * Builds the header content shown for several declaration and change views in a WPF UI. Each
 * nested class is an F# function object: when invoked with unit, it creates a
 * TextContentContainer, appends Runs to that container's TextBlock and returns the TextBlock.
 * Declaration headers skin the identifier with the header name style, and some of them attach a
 * declaration-reference context menu through the view model held in the this0 reference cell.
 * Change headers instead resolve an anchor or view identifier against the workspace symbols and
 * decorate the run as a reference. The workspace is reached inside Invoke through
 * MemoryManagement.Deref on the context's weakWorkspace, so symbols and settings are read at
 * invocation time.
 */
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Prism;
using static Vallavan.Prism.Skin;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;
using System;
using System.ComponentModel;
using System.Windows;

namespace Vallavan.Prism
{
    static partial class Container
    {
        [System.Serializable]
        internal sealed partial class AnalysisViewHeaderBuilder : FSharpFunc<Microsoft.FSharp.Core.Unit, System.Windows.UIElement>
        {
            /// <summary>
            /// View model whose identifier gives the header text and whose globalDeclRef is bound
            /// to the context menu. Invoke dereferences it without a null check, so it must be
            /// assigned before the function is invoked.
            /// </summary>
            public AnalysisViewViewModel @this;
            /// <summary>
            /// Reference cell whose contents provides AddDeclarationReferenceContextMenu. It is
            /// read inside Invoke, so it uses whatever the cell holds at that moment.
            /// </summary>
            public FSharpRef<AnalysisViewViewModel> this0;
            /// <summary>
            /// Produces one skinned, centred name run that carries a context menu for the view
            /// declaration, returned inside the container's TextBlock.
            /// </summary>
            public override UIElement Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                TextContentContainer fsharpObject = new TextContentContainer();
                System.Windows.Documents.Run run = new System.Windows.Documents.Run(@this.identifier.Name);
                Vallavan.Prism.SkinExtensions.ApplySkin(run, Vallavan.Prism.Skin.Header.TextElement.Name);
                // The menu is attached before the run is added to the inlines. It is tagged
                // NodeLabel.view and bound to the view model's globalDeclRef.
                this0.contents.AddDeclarationReferenceContextMenu(NodeLabel.view, @this.globalDeclRef, run);
                System.Windows.Documents.Run run0 = run;
                // Centre baseline alignment keeps the name level with any other inline content
                // placed in the same TextBlock.
                run0.BaselineAlignment = System.Windows.BaselineAlignment.Center;
                fsharpObject.textBlock.Inlines.Add(run0);
                // Only the TextBlock is returned. The TextContentContainer wrapper is used just to
                // build it.
                return fsharpObject.textBlock;
            }
        }
        [System.Serializable]
        internal sealed class AnalysisViewNameFilter : FSharpFunc<AnalysisViewViewModel, bool>
        {
            /// <summary>
            /// Search expression captured once through the constructor. Invoke defers all matching
            /// to its Accept method.
            /// </summary>
            public IdNameFilter searchExpression;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal AnalysisViewNameFilter(IdNameFilter searchExpression) : base() { this.searchExpression = searchExpression; }
            /// <summary>
            /// Returns true when the search expression accepts the view's Name, so the object can
            /// serve as a predicate over analysis view view models.
            /// </summary>
            public override bool Invoke(AnalysisViewViewModel view)
            {
                return searchExpression.Accept(view.Name);
            }

        }
        [System.Serializable]
        internal sealed class ModifyAnalysisViewChangeHeaderBuilder : FSharpFunc<Microsoft.FSharp.Core.Unit, System.Windows.UIElement>
        {
            /// <summary>
            /// Change view model supplying viewId and a context with contextNodePath, weakWorkspace
            /// and objectViewSettings.
            /// </summary>
            public ModifyAnalysisViewChangeViewModel @this;
            public FSharpRef<ModifyAnalysisViewChangeViewModel> this0;
            /// <summary>
            /// Shows the modified view's name as a reference. The reference is resolved from viewId
            /// each time the header is built, not taken from a stored declaration reference.
            /// </summary>
            public override UIElement Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                TextContentContainer fsharpObject = new TextContentContainer();
                System.Windows.Documents.Run fsharpObject0 = new System.Windows.Documents.Run(@this.viewId.Name);
                // resolveIdentifier looks up viewId relative to contextNodePath in the workspace
                // Symbols. DecorateRun then styles the run and wires it to the link from
                // this0.contents.GetLink(), with leftClickToNavigate passed as an option. The
                // workspace is dereferenced twice: once for Symbols and once for Context.
                Vallavan.Prism.ViewModel.DeclarationReferenceExtensions.DecorateRun(SemanticAnalysis.resolveIdentifier(@this.context.contextNodePath, @this.viewId, MemoryManagement.Deref<WorkspaceViewModel>(@this.context.weakWorkspace).Context.Symbols), MemoryManagement.Deref<WorkspaceViewModel>(@this.context.weakWorkspace).Context, fsharpObject0, this0.contents.GetLink(), null, Microsoft.FSharp.Core.FSharpOption<bool>.Some(@this.context.objectViewSettings.leftClickToNavigate));
                System.Windows.Documents.Run run = fsharpObject0;
                run.BaselineAlignment = System.Windows.BaselineAlignment.Center;
                fsharpObject.textBlock.Inlines.Add(run);
                return fsharpObject.textBlock;
            }
        }
        [System.Serializable]
        internal sealed class DotNetTypeHeaderBuilder : FSharpFunc<Microsoft.FSharp.Core.Unit, System.Windows.UIElement>
        {
            /// <summary>
            /// View model for a .NET type header. Its identifier, optional alias and globalDeclRef
            /// drive the runs built below.
            /// </summary>
            public DotNetTypeViewModel @this;
            /// <summary>
            /// Reference cell whose contents attaches the dotNetType context menu to each name run.
            /// </summary>
            public FSharpRef<DotNetTypeViewModel> this0;
            /// <summary>
            /// Builds the type name and, when an alias exists, a separator followed by the alias.
            /// Both name runs get the same dotNetType menu and globalDeclRef, so either one opens
            /// it. For example, identifier Foo with alias Bar yields three inlines: Foo, separator,
            /// Bar.
            /// </summary>
            public override UIElement Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                TextContentContainer fsharpObject = new TextContentContainer();
                // Reused for each run appended below. Every reassignment points at a new Run, so
                // inlines already added keep their settings.
                System.Windows.Documents.Run fsharpObject0;
                System.Windows.Documents.Run run = new System.Windows.Documents.Run(@this.identifier.Name);
                Vallavan.Prism.SkinExtensions.ApplySkin(run, Vallavan.Prism.Skin.Header.TextElement.Name);
                fsharpObject0 = run;
                this0.contents.AddDeclarationReferenceContextMenu(NodeLabel.dotNetType, @this.globalDeclRef, fsharpObject0);
                System.Windows.Documents.Run run0 = fsharpObject0;
                run0.BaselineAlignment = System.Windows.BaselineAlignment.Center;
                fsharpObject.textBlock.Inlines.Add(run0);
                // A null alias means the header shows the type name alone, with no separator.
                if (@this.@alias != null)
                {
                    fsharpObject0 = new System.Windows.Documents.Run();
                    // The separator run is created without text and is styled only through the
                    // DeclarationHeaderSeparator skin.
                    Vallavan.Prism.SkinExtensions.ApplySkin(fsharpObject0, Vallavan.Prism.Skin.Misc.TextElement.DeclarationHeaderSeparator);
                    run0 = fsharpObject0;
                    run0.BaselineAlignment = System.Windows.BaselineAlignment.Center;
                    fsharpObject.textBlock.Inlines.Add(run0);
                    run = new System.Windows.Documents.Run(@this.@alias.Value.Name);
                    Vallavan.Prism.SkinExtensions.ApplySkin(run, Vallavan.Prism.Skin.Header.TextElement.Name);
                    fsharpObject0 = run;
                    // The alias run is bound to the same declaration reference as the primary
                    // name, not to a separate one for the alias.
                    this0.contents.AddDeclarationReferenceContextMenu(NodeLabel.dotNetType, @this.globalDeclRef, fsharpObject0);
                    run0 = fsharpObject0;
                    run0.BaselineAlignment = System.Windows.BaselineAlignment.Center;
                    fsharpObject.textBlock.Inlines.Add(run0);
                }
                return fsharpObject.textBlock;
            }
        }
        [System.Serializable]
        internal sealed class ReportDataItemHeaderBuilder : FSharpFunc<Microsoft.FSharp.Core.Unit, System.Windows.UIElement>
        {
            /// <summary>
            /// Data item view model supplying identifier, globalDeclRef, the object reference oref
            /// and a context.
            /// </summary>
            public ReportDataItemViewModel @this;
            public FSharpRef<ReportDataItemViewModel> this0;
            /// <summary>
            /// Builds the data item name with its menu, then a separator, then the UI for the
            /// object reference the item points at.
            /// </summary>
            public override UIElement Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                TextContentContainer fsharpObject = new TextContentContainer();
                System.Windows.Documents.Run fsharpObject0;
                System.Windows.Documents.Run run = new System.Windows.Documents.Run(@this.identifier.Name);
                Vallavan.Prism.SkinExtensions.ApplySkin(run, Vallavan.Prism.Skin.Header.TextElement.Name);
                fsharpObject0 = run;
                this0.contents.AddDeclarationReferenceContextMenu(NodeLabel.dataItem, @this.globalDeclRef, fsharpObject0);
                System.Windows.Documents.Run run0 = fsharpObject0;
                run0.BaselineAlignment = System.Windows.BaselineAlignment.Center;
                fsharpObject.textBlock.Inlines.Add(run0);
                // Unlike the .NET type alias, this separator is always added, whether or not the
                // reference resolves.
                run = new System.Windows.Documents.Run();
                Vallavan.Prism.SkinExtensions.ApplySkin(run, Vallavan.Prism.Skin.Misc.TextElement.DeclarationHeaderSeparator);
                run0 = run;
                run0.BaselineAlignment = System.Windows.BaselineAlignment.Center;
                fsharpObject.textBlock.Inlines.Add(run0);
                // Resolves oref relative to contextNodePath against the workspace Symbols. The
                // result decides how the reference view model is keyed below.
                DeclarationReference declarationReference = SemanticAnalysis.ResolveObjectReference(@this.context.contextNodePath, @this.oref, MemoryManagement.Deref<WorkspaceViewModel>(@this.context.weakWorkspace).Context.Symbols);
                ObjectReferenceViewModel objReferenceViewModel;
                // A resolvable reference is keyed by its module Guid plus object. Otherwise the
                // key uses ValueNone and the raw oref, so an unresolved reference still gets a
                // view model and the header still renders.
                if (declarationReference.IsResolvable)
                {
                    QualifiedObjectReference qualifiedReference = declarationReference.ObjectRef;
                    QualifiableObjectReference fsharpObject1 = new QualifiableObjectReference(Microsoft.FSharp.Core.FSharpValueOption<System.Guid>.NewValueSome(qualifiedReference.Module), qualifiedReference.Object);
                    objReferenceViewModel = MemoryManagement.Deref<WorkspaceViewModel>(@this.context.weakWorkspace).FindOrCreateObjectReference(fsharpObject1);
                }
                else
                {
                    QualifiableObjectReference fsharpObject1 = new QualifiableObjectReference(Microsoft.FSharp.Core.FSharpValueOption<System.Guid>.ValueNone, @this.oref);
                    objReferenceViewModel = MemoryManagement.Deref<WorkspaceViewModel>(@this.context.weakWorkspace).FindOrCreateObjectReference(fsharpObject1);
                }
                
                // Builds a data item link from the identifier, globalizes it through the context,
                // then passes it through ShowInBaseObject before it goes to ReferenceUI.
                Link link = @this.context.ShowInBaseObject(@this.context.Globalize(Link.NewReportDataItemLink(@this.identifier)));
                // The reference UI uses the general format and the leftClickToNavigate setting;
                // its last argument is null. Append adds the result to the container after the
                // separator.
                fsharpObject.Append(objReferenceViewModel.ReferenceUI(Microsoft.FSharp.Core.FSharpOption<Link>.Some(link), Microsoft.FSharp.Core.FSharpOption<ObjectReferenceFormat>.Some(ObjectReferenceFormat.general), Microsoft.FSharp.Core.FSharpOption<bool>.Some(@this.context.objectViewSettings.leftClickToNavigate), null));
                return fsharpObject.textBlock;
            }
        }
        [System.Serializable]
        internal sealed class ReportColumnHeaderBuilder : FSharpFunc<Microsoft.FSharp.Core.Unit, System.Windows.UIElement>
        {
            /// <summary>
            /// Column view model whose identifier and globalDeclRef form the header.
            /// </summary>
            public ReportColumnViewModel @this;
            /// <summary>
            /// Reference cell whose contents supplies the dataColumn context menu.
            /// </summary>
            public FSharpRef<ReportColumnViewModel> this0;
            /// <summary>
            /// Produces a single centred name run that carries a dataColumn context menu.
            /// </summary>
            public override UIElement Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                TextContentContainer fsharpObject = new TextContentContainer();
                System.Windows.Documents.Run fsharpObject0;
                System.Windows.Documents.Run run = new System.Windows.Documents.Run(@this.identifier.Name);
                Vallavan.Prism.SkinExtensions.ApplySkin(run, Vallavan.Prism.Skin.Header.TextElement.Name);
                fsharpObject0 = run;
                this0.contents.AddDeclarationReferenceContextMenu(NodeLabel.dataColumn, @this.globalDeclRef, fsharpObject0);
                System.Windows.Documents.Run run0 = fsharpObject0;
                run0.BaselineAlignment = System.Windows.BaselineAlignment.Center;
                fsharpObject.textBlock.Inlines.Add(run0);
                return fsharpObject.textBlock;
            }
        }
        [System.Serializable]
        internal sealed class ReportLayoutHeaderBuilder : FSharpFunc<Microsoft.FSharp.Core.Unit, System.Windows.UIElement>
        {
            /// <summary>
            /// Layout view model. This builder has no reference cell, and its header gets no
            /// context menu.
            /// </summary>
            public ReportLayoutViewModel @this;
            /// <summary>
            /// Produces only the skinned, centred layout name.
            /// </summary>
            public override UIElement Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                TextContentContainer fsharpObject = new TextContentContainer();
                System.Windows.Documents.Run fsharpObject0;
                System.Windows.Documents.Run run = new System.Windows.Documents.Run(@this.identifier.Name);
                Vallavan.Prism.SkinExtensions.ApplySkin(run, Vallavan.Prism.Skin.Header.TextElement.Name);
                fsharpObject0 = run;
                System.Windows.Documents.Run run0 = fsharpObject0;
                run0.BaselineAlignment = System.Windows.BaselineAlignment.Center;
                fsharpObject.textBlock.Inlines.Add(run0);
                return fsharpObject.textBlock;
            }
        }
        [System.Serializable]
        internal sealed class ReportLabelHeaderBuilder : FSharpFunc<Microsoft.FSharp.Core.Unit, System.Windows.UIElement>
        {
            /// <summary>
            /// Label view model supplying identifier, the optional sourceText, attributes and a
            /// context.
            /// </summary>
            public ReportLabelViewModel @this;
            /// <summary>
            /// Reference cell whose contents supplies the translation state, the TranslationId and
            /// the Translate lookup.
            /// </summary>
            public FSharpRef<ReportLabelViewModel> this0;
            /// <summary>
            /// Builds the label name, then, when source text exists, a separator and the formatted
            /// caption. The caption may carry translation matches.
            /// </summary>
            public override UIElement Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                TextContentContainer fsharpObject = new TextContentContainer();
                System.Windows.Documents.Run fsharpObject0;
                System.Windows.Documents.Run run = new System.Windows.Documents.Run(@this.identifier.Name);
                Vallavan.Prism.SkinExtensions.ApplySkin(run, Vallavan.Prism.Skin.Header.TextElement.Name);
                fsharpObject0 = run;
                System.Windows.Documents.Run run0 = fsharpObject0;
                run0.BaselineAlignment = System.Windows.BaselineAlignment.Center;
                fsharpObject.textBlock.Inlines.Add(run0);
                // When sourceText is ValueNone, the header is just the name: no separator and no
                // formatted text.
                FSharpValueOption<string> fsValueOption = @this.sourceText;
                if (fsValueOption.IsValueNone)
                {
                    return fsharpObject.textBlock;
                }
                string v = fsValueOption.Item;
                fsharpObject0 = new System.Windows.Documents.Run();
                Vallavan.Prism.SkinExtensions.ApplySkin(fsharpObject0, Vallavan.Prism.Skin.Misc.TextElement.DeclarationHeaderSeparator);
                run0 = fsharpObject0;
                run0.BaselineAlignment = System.Windows.BaselineAlignment.Center;
                fsharpObject.textBlock.Inlines.Add(run0);
                // IsTranslating is read once and used both to choose the matches and as the
                // formatter's mode, so both see the same state.
                bool isTranslating = this0.contents.IsTranslating;
                System.ReadOnlyMemory<System.Tuple<Vallavan.Index.Xliff.TranslationUnitMatch, Vallavan.Index.Xliff.ContextualizedXliffTranslationUnit>> translated;
                if (isTranslating)
                {
                    // Looks up translation unit matches for the label's source text v.
                    translated = this0.contents.Translate(v);
                }
                else
                {
                    // Outside translation mode the formatter receives an empty set of matches.
                    translated = System.ReadOnlyMemory<System.Tuple<Vallavan.Index.Xliff.TranslationUnitMatch, Vallavan.Index.Xliff.ContextualizedXliffTranslationUnit>>.Empty;
                }
                System.ReadOnlyMemory<System.Tuple<Vallavan.Index.Xliff.TranslationUnitMatch, Vallavan.Index.Xliff.ContextualizedXliffTranslationUnit>> localTranslated = translated;
                TextContentContainer fsharpObject1 = fsharpObject;
                // Formats v as a caption with ShowText.All. The source and target languages come
                // from the workspace context, the translation id comes from this0.contents, and
                // the label's attributes are passed along.
                fsharpObject1.Append(LabelFormatter.format(new LabelFormatter.Options(MemoryManagement.Deref<WorkspaceViewModel>(@this.context.weakWorkspace).Context, this0.contents.TranslationId, v, @this.attributes, isTranslating, localTranslated, MemoryManagement.Deref<WorkspaceViewModel>(@this.context.weakWorkspace).Context.TranslationSourceLanguage, MemoryManagement.Deref<WorkspaceViewModel>(@this.context.weakWorkspace).Context.TranslationTargetLanguage, LabelFormatter.ShowText.All, true, LabelFormatter.TextUse.Caption)));
                return fsharpObject.textBlock;
            }
        }
        [System.Serializable]
        internal sealed class AddColumnsReportChangeHeaderBuilder : FSharpFunc<Microsoft.FSharp.Core.Unit, System.Windows.UIElement>
        {
            /// <summary>
            /// Change view model whose anchorId names the anchor that columns are added to.
            /// </summary>
            public AddColumnsReportChangeViewModel @this;
            /// <summary>
            /// Reference cell whose contents provides GetLink for the decorated anchor run.
            /// </summary>
            public FSharpRef<AddColumnsReportChangeViewModel> this0;
            /// <summary>
            /// Builds a fixed "anchor: " label run with a tooltip, followed by the anchor name as a
            /// resolved reference.
            /// </summary>
            public override UIElement Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                TextContentContainer fsharpObject = new TextContentContainer();
                System.Windows.Documents.Run fsharpObject0;
                // The label text is concatenated from two literals and styled with the header
                // Label skin, not the Name skin.
                System.Windows.Documents.Run run = new System.Windows.Documents.Run("anchor" + ": ");
                Vallavan.Prism.SkinExtensions.ApplySkin(run, Vallavan.Prism.Skin.Header.TextElement.Label);
                run.ToolTip = "Add columns to this anchor";
                fsharpObject0 = run;
                System.Windows.Documents.Run run0 = fsharpObject0;
                run0.BaselineAlignment = System.Windows.BaselineAlignment.Center;
                fsharpObject.textBlock.Inlines.Add(run0);
                fsharpObject0 = new System.Windows.Documents.Run(@this.anchorId.Name);
                // The anchor is resolved relative to contextNodePath in the workspace Symbols,
                // then decorated with the link from this0.contents and the leftClickToNavigate
                // setting.
                Vallavan.Prism.ViewModel.DeclarationReferenceExtensions.DecorateRun(SemanticAnalysis.resolveIdentifier(@this.context.contextNodePath, @this.anchorId, MemoryManagement.Deref<WorkspaceViewModel>(@this.context.weakWorkspace).Context.Symbols), MemoryManagement.Deref<WorkspaceViewModel>(@this.context.weakWorkspace).Context, fsharpObject0, this0.contents.GetLink(), null, Microsoft.FSharp.Core.FSharpOption<bool>.Some(@this.context.objectViewSettings.leftClickToNavigate));
                run0 = fsharpObject0;
                run0.BaselineAlignment = System.Windows.BaselineAlignment.Center;
                fsharpObject.textBlock.Inlines.Add(run0);
                return fsharpObject.textBlock;
            }
        }
        [System.Serializable]
        internal sealed class AddDataItemsReportChangeHeaderBuilder : FSharpFunc<Microsoft.FSharp.Core.Unit, System.Windows.UIElement>
        {
            /// <summary>
            /// Change view model whose anchorId names the anchor that receives data items.
            /// </summary>
            public AddDataItemsReportChangeViewModel @this;
            /// <summary>
            /// Reference cell used only for GetLink on the anchor run.
            /// </summary>
            public FSharpRef<AddDataItemsReportChangeViewModel> this0;
            /// <summary>
            /// Same layout as the add-columns header: a "anchor: " label with a tooltip, then the
            /// anchor name decorated as a reference.
            /// </summary>
            public override UIElement Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                TextContentContainer fsharpObject = new TextContentContainer();
                System.Windows.Documents.Run fsharpObject0;
                System.Windows.Documents.Run run = new System.Windows.Documents.Run("anchor" + ": ");
                Vallavan.Prism.SkinExtensions.ApplySkin(run, Vallavan.Prism.Skin.Header.TextElement.Label);
                // This tooltip text is the only thing that sets this header apart from the other
                // anchor change headers.
                run.ToolTip = "Add data items to this anchor.";
                fsharpObject0 = run;
                System.Windows.Documents.Run run0 = fsharpObject0;
                run0.BaselineAlignment = System.Windows.BaselineAlignment.Center;
                fsharpObject.textBlock.Inlines.Add(run0);
                fsharpObject0 = new System.Windows.Documents.Run(@this.anchorId.Name);
                // Each call resolves the anchor from the current workspace symbols, so a renamed
                // or removed declaration shows up the next time the header is built.
                Vallavan.Prism.ViewModel.DeclarationReferenceExtensions.DecorateRun(SemanticAnalysis.resolveIdentifier(@this.context.contextNodePath, @this.anchorId, MemoryManagement.Deref<WorkspaceViewModel>(@this.context.weakWorkspace).Context.Symbols), MemoryManagement.Deref<WorkspaceViewModel>(@this.context.weakWorkspace).Context, fsharpObject0, this0.contents.GetLink(), null, Microsoft.FSharp.Core.FSharpOption<bool>.Some(@this.context.objectViewSettings.leftClickToNavigate));
                run0 = fsharpObject0;
                run0.BaselineAlignment = System.Windows.BaselineAlignment.Center;
                fsharpObject.textBlock.Inlines.Add(run0);
                return fsharpObject.textBlock;
            }
        }
        [System.Serializable]
        internal sealed class ModifyDataSetItemReportChangeHeaderBuilder : FSharpFunc<Microsoft.FSharp.Core.Unit, System.Windows.UIElement>
        {
            /// <summary>
            /// Change view model for modifying a data set item, identified by its anchorId.
            /// </summary>
            public ModifyDataSetItemReportChangeViewModel @this;
            /// <summary>
            /// Reference cell whose contents provides the link for the decorated anchor run.
            /// </summary>
            public FSharpRef<ModifyDataSetItemReportChangeViewModel> this0;
            /// <summary>
            /// Builds a "anchor: " label with a tooltip, followed by the resolved anchor name.
            /// </summary>
            public override UIElement Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                TextContentContainer fsharpObject = new TextContentContainer();
                System.Windows.Documents.Run fsharpObject0;
                System.Windows.Documents.Run run = new System.Windows.Documents.Run("anchor" + ": ");
                Vallavan.Prism.SkinExtensions.ApplySkin(run, Vallavan.Prism.Skin.Header.TextElement.Label);
                run.ToolTip = "Modify this anchor";
                fsharpObject0 = run;
                System.Windows.Documents.Run run0 = fsharpObject0;
                run0.BaselineAlignment = System.Windows.BaselineAlignment.Center;
                fsharpObject.textBlock.Inlines.Add(run0);
                fsharpObject0 = new System.Windows.Documents.Run(@this.anchorId.Name);
                // The decorated run navigates through the link from this0.contents, and the
                // leftClickToNavigate setting decides how a left click behaves.
                Vallavan.Prism.ViewModel.DeclarationReferenceExtensions.DecorateRun(SemanticAnalysis.resolveIdentifier(@this.context.contextNodePath, @this.anchorId, MemoryManagement.Deref<WorkspaceViewModel>(@this.context.weakWorkspace).Context.Symbols), MemoryManagement.Deref<WorkspaceViewModel>(@this.context.weakWorkspace).Context, fsharpObject0, this0.contents.GetLink(), null, Microsoft.FSharp.Core.FSharpOption<bool>.Some(@this.context.objectViewSettings.leftClickToNavigate));
                run0 = fsharpObject0;
                run0.BaselineAlignment = System.Windows.BaselineAlignment.Center;
                fsharpObject.textBlock.Inlines.Add(run0);
                return fsharpObject.textBlock;
            }
        }
        [System.Serializable]
        internal sealed partial class QueryDataItemHeaderBuilder : FSharpFunc<Microsoft.FSharp.Core.Unit, System.Windows.UIElement>
        {
            /// <summary>
            /// Query data item view model, paired with a this0 reference cell in the same way as
            /// the other header builders.
            /// </summary>
            public QueryDataItemViewModel @this;
            public FSharpRef<QueryDataItemViewModel> this0;
        }
    }
}
