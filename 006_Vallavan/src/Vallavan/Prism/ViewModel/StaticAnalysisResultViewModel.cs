/*
 * Base for analysis result entries. It holds the owning declaration view model, an occurrence
 * count with a flag for whether that count was announced, and a successor-item marker, and
 * subclasses supply SortOrder. The setters raise change notification.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;

using Vallavan.Graph;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels.Al.ObjectIndex;

namespace Vallavan.Prism.ViewModel{
    [Serializable]
    public abstract partial class StaticAnalysisResultViewModel
        : global::Vallavan.Prism.Mvvm.ViewModels.ViewModel {
        internal DeclarationStaticAnalysisViewModel decl;

        internal bool isSuccessorItem;
        /// <summary>
        /// Subclasses may raise this count directly without notification and clear
        /// occurrenceNotified to mark the change as unannounced.
        /// </summary>
        internal int occurrenceCount;
        internal bool occurrenceNotified;

        public abstract int SortOrder { get; }

        public int OccurrenceCount {
            set => Set(ref occurrenceCount, value);
        }

        public bool IsSuccessorItem {
            set => Set(ref isSuccessorItem, value);
        }
    }
}
