using System;
using System.Collections.ObjectModel;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

// The constructor that FileSystemPathViewModel.cs's factories call.
public sealed partial class FileSystemPathViewModel
{
    internal string name;

    /// <summary>A path view model with no segments yet; the factories append them in path order.</summary>
    public FileSystemPathViewModel(string name, FSharpOption<FileKind> kind)
    {
        this.name = name;
        this.kind = kind;
        segments = new ObservableCollection<FileSystemPathSegmentViewModel>();
    }
}
