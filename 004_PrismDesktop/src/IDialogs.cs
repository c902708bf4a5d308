using System.Collections.Generic;
using System.Threading.Tasks;

namespace Prism.Desktop;

/// <summary>Native file/message dialogs.</summary>
public interface IDialogs
{
    Task<string?> OpenFileAsync(FileDialogOptions? options = null);
    Task<string[]> OpenFilesAsync(FileDialogOptions? options = null);
    Task<string?> SaveFileAsync(FileDialogOptions? options = null);
    Task<string?> OpenFolderAsync(FileDialogOptions? options = null);
    /// <summary>A native message box, blocking - the index of the button the user chose.</summary>
    int Message(string title, string message, MessageKind kind = MessageKind.Information,
        IReadOnlyList<string>? buttons = null, IAppWindow? window = null);
}

/// <summary>A native message box's icon.</summary>
public enum MessageKind
{
    Information,
    Warning,
    Error,
    Question,
}

/// <summary>A window's title-bar appearance.</summary>
public enum WindowTheme
{
    None,
    Dark,
    Light,
}

/// <summary>A popup's kind.</summary>
public enum PopupKind
{
    Menu,
    Tooltip,
}
