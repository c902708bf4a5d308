/*
 * Shows one indexed type definition as a WPF text element and records its option values as
 * dependencies of an owning element. The formatter turns the node into text contents, and generate
 * places them in a container whose text block is the rendered UI. RegisterOptionValueLinks walks
 * the same type definition with a fold in which every combiner does nothing except the
 * option-value one, which adds a link to the owner. UIClone makes a new instance over the same
 * node and owner link, optionally with another context.
 */
namespace Vallavan.Prism.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using Microsoft.FSharp.Core;
    using Vallavan.Folder;
    using Vallavan.Index;
    using Vallavan.Index.Snapshot;
    using Vallavan.Semantics;
    using Vallavan.Syntax;

    [System.Serializable]
    public sealed partial class TypeDefinitionViewModel : ObjectElementViewModel
    {
        /// <summary>
        /// The context goes into both the base class field and this class's field of the same name,
        /// so code reading either one gets the same object.
        /// </summary>
        public TypeDefinitionViewModel(ObjectContextViewModel context, TypeDefinitionIndexNode<NodePath> node, Link ownerLink)
        {
            ((ObjectElementViewModel)this).context = context;
            this.context = context;
            this.node = node;
            this.ownerLink = ownerLink;
        }

        /// <summary>
        /// This link is handed unchanged to every clone made by UIClone.
        /// </summary>
        internal Link ownerLink;

        /// <summary>
        /// This node supplies TypeDefinition and is the input to both the formatter and the fold.
        /// </summary>
        internal TypeDefinitionIndexNode<NodePath> node;

        internal ObjectContextViewModel context;

        /// <summary>
        /// These formatting settings are passed to TypeDefinitionFormatter.format on every
        /// generation of text contents.
        /// </summary>
        internal TypeDefinitionFormatContext formatContext;

        /// <summary>
        /// UI reads Value, so the element is built on first access and the same instance is
        /// returned afterwards.
        /// </summary>
        internal Lazy<UIElement> cache;

        public override Boolean IsHeader => false;

        public TypeDefinition TypeDefinition => node.TypeDefinition;

        public UIElement UI => cache.Value;

        /// <summary>
        /// This re-runs the formatter on each call rather than reusing the cached UI.
        /// </summary>
        public IEnumerable<TextContent> GetTextContents() { return generateTextContents(node); }

        /// <summary>
        /// The clone shares node and ownerLink by reference but gets its own fields, with no cached
        /// UI carried over.
        /// </summary>
        public TypeDefinitionViewModel UIClone(
            [OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
        {
            // An F# None is null, so the property pattern matches only Some: Some(ctx2) yields
            // ctx2, and None keeps this instance's context.
            var ctx = replaceContextOpt is { Value: var x } ? x : context;
            return new TypeDefinitionViewModel(ctx, node, ownerLink);
        }

        /// <summary>
        /// For each OptionValue the fold reaches, this calls typeOwner.AddValueDependency once with
        /// this element and a link built from the value's Identifier; two option values therefore
        /// register two links.
        /// </summary>
        public void RegisterOptionValueLinks(ObjectElementViewModel typeOwner)
        {
            // The constructor arguments are positional, so the custom function must stay in the
            // slot between fTypeOption and fOptionValues; all other slots keep the no-op Unit
            // combiners.
            var codeCombiners =
                new CodeCombiners<Unit, Unit>(
                    SuperCombiner.UnitCombiners.CodeCombiners.fVariableDeclarationEmpty,
                    SuperCombiner.UnitCombiners.CodeCombiners.fVariableDeclarationSequence,
                    SuperCombiner.UnitCombiners.CodeCombiners.fVariableDeclaration,
                    SuperCombiner.UnitCombiners.CodeCombiners.fVariableDeclarations,
                    SuperCombiner.UnitCombiners.CodeCombiners.fVariableDeclarationsList,
                    SuperCombiner.UnitCombiners.CodeCombiners.fParameterDeclarationEmpty,
                    SuperCombiner.UnitCombiners.CodeCombiners.fParameterDeclarationSequence,
                    SuperCombiner.UnitCombiners.CodeCombiners.fParameterDeclaration,
                    SuperCombiner.UnitCombiners.CodeCombiners.fProcedureBody,
                    SuperCombiner.UnitCombiners.CodeCombiners.fReturnType,
                    SuperCombiner.UnitCombiners.CodeCombiners.fProcedureHeader,
                    SuperCombiner.UnitCombiners.CodeCombiners.fProcedureDeclarationEmpty,
                    SuperCombiner.UnitCombiners.CodeCombiners.fProcedureDeclarationSequence,
                    SuperCombiner.UnitCombiners.CodeCombiners.fProcedureDeclaration,
                    SuperCombiner.UnitCombiners.CodeCombiners.fEventHeader,
                    SuperCombiner.UnitCombiners.CodeCombiners.fEventDeclarationEmpty,
                    SuperCombiner.UnitCombiners.CodeCombiners.fEventDeclarationSequence,
                    SuperCombiner.UnitCombiners.CodeCombiners.fEventDeclaration,
                    SuperCombiner.UnitCombiners.CodeCombiners.fCode,
                    SuperCombiner.UnitCombiners.CodeCombiners.fTypeDotNet,
                    SuperCombiner.UnitCombiners.CodeCombiners.fTypeOption,
                    FuncConvert.FromFunc<Unit, FSharpFunc<OptionValue, Unit>>(_ =>
                        FuncConvert.FromAction<OptionValue>(v =>
                        {
                            // This is a curried F# function: the outer layer takes the Unit
                            // context and the inner layer takes the OptionValue being visited.
                            typeOwner.AddValueDependency(this, Link.NewOptionValueLink(v.Identifier));
                        })),
                    SuperCombiner.UnitCombiners.CodeCombiners.fOptionValues,
                    SuperCombiner.UnitCombiners.CodeCombiners.fTypeArray,
                    SuperCombiner.UnitCombiners.CodeCombiners.fTypeDictionary,
                    SuperCombiner.UnitCombiners.CodeCombiners.fTypeList,
                    SuperCombiner.UnitCombiners.CodeCombiners.fTypeDefault,
                    SuperCombiner.UnitCombiners.CodeCombiners.fAnnotation,
                    SuperCombiner.UnitCombiners.CodeCombiners.fAnnotations);

            // Only the code combiners differ from the stock Unit set; the fold below is handed the
            // expression and code groups from this bundle.
            var combiners = new Combiners<Unit, Unit>(
                SuperCombiner.UnitCombiners.StmtCombiners,
                SuperCombiner.UnitCombiners.ExpCombiners,
                codeCombiners,
                SuperCombiner.UnitCombiners.PropertyCombiners,
                SuperCombiner.UnitCombiners.PageCombiners,
                SuperCombiner.UnitCombiners.ReportCombiners,
                SuperCombiner.UnitCombiners.TableCombiners,
                SuperCombiner.UnitCombiners.QueryCombiners,
                SuperCombiner.UnitCombiners.XmlPortCombiners,
                SuperCombiner.UnitCombiners.EnumCombiners,
                SuperCombiner.UnitCombiners.DotNetCombiners,
                SuperCombiner.UnitCombiners.ObjectCombiners);

            // FullyRecursive makes the fold descend through nested parts of the definition, and
            // the identity context builder leaves the Unit context unchanged along the way.
            Vallavan.Folder.Folder.foldTypeDefinition<Unit, Unit>(node.TypeDefinition,
                null,
                ContextBuilderModule.IdentityContextBuilder<Unit>(),
                RecursionControlModule.FullyRecursive,
                null,
                combiners.ExpCombiners,
                combiners.CodeCombiners);
        }

        internal IEnumerable<TextContent> generateTextContents(
            TypeDefinitionIndexNode<NodePath> tydefNode)
            => TypeDefinitionFormatter.format(formatContext, tydefNode);

        /// <summary>
        /// The container gets an empty Run styled as code body first, then each formatted content
        /// in the order the formatter yields them.
        /// </summary>
        internal UIElement generate()
        {
            var self = this;
            var container = new TextContentContainer();
            var run = new Run();
            SkinExtensions.ApplySkin(run, Skin.Code.Run.Body);
            container.Append(TextContent.NewInline(run));
            foreach (var content in self.generateTextContents(node))
            {
                container.Append(content);
            }

            return container.textBlock;
        }
    }
}
