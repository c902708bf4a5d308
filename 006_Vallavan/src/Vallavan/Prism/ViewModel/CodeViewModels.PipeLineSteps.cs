/*
 * Reshapes a lazy stream of Container values for one code fragment and finally cuts it into
 * CodeLine objects, with each step an iterator that does nothing until its result is enumerated.
 * Containers that have a start position are given marker and separator containers, and plain
 * blanks are merged behind the most recent positioned container into one separator value. A
 * tracing step can be placed between steps, and the last step splits the stream at newline
 * containers, reading CodeText from the PipeLine's fragment throughout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

using Vallavan.Syntax;
using Vallavan.Workspace;
using static Vallavan.Prism.ViewModel.FormattingHelpers;
using static Vallavan.Syntax.Abstract;
using static Vallavan.Prism.ViewModel.CodeViewModels;

namespace Vallavan.Prism.ViewModel
{
  public static partial class CodeViewModels
  {
    /// <summary>
    /// For a container whose start yields one position, output is separator, StartContainer(pos),
    /// container; with no position only the container passes, and one final separator closes the
    /// stream.
    /// </summary>
    public static IEnumerable<Container> addStarts(this PipeLine _,
        IEnumerable<Container> containers)
    { foreach (Container c in containers)
      { foreach (Position pos in start(c))
        { yield return new Container.SeparatorContainer();
          yield return new Container.StartContainer(pos); }
        yield return c; }
      yield return new Container.SeparatorContainer(); }
    /// <summary>
    /// Pending items sit in buffer behind drivingContainer, the latest container with a known
    /// start, and are released as one separator(buffer, drivingContainer) value when a new driver,
    /// a line break, a highlight, an indented or tabbed blank, or the end of input arrives.
    /// </summary>
    public static IEnumerable<Container> squashBlanks(this PipeLine _, 
        IEnumerable<Container> containers)
    { var buffer = new List<Container>(); Container drivingContainer = null;
      foreach (var container in containers)
        switch (container) {
          // These captured kinds must have a start position; one without it throws instead of
          // passing through as the default case does.
          case Container.CapturedSymbol _:
          case Container.CapturedKeyword _:
          case Container.CapturedStringLiteral _:
          case Container.CapturedIntLiteral _:
          case Container.CapturedDoubleLiteral _:
          case Container.CapturedDateLiteral _:
          case Container.CapturedRegexp _: 
          case Container.CapturedFacetId _:
          case Container.CapturedAttributeId _:
          case Container.CapturedRuleSetId _:
          case Container.CapturedRuleSetHeadId _:
          case Container.CapturedRuleSetObligationId _:
          case Container.CapturedRuleSetObligationContractId _:
          case Container.CapturedRuleObligationId _:
          case Container.CapturedDomainId _:
          case Container.CapturedInstanceId _:
          case Container.CapturedPopulationId _:
          case Container.CapturedPredicateId _:
          case Container.CapturedPredicateInstanceIdReference _:
          case Container.CapturedPredicatePopulationIdReference _:
          case Container.CapturedPopulationRole _:
          case Container.CapturedSymbolRelationDeclaration _:
          case Container.CapturedQualifiedObjectReference _: 
          case Container.CapturedException _:
          case Container.CapturedLog _:
          case Container.CapturedAbstractQuery _:
          case Container.CapturedAbstractStep _:

          {
            var p1 = start(container);
            if (IsSome(p1)) {
              // The pending buffer belongs to the previous driver, so it is emitted before this
              // container takes over.
              if (drivingContainer != null)
                yield return separator(buffer, drivingContainer);
              drivingContainer = container;
              buffer.Add(container);
              break;
            }
            throw new Exception($"Unexpected discriminator {container}");
          }
          case Container.SeparatorContainer _: {
            yield return container;
            break;
          }
          case Container.BlanksContainer blanksContainer: {
            var p1 = blanksContainer.Item1;
            var indent = blanksContainer._indent;
            // A zero-width blank, such as StartIndex 5 and StopIndex 5, adds no text and is
            // dropped.
            if (p1.StartIndex == p1.StopIndex)
              continue;

            // Blanks with an indent or a tab keep their own container, and any pending buffer is
            // emitted first so output order matches input order.
            if (indent.IsSome
              || container.AsSpan(_.codeFragment.CodeText).Contains('\t')) {
              if (buffer.Count != 0) yield return separator(buffer, drivingContainer);
              yield return container;
              break;
            }
            buffer.Add(container);
            break; }
          // Line breaks and highlights close the current buffered run, and its separator comes out
          // ahead of them.
          case Container.NewlineContainer _:
          case Container.HighlightToken _: {
            if (buffer.Count != 0) {
              yield return separator(buffer, drivingContainer);
              yield return container;
              break;
            }
            yield return container;
            break;
          }
          // Other kinds follow the captured rule when they have a start, and otherwise pass
          // through like a newline after the buffer is emitted.
          default: {
            var p1 = start(container);
            if (IsSome(p1)) {
              if (drivingContainer != null)
                yield return separator(buffer, drivingContainer);
              drivingContainer = container;
              buffer.Add(container);
              break;
            }
            if (buffer.Count != 0) {
              yield return separator(buffer, drivingContainer);
              yield return container;
              break;
            }
            yield return container;
            break;
          }
        }
      if (buffer.Count != 0) yield return separator(buffer, drivingContainer); }
    /// <summary>
    /// Each trace line is appended only when the consumer pulls that container, so sb stays empty
    /// until the result is enumerated.
    /// </summary>
    public static IEnumerable<Container> debug(this PipeLine _, StringBuilder sb,
        string step, IEnumerable<Container> containers)
    { foreach (var container in containers)
      { sb.AppendLine().Append(step).Append(" :").Append(container.Debug(_.codeFragment.CodeText));
        yield return container; } }
    /// <summary>
    /// Each NewlineContainer closes a line and belongs to none; the next line starts at its
    /// StopIndex, so a newline spanning 10 to 11 starts the next line at 11, while the first line
    /// starts at 0.
    /// </summary>
    public static IEnumerable<CodeLine> codeLines(this PipeLine _,
        bool showComments, QualifiedObjectReference owner,
        IEnumerable<Container> containers)
    { var lineContainers = new List<Container>();
      Position newLinePosition = default(Position); 
      var currentStartOfLine = 0;
      foreach (var container in containers)
        if (container is Container.NewlineContainer nlc) { 
          newLinePosition = nlc.Item;
          foreach (var line in codeLines(_, showComments, owner, lineContainers, currentStartOfLine))
            yield return line;
          lineContainers = new List<Container>();
          currentStartOfLine = newLinePosition.StopIndex;
          newLinePosition = default(Position); }
        else
          lineContainers.Add(container);
      // Emits the last line, which is empty when input ends with a newline; empty input yields no
      // lines, and this check enumerates containers a second time.
      if (!SeqModule.IsEmpty(containers))
      { foreach (var line in codeLines(_, showComments, owner, lineContainers, 
            currentStartOfLine))
          yield return line;
        lineContainers = new List<Container>(); } }
    /// <summary>
    /// A line is dropped only when comments are hidden and IsCommentLine holds; otherwise it
    /// becomes exactly one CodeLine.
    /// </summary>
    static IEnumerable<CodeLine> codeLines (PipeLine _, bool showComments, 
        QualifiedObjectReference owner, IEnumerable<Container> cs, int lineStartIndex)
    { if (!showComments && IsCommentLine(cs))
        yield break;
      yield return new CodeLine(_.context, cs, owner, _.codeFragment.CodeText, lineStartIndex); }
  }
}
