/*
 * Keeps the view state that outline views share (mouse-over and mouse-button flags, the view type
 * and an expansion-changed event) and turns mouse presses into user commands. Each property setter
 * goes through Set, so bound views get change notification. On press and release, the command asks
 * Mode for a CommandMode and hands a matching command to userCommandService. Press can start
 * single, macro or grab commands. Release only follows up for single and macro.
 */
namespace Vallavan.Prism.ViewModel;
using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

using System;
using System.Windows;
using System.Windows.Input;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism.View;
using Workspace;
using IModuleAgent = Workspace.IWorkspaceModuleAgent;
using IObjectAgent = Workspace.IWorkspaceObjectAgent;

[Serializable]
[System.Diagnostics.CodeAnalysis.SuppressMessage(
    "Maintainability",
    "CA1506:Avoid excessive class coupling",
    Justification = "<Pending>"
)]
public sealed partial class OutlineSharedStateViewModel(
    // ReSharper disable once SuggestBaseTypeForParameter
    IPrismWorkspace workspace,
    CrossModuleMacroContext crossModuleMacroContext,
    UserCommandService userCommandService,
    OutlineViewType viewType
) : ViewModel
{
    bool isMouseOverExpander;

    public bool IsMouseOverExpander
    {
        get => this.isMouseOverExpander;
        set
        {
            this.Set(ref this.isMouseOverExpander, value);
        }
    }

    /// <summary>
    /// Starts with the value passed to the constructor. Later changes go through ViewType so that
    /// they notify.
    /// </summary>
    OutlineViewType viewType = viewType;

    public OutlineViewType ViewType
    {
        get => this.viewType;
        set => this.Set(ref this.viewType, value);
    }

    bool isLeftMouseDown;

    public bool IsLeftMouseDown
    {
        get => this.isLeftMouseDown;
        set
        {
            this.Set(ref this.isLeftMouseDown, value);
        }
    }

    bool isRightMouseDown;

    public bool IsRightMouseDown
    {
        get => this.isRightMouseDown;
        set
        {
            this.Set(ref this.isRightMouseDown, value);
        }
    }

    readonly FSharpEvent<Unit> expansionStateChanged = new();
    public event FSharpHandler<Unit> ExpansionStateChanged
    {
        add => this.expansionStateChanged.Publish.AddHandler(value);
        remove => this.expansionStateChanged.Publish.RemoveHandler(value);
    }
    /// <summary>
    /// Raises the event with null as the F# unit value. The class does not raise it on its own, so
    /// callers must call this after an expansion changes.
    /// </summary>
    public void OnExpansionStateChanged() => this.expansionStateChanged.Trigger(null);

    /// <summary>
    /// A new command object is built on each property read, and the mode is worked out when it
    /// executes, not when it is bound. Any mode other than the three listed does nothing.
    /// </summary>
    public ICommand MouseDownCommand => FuncCommand.New(_ =>
    {
        var mode = this.Mode(isMouseDown: true);
        switch (mode)
        {
            case CommandMode.Single:
                userCommandService.Run(new SingleOutlineCommand(workspace, crossModuleMacroContext));
                break;
            case CommandMode.Macro:
                userCommandService.Run(new MacroOutlineCommand(workspace, crossModuleMacroContext));
                break;
            case CommandMode.Grab:
                userCommandService.Run(new MouseGrabCommand(workspace));
                break;
            default:
                break;
        }
    });

    /// <summary>
    /// Single and Macro send the same MouseUpCommand. Grab and every other mode do nothing on
    /// release.
    /// </summary>
    public ICommand MouseUpCommand => FuncCommand.New(_ =>
    {
        var mode = this.Mode(isMouseDown: false);
        switch (mode)
        {
            case CommandMode.Single:
                userCommandService.Run(new MouseUpCommand());
                break;
            case CommandMode.Macro:
                userCommandService.Run(new MouseUpCommand());
                break;
            default:
                break;
        }
    });
}
