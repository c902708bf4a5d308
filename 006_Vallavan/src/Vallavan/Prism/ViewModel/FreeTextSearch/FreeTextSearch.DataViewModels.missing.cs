using System.Windows.Input;
using Microsoft.FSharp.Core;
using Vallavan.Semantics;

namespace Vallavan.Prism.ViewModel.FreeTextSearch;

// The members of the free text search's rows that FreeTextSearch.DataViewModels.cs reads or overrides and no
// base holds: a row's name, declaration and navigation, and the module and object rows' keys and links.
public abstract partial class FtsDataViewModel
{
    /// <summary>The row's name: the name its link gives, when it has one.</summary>
    public virtual string Name => Link?.Value.Name;

    /// <summary>The declaration the row stands for; none for module, object and line rows.</summary>
    public virtual FSharpOption<DeclarationReference> DeclarationReference => null;

    /// <summary>Goes to the row's link.</summary>
    public virtual ICommand NavigateCommand =>
        Command.Sync<object>(FuncConvert.FromAction<object>(_ =>
        {
            if (Link != null)
                workspace.Navigator.GoTo(new LinkNavigationOptions(Link.Value, null, null));
        }), null);
}

public sealed partial class ModuleFtsDataViewModel
{
    public override UsageForest.Key Key => key;

    /// <summary>A module row links to nothing (its navigation opens the module).</summary>
    public override FSharpOption<Link> Link => null;

    public override string Name => details.Name;
}

public sealed partial class ObjectFtsDataViewModel
{
    public override UsageForest.Key Key => key;

    public override FSharpOption<Link> Link => FSharpOption<Link>.Some(link);
}

public sealed partial class FreeTextSearchDataflow
{
    /// <summary>The search the options ask for: their pattern in the objects their scope accepts, up to their line limit.</summary>
    public FreeTextSearchDataflow(FreeTextSearchOptions options)
        : this(new Vallavan.Services.WorkspaceQuery.TextQuery(options.Context.Symbols, options.LinePattern, options.IsCaseSensitive, options.ObjectScope, options.MaxLineCount, options.CancellationToken, options.Logger))
    {
    }
}

public sealed partial class CodePreviewLine
{
    public CodePreviewLine(int number, string text, bool isMatch, bool isOtherMatch)
    {
        this.number = number;
        this.text = text;
        this.isMatch = isMatch;
        this.isOtherMatch = isOtherMatch;
    }

    public int Number => this.number;

    public string Text => this.text;

    public bool IsMatch => this.isMatch;

    public bool IsOtherMatch => this.isOtherMatch;

    /// <summary>
    /// The lines of the source around the line at <paramref name="position"/>: contextLines lines
    /// before and after it, numbered from 1; the line itself is the match, the lines at the other
    /// positions are the other matches.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<CodePreviewLine> Around(string source, int position, Microsoft.FSharp.Collections.FSharpList<int> others, int contextLines)
    {
        source ??= "";
        var starts = new System.Collections.Generic.List<int> { 0 };
        for (int i = 0; i < source.Length; i++)
            if (source[i] == '\n') starts.Add(i + 1);
        int LineOf(int at)
        {
            int index = starts.BinarySearch(System.Math.Clamp(at, 0, source.Length));
            return index >= 0 ? index : ~index - 1;
        }
        int match = LineOf(position);
        var otherLines = new System.Collections.Generic.HashSet<int>(System.Linq.Enumerable.Select(others, LineOf));
        int first = System.Math.Max(0, match - contextLines);
        int last = System.Math.Min(starts.Count - 1, match + contextLines);
        for (int line = first; line <= last; line++)
        {
            int start = starts[line];
            int end = line + 1 < starts.Count ? starts[line + 1] : source.Length;
            yield return new CodePreviewLine(line + 1, source.Substring(start, end - start).TrimEnd('\r', '\n'), line == match, line != match && otherLines.Contains(line));
        }
    }
}
