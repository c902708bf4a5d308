/*
 * Turns a stream of containers into display lines: formatContainers groups runs of containers
 * around a driving container, createLines cuts the result at newline containers into CodeLine
 * objects, and numberLines assigns object and procedure line numbers. Every step is a lazy
 * iterator, so the StringBuilder in debugContainers and the line-number fields are only written
 * while the sequence is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel
{
  public static partial class CodeFormatter
  {
    static bool commentContainer(Container container) =>
      container is Container.CommentContainer
        ? true
        : false;

    static bool positionedContainer(Container container) =>
      GetPosition(container) is not null
        ? true
        : false;

    /// <summary>
    /// Collects containers into lineContainers until a NewlineContainer arrives, so the caller's
    /// list receives the containers before the first newline.
    /// </summary>
    static IEnumerable<CodeLine> createLines(
      this PipeLine @this,
      bool showComments, QualifiedObjectReference owner, IEnumerable<Container> containers,
      List<Container> lineContainers, int currentStartOfLine)
    {
      foreach (var container in containers)
      {
        if (container is Container.NewlineContainer newline)
        {
          var newLinePosition = newline.item;

          // Each newline closes the current line at currentStartOfLine, and the next line starts
          // at that newline's StopIndex.
          foreach (var x in CreateCodeLines(@this, showComments, owner, lineContainers, currentStartOfLine))
            yield return x;

          lineContainers = new ();
          currentStartOfLine = newLinePosition.StopIndex;
        }
        else
          lineContainers.Add(container);
      }

      // The trailing line is emitted even when it holds no containers, as long as the input had
      // any container; an empty input yields no line at all.
      if (containers.Any())
      {
        foreach (var x in CreateCodeLines(@this, showComments, owner, lineContainers, currentStartOfLine))
          yield return x;
      }
    }

    static IEnumerable<CodeLine> CreateCodeLines(
      this PipeLine @this, bool showComments, QualifiedObjectReference owner,
      IEnumerable<Container> cs, int lineStartIndex)
    {
      // A comment line holds a comment and has only comments among its positioned containers, so
      // blanks plus a comment count as one, while an identifier plus a comment do not.
      var isCommentLine = cs.Any(commentContainer) && cs.Where(positionedContainer).All(commentContainer);

      if (showComments is false && isCommentLine)
      {
        // This is a comment line and we are not showing comments,
        // so we can skip this line altogether.
      }
      else
        yield return new (@this.context, cs, owner,
          @this.codeFragment.Source2, lineStartIndex);
    }

    static IEnumerable<Container> formatContainers(
      this PipeLine @this, IEnumerable<Container> containers)
    {
      var buffer = new List<Container>();
      // Shared with MergeBufferedContainers; holds the last positioned container added to the
      // buffer, or null while there is none.
      var drivingContainer = new FSharpRef<FSharpOption<Container>>(null);

      using var @enum = containers.GetEnumerator();
      while (@enum.MoveNext())
      {
        var container = @enum.Current;

        switch (container)
        {
          case Container.NewlineContainer _:
          {
            if (buffer.Count > 0)
              yield return MergeBufferedContainers(buffer, drivingContainer, null);
            yield return container;
            break;
          }
          case Container.BlanksContainer blanks:
          {
            var position = blanks.item1;
            var _indent = blanks._indent;
            // Zero-length blanks are dropped entirely; blanks with an indent or containing a tab
            // are kept separate, and all other blanks join the buffer.
            if (position.StartIndex != position.StopIndex)
            {
              if (_indent.IsSome ||
                container.AsSpan(@this.codeFragment.Source2).Contains('\t'))
              {
                if (buffer.Count > 0)
                  yield return MergeBufferedContainers(buffer, drivingContainer, null);
                yield return container;
              }
              else
                buffer.Add(container);
            }
            break;
          }
          case Container.IdentifierContainer _:
          case Container.ClearRecordContainer _:
          {
            if (buffer.Count > 0)
              yield return MergeBufferedContainers(buffer, drivingContainer, null);
            yield return container;
            break;
          }
          case Container.TextLiteralSubsequentLineContainer _:
          {
            // Emitted without flushing the buffer, so containers already buffered come out after
            // this one.
            yield return container;
            break;
          }
          case Container.CommentContainer _ when GetPosition(container) is null:
          {
            if (buffer.Count > 0)
              yield return MergeBufferedContainers(buffer, drivingContainer, null);
            yield return container;
            break;
          }
          default:
          {
            // Any kind not handled above must carry a position, or the exception is thrown.
            if (GetPosition(container) is null)
              throw new Exception($"Unexpected discriminator {container}");

            // When a driving container is already set, the buffer is merged first, and this
            // container becomes the new driving one.
            if (drivingContainer.Value is not null)
              yield return MergeBufferedContainers(buffer, drivingContainer, null);
            drivingContainer.Value = FSharpOption<Container>.Some(container);
            buffer.Add(container);
            break;
          }
        }
      }

      if (buffer.Count > 0)
        yield return MergeBufferedContainers(buffer, drivingContainer, null);
    }

    static IEnumerable<Container> debugContainers(
      this PipeLine @this, StringBuilder sb, string step, IEnumerable<Container> containers)
    {
      foreach (var container in containers)
      {
        // Written only when the returned sequence is enumerated, one entry per container, prefixed
        // with the step name.
        sb.AppendLine().Append(step).Append(" :").Append(container.Debug(@this.codeFragment.Source2));
        yield return container;
      }
    }

    static IEnumerable<CodeLine> numberLines(
      this PipeLine @this, IEnumerable<CodeLine> lines, int procedureOffsetLineNo) =>
      lines.Select((line, i) =>
      {
        line.objectLineNo = @this.codeFragment.LineNumber + i;
        line.procedureLineNo = line.objectLineNo - procedureOffsetLineNo;
        return line;
      });

    static bool isTextToken(LineToken line) =>
      line is LineToken.TextToken
        ? true
        : false;

    static IEnumerable<SourceLine> sourceLines(
      this CodeFragment @this, IEnumerable<LineToken> lines)
    {
      foreach (var line in lines)
        yield return new SourceLine(line.Range.StartIndex, line.Range.Apply(@this.Text).ToString());
    }
  }
}
