namespace Vallavan.Prism.ViewModel;

using System;

/// <summary>A node of the translation language picker: a language (TranslationLanguageViewModel) or the blank entry (BlankTranslationLanguageViewModel.cs).</summary>
[Serializable]
public abstract class TranslationTreeNodeViewModel : Vallavan.Prism.Mvvm.ViewModels.ViewModel
{
}
