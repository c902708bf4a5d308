namespace Vallavan.Prism.ViewModel
{
    // The settings' readings of the stored labels: a label that does not parse reads as the
    // setting's default (the same default its string setting stores).

    public static partial class TextSearchKindSetting
    {
        public static Vallavan.Basis.TextSearchKind parseOrDefault(string literal) =>
            tryParse(literal) is { } kind ? kind.Value : Vallavan.Basis.TextSearchKind.SubstringWithWildcards;
    }

    public static partial class ImmediateInsightButtonStyleSetting
    {
        public static Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle parseOrDefault(string literal) =>
            tryParse(literal) is { } style ? style.Value : Vallavan.Prism.Mvvm.ViewModels.Al.Object.ImmediateInsightButtonStyle.Name;
    }
}
