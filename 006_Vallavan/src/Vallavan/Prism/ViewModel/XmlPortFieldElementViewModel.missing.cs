using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

public sealed partial class XmlPortFieldElementViewModel
{
    /// <summary>A field element, as the field attribute is made, with an empty sub-node list.</summary>
    public XmlPortFieldElementViewModel(ObjectContextViewModel context, Identifier identifier, Position expressionPosition)
    {
        // The kind is passed to Initialize before the fields are set, so anything Initialize reads
        // from these fields is still unset at that point.
        Initialize(context, OutlineNodeKind.XmlPortFieldElement);
        this.context = context;
        this.identifier = identifier;
        this.expressionPosition = expressionPosition;
        // All four lists start empty rather than null, so readers can enumerate them at once.
        this.expCodeLines = new List<CodeLineViewModel>();
        this.properties = new List<PropertyViewModel>();
        this.subNodes = new List<XmlPortNodeViewModel>();
        this.triggers = new List<TriggerViewModel>();
    }

    /// <summary>
    /// Sub-nodes go out through SeqModule.ReadOnly, so callers cannot cast the result back to the
    /// List and change it.
    /// </summary>
    public override IEnumerable<XmlPortNodeViewModel> SubNodes => SeqModule.ReadOnly<XmlPortNodeViewModel>(subNodes);

}
