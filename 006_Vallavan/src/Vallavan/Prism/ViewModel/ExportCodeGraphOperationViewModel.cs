/*
 * Tracks the progress of one code graph export, which has a syntax translation phase and a name
 * resolution phase. Translator reports arrive through Handler, which routes each report to its
 * phase's progress property and marks that phase as started. Each progress setter then recomputes
 * the overall Progress from both phases. When the operation ends, the outcome function given to
 * the base class judges success from the later phase that has started and that phase's error
 * count.
 */
namespace Vallavan.Prism.ViewModel
{
    using Vallavan.Prism.Mvvm.ViewModels.Operation;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using Microsoft.FSharp.Core;
    using Vallavan.Basis;
    using Vallavan.Graph;

    public class ExportCodeGraphOperationViewModel : CodeGraphOperationViewModel
    {
        /// <summary>
        /// Held weakly, so this operation does not keep the parent view model alive.
        /// </summary>
        internal WeakReference<WorkspaceCodeGraphViewModel> parent;
        internal ProgressIndex syntaxProgress = ProgressIndex.Unknown;
        internal ProgressIndex nameResolutionProgress = ProgressIndex.Unknown;
        /// <summary>
        /// Each flag is set to true by Handler on the first report of its phase and is never reset
        /// here. The outcome function reads these flags to decide which error count determines
        /// success.
        /// </summary>
        internal bool hasSyntaxTranslationStarted = false;
        internal bool hasNameResolutionTranslationStarted = false;
        internal int nodeCount = 0;
        internal int edgeCount = 0;

        /// <summary>
        /// A null defaultProgress starts the progress at ProgressIndex.Unknown.
        /// </summary>
        public ExportCodeGraphOperationViewModel(WorkspaceCodeGraphViewModel parent, CodeGraphExportKind export, FSharpOption<ProgressIndex> defaultProgress = null)
            : base(
                defaultProgress != null ? defaultProgress.Value : ProgressIndex.Unknown,
                FuncConvert.FromFunc<OperationViewModel, OperationOutcome>(op =>
                {
                    FSharpOption<bool> succeeded;

                    if (op is ExportCodeGraphOperationViewModel exportOperation)
                    {
                        // Name resolution takes precedence: once it has started, success means
                        // NameResolutionErrorCount is null, whatever the syntax errors were.
                        if (exportOperation.HasNameResolutionTranslationStarted)
                        {
                            succeeded = FSharpOption<bool>.Some(exportOperation.NameResolutionErrorCount == null);
                        }
                        else if (exportOperation.HasSyntaxTranslationStarted)
                        {
                            succeeded = FSharpOption<bool>.Some(exportOperation.SyntaxErrorCount == null);
                        }
                        else
                        {
                            // No phase has reported yet, so the outcome is unknown (None) rather
                            // than failed.
                            succeeded = FSharpOption<bool>.None;
                        }
                    }
                    else
                    {
                        succeeded = FSharpOption<bool>.None;
                    }

                    return new OperationOutcome(succeeded, new Dictionary<string, string>());
                }),
                true,
                FuncConvert.FromFunc<string, IconViewModel>(lens =>
                {
                    // Only the NameResolutionErrors lens gets an icon; every other lens gets null.
                    switch (lens)
                    {
                        case "NameResolutionErrors":
                            return IconViewModel.FromBase64EncodedImage(Data.ViolationIconBase64);
                        default:
                            return null;
                    }
                }))
        {
            this.parent = new WeakReference<WorkspaceCodeGraphViewModel>(parent);
        }

        public ProgressIndex SyntaxProgress
        {
            get
            {
                return syntaxProgress;
            }

            set
            {
                if (SetAndThen(ref syntaxProgress, value, nameof(SyntaxProgress)))
                {
                    // A change in either phase refreshes the combined Progress, using
                    // ProgressIndex addition.
                    Progress = SyntaxProgress + NameResolutionProgress;
                }
            }
        }

        public ProgressIndex NameResolutionProgress
        {
            get
            {
                return nameResolutionProgress;
            }

            set
            {
                if (SetAndThen(ref nameResolutionProgress, value, nameof(NameResolutionProgress)))
                {
                    Progress = SyntaxProgress + NameResolutionProgress;
                }
            }
        }

        public int NodeCount
        {
            get
            {
                return nodeCount;
            }

            set
            {
                Set(ref nodeCount, value, nameof(NodeCount));
            }
        }

        public int EdgeCount
        {
            get
            {
                return edgeCount;
            }

            set
            {
                Set(ref edgeCount, value, nameof(EdgeCount));
            }
        }

        public bool HasSyntaxTranslationStarted
        {
            get
            {
                return hasSyntaxTranslationStarted;
            }

            set
            {
                Set(ref hasSyntaxTranslationStarted, value, nameof(HasSyntaxTranslationStarted));
            }
        }

        public bool HasNameResolutionTranslationStarted
        {
            get
            {
                return hasNameResolutionTranslationStarted;
            }

            set
            {
                Set(ref hasNameResolutionTranslationStarted, value, nameof(HasNameResolutionTranslationStarted));
            }
        }

        /// <summary>
        /// Builds a new Progress&lt;T&gt; on each get. Progress&lt;T&gt; captures the
        /// SynchronizationContext current at construction and posts reports to it, so updates
        /// arrive on the thread that read Handler when that thread has a context.
        /// </summary>
        public Progress<WorkspaceCodeGraphTranslatorProgress> Handler =>
            new Progress<WorkspaceCodeGraphTranslatorProgress>(value =>
            {
                // Reports of any other kind are ignored.
                if (value.kind == WorkspaceCodeGraphTranslatorProgressKind.SyntaxTranslation)
                {
                    SyntaxProgress = value.progress;

                    // Checked first so the started flag is assigned only on a phase's first
                    // report.
                    if (!HasSyntaxTranslationStarted)
                    {
                        HasSyntaxTranslationStarted = true;
                    }
                }
                else if (value.kind == WorkspaceCodeGraphTranslatorProgressKind.NameResolutionTranslation)
                {
                    NameResolutionProgress = value.progress;

                    if (!HasNameResolutionTranslationStarted)
                    {
                        HasNameResolutionTranslationStarted = true;
                    }
                }
            });
    }
}
