namespace Vallavan.Prism.ViewModel;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.FSharp.Core;

// A site notice's link, shown under its text in the notification.
public static partial class SiteNotices {
    /// <summary>
    ///   A line with the link's address; clicking it hands the address to <paramref name="browse"/>
    /// </summary>
    public static UIElement linkContent(FSharpFunc<Uri, Unit> browse, Uri link) {
        var hyperlink = new Hyperlink(new Run(link.ToString())) { NavigateUri = link };
        hyperlink.Click += (_, _) => browse.Invoke(link);
        return new TextBlock(hyperlink) { TextWrapping = TextWrapping.Wrap };
    }
}
