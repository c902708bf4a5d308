/*
 * Defines a closed set of four data-free choices for filtering exported flow, each one a single
 * cached instance identified by an integer tag. Callers read the static properties to get a case
 * and the Is properties or Tag to test it. Equality, hashing and ordering all look only at the
 * tag, so cases order as General, UserAction, EventPublisher, RIMD, and two instances with the
 * same tag are equal even if they are not the same object.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Vallavan.Prism {
	/// <summary>
	/// Determines which links remain in exported data flow to filter out noise.
	/// </summary>
	[Serializable]
	[CompilationMapping(SourceConstructFlags.SumType)]
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	[DebuggerDisplay("{__DebugDisplay(),nq}")]
	[RequireQualifiedAccess]
	public sealed class FlowFilterMode : IEquatable<FlowFilterMode>, IComparable<FlowFilterMode>, IComparable, IStructuralEquatable, IStructuralComparable {
		/// <summary>
		/// These values fix both the sort order and the hash codes; renumbering them changes how
		/// sorted collections and hashed keys behave.
		/// </summary>
		public static class Tags {
			public const int General = 0;
			public const int UserAction = 1;
			public const int EventPublisher = 2;
			public const int RIMD = 3;
		}
		[DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(FlowFilterMode))]
		[DebuggerNonUserCode]
		internal FlowFilterMode(int _tag) {
			this._tag = _tag;
		}
		/// <summary>
		/// Returns the same shared object on every read, so getting a case allocates nothing.
		/// </summary>
		public static FlowFilterMode General => _unique_General;
		public bool IsGeneral {
			[DebuggerNonUserCode]
			get {
				return this.Tag == FlowFilterMode.Tags.General;
			}
		}
		public static FlowFilterMode UserAction => _unique_UserAction;
		public bool IsUserAction {
			[DebuggerNonUserCode]
			get {
				return this.Tag == FlowFilterMode.Tags.UserAction;
			}
		}
		public static FlowFilterMode EventPublisher => _unique_EventPublisher;
		public bool IsEventPublisher {
			[DebuggerNonUserCode]
			get {
				return this.Tag == FlowFilterMode.Tags.EventPublisher;
			}
		}
		public static FlowFilterMode RIMD => _unique_RIMD;
		public bool IsRIMD {
			[DebuggerNonUserCode]
			get {
				return this.Tag == FlowFilterMode.Tags.RIMD;
			}
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int Tag {
			[DebuggerNonUserCode]
			get {
				return this._tag;
			}
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly int _tag;
		/// <summary>
		/// The four singletons are built in static initializers, so they exist before any static
		/// property can return them.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FlowFilterMode _unique_General = new FlowFilterMode(FlowFilterMode.Tags.General);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FlowFilterMode _unique_UserAction = new FlowFilterMode(FlowFilterMode.Tags.UserAction);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FlowFilterMode _unique_EventPublisher = new FlowFilterMode(FlowFilterMode.Tags.EventPublisher);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FlowFilterMode _unique_RIMD = new FlowFilterMode(FlowFilterMode.Tags.RIMD);
		[SpecialName]
		[DebuggerNonUserCode]
		internal object __DebugDisplay() {
			// Backs the DebuggerDisplay attribute; %+0.8A prints the case name, for example RIMD.
			return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<FlowFilterMode, string>>(new PrintfFormat<FSharpFunc<FlowFilterMode, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
		}
		public override string ToString() {
			return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<FlowFilterMode, string>>(new PrintfFormat<FSharpFunc<FlowFilterMode, string>, Unit, string, string, FlowFilterMode>("%+A")).Invoke(this);
		}
		/// <summary>
		/// A null argument sorts before any case. The tag difference lies between -3 and 3, so it
		/// cannot overflow; comparing UserAction (1) with RIMD (3) returns 1 - 3 = -2.
		/// </summary>
		public int CompareTo(FlowFilterMode obj) {
			if (this != null) {
				if (obj != null) {
					int tag1 = this._tag;
					int tag2 = obj._tag;
					return tag1 == tag2 ? 0 : tag1 - tag2;
				}
				return 1;
			}
			return obj != null ? -1 : 0;
		}
		/// <summary>
		/// The cast throws InvalidCastException for an object of another type; null passes the cast
		/// and compares as smaller, returning 1.
		/// </summary>
		public int CompareTo(object obj) => this.CompareTo((FlowFilterMode) obj);
		/// <summary>
		/// The comparer is ignored; the result matches CompareTo(FlowFilterMode).
		/// </summary>
		public int CompareTo(object obj, IComparer comp) {
			FlowFilterMode flowFilterMode = (FlowFilterMode) obj;
			if (this != null) {
				if ((FlowFilterMode) obj != null) {
					int tag1 = this._tag;
					int tag2 = flowFilterMode._tag;
					return tag1 == tag2 ? 0 : tag1 - tag2;
				}
				return 1;
			}
			return (FlowFilterMode) obj != null ? -1 : 0;
		}
		public int GetHashCode(IEqualityComparer comp) {
			// The hash is the tag itself, 0 through 3, and comp is not consulted.
			return this != null ? this._tag : 0;
		}
		public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
		public bool Equals(FlowFilterMode obj, IEqualityComparer comp) {
			if (this != null) {
				if (obj != null) {
					int tag1 = this._tag;
					int tag2 = obj._tag;
					return tag1 == tag2;
				}
				return false;
			}
			return obj == null;
		}
		public bool Equals(object obj, IEqualityComparer comp) {
			FlowFilterMode flowFilterMode = this;
			FlowFilterMode obj1 = obj as FlowFilterMode;
			// Any object that is not a FlowFilterMode, null included, is unequal.
			return obj1 != null && flowFilterMode.Equals(obj1, comp);
		}
		public bool Equals(FlowFilterMode obj) {
			if (this != null) {
				if (obj != null) {
					int tag1 = this._tag;
					int tag2 = obj._tag;
					return tag1 == tag2;
				}
				return false;
			}
			return obj == null;
		}
		public sealed override bool Equals(object obj) {
			FlowFilterMode obj1 = obj as FlowFilterMode;
			return obj1 != null && this.Equals(obj1);
		}
	}
}
