using System;
using System.Collections.Immutable;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.Index.Symbol;
using Vallavan.FileSystem;
using Vallavan.Semantics;
using Vallavan.Workspace;
using Vallavan.Syntax;
using Vallavan.Services.WorkspaceQuery;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels;

namespace Vallavan.Prism.ViewModel.FreeTextSearch;
using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;


public abstract partial class FtsDataViewModel : ViewModel
{
    internal IMemorySafeWorkspaceService workspace;

    public abstract UsageForest.Key Key { get; }
    public abstract FSharpOption<Link> Link { get; }
    public abstract string GetClipboardLine(bool isDiagnostic);

    /// <summary>
    /// Only text-line rows count as results; module, object and declaration rows group them.
    /// </summary>
    public bool IsResult => this is LineFtsDataViewModel;
}


public sealed partial class ModuleFtsDataViewModel : FtsDataViewModel
{
    /// <summary>
    /// This hides the base workspace field, so setting one leaves the other unset.
    /// </summary>
    internal new IMemorySafeWorkspaceService workspace;
    internal Guid moduleId;
    internal UsageForest.Key key;
    internal Module details;

    public override ICommand NavigateCommand =>
        Command.Sync<object>(_ => workspace.SelectModule(moduleId));

    public override string GetClipboardLine(bool isDiagnostic)
    {
        if (isDiagnostic)
            return $"[Module] {details.Publisher} {Name}";
        else
            return $"{details.Publisher} {Name}";
    }
}


public sealed partial class ObjectFtsDataViewModel : FtsDataViewModel
{
    internal new IMemorySafeWorkspaceService workspace;
    internal Link link;
    internal UsageForest.Key key;
    internal QualifiedObjectReference objectReference;

    public ObjectType Type => objectReference.Object.Type;
    public int TypeSortOrder => objectReference.Object.Type.SortOrder();

    public override string Name
    {
        get
        {
            var qualifiedName = ReferenceExtensions.TryQualifiedName(objectReference.Object.Reference);
            // Without a qualified name there is no display name and null is returned.
            if (!qualifiedName.IsSome) return null;
            var identifiers = qualifiedName.Value.Identifiers;
            // The last identifier is the object's own name; earlier ones qualify it.
            return identifiers[identifiers.Length - 1].Name;
        }
    }

    public int? ObjectId
    {
        get
        {
            var symbols = workspace.Symbols;
            var symbol = link.TryContextFreeObjectSymbol(symbols);
            if (!symbol.IsSome) return null;
            var id = symbols.Id(symbol.Value);
            // Null when the link maps to no context-free symbol or the symbol has no id.
            return id.IsSome ? id.Value : null;
        }
    }

    public override string GetClipboardLine(bool isDiagnostic)
    {
        if (isDiagnostic)
            return "[Object] " + objectReference.Object.Type.ToString() + " " + Name;
        else
            return objectReference.Object.Type.ToString() + " " + Name;
    }
}


public sealed class DeclarationFtsDataViewModel : FtsDataViewModel
{
    internal UsageForest.Key key;
    internal DeclarationReference globalDeclRef;
    internal Link local;
    internal Link link;

    public override UsageForest.Key Key => key;
    public override FSharpOption<Link> Link => FSharpOption<Link>.Some(link);

    public HeaderVisualStyle HeaderVisualStyle => HeaderVisualStyleMapExtensions.toHeaderVisualStyle(globalDeclRef);

    public string Kind => local.Kind;
    public int LocalKey => key.LocalSortKey;
    public override string Name => local.Name;
    public override FSharpOption<DeclarationReference> DeclarationReference => FSharpOption<DeclarationReference>.Some(globalDeclRef);

    public override string GetClipboardLine(bool isDiagnostic)
    {
        if (isDiagnostic)
            return $"[Declaration/{local.Kind}] {Name}";
        else
            return $"{local.Kind} {Name}";
    }
}


public sealed class LineFtsDataViewModel : FtsDataViewModel
{
    internal int objectSymbol;
    internal Link link;
    internal FSharpValueOption<int> lineNo;
    internal UsageForest.Key key;
    internal FSharpValueOption<bool> isSkipped;
    internal string line;
    
    public override UsageForest.Key Key => key;
    public override FSharpOption<Link> Link => FSharpOption<Link>.Some(link);

    /// <summary>
    /// Links that do not localize to a code line report position zero.
    /// </summary>
    public int Position => link.Localize is Vallavan.Semantics.Link.CodeLineLink p ? p.Item : 0;
    public string Line => line;
    public int ObjectSymbol => objectSymbol;
    public int? LineNo => lineNo.IsSome ? lineNo.Value : null;
    /// <summary>
    /// An absent skip flag is treated as not skipped.
    /// </summary>
    public bool IsSkipped => isSkipped.IsSome && isSkipped.Value == true;
    public int LocalKey => key.LocalSortKey;

    public override string GetClipboardLine(bool isDiagnostic)
    {
        if (isDiagnostic)
        {
            var sortKey = link.Key;
            // The detailed skipped form needs sort key, line number and skip flag all present;
            // otherwise the shorter tags below are used.
            if (sortKey != null && lineNo.IsSome && isSkipped.IsSome)
            {
                if (isSkipped.Value)
                    return "[Text/L#" + lineNo.Value.ToString(CultureInfo.InvariantCulture) + "@" + sortKey.Value.ToString(CultureInfo.InvariantCulture) + "↷] " + line;
                return "[Text] " + line;
            }
            return IsSkipped ? "[Text/↷] " + line : "[Text] " + line;
        }
        else
        {
            if (lineNo.IsSome)
            {
                // Invariant culture keeps line numbers free of group separators, e.g. "L#1234".
                var number = lineNo.Value.ToString(CultureInfo.InvariantCulture);
                if (IsSkipped)
                    return "L#" + number + "↷ " + line;
                return "L#" + number + " " + line;
            }
            // A row with neither line number nor text copies as an empty string.
            return line ?? "";
        }
    }
}


public sealed class FreeTextSearchOptions
{
    private readonly IMemorySafeWorkspaceService context;
    private readonly string linePattern;
    private readonly bool isCaseSensitive;
    /// <summary>
    /// Receives an object symbol and decides whether that object is searched.
    /// </summary>
    private readonly FSharpFunc<int, bool> objectScope;
    private readonly int maxLineCount;
    private readonly CancellationToken cancellationToken;
    private readonly ILogger logger;

    public FreeTextSearchOptions(
        IMemorySafeWorkspaceService context,
        string linePattern,
        bool isCaseSensitive,
        FSharpFunc<int, bool> objectScope,
        int maxLineCount,
        CancellationToken cancellationToken,
        ILogger logger)
    {
        this.context = context;
        this.linePattern = linePattern;
        this.isCaseSensitive = isCaseSensitive;
        this.objectScope = objectScope;
        this.maxLineCount = maxLineCount;
        this.cancellationToken = cancellationToken;
        this.logger = logger;
    }

    public IMemorySafeWorkspaceService Context => context;
    public string LinePattern => linePattern;
    public bool IsCaseSensitive => isCaseSensitive;
    public FSharpFunc<int, bool> ObjectScope => objectScope;
    public int MaxLineCount => maxLineCount;
    public CancellationToken CancellationToken => cancellationToken;
    public ILogger Logger => logger;

    /// <summary>
    /// Lists every property by name, including the cancellation
    /// token and logger.
    /// </summary>
    public override string ToString() =>
        "FreeTextSearchOptions { Context = " + Context
            + "; LinePattern = " + LinePattern
            + "; IsCaseSensitive = " + IsCaseSensitive
            + "; ObjectScope = " + ObjectScope
            + "; MaxLineCount = " + MaxLineCount
            + "; CancellationToken = " + CancellationToken
            + "; Logger = " + Logger + " }";
}


#if OTHER_VERSION // another version of the scope options (All, Classes, Enums); the built copies are Vallavan.Prism.ViewModel.SearchScopeEnum and SearchScopeOption (FindCodeLines.cs), whose scopes every caller names
public enum SearchScopeEnum
{
    All     = 0,
    Classes = 1,
    Enums   = 2
}

public sealed class SearchScopeOption
{
    internal string title;
    internal SearchScopeEnum scope;
    internal string description;

    public SearchScopeOption(string title, SearchScopeEnum scope, string description)
    {
        this.title = title;
        this.scope = scope;
        this.description = description;
    }

    public string Title => title;
    public string Description => description;
    public SearchScopeEnum Scope => scope;

    public static FSharpList<SearchScopeOption> All { get; } =
        ListModule.OfArray(new[]
        {
            new SearchScopeOption("All", SearchScopeEnum.All, "Find lines matching pattern in all objects"),
            new SearchScopeOption("Classes", SearchScopeEnum.Classes, "Find lines matching pattern in classes"),
            new SearchScopeOption("Enums", SearchScopeEnum.Enums, "Find lines matching pattern in enums")
        });
}
#endif

/// <summary>
/// Thin pass-through over the text query so the view sees only its progress counters, candidates,
/// completion and result stream.
/// </summary>
public sealed partial class FreeTextSearchDataflow
{
    internal TextQuery inner;

    public FreeTextSearchDataflow(TextQuery inner)
    {
        this.inner = inner;
    }

    /// <summary>
    /// Results and counters only begin to change after Start.
    /// </summary>
    public void Start() => inner.Start();

    public ProgressIndex Progress => inner.Progress;
    public int LineCount => inner.LineCount;
    public int SearchedObjectCount => inner.SearchedObjectCount;
    public int DroppedLineCount => inner.DroppedLineCount;
    public int RealizedLineCount => inner.RealizedLineCount;
    public int MaxLineCount => inner.MaxLineCount;
    public IImmutableSet<int> CandidateObjects => inner.CandidateObjects;
    public IImmutableList<int> SortedCandidateObjects => inner.SortedCandidateObjects;
    public IImmutableSet<CompilationUnitInfo> CompilationUnits => inner.CompilationUnits;
    public Task Completion => inner.Completion;
    public IObservable<Link> Results => inner.Results;
}

public sealed class ObjectTypeChipViewModel : ViewModel
{
    internal FSharpFunc<Unit, Unit> onToggled;
    internal ObjectType objectType;
    internal int count;
    internal bool isChecked;

    internal ObjectTypeChipViewModel(FSharpFunc<Unit, Unit> onToggled)
    {
        this.onToggled = onToggled;
    }

    public string ToolTip
    {
        get
        {
            // A single line reads "1 line"; other counts use invariant group separators, e.g.
            // "1,234 lines", and zero gives "0 lines".
            var countTxt = count == 1 ? "1 line" : string.Format(CultureInfo.InvariantCulture, "{0:N0}", count) + " lines";
            return objectType.ToTitleString() + ": " + countTxt;
        }
    }

    public bool IsChecked
    {
        get => isChecked;
        set
        {
            // The callback runs only when the value really changes, so re-setting the same state
            // does not refilter.
            if (SetAndThen(ref isChecked, value, "IsChecked"))
            {
                onToggled.Invoke(null);
            }
        }
    }
}
