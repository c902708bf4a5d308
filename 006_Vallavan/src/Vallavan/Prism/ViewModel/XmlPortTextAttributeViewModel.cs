/*
 * Models an XmlPort text attribute as a header node whose children are its properties and
 * triggers. AddProperty and AddTrigger append to a list and clear cached. Snapshot runs Update
 * only when cached is false, and Update clears the children, writes properties then triggers, and
 * sets cached. Every member first reads initState, which the constructor sets to 1 as its final
 * step, and calls FailInit while it is still below 1. The node has no sub-nodes, and its outline
 * lists properties before triggers.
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
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace Vallavan.Prism.ViewModel;

[Serializable]
public sealed partial class XmlPortTextAttributeViewModel : XmlPortNodeViewModel
{
        public XmlPortTextAttributeViewModel(ObjectContextViewModel context, DeclarationReference globalDeclRef, Identifier identifier)
        {
            // The header lambda receives this node both directly and wrapped in an FSharpRef.
            // headerUI is assigned before Initialize runs.
            this.headerUI = new ViewUI(() => new global::h.ae.Container.XmlPortTextAttributeHeader { @this = this, this0 = new FSharpRef<XmlPortTextAttributeViewModel>(this) }.Invoke(null));
            Initialize(context, OutlineNodeKind.XmlPortTextAttribute);
            this.context = context;
            this.globalDeclRef = globalDeclRef;
            this.identifier = identifier;
            // Both lists start empty, so a new node has no children until items are added and
            // Snapshot runs.
            this.properties = new List<PropertyViewModel>();
            this.triggers = new List<TriggerViewModel>();
            // Written last: any member of this class called before this point fails the initState
            // check.
            this.initState = 1;
        }

    internal Identifier identifier;
    internal DeclarationReference globalDeclRef;
    internal ObjectContextViewModel context;
    /// <summary>
    /// Cleared by each Add, set by Update, and checked by Snapshot.
    /// </summary>
    internal bool cached;
    internal List<PropertyViewModel> properties;
    internal List<TriggerViewModel> triggers;
    internal ViewUI headerUI;
    /// <summary>
    /// Zero until the constructor finishes, then 1.
    /// </summary>
    internal int initState;

    public override bool IsHeader
    {
        get
        {
            // Volatile.Read sees the constructor's final write. Below 1, FailInit raises an
            // initialization error.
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
            OutlineNodeKind xmlPortTextAttribute = OutlineNodeKind.XmlPortTextAttribute;
            FSharpRef<OutlineNodeKind> target = new FSharpRef<OutlineNodeKind>(xmlPortTextAttribute);
            FSharpOption<bool> some = FSharpOption<bool>.Some(true);
            FSharpOption<bool> some2 = FSharpOption<bool>.Some(false);
            // DefaultArg unwraps both options, so the call receives true and false with no
            // attributes.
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

    internal void Update()
    {
        XmlPortTextAttributeViewModel xmlPortTextAttributeViewModel = this;
        if (Volatile.Read(ref initState) < 1)
        {
            LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        // Clearing first means repeated calls never duplicate children.
        ClearChildren();
        // Properties are written before triggers, so that is their order among the children.
        xmlPortTextAttributeViewModel.WriteDeclarations(properties);
        xmlPortTextAttributeViewModel.WriteDeclarations(triggers);
        cached = true;
    }

    public void Snapshot()
    {
        XmlPortTextAttributeViewModel xmlPortTextAttributeViewModel = this;
        if (Volatile.Read(ref initState) < 1)
        {
            LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        // Example: AddTrigger clears cached, so the following Snapshot rebuilds. Calling Snapshot
        // again before another Add returns without work.
        if (!cached)
        {
            xmlPortTextAttributeViewModel.Update();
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
        // The clone keeps globalDeclRef and the identifier, but starts with empty lists and a
        // fresh header.
        XmlPortTextAttributeViewModel xmlPortTextAttributeViewModel = new XmlPortTextAttributeViewModel(cont, globalDeclRef, identifier);
        DeclarationLinkViewModel link = base.link;
        // Link and StaticAnalysis are carried over through the inherited Set helper, which takes
        // the property name.
        xmlPortTextAttributeViewModel.Set(ref xmlPortTextAttributeViewModel.link, link, "Link");
        DeclarationStaticAnalysisViewModel staticAnalysis = base.staticAnalysis;
        xmlPortTextAttributeViewModel.Set(ref xmlPortTextAttributeViewModel.staticAnalysis, staticAnalysis, "StaticAnalysis");
        return xmlPortTextAttributeViewModel;
    }

    public override void Outline(OutlineWriter writer)
    {
        XmlPortTextAttributeViewModel xmlPortTextAttributeViewModel = this;
        if (Volatile.Read(ref initState) < 1)
        {
            LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        writer.StartWriteOutline(context, ((DeclarationViewModel)this).OutlineDescriptor, this);
        // The outline follows the same order as the children: properties, then triggers.
        xmlPortTextAttributeViewModel.WriteItemsOutline(writer, properties);
        xmlPortTextAttributeViewModel.WriteItemsOutline(writer, triggers);
        writer.StopWriteOutline();
    }

    public override IEnumerable<XmlPortNodeViewModel> SubNodes
    {
        get
        {
            if (Volatile.Read(ref initState) < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
            // A text attribute holds no nested XmlPort nodes, so this is always empty.
            return SeqModule.Empty<XmlPortNodeViewModel>();
        }
    }

    public void AddProperty(PropertyViewModel item)
    {
        if (Volatile.Read(ref initState) < 1)
        {
            LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        properties.Add(item);
        // The new property shows up only after the next Snapshot.
        cached = false;
    }

    public void AddTrigger(TriggerViewModel item)
    {
        if (Volatile.Read(ref initState) < 1)
        {
            LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        triggers.Add(item);
        // As with properties, nothing is rebuilt until Snapshot runs.
        cached = false;
    }
}
