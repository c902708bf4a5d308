/*
 * Declares two partial view models. The table node picker adds nothing here, and the built-in
 * function search exposes its search command.
 */
namespace Vallavan.Prism.ViewModel;
using System;
using System.Windows;
using System.Windows.Input;
using Microsoft.FSharp.Control;

[Serializable]
[System.Diagnostics.CodeAnalysis.SuppressMessage(
    "ApiDesign",
    "RS0010:Avoid using cref tags with a prefix",
    Justification = "<Pending>"
)]
public partial class TableNodePickerViewModel:
    ViewModel
{
}

[Serializable]
public partial class BuiltInFunctionSearchViewModel:
    ViewModel
{
    /// <summary>
    /// Runs Search and is enabled only while AnySelected is true.
    /// </summary>
    public ICommand SearchCommand => FuncCommand.New(_ => this.Search(), _ => this.AnySelected);
}
