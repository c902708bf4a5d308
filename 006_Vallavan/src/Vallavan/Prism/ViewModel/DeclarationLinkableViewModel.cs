/*
 * Supplies a declaration view model's source position from its link: when the link has a key
 * identifier whose position's StartIndex lies in 0..8388607, that position is returned, otherwise
 * none. The Link and AppliedSourceLink fields are assigned through the base Set helper.
 */
using System;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;
using Vallavan.Semantics;

namespace Vallavan.Prism.ViewModel;

#nullable enable

[Serializable]
public abstract partial class DeclarationLinkableViewModel : DeclarationViewModel
{
    internal ObjectContextViewModel context = null!;
    internal DeclarationLinkViewModel link;
    internal DeclarationLinkViewModel appliedSourceLink;

    public override FSharpOption<Vallavan.Syntax.Position> TryPosition
    {
        get
        {
             var i = this;
             var link = i.GetLink();
             if (link == null)
 {
                 return null;
                 }

             {var x = link.Value;
                 var keyIdentifier = x.TryKeyIdentifier;
                 if (keyIdentifier != null)
                 {var position = keyIdentifier.Value.Position;
                     // A StartIndex of 8388608 or more, or below 0, yields null, which means no
                     // position; for example, 12 gives Some and -1 gives null.
                     if (position.StartIndex < 8388608)
                     {
                         if (position.StartIndex < 0)
                         { return null;}
                         return FSharpOption<Vallavan.Syntax.Position>.Some(position);
                     }
                 }
                 return null;
             }
        }
    }

    /// <summary>
    /// Write-only; each setter passes its field by ref, plus the property's name string, to Set.
    /// </summary>
    public DeclarationLinkViewModel Link
    {
        set { Set(ref this.link, value, "Link"); }

    }

    public DeclarationLinkViewModel AppliedSourceLink
    {
        set { Set(ref this.appliedSourceLink, value, "AppliedSourceLink"); }
    }
}
