/*
 * A page action item's title, description, and icon glyph with its font family. Each is held in an
 * internal field and assigned through a write-only property that passes the value to Set.
 */
using Microsoft.FSharp.Core;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace Vallavan.Prism.ViewModel;
using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

#nullable enable

[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed class PageActionItemViewModel : ViewModel
{
    internal string? title;
    internal string? description;

    internal string? iconGlyph;
    internal FontFamily? iconFontFamily;

    public string? Title { set => this.Set(ref this.title, value); }
    public string? Description { set => this.Set(ref this.description, value); }

    public string? IconGlyph { set => this.Set(ref this.iconGlyph, value); }
    public FontFamily? IconFontFamily { set => this.Set(ref this.iconFontFamily, value); }
}
