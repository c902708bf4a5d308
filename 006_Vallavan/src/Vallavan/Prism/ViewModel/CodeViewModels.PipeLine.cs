/*
 * Defines a pipeline that turns a sequence of Container values into numbered CodeLine values, and
 * a SourceLine record ordered by start index and then by text. The pipeline works in a fixed
 * order: it removes whitespace and comments, then excessive indentation, then formats namespace
 * names, optimizes, builds code lines and finally adds line numbers. The stages read state shared
 * through the PipeLine's fields, namely the projection context, the input containers and the code
 * fragment. SourceLine and CodeFragment are F#-style records with structural equality, comparison
 * and hashing written out in C#.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
using Vallavan.Basis;
using Vallavan.Folder;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel
{
    public static partial class CodeViewModels
    {
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public partial class PipeLine
        {
            /// <summary>
            /// Supplies pipeline settings; the debug run reads ShowComments from it to decide
            /// whether comments become code lines.
            /// </summary>
            internal CodeProjectionContext context;
            /// <summary>
            /// Input of the whole pipeline; the debug run materializes it as the first snapshot.
            /// </summary>
            internal IEnumerable<Container> containers;
            /// <summary>
            /// Fragment whose Source text is passed to each debug call next to the stage snapshots.
            /// </summary>
            internal CodeFragment codeFragment;

            public partial IEnumerable<Container> WhitespaceAndComments(IEnumerable<Container> containers);

            public partial IEnumerable<Container> ExcessiveIndentation(IEnumerable<Container> containers);

            public partial IEnumerable<Container> FormatNamespaceNames(IEnumerable<Container> containers);

            public partial IEnumerable<Container> Optimize(IEnumerable<Container> containers);

            public partial IEnumerable<Container> Debug(StringBuilder sb, string step, IEnumerable<Container> containers);

            /// <summary>
            /// Turns the processed containers into lines, and showComments controls whether comment
            /// content appears.
            /// </summary>
            public partial IEnumerable<CodeLine> CodeLines(bool showComments, IEnumerable<Container> containers);

            /// <summary>
            /// procedureOffsetLineNo shifts the numbering so that lines can continue from an offset
            /// rather than start fresh.
            /// </summary>
            public partial IEnumerable<CodeLine> LineNumbers(int procedureOffsetLineNo, IEnumerable<CodeLine> lines);

            /// <summary>
            /// Runs every stage in pipeline order, collects a labelled dump of each container
            /// snapshot and shows it before returning the numbered lines.
            /// </summary>
            public FSharpList<CodeLine> Convert2CodeLinesDEBUG(int procedureOffsetLineNo) // Debug
            {
                // Each stage result is forced into an FSharpList, so every snapshot is fixed once
                // and the later debug calls see the same values without running a lazy stage a
                // second time.
                var containers1 = SeqModule.ToList(containers);
                var containers2 = SeqModule.ToList(WhitespaceAndComments(containers1));
                var containers3 = SeqModule.ToList(ExcessiveIndentation(containers2));
                var containers4 = SeqModule.ToList(FormatNamespaceNames(containers3));
                var containers5 = SeqModule.ToList(Optimize(containers4));
                var lines1 = SeqModule.ToList(CodeLines(context.ShowComments, containers5));
                var lines2 = SeqModule.ToList(LineNumbers(procedureOffsetLineNo, lines1));

                // Labels 1 to 5 match the input and the four container stages, in order; the
                // CodeLine results are not dumped.
                var code = codeFragment.Source;
                var sb = new StringBuilder();
                debug(code, sb, "1", containers1);
                debug(code, sb, "2", containers2);
                debug(code, sb, "3", containers3);
                debug(code, sb, "4", containers4);
                debug(code, sb, "5", containers5);

                // MessageBox.Show is modal, so the method waits until the user dismisses the
                // dialog; the button result is ignored.
                var result = MessageBox.Show($"DEBUG: {sb}");

                return lines2;
            }

        }

        /// <summary>
        /// Record of a line's start offset and text; two lines compare first by StartIndex and then
        /// by ordinal text.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class SourceLine : IEquatable<SourceLine>, IStructuralEquatable, IComparable<SourceLine>, IComparable, IStructuralComparable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int startIndex;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string text;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public int StartIndex { get => startIndex; }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public string Text { get => text; }

            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(SourceLine))]
            public SourceLine(int startIndex, string text)
            {
                this.startIndex = startIndex;
                this.text = text;
            }

            /// <summary>
            /// Formats with the F# %+A pattern, giving a structured printout of the record's
            /// fields.
            /// </summary>
            public override string ToString() => PrintFormatToString<FSharpFunc<SourceLine, string>>(new PrintfFormat<FSharpFunc<SourceLine, string>, Unit, string, string, SourceLine>("%+A")).Invoke(this);

            public int CompareTo(SourceLine obj)
            {
                if (this is not null)
                {
                    if (obj is not null)
                    {
                        var comp = LanguagePrimitives.GenericComparer;
                        // Sign of the index difference without subtracting, so large values cannot
                        // overflow; StartIndex 3 against 7 gives 0 minus 1, which is -1, and that
                        // is returned at once.
                        var c = (this.startIndex > obj.startIndex ? 1 : 0) - (this.startIndex < obj.startIndex ? 1 : 0);
                        var i = (c < 0 ? c : c > 0 ? c : 0);
                        if (i is not 0)
                            return i;
                        comp = LanguagePrimitives.GenericComparer;
                        // Only reached on equal indexes; ordinal comparison orders by character
                        // codes, so "B" sorts before "a".
                        return string.CompareOrdinal(this.text, obj.text);
                    }
                    else
                        return 1;
                }
                else return obj is not null ? -1 : 0;
            }

            /// <summary>
            /// Any non-null object that is not a SourceLine makes the cast throw
            /// InvalidCastException.
            /// </summary>
            public int CompareTo(object obj) => CompareTo((SourceLine)obj);

            /// <summary>
            /// The supplied comparer is not used; the result matches CompareTo(SourceLine).
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                var source = (SourceLine)obj;
                if (this is not null)
                {
                    if ((SourceLine)obj is not null)
                    {
                        var c = (this.startIndex > source.startIndex ? 1 : 0) - (this.startIndex < source.startIndex ? 1 : 0);
                        var c2 = (c < 0 ? c : c > 0 ? c : 0);
                        return c2 != 0 ? c2 : string.CompareOrdinal(this.text, source.text);
                    }
                    else
                        return 1;
                }
                else return (SourceLine)obj is not null ? -1 : 0;
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                if (this is not null)
                {
                    var x = 0;
                    // When text is null, the hash part counts as zero, and because x starts at
                    // zero both branches reduce to the constant plus the text hash.
                    x = -1640531527 + (((object)this.text) is var item && item is not null && item.GetHashCode() is var item1 ? item1 : 0 + (x << 6) + (x >> 2));
                    // Mixes StartIndex in after the text, so records that share text but differ in
                    // index usually hash apart.
                    x = -1640531527 + (this.startIndex + (x << 6) + (x >> 2));
                    return x;
                }
                else return 0;
            }

            public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(SourceLine obj, IEqualityComparer comp)
            {
                if (this is not null)
                {
                    if (obj is not null)
                    {
                        // string.Equals treats two null texts as equal, in line with the zero hash
                        // for null text.
                        return this.startIndex == obj.startIndex && string.Equals(this.text, obj.text);
                    }
                    else
                        return false;
                }
                else return obj is null;
            }

            /// <summary>
            /// Any object that is not a SourceLine is unequal rather than throwing.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) => obj is SourceLine other && this.Equals(other, comp);

            public bool Equals(SourceLine obj)
            {
                if (this is not null)
                {
                    if (obj is not null)
                    {
                        return this.startIndex == obj.startIndex && string.Equals(this.text, obj.text);
                    }
                    else
                        return false;
                }
                else return obj is null;
            }

            /// <summary>
            /// The as cast turns other types into null, and the null path then returns false.
            /// </summary>
            public sealed override bool Equals(object obj) => Equals(obj as SourceLine);
        }

        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed partial class CodeFragment : IEquatable<CodeFragment>, IStructuralEquatable, IComparable<CodeFragment>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Full source text; region and codeline are kept alongside it, but only Source is
            /// exposed here.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string source;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal StringRange region;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int codeline;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public string Source { get => source; }
        }
    }
}
