/*
 * Rewrites streams of formatted code units (Container values) as resumable sequences built on
 * FSharp.Core's GeneratedSequenceBase, where each GenerateNext call resumes from the saved State,
 * puts any yielded item in current and returns 1 for an item, 2 to hand over to another sequence,
 * or 0 when finished. The namespace pass picks its rule from the workspace's QualifiedNameFormat.
 * Full passes the input through unchanged, Localized drops namespace-qualified identifiers
 * together with the dot that follows each one, and Qualified inserts a namespace prefix before
 * object references that lack one. The indent pass moves the start of leading blanks and comments
 * forward by a fixed indent and reduces text-literal continuation indents by the same amount.
 * Flags that must survive between yields are kept in FSharpRef cells, and Close uses State to
 * dispose whichever source enumerators are still open.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel {
  public static partial class CodeFormatter {
    /// <summary>
    /// Lazily applies the workspace's qualified-name format to a container stream; states 2–5
    /// belong to the stripping loop, 6–17 to the qualifying loop, 1 means the input was handed over
    /// whole, 18 means the format matched no case, and 19 means done.
    /// </summary>
    [global::System.Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class NamespaceNameEnumerable : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<Container> {
      /// <summary>
      /// Tag values compared against Container.Tag and DeclarationReference.Tag respectively to
      /// recognise the dot-operator container and the namespace-reference case without a type test.
      /// </summary>
      private const int DotOperatorTag = 8;
      private const int NamespaceReferenceTag = 53;

      public PipeLine Pipeline;
      public IEnumerable<Container> containers;
      /// <summary>
      /// Set when the last identifier seen while stripping carried a namespace, so that the dot
      /// right after it is dropped too.
      /// </summary>
      public FSharpRef<bool> lastHadANamespace;
      /// <summary>
      /// Set while qualifying when the preceding identifier already had a namespace, so that an
      /// object reference after it is left as written; dots keep the flag and any other
      /// non-identifier clears it.
      /// </summary>
      public FSharpRef<bool> lastHadANamespace0;
      public Container container;
      public QualifiedObjectReference qoref;
      public QualifiedName qname;
      /// <summary>
      /// Number of namespace identifiers emitted so far for the current object reference, starting
      /// at 1; it also sets the length of the prefix given to each emitted part.
      /// </summary>
      public FSharpRef<int> qcount;
      public Identifier id;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public IEnumerator<Container> @enum;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public IEnumerator<Container> enum0;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public IEnumerator<Identifier> enum1;

      /// <summary>
      /// Resume point for the next GenerateNext call; 0 is the fresh state and 19 the terminal one.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public int State;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public Container current;

      /// <summary>
      /// Takes every piece of iteration state so that GetFreshEnumerator can start a new run at
      /// state 0 with only the pipeline and input filled in.
      /// </summary>
      public NamespaceNameEnumerable(PipeLine pipeline, IEnumerable<Container> containers, FSharpRef<bool> lastHadANamespace, FSharpRef<bool> lastHadANamespace0, Container container, QualifiedObjectReference qoref, QualifiedName qname, FSharpRef<int> qcount, Identifier id, IEnumerator<Container> @enum, IEnumerator<Container> enum0, IEnumerator<Identifier> enum1, int state, Container current) {
        this.Pipeline = pipeline;
        this.containers = containers;
        this.lastHadANamespace = lastHadANamespace;
        this.lastHadANamespace0 = lastHadANamespace0;
        this.container = container;
        this.qoref = qoref;
        this.qname = qname;
        this.qcount = qcount;
        this.id = id;
        this.@enum = @enum;
        this.enum0 = enum0;
        this.enum1 = enum1;
        this.State = state;
        this.current = current;
      }

      /// <summary>
      /// Each case finishes whatever the previous yield left pending, such as resetting a flag or
      /// clearing the held container, and then re-enters the matching loop; state 0 falls to the
      /// default branch, which picks the mode.
      /// </summary>
      public override int GenerateNext(ref IEnumerable<Container> next) {
        switch (this.State) {
          case 1:
          case 18:
          case 19:
            return this.Finish();
          case 2:
            return this.EndStripping();
          case 3:
            return this.StripNamespaces();
          case 4:
          case 5:
            this.lastHadANamespace.contents = false;
            return this.StripNamespaces();
          case 6:
            return this.EndQualifying();
          case 7:
          case 8:
          case 9:
          case 16:
            this.container = null;
            return this.QualifyNames();
          case 10:
          case 15:
            this.lastHadANamespace0.contents = false;
            this.qoref = null;
            this.container = null;
            return this.QualifyNames();
          case 11:
            return this.EndNamespace();
          case 12:
            return this.YieldNamespacePart();
          case 13:
            // Resuming after a namespace part: count it and move on to the next identifier of the
            // namespace.
            this.qcount.contents = this.qcount.contents + 1;
            this.id = null;
            return this.InsertNamespace();
          case 14:
            // The namespace prefix is complete; release it and now yield the original
            // object-reference container itself.
            this.qcount = null;
            this.qname = default;
            this.State = 15;
            this.current = this.container;
            return 1;
          case 17:
            this.lastHadANamespace0.contents = false;
            this.container = null;
            return this.QualifyNames();
          default:
            // The format is read once when enumeration starts, so a change made mid-enumeration
            // does not affect a run in progress.
            switch (this.Pipeline.context.workspaceService.QualifiedNameFormat) {
              case QualifiedNameFormat.Full:
              {
                this.State = 1;
                // Returning 2 with next set hands the whole input over as the rest of this
                // sequence; state 1 then finishes on the following call.
                next = this.containers;
                return 2;
              }
              case QualifiedNameFormat.Qualified:
              {
                this.lastHadANamespace0 = new FSharpRef<bool>(false);
                this.enum0 = this.containers.GetEnumerator();
                this.State = 6;
                return this.QualifyNames();
              }
              case QualifiedNameFormat.Localized:
              {
                this.lastHadANamespace = new FSharpRef<bool>(false);
                this.@enum = this.containers.GetEnumerator();
                this.State = 2;
                return this.StripNamespaces();
              }
              default:
              {
                // State 18 is set before throwing, so CheckClose reports that nothing needs
                // closing.
                this.State = 18;
                throw new MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\CodeFormatter.fs", 1599, 22);
              }
            }
        }
      }

      /// <summary>
      /// Marks the sequence finished and returns 0 to signal the end.
      /// </summary>
      private int Finish() {
        this.State = 19;
        this.current = null;
        return 0;
      }

      /// <summary>
      /// Drops every identifier whose reference has a namespace, and drops a dot only when it
      /// directly follows such an identifier; for example, namespace A, dot, namespace B, dot, X
      /// comes out as just X.
      /// </summary>
      private int StripNamespaces() {
        while (this.@enum.MoveNext()) {
          Container item = this.@enum.Current;
          if (item is Container.IdentifierContainer identifier) {
            // Skipped without yielding; the flag remembers it so the trailing dot goes too.
            if (identifier.item3.HasNamespace) {
              this.lastHadANamespace.contents = true;
              continue;
            }
            this.State = 3;
            this.current = item;
            return 1;
          }
          if (item.Tag == DotOperatorTag) {
            // Consume the flag so that only one dot per dropped identifier is removed.
            if (this.lastHadANamespace.contents) {
              this.lastHadANamespace.contents = false;
              continue;
            }
            this.State = 4;
            this.current = item;
            return 1;
          }
          this.State = 5;
          this.current = item;
          return 1;
        }
        return this.EndStripping();
      }

      /// <summary>
      /// Releases the source enumerator and the flag cell before finishing.
      /// </summary>
      private int EndStripping() {
        this.State = 19;
        LanguagePrimitives.IntrinsicFunctions.Dispose(this.@enum);
        this.@enum = null;
        this.lastHadANamespace = null;
        return this.Finish();
      }

      /// <summary>
      /// Walks the input yielding each container, and before an object reference whose namespace is
      /// known and not already written, emits that namespace as identifier parts separated by dots
      /// followed by a final dot.
      /// </summary>
      private int QualifyNames() {
        while (this.enum0.MoveNext()) {
          this.container = this.enum0.Current;
          if (this.container is Container.IdentifierContainer identifier) {
            DeclarationReference reference = identifier.item3;
            if (reference is DeclarationReference.DataTypeDeclarationReference dataType) {
              // A data-type reference with its second item set counts as already qualified for
              // what follows.
              if (dataType.Item2.IsSome) {
                this.lastHadANamespace0.contents = true;
              }
              this.State = 9;
              this.current = this.container;
              return 1;
            }
            if (reference is DeclarationReference.ObjectReference objectReference) {
              this.qoref = objectReference.Item;
              // The previous identifier already supplied a namespace, so the object reference is
              // yielded untouched.
              if (this.lastHadANamespace0.contents) {
                this.State = 10;
                this.current = this.container;
                return 1;
              }
              // The object reference is resolved to a symbol in the workspace; if TryNamespace
              // gives no namespace, the container is yielded unchanged.
              int symbol = this.Pipeline.context.workspaceService.Symbols.ContextFreeObjectSymbol(this.qoref);
              FSharpOption<QualifiedName> ns = this.Pipeline.context.workspaceService.Symbols.TryNamespace(symbol);
              if (ns == null) {
                this.State = 15;
                this.current = this.container;
                return 1;
              }
              this.qname = ns.Value;
              this.qcount = new FSharpRef<int>(1);
              // Prepare to walk the namespace's identifiers one by one; InsertNamespace then
              // yields them across several calls.
              this.enum1 = ((IEnumerable<Identifier>)this.qname.Identifiers).GetEnumerator();
              this.State = 11;
              return this.InsertNamespace();
            }
            if (reference.Tag == NamespaceReferenceTag) {
              this.lastHadANamespace0.contents = true;
              this.State = 8;
              this.current = this.container;
              return 1;
            }
            // Any other identifier ends a qualified chain.
            this.lastHadANamespace0.contents = false;
            this.State = 16;
            this.current = this.container;
            return 1;
          }
          // Dots are passed through without touching the flag, so X.Y keeps the state set by X.
          if (this.container.Tag == DotOperatorTag) {
            this.State = 7;
            this.current = this.container;
            return 1;
          }
          this.State = 17;
          this.current = this.container;
          return 1;
        }
        return this.EndQualifying();
      }

      private int EndQualifying() {
        this.State = 19;
        LanguagePrimitives.IntrinsicFunctions.Dispose(this.enum0);
        this.enum0 = null;
        this.lastHadANamespace0 = null;
        return this.Finish();
      }

      /// <summary>
      /// For namespace A.B before object X the output is A, dot, B, dot, X: with qcount 1 no dot is
      /// written before A, and with qcount 2 a dot goes before B.
      /// </summary>
      private int InsertNamespace() {
        if (!this.enum1.MoveNext()) {
          return this.EndNamespace();
        }
        this.id = this.enum1.Current;
        if (this.qcount.contents > 1) {
          this.State = 12;
          // Inserted dots are synthetic, so they get an all-zero position.
          this.current = Container.NewDotOperatorContainer(new Position(0, 0, 0, 0));
          return 1;
        }
        return this.YieldNamespacePart();
      }

      private int YieldNamespacePart() {
        ObjectType objectType = this.qoref.Object.Type;
        // Each part is referenced as a namespace whose qualified name comes from Slice(0, qcount)
        // of the full name, using the object's type, and it reuses the identifier's own position.
        DeclarationReference reference = DeclarationReference.NewNamespaceReference(objectType, new QualifiedName(this.qname.Identifiers.Slice(0, this.qcount.contents)));
        this.State = 13;
        this.current = Container.NewIdentifierContainer(this.id.Position, this.id, reference);
        return 1;
      }

      /// <summary>
      /// After the last namespace part the identifier enumerator is disposed and the dot that joins
      /// the prefix to the object name is yielded.
      /// </summary>
      private int EndNamespace() {
        this.State = 6;
        LanguagePrimitives.IntrinsicFunctions.Dispose(this.enum1);
        this.enum1 = null;
        this.State = 14;
        this.current = Container.NewDotOperatorContainer(new Position(0, 0, 0, 0));
        return 1;
      }

      /// <summary>
      /// Disposes the enumerators that State says are open; while a namespace is being emitted both
      /// the inner and outer enumerators are open.
      /// </summary>
      public override void Close() {
        Exception error = null;
        while (this.State != 19) {
          try {
            switch (this.State) {
              case 2:
              case 3:
              case 4:
              case 5:
                this.State = 19;
                LanguagePrimitives.IntrinsicFunctions.Dispose(this.@enum);
                break;
              case 11:
              case 12:
              case 13:
                this.State = 6;
                LanguagePrimitives.IntrinsicFunctions.Dispose(this.enum1);
                this.State = 19;
                LanguagePrimitives.IntrinsicFunctions.Dispose(this.enum0);
                break;
              case 6:
              case 7:
              case 8:
              case 9:
              case 10:
              case 14:
              case 15:
              case 16:
              case 17:
                this.State = 19;
                LanguagePrimitives.IntrinsicFunctions.Dispose(this.enum0);
                break;
            }
            this.State = 19;
            this.current = null;
          }
          catch (Exception exception) {
            // A failure is remembered rather than propagated at once, so the loop still reaches
            // state 19, and the last error is rethrown afterwards.
            error = (Exception)(exception is RuntimeWrappedException wrapped ? wrapped.WrappedException : exception);
          }
        }
        if (error != null) {
          throw error;
        }
      }

      /// <summary>
      /// True for every state in which an enumerator may still be open; false for the fresh,
      /// handed-over, failed and finished states.
      /// </summary>
      public override bool CheckClose {
        get {
          switch (this.State) {
            case 0:
            case 19:
            {
              return false;
            }
            case 4:
            {
              return true;
            }
            case 10:
            {
              return true;
            }
            case 13:
            {
              return true;
            }
            case 15:
            {
              return true;
            }
            case 17:
            {
              return true;
            }
            case 18:
            {
              return false;
            }
            case 14:
            {
              return true;
            }
            case 5:
            {
              return true;
            }
            case 7:
            {
              return true;
            }
            case 9:
            {
              return true;
            }
            case 12:
            case 11:
            {
              return true;
            }
            case 1:
            {
              return false;
            }
            case 2:
            {
              return true;
            }
            case 3:
            {
              return true;
            }
            case 16:
            case 6:
            case 8:
            {
              return true;
            }
            default:
            {
              return false;
            }
          }
        }
      }

      [DebuggerNonUserCode()]
      public override Container LastGenerated {
        get {
          return this.current;
        }
      }

      [DebuggerNonUserCode()]
      public override IEnumerator<Container> GetFreshEnumerator() {
        // A fresh run carries over only the pipeline and the input; flags and enumerators are
        // created anew when the mode is chosen.
        return new NamespaceNameEnumerable(this.Pipeline, this.containers, null, null, null, null, default(QualifiedName), null, null, null, null, null, 0, null);
      }
    }

    internal sealed partial class ExcessiveIndentEnumerable : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<Container> {
      /// <summary>
      /// Tag value compared against Container.Tag to recognise a newline container.
      /// </summary>
      private const int NewlineTag = 22;

      /// <summary>
      /// Tracks whether the stream is at the start of a line, which becomes true after a newline
      /// and false after the kinds of output that rewrite or take up a line's content; blanks and
      /// comments that are not at line start leave it unchanged.
      /// </summary>
      public override int GenerateNext(ref IEnumerable<Container> next) {
        switch (this.State) {
          case 1:
            return this.EndOfContainers();
          case 2:
            this.atBeginningOfLine.contents = true;
            break;
          case 3:
          case 4:
          case 6:
          case 8:
          case 9:
            this.atBeginningOfLine.contents = false;
            break;
          case 5:
          case 7:
            break;
          case 10:
            this.current = null;
            return 0;
          default:
            // The first call opens the source; state 1 marks the loop as running.
            this.@enum = this.containers.GetEnumerator();
            this.State = 1;
            break;
        }
        while (this.@enum.MoveNext()) {
          Container item = this.@enum.Current;
          if (item.Tag == NewlineTag) {
            this.State = 2;
            this.current = item;
            return 1;
          }
          if (item is Container.BlanksContainer blanks) {
            Position position = blanks.item1;
            // Blanks in the middle of a line are not indentation and pass through unchanged.
            if (!this.atBeginningOfLine.contents) {
              this.State = 5;
              this.current = item;
              return 1;
            }
            string source = this.Pipeline.codeFragment.Source2;
            // Indentation that contains a tab cannot be shortened by a character count, so the
            // span is kept and the indent is attached as a value for later handling.
            if (item.AsSpan(source).Contains('\t')) {
              this.State = 3;
              this.current = Container.NewBlanksContainer(new Position(position.Line, 0, position.StartIndex, position.StopIndex), FSharpValueOption<int>.NewValueSome(this.indent));
              return 1;
            }
            // Shifts the start forward by the indent but never past the stop; for example, blanks
            // 8..14 with indent 4 become 12..14, and 8..10 become the empty span 10..10.
            int startIndex = Math.Min(position.StartIndex + this.indent, position.StopIndex);
            this.State = 4;
            this.current = Container.NewBlanksContainer(new Position(position.Line, 0, startIndex, position.StopIndex), FSharpValueOption<int>.ValueNone);
            return 1;
          }
          if (item is Container.CommentContainer comment) {
            Position position = comment.item;
            if (this.atBeginningOfLine.contents) {
              // A comment at line start moves by the offset the code fragment search finds within
              // the indent, or by the whole indent if none is found, again limited by the
              // comment's stop index.
              FSharpOption<int> found = this.Pipeline.codeFragment.IndexOf(position.StartIndex, this.indent, IndentationSearch.Instance);
              int offset = found == null ? this.indent : found.Value;
              int startIndex = Math.Min(position.StartIndex + offset, position.StopIndex);
              this.State = 6;
              this.current = Container.NewCommentContainer(new Position(position.Line, 0, startIndex, position.StopIndex));
              return 1;
            }
            this.State = 7;
            this.current = item;
            return 1;
          }
          if (item is Container.TextLiteralSubsequentLineContainer textLine) {
            this.State = 8;
            // Continuation lines of a text literal have their stored indent reduced by the same
            // amount; an indent of 6 with indent 4 becomes 2.
            this.current = Container.NewTextLiteralSubsequentLineContainer(textLine._indent - this.indent, textLine.item2);
            return 1;
          }
          this.State = 9;
          this.current = item;
          return 1;
        }
        return this.EndOfContainers();
      }

      /// <summary>
      /// Disposes the source and returns 0, leaving state 10 as the terminal state.
      /// </summary>
      private int EndOfContainers() {
        this.State = 10;
        LanguagePrimitives.IntrinsicFunctions.Dispose(this.@enum);
        this.@enum = null;
        this.current = null;
        return 0;
      }

      /// <summary>
      /// Any state other than fresh or finished may have the source open, so it is disposed; errors
      /// are kept and rethrown once state 10 is reached.
      /// </summary>
      public override void Close() {
        Exception error = null;
        while (this.State != 10) {
          try {
            if (this.State != 0) {
              this.State = 10;
              LanguagePrimitives.IntrinsicFunctions.Dispose(this.@enum);
            }
            this.State = 10;
            this.current = null;
          }
          catch (Exception exception) {
            error = (Exception)(exception is RuntimeWrappedException wrapped ? wrapped.WrappedException : exception);
          }
        }
        if (error != null) {
          throw error;
        }
      }

      /// <summary>
      /// Only the fresh state 0 and the finished state 10 report that nothing needs closing.
      /// </summary>
      public override bool CheckClose {
        get {
          switch (this.State) {
            case 0:
            case 10:
            {
              return false;
            }
            case 4:
            {
              return true;
            }
            case 8:
            {
              return true;
            }
            case 7:
            {
              return true;
            }
            case 6:
            {
              return true;
            }
            case 5:
            {
              return true;
            }
            case 9:
            {
              return true;
            }
            case 1:
            {
              return true;
            }
            case 2:
            {
              return true;
            }
            case 3:
            {
              return true;
            }
            default:
            {
              return true;
            }
          }
        }
      }

      [DebuggerNonUserCode()]
      public override Container LastGenerated {
        get {
          return this.current;
        }
      }

      [DebuggerNonUserCode()]
      public override IEnumerator<Container> GetFreshEnumerator() {
        // The fresh enumerator receives the same atBeginningOfLine cell, so runs share that flag
        // instead of each starting with its own.
        return new ExcessiveIndentEnumerable(this.Pipeline, this.containers, this.indent, this.atBeginningOfLine, null, 0, null);
      }
    }

    [global::System.Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed partial class BufferedContainerSequence : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<Container> {
      public PipeLine Pipe;
      public IEnumerable<Container> containers;
      /// <summary>
      /// Buffer and driving-container cell are kept as fields so their contents persist across the
      /// sequence's yields.
      /// </summary>
      public List<Container> buffer;
      public FSharpRef<FSharpOption<Container>> drivingContainer;
      public Container container;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public IEnumerator<Container> @enum;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public int State;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public Container current;

      /// <summary>
      /// Stores all iteration state, including State and current, so a run can be started at any
      /// given state.
      /// </summary>
      public BufferedContainerSequence(PipeLine pipe, IEnumerable<Container> containers, List<Container> buffer, FSharpRef<FSharpOption<Container>> drivingContainer, Container container, IEnumerator<Container> @enum, int state, Container current) {
        this.Pipe = pipe;
        this.containers = containers;
        this.buffer = buffer;
        this.drivingContainer = drivingContainer;
        this.container = container;
        this.@enum = @enum;
        this.State = state;
        this.current = current;
      }
    }
  }
}
