/*
 * Defines a closed set of data-free service tags as an F# sum type. Each case is one shared
 * instance held in a static field and handed out by a static property, and each instance stores
 * only its case number. The Is tests, the Tag property, equality, hashing and ordering all read
 * that one integer, so two tags are equal exactly when their numbers match, and they sort in the
 * order of those numbers. Text for ToString and the debugger comes from FSharp.Core's structured
 * %A printing. The generic and structural equality and comparison interfaces let a tag serve as a
 * key in dictionaries, sets and F# structural comparisons.
 */
namespace Vallavan.Prism
{
    /// <summary>
    /// Tag naming one of the application's long-lived services.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [Microsoft.FSharp.Core.RequireQualifiedAccess]
    [System.Serializable]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    public sealed partial class PrismServiceTag : System.IEquatable<PrismServiceTag>, System.Collections.IStructuralEquatable, System.IComparable<PrismServiceTag>, System.IComparable, System.Collections.IStructuralComparable{
        /// <summary>
        /// Case number 0 to 10; every Is property, the comparisons and the hash read only this
        /// field.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly int _tag;
        /// <summary>
        /// Shared instance for case 0, built once during type initialization; every read of
        /// Workspace returns this same reference, so getting a tag costs no allocation.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly PrismServiceTag _unique_Workspace = new PrismServiceTag(0);
        /// <summary>
        /// Case 1 instance; the number passed here is what IsViewModel, Tag, ordering and hashing
        /// later read, so it must stay in step with the UnionCase number on the ViewModel getter.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly PrismServiceTag _unique_ViewModel = new PrismServiceTag(1);
        /// <summary>
        /// Case 2; with this number, CancellationTokenSource sorts after ViewModel (1) and before
        /// PackageCacheAgent (3).
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly PrismServiceTag _unique_CancellationTokenSource = new PrismServiceTag(2);
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly PrismServiceTag _unique_PackageCacheAgent = new PrismServiceTag(3);
        /// <summary>
        /// Case 4; changing a number here would silently reorder sorted collections and change
        /// hashes of existing tags, because nothing else distinguishes the cases.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly PrismServiceTag _unique_WorkspaceMetadataManager = new PrismServiceTag(4);
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly PrismServiceTag _unique_FeatureCommandTracking = new PrismServiceTag(5);
        /// <summary>
        /// Case 6 instance returned by McpSlots; its number matches the UnionCase 6 mapping on that
        /// getter.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly PrismServiceTag _unique_McpSlots = new PrismServiceTag(6);
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly PrismServiceTag _unique_LicenseRefresh = new PrismServiceTag(7);
        /// <summary>
        /// Case 8 instance; its number is the highest among the cases defined in this class.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly PrismServiceTag _unique_AutomationChannel = new PrismServiceTag(8);
        /// <summary>
        /// When the .NET trimmer keeps this constructor, this attribute also keeps the type's
        /// public and non-public fields, properties and nested types, so members that are reached
        /// only through reflection are not stripped.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.PrismServiceTag))]
        [System.Diagnostics.DebuggerNonUserCode()]
        internal PrismServiceTag(int _tag) {
            // Stores the case number with no range check; any int passed from within the assembly
            // is accepted, and such an instance equals, hashes and compares purely by that number.
            this._tag = _tag;
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode()]
        public static global::Vallavan.Prism.PrismServiceTag Workspace {
            // The UnionCase 0 mapping ties this getter to case number 0, the same number stored in
            // _unique_Workspace.
            [System.Diagnostics.DebuggerNonUserCode()]
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
            get { return global::Vallavan.Prism.PrismServiceTag._unique_Workspace; }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode()]
        public bool IsWorkspace {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // True only for number 0; for example, Workspace.IsWorkspace is true, while
                // ViewModel.IsWorkspace is false because its number is 1.
                return _tag == 0;
            }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode()]
        public static global::Vallavan.Prism.PrismServiceTag ViewModel {
            [System.Diagnostics.DebuggerNonUserCode()]
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
            get { return global::Vallavan.Prism.PrismServiceTag._unique_ViewModel; }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode()]
        public bool IsViewModel {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                return _tag == 1;
            }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode()]
        public static global::Vallavan.Prism.PrismServiceTag CancellationTokenSource {
            [System.Diagnostics.DebuggerNonUserCode()]
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
            get { return global::Vallavan.Prism.PrismServiceTag._unique_CancellationTokenSource; }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode()]
        public bool IsCancellationTokenSource {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // Tests the number, not the reference, so even a separately constructed instance
                // holding 2 answers true.
                return _tag == 2;
            }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode()]
        public static global::Vallavan.Prism.PrismServiceTag PackageCacheAgent {
            [System.Diagnostics.DebuggerNonUserCode()]
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
            get { return global::Vallavan.Prism.PrismServiceTag._unique_PackageCacheAgent; }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode()]
        public bool IsPackageCacheAgent {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                return _tag == 3;
            }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode()]
        public static global::Vallavan.Prism.PrismServiceTag WorkspaceMetadataManager {
            [System.Diagnostics.DebuggerNonUserCode()]
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 4)]
            get { return global::Vallavan.Prism.PrismServiceTag._unique_WorkspaceMetadataManager; }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode()]
        public bool IsWorkspaceMetadataManager {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                return _tag == 4;
            }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode()]
        public static global::Vallavan.Prism.PrismServiceTag FeatureCommandTracking {
            [System.Diagnostics.DebuggerNonUserCode()]
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 5)]
            get { return global::Vallavan.Prism.PrismServiceTag._unique_FeatureCommandTracking; }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode()]
        public bool IsFeatureCommandTracking {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // For example, FeatureCommandTracking (5) answers true here, and every other case
                // answers false.
                return _tag == 5;
            }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode()]
        public static global::Vallavan.Prism.PrismServiceTag McpSlots {
            [System.Diagnostics.DebuggerNonUserCode()]
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 6)]
            get { return global::Vallavan.Prism.PrismServiceTag._unique_McpSlots; }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode()]
        public bool IsMcpSlots {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                return _tag == 6;
            }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode()]
        public static global::Vallavan.Prism.PrismServiceTag LicenseRefresh {
            [System.Diagnostics.DebuggerNonUserCode()]
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 7)]
            get { return global::Vallavan.Prism.PrismServiceTag._unique_LicenseRefresh; }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode()]
        public bool IsLicenseRefresh {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                return _tag == 7;
            }
        }
        /// <summary>
        /// Case 8; a new case appended after it keeps all existing numbers and orderings.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode()]
        public static global::Vallavan.Prism.PrismServiceTag AutomationChannel {
            // The UnionCase 8 mapping matches the number given to _unique_AutomationChannel; the
            // two must be changed together.
            [System.Diagnostics.DebuggerNonUserCode()]
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 8)]
            get { return global::Vallavan.Prism.PrismServiceTag._unique_AutomationChannel; }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode()]
        public bool IsAutomationChannel {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                return _tag == 8;
            }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode()]
        public int Tag {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                // Raw case number; for example, LicenseRefresh.Tag is 7. A switch on this value
                // must use the same numbers as the static fields above.
                return _tag;
            }
        }
        /// <summary>
        /// The DebuggerDisplay expression on the class calls this helper by name, and its 'nq'
        /// specifier drops the quotes around the returned text.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        [System.Diagnostics.DebuggerNonUserCode()]
        internal object __DebugDisplay() {
            // Renders the tag through FSharp.Core's %A structured formatting, with the flags and
            // width given in the format string, for display in the debugger.
            return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.PrismServiceTag,string>, global::Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
        }
        public override string ToString() {
            // Uses F# %A structured printing with the + flag, so the text comes from FSharp.Core's
            // formatter rather than from _tag directly.
            return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.PrismServiceTag,string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Vallavan.Prism.PrismServiceTag>("%+A")).Invoke(this);
        }
        public int CompareTo(global::Vallavan.Prism.PrismServiceTag obj) {
            // Orders by case number only: Workspace.CompareTo(LicenseRefresh) compares 0 with 7
            // and returns a negative value, and a null argument sorts before any tag, giving 1.
            return this == null? (obj == null? 0: -1):
            obj == null? 1:
            global::System.Collections.Generic.Comparer<int>.Default.Compare(this._tag,obj._tag);
        }
        public int CompareTo(object obj) {
            // Casts first, so an argument of another type throws InvalidCastException, while null
            // casts to null and reaches the typed overload's branch that returns 1.
            return this.CompareTo((global::Vallavan.Prism.PrismServiceTag)obj);
        }
        public int CompareTo(object obj, global::System.Collections.IComparer comp) {
            // A non-matching argument throws InvalidCastException here, before any comparison
            // runs.
            global::Vallavan.Prism.PrismServiceTag other = (global::Vallavan.Prism.PrismServiceTag)obj;
            // A null argument returns 1 without consulting comp; otherwise both case numbers go to
            // the supplied comparer, boxed as objects.
            return this == null? ((global::Vallavan.Prism.PrismServiceTag)obj == null? 0: -1):
            (global::Vallavan.Prism.PrismServiceTag)obj == null? 1:
            comp.Compare(this._tag,other._tag);
        }
        public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
            // The hash comes from the case number alone, through the given comparer, which matches
            // Equals, because Equals also looks only at the number.
            return this == null? 0: comp.GetHashCode(this._tag);
        }
        public sealed override int GetHashCode() {
            // Passes FSharp.Core's generic equality comparer, so the default hash and the
            // structural hash agree for the same tag.
            return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
        }
        public bool Equals(global::Vallavan.Prism.PrismServiceTag obj, global::System.Collections.IEqualityComparer comp) {
            // The comparer argument is not consulted; equality is decided by the case numbers
            // alone, and a null argument gives false.
            return this == null? obj == null:
            !(obj == null) && (this._tag == (obj._tag));
        }
        public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
            {
                global::Vallavan.Prism.PrismServiceTag _this = this;
                // The 'as' cast turns a value of any other type, or null, into null, so the method
                // returns false instead of throwing.
                global::Vallavan.Prism.PrismServiceTag _that = obj as global::Vallavan.Prism.PrismServiceTag;
                if (_that != null) {
                    // Forwards to the typed overload, so both comparer-taking Equals methods apply
                    // the same number-only rule.
                    return _this.Equals(_that, comp);
                } else {
                    return false;
                }
            }
        }
        public bool Equals(global::Vallavan.Prism.PrismServiceTag obj) {
            // Tags with equal numbers are equal even when they are different instances; for
            // example, new PrismServiceTag(3) equals PackageCacheAgent.
            return this == null? obj == null:
            !(obj == null) && (this._tag == (obj._tag));
        }
        public sealed override bool Equals(object obj) {
            // Non-tag objects become null through 'as' and so compare unequal, which keeps
            // Equals(object) consistent with GetHashCode, since both are driven by _tag.
            return this.Equals(obj as global::Vallavan.Prism.PrismServiceTag);
        }
    }
}
