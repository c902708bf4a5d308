using System.ComponentModel;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;

namespace Vallavan.Prism.Mvvm.ViewModels.Windows;

/// <summary>How the palette groups the hits of a search.</summary>
public enum SearchPaletteGroupBy
{
    None,
    Module,
    Namespace,
    Object,
    ObjectType,
    Kind,
}

/// <summary>What a group of hits is: search results, pinned entries (shortcuts, recents), a group of the grouping, or help.</summary>
public enum SearchPaletteGroupKind
{
    Default,
    Pinned,
    Group,
    Help,
}

/// <summary>A hit that puts a filter token into the query when chosen.</summary>
public sealed record SearchPaletteToken(string Token);

/// <summary>A hit that starts the query with a prefix (">" commands, ":" lines, "prism:" paths...).</summary>
public sealed record SearchPalettePrefix(string Prefix);

/// <summary>A hit that starts a free text search of the code for the text.</summary>
public sealed record SearchPaletteCodeSearch(string Text);

/// <summary>A hit that shows more of a search's results than it was cut short at.</summary>
public sealed record SearchPaletteShowMore;

/// <summary>The object a member hit belongs to, as the hit's second line shows it.</summary>
[Serializable]
public sealed class SearchPaletteOwner
{
    public SearchPaletteOwner(string ns, string type, string id, string name)
    {
        this.Namespace = ns;
        this.Type = type;
        this.Id = id;
        this.Name = name;
    }

    public SearchPaletteOwner(string type, string id, string name)
    {
        this.Type = type;
        this.Id = id;
        this.Name = name;
    }

    /// <summary>The owner's namespace; null when it has none or it is not known.</summary>
    public string Namespace { get; }

    public string Type { get; }

    /// <summary>The owner's id as text; null for objects without ids.</summary>
    public string Id { get; }

    public string Name { get; }

    public override string ToString() => string.Join(" ", new[] { this.Type, this.Id, this.Name }.Where(part => !string.IsNullOrEmpty(part)));
}

/// <summary>One insight about a member the palette shows beside it.</summary>
[Serializable]
public sealed class SearchPaletteInsight
{
    public SearchPaletteInsight(string text, System.Windows.Input.ICommand command)
    {
        this.Text = text;
        this.Command = command;
    }

    /// <summary>What the insight says ("Commits", "Modifies Customer, Vendor"...).</summary>
    public string Text { get; }

    /// <summary>Shows the insight's details; null when there are none to show.</summary>
    public System.Windows.Input.ICommand Command { get; }

    public override string ToString() => this.Text;
}

/// <summary>How much a member is used, as the palette measured it.</summary>
[Serializable]
public sealed class SearchPaletteUsage
{
    public SearchPaletteUsage(int count, bool isComplete)
    {
        this.Count = count;
        this.IsComplete = isComplete;
    }

    /// <summary>How many usages were found.</summary>
    public int Count { get; }

    /// <summary>Whether every usage was counted (false: the count stopped at its time limit, so there may be more).</summary>
    public bool IsComplete { get; }

    public override string ToString() => this.IsComplete ? this.Count.ToString(System.Globalization.CultureInfo.InvariantCulture) : this.Count.ToString(System.Globalization.CultureInfo.InvariantCulture) + "+";
}

/// <summary>
/// What the palette knows about a member hit beyond its name: its insights, whether it reaches itself
/// (a cycle) and how to show the cycle, and how much it is used. Filled in as the answers arrive;
/// FadeIn asks the row to fade the late answers in.
/// </summary>
public sealed class SearchPaletteInsights : ViewModel
{
    internal List<SearchPaletteInsight> items = new List<SearchPaletteInsight>();
    internal bool? reachesItself;
    internal bool callsItself;
    internal string cycle;
    internal string cycleAction;
    internal System.Windows.Input.ICommand cycleCommand;
    internal SearchPaletteUsage usage;
    internal string usageToolTip;
    internal bool isRequested;
    internal bool fadeIn;

    /// <summary>The key the insights are known by (object symbol and member key); null when the member has none.</summary>
    public SearchPaletteInsights(object key) => this.Key = key;

    public object Key { get; }

    public bool ChecksUsages { get; set; }

    public List<SearchPaletteInsight> Items { get => this.items; set => this.Set(ref this.items, value); }

    /// <summary>Whether the member reaches itself through its calls; null while not known.</summary>
    public bool? ReachesItself { get => this.reachesItself; set => this.Set(ref this.reachesItself, value); }

    public bool CallsItself { get => this.callsItself; set => this.Set(ref this.callsItself, value); }

    public string Cycle { get => this.cycle; set => this.Set(ref this.cycle, value); }

    public string CycleAction { get => this.cycleAction; set => this.Set(ref this.cycleAction, value); }

    public System.Windows.Input.ICommand CycleCommand { get => this.cycleCommand; set => this.Set(ref this.cycleCommand, value); }

    public SearchPaletteUsage Usage { get => this.usage; set => this.Set(ref this.usage, value); }

    public string UsageToolTip { get => this.usageToolTip; set => this.Set(ref this.usageToolTip, value); }

    public bool IsRequested { get => this.isRequested; set => this.Set(ref this.isRequested, value); }

    public bool FadeIn { get => this.fadeIn; set => this.Set(ref this.fadeIn, value); }
}

/// <summary>
/// One row of the palette: its name (with the matched character positions highlighted), a detail,
/// an icon key, the shortcut it has, and the target it stands for (an object, a path, a command, a
/// token or prefix to put into the query...).
/// </summary>
public sealed partial class SearchPaletteHit
{
    public SearchPaletteHit(string name, string detail, object icon, int[] highlights, object target, string shortcut)
    {
        this.Name = name;
        this.Detail = detail;
        this.Icon = icon;
        this.Highlights = highlights ?? Array.Empty<int>();
        this.Target = target;
        this.Shortcut = shortcut;
    }

    public string Name { get; }

    public string Detail { get; }

    /// <summary>The icon's key: a name, or the object type of an object hit.</summary>
    public object Icon { get; }

    public int[] Highlights { get; }

    public object Target { get; }

    public string Shortcut { get; }

    /// <summary>The width of the name column, so the names of a group line up; NaN for the default.</summary>
    public double NameWidth { get; set; } = double.NaN;

    public SearchPaletteOwner Owner { get; set; }

    public string Kind { get; set; }

    public string ObjectName { get; set; }

    /// <summary>The path of the hit's object (its prism path, or the path's text).</summary>
    public object ObjectPath { get; set; }

    public IReadOnlyList<ObjectPillViewModel> Pills { get; set; }

    public SearchPaletteInsights Insights { get; set; }

    /// <summary>Where the hit's object comes from: its module (publisher, name and version); empty when not known.</summary>
    public string Location { get; set; }

    /// <summary>What kind of module the hit's object is in (the workspace's own, a package...); null when not known.</summary>
    public object ModuleSource { get; set; }

    /// <summary>An object hit's id as text, shown in its own column; null for objects without ids and for other hits.</summary>
    public string DetailNumber { get; set; }

    /// <summary>Whether the hit's object is bookmarked.</summary>
    public bool IsBookmarked { get; set; }

    /// <summary>Whether the hit's object was visited before (it is in the history).</summary>
    public bool IsHistoric { get; set; }

    public override string ToString() => this.Name;
}

/// <summary>A titled group of hits; Found is how many the search found (more than shown when it was cut short).</summary>
public sealed class SearchPaletteGroup
{
    public SearchPaletteGroup(string title, List<SearchPaletteHit> hits, bool isCollapsible, int found, SearchPaletteGroupKind kind = SearchPaletteGroupKind.Default)
    {
        this.Title = title;
        this.Hits = hits;
        this.IsCollapsible = isCollapsible;
        this.Found = found;
        this.Kind = kind;
    }

    public string Title { get; }

    public List<SearchPaletteHit> Hits { get; }

    public bool IsCollapsible { get; }

    public int Found { get; }

    public SearchPaletteGroupKind Kind { get; }
}

/// <summary>What a search gives: its groups, and a message to show (null for none).</summary>
public sealed class SearchPaletteResults
{
    public SearchPaletteResults(List<SearchPaletteGroup> groups, string message)
    {
        this.Groups = groups;
        this.Message = message;
    }

    public List<SearchPaletteGroup> Groups { get; }

    public string Message { get; }

    public static SearchPaletteResults Empty { get; } = new SearchPaletteResults(new List<SearchPaletteGroup>(), null);
}

/// <summary>One search the palette asks for: the query text, how to group, how many pages more to show, and whether only pinned hits are wanted.</summary>
public sealed record SearchPaletteRequest(string Query, SearchPaletteGroupBy GroupBy, int More, bool Pinned);

/// <summary>
/// The search palette: the filter tokens and the typed text make its query; each change (and
/// Refresh) runs the search it was made with, cancelling the one before, and shows the results.
/// </summary>
public sealed class SearchPaletteViewModel : ViewModel
{
    internal readonly Func<SearchPaletteRequest, CancellationToken, SearchPaletteResults> search;
    internal FSharpList<string> tokens;
    internal string text = "";
    internal SearchPaletteGroupBy groupBy;
    internal int more;
    internal bool pinned;
    internal SearchPaletteResults results = SearchPaletteResults.Empty;
    internal CancellationTokenSource running;

    public SearchPaletteViewModel(Func<SearchPaletteRequest, CancellationToken, SearchPaletteResults> search, FSharpList<string> initialTokens)
    {
        this.search = search;
        this.tokens = initialTokens ?? FSharpList<string>.Empty;
    }

    public FSharpList<string> Tokens
    {
        get => this.tokens;
        set => this.SetAndRefresh(ref this.tokens, value ?? FSharpList<string>.Empty);
    }

    public string Text
    {
        get => this.text;
        set => this.SetAndRefresh(ref this.text, value ?? "");
    }

    /// <summary>The tokens and the text as one query, separated by spaces.</summary>
    public string FullQuery => string.Join(" ", this.tokens.Append(this.text).Where(part => part.Length > 0));

    public SearchPaletteGroupBy GroupBy
    {
        get => this.groupBy;
        set => this.SetAndRefresh(ref this.groupBy, value);
    }

    /// <summary>How many times the user asked for more hits.</summary>
    public int More
    {
        get => this.more;
        set => this.SetAndRefresh(ref this.more, value);
    }

    public bool Pinned
    {
        get => this.pinned;
        set => this.SetAndRefresh(ref this.pinned, value);
    }

    public SearchPaletteResults Results => this.results;

    /// <summary>Goes to what a chosen hit stands for; the dialog that shows the palette sets it.</summary>
    public Func<SearchPaletteHit, Task> Open { get; set; }

    internal void SetAndRefresh<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
    {
        if (this.Set(ref field, value, propertyName))
        {
            this.OnPropertyChanged(nameof(this.FullQuery));
            this.Refresh();
        }
    }

    /// <summary>Runs the search for the current query, cancelling the search before it.</summary>
    public void Refresh()
    {
        var cts = new CancellationTokenSource();
        Interlocked.Exchange(ref this.running, cts)?.Cancel();
        var request = new SearchPaletteRequest(this.FullQuery, this.groupBy, this.more, this.pinned);
        try
        {
            var found = this.search(request, cts.Token);
            if (!cts.IsCancellationRequested)
                this.Set(ref this.results, found ?? SearchPaletteResults.Empty, nameof(this.Results));
        }
        catch (OperationCanceledException) when (cts.IsCancellationRequested)
        {
            // A newer query took over.
        }
    }
}
