namespace Vallavan.Prism.ViewModel;

/// <summary>
/// The translation language picker's empty entry: no translation shown. It carries no tag, so it
/// is never a language (IsBlank tells it apart).
/// </summary>
[System.Serializable]
public sealed class BlankTranslationLanguageViewModel : SelectableTranslationLanguageViewModel
{
}
