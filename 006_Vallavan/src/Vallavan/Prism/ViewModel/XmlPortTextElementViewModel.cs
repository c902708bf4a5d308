/*
 * Models an XmlPort text element as a header node that groups properties, nested XmlPort nodes and
 * triggers. AddProperty, AddSubNode and AddTrigger append to a list and clear cached. Snapshot
 * runs Update only when cached is false, and Update clears the children and writes properties,
 * sub-nodes, then triggers. Every member first reads initState, which the constructor sets to 1
 * after all other fields, and calls FailInit while it is still below 1. The outline and UIClone
 * follow the same pattern as the other XmlPort header nodes.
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
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace Vallavan.Prism.ViewModel;

[Serializable]
public sealed partial class XmlPortTextElementViewModel : XmlPortNodeViewModel
{
        public XmlPortTextElementViewModel(ObjectContextViewModel context, DeclarationReference globalDeclRef, Identifier identifier)
        {
            // The header lambda gets this node both directly and through an FSharpRef. headerUI is
            // set before Initialize runs.
            this.headerUI = new ViewUI(() => new global::h.ae.Container.XmlPortTextElementHeader { @this = this, this0 = new FSharpRef<XmlPortTextElementViewModel>(this) }.Invoke(null));
            Initialize(context, OutlineNodeKind.XmlPortTextElement);
            this.context = context;
            this.globalDeclRef = globalDeclRef;
            this.identifier = identifier;
            // All three lists start empty, so the node has no children until items are added and
            // Snapshot runs.
            this.properties = new List<PropertyViewModel>();
            this.subNodes = new List<XmlPortNodeViewModel>();
            this.triggers = new List<TriggerViewModel>();
            // Set after every other field, so a member reached before this line fails its
            // initState check.
            this.initState = 1;
        }

    internal Identifier identifier;
    internal DeclarationReference globalDeclRef;
    internal ObjectContextViewModel context;
    /// <summary>
    /// Cleared by each Add, set by Update; Snapshot rebuilds only while it is false.
    /// </summary>
    internal bool cached;
    internal List<PropertyViewModel> properties;
    internal List<XmlPortNodeViewModel> subNodes;
    internal List<TriggerViewModel> triggers;
    internal ViewUI headerUI;
    /// <summary>
    /// Zero during construction and 1 once the constructor has finished.
    /// </summary>
    internal int initState;

    public override bool IsHeader
    {
        get
        {
            // Volatile.Read sees the constructor's final write. Below 1, FailInit raises an
            // initialization error rather than returning.
            if (Volatile.Read(ref initState) < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
            return true;
        }
    }

    public UIElement HeaderUI
    {
        get
        {
            if (Volatile.Read(ref initState) < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
            return headerUI.Value;
        }
    }

    public override string SyntaxName
    {
        get
        {
            if (Volatile.Read(ref initState) < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
            OutlineNodeKind xmlPortTextElement = OutlineNodeKind.XmlPortTextElement;
            FSharpRef<OutlineNodeKind> target = new FSharpRef<OutlineNodeKind>(xmlPortTextElement);
            FSharpOption<bool> some = FSharpOption<bool>.Some(true);
            FSharpOption<bool> some2 = FSharpOption<bool>.Some(false);
            // DefaultArg unwraps both options, so the kind is formatted with no attributes and
            // flags true and false.
            return OutlineNodeKind.ToPrettyStringWithAttrs(target.Value, OutlineNodeAttrs.None, Operators.DefaultArg(some, false), Operators.DefaultArg(some2, false));
        }
    }

    public string Name
    {
        get
        {
            if (Volatile.Read(ref initState) < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
            // The name comes from the identifier given at construction.
            return identifier.Name;
        }
    }

    public override IEnumerable<XmlPortNodeViewModel> SubNodes
    {
        get
        {
            if (Volatile.Read(ref initState) < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
            List<XmlPortNodeViewModel> source = subNodes;
            // ReadOnly hides the List behind a sequence wrapper, so callers cannot add through a
            // cast. It still reflects nodes added later by AddSubNode.
            return SeqModule.ReadOnly<XmlPortNodeViewModel>(source);
        }
    }

    internal void Update()
    {
        XmlPortTextElementViewModel xmlPortTextElementViewModel = this;
        if (Volatile.Read(ref initState) < 1)
        {
            LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        // Clearing first keeps repeated Updates from doubling the children.
        ClearChildren();
        // Children are written as properties, then sub-nodes, then triggers; there is no
        // Expression group here.
        xmlPortTextElementViewModel.WriteDeclarations(properties);
        xmlPortTextElementViewModel.WriteDeclarations(subNodes);
        xmlPortTextElementViewModel.WriteDeclarations(triggers);
        cached = true;
    }

    public void Snapshot()
    {
        XmlPortTextElementViewModel xmlPortTextElementViewModel = this;
        if (Volatile.Read(ref initState) < 1)
        {
            LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        // Example: AddSubNode after a Snapshot clears cached, and the next Snapshot rebuilds. A
        // second Snapshot with no Add in between does nothing.
        if (!cached)
        {
            xmlPortTextElementViewModel.Update();
        }
    }

    public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
    {
        if (Volatile.Read(ref initState) < 1)
        {
            LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        ObjectContextViewModel objectContextViewModel = context;
        if (replaceContextOpt != null)
        {
            objectContextViewModel = replaceContextOpt.Value;
        }
        ObjectContextViewModel cont = objectContextViewModel;
        // The clone keeps globalDeclRef and the identifier, but its lists start empty and its
        // header is built anew.
        XmlPortTextElementViewModel xmlPortTextElementViewModel = new XmlPortTextElementViewModel(cont, globalDeclRef, identifier);
        DeclarationLinkViewModel link = base.link;
        // Link and StaticAnalysis are copied through the inherited Set helper, which takes the
        // property name.
        xmlPortTextElementViewModel.Set(ref xmlPortTextElementViewModel.link, link, "Link");
        DeclarationStaticAnalysisViewModel staticAnalysis = base.staticAnalysis;
        xmlPortTextElementViewModel.Set(ref xmlPortTextElementViewModel.staticAnalysis, staticAnalysis, "StaticAnalysis");
        return xmlPortTextElementViewModel;
    }

    public override void Outline(OutlineWriter writer)
    {
        XmlPortTextElementViewModel xmlPortTextElementViewModel = this;
        if (Volatile.Read(ref initState) < 1)
        {
            LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        writer.StartWriteOutline(context, ((DeclarationViewModel)this).OutlineDescriptor, this);
        // The outline uses the same order as Update: properties, sub-nodes, triggers.
        xmlPortTextElementViewModel.WriteItemsOutline(writer, properties);
        xmlPortTextElementViewModel.WriteItemsOutline(writer, subNodes);
        xmlPortTextElementViewModel.WriteItemsOutline(writer, triggers);
        writer.StopWriteOutline();
    }

    public void AddProperty(PropertyViewModel item)
    {
        if (Volatile.Read(ref initState) < 1)
        {
            LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        properties.Add(item);
        // The children stay as they are until the next Snapshot rebuilds them.
        cached = false;
    }

    public void AddTrigger(TriggerViewModel item)
    {
        if (Volatile.Read(ref initState) < 1)
        {
            LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        triggers.Add(item);
        // As with properties, the trigger appears among the children after the next Snapshot.
        cached = false;
    }

    public void AddSubNode(XmlPortNodeViewModel item)
    {
        if (Volatile.Read(ref initState) < 1)
        {
            LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        subNodes.Add(item);
        // The new node is visible in SubNodes at once, but among the children only after the next
        // Snapshot.
        cached = false;
    }
}
