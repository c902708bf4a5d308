/*
 * Produces the view models for a path's segments as a lazy sequence. SegmentEnumerator is a
 * resumable state machine: GenerateNext yields at most one item per call and records in state
 * where to resume, Close disposes the enumerators that are still open, and GetFreshEnumerator
 * starts a new pass from state 0 over the same segments and kind. ItemFilter stores a predicate
 * over the item type of a ListItemViewModel.
 */
namespace h.aa
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Diagnostics;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Core.CompilerServices;
    using Vallavan.Prism.ViewModel;

    internal static class FileSystemPath
    {
        /// <summary>
        /// Yields one view model per path segment. Every segment except the last becomes a
        /// directory segment, and the last becomes a file segment unless the kind is a known
        /// directory, in which case it becomes a directory segment. For example, ["root", "docs",
        /// "notes"] gives Directory(root), Directory(docs), File(notes). An empty array yields
        /// nothing.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SegmentEnumerator : GeneratedSequenceBase<FileSystemPathSegmentViewModel>
        {
            public global::System.Collections.Immutable.ImmutableArray<global::System.String> segments;

            /// <summary>
            /// An F# value option, where Tag 1 means ValueSome. ValueNone makes the last segment a
            /// file segment.
            /// </summary>
            public FSharpValueOption<FileKind> kind;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::System.Collections.Generic.IEnumerator<int> indexEnumerator;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::System.Collections.Generic.IEnumerator<global::Vallavan.Prism.ViewModel.FileSystemPathSegmentViewModel> innerEnumerator;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public System.Int32 state;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Vallavan.Prism.ViewModel.FileSystemPathSegmentViewModel current;

            public SegmentEnumerator(global::System.Collections.Immutable.ImmutableArray<global::System.String> segments, FSharpValueOption<FileKind> kind, global::System.Collections.Generic.IEnumerator<global::System.Int32> indexEnumerator, global::System.Collections.Generic.IEnumerator<global::Vallavan.Prism.ViewModel.FileSystemPathSegmentViewModel> innerEnumerator, global::System.Int32 state, global::Vallavan.Prism.ViewModel.FileSystemPathSegmentViewModel current)
            {
                this.segments = segments;
                this.kind = kind;
                this.indexEnumerator = indexEnumerator;
                this.innerEnumerator = innerEnumerator;
                this.state = state;
                this.current = current;
            }

            /// <summary>
            /// Returns 1 when current holds a new item and 0 when the sequence is finished.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<FileSystemPathSegmentViewModel> next)
            {
                bool resumeLoop = true;
                switch (this.state)
                {
                    case 1:
                        // Entering in state 1 skips the loop and goes straight to the finishing
                        // steps.
                        resumeLoop = false;
                        break;
                    case 2:
                    case 3:
                    case 4:
                        // After an item has been yielded, execution falls through to the loop and
                        // moves to the next index.
                        break;
                    case 5:
                        this.state = 1;
                        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<global::System.Collections.Generic.IEnumerator<global::Vallavan.Prism.ViewModel.FileSystemPathSegmentViewModel>>(this.innerEnumerator);
                        this.innerEnumerator = null;
                        break;
                    case 6:
                        if (this.innerEnumerator.MoveNext())
                        {
                            var vm = this.innerEnumerator.Current;
                            this.state = 6;
                            this.current = vm;
                            return 1;
                        }

                        this.state = 1;
                        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<global::System.Collections.Generic.IEnumerator<global::Vallavan.Prism.ViewModel.FileSystemPathSegmentViewModel>>(this.innerEnumerator);
                        this.innerEnumerator = null;
                        break;
                    case 7:
                        // Once finished, every later call returns 0 without touching any
                        // enumerator.
                        this.current = null;
                        return 0;
                    default:
                        // This runs on the first call. For 3 segments the range is 0, 1, 2. For an
                        // empty array it is 0 to -1, which is empty, so the loop never runs and
                        // the sequence ends with no items.
                        this.indexEnumerator = global::Microsoft.FSharp.Core.Operators.OperatorIntrinsics.RangeInt32(0, 1, segments.Length - 1).GetEnumerator();
                        this.state = 1;
                        break;
                }

                while (resumeLoop && this.indexEnumerator.MoveNext())
                {
                    var i = this.indexEnumerator.Current;
                    var s = segments[i];
                    // Every index before the last becomes a directory segment, whatever kind is.
                    if (i < segments.Length - 1)
                    {
                        this.state = 2;
                        this.current = new DirectoryPathSegmentViewModel(s, null);
                        return 1;
                    }

                    // The kind is checked only for the last segment, and only when it is
                    // ValueSome.
                    if (kind.Tag == 1)
                    {
                        switch (kind.Item)
                        {
                            // The Directory kind yields a DirectoryPathSegmentViewModel for the
                            // last segment; the File kind yields a FilePathSegmentViewModel.
                            case FileKind.Directory:
                                this.state = 4;
                                this.current = new DirectoryPathSegmentViewModel(s, null);
                                return 1;
                            case FileKind.File:
                                break;
                            default:
                                // Any FileKind value other than Directory or File ends the
                                // enumeration with MatchFailureException.
                                throw new Microsoft.FSharp.Core.MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\Vm.FileSystemPath.fs", 50, 26);
                        }
                    }

                    // This is reached for FileKind.File and for ValueNone.
                    this.state = 3;
                    this.current = new FilePathSegmentViewModel(s);
                    return 1;
                }

                // State is set to 7 before disposing, so later calls take the finished branch.
                this.state = 7;
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<global::System.Collections.Generic.IEnumerator<int>>(this.indexEnumerator);
                this.indexEnumerator = null;
                this.current = null;
                return 0;
            }

            /// <summary>
            /// Loops until the state is 7. Each step sets the next state before its Dispose, so a
            /// throwing Dispose is not retried. The last exception caught is rethrown only after
            /// cleanup has finished.
            /// </summary>
            public override void Close()
            {
                Exception error = null;
                while (this.state != 7)
                {
                    try
                    {
                        if (this.state == 5 || this.state == 6)
                        {
                            this.state = 1;
                            global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<global::System.Collections.Generic.IEnumerator<global::Vallavan.Prism.ViewModel.FileSystemPathSegmentViewModel>>(this.innerEnumerator);
                        }

                        // State 0 means GenerateNext never ran, so there is no index enumerator to
                        // dispose.
                        if (this.state != 0)
                        {
                            this.state = 7;
                            global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<global::System.Collections.Generic.IEnumerator<int>>(this.indexEnumerator);
                        }

                        this.state = 7;
                        this.current = null;
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                }

                if (error != null)
                {
                    throw error;
                }
            }

            /// <summary>
            /// True only in states 1 to 6, where an enumerator may still be open. States 0 and 7
            /// hold nothing to close.
            /// </summary>
            public override bool CheckClose
            {
                get
                {
                    switch (state)
                    {
                        case 0:
                        case 7:
                        {
                            return false;
                        }

                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                        {
                            return true;
                        }
                    }

                    return true;
                }
            }

            public override FileSystemPathSegmentViewModel LastGenerated
            {
                [global::System.Diagnostics.DebuggerNonUserCode()]
                get { return this.current; }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public override IEnumerator<FileSystemPathSegmentViewModel> GetFreshEnumerator()
            {
                // Each new enumerator starts in state 0 with no enumerators, so every pass begins
                // again at index 0 with the same segments and kind.
                return new global::h.aa.FileSystemPath.SegmentEnumerator(segments, kind, null, null, 0, null);
            }
        }
    }
}

namespace Vallavan.Prism.ViewModel
{
    using Microsoft.FSharp.Core;
    using Vallavan.Prism.Mvvm.ViewModels;

    [global::Microsoft.FSharp.Core.RequireQualifiedAccess()]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    public static partial class ListItemViewModels
    {
        [global::System.Serializable]
        internal sealed partial class ItemFilter<T> : FSharpFunc<ListItemViewModel<T>, bool>
        {
            /// <summary>
            /// The predicate over the wrapped item type T, stored at construction.
            /// </summary>
            public Microsoft.FSharp.Core.FSharpFunc<T, bool> filter;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal ItemFilter(Microsoft.FSharp.Core.FSharpFunc<T, global::System.Boolean> filter)
            {
                this.filter = filter;
            }
        }
    }
}
