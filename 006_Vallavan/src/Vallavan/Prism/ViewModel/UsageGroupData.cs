namespace Vallavan.Prism.ViewModel;

using System;
using System.Windows;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Al.NodePath;

/// <summary>
/// The data of an object's row in a usages tree (find code lines, find usages): the object's node
/// path step, its label (what Copy puts on the clipboard), going to the object, and the search for
/// the object's usages when it has one.
/// </summary>
[Serializable]
public sealed class UsageObjectGroupData
{
    internal readonly NodePathStepViewModel step;
    internal readonly string label;
    internal readonly Action navigate;
    internal readonly FSharpOption<ICommand> findUsages;

    public UsageObjectGroupData(NodePathStepViewModel step, string label, Action navigate, FSharpOption<ICommand> findUsages)
    {
        this.step = step;
        this.label = label;
        this.navigate = navigate;
        this.findUsages = findUsages;
    }

    public NodePathStepViewModel Step => this.step;

    public string Label => this.label;

    public ICommand FindUsagesCommand => this.findUsages?.Value;
}

/// <summary>
/// The data of a declaration's row under an object in a usages tree: the declaration path as
/// shown (the element the group builds), its label, going to the declaration, and the search for
/// the declaration's usages when it has one.
/// </summary>
[Serializable]
public sealed class UsageDeclarationGroupData
{
    internal readonly UIElement header;
    internal readonly string label;
    internal readonly Action navigate;
    internal readonly FSharpOption<ICommand> findUsages;

    public UsageDeclarationGroupData(UIElement header, string label, Action navigate, FSharpOption<ICommand> findUsages)
    {
        this.header = header;
        this.label = label;
        this.navigate = navigate;
        this.findUsages = findUsages;
    }

    public UIElement Header => this.header;

    public string Label => this.label;

    public ICommand FindUsagesCommand => this.findUsages?.Value;
}
