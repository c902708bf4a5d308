using System;
using System.IO;
using Microsoft.FSharp.Core;
using Vallavan.Semantics;

namespace Vallavan.Prism;

[Serializable]
[Sealed]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed class HistoryLink
{
    /// <summary>
    /// Each history entry holds one semantic link along with its counter, id and time.
    /// </summary>
    internal Vallavan.Semantics.Link link;

    internal int counter;

    internal Guid id;

    internal DateTime time;
}

#if OTHER_VERSION // the dialog service the app builds is Vallavan.Prism.Mvvm.ViewModels.Windows.IDialogService (DialogService implements it; its callers take its FileInfo and string answers)
[Interface]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public interface IDialogService
{
    /// <summary>
    /// Plays the given PrismSound and returns nothing to the caller.
    /// </summary>
    void PlaySound(PrismSound p0);

    /// <summary>
    /// Carries the exception along with the message so the toast can show the error details.
    /// </summary>
    void ExceptionToast(string message, Exception error);

    /// <summary>
    /// Returns a plain bool, so a caller cannot tell a dismissed dialog from a refusal.
    /// </summary>
    bool ConfirmDialog(string caption, string message);

    /// <summary>
    /// Both optional arguments are F# options, so callers may omit them.
    /// </summary>
    FSharpOption<string> OpenDirectoryDialog(
        string caption,
        [OptionalArgument] FSharpOption<string> dirName,
        [OptionalArgument] FSharpOption<string> initialDirectory);

    FSharpOption<FileInfo> OpenFileDialog(
        string caption,
        string defaultExtension,
        string filter,
        [OptionalArgument] FSharpOption<string> initialDirectory);

    /// <summary>
    /// overwritePrompt and checkExists are optional, which leaves their behavior when omitted to
    /// each implementation.
    /// </summary>
    FSharpOption<FileInfo> SaveFileDialog(
        string caption,
        string defaultExtension,
        string filter,
        [OptionalArgument] FSharpOption<bool> overwritePrompt,
        [OptionalArgument] FSharpOption<bool> checkExists);

    void Browse(Uri p0);

    /// <summary>
    /// Kept separate from Browse, so documentation links can be handled apart from other web pages.
    /// </summary>
    void BrowseDocumentation(Uri p0);
}
#endif
