using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.Interfaces;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Prism.ViewModel;

namespace h.ae
{
  // The constructors of the code line's sequences (Container.CodeLineMarks.cs), which their callers and their
  // own GetFreshEnumerator use: the line, then the enumeration state in the order of the fields.
  internal static partial class Container
  {
    internal sealed partial class LevelNodesSequence
    {
      internal LevelNodesSequence(CodeLineViewModel @this, IEnumerator<TreeNodeViewModel> @enum, int pc, ITreeNode current)
      {
        this.@this = @this;
        this.@enum = @enum;
        this.pc = pc;
        this.current = current;
      }
    }

    internal sealed partial class LevelCodeLinesSequence
    {
      internal LevelCodeLinesSequence(CodeLineViewModel @this, IEnumerator<ITreeNode> @enum, int pc, CodeLineViewModel current)
      {
        this.@this = @this;
        this.@enum = @enum;
        this.pc = pc;
        this.current = current;
      }
    }

    internal sealed partial class LevelAnnotationsSequence
    {
      internal LevelAnnotationsSequence(CodeLineViewModel @this, int markedCount, FSharpRef<bool> started, FSharpRef<bool> stopped,
        IEnumerator<CodeLineViewModel> @enum, int pc, CodeLineAnnotation current)
      {
        this.@this = @this;
        this.markedCount = markedCount;
        this.started = started;
        this.stopped = stopped;
        this.@enum = @enum;
        this.pc = pc;
        this.current = current;
      }
    }
  }
}

namespace h.ae
{
  internal static partial class Container
  {
    // The code block's copy to the clipboard (CodeBlockViewModel.CopyToClipboardCommand): the text
    // of all its lines without the indentation they share. An empty block copies nothing.
    internal sealed partial class CodeBlockAction<TArg>
    {
      public override Unit Invoke(TArg arg)
      {
        if (global::System.Linq.Enumerable.Any(@_.codelines))
          global::System.Windows.Clipboard.SetText(global::System.Linq.Enumerable.First(@_.codelines).PrettySelectedCodeLinesText(true, false));
        return null;
      }
    }
  }
}
