/*
 * One analysis result entry for a single operation kind. It tracks the distinct tables the
 * operation touches and which certainties triggered it. AddTable feeds the inherited occurrence
 * count, AddTriggerCertainty maps a certainty onto the three flags, and the HasTrue and HasMaybe
 * setters also notify CanTrigger.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;

using Vallavan.Graph;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels.Al.ObjectIndex;

namespace Vallavan.Prism.ViewModel {
    [Serializable]
    public sealed partial class RimdStaticAnalysisViewModel
        : StaticAnalysisResultViewModel {
        internal RimdPlus operation;

        internal bool hasFalse;
        internal bool hasMaybe;
        internal bool hasTrue;

        internal HashSet<int> tables;

        /// <summary>
        /// Using the tag-to-name mapping below, Insert sorts as 3, Delete as 4, Modify as 5, Rename
        /// as 6 and Read as 7, and an unknown tag sorts like Insert.
        /// </summary>
        public override int SortOrder =>
            operation.Tag switch {
                0 => 3,
                1 => 7,
                2 => 6,
                3 => 5,
                4 => 4,
                _ => 3,
            };

        /// <summary>
        /// The HashSet removes duplicates, so adding 12, 12 and 15 raises the count by two. The
        /// field is written directly, which skips the OccurrenceCount setter and its notification,
        /// and occurrenceNotified is cleared instead.
        /// </summary>
        public void AddTable(int objectSymbol) {
            if (tables.Add(objectSymbol)) {
                ++occurrenceCount;
                occurrenceNotified = false;
            }
        }

        public bool IsRead => operation.Equals(RimdPlus.Read);
        public bool IsRename => operation.Equals(RimdPlus.Rename);
        public bool IsInsert => operation.Equals(RimdPlus.Insert);
        public bool IsModify => operation.Equals(RimdPlus.Modify);
        public bool IsDelete => operation.Equals(RimdPlus.Delete);

        public bool HasFalse {
            set => Set(ref hasFalse, value);
        }

        /// <summary>
        /// CanTrigger is notified only when SetAndThen reports a change. The HasFalse setter does
        /// not notify CanTrigger.
        /// </summary>
        public bool HasTrue {
            set {
                if (SetAndThen(ref hasTrue, value, nameof(HasTrue))) {
                    OnPropertyChanged(nameof(CanTrigger));
                }
            }
        }

        public bool HasMaybe {
            set {
                if (SetAndThen(ref hasMaybe, value, nameof(HasMaybe))) {
                    OnPropertyChanged(nameof(CanTrigger));
                }
            }
        }

        /// <summary>
        /// Read (tag 1) and Rename (tag 2) take no certainty parameters, and every other tag does.
        /// </summary>
        public bool HasParameters =>
            operation.Tag switch {
                1 or 2 => false,
                _ => true,
            };

        /// <summary>
        /// An unknown tag reports the name Insert, which matches the SortOrder fallback.
        /// </summary>
        public string Name =>
            operation.Tag switch {
                0 => nameof(RimdPlus.Insert),
                1 => nameof(RimdPlus.Read),
                2 => nameof(RimdPlus.Rename),
                3 => nameof(RimdPlus.Modify),
                4 => nameof(RimdPlus.Delete),
                _ => nameof(RimdPlus.Insert),
            };

        /// <summary>
        /// Tag 0 sets HasFalse, 1 sets HasMaybe and 2 sets HasTrue, and any other tag changes
        /// nothing. Flags only ever become true here.
        /// </summary>
        public void AddTriggerCertainty(Certainty certainty) {
            switch (certainty.Tag) {
                case 0:
                    HasFalse = true;
                    break;
                case 1:
                    HasMaybe = true;
                    break;
                case 2:
                    HasTrue = true;
                    break;
            }
        }
    }
}
