/*
 * Models an XmlPort table element as a header node that groups properties, nested XmlPort nodes
 * and triggers. It also keeps the global declaration reference and object reference it was built
 * with. The Add methods append to a list and clear cached. Snapshot calls Update only when cached
 * is false, and Update rebuilds the children as properties, sub-nodes, then triggers. Every member
 * first reads initState, which the constructor sets to 1 as its last step, and calls FailInit
 * while it is still below 1.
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
public sealed partial class XmlPortTableElementViewModel : XmlPortNodeViewModel
{
        public XmlPortTableElementViewModel(ObjectContextViewModel context, DeclarationReference globalDeclRef, Identifier identifier, ObjectReference oref)
        {
            // The header lambda receives this node both directly and wrapped in an FSharpRef.
            // headerUI is assigned before Initialize runs.
            this.headerUI = new ViewUI(() => new global::h.ae.Container.XmlPortTableElementHeader { @this = this, this0 = new FSharpRef<XmlPortTableElementViewModel>(this) }.Invoke(null));
            Initialize(context, OutlineNodeKind.XmlPortTableElement);
            this.context = context;
            this.globalDeclRef = globalDeclRef;
            this.identifier = identifier;
            this.oref = oref;
            // All three lists start empty, so the node has no children until items are added and
            // Snapshot runs.
            this.properties = new List<PropertyViewModel>();
            this.subNodes = new List<XmlPortNodeViewModel>();
            this.triggers = new List<TriggerViewModel>();
            // This is set last, after every field. Any member of this class reached before this
            // line fails its initState check.
            this.initState = 1;
        }

    internal DeclarationReference globalDeclRef;
    internal ObjectContextViewModel context;
    /// <summary>
    /// Cleared by every Add call and set by Update; Snapshot uses it to skip a rebuild.
    /// </summary>
    internal bool cached;
    internal List<PropertyViewModel> properties;
    internal List<XmlPortNodeViewModel> subNodes;
    internal List<TriggerViewModel> triggers;
    internal ViewUI headerUI;
    internal int initState;

    /// <summary>
    /// Passed unchanged to clones, together with globalDeclRef.
    /// </summary>
    internal ObjectReference oref;

    internal Identifier identifier;

    public override bool IsHeader
    {
        get
        {
            // Volatile.Read sees the constructor's write to initState. Below 1, FailInit raises an
            // initialization error instead of returning.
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
            OutlineNodeKind xmlPortTableElement = OutlineNodeKind.XmlPortTableElement;
            FSharpRef<OutlineNodeKind> target = new FSharpRef<OutlineNodeKind>(xmlPortTableElement);
            FSharpOption<bool> some = FSharpOption<bool>.Some(true);
            FSharpOption<bool> some2 = FSharpOption<bool>.Some(false);
            // DefaultArg unwraps both options, so the kind is formatted with no attributes and
            // flags true and false.
            return OutlineNodeKind.ToPrettyStringWithAttrs(target.Value, OutlineNodeAttrs.None, Operators.DefaultArg(some, false), Operators.DefaultArg(some2, false));
        }
    }

    internal void Update()
    {
        XmlPortTableElementViewModel xmlPortTableElementViewModel = this;
        if (Volatile.Read(ref initState) < 1)
        {
            LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        // Clearing first lets Update run again without doubling the children.
        ClearChildren();
        // Unlike the field nodes, there is no Expression group. Children are properties, then
        // sub-nodes, then triggers.
        xmlPortTableElementViewModel.WriteDeclarations(properties);
        xmlPortTableElementViewModel.WriteDeclarations(subNodes);
        xmlPortTableElementViewModel.WriteDeclarations(triggers);
        cached = true;
    }

    public void Snapshot()
    {
        XmlPortTableElementViewModel xmlPortTableElementViewModel = this;
        if (Volatile.Read(ref initState) < 1)
        {
            LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        // Example: AddSubNode after a Snapshot clears cached, so the next Snapshot rebuilds. Two
        // Snapshots with no Add between them rebuild at most once.
        if (!cached)
        {
            xmlPortTableElementViewModel.Update();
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
        // The clone keeps both references and the identifier, but its lists start empty and its
        // header is built anew.
        XmlPortTableElementViewModel xmlPortTableElementViewModel = new XmlPortTableElementViewModel(cont, globalDeclRef, identifier, oref);
        DeclarationLinkViewModel link = base.link;
        // Link and StaticAnalysis are copied through the inherited Set helper, which takes the
        // property name.
        xmlPortTableElementViewModel.Set(ref xmlPortTableElementViewModel.link, link, "Link");
        DeclarationStaticAnalysisViewModel staticAnalysis = base.staticAnalysis;
        xmlPortTableElementViewModel.Set(ref xmlPortTableElementViewModel.staticAnalysis, staticAnalysis, "StaticAnalysis");
        return xmlPortTableElementViewModel;
    }

    public override void Outline(OutlineWriter writer)
    {
        XmlPortTableElementViewModel xmlPortTableElementViewModel = this;
        if (Volatile.Read(ref initState) < 1)
        {
            LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        writer.StartWriteOutline(context, ((DeclarationViewModel)this).OutlineDescriptor, this);
        // The outline writes the three lists in the same order Update uses.
        xmlPortTableElementViewModel.WriteItemsOutline(writer, properties);
        xmlPortTableElementViewModel.WriteItemsOutline(writer, subNodes);
        xmlPortTableElementViewModel.WriteItemsOutline(writer, triggers);
        writer.StopWriteOutline();
    }

    public override IEnumerable<XmlPortNodeViewModel> SubNodes
    {
        get
        {
            if (Volatile.Read(ref initState) < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
            List<XmlPortNodeViewModel> source = subNodes;
            // ReadOnly wraps the list, so callers cannot cast it back and add to it. Nodes added
            // later through AddSubNode still show up, because the wrapper reads the live list.
            return SeqModule.ReadOnly<XmlPortNodeViewModel>(source);
        }
    }

    public void AddProperty(PropertyViewModel item)
    {
        if (Volatile.Read(ref initState) < 1)
        {
            LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        properties.Add(item);
        // Marks the children stale; they are rebuilt at the next Snapshot, not here.
        cached = false;
    }

    public void AddTrigger(TriggerViewModel item)
    {
        if (Volatile.Read(ref initState) < 1)
        {
            LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        triggers.Add(item);
        // Same rule as AddProperty: the item shows up after the next Snapshot.
        cached = false;
    }

    public void AddSubNode(XmlPortNodeViewModel item)
    {
        if (Volatile.Read(ref initState) < 1)
        {
            LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        subNodes.Add(item);
        // A new sub-node appears at once in SubNodes but in the children only after the next
        // Snapshot.
        cached = false;
    }
}
