/*
 * Supplies the function objects and lazy sequences used by code-line and type-definition view
 * models: label formatting with optional translation units, building UI elements when called,
 * option-value link registration, and the commands for marking and copying code lines. Three
 * sequences chain together: LevelNodesSequence yields the children of the current node's parent,
 * LevelCodeLinesSequence keeps only the code lines among them, and LevelAnnotationsSequence tags
 * each code line by where it sits relative to the marked lines. Each sequence keeps its progress
 * in a pc field across repeated GenerateNext calls, and Close disposes the inner enumerator if
 * enumeration stops early. The toggle command's can-execute check only permits marking while fewer
 * than two lines at the level are marked.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Vallavan.Basis;
using Vallavan.Index.Xliff;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.Interfaces;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Prism.ViewModel;
using static Vallavan.Prism.ViewModel.CodeColoringView;
using Vallavan.Semantics;
using Vallavan.Services.FeatureTelemetry;
using Vallavan.Syntax;
using Vallavan.Workspace;
using System;
using System.Collections.Generic;
using System.Windows;

namespace h.ae
{
  internal static partial class Container
  {
    internal sealed partial class FormatTypeDefinitionLabel : FSharpFunc<Tuple<string, FSharpOption<LabelAttributes>>, TextContent>
    {
      /// <summary>
      /// Turns a label and its optional attributes into UI text, passing workspace translation
      /// settings through to LabelFormatter.
      /// </summary>
      public override TextContent Invoke(Tuple<string, FSharpOption<LabelAttributes>> tupledArg)
      {
        var label = tupledArg.Item1;
        var labelAttributes = tupledArg.Item2;
        var isTranslating = this0.contents.IsTranslating;

        // Translate is called only while translation is on; otherwise the formatter receives an
        // empty block of translation units.
        var translationUnits = isTranslating
          ? this0.contents.Translate(label)
          : ReadOnlyMemory<Tuple<TranslationUnitMatch, ContextualizedXliffTranslationUnit>>.Empty;

        // The workspace is reached through a weak reference that is dereferenced separately for
        // the context and for each language. When abbreviated label types are on, text is cropped
        // with NewCropped(30) and the flag after it is false; otherwise all text is shown and that
        // flag is true.
        return TextContent.NewUI(LabelFormatter.format(new LabelFormatter.Options(
          MemoryManagement.Deref<WorkspaceViewModel>(@this.context.weakWorkspace).Context,
          this0.contents.TranslationId,
          label,
          labelAttributes,
          isTranslating,
          translationUnits,
          MemoryManagement.Deref<WorkspaceViewModel>(@this.context.weakWorkspace).Context.TranslationSourceLanguage,
          MemoryManagement.Deref<WorkspaceViewModel>(@this.context.weakWorkspace).Context.TranslationTargetLanguage,
          objectViewSettings.abbreviatedLabelTypes ? LabelFormatter.ShowText.NewCropped(30) : LabelFormatter.ShowText.All,
          !objectViewSettings.abbreviatedLabelTypes,
          LabelFormatter.TextUse.Message)));
      }
    }

    /// <summary>
    /// Wraps the view model's generate call as a unit-to-UIElement function, so the element is
    /// built only when the function is invoked.
    /// </summary>
    internal sealed class GenerateTypeDefinition : FSharpFunc<Unit, UIElement>
    {
      public TypeDefinitionViewModel @this;

      public override UIElement Invoke(Unit unitVar)
      {
        return this.@this.generate();
      }
    }

    /// <summary>
    /// Takes a unit argument and an option value, so it can be applied to each option value in
    /// turn.
    /// </summary>
    internal sealed class RegisterOptionValueLink : OptimizedClosures.FSharpFunc<Unit, OptionValue, Unit>
    {
      public TypeDefinitionViewModel @this;
      public ObjectElementViewModel typeOwner;

      public override Unit Invoke(Unit _arg2, OptionValue optionValue)
      {
        var identifier = optionValue.Identifier;
        // Option values without an identifier are skipped and no link is registered for them.
        if (identifier != null)
        {
          // The link is globalized through the view model's context first, then registered against
          // typeOwner in the workspace context.
          var link = this.@this.context.Globalize(Link.NewOptionValueLink(identifier));
          MemoryManagement.Deref<WorkspaceViewModel>(this.@this.context.weakWorkspace).Context.RegisterLink(link, typeOwner);
        }
        // F# unit is represented as null, which is why the action methods in this file return
        // null.
        return null;
      }
    }

    /// <summary>
    /// Defers to the code line's own render function, passing unit.
    /// </summary>
    internal sealed class RenderCodeLine : FSharpFunc<Unit, UIElement>
    {
      public CodeLine objectArg;
      internal RenderCodeLine(CodeLine objectArg)
      {
        this.objectArg = objectArg;
      }

      public override UIElement Invoke(Unit unitVar)
      {
        return objectArg.render.Invoke(null);
      }
    }

    internal sealed partial class LevelNodesSequence : GeneratedSequenceBase<ITreeNode>
    {
      public CodeLineViewModel @this;
      public IEnumerator<TreeNodeViewModel> @enum;
      /// <summary>
      /// 0 means not started, 1 means the enumerator was just obtained, 2 means an item was
      /// yielded, and 3 means finished.
      /// </summary>
      public int pc;
      public ITreeNode current;

      /// <summary>
      /// Returns 1 when current holds a new item and 0 when the sequence has ended.
      /// </summary>
      public override int GenerateNext(ref IEnumerable<ITreeNode> next)
      {
        var advance = true;
        switch (pc)
        {
          case 1:
            advance = false;
            break;
          case 2:
            break;
          case 3:
            this.current = null;
            return 0;
          default:
            // If the parent is missing or is not a TreeNodeViewModel, the sequence ends empty
            // without ever opening an enumerator.
            var parent = ((ITreeNode)@this).Parent;
            var parentNode = TypeOperations.castAsOrNull<TreeNodeViewModel>(parent);
            if (parentNode == null)
            {
              pc = 3;
              this.current = null;
              return 0;
            }
            // The enumerator runs over the parent's live Children collection, so the siblings seen
            // are those present at that moment.
            this.@enum = ((IEnumerable<TreeNodeViewModel>)parentNode.Children).GetEnumerator();
            pc = 1;
            break;
        }

        if (advance && @enum.MoveNext())
        {
          var child = @enum.Current;
          pc = 2;
          this.current = child;
          return 1;
        }

        // On exhaustion the enumerator is disposed and every field is cleared, so a finished
        // sequence holds no references to the tree.
        pc = 3;
        LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
        this.@enum = null;
        this.current = null;
        return 0;
      }

      /// <summary>
      /// pc is set to 3 before the enumerator is disposed, so the loop ends after one pass even if
      /// Dispose throws. An exception is unwrapped from RuntimeWrappedException when it arrives
      /// wrapped, and it is rethrown only after the state is reset.
      /// </summary>
      public override void Close()
      {
        Exception exception = null;

        while (pc != 3)
          try
          {
            if (pc != 0)
            {
              pc = 3;
              LanguagePrimitives.IntrinsicFunctions.Dispose(this.@enum);
            }
            pc = 3;
            this.current = null;
          }
          catch (Exception caught)
          {
            object obj = caught is System.Runtime.CompilerServices.RuntimeWrappedException ? ((System.Runtime.CompilerServices.RuntimeWrappedException)caught).WrappedException : caught;
            Exception unwrapped = (Exception)obj;
            exception = unwrapped;
          }

        if (exception != null) throw exception;
      }

      /// <summary>
      /// True only between the start and the end of enumeration, which are the only states where an
      /// enumerator can still be open.
      /// </summary>
      public override bool CheckClose => pc != 0 && pc != 3;

      [System.Diagnostics.DebuggerNonUserCode]
      public override ITreeNode LastGenerated => this.current;

      [System.Diagnostics.DebuggerNonUserCode]
      public override IEnumerator<ITreeNode> GetFreshEnumerator()
      {
        // Each fresh enumerator starts at pc 0 with the same view model, so every enumeration
        // rereads the parent's children.
        return new LevelNodesSequence(this.@this, null, 0, null);
      }
    }

    internal sealed partial class LevelCodeLinesSequence : GeneratedSequenceBase<CodeLineViewModel>
    {
      public CodeLineViewModel @this;
      public IEnumerator<ITreeNode> @enum;
      public int pc;
      public CodeLineViewModel current;

      public override int GenerateNext(ref IEnumerable<CodeLineViewModel> next)
      {
        var advance = true;
        switch (pc)
        {
          case 1:
            advance = false;
            break;
          case 2:
            break;
          case 3:
            this.current = null;
            return 0;
          default:
            // Builds on the LevelNodes sequence of the same view model, so it sees the same
            // sibling set.
            this.@enum = this.@this.LevelNodes.GetEnumerator();
            pc = 1;
            break;
        }

        if (advance)
        {
          // Non-code-line nodes are skipped inside a single call. For nodes [A code, B other, C
          // code], the first call yields A and the next call passes over B and yields C.
          while (@enum.MoveNext())
          {
            ITreeNode treeNode = @enum.Current;
            if (treeNode is CodeLineViewModel codeLine)
            {
              pc = 2;
              this.current = codeLine;
              return 1;
            }
          }
        }

        pc = 3;
        LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
        this.@enum = null;
        this.current = null;
        return 0;
      }

      public override void Close()
      {
        Exception exception = null;

        while (pc != 3)
          try
          {
            if (pc != 0)
            {
              pc = 3;
              LanguagePrimitives.IntrinsicFunctions.Dispose(this.@enum);
            }
            pc = 3;
            this.current = null;
          }
          catch (Exception caught)
          {
            object obj = caught is System.Runtime.CompilerServices.RuntimeWrappedException ? ((System.Runtime.CompilerServices.RuntimeWrappedException)caught).WrappedException : caught;
            Exception unwrapped = (Exception)obj;
            exception = unwrapped;
          }

        if (exception != null) throw exception;
      }

      public override bool CheckClose => pc != 0 && pc != 3;

      [System.Diagnostics.DebuggerNonUserCode]
      public override CodeLineViewModel LastGenerated => this.current;

      [System.Diagnostics.DebuggerNonUserCode]
      public override IEnumerator<CodeLineViewModel> GetFreshEnumerator()
      {
        return new LevelCodeLinesSequence(this.@this, null, 0, null);
      }
    }

    internal sealed partial class LevelAnnotationsSequence : GeneratedSequenceBase<CodeLineAnnotation>
    {
      public CodeLineViewModel @this;
      /// <summary>
      /// Snapshot of the level's marked count, taken when enumeration starts; changes made after
      /// that point do not affect the current pass.
      /// </summary>
      public int markedCount;
      /// <summary>
      /// started flips at the first marked line and stopped flips at the line that closes the
      /// marked range. Lines between the two are annotated Between.
      /// </summary>
      public FSharpRef<bool> started;
      public FSharpRef<bool> stopped;
      public IEnumerator<CodeLineViewModel> @enum;
      public int pc;
      public CodeLineAnnotation current;

      public override int GenerateNext(ref IEnumerable<CodeLineAnnotation> next)
      {
        var advance = true;
        switch (pc)
        {
          case 1:
            advance = false;
            break;
          case 2:
          case 3:
          case 4:
          case 5:
          case 6:
          case 7:
            break;
          case 8:
            this.current = null;
            return 0;
          default:
            this.markedCount = this.@this.LevelMarkedCount;
            this.started = new FSharpRef<bool>(false);
            this.stopped = new FSharpRef<bool>(false);
            this.@enum = this.@this.LevelCodeLines.GetEnumerator();
            pc = 1;
            break;
        }

        // Example with five lines where L2 and L4 are marked and markedCount is 2: L1 Unselected,
        // L2 First, L3 Between, L4 Last, L5 Unselected. Any marked line after stopped is set, such
        // as a third one, is annotated Unselected.
        if (advance && @enum.MoveNext())
        {
          CodeLineViewModel codeLine = @enum.Current;

          if (codeLine.IsMarked)
          {
            if (!started.contents)
            {
              started.contents = true;

              // With exactly one marked line, stopped is set at once, so no later line can be
              // annotated Between or Last.
              if (markedCount == 1)
              {
                stopped.contents = true;

                pc = 2;
                this.current = CodeLineAnnotation.NewSingle(codeLine);
                return 1;
              }

              pc = 3;
              this.current = CodeLineAnnotation.NewFirst(codeLine);
              return 1;
            }

            if (!stopped.contents)
            {
              stopped.contents = true;
              pc = 4;
              this.current = CodeLineAnnotation.NewLast(codeLine);
              return 1;
            }

            pc = 5;
            this.current = CodeLineAnnotation.NewUnselected(codeLine);
            return 1;
          }

          if (started.contents && !stopped.contents)
          {
            pc = 6;
            this.current = CodeLineAnnotation.NewBetween(codeLine);
            return 1;
          }

          pc = 7;
          this.current = CodeLineAnnotation.NewUnselected(codeLine);
          return 1;
        }

        // The end state clears the enumerator, both flags and the count, leaving only pc at 8.
        pc = 8;
        LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
        this.@enum = null;
        this.stopped = null;
        this.started = null;
        this.markedCount = 0;
        this.current = null;
        return 0;
      }

      public override void Close()
      {
        Exception exception = null;

        // Follows the same single-pass rule as the other Close methods, with 8 as the finished
        // state here.
        while (pc != 8)
          try
          {
            if (pc != 0)
            {
              pc = 8;
              LanguagePrimitives.IntrinsicFunctions.Dispose(this.@enum);
            }
            pc = 8;
            this.current = null;
          }
          catch (Exception caught)
          {
            object obj = caught is System.Runtime.CompilerServices.RuntimeWrappedException ? ((System.Runtime.CompilerServices.RuntimeWrappedException)caught).WrappedException : caught;
            Exception unwrapped = (Exception)obj;
            exception = unwrapped;
          }

        if (exception != null) throw exception;
      }

      public override bool CheckClose => pc != 0 && pc != 8;

      [System.Diagnostics.DebuggerNonUserCode]
      public override CodeLineAnnotation LastGenerated => this.current;

      [System.Diagnostics.DebuggerNonUserCode]
      public override IEnumerator<CodeLineAnnotation> GetFreshEnumerator()
      {
        // Fields are passed as zero or null, so the next GenerateNext rereads LevelMarkedCount and
        // builds new flags.
        return new LevelAnnotationsSequence(this.@this, 0, null, null, null, 0, null);
      }
    }

    internal sealed class IsSelectedAnnotation : FSharpFunc<CodeLineAnnotation, bool>
    {
      /// <summary>
      /// Holds no state, so a single shared instance is reused everywhere.
      /// </summary>
      internal static readonly IsSelectedAnnotation Instance = new IsSelectedAnnotation();

      public override bool Invoke(CodeLineAnnotation x)
      {
        return x.IsSelected;
      }
    }

    internal sealed class AnnotationCodeLine : FSharpFunc<CodeLineAnnotation, CodeLineViewModel>
    {
      internal static readonly AnnotationCodeLine Instance = new AnnotationCodeLine();

      public override CodeLineViewModel Invoke(CodeLineAnnotation x)
      {
        return x.CodeLine;
      }
    }

    /// <summary>
    /// Maps marked lines to 1 and others to 0, so summing the results over lines gives the number
    /// of marked lines.
    /// </summary>
    internal sealed class MarkedAsCount : FSharpFunc<CodeLineViewModel, int>
    {
      internal static readonly MarkedAsCount Instance = new MarkedAsCount();

      public override int Invoke(CodeLineViewModel cl)
      {
        if (cl.IsMarked) return 1;
        return 0;
      }
    }

    internal sealed class ToggleMarkedCanExecute : FSharpFunc<object, bool>
    {
      public CodeLineViewModel @this;

      public override bool Invoke(object _arg3)
      {
        // Unmarking is always allowed. An unmarked line can be marked only while fewer than two
        // are marked, so with a count of 2 this returns false.
        if (this.@this.IsMarked) return true;
        return (this.@this.LevelMarkedCount < 2);
      }
    }

    internal sealed class ToggleMarkedAction : FSharpFunc<object, Unit>
    {
      public CodeLineViewModel @this;

      public override Unit Invoke(object _arg4)
      {
        // Reads the backing field and writes through the IsMarked property, flipping the current
        // mark.
        this.@this.IsMarked = !(this.@this.isMarked);
        return null;
      }
    }

    internal sealed class CodeLineStartIndex : FSharpFunc<CodeLineViewModel, int>
    {
      internal static readonly CodeLineStartIndex Instance = new CodeLineStartIndex();

      /// <summary>
      /// Projects a code line to the start index of its Position.
      /// </summary>
      public override int Invoke(CodeLineViewModel cl)
      {
        Position position = cl.Position;
        return position.StartIndex;
      }
    }

    internal sealed class CopyCodeLinesAction : FSharpFunc<object, Unit>
    {
      public CodeLineViewModel @this;

      /// <summary>
      /// The command parameter is ignored. The view model is passed to a static helper with null as
      /// the second argument; the two commands below follow the same pattern.
      /// </summary>
      public override Unit Invoke(object _arg5)
      {
        global::af.ae.Container.CopySelectedCodeLines(@this, null);
        return null;
      }
    }

    internal sealed class CopyCodeLinesWithNumbersAction : FSharpFunc<object, Unit>
    {
      public CodeLineViewModel @this;

      public override Unit Invoke(object _arg6)
      {
        global::af.ae.Container.CopySelectedCodeLinesVariant(@this, null);
        return null;
      }
    }

    internal sealed class OpenCodeLinesAsTextFileAction : FSharpFunc<object, Unit>
    {
      public CodeLineViewModel @this;

      public override Unit Invoke(object _arg7)
      {
        global::af.ae.Container.OpenSelectedCodeLinesAsTextFile(@this, null);
        return null;
      }
    }

    internal sealed class CopyCodeLinesToNewWindowAction : FSharpFunc<object, Unit>
    {
      public CodeLineViewModel @this;

      public override Unit Invoke(object _arg8)
      {
        // Telemetry is triggered with the workspace id before the copy runs, so the event is
        // recorded even if the copy fails.
        FeatureTelemetry.Trigger(TelemetryEventKind.CodelineCopyToNewWindow, FSharpOption<WorkspaceId>.Some(MemoryManagement.Deref<WorkspaceViewModel>(this.@this.context.weakWorkspace).Context.Id), null, null);
        this.@this.CopySelectedTextAtLevelToNewWindow();

        return null;
      }
    }

    internal sealed partial class ClearMarksAction : FSharpFunc<object, Unit>
    {
      /// <summary>
      /// Holds the code-line view model that the action works on.
      /// </summary>
      public CodeLineViewModel @this;
    }
  }
}
