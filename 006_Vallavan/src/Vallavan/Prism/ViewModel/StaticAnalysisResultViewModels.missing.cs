using System;
using System.Collections.Generic;
using Vallavan.Graph;

namespace Vallavan.Prism.ViewModel {
    public abstract partial class StaticAnalysisResultViewModel {
        /// <summary>
        /// The row's place among a declaration's insights: commits, user actions and event
        /// publishers first, then the data operations (their sort orders 3 to 7).
        /// </summary>
        public int AnalysisOrder => SortOrder;

        /// <summary>
        /// Counts one more finding; the count shown is brought up to date at the next refresh.
        /// </summary>
        public void AddOccurrence() {
            ++occurrenceCount;
            occurrenceNotified = false;
        }
    }

    /// <summary>The declaration's flow reaches nodes that commit.</summary>
    [Serializable]
    public sealed class CommitStaticAnalysisViewModel : StaticAnalysisResultViewModel {
        public CommitStaticAnalysisViewModel(DeclarationStaticAnalysisViewModel decl) => this.decl = decl;
        public override int SortOrder => 0;
    }

    /// <summary>The declaration is reached from user actions.</summary>
    [Serializable]
    public sealed class UserActionStaticAnalysisViewModel : StaticAnalysisResultViewModel {
        public UserActionStaticAnalysisViewModel(DeclarationStaticAnalysisViewModel decl) => this.decl = decl;
        public override int SortOrder => 1;
    }

    /// <summary>The declaration's flow raises events that have subscribers.</summary>
    [Serializable]
    public sealed class EventPublisherStaticAnalysisViewModel : StaticAnalysisResultViewModel {
        public EventPublisherStaticAnalysisViewModel(DeclarationStaticAnalysisViewModel decl) => this.decl = decl;
        public override int SortOrder => 2;
    }

    public sealed partial class RimdStaticAnalysisViewModel {
        /// <summary>A data operation's row: the operation of the classification, no table yet.</summary>
        internal RimdStaticAnalysisViewModel(DeclarationStaticAnalysisViewModel decl, Tuple<RimdPlus, Certainty> classification) {
            this.decl = decl;
            this.operation = classification.Item1;
            this.tables = new HashSet<int>();
        }

        /// <summary>The operation the row groups its tables by.</summary>
        public RimdPlus Key => this.operation;

        /// <summary>The row's data operation.</summary>
        public RimdPlus RimdPlus => this.operation;

        /// <summary>Whether the operation may run the table's trigger: it was seen with its
        /// trigger argument true or unknown.</summary>
        public bool CanTrigger => this.hasTrue || this.hasMaybe;
    }
}
