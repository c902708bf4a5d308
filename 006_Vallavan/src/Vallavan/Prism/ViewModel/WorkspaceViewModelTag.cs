/*
 * Models a fixed set of seven named values as an F# union whose cases carry no data, each case
 * being one shared instance created in a static field with an integer tag from 0 to 6. Static
 * properties hand out these instances, the Is properties test the tag, and equality, hashing and
 * ordering look only at the tag, so cases sort in declaration order. In the comparisons null sorts
 * below any case and equals only null. Text for ToString and the debugger comes from F# structured
 * formatting.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// In F# the cases must be written with the type name, such as WorkspaceViewModelTag.Navigator,
    /// rather than a bare case name.
    /// </summary>
    [RequireQualifiedAccess]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public sealed class WorkspaceViewModelTag : IEquatable<WorkspaceViewModelTag>, IComparable<WorkspaceViewModelTag>, IComparable, IStructuralEquatable, IStructuralComparable
    {
        /// <summary>
        /// Case number and the only instance state; every comparison, equality test and hash is
        /// derived from it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// One shared instance per case, created once; the case properties return these, so for
        /// them equal tags and equal references coincide.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly WorkspaceViewModelTag _unique_OperationStartedSubscription = new WorkspaceViewModelTag(0);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly WorkspaceViewModelTag _unique_SelectedModuleObjectTypeCounts = new WorkspaceViewModelTag(1);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly WorkspaceViewModelTag _unique_WorkspaceCodeGraph = new WorkspaceViewModelTag(2);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly WorkspaceViewModelTag _unique_ObjectIndex = new WorkspaceViewModelTag(3);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly WorkspaceViewModelTag _unique_Navigator = new WorkspaceViewModelTag(4);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly WorkspaceViewModelTag _unique_Operations = new WorkspaceViewModelTag(5);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly WorkspaceViewModelTag _unique_McpHostServiceViewModel = new WorkspaceViewModelTag(6);

        /// <summary>
        /// Keeps the type's fields, properties and nested types when the application is trimmed, so
        /// reflection-based printing with %A can still find them.
        /// </summary>
        [DebuggerNonUserCode]
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspaceViewModelTag))]
        internal WorkspaceViewModelTag(int _tag)
        {
            // The value is stored as given, with no range check; a number outside 0–6 matches none
            // of the Is properties.
            this._tag = _tag;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static WorkspaceViewModelTag OperationStartedSubscription
        {
            // The attribute records case index 0, which F# reflection and printing use to map this
            // getter to its case.
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            [DebuggerNonUserCode]
            get
            {
                return _unique_OperationStartedSubscription;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsOperationStartedSubscription
        {
            [DebuggerNonUserCode]
            get
            {
                // Tests the tag, not the reference, so any instance holding 0 counts as this case.
                return Tag == 0;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static WorkspaceViewModelTag SelectedModuleObjectTypeCounts
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            [DebuggerNonUserCode]
            get
            {
                return _unique_SelectedModuleObjectTypeCounts;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsSelectedModuleObjectTypeCounts
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 1;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static WorkspaceViewModelTag WorkspaceCodeGraph
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            [DebuggerNonUserCode]
            get
            {
                return _unique_WorkspaceCodeGraph;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsWorkspaceCodeGraph
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 2;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static WorkspaceViewModelTag ObjectIndex
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
            [DebuggerNonUserCode]
            get
            {
                return _unique_ObjectIndex;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsObjectIndex
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 3;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static WorkspaceViewModelTag Navigator
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
            [DebuggerNonUserCode]
            get
            {
                return _unique_Navigator;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsNavigator
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 4;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static WorkspaceViewModelTag Operations
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
            [DebuggerNonUserCode]
            get
            {
                return _unique_Operations;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsOperations
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 5;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static WorkspaceViewModelTag McpHostServiceViewModel
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
            [DebuggerNonUserCode]
            get
            {
                return _unique_McpHostServiceViewModel;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsMcpHostServiceViewModel
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 6;
            }
        }

        /// <summary>
        /// Public read of _tag; each Is property goes through it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public int Tag
        {
            [DebuggerNonUserCode]
            get
            {
                return _tag;
            }
        }

        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            // Used by the DebuggerDisplay attribute, which shows the string without quotes; %A
            // structured formatting prints the case name, for example Navigator.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<WorkspaceViewModelTag, string>>(new PrintfFormat<FSharpFunc<WorkspaceViewModelTag, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            // Same structured formatting as the debugger text, so Operations prints as Operations.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<WorkspaceViewModelTag, string>>(new PrintfFormat<FSharpFunc<WorkspaceViewModelTag, string>, Unit, string, string, WorkspaceViewModelTag>("%+A")).Invoke(this);
        }

        public int CompareTo(WorkspaceViewModelTag obj)
        {
            WorkspaceViewModelTag workspaceViewModelTag = this;
            if ((object)workspaceViewModelTag != null)
            {
                WorkspaceViewModelTag obj2 = obj;
                if ((object)obj2 != null)
                {
                    int tag = workspaceViewModelTag._tag;
                    int tag2 = obj2._tag;
                    if (tag != tag2)
                    {
                        // The tag difference is the order: Navigator (4) against ObjectIndex (3)
                        // returns 1, the reverse returns -1, and for tags 0–6 the result stays
                        // between -6 and 6.
                        return tag - tag2;
                    }
                    return 0;
                }
                // A non-null instance sorts after a null argument.
                return 1;
            }
            if (obj != null)
            {
                return -1;
            }
            return 0;
        }

        public int CompareTo(object obj)
        {
            // Casts straight to the type, so a non-null argument of another type throws
            // InvalidCastException, while null sorts below this instance.
            return CompareTo((WorkspaceViewModelTag)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            // The comparer is not consulted; the result matches the typed CompareTo, including the
            // cast failure for other types.
            WorkspaceViewModelTag obj2 = (WorkspaceViewModelTag)obj;
            WorkspaceViewModelTag workspaceViewModelTag = this;
            if ((object)workspaceViewModelTag != null)
            {
                WorkspaceViewModelTag workspaceViewModelTag2 = (WorkspaceViewModelTag)obj;
                if ((object)workspaceViewModelTag2 != null)
                {
                    int tag = workspaceViewModelTag._tag;
                    int tag2 = obj2._tag;
                    if (tag != tag2)
                    {
                        return tag - tag2;
                    }
                    return 0;
                }
                return 1;
            }
            if ((object)((WorkspaceViewModelTag)obj) != null)
            {
                return -1;
            }
            return 0;
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            WorkspaceViewModelTag workspaceViewModelTag = this;
            if ((object)workspaceViewModelTag != null)
            {
                // The hash is the tag itself, so Operations hashes to 5; comp is not used.
                return workspaceViewModelTag._tag;
            }
            return 0;
        }

        public sealed override int GetHashCode()
        {
            // Passes F#'s generic equality comparer to the overload above, which ignores it, so
            // the hash is still just the tag.
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(WorkspaceViewModelTag obj, IEqualityComparer comp)
        {
            WorkspaceViewModelTag workspaceViewModelTag = this;
            if ((object)workspaceViewModelTag != null)
            {
                WorkspaceViewModelTag obj2 = obj;
                if ((object)obj2 != null)
                {
                    int tag = workspaceViewModelTag._tag;
                    int tag2 = obj2._tag;
                    // Equal exactly when the tags match; for the shared case instances this agrees
                    // with reference equality.
                    return tag == tag2;
                }
                return false;
            }
            if (obj != null)
            {
                return false;
            }
            return true;
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            WorkspaceViewModelTag workspaceViewModelTag = this;
            // The as cast yields null for null or for any other type, which returns false before
            // the typed Equals runs.
            WorkspaceViewModelTag workspaceViewModelTag2 = obj as WorkspaceViewModelTag;
            if ((object)workspaceViewModelTag2 == null)
            {
                return false;
            }
            return workspaceViewModelTag.Equals(workspaceViewModelTag2, comp);
        }

        public bool Equals(WorkspaceViewModelTag obj)
        {
            WorkspaceViewModelTag workspaceViewModelTag = this;
            if ((object)workspaceViewModelTag != null)
            {
                WorkspaceViewModelTag obj2 = obj;
                if ((object)obj2 != null)
                {
                    // Same rule as the comparer overload, with tags alone deciding equality.
                    int tag = workspaceViewModelTag._tag;
                    int tag2 = obj2._tag;
                    return tag == tag2;
                }
                return false;
            }
            if (obj != null)
            {
                return false;
            }
            return true;
        }

        public sealed override bool Equals(object obj)
        {
            // Null and objects of other types are unequal; otherwise the typed Equals compares the
            // tags.
            WorkspaceViewModelTag workspaceViewModelTag = obj as WorkspaceViewModelTag;
            if ((object)workspaceViewModelTag == null)
            {
                return false;
            }
            return Equals(workspaceViewModelTag);
        }
    }
}
