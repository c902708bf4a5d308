/*
 * Models an XmlPort field element whose displayed children are rebuilt from its lists of
 * expression code lines, properties, nested nodes and triggers. Update fills the children and sets
 * cached, and Snapshot runs Update only while cached is false. UIClone makes a copy in another
 * context, with Link and StaticAnalysis carried over.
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
public sealed partial class XmlPortFieldElementViewModel : XmlPortNodeViewModel
{
    /// <summary>
    /// The fields below match those of the field attribute plus a sub-node list.
    /// </summary>
    internal Identifier identifier;
    internal Position expressionPosition;
    internal ObjectContextViewModel context;
    /// <summary>
    /// Set true by Update; while it stays true, Snapshot skips the rebuild.
    /// </summary>
    internal bool cached;
    internal List<CodeLineViewModel> expCodeLines;
    internal List<PropertyViewModel> properties;
    /// <summary>
    /// Holds nested XmlPort nodes, each written as a declaration child.
    /// </summary>
    internal List<XmlPortNodeViewModel> subNodes;
    internal List<TriggerViewModel> triggers;

    public override bool IsHeader => true;

    public string Name => identifier.Name;

    public override string SyntaxName
    {
        get
        {
            OutlineNodeKind xmlPortFieldElement = OutlineNodeKind.XmlPortFieldElement;
            FSharpRef<OutlineNodeKind> target = new FSharpRef<OutlineNodeKind>(xmlPortFieldElement);
            FSharpOption<bool> some = FSharpOption<bool>.Some(true);
            FSharpOption<bool> some2 = FSharpOption<bool>.Some(false);
            // DefaultArg unwraps the two options, so the element kind is formatted with no
            // attributes and flags true and false.
            return OutlineNodeKind.ToPrettyStringWithAttrs(target.Value, OutlineNodeAttrs.None, Operators.DefaultArg(some, false), Operators.DefaultArg(some2, false));
        }
    }

    /// <summary>
    /// Rebuilds the children as the field attribute does, with the sub-nodes after the properties
    /// as the table and text elements write them: the "Expression" group (only when a code line
    /// was added), properties, sub-nodes, triggers.
    /// </summary>
    internal void Update()
    {
        // Clearing first keeps a repeated Update from doubling the children.
        ClearChildren();
        // Without code lines there is no Expression group.
        if (expCodeLines.Count > 0)
        {
            var v = new SuperViewModel();
            v.Name = "Expression";
            // The lines are drawn as a code block's chunks, as a trigger's are.
            var codeBlock = new CodeBlockViewModel(context, expCodeLines);
            codeBlock.AddChildren(expCodeLines);
            v.AddChild(codeBlock);
            if (PrismSettings.Instance.RememberCodeLineSelections)
                expCodeLines[0].LevelCalculateCodeLineProperties();
            AddChild(v);
        }
        WriteDeclarations(properties);
        WriteDeclarations(subNodes);
        WriteDeclarations(triggers);
        cached = true;
    }

    public void Snapshot()
    {
        // Example: two Snapshot calls in a row rebuild only once, because the first sets cached.
        if (!cached)
            Update();
    }

    public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
    {
        ObjectContextViewModel objectContextViewModel = context;
        if (replaceContextOpt != null)
        {
            objectContextViewModel = replaceContextOpt.Value;
        }
        ObjectContextViewModel cont = objectContextViewModel;
        // The clone is built from context, identifier and position alone. Its lists start fresh,
        // so it has no children until items are added to it.
        XmlPortFieldElementViewModel xmlPortFieldElementViewModel = new XmlPortFieldElementViewModel(cont, identifier, expressionPosition);
        DeclarationLinkViewModel link = base.link;
        // Link and StaticAnalysis are assigned through the inherited Set helper, which takes the
        // property name.
        xmlPortFieldElementViewModel.Set(ref xmlPortFieldElementViewModel.link, link, "Link");
        DeclarationStaticAnalysisViewModel staticAnalysis = base.staticAnalysis;
        xmlPortFieldElementViewModel.Set(ref xmlPortFieldElementViewModel.staticAnalysis, staticAnalysis, "StaticAnalysis");
        return xmlPortFieldElementViewModel;
    }
}
