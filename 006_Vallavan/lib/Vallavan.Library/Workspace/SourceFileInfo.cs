using Microsoft.FSharp.Control;
using Vallavan.FileSystem;

namespace Vallavan.Workspace;

/// <summary>A source file as its provider serves it: reading it reads through the provider.</summary>
[Serializable]
public sealed record SourceFile(IFileProvider Provider, FileName Name)
{
    /// <summary>Reads the file's text when the workflow runs, off the calling thread.</summary>
    public FSharpAsync<string> ReadTextAsync() =>
        FSharpAsync.AwaitTask(Task.Run(() => IFileProvider.ReadAllText(this.Provider, this.Name)));

    /// <summary>The file's text, read through its provider now (the provider holds the files it serves).</summary>
    public string AssertCachedText => IFileProvider.ReadAllText(this.Provider, this.Name);
}

/// <summary>Where an object's source is: the file that holds it.</summary>
[Serializable]
public sealed record SourceFileInfo(SourceFile Source);
