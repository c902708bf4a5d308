namespace Vallavan.Prism.ViewModel;

using System;

/// <summary>A node of the translation language picker: a language (TranslationLanguageViewModel) or the blank entry.</summary>
[Serializable]
public abstract class TranslationTreeNodeViewModel : Vallavan.Prism.Mvvm.ViewModels.ViewModel
{
}

/// <summary>The picker's blank entry: no translation language chosen.</summary>
[Serializable]
public sealed class BlankTranslationLanguageViewModel : SelectableTranslationLanguageViewModel
{
}
