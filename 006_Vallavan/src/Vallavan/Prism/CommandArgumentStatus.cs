/*
 * Models whether a feature command may run as one of three cases. Enabled and Unlicensed are
 * shared singletons, and a condition failure is a new instance carrying its reason string. Tag
 * numbers the cases 0, 1 and 2, and ordering, equality and hashing all start from it. Only
 * condition failures go on to compare their reasons.
 */
using System;

namespace Vallavan.Prism {

    /// <summary>
    /// Result of checking whether a feature command may run: enabled, blocked by a
    /// missing licence, or rejected by a failed condition carrying its reason.
    /// </summary>
    public abstract class CommandArgumentStatus : IEquatable<CommandArgumentStatus>, IComparable<CommandArgumentStatus>, IComparable {
        private static readonly CommandArgumentStatus EnabledInstance = new EnabledStatus();
        private static readonly CommandArgumentStatus UnlicensedInstance = new UnlicensedStatus();

        /// <summary>
        /// The internal constructor means only code in this assembly can add cases, so Tag's three
        /// branches cover every subclass defined here.
        /// </summary>
        internal CommandArgumentStatus() {
        }

        public static CommandArgumentStatus Enabled => EnabledInstance;

        public bool IsEnabled => this is EnabledStatus;

        public static CommandArgumentStatus Unlicensed => UnlicensedInstance;

        public bool IsUnlicensed => this is UnlicensedStatus;

        public static CommandArgumentStatus NewConditionFailure(string reason) => new ConditionFailure(reason);

        public bool IsConditionFailure => this is ConditionFailure;

        /// <summary>
        /// Fixes the sort order: Enabled (0) before Unlicensed (1) before any condition failure
        /// (2), including subclasses of ConditionFailure.
        /// </summary>
        public int Tag {
            get {
                if (this is ConditionFailure) {
                    return 2;
                }
                if (this is UnlicensedStatus) {
                    return 1;
                }
                return 0;
            }
        }

        public override string ToString() {
            if (this is ConditionFailure failure) {
                // A null reason prints without quotes, so it never looks the same as the reason
                // text "null".
                return failure.reason == null ? "ConditionFailure null" : "ConditionFailure \"" + failure.reason + "\"";
            }
            return IsUnlicensed ? "Unlicensed" : "Enabled";
        }

        public int CompareTo(CommandArgumentStatus other) {
            // A null status sorts before every status.
            if (other is null) {
                return 1;
            }
            int thisTag = Tag;
            int otherTag = other.Tag;
            if (thisTag != otherTag) {
                // A ConditionFailure compared with Enabled returns 2 - 0 = 2, so it sorts after
                // Enabled.
                return thisTag - otherTag;
            }
            if (this is ConditionFailure failure && other is ConditionFailure otherFailure) {
                // CompareOrdinal orders strings by character code and puts a null reason before
                // any non-null one.
                return string.CompareOrdinal(failure.reason, otherFailure.reason);
            }
            return 0;
        }

        /// <summary>
        /// The cast throws InvalidCastException for a non-status object; null falls through to the
        /// null rule above.
        /// </summary>
        public int CompareTo(object obj) => CompareTo((CommandArgumentStatus)obj);

        public bool Equals(CommandArgumentStatus other) {
            if (other is null) {
                return false;
            }
            if (Tag != other.Tag) {
                return false;
            }
            if (this is ConditionFailure failure && other is ConditionFailure otherFailure) {
                return string.Equals(failure.reason, otherFailure.reason);
            }
            return true;
        }

        public sealed override bool Equals(object obj) => obj is CommandArgumentStatus other && Equals(other);

        public sealed override int GetHashCode() {
            if (this is ConditionFailure failure) {
                int hash = 2;
                int reasonHash = failure.reason == null ? 0 : failure.reason.GetHashCode();
                // With hash 2 the shift term is 128 + 0, so the result is the constant plus the
                // reason hash plus 128. Any overflow wraps in the default unchecked context.
                return -1640531527 + (reasonHash + ((hash << 6) + (hash >> 2)));
            }
            // Enabled hashes to 0 and Unlicensed to 1, matching Equals, which treats every
            // instance of one case as equal.
            return Tag;
        }

        private sealed class EnabledStatus : CommandArgumentStatus {
        }

        private sealed class UnlicensedStatus : CommandArgumentStatus {
        }

        public class ConditionFailure : CommandArgumentStatus {
            private readonly string _reason;

            internal ConditionFailure(string reason) {
                _reason = reason;
            }

            public string reason => _reason;
        }
    }
}
