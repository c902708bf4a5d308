/*
 * Defines a data-free tag type and the view model that holds the inputs for starting a new
 * operation. The tag type has one shared instance, and its equality and ordering treat every
 * non-null instance alike. The view model's setters each write a backing field through the base
 * class Set helper under the property's own name. Assigning Operation also runs
 * UpdateCompletionProperties, but only when SetAndThen reports that the value changed.
 */
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Operation;

namespace Vallavan.Prism.ViewModel
{
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public sealed partial class DeveloperOperationTag
        : IEquatable<DeveloperOperationTag>,
          IStructuralEquatable,
          IComparable<DeveloperOperationTag>,
          IComparable,
          IStructuralComparable
    {
        /// <summary>
        /// Shared instance handed out by Instance. The internal constructor can still create others
        /// in the assembly, but the equality and comparison members cannot tell them apart.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly DeveloperOperationTag _unique_DeveloperOperationTag = new DeveloperOperationTag();

        [DebuggerNonUserCode]
        internal DeveloperOperationTag()
        {
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static DeveloperOperationTag Instance => _unique_DeveloperOperationTag;

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag => 0;

        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            // Renders this value with the F# structured %A printer for the DebuggerDisplay
            // attribute on the class.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<DeveloperOperationTag, string>>(new PrintfFormat<FSharpFunc<DeveloperOperationTag, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            return "DeveloperOperationTag { Tag = " + Tag + " }";
        }

        public int CompareTo(DeveloperOperationTag obj)
        {
            // The type carries no data, so any non-null tag ranks equal (0). A null argument
            // places this instance after it and returns 1.
            return obj != null ? 0 : 1;
        }

        public int CompareTo(object obj)
        {
            // The cast throws InvalidCastException for an object of another type. Null passes
            // through the cast and yields 1.
            return this.CompareTo((DeveloperOperationTag) obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            // The comparer is ignored, and the same null rule as the typed CompareTo applies.
            return (DeveloperOperationTag) obj != null ? 0 : 1;
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            // The hash is a constant 0, which matches Equals treating every non-null instance as
            // equal.
            return 0;
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(DeveloperOperationTag obj, IEqualityComparer comp)
        {
            return obj != null;
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            // Null or an object of another type yields false instead of throwing.
            DeveloperOperationTag tag = obj as DeveloperOperationTag;
            if (tag != null)
                return this.Equals(tag, comp);
            else
                return false;
        }

        public bool Equals(DeveloperOperationTag obj)
        {
            return obj != null;
        }

        public sealed override bool Equals(object obj)
        {
            DeveloperOperationTag tag = obj as DeveloperOperationTag;
            if (tag != null)
                return this.Equals(tag);
            else
                return false;
        }
    }

    [Serializable]
    public partial class DeveloperOperationsViewModel : Vallavan.Prism.Mvvm.ViewModels.ViewModel
    {
        internal IMemorySafeWorkspaceService? workspace;
        internal int                          newOperationTotal;
        internal bool                         newOperationIsIndeterminate;
        internal string?                      newOperationTitle;
        internal OperationViewModel?          operation;
        /// <summary>
        /// The Operation setter calls UpdateCompletionProperties whenever the operation changes.
        /// </summary>
        internal TaskCompletionSource?        completion;

        public int NewOperationTotal
        {
            set => Set(ref newOperationTotal, value, nameof(NewOperationTotal));
        }

        public bool NewOperationIsIndeterminate
        {
            set => Set(ref newOperationIsIndeterminate, value, nameof(NewOperationIsIndeterminate));
        }

        public string? NewOperationTitle
        {
            set => Set(ref newOperationTitle, value, nameof(NewOperationTitle));
        }

        public OperationViewModel? Operation
        {
            set
            {
                // UpdateCompletionProperties is skipped when the same operation is assigned again.
                if (SetAndThen(ref operation, value, nameof(Operation)))
                {
                    UpdateCompletionProperties();
                }
            }
        }
    }
}
