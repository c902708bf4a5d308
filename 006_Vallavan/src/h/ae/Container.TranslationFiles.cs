/*
 * Function objects that carry view-model actions for code lines, object contexts and translation
 * files. Each one captures its target in fields and does its work only in Invoke, so callers can
 * pass it around as an action, a predicate or a deferred element builder. The generic
 * translation-file ones ignore their argument and read everything from the captured @this view
 * model and workspace. Outcomes such as a clipboard copy or a blocked file reveal are reported
 * through the workspace notification collection rather than returned.
 */
namespace h.ae;

using System;
using System.Diagnostics;
using System.Windows;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.ViewModel;

internal static partial class Container
{
    internal sealed partial class ClearMarksAction : Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.Unit>
    {
        /// <summary>
        /// Clears the mark on every line in the captured view model's LevelCodeLines using the
        /// shared ClearMark instance. The argument is ignored, and the unit result is represented
        /// as null.
        /// </summary>
        public override Microsoft.FSharp.Core.Unit Invoke(object argument)
        {
            SeqModule.Iterate<CodeLineViewModel>(ClearMark.Instance, this.@this.LevelCodeLines);
            return null;
        }
    }

    /// <summary>
    /// Stateless action that unmarks one code line; the shared Instance avoids an allocation per
    /// call.
    /// </summary>
    [Serializable]
    internal sealed class ClearMark : Microsoft.FSharp.Core.FSharpFunc<CodeLineViewModel, Microsoft.FSharp.Core.Unit>
    {
        [System.Diagnostics.DebuggerNonUserCode]
        internal ClearMark()
        {
            return;
        }

        public override Microsoft.FSharp.Core.Unit Invoke(CodeLineViewModel cl)
        {
            cl.IsMarked = false;
            return null;
        }

        internal static readonly Container.ClearMark Instance = new Container.ClearMark();
    }

    [Serializable]
    internal sealed class DereferenceCodeLine : Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.Unit>
    {
        public Vallavan.Prism.ViewModel.CodeLineViewModel @this;

        public override Microsoft.FSharp.Core.Unit Invoke(object argument)
        {
            this.@this.Dereference();
            return null;
        }
    }

    /// <summary>
    /// Deferred element builder that holds a context and a generator and calls the generator only
    /// when invoked with unit, so the UIElement is created on demand and afresh on each call.
    /// </summary>
    [Serializable]
    internal sealed class GenerateKey : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, System.Windows.UIElement>
    {
        public Vallavan.Prism.ViewModel.ObjectContextViewModel context;

        public Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.ObjectContextViewModel, System.Windows.UIElement> keyGenerator;

        [System.Diagnostics.DebuggerNonUserCode]
        internal GenerateKey(
            Vallavan.Prism.ViewModel.ObjectContextViewModel context,
            Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.ObjectContextViewModel, System.Windows.UIElement> keyGenerator)
        {
            this.context = context;
            this.keyGenerator = keyGenerator;
            return;
        }

        public override System.Windows.UIElement Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            return this.keyGenerator.Invoke(this.context);
        }
    }

    /// <summary>
    /// Same deferral as GenerateKey, but wrapping the value generator.
    /// </summary>
    [Serializable]
    internal sealed class GenerateValue : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, System.Windows.UIElement>
    {
        public Vallavan.Prism.ViewModel.ObjectContextViewModel context;

        public Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.ObjectContextViewModel, System.Windows.UIElement> valueGenerator;

        [System.Diagnostics.DebuggerNonUserCode]
        internal GenerateValue(
            Vallavan.Prism.ViewModel.ObjectContextViewModel context,
            Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.ObjectContextViewModel, System.Windows.UIElement> valueGenerator)
        {
            this.context = context;
            this.valueGenerator = valueGenerator;
            return;
        }

        public override System.Windows.UIElement Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            return this.valueGenerator.Invoke(this.context);
        }
    }

    /// <summary>
    /// Same deferral as GenerateKey, but wrapping a general element generator.
    /// </summary>
    [Serializable]
    internal sealed class GenerateElement : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, System.Windows.UIElement>
    {
        public Vallavan.Prism.ViewModel.ObjectContextViewModel context;

        public Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.ObjectContextViewModel, System.Windows.UIElement> generate;

        [System.Diagnostics.DebuggerNonUserCode]
        internal GenerateElement(
            Vallavan.Prism.ViewModel.ObjectContextViewModel context,
            Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.ObjectContextViewModel, System.Windows.UIElement> generate)
        {
            this.context = context;
            this.generate = generate;
            return;
        }

        public override System.Windows.UIElement Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            return this.generate.Invoke(this.context);
        }
    }

    /// <summary>
    /// Predicate that accepts any argument type and reports whether the captured translation file
    /// view model is external; the argument itself is never read.
    /// </summary>
    [Serializable]
    internal sealed class IsExternalTranslation<T> : Microsoft.FSharp.Core.FSharpFunc<T, bool>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ApplicableTranslationFileViewModel @this;

        public override bool Invoke(T argument)
        {
            return @this.isExternalTranslation();
        }
    }

    /// <summary>
    /// Selects the source module in the workspace by its module definition id. sourceModule is read
    /// without a null check, so it must be set, which is the condition HasSourceModule reports.
    /// </summary>
    [Serializable]
    internal sealed class SelectSourceModule<T> : Microsoft.FSharp.Core.FSharpFunc<T, Microsoft.FSharp.Core.Unit>
    {
        public Vallavan.Prism.IMemorySafeWorkspaceService workspace;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ApplicableTranslationFileViewModel @this;

        public override Microsoft.FSharp.Core.Unit Invoke(T argument)
        {
            workspace.SelectModule(@this.sourceModule.moduleDef.Id);
            return null;
        }
    }

    /// <summary>
    /// Reports whether the captured view model has a source module at all; the argument is ignored.
    /// </summary>
    [Serializable]
    internal sealed class HasSourceModule<T> : Microsoft.FSharp.Core.FSharpFunc<T, bool>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ApplicableTranslationFileViewModel @this;

        public override bool Invoke(T argument)
        {
            WorkspaceModuleViewModel sourceModule = @this.sourceModule;

            return sourceModule is not null;
        }
    }

    /// <summary>
    /// Reveals the translation file's source path in the file explorer. When the module is not a
    /// workspace source and the application lacks the developer feature, it only traces an
    /// informational notice and returns.
    /// </summary>
    [Serializable]
    internal sealed class RevealSourceFile<T> : Microsoft.FSharp.Core.FSharpFunc<T, Microsoft.FSharp.Core.Unit>
    {
        public Vallavan.Prism.IMemorySafeWorkspaceService workspace;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ApplicableTranslationFileViewModel @this;

        public override Microsoft.FSharp.Core.Unit Invoke(T argument)
        {
            WorkspaceModuleViewModel sourceModule = @this.sourceModule;

            if (!sourceModule.IsWorkspaceSource && !workspace.Application.HasDeveloperFeature)
            {
                Vallavan.Prism.ViewModel.NotificationViewModelMapExtensions.InformationalTrace(workspace.Notifications,
                        "Cache protected",
                        FSharpOption<string>.Some(
                            "The package cache is protected but you can navigate to translation files in source modules."),
                        null,
                        null,
                        null,
                        null,
                        null);

                return null;
            }

            // Resolves the path through the symbol file provider; when there is no physical file,
            // the action ends silently without any notice.
            IFileProvider fileProvider = workspace.Symbols.FileProvider;
            Microsoft.FSharp.Core.FSharpOption<FileName> file = Vallavan.FileSystem.IFileProvider
                .TryPhysicalFileName(fileProvider, FileName.NewFile(@this.sourcePath));

            if (file == null) return null;

            FileName fileName = file.Value;
            Vallavan.Basis.Shell.revealInFileExplorer(fileName.Name);
            return null;
        }
    }

    internal sealed partial class DumpSymbolIndex<T> : Microsoft.FSharp.Core.FSharpFunc<T, Microsoft.FSharp.Core.Unit>
    {
        // The workspace's symbol index dump (its body and field are in Container.Main.cs).
    internal DumpSymbolIndex(Vallavan.Prism.ViewModel.WorkspaceViewModel @this) { this.@this = @this; }
    internal DumpSymbolIndex() { }
    }

    [Serializable]
    internal sealed partial class CopyHashedTranslationKey<e> : Microsoft.FSharp.Core.FSharpFunc<e, Microsoft.FSharp.Core.Unit>
    {
        public Vallavan.Prism.ViewModel.ObjectElementViewModel @this;
    internal CopyHashedTranslationKey(Vallavan.Prism.ViewModel.ObjectElementViewModel @this) { this.@this = @this; }

        /// <summary>
        /// Copies the element's hashed translation key (the key with its context) to the
        /// clipboard, like ObjectElementCopyPathTranslationKey does with the plain key; with no key a warning notice is shown.
        /// </summary>
        public override Microsoft.FSharp.Core.Unit Invoke(e parameter)
        {
            // A null result means the element has no translation key; the notifications are
            // fetched before the check so that both branches can use them.
            string value = @this.CreatePathKey(true, true);
            Vallavan.Prism.ViewModel.ObjectContextViewModel context = @this.context;
            // Resolves the workspace through the context's weak reference at the time the command
            // runs, not when the closure is built.
            Vallavan.Prism.Mvvm.ViewModels.Notification.NotificationCollectionViewModel notifications = Vallavan.Basis.MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(context.weakWorkspace).Context.Notifications;
            if (value == null)
            {
                Vallavan.Prism.ViewModel.NotificationRequestBuilder notification = Vallavan.Prism.ViewModel.NotificationRequestBuilderModule.notification;
                Vallavan.Prism.ViewModel.NotificationRequest request = notification.message(notification.title(notification.warning(null), "Translation key not found"), "No translation key found for node.");
                _ = Vallavan.Prism.ViewModel.NotificationViewModelMapExtensions.Notify(notifications, request);
                return null;
            }
            // Reached only with a non-null key, which Clipboard.SetText requires; WPF clipboard
            // access must also happen on an STA thread.
            System.Windows.Clipboard.SetText(value);
            _ = Vallavan.Prism.ViewModel.NotificationViewModelMapExtensions.CopiedToClipboard(notifications, Microsoft.FSharp.Core.FSharpOption<string>.Some("Translation key copied to clipboard: " + value), null);
            return null;
        }
    }
}
