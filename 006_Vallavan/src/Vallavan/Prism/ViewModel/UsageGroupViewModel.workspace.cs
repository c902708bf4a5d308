namespace Vallavan.Prism.ViewModel;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Al.NodePath;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

/// <summary>
/// The group a usage of a workspace window's search is shown under: the object it is in and the
/// declaration path within it (element 0 is the object). The usages tree shows one row per object
/// and under it one row per declaration path; the row's header reads the path's elements after the
/// object joined by " - ", or "Ungrouped" when the usage is in the object itself.
/// </summary>
[Serializable]
public sealed class UsageGroupViewModel
{
    internal IAppWorkspace context;

    internal ObjectReference usageObject;

    internal FSharpList<DeclarationReference> declarationPath;

    /// <summary>The window search's cache of path steps (shared by the groups of one search).</summary>
    internal Dictionary<string, NodePathStepViewModel> steps;

    internal UIElement level2;

    public UsageGroupViewModel(IAppWorkspace context, ObjectReference usageObject, FSharpList<DeclarationReference> declarationPath, Dictionary<string, NodePathStepViewModel> steps)
    {
        this.context = context;
        this.usageObject = usageObject;
        this.declarationPath = declarationPath;
        this.steps = steps;
    }

    /// <summary>The group of an absolute link: its object and its resolution (the declaration path).</summary>
    public static UsageGroupViewModel OfLink(IAppWorkspace context, Link link, Dictionary<string, NodePathStepViewModel> steps)
    {
        var qoref = link.ObjectReference;
        var path = link is Link.ExternalReferenceLink e && !e.Item.Resolution.IsDefault
            ? ListModule.OfSeq(e.Item.Resolution)
            : FSharpList<DeclarationReference>.Cons(DeclarationReference.NewObjectReference(qoref), FSharpList<DeclarationReference>.Empty);
        return new UsageGroupViewModel(context, qoref.Object, path, steps);
    }

    /// <summary>The object as the window's index knows it (its module), else in any module.</summary>
    internal static QualifiedObjectReference qualified(IAppWorkspace context, ObjectReference oref)
    {
        var found = context.SymbolIndex.TryPickup(oref);
        return found != null ? found.Value : new QualifiedObjectReference(Guid.Empty, oref);
    }

    /// <summary>The declarations shown for the group (those after the object).</summary>
    internal IEnumerable<DeclarationReference> shownDeclarations => this.declarationPath.Skip(1);

    /// <summary>The rows the group nests under its object's row: one, the declaration path.</summary>
    public FSharpList<UsageGroupViewModel> DeclarationGroups => FSharpList<UsageGroupViewModel>.Cons(this, FSharpList<UsageGroupViewModel>.Empty);

    /// <summary>Tells the declaration paths of an object apart (the rows are keyed by it).</summary>
    public string Level2Key => string.Join("|", this.shownDeclarations.Select(d => d.SyntaxType + ":" + d.DisplayName(this.context.SymbolIndex) + "@" + (d.TryLocalKey.IsSome ? d.TryLocalKey.Item : -1)));

    public string Level2AsString => this.declarationPath.Length <= 1
        ? "Ungrouped"
        : string.Join(" - ", this.shownDeclarations.Select(d => d.DisplayName(this.context.SymbolIndex)));

    /// <summary>The row's header, built once.</summary>
    public UIElement Level2
    {
        get
        {
            if (this.level2 == null)
            {
                var panel = new TextBlock();
                panel.Inlines.Add(new Run(Level2AsString));
                this.level2 = panel;
            }
            return this.level2;
        }
    }

    /// <summary>Goes to the group's declaration (to the object when the usage is in the object itself).</summary>
    public ICommand NavigateDeclarationCommand => new FuncCommand(
        FSharpFunc<object, bool>.FromConverter(_ => true),
        FSharpFunc<object, Unit>.FromConverter(_ =>
        {
            var obj = qualified(this.context, this.usageObject);
            var last = ListModule.Last(this.declarationPath);
            var link = this.declarationPath.Length <= 1 || last.Link.IsVoidLink
                ? Link.NewExternalObjectLink(obj)
                : last.Link.Globalize(obj);
            this.context.Navigator.GoTo(new LinkNavigationOptions(link, null, null));
            return null;
        }));
}
