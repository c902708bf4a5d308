/*
 * Models a workflow's state as a tagged value: 0 working, 1 result, 2 cancelled and 3 exception.
 * Only the exception case carries data. The data-free states come from static singletons. The
 * exception case comes from NewException, which wraps the thrown exception in a nested subclass.
 * Equality and hashing check the tag first and look at the wrapped exception only for tag 3.
 */
using System;
using System.Collections;
using System.Diagnostics;

using Microsoft.FSharp.Core;

namespace Vallavan.Prism
{
    /// <summary>
    /// Represents the state of a workflow: working, finished with a result, cancelled or failed with an exception.
    /// </summary>
    [Serializable]
    [NoComparison]
    [RequireQualifiedAccess]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public partial class WorkflowState : IEquatable<WorkflowState>, IStructuralEquatable
    {
        /// <summary>
        /// Set once at construction. Every Is* property and all the equality and hash members read
        /// it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly WorkflowState _unique_Working = new Running();

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly WorkflowState _unique_Result = new WorkflowState(1);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly WorkflowState _unique_Cancelled = new Cancelation();

        /// <summary>
        /// Internal, so outside code cannot build states directly and must use the static
        /// properties or NewException.
        /// </summary>
        internal WorkflowState(int _tag)
        {
            this._tag = _tag;
        }

        public static WorkflowState Working => _unique_Working;

        public bool IsWorking => Tag == 0;

        public static WorkflowState Result => _unique_Result;

        public bool IsResult => Tag == 1;

        public static WorkflowState Cancelled => _unique_Cancelled;

        public bool IsCancelled => Tag == 2;

        public static WorkflowState NewException(System.Exception item) => new Exception(item);

        public bool IsException => Tag == 3;

        public int Tag => _tag;

        /// <summary>
        /// Formats the whole value with F#'s %+0.8A pattern for the debugger display.
        /// </summary>
        internal object __DebugDisplay() =>
            ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<WorkflowState, string>>(
                new PrintfFormat<FSharpFunc<WorkflowState, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);

        public override string ToString() =>
            "WorkflowState { Tag = " + Tag + " }";

        public int GetHashCode(IEqualityComparer comp)
        {
            // For the exception case, the tag seed 3 is mixed with the wrapped exception's hash.
            // (3 << 6) + (3 >> 2) is 192, so the result is -1640531527 + 192 + that hash, with
            // unchecked integer wraparound.
            if (Tag == 3)
            {
                var exception = (Exception)this;
                int hash = 3;
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, exception.item) + ((hash << 6) + (hash >> 2)));
                return hash;
            }
            // States without data hash to their tag, 0 to 2.
            return _tag;
        }

        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(WorkflowState obj, IEqualityComparer comp)
        {
            // States with different tags are never equal, and a null argument is unequal too.
            if (obj is null || _tag != obj._tag)
            {
                return false;
            }
            if (Tag == 3)
            {
                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(
                    comp, ((Exception)this).item, ((Exception)obj).item);
            }
            // States with the same tag and no data are equal, so any two Cancelled values compare
            // equal.
            return true;
        }

        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is WorkflowState state && Equals(state, comp);

        public bool Equals(WorkflowState obj)
        {
            if (obj is null || _tag != obj._tag)
            {
                return false;
            }
            if (Tag == 3)
            {
                // Unlike the comparer overload, this uses F#'s equivalence-relation equality on
                // the wrapped exceptions.
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(
                    ((Exception)this).item, ((Exception)obj).item);
            }
            return true;
        }

        public sealed override bool Equals(object obj) =>
            obj is WorkflowState state && Equals(state);

        /// <summary>
        /// The tag-3 case holding the exception. ExceptionDebugView shows its Item in the debugger.
        /// </summary>
        [Serializable]
        [DebuggerTypeProxy(typeof(ExceptionDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Exception : WorkflowState
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly System.Exception item;

            internal Exception(System.Exception item) : base(3)
            {
                this.item = item;
            }

            public System.Exception Item => item;
        }

        internal class ExceptionDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Exception _obj;

            public ExceptionDebugView(Exception obj)
            {
                _obj = obj;
            }

            public System.Exception Item => _obj.item;
        }
    }
}
