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

    internal TranslationLanguageViewModel targetLanguage;

    /// <summary>
    /// The language the file translates into: the target-language of its first &lt;file&gt;
    /// element, read once (an empty tag when the file cannot be read or names none).
    /// </summary>
    public TranslationLanguageViewModel TargetLanguage =>
        targetLanguage ??= new TranslationLanguageViewModel(new Vallavan.Basis.LanguageTag(readTargetLanguage(sourcePath.Name)), false, true);

    internal static string readTargetLanguage(string path)
    {
        try
        {
            using var reader = System.Xml.XmlReader.Create(path, new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Ignore });
            while (reader.Read())
            {
                if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == "file")
                    return reader.GetAttribute("target-language") ?? "";
            }
        }
        catch (System.Exception ex) when (ex is System.IO.IOException or System.Xml.XmlException or System.UnauthorizedAccessException)
        {
        }
        return "";
    }

    /// <summary>Whether the file comes from another module than the one it applies to.</summary>
    internal bool isExternalTranslation() => !ReferenceEquals(sourceModule, module);
}
