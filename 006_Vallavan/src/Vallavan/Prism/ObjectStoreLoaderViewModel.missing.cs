using System;
using System.IO;
using Vallavan.Index;

namespace Vallavan.Prism;

/// <summary>The loader window's workspace name and its progress reports.</summary>
public sealed partial class ObjectStoreLoaderViewModel
{
    /// <summary>The last part of the loaded address (a folder or file name); empty for no address.</summary>
    public string WorkspaceName =>
        string.IsNullOrEmpty(address) ? "" : Path.GetFileName(address.TrimEnd('\\', '/'));

    /// <summary>Takes the loader's latest counts and tells the bindings of Parsed and Indexed.</summary>
    public void Report(LoadProgress value)
    {
        progress = value;
        OnPropertyChanged(nameof(Parsed));
        OnPropertyChanged(nameof(Indexed));
    }
}
