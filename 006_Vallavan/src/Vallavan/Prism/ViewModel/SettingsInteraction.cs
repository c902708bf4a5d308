namespace Vallavan.Prism.ViewModel;

using System;
using System.IO;
using System.Linq;
using System.Windows;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;

// How the settings page talks to the user: messages in a message box over the active window,
// the question before a missing folder is made, and the names of the settings it quotes.

/// <summary>How a message to the user is marked.</summary>
public enum NotificationState
{
	Information,
	Warning,
	Error,
}

/// <summary>The names of the settings as the settings window shows them.</summary>
public static class SettingName
{
	public const string packageCachePath = "Package cache";
}

public static class Interaction
{
	/// <summary>Shows the message in a message box over the active window, marked by its state.</summary>
	public static void notifyUser(string message, string title, NotificationState state)
	{
		var image = state switch
		{
			NotificationState.Warning => MessageBoxImage.Warning,
			NotificationState.Error => MessageBoxImage.Error,
			_ => MessageBoxImage.Information,
		};
		UIThread.Safe(() =>
		{
			var owner = Win32.getCurrentObjectIOWindow();
			if (owner is null)
			{
				MessageBox.Show(message, title, MessageBoxButton.OK, image);
			}
			else
			{
				MessageBox.Show(owner.Value, message, title, MessageBoxButton.OK, image);
			}
		});
	}

	/// <summary>The text in single quotes, as names are quoted in messages.</summary>
	public static string quote(string text) => "'" + text + "'";

	public static class Win32
	{
		/// <summary>The application's active window, else its main window; None without an application.</summary>
		public static FSharpOption<Window> getCurrentObjectIOWindow()
		{
			var application = Application.Current;
			var window = application?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ?? application?.MainWindow;
			return window is null ? null : FSharpOption<Window>.Some(window);
		}
	}
}

public static class LegacyInteraction
{
	/// <summary>Tells the user the message and the error's own message, as an error.</summary>
	public static void notifyUserWithException(Exception exn, string message) =>
		Interaction.notifyUser(message + Environment.NewLine + Environment.NewLine + exn.Message, "Error", NotificationState.Error);
}

public static class LegacyAskUser
{
	/// <summary>
	/// True when the folder exists, or when the user agrees to make it and it is made; false when
	/// the user declines.
	/// </summary>
	public static bool createFolderIfNotExists(FilePath path, SettingsViewModel owner)
	{
		var folder = FilePath.value(path);
		if (Directory.Exists(folder))
		{
			return true;
		}
		if (!owner.context.DialogService.ConfirmDialog("Create folder", $"The folder {Interaction.quote(folder)} does not exist. Create it?"))
		{
			return false;
		}
		Directory.CreateDirectory(folder);
		return true;
	}
}
