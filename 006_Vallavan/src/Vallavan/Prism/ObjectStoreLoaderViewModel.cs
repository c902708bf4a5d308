/*
 * Backs a loading dialog for an object store: it reports parse and index progress received through
 * IProgress and exposes a cancel command. The title names the address being loaded, and the
 * heading depends on whether WorkspaceName is set. The cancel command is created on first use and
 * reused after that.
 */
using System;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism;

[Serializable]
[Sealed]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed partial class ObjectStoreLoaderViewModel : Mvvm.ViewModels.ViewModel, IProgress<LoadProgress>
{
    internal FSharpFunc<Unit, Unit> cancel;
    internal string address;
    internal LoadProgress progress;
    internal bool cancelRequested;
    internal FSharpOption<FuncCommand> cancelCommand;

    public string Title => $"Loading {address}";

    /// <summary>
    /// A non-empty WorkspaceName gives "Opening " with a trailing space. Null or empty gives
    /// "Opening workspace…".
    /// </summary>
    public string HeadingAction => !string.IsNullOrEmpty(WorkspaceName) ? "Opening " : "Opening workspace…";

    public int Parsed => (int)progress.Parsed.Index;

    public int Indexed => (int)progress.Indexed.Index;

    public FuncCommand CancelCommand
    {
        get
        {
            // The first read builds the command with cancel checks bound to this view model and
            // caches it in Some. Later reads return that same instance, so bindings always see one
            // command.
            FSharpOption<FuncCommand> fsharpOption = cancelCommand;
            if (fsharpOption is not null)
            {
                return fsharpOption.Value;
            }
            else
            {
                var funcCommand = new FuncCommand(new ObjectStoreLoading.CanCancel { @this = this }, new ObjectStoreLoading.RequestCancel { @this = this });
                cancelCommand = FSharpOption<FuncCommand>.Some(funcCommand);
                return funcCommand;
            }
        }
    }
}
