/*
 * A declaration view model for a named control inside a section, holding its context and name.
 * UIClone gives a fresh instance with the same name, so its property list and cached flag start
 * empty.
 */
namespace Vallavan.Prism.ViewModel;

using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;

[Serializable]
public sealed class SectionControlViewModel(
    ObjectContextViewModel context,
    string name
): DeclarationViewModel
{
    readonly string name = name;
    readonly ObjectContextViewModel context = context;
    bool cached;
    readonly List<PropertyViewModel> properties = new();

    /// <summary>
    /// F# represents None as null, so passing None or null keeps the current context, while Some(c)
    /// moves the clone to context c.
    /// </summary>
    public override DeclarationViewModel UIClone(
        FSharpOption<ObjectContextViewModel>? replaceContextOpt = null
    ) => new SectionControlViewModel(replaceContextOpt != null ? replaceContextOpt.Value : this.context, this.name);
}
