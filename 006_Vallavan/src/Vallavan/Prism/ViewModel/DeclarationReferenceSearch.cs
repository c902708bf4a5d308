using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// What a find-usages search looks for: the declarations (DeclarationReferences) and the object
/// they are declared in (None for an object itself), which objects are searched (AcceptObject) and
/// which links count as usages (AcceptLink). The usages window and the palette's Find Usages run it.
/// </summary>
[Serializable]
public sealed class DeclarationReferenceSearch
{
    public DeclarationReferenceSearch(
        FSharpOption<ObjectReference> declarationObject,
        FSharpFunc<ObjectReference, bool> acceptObject,
        FSharpList<DeclarationReference> declarationReferences,
        FSharpFunc<Link, bool> acceptLink)
    {
        this.DeclarationObject = declarationObject;
        this.AcceptObject = acceptObject;
        this.DeclarationReferences = declarationReferences;
        this.AcceptLink = acceptLink;
    }

    public FSharpOption<ObjectReference> DeclarationObject { get; }

    public FSharpFunc<ObjectReference, bool> AcceptObject { get; }

    public FSharpList<DeclarationReference> DeclarationReferences { get; }

    public FSharpFunc<Link, bool> AcceptLink { get; }
}
