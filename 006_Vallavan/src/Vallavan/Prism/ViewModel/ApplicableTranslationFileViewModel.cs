using System;
using Vallavan.FileSystem;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// A translation file (XLIFF) that applies to a module: where it is, and the module it comes from
/// (the module itself for a file in its own Translations folder).
/// </summary>
[Serializable]
public sealed class ApplicableTranslationFileViewModel : Mvvm.ViewModels.ViewModel
{
    internal FilePath sourcePath;
    internal WorkspaceModuleViewModel sourceModule;
    internal WorkspaceModuleViewModel module;

    public ApplicableTranslationFileViewModel(FilePath sourcePath, WorkspaceModuleViewModel sourceModule, WorkspaceModuleViewModel module)
    {
        this.sourcePath = sourcePath;
        this.sourceModule = sourceModule;
        this.module = module;
    }

    public string Path => sourcePath.Name;

    /// <summary>Whether the file comes from another module than the one it applies to.</summary>
    internal bool isExternalTranslation() => !ReferenceEquals(sourceModule, module);
}
