namespace Vallavan.Prism.Mvvm;

/// <summary>Which button closed a content dialog; None when it was closed without a choice.</summary>
public enum ContentDialogResult
{
    None,
    Primary,
    Secondary,
}

/// <summary>The button a content dialog focuses by default.</summary>
public enum ContentDialogButton
{
    None,
    Primary,
    Secondary,
    Close,
}
