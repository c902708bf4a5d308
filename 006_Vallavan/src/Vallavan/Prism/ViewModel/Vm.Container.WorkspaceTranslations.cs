using System.Text;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel
{
    // The developer view of the current object's translations.
    public sealed partial class WorkspaceViewModel
    {
        /// <summary>
        /// Shows, as a notice, what the current object's translations are read with: the object, the
        /// selected translation language, the adapted language mapping, the view (with or without
        /// extensions) and whether the translations are read.
        /// </summary>
        public void ShowTranslationMetadata()
        {
            var text = new StringBuilder();
            var reference = workspaceService.CurrentObjectReference;
            if (reference != null)
            {
                var node = workspaceService.Symbols.Object(workspaceService.Symbols.ContextFreeObjectSymbol(reference.Value));
                text.AppendLine("Object: " + node.ObjectType + " " + node.Name);
            }
            else
            {
                text.AppendLine("Object: none open");
            }
            var language = SelectedTranslationLanguageTag;
            text.AppendLine("Language: " + (language.IsSome ? language.Item.ToString() : "none selected"));
            var mapping = Context.AdaptedLanguageMapping;
            text.AppendLine("Language mapping: " + (mapping != null ? mapping.Value?.ToString() : "none"));
            text.AppendLine("View: " + (IsExtendedObjectViewShown ? "object with its extensions" : "object"));
            text.Append("Translations read: " + (HasTranslationsReady ? "yes" : "no"));
            NotificationViewModelMapExtensions.showText(Notifications, "Translation metadata", FSharpOption<string>.Some(text.ToString()), null, FSharpOption<bool>.Some(true), null, null, null);
        }
    }

    /// <summary>Whether the app runs: true until its dispatcher starts shutting down (and false without an app).</summary>
    internal static class Sentinel
    {
        public static bool IsRunning =>
            System.Windows.Application.Current is { } app && !app.Dispatcher.HasShutdownStarted;
    }
}
