namespace Vallavan.Prism.Mvvm.ViewModels.Pages;

/// <summary>The badge a page's navigation item shows for work it runs: none, busy, done, failed, or asking for a decoration.</summary>
public enum PageActivityStatus
{
    Hidden,
    Busy,
    Success,
    Failure,
    DecorationRequested,
}

/// <summary>One setting the settings page offers: its title, where it is (the section path), and the name of the control that edits it.</summary>
[Serializable]
public sealed record SettingEntry(string Title, string Location, string ComponentName);

/// <summary>A page that lists the settings it offers, so the search palette can find them.</summary>
public interface ISettingsCatalog
{
    IReadOnlyList<SettingEntry> Settings { get; }
}

/// <summary>Resolves the page (view) type a page kind is shown with.</summary>
public delegate Type ResolvePageType(PrismPageKind kind);
