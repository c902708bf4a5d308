/*
 * Models an XmlPort field attribute as a header node whose children are rebuilt on demand from
 * three lists: expression code lines, properties and triggers. The Add methods append to a list
 * and clear cached. Snapshot calls Update only when cached is false. Update clears the children,
 * adds an "Expression" group when there are code lines, writes properties and triggers, and sets
 * cached again. The outline lists properties and triggers but not the code lines, and the node has
 * no sub-nodes.
 */
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Data.UnitSystems.SI.UnitNames;
using Microsoft.FSharp.Linq;
using Microsoft.FSharp.Quotations;
using Microsoft.FSharp.Reflection;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Semantics;
using Vallavan.Syntax;
using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Vallavan.Prism.ViewModel;

[Serializable]
public sealed partial class XmlPortFieldAttributeViewModel : XmlPortNodeViewModel
{
        public XmlPortFieldAttributeViewModel(ObjectContextViewModel context, Identifier identifier, Position expressionPosition)
        {
            // The header is built by the lambda given to ViewUI, which reaches this node through
            // @this. headerUI is assigned before Initialize runs.
            this.headerUI = new ViewUI(() => new global::h.ae.Container.XmlPortFieldAttributeHeader { @this = this }.Invoke(null));
            Initialize(context, OutlineNodeKind.XmlPortFieldAttribute);
            this.context = context;
            this.identifier = identifier;
            this.expressionPosition = expressionPosition;
            // All three lists start empty, so a new node shows no children until items are added
            // and Snapshot runs.
            this.expCodeLines = new List<CodeLineViewModel>();
            this.properties = new List<PropertyViewModel>();
            this.triggers = new List<TriggerViewModel>();
        }

    internal Identifier identifier;
    internal Position expressionPosition;
    internal ObjectContextViewModel context;
    /// <summary>
    /// Cleared by every Add call and set by Update; Snapshot uses it to skip a rebuild.
    /// </summary>
    internal bool cached;
    internal List<CodeLineViewModel> expCodeLines;
    internal List<PropertyViewModel> properties;
    internal List<TriggerViewModel> triggers;
    internal ViewUI headerUI;

    public override bool IsHeader => true;

    public UIElement HeaderUI => headerUI.Value;

    public override string SyntaxName
    {
        get
        {
            OutlineNodeKind xmlPortFieldAttribute = OutlineNodeKind.XmlPortFieldAttribute;
            FSharpRef<OutlineNodeKind> target = new FSharpRef<OutlineNodeKind>(xmlPortFieldAttribute);
            FSharpOption<bool> some = FSharpOption<bool>.Some(true);
            FSharpOption<bool> some2 = FSharpOption<bool>.Some(false);
            // DefaultArg unwraps both options, so the call receives true and false for its two
            // flags with no attributes.
            return OutlineNodeKind.ToPrettyStringWithAttrs(target.Value, OutlineNodeAttrs.None, Operators.DefaultArg(some, false), Operators.DefaultArg(some2, false));
        }
    }

    public string Name => identifier.Name;

    public Position ExpressionPosition => expressionPosition;

    internal void Update(bool includeSyntaxType)
    {
        XmlPortFieldAttributeViewModel xmlPortFieldAttributeViewModel = this;
        // Clearing first lets Update run repeatedly without duplicating children.
        ClearChildren();
        // With no code lines, no Expression group is added at all.
        if (expCodeLines.Count > 0)
        {
            var v = new SuperViewModel();
            v.Name = "Expression";
            var superViewModel = v;
            // The lines are drawn as a code block's chunks, as a trigger's are.
            var codeBlock = new CodeBlockViewModel(context, expCodeLines);
            codeBlock.AddChildren(expCodeLines);
            superViewModel.AddChild(codeBlock);
            if (PrismSettings.Instance.RememberCodeLineSelections)
                expCodeLines[0].LevelCalculateCodeLineProperties();
            AddChild(superViewModel);
        }
        // Children end up in this order: the Expression group, then properties, then triggers.
        xmlPortFieldAttributeViewModel.WriteDeclarations(properties);
        xmlPortFieldAttributeViewModel.WriteDeclarations(triggers);
        cached = true;
    }

    public void Snapshot()
    {
        XmlPortFieldAttributeViewModel xmlPortFieldAttributeViewModel = this;
        // Example: AddProperty after a Snapshot clears cached, so the next Snapshot rebuilds. A
        // second Snapshot with no Add in between does nothing.
        if (!cached)
        {
            xmlPortFieldAttributeViewModel.Update(includeSyntaxType: false);
        }
    }

    public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
    {
        ObjectContextViewModel objectContextViewModel = context;
        if (replaceContextOpt != null)
        {
            objectContextViewModel = replaceContextOpt.Value;
        }
        ObjectContextViewModel cont = objectContextViewModel;
        // The clone gets the same identifier and position but empty lists and cached false. Only
        // Link and StaticAnalysis are carried across.
        XmlPortFieldAttributeViewModel xmlPortFieldAttributeViewModel = new XmlPortFieldAttributeViewModel(cont, identifier, expressionPosition);
        DeclarationLinkViewModel link = base.link;
        // Assigned through the inherited Set helper, which takes the property name.
        xmlPortFieldAttributeViewModel.Set(ref xmlPortFieldAttributeViewModel.link, link, "Link");
        DeclarationStaticAnalysisViewModel staticAnalysis = base.staticAnalysis;
        xmlPortFieldAttributeViewModel.Set(ref xmlPortFieldAttributeViewModel.staticAnalysis, staticAnalysis, "StaticAnalysis");
        return xmlPortFieldAttributeViewModel;
    }

    public override void Outline(OutlineWriter writer)
    {
        XmlPortFieldAttributeViewModel xmlPortFieldAttributeViewModel = this;
        writer.StartWriteOutline(context, ((DeclarationViewModel)this).OutlineDescriptor, this);
        // Properties come before triggers; expression code lines are not written to the outline.
        xmlPortFieldAttributeViewModel.WriteItemsOutline(writer, properties);
        xmlPortFieldAttributeViewModel.WriteItemsOutline(writer, triggers);
        writer.StopWriteOutline();
    }

    /// <summary>
    /// An attribute has no nested XmlPort nodes.
    /// </summary>
    public override IEnumerable<XmlPortNodeViewModel> SubNodes => SeqModule.Empty<XmlPortNodeViewModel>();

    public void AddExpressionCodeLine(CodeLineViewModel codeLineViewModel)
    {
        expCodeLines.Add(codeLineViewModel);
        // Each Add marks the children stale rather than rebuilding them at once.
        cached = false;
    }

    public void AddProperty(PropertyViewModel item)
    {
        properties.Add(item);
        cached = false;
    }

    public void AddTrigger(TriggerViewModel item)
    {
        triggers.Add(item);
        cached = false;
    }
}
