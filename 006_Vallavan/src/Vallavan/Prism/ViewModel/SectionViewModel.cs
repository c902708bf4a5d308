/*
 * A declaration view model for a named section, holding its context, name and lists of properties,
 * controls and triggers. UIClone copies only the context and name, so the clone's lists start
 * empty and it is not cached.
 */
namespace Vallavan.Prism.ViewModel;

using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;

[Serializable]
public sealed class SectionViewModel(
    ObjectContextViewModel context,
    string name
): DeclarationViewModel
{
    readonly string name = name;
    readonly ObjectContextViewModel context = context;
    readonly List<PropertyViewModel> properties = new();
    readonly List<SectionControlViewModel> controls = new();
    readonly List<TriggerViewModel> triggers = new();
    bool cached;

    /// <summary>
    /// A null or None option keeps this.context, and Some(c) swaps in c.
    /// </summary>
    public override DeclarationViewModel UIClone(
        FSharpOption<ObjectContextViewModel>? replaceContextOpt = null
    ) => new SectionViewModel(replaceContextOpt != null ? replaceContextOpt.Value : this.context, this.name);
}
