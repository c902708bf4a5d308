/*
 * A tree node that holds a collection view and the item currently selected in it, both supplied
 * from outside through setters only; each setter raises a property change so bindings can react to
 * the new value.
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
using Vallavan.Syntax;
using Vallavan.Basis;
using System.ComponentModel;
using System.IO.Compression;
using System.Text.Json.Serialization;
using System.Collections.Concurrent;

[System.Serializable]
public sealed class DataViewModel : TreeNodeViewModel
{
    internal System.ComponentModel.ICollectionView view;

    public object SelectedItem
    {
        set => Set( ref selectedItem, value, nameof(SelectedItem));
    }

    internal object selectedItem;

    public System.ComponentModel.ICollectionView View
    {
        set
        {
            // No equality check guards this assignment, so setting the same view again still
            // raises the View notification.
            view = value;   

            propertyChanged.Trigger(this,
                new System.ComponentModel.PropertyChangedEventArgs(
                    propertyName: nameof(View)));
        }
    }
}

}
