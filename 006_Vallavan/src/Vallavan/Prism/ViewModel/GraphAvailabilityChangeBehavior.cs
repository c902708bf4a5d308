/*
 * Defines a two-case, tag-only F# union: NotifyAvailabilityChanged has tag 0 and Reload has tag 1.
 * Each case is one shared instance, built in a static field and reached through a static property.
 * Every equality, hash and ordering member reduces to the integer _tag, so equal tags mean equal
 * values and NotifyAvailabilityChanged sorts before Reload. The non-generic and comparer-taking
 * overloads forward to or mirror the typed ones, and none of them consults the comparer it is
 * given. ToString and the debugger display both go through F# structured printing.
 */
using global::System.Diagnostics;
using Microsoft.FSharp.Core;
using System;
using System.Collections;

namespace Vallavan.Prism.ViewModel {
    /// <summary>
    /// Describes the possible behaviors when graph availability changes.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    [global::Microsoft.FSharp.Core.RequireQualifiedAccessAttribute]
    [global::System.Serializable]
    [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    public sealed class GraphAvailabilityChangeBehavior : global::System.IEquatable<GraphAvailabilityChangeBehavior>, global::System.Collections.IStructuralEquatable, global::System.IComparable<GraphAvailabilityChangeBehavior>, global::System.IComparable, global::System.Collections.IStructuralComparable {
        /// <summary>
        /// The only state: 0 for NotifyAvailabilityChanged and 1 for Reload. Tag, the Is
        /// properties, equality, hashing and ordering all read it.
        /// </summary>
        internal readonly int _tag;

        /// <summary>
        /// The constructor is internal, so outside code cannot create new instances and must use
        /// the two static cases. DynamicDependency keeps this type's public constructors, fields
        /// and nested types from being removed by trimming.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicConstructors | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes, typeof(GraphAvailabilityChangeBehavior))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal GraphAvailabilityChangeBehavior(int _tag) {
            this._tag = _tag;
        }

        /// <summary>
        /// Created once at type initialization. NotifyAvailabilityChanged returns this same object
        /// on every read, so two uses of the case are also reference-equal.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly GraphAvailabilityChangeBehavior _unique_NotifyAvailabilityChanged = new GraphAvailabilityChangeBehavior(0);

        /// <summary>
        /// Notify listeners that the availability of the graph has changed, if applicable.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static GraphAvailabilityChangeBehavior NotifyAvailabilityChanged { [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)][global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            get { return GraphAvailabilityChangeBehavior._unique_NotifyAvailabilityChanged; }
        }

        /// <summary>
        /// Is this union case <c>NotifyAvailabilityChanged</c>?
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool IsNotifyAvailabilityChanged { [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            get { return Tag == 0; }
        }

        /// <summary>
        /// The shared tag-1 instance returned by Reload, created once like the tag-0 case.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly GraphAvailabilityChangeBehavior _unique_Reload = new GraphAvailabilityChangeBehavior(1);

        /// <summary>
        /// Reload asynchronously and notify listeners that the availability of the graph has changed. When the graph is finished
        /// downloading, the availability change will be executed.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static GraphAvailabilityChangeBehavior Reload { [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)][global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            get { return GraphAvailabilityChangeBehavior._unique_Reload; }
        }

        /// <summary>
        /// Is this union case <c>Reload</c>?
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool IsReload { [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            get { return Tag == 1; }
        }

        /// <summary>
        /// Implements <c>get_Tag</c>.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int Tag { [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            get { return _tag; }
        }

        /// <summary>
        /// Target of the DebuggerDisplay attribute; the nq specifier drops the quotes around the
        /// returned text.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.SpecialName]
        internal object __DebugDisplay() {
            // Formats with "%+0.8A" rather than ToString's "%+A", so debugger text and ToString
            // output can differ.
            return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.GraphAvailabilityChangeBehavior, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.GraphAvailabilityChangeBehavior, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString() {
            // Prints the value with F# structured printing, which for a tag-only union gives the
            // case name.
            return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.GraphAvailabilityChangeBehavior, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.GraphAvailabilityChangeBehavior, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Vallavan.Prism.ViewModel.GraphAvailabilityChangeBehavior>("%+A")).Invoke(this);
        }

        public int CompareTo(GraphAvailabilityChangeBehavior obj) {
            // The tests run in this order: the same reference (including both null) gives 0, a
            // null receiver gives -1, a null argument gives 1, and only then are tags compared.
            if ((object)(this) == (object)(obj)) {
                return 0;
            } else if ((object)this is null) {
                return -1;
            } else if ((object)(obj) is null) {
                return 1;
            } else {
                var tag1 = _tag;
                var tag2 = obj._tag;
                if (tag1 == tag2)
                {
                    return 0;
                }
                // Comparer<int>.Default promises only the sign, so callers should test for
                // negative or positive. For example, NotifyAvailabilityChanged (0) against Reload
                // (1) gives a negative result.
                return global::System.Collections.Generic.Comparer<int>.Default.Compare(tag1, tag2);
            }
        }

        public int CompareTo(object obj) {
            // A null argument passes the cast and returns 1; an object of any other type makes the
            // cast throw InvalidCastException.
            return CompareTo((GraphAvailabilityChangeBehavior)obj);
        }

        public int CompareTo(object obj, global::System.Collections.IComparer comp) {
            // The comparer is never used. As in the typed overload, the cast throws for a non-null
            // object of another type.
            var yobj = (GraphAvailabilityChangeBehavior)obj;

            if((object)this == (object)yobj) {
                return 0;
            } else if((this != null && (object)yobj != null)) {
                var tag1 = _tag;
                var tag2 = yobj._tag;
                if(tag1 == tag2) {
                    return 0;
                }
                else {
                    // Plain tag difference: Reload against NotifyAvailabilityChanged gives 1 - 0 =
                    // 1, and the reverse gives -1. With only tags 0 and 1, the subtraction cannot
                    // overflow.
                    return tag1 - tag2;
                }
            }
            else if((object)this == null) {
                return -1;
            }
            else {
                return 1;
            }
        }

        public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
            // The hash is the tag itself, 0 or 1, and the comparer is ignored, so equal values
            // always hash alike.
            return (this == null) ? 0 : _tag;
        }

        /// <summary>
        /// Returns the hash code for the object as an integer.
        /// </summary>
        public override int GetHashCode() {
            // Routes through the comparer overload, so the hash is still just the tag.
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object other, global::System.Collections.IEqualityComparer comp) {
            // The as cast turns null or an object of another type into null, which the typed
            // overload answers with false.
            return this.Equals(other as GraphAvailabilityChangeBehavior, comp);
        }

        /// <summary>
        /// Determines whether the specified object is structurally equal to the current instance (including all fields &amp; properties).
        /// </summary>
        public bool Equals(GraphAvailabilityChangeBehavior obj, IEqualityComparer comp) {
            // Reference identity is tested first, then nulls, then tags. Two distinct instances
            // with the same tag compare equal, though the public properties only ever hand out the
            // two shared instances.
            if ((object)(this) == (object)(obj)) {
                return true;
            } else if ((object)this == null) {
                return false;
            } else if ((object)(obj) == null) {
                return false;
            } else {
                var tag1 = _tag;
                var tag2 = obj._tag;
                return tag1 == tag2;
            }
        }

        /// <summary>
        /// Determines whether the specified object is structurally equal to the current instance (including all fields &amp; properties).
        /// </summary>
        public bool Equals(GraphAvailabilityChangeBehavior obj) {
            // Passes an integer comparer that the called overload ignores, so the result depends
            // on the tags alone.
            return this.Equals(obj, global::System.Collections.Generic.EqualityComparer<int>.Default);
        }

        /// <summary>
        /// Determines whether the specified object is structurally equal to the current instance (including all fields &amp; properties).
        /// </summary>
        public override bool Equals(object obj) {
            // Same path as the object overload that takes a comparer: false for null or another
            // type, otherwise tag equality.
            return this.Equals(obj as GraphAvailabilityChangeBehavior, LanguagePrimitives.GenericEqualityComparer);
        }
    }
}
