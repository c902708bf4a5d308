/*
 * A tree row for one entry of the navigation history: it shows the entry's target link, counts as
 * current when the navigator's current entry has the same id, takes its colour from that, and
 * navigates to the target when its command runs. Every display value is computed afresh on each
 * read.
 */
namespace Vallavan.Prism.ViewModel
{
    using Vallavan.Prism.Mvvm.ViewModels.Tree;
using static Microsoft.FSharp.Core.ByRefKinds;
using static Microsoft.FSharp.Core.LanguagePrimitives;
using static Microsoft.FSharp.Core.OptimizedClosures;
using static Microsoft.FSharp.Core.Operators;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
using System;
using Microsoft.FSharp.Core;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Collections.Immutable;
using Vallavan.Controls;
using Vallavan.Syntax;
using Vallavan.Basis;
using Vallavan.Index;
using System.Text.Json.Serialization;
using System.Collections.Concurrent;

[System.Serializable]
public sealed class HistoryLinkViewModel : TreeNodeViewModel
{
    internal IWorkspaceService context;

    public Guid Id => id;

    internal Guid id;

    public int Counter => ver;

    internal int ver;

    internal Vallavan.Semantics.Link target;

    public bool IsCurrent
    {
        get
        {
            // A missing current entry counts as not current; otherwise only the ids are compared,
            // so two entries with the same target are still told apart.
            if (context.Navigator.Current is { } current
                    && current.Value.id == id)
            {
                return true;
            }

            return false;
        }
    }

    public string Label
    {
        get
        {
            var self = this;

            // Only a target that localizes to a local link adds the arrow and the formatted link;
            // any other shows just the group text.
            if (self.target.Localize is { IsLocal: true } link)
            {
                return self.Group + " → " + link.Format(self.context.Symbols, false);
            }

            return self.Group;
        }
    }

    public ObjectType ObjectType => target.ObjectReference.Object.Type;

    public string Group
    {
        get
        {
            var self = this;

            return self.context.Symbols.Format(self.target.ObjectReference, ObjectReferenceFormat.Normal);
        }
    }

    public System.Windows.Media.SolidColorBrush StatusColor
    {
        get
        {
            var self = this;

            if (self.IsCurrent)
            {
                return SkinResources.LookupAs<System.Windows.Media.SolidColorBrush>("SystemFillColorSuccessBrush");
            }

            return SkinResources.LookupAs<System.Windows.Media.SolidColorBrush>("TextFillColorPrimaryBrush");
        }
    }

    public System.Windows.Input.ICommand Command
    {
        get
        {
            // A new command is built on each read; it ignores its parameter and runs with this
            // entry's target.
            return FuncCommand.New(FuncConvert.FromAction<object>(_ => context.Navigate(target)));
        }
    }
}

}
