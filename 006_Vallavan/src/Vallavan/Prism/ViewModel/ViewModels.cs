/*
 * Turns filter text into item predicates for WPF collection views, and builds view models and
 * plain-text listings of package caches that the local workspace or other processes hold.
 * TextSearchViewModel makes one predicate each time FilterText changes. It offers that predicate
 * as an F# function, a Predicate and a FilterEventHandler, then raises FilterUpdated.
 * PackageHolderViewModel describes one holder, BlockedPackageViewModel lists the holders of one
 * package, and BlockingHolderViewModel lists the packages one holder blocks. Each one's
 * ToPlainText nests the text of the next. PackageDeleteState is a six-case union whose equality,
 * hashing and ordering use only its integer tag.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;
using Vallavan.Basis;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Serilog.Events;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;

[Serializable]
public sealed partial class TextSearchViewModel : Vallavan.Prism.Mvvm.ViewModels.ViewModel
{
    /// <summary>
    /// Receives the filter exceptions that tryCatchFilter reports.
    /// </summary>
    private Serilog.ILogger logger;
    /// <summary>
    /// Turns non-empty filter text into an item predicate. FilterText calls it once per text
    /// change, not once per item.
    /// </summary>
    private FSharpFunc<string, FSharpFunc<Object, bool>> filterGenerator;
    private FSharpEvent<TextSearchViewModel> filterUpdated;
    /// <summary>
    /// Counts the filter exceptions logged so far; tryCatchFilter stops logging once this reaches
    /// 3.
    /// </summary>
    private int loggedErrorCount;
    private string filterText;
    /// <summary>
    /// The current predicate. Filter, FilterEvent and every delegate below read it, so replacing it
    /// changes all of them at once.
    /// </summary>
    internal FSharpFunc<Object, bool> filterTorvalio;
    /// <summary>
    /// These two fields hold delegates bound to Filter and FilterEvent, assigned again on each text
    /// change and then announced through OnPropertiesChanged.
    /// </summary>
    private Predicate<Object> filterPredicate;
    private FilterEventHandler filterEventHandler;

    public string FilterText
    {
        get { return filterText; }
        set
        {
            // The predicate rebuild, property notices and event below run only when SetAndThen
            // returns true.
            if (SetAndThen(ref filterText, value, nameof(FilterText)))
            {
                // Null or empty text switches filtering off: accept passes every item, and
                // filterGenerator is not called.
                if (string.IsNullOrEmpty(filterText))
                {
                    filterTorvalio = FSharpFunc<Object, bool>.FromConverter(accept);
                }
                else
                {
                    // The generator runs here once per change, so work on the text is not repeated
                    // per item. An exception thrown here is not caught by tryCatchFilter.
                    FSharpFunc<Object, bool> filter = filterGenerator.Invoke(filterText);

                    this.filterTorvalio = FSharpFunc<Object, bool>.FromConverter(input =>
                    {
                        // Each item test goes through tryCatchFilter, so a filter that throws on
                        // an item shows that item instead of letting the exception reach the view.
                        Boolean accepted = this.tryCatchFilter(filter, input);

                        return accepted;
                    });
                }

                filterPredicate = Filter;
                filterEventHandler = FilterEvent;

                // Bindings on these properties read the new predicate and delegates after this
                // notice.
                OnPropertiesChanged(nameof(Filter), nameof(FilterTorvalio), nameof(FilterPredicate),
                    nameof(FilterEventHandler));
                // Raised after the property notices, so FilterUpdated subscribers already find the
                // new predicate in place.
                filterUpdated.Trigger(this);
            }
        }
    }

    public FSharpFunc<Object, bool> FilterTorvalio
    {
        get { return filterTorvalio; }
    }

    public Predicate<Object> FilterPredicate
    {
        get { return filterPredicate; }
    }

    public FilterEventHandler FilterEventHandler
    {
        get { return filterEventHandler; }
    }

    /// <summary>
    /// Fits the CollectionViewSource.Filter event: it sets Accepted from the current predicate for
    /// each item the view offers.
    /// </summary>
    public void FilterEvent(Object sender, FilterEventArgs e)
    {
        e.Accepted = filterTorvalio.Invoke(e.Item);
    }

    /// <summary>
    /// Same test as FilterEvent, in the shape used for Predicate&lt;object&gt;.
    /// </summary>
    public bool Filter(Object cand)
    {
        return this.filterTorvalio.Invoke(cand);
    }

    public IEvent<FSharpHandler<TextSearchViewModel>, TextSearchViewModel> FilterUpdated
    {
        get { return filterUpdated.Publish; }
    }

    /// <summary>
    /// The pass-all predicate that FilterText installs for empty text.
    /// </summary>
    internal bool accept(Object _arg1)
    {
        return true;
    }

    /// <summary>
    /// Runs one item through the filter and turns any exception into acceptance.
    /// </summary>
    internal bool tryCatchFilter(FSharpFunc<object, bool> filter, object input)
    {
        bool accepted;
        try
        {
            accepted = filter.Invoke(input);
        }
        catch (System.Exception ex)
        {
            System.Exception exc = ex;

            // Only the first three failures are logged. A filter that throws on each of 10,000
            // items writes 3 entries, yet every one of those items is still accepted.
            if (this.loggedErrorCount < 3)
            {
                this.logger.Error(exc, "First-time error in text search view model filtering.", Array.Empty<object>());
                this.loggedErrorCount = this.loggedErrorCount + 1;
            }

            accepted = true;
        }

        return accepted;
    }
}

[Serializable]
public sealed partial class PackageHolderViewModel
{
    private string title;
    /// <summary>
    /// Identity string made by the factories below: "local|&lt;workspace&gt;" or
    /// "foreign|&lt;instance id&gt;|&lt;pid&gt;|&lt;summary&gt;".
    /// </summary>
    internal string key;
    private bool isThisPrism;
    private string glyph;
    private FSharpList<PackageHolderDetailViewModel> details;

    /// <summary>
    /// Builds a header line at the given indent, then one "Key: Value" line per detail, two spaces
    /// deeper. With indent "  ", title "W" and a local holder the result is "  W (this Prism)" and
    /// then "    Workspace: W", joined by Environment.NewLine with no trailing newline.
    /// </summary>
    public string ToPlainText(string indent)
    {
        string forPrismGlyph = isThisPrism ? "this Prism" : "another process";
        string headerLine = indent + title + " (" + forPrismGlyph + ")";
        var newLines = ListModule.Append(
            ListModule.Singleton(headerLine),
            ListModule.Map(
                FSharpFunc<PackageHolderDetailViewModel, string>.FromConverter(detail =>
                    indent + "  " + detail.Key + ": " + detail.Value), details));
        return StringModule.Concat(Environment.NewLine, newLines);
    }

    /// <summary>
    /// The workspace path serves as key part, title and sole detail. isThisPrism is true, so
    /// ToPlainText labels it "this Prism".
    /// </summary>
    public static PackageHolderViewModel OfLocalWorkspace(string workspace)
    {
        return new PackageHolderViewModel($"local|{workspace}", workspace, "\uE8B7", true,
            ListModule.OfArray(new PackageHolderDetailViewModel[]
                { new("Workspace", workspace) }));
    }

    /// <summary>
    /// Describes a foreign process that pins a package cache, with a glyph chosen from its host and
    /// one detail line per field the owner carries.
    /// </summary>
    public static PackageHolderViewModel OfPinOwner(PackageCacheLocks.PinOwner owner)
    {
        // A missing host or an unlisted host name gets the fallback glyph. Both MCP host kinds
        // share one glyph.
        var glyph = (owner.Host?.Value) switch
        {
            "desktop" => "\uE7C4",
            "mcp-http" => "\uE968",
            "mcp-stdio" => "\uE968",
            "cli" => "\uE756",
            _ => "\uE9F3"
        };
        // Each optional owner field becomes Some detail or null, which F# uses for None. Running
        // since is the start time in local time with a fixed yyyy-MM-dd HH:mm:ss format.
        var detailOptions = ListModule.OfArray(new FSharpOption<PackageHolderDetailViewModel>[]
        {
            owner.ProcessName is { Value: var processName }
                ? FSharpOption<PackageHolderDetailViewModel>.Some(new PackageHolderDetailViewModel("Process", processName))
                : null,
            owner.ProcessId is { Value: var processId }
                ? FSharpOption<PackageHolderDetailViewModel>.Some(
                    new PackageHolderDetailViewModel("PID", processId.ToString(CultureInfo.InvariantCulture)))
                : null,
            owner.Port is { Value: var port }
                ? FSharpOption<PackageHolderDetailViewModel>.Some(
                    new PackageHolderDetailViewModel("Port", port.ToString(CultureInfo.InvariantCulture)))
                : null,
            owner.Workspace is { Value: var workspace }
                ? FSharpOption<PackageHolderDetailViewModel>.Some(new PackageHolderDetailViewModel("Workspace", workspace))
                : null,
            owner.Mode is { Value: var mode }
                ? FSharpOption<PackageHolderDetailViewModel>.Some(new PackageHolderDetailViewModel("Command", mode))
                : null,
            owner.StartedUtc is { Value: var startedUtc }
                ? FSharpOption<PackageHolderDetailViewModel>.Some(new PackageHolderDetailViewModel("Running since",
                    startedUtc.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss")))
                : null
        });
        // Choose with the identity function drops the Nones and keeps the order: Process, PID,
        // Port, Workspace, Command, Running since.
        var details = ListModule.Choose(
            FSharpFunc<FSharpOption<PackageHolderDetailViewModel>, FSharpOption<PackageHolderDetailViewModel>>
                .FromConverter(option => option),
            detailOptions);
        // A missing instance id or PID becomes an empty segment. Instance "a", PID 42 and summary
        // "S" give "foreign|a|42|S", and an owner with neither gives "foreign|||S".
        var ownerKey = owner.ProcessInstanceId is { Value: var instanceId } ? instanceId : "";
        var pidKey = owner.ProcessId is { Value: var pid } ? pid.ToString(CultureInfo.InvariantCulture) : null;
        return new PackageHolderViewModel($"foreign|{ownerKey}|{pidKey ?? ""}|{owner.Summary}", owner.Summary, glyph,
            false, details);
    }
}

[Serializable]
public sealed partial class BlockedPackageViewModel
{
    internal string publisher;
    internal FSharpList<PackageHolderViewModel> holders;
    internal string displayName;
    internal string cacheKey;

    public BlockedPackageViewModel(string displayName, string publisher, string cacheKey, FSharpList<PackageHolderViewModel> holders)
    {
        this.displayName = displayName;
        this.publisher = publisher;
        this.cacheKey = cacheKey;
        this.holders = holders;
    }

    /// <summary>
    /// Lists the package as "publisher - displayName", then its cache key indented two spaces, then
    /// each holder's text at a two-space indent.
    /// </summary>
    public string ToPlainText()
    {
        // Each holder adds its header plus its details, so one holder with two details adds three
        // lines.
        var holderLines = ListModule.Map(
            FSharpFunc<PackageHolderViewModel, string>.FromConverter(holder => holder.ToPlainText("  ")), holders);
        var newLines = ListModule.Append(
            FSharpList<string>.Cons(publisher + " - " + displayName,
                ListModule.Singleton("  " + cacheKey)), holderLines);
        return StringModule.Concat(Environment.NewLine, newLines);
    }
}

/// <summary>
/// Groups what one holder blocks, the reverse of BlockedPackageViewModel, which groups the holders
/// of one package.
/// </summary>
[Serializable]
public sealed class BlockingHolderViewModel
{
    internal FSharpList<BlockedPackageViewModel> packages;
    internal PackageHolderViewModel holder;

    public BlockingHolderViewModel(PackageHolderViewModel holder, FSharpList<BlockedPackageViewModel> packages)
    {
        this.holder = holder;
        this.packages = packages;
    }

    /// <summary>
    /// Chooses singular or plural from the list length: 1 gives "1 package", while 0 and 3 give "0
    /// packages" and "3 packages".
    /// </summary>
    public string PackageCountText
    {
        get
        {
            int count = packages.Length;
            switch (count)
            {
                case 1:
                    return "1 package";
                default:
                    return $"{count.ToString(CultureInfo.InvariantCulture)} packages";
            }
        }
    }

    /// <summary>The holder and the packages it blocks, as the in-use window shows it (ToPlainText).</summary>
    public string PlainText => this.ToPlainText();

    /// <summary>
    /// Puts the holder's text first with no indent, then each package's block. Every block lists
    /// that package's own holders, so this holder can appear again inside it.
    /// </summary>
    public string ToPlainText()
    {
        var packageLines = ListModule.Map(
            FSharpFunc<BlockedPackageViewModel, string>.FromConverter(package => package.ToPlainText()), packages);
        var newLines = ListModule.Append(ListModule.Singleton(holder.ToPlainText("")), packageLines);
        return StringModule.Concat(Environment.NewLine, newLines);
    }
}

/// <summary>
/// This is a tag-only union whose six cases are singletons. Equality, hashing and ordering all
/// compare only the tag, so the order Idle &lt; Deleting &lt; Blocked &lt; Failed &lt;
/// ConfirmingDelete &lt; PendingDelete follows the tags.
/// </summary>
[Serializable]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
[RequireQualifiedAccess]
public sealed class PackageDeleteState : IEquatable<PackageDeleteState>, IStructuralEquatable,
    IComparable<PackageDeleteState>, IComparable, IStructuralComparable
{
    /// <summary>
    /// Case number 0 to 5, fixed at construction. Equality, hashing, ordering and the Is*
    /// properties all read only this.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly Int32 _tag;

    /// <summary>
    /// One shared instance per case. The static properties always return these, yet Equals compares
    /// tags, so any other instance with the same tag is also equal.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PackageDeleteState _unique_Idle = new PackageDeleteState(0);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PackageDeleteState _unique_Deleting = new PackageDeleteState(1);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PackageDeleteState _unique_Blocked = new PackageDeleteState(2);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PackageDeleteState _unique_Failed = new PackageDeleteState(3);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PackageDeleteState _unique_ConfirmingDelete = new PackageDeleteState(4);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PackageDeleteState _unique_PendingDelete = new PackageDeleteState(5);

    /// <summary>
    /// The tag must stay within 0 to 5. Any other value would match none of the Is* properties.
    /// </summary>
    internal PackageDeleteState(Int32 tag) { _tag = tag; }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static PackageDeleteState Idle
    {
        [DebuggerNonUserCode]
        get { return _unique_Idle; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Boolean IsIdle
    {
        [DebuggerNonUserCode]
        get { return _tag == 0; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static PackageDeleteState Deleting
    {
        [DebuggerNonUserCode]
        get { return _unique_Deleting; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Boolean IsDeleting
    {
        [DebuggerNonUserCode]
        get { return _tag == 1; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static PackageDeleteState Blocked
    {
        [DebuggerNonUserCode]
        get { return _unique_Blocked; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Boolean IsBlocked
    {
        [DebuggerNonUserCode]
        get { return _tag == 2; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static PackageDeleteState Failed
    {
        [DebuggerNonUserCode]
        get { return _unique_Failed; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Boolean IsFailed
    {
        [DebuggerNonUserCode]
        get { return _tag == 3; }
    }

    /// <summary>The user is being asked whether the package is to be deleted.</summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static PackageDeleteState ConfirmingDelete
    {
        [DebuggerNonUserCode]
        get { return _unique_ConfirmingDelete; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Boolean IsConfirmingDelete
    {
        [DebuggerNonUserCode]
        get { return _tag == 4; }
    }

    /// <summary>The delete is confirmed and waits out its undo window before the wipe starts.</summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static PackageDeleteState PendingDelete
    {
        [DebuggerNonUserCode]
        get { return _unique_PendingDelete; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Boolean IsPendingDelete
    {
        [DebuggerNonUserCode]
        get { return _tag == 5; }
    }

    /// <summary>
    /// The raw case number, as in Idle 0 through PendingDelete 5.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Int32 Tag
    {
        [DebuggerNonUserCode]
        get { return _tag; }
    }

    /// <summary>
    /// Uses F# structured %A formatting so the debugger shows the case by name.
    /// </summary>
    [SpecialName, DebuggerNonUserCode]
    internal object __DebugDisplay()
    {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<PackageDeleteState, string>>(
            new PrintfFormat<FSharpFunc<PackageDeleteState, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
    }

    /// <summary>
    /// Shows the number, not the case name: Blocked prints as "PackageDeleteState { Tag = 2 }".
    /// </summary>
    public override string ToString()
    {
        return "PackageDeleteState { Tag = " + Tag + " }";
    }

    /// <summary>
    /// A null argument sorts before any state, so x.CompareTo(null) returns 1.
    /// </summary>
    public Int32 CompareTo(PackageDeleteState obj)
    {
        if ((PackageDeleteState)this != null)
        {
            if ((PackageDeleteState)obj != null)
            {
                int _tag = this._tag;
                int _tag2 = obj._tag;
                if (_tag == _tag2)
                {
                    return 0;
                }

                // Tags run 0 to 5, so the difference is always between -5 and 5 and cannot
                // overflow; callers should test only the sign.
                return _tag - _tag2;
            }

            return 1;
        }

        if ((PackageDeleteState)obj != null)
        {
            return -1;
        }

        return 0;
    }

    /// <summary>
    /// Casts to PackageDeleteState, so an argument of any other type throws InvalidCastException.
    /// </summary>
    public Int32 CompareTo(Object obj)
    {
        return CompareTo((PackageDeleteState)obj);
    }

    /// <summary>
    /// Same ordering as CompareTo(PackageDeleteState); the comparer is not consulted.
    /// </summary>
    public Int32 CompareTo(Object obj, IComparer comp)
    {
        PackageDeleteState packageDeleteState = (PackageDeleteState)obj;
        if ((PackageDeleteState)this != null)
        {
            if ((PackageDeleteState)obj != null)
            {
                int _tag = this._tag;
                int _tag2 = packageDeleteState._tag;
                if (_tag == _tag2)
                {
                    return 0;
                }

                return _tag - _tag2;
            }

            return 1;
        }

        if ((PackageDeleteState)obj != null)
        {
            return -1;
        }

        return 0;
    }

    /// <summary>
    /// The hash is the tag itself, 0 to 5, and it matches Equals because both use only the tag.
    /// </summary>
    public Int32 GetHashCode(IEqualityComparer comp)
    {
        if ((PackageDeleteState)this != null)
        {
            return _tag;
        }

        return 0;
    }

    public sealed override Int32 GetHashCode()
    {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// The comparer is not consulted; two states are equal exactly when their tags match.
    /// </summary>
    public Boolean Equals(PackageDeleteState obj, IEqualityComparer comp)
    {
        if ((PackageDeleteState)this != null)
        {
            if ((PackageDeleteState)obj != null)
            {
                int _tag = this._tag;
                int _tag2 = obj._tag;
                return _tag == _tag2;
            }

            return false;
        }

        return (PackageDeleteState)obj == null;
    }

    /// <summary>
    /// Returns false for null or any other type instead of throwing.
    /// </summary>
    public Boolean Equals(Object obj, IEqualityComparer comp)
    {
        PackageDeleteState packageDeleteState = this;
        PackageDeleteState packageDeleteState2 = obj as PackageDeleteState;
        if (packageDeleteState2 != null)
        {
            return packageDeleteState.Equals(packageDeleteState2, comp);
        }

        return false;
    }

    public Boolean Equals(PackageDeleteState obj)
    {
        if ((PackageDeleteState)this != null)
        {
            if ((PackageDeleteState)obj != null)
            {
                int _tag = this._tag;
                int _tag2 = obj._tag;
                return _tag == _tag2;
            }

            return false;
        }

        return (PackageDeleteState)obj == null;
    }

    /// <summary>
    /// Unlike CompareTo(object), a foreign type gives false here rather than an exception.
    /// </summary>
    public sealed override Boolean Equals(Object obj)
    {
        PackageDeleteState packageDeleteState = obj as PackageDeleteState;
        if (packageDeleteState != null)
        {
            return Equals(packageDeleteState);
        }

        return false;
    }
}
