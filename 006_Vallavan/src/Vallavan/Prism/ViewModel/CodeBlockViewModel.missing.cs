using System;
using System.Collections.Generic;
using System.Linq;
using Vallavan.Prism.Mvvm.ViewModels.Tree;

namespace Vallavan.Prism.ViewModel;

// The constructors that ProcedureViewModel and TriggerViewModel call and ViewModels.Type.cs leaves
// out: a code block holds a body's lines, and the lines drawn together in chunks of at most
// CodeChunkViewModel.MaxLines (each line knows its chunk, so selecting a line selects it there).
public sealed partial class CodeBlockViewModel
{
    public CodeBlockViewModel(ObjectContextViewModel context, List<CodeLineViewModel> codelines)
    {
        this.context = context;
        this.codelines = codelines;
        var chunks = new List<TreeNodeViewModel>();
        for (int start = 0; start < codelines.Count; start += CodeChunkViewModel.MaxLines)
            chunks.Add(new CodeChunkViewModel(context, codelines.Skip(start).Take(CodeChunkViewModel.MaxLines).ToArray()));
        this.Chunks = chunks;
    }
}

public sealed partial class CodeChunkViewModel
{
    public CodeChunkViewModel(ObjectContextViewModel context, CodeLineViewModel[] lines)
    {
        this.context = context;
        this.lines = lines;
        this.selectedLine = -1;
        foreach (CodeLineViewModel line in lines)
            line.Chunk = this;
    }
}
