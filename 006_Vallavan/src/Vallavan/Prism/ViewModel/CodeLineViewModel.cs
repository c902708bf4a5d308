using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm.Interfaces;
using Vallavan.Services.FeatureTelemetry;
using Vallavan.Services.WorkspaceQuery.Highlighting;
using Vallavan.Syntax;
using Vallavan.Workspace;
using LineClosures = global::h.ae.Container;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// One line of a procedure's or trigger's body as the code display draws it (CodeChunkView): its
/// colored runs (Line, from CodeColoringView), whether the user marked it, and how it sits in the
/// marked range of the lines at its level (MarkingType, the margin glyph). At most two lines of a
/// level are marked, the start and the end of a range; the commands copy the range's text, open it
/// in a text file or a code fragment window, and clear the marks.
/// </summary>
[Serializable]
public sealed class CodeLineViewModel : ObjectElementViewModel
{
    internal CodeColoringView.CodeLine line;
    internal bool isMarked;
    internal LineMarkingType markingType;
    internal CodeChunkViewModel chunk;
    internal bool isSkipped;
    internal string notes = string.Empty;

    public CodeLineViewModel(ObjectContextViewModel context, CodeColoringView.CodeLine line)
    {
        this.context = context;
        this.line = line;
    }

    public override bool IsHeader => false;

    /// <summary>The line's colored runs, text and numbers.</summary>
    public CodeColoringView.CodeLine Line => line;

    /// <summary>The chunk the line is drawn in, when the lines are drawn in chunks.</summary>
    public CodeChunkViewModel Chunk
    {
        get => chunk;
        internal set => chunk = value;
    }

    /// <summary>The line's number in its object; null for a line that has none.</summary>
    public int? LineNo => line.ObjectLineNo > 0 ? line.ObjectLineNo : null;

    /// <summary>Whether the row stands for code left out of a fragment.</summary>
    public bool IsSkipped
    {
        get => isSkipped;
        internal set => isSkipped = value;
    }

    /// <summary>Text shown (and copied) before the line's code.</summary>
    public string Notes
    {
        get => notes;
        internal set => Set(ref notes, value ?? string.Empty);
    }

    /// <summary>Where the line starts and ends in its object's source (the end inclusive).</summary>
    public Position Position => new Position(line.ObjectLineNo, 0, line.StartPos, Math.Max(line.StartPos, line.StopPos) - 1);

    public override FSharpOption<Position> TryPosition => FSharpOption<Position>.Some(Position);

    public override FSharpValueOption<int> TryStopIndex => FSharpValueOption<int>.NewValueSome(line.StopPos);

    /// <summary>Where the line starts in its object's source: the key its mark is registered under.</summary>
    public FSharpOption<int> AbsoluteStartIndex => FSharpOption<int>.Some(line.StartPos);

    internal IMemorySafeWorkspaceService Workspace => MemoryManagement.Deref<WorkspaceViewModel>(context.workspace).Context;

    public LineMarkingType MarkingType
    {
        get => markingType;
        internal set => Set(ref markingType, value);
    }

    /// <summary>
    /// Marking or unmarking a line registers it with the workspace (so the marks outlive the view
    /// when the settings remember them) and works out the marking of every line at its level anew.
    /// </summary>
    public bool IsMarked
    {
        get => isMarked;
        set
        {
            if (!Set(ref isMarked, value))
                return;
            IMemorySafeWorkspaceService workspace = Workspace;
            Vallavan.Services.FeatureTelemetry.FeatureTelemetry.Trigger(value ? TelemetryEventKind.MarkCodeline : TelemetryEventKind.ClearCodeline,
                FSharpOption<WorkspaceId>.Some(workspace.Id), null, null);
            FSharpOption<int> start = AbsoluteStartIndex;
            if (start != null)
                workspace.RegisterCodeLineMark(context.DefinedInObject, start.Value, value);
            LevelCalculateMarkingTypes();
        }
    }

    /// <summary>The nodes at the line's level: its parent's children, the line among them.</summary>
    public IEnumerable<ITreeNode> LevelNodes => new LineClosures.LevelNodesSequence(this, null, 0, null);

    /// <summary>The code lines at the line's level, in order.</summary>
    public IEnumerable<CodeLineViewModel> LevelCodeLines => new LineClosures.LevelCodeLinesSequence(this, null, 0, null);

    /// <summary>How many lines at the line's level are marked.</summary>
    public int LevelMarkedCount => SeqModule.Map(LineClosures.MarkedAsCount.Instance, LevelCodeLines).Sum();

    /// <summary>Each line at the line's level with where it sits in the marked range.</summary>
    public IEnumerable<CodeLineAnnotation> LevelAnnotations => new LineClosures.LevelAnnotationsSequence(this, 0, null, null, null, 0, null);

    /// <summary>The lines in the marked range at the line's level; this line alone when none is marked.</summary>
    public IEnumerable<CodeLineViewModel> LevelSelectedCodeLines
    {
        get
        {
            List<CodeLineViewModel> selected = SeqModule.Map(LineClosures.AnnotationCodeLine.Instance, SeqModule.Filter(LineClosures.IsSelectedAnnotation.Instance, LevelAnnotations)).ToList();
            return selected.Count > 0 ? selected : new List<CodeLineViewModel> { this };
        }
    }

    /// <summary>Gives every line at the level the marking of its place in the marked range.</summary>
    internal void LevelCalculateMarkingTypes()
    {
        foreach (CodeLineAnnotation annotation in LevelAnnotations.ToList())
        {
            annotation.CodeLine.MarkingType = annotation.Tag switch
            {
                CodeLineAnnotation.Tags.Single => LineMarkingType.Single,
                CodeLineAnnotation.Tags.First => LineMarkingType.First,
                CodeLineAnnotation.Tags.Between => LineMarkingType.Between,
                CodeLineAnnotation.Tags.Last => LineMarkingType.Last,
                _ => LineMarkingType.None,
            };
        }
    }

    /// <summary>
    /// Takes back the marks the workspace holds for the lines at this line's level (the view was
    /// built anew) and works out their marking.
    /// </summary>
    public void LevelCalculateCodeLineProperties()
    {
        IMemorySafeWorkspaceService workspace = Workspace;
        foreach (CodeLineViewModel codeLine in LevelCodeLines.ToList())
        {
            FSharpOption<int> start = codeLine.AbsoluteStartIndex;
            bool marked = start != null && workspace.IsCodeLineMarkRegistered(codeLine.context.DefinedInObject, start.Value);
            codeLine.Set(ref codeLine.isMarked, marked, nameof(IsMarked));
        }
        LevelCalculateMarkingTypes();
    }

    /// <summary>
    /// The text of the selected lines (all lines at the level with allLines), without the
    /// indentation they share; with lineNumbers each line starts with its number in the object.
    /// </summary>
    public string PrettySelectedCodeLinesText(bool allLines, bool lineNumbers)
    {
        List<CodeLineViewModel> lines = (allLines ? LevelCodeLines : LevelSelectedCodeLines).ToList();
        List<string> texts = lines.Select(codeLine => codeLine.line.Text).ToList();
        IEnumerable<int> indents = SeqModule.Map(LineClosures.IndentOf.Instance, SeqModule.Filter(LineClosures.IsNotEmpty.Instance, texts));
        int minIndent = indents.Any() ? indents.Min() : 0;
        var strip = new LineClosures.StripIndent(minIndent);
        int numberWidth = lines.Count == 0 ? 0 : lines.Max(codeLine => codeLine.line.ObjectLineNo).ToString().Length;
        var sb = new StringBuilder();
        var append = new LineClosures.AppendLineTo(sb);
        for (int index = 0; index < lines.Count; index++)
        {
            string text = strip.Invoke(texts[index]);
            string number = lines[index].line.ObjectLineNo.ToString().PadLeft(numberWidth);
            append.Invoke(!lineNumbers ? text : text.Length == 0 ? number : number + "  " + text);
        }
        return sb.ToString();
    }

    /// <summary>The declaration the line's code belongs to: the parent of its code block (where a title
    /// holds the block, an expression's, the block itself, made at its declaration's node path).</summary>
    internal ITreeNode Declaration
    {
        get
        {
            ITreeNode parent = ((ITreeNode)this).Parent;
            return parent is CodeBlockViewModel block && ((ITreeNode)block).Parent is ObjectElementViewModel ? ((ITreeNode)block).Parent : parent;
        }
    }

    private void OpenInNewWindow(IEnumerable<CodeLineViewModel> lines, string text) =>
        Workspace.WorkspaceDialogService.CodeFragmentWindow(
            ListModule.OfSeq(lines.Cast<ITreeNode>()), Declaration ?? this, text);

    /// <summary>Opens the selected lines' text in a code fragment window.</summary>
    public void CopySelectedTextAtLevelToNewWindow() =>
        OpenInNewWindow(LevelSelectedCodeLines, PrettySelectedCodeLinesText(false, false));

    /// <summary>Opens the text of all lines at the level (the whole code block) in a code fragment window.</summary>
    public void CopyAllTextAtLevelToNewWindow() =>
        OpenInNewWindow(LevelCodeLines, PrettySelectedCodeLinesText(true, false));

    /// <summary>Shows the line in the object's source view.</summary>
    public void Dereference() => Workspace.GoToPositionInSourceView(line.StartPos);

    /// <summary>Marks or unmarks the line; a third line of a level can't be marked.</summary>
    public IRelayCommand<object> ToggleMarkedCommand =>
        Command.Sync<object>(new LineClosures.ToggleMarkedAction { @this = this }, FSharpOption<FSharpFunc<object, bool>>.Some(new LineClosures.ToggleMarkedCanExecute { @this = this }));

    public IRelayCommand<object> ClearMarksCommand => Command.Sync<object>(new LineClosures.ClearMarksAction { @this = this }, null);

    public IRelayCommand<object> CopyToClipboardCommand => Command.Sync<object>(new LineClosures.CopyCodeLinesAction { @this = this }, null);

    public IRelayCommand<object> CopyWithLineNumbersToClipboardCommand => Command.Sync<object>(new LineClosures.CopyCodeLinesWithNumbersAction { @this = this }, null);

    public IRelayCommand<object> OpenAsTextFileCommand => Command.Sync<object>(new LineClosures.OpenCodeLinesAsTextFileAction { @this = this }, null);

    public IRelayCommand<object> CopyToNewWindowCommand => Command.Sync<object>(new LineClosures.CopyCodeLinesToNewWindowAction { @this = this }, null);

    public IRelayCommand<object> DereferenceCommand => Command.Sync<object>(new LineClosures.DereferenceCodeLine { @this = this }, null);

    public override string ToString() => line.Text;
}
