/*
 * Holds one navigation menu entry's state for binding: its page kind, text, normal and selected
 * icons, badges, selection and expansion flags, the data context handed to its page, and an
 * optional item count. Setters go through Set so bindings see each change. HasDataItemCount and
 * HasData are raised together with the count they depend on. IsErrorKind and PageType are computed
 * from the kind on each read.
 */
using FSharp.SystemTextJson;
using Microsoft.FSharp.Core;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

namespace Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;
using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

#nullable enable

[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed class PageNavigationItemViewModel : ViewModel
{
    internal PrismPageKind kind;
    internal string? title;
    internal string? description;

    internal string? iconGlyph;
    internal FontFamily? iconFontFamily;

    internal string? selectedIconGlyph;
    internal FontFamily? selectedIconFontFamily;

    internal bool isExpanded;
    /// <summary>
    /// NavigationWindowViewModel also writes this field directly through Set when the current page
    /// changes, so it can change without the IsSelected setter.
    /// </summary>
    internal bool isSelected;

    internal bool hasBorder;

    /// <summary>
    /// SelectPageByKind also writes this field directly.
    /// </summary>
    internal object? dataContext;

    /// <summary>
    /// Null means no count is known.
    /// </summary>
    internal int? dataItemCount;

    /// <summary>Made for the page resolver the navigation window finds its pages' types with.</summary>
    public PageNavigationItemViewModel(ResolvePageType resolvePageType) => this.resolvePageType = resolvePageType;

    internal ResolvePageType resolvePageType;
    internal string? automationId;
    internal bool isFooterItem;

    public PrismPageKind PageKind { get => this.kind; set => this.Set(ref this.kind, value); }

    /// <summary>The name UI automation finds the item by.</summary>
    public string? AutomationId { get => this.automationId; set => this.Set(ref this.automationId, value); }

    internal PageActivityStatus activityStatus;

    /// <summary>The mark the item shows for its page's work (busy, done, failed), hidden when there is none.</summary>
    public PageActivityStatus ActivityStatus { get => this.activityStatus; set => this.Set(ref this.activityStatus, value); }

    /// <summary>Whether the item stands at the foot of the menu, apart from the main list (Settings).</summary>
    public bool IsFooterItem { get => this.isFooterItem; set => this.Set(ref this.isFooterItem, value); }

    internal bool hasError;
    internal bool hasWarning;

    /// <summary>Whether the page's badge shows that it holds errors (the diagnostics page).</summary>
    public bool HasError { get => this.hasError; set => this.Set(ref this.hasError, value); }

    /// <summary>Whether the page's badge shows that it holds warnings.</summary>
    public bool HasWarning { get => this.hasWarning; set => this.Set(ref this.hasWarning, value); }

    /// <summary>
    /// True only for the Diagnostics kind.
    /// </summary>
    public bool IsErrorKind => this.kind is PrismPageKind.Diagnostics;

    public string? Title { get => this.title; set => this.Set(ref this.title, value); }
    public string? Description { get => this.description; set => this.Set(ref this.description, value); }

    public string? IconGlyph { get => this.iconGlyph; set => this.Set(ref this.iconGlyph, value); }
    public FontFamily? IconFontFamily { get => this.iconFontFamily; set => this.Set(ref this.iconFontFamily, value); }

    public string? SelectedIconGlyph { get => this.selectedIconGlyph; set => this.Set(ref this.selectedIconGlyph, value); }
    public FontFamily? SelectedIconFontFamily { get => this.selectedIconFontFamily; set => this.Set(ref this.selectedIconFontFamily, value); }

    /// <summary>
    /// This write-only shortcut sets one glyph for both the normal and the selected state, and each
    /// raises its own property name. DefaultIconFontFamily does the same for the font.
    /// </summary>
    public string? DefaultIconGlyph { set { this.Set(ref this.iconGlyph, value, nameof(this.IconGlyph)); this.Set(ref this.selectedIconGlyph, value, nameof(this.SelectedIconGlyph)); } }
    public FontFamily? DefaultIconFontFamily { set { this.Set(ref this.iconFontFamily, value, nameof(this.IconFontFamily)); this.Set(ref this.selectedIconFontFamily, value, nameof(this.SelectedIconFontFamily)); } }

    /// <summary>
    /// Looked up in PrismPages.types by the current kind on every read.
    /// </summary>
    public Type PageType => PrismPages.types[this.kind];

    public bool HasBorder { get => this.hasBorder; set => this.Set(ref this.hasBorder, value); }
    public bool IsExpanded { get => this.isExpanded; set => this.Set(ref this.isExpanded, value); }
    public bool IsSelected { get => this.isSelected; set => this.Set(ref this.isSelected, value); }
    public object? DataContext { get => this.dataContext; set => this.Set(ref this.dataContext, value); }
    /// <summary>
    /// HasDataItemCount and HasData depend only on the count, so they are raised only when
    /// SetAndThen reports a change.
    /// </summary>
    public int? DataItemCount { get => this.dataItemCount; set { if (this.SetAndThen(ref this.dataItemCount, value)) { this.RaisePropertyChanged(nameof(this.HasDataItemCount)); this.RaisePropertyChanged(nameof(this.HasData)); } } }
    public bool HasDataItemCount => this.dataItemCount is not null;
    /// <summary>
    /// Null gives true, 3 gives true, and 0 or any negative count gives false.
    /// </summary>
    public bool HasData => this.dataItemCount is null || this.dataItemCount > 0;

    /// <summary>
    /// Returns the title, which may be null.
    /// </summary>
    public override string? ToString() => this.title;
}
