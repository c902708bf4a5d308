/*
 * Classifies scanned objects and collects scan tallies for a planning view. ObjectPlan.Of expands
 * each type group into per-object dependencies through InteropReferences.DependenciesOf, groups
 * them by object reference, builds one plan per object with InteropReferences.PlanOf, and sorts
 * the plans with InteropReferences.PlanSortKey. ObjectVerdict.Of reduces a set of type groups to
 * one of three verdicts. ObjectVerdict is a tagged type with three shared case instances, and its
 * equality, hashing and ordering read only the tag. ScanCounts is a record of fourteen integer
 * counts, compared field by field. A plan's go-to command runs whatever action was last stored
 * with SetGoToAction.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel
{
	// An object's verdict is decided by the evidence across all its type groups.
	[Serializable]
	[DebuggerDisplay("{__DebugDisplay(),nq}")]
	[CompilationMapping(SourceConstructFlags.SumType)]
	public sealed class ObjectVerdict : IEquatable<ObjectVerdict>, System.Collections.IStructuralEquatable, IComparable<ObjectVerdict>, System.IComparable, System.Collections.IStructuralComparable
	{
		/// <summary>
		/// Case tag: 0 is Redesign, 1 is ExternalService and 2 is AlTypes. Equality, hashing,
		/// ordering and the string properties all switch on this value alone.
		/// </summary>
		internal readonly int _tag;

		/// <summary>
		/// The case properties hand out these shared instances. The internal constructor can still
		/// create others, which is why Equals compares tags rather than references.
		/// </summary>
		internal static readonly ObjectVerdict _unique_Redesign = new ObjectVerdict(0);

		internal static readonly ObjectVerdict _unique_ExternalService = new ObjectVerdict(1);

		internal static readonly ObjectVerdict _unique_AlTypes = new ObjectVerdict(2);

		/// <summary>
		/// Keeps the listed members from being trimmed away, so reflection over the type, such as
		/// the %A formatting below, can still find them.
		/// </summary>
		[DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ObjectVerdict))]
		internal ObjectVerdict(int _tag)
			: base()
		{
			this._tag = _tag;
		}

		[CompilationMapping(SourceConstructFlags.UnionCase, 0)]
		public static ObjectVerdict Redesign
		{
			get
			{
				return _unique_Redesign;
			}
		}

		public bool IsRedesign
		{
			get
			{
				return Tag == 0;
			}
		}

		[CompilationMapping(SourceConstructFlags.UnionCase, 1)]
		public static ObjectVerdict ExternalService
		{
			get
			{
				return _unique_ExternalService;
			}
		}

		public bool IsExternalService
		{
			get
			{
				return Tag == 1;
			}
		}

		[CompilationMapping(SourceConstructFlags.UnionCase, 2)]
		public static ObjectVerdict AlTypes
		{
			get
			{
				return _unique_AlTypes;
			}
		}

		public bool IsAlTypes
		{
			get
			{
				return Tag == 2;
			}
		}

		public int Tag
		{
			get
			{
				return _tag;
			}
		}

		[SpecialName]
		internal object __DebugDisplay()
		{
			// Backs the DebuggerDisplay attribute and renders the case through F# structured
			// formatting.
			return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ObjectVerdict, string>>(new PrintfFormat<FSharpFunc<ObjectVerdict, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
		}

		public override string ToString()
		{
			return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ObjectVerdict, string>>(new PrintfFormat<FSharpFunc<ObjectVerdict, string>, Unit, string, string, ObjectVerdict>("%+A")).Invoke(this);
		}

		/// <summary>
		/// Orders by tag, so Redesign (0) &lt; ExternalService (1) &lt; AlTypes (2). A null sorts
		/// before any instance, and two nulls are equal. Subtracting tags cannot overflow because
		/// they range only from 0 to 2. For example, AlTypes compared with Redesign returns 2 - 0 =
		/// 2.
		/// </summary>
		public int CompareTo(ObjectVerdict obj)
		{
			if (this != null)
			{
				if (obj != null)
				{
					int num = _tag;
					int num2 = obj._tag;
					if (num == num2)
					{
						return 0;
					}
					return num - num2;
				}
				return 1;
			}
			if (obj != null)
			{
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// The cast throws InvalidCastException for any non-null object that is not an
		/// ObjectVerdict. A null argument gets through and compares as greater (1).
		/// </summary>
		public int CompareTo(object obj)
		{
			return CompareTo((ObjectVerdict)obj);
		}

		/// <summary>
		/// The comparer argument is ignored, so ordering matches the typed CompareTo.
		/// </summary>
		public int CompareTo(object obj, System.Collections.IComparer comp)
		{
			ObjectVerdict objectVerdict = (ObjectVerdict)obj;
			if (this != null)
			{
				if ((ObjectVerdict)obj != null)
				{
					int num = _tag;
					int num2 = objectVerdict._tag;
					if (num == num2)
					{
						return 0;
					}
					return num - num2;
				}
				return 1;
			}
			if ((ObjectVerdict)obj != null)
			{
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// The hash is the tag itself (0, 1 or 2), and the comparer is not used.
		/// </summary>
		public int GetHashCode(System.Collections.IEqualityComparer comp)
		{
			if (this != null)
			{
				return _tag;
			}
			return 0;
		}

		public override sealed int GetHashCode()
		{
			return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
		}

		/// <summary>
		/// Two instances are equal exactly when their tags match, whichever shared or separately
		/// built instance is used.
		/// </summary>
		public bool Equals(ObjectVerdict obj, System.Collections.IEqualityComparer comp)
		{
			if (this != null)
			{
				if (obj != null)
				{
					int num = _tag;
					int num2 = obj._tag;
					return num == num2;
				}
				return false;
			}
			return !(obj != null);
		}

		/// <summary>
		/// Returns false for null or for any object that is not an ObjectVerdict.
		/// </summary>
		public bool Equals(object obj, System.Collections.IEqualityComparer comp)
		{
			ObjectVerdict objectVerdict = obj as ObjectVerdict;
			if (objectVerdict != null)
			{
				return Equals(objectVerdict, comp);
			}
			return false;
		}

		public bool Equals(ObjectVerdict obj)
		{
			if (this != null)
			{
				if (obj != null)
				{
					int num = _tag;
					int num2 = obj._tag;
					return num == num2;
				}
				return false;
			}
			return !(obj != null);
		}

		public override sealed bool Equals(object obj)
		{
			ObjectVerdict objectVerdict = obj as ObjectVerdict;
			if (objectVerdict != null)
			{
				return Equals(objectVerdict);
			}
			return false;
		}

		/// <summary>
		/// Tag 0 falls to the default branch, so Redesign's text is also what any unexpected tag
		/// would show.
		/// </summary>
		public string Label
		{
			get
			{
				switch (Tag)
				{
				case 1:
					return "Needs an external service";
				case 2:
					return "AL types cover it";
				default:
					return "Needs a redesign";
				}
			}
		}

		/// <summary>
		/// Same tag-to-name mapping that ObjectPlan.VerdictKey repeats, so both must change
		/// together if a case is added.
		/// </summary>
		public string Key
		{
			get
			{
				switch (Tag)
				{
				case 1:
					return "ExternalService";
				case 2:
					return "AlTypes";
				default:
					return "Redesign";
				}
			}
		}

		/// <summary>
		/// Equals the tag for all three cases, so sorting by this key gives the same order as
		/// CompareTo.
		/// </summary>
		public int SortKey
		{
			get
			{
				switch (Tag)
				{
				case 1:
					return 1;
				case 2:
					return 2;
				default:
					return 0;
				}
			}
		}

		/// <summary>
		/// The check order sets precedence: a single group needing redesign decides Redesign
		/// regardless of the others. Empty input yields AlTypes, because Exists is false and ForAll
		/// is true on an empty sequence. For example, one group covered by AL types plus one that
		/// is not, with neither needing redesign, yields ExternalService.
		/// </summary>
		public static ObjectVerdict Of(IEnumerable<TypeGroup> groups)
		{
			if (SeqModule.Exists<TypeGroup>(InteropReferences.NeedsRedesign, groups))
			{
				return Redesign;
			}
			if (SeqModule.ForAll<TypeGroup>(InteropReferences.CoveredByAlTypes, groups))
			{
				return AlTypes;
			}
			return ExternalService;
		}
	}

	// One dependency of an object: the type group it uses and the risk that comes with it.
	[Serializable]
	[Sealed]
	[CompilationMapping(SourceConstructFlags.ObjectType)]
	public sealed class ObjectDependency
	{
		/// <summary>
		/// The part of the type group that this object uses, exposed as Uses.
		/// </summary>
		internal ObjectSubGroup uses;

		internal TypeGroup group;

		internal string summary;

		public TypeGroup Group
		{
			get
			{
				return group;
			}
		}

		public ObjectSubGroup Uses
		{
			get
			{
				return uses;
			}
		}

		/// <summary>
		/// The risk and type-name properties read through the group on each call instead of storing
		/// their own values.
		/// </summary>
		public string RiskLabel
		{
			get
			{
				return group.Risk.Label;
			}
		}

		public string RiskDescription
		{
			get
			{
				return group.RiskDescription;
			}
		}

		public string TypeNamePrefix
		{
			get
			{
				return group.TypeNamePrefix;
			}
		}

		public string TypeNameSuffix
		{
			get
			{
				return group.TypeNameSuffix;
			}
		}

		public string Summary
		{
			get
			{
				return summary;
			}
		}
	}

	// Everything one object references: what it is, its verdict and risk, and the groups it depends on.
	[Serializable]
	[Sealed]
	[CompilationMapping(SourceConstructFlags.ObjectType)]
	public sealed class ObjectPlan
	{
		internal string objectType;

		internal ObjectReference objectReference;

		internal string objectName;

		internal int objectId;

		/// <summary>
		/// F# immutable list of this object's dependencies, one entry per type group that
		/// references it.
		/// </summary>
		internal FSharpList<ObjectDependency> dependencies;

		/// <summary>
		/// Stays null until SetGoToAction runs, and the go-to command invokes whatever is stored
		/// here at the moment it executes.
		/// </summary>
		internal FSharpFunc<Unit, Unit> goToAction;

		internal ObjectVerdict verdict;

		internal RiskLevel risk;

		/// <summary>
		/// The variable and unused counts, like the verdict, risk and summary, are set when the
		/// plan is built and have no setters here.
		/// </summary>
		internal int variableCount;

		internal int unusedCount;

		internal string summary;

		public ObjectReference ObjectReference
		{
			get
			{
				return objectReference;
			}
		}

		public int ObjectId
		{
			get
			{
				return objectId;
			}
		}

		public string ObjectName
		{
			get
			{
				return objectName;
			}
		}

		public string ObjectType
		{
			get
			{
				return objectType;
			}
		}

		public FSharpList<ObjectDependency> Dependencies
		{
			get
			{
				return dependencies;
			}
		}

		public ObjectVerdict Verdict
		{
			get
			{
				return verdict;
			}
		}

		public string VerdictLabel
		{
			get
			{
				return verdict.Label;
			}
		}

		/// <summary>
		/// Repeats ObjectVerdict.Key's mapping on the verdict's tag rather than calling it.
		/// </summary>
		public string VerdictKey
		{
			get
			{
				switch (verdict.Tag)
				{
				case 1:
					return "ExternalService";
				case 2:
					return "AlTypes";
				default:
					return "Redesign";
				}
			}
		}

		public RiskLevel Risk
		{
			get
			{
				return risk;
			}
		}

		public string RiskLabel
		{
			get
			{
				return risk.Label;
			}
		}

		public int VariableCount
		{
			get
			{
				return variableCount;
			}
		}

		public int UnusedCount
		{
			get
			{
				return unusedCount;
			}
		}

		public string Summary
		{
			get
			{
				return summary;
			}
		}

		/// <summary>
		/// Must be called before GoToObjectCommand executes. Replacing the action later also
		/// changes what commands already handed out will do, because they read the field when run.
		/// </summary>
		public void SetGoToAction(FSharpFunc<Unit, Unit> action)
		{
			goToAction = action;
		}

		/// <summary>
		/// Builds a new FuncCommand on every read. Whether it can run is decided by
		/// InteropReferences.CanGoToObject, and running it ignores the command parameter and
		/// invokes the stored go-to action with null.
		/// </summary>
		public ICommand GoToObjectCommand
		{
			get
			{
				FSharpFunc<object, bool> canExecute = InteropReferences.CanGoToObject;
				FSharpFunc<object, Unit> execute = FuncConvert.FromAction<object>(_ => goToAction.Invoke(null));
				return new FuncCommand(canExecute, execute);
			}
		}

		/// <summary>
		/// Objects that appear in no group's dependencies produce no plan. Plans merge whenever
		/// their ObjectReference keys are equal under the key's own equality. The four-part sort
		/// key is compared element by element, so later parts only break ties in earlier ones.
		/// </summary>
		public static FSharpList<ObjectPlan> Of(IEnumerable<TypeGroup> groups)
		{
			IEnumerable<ObjectDependency> source = SeqModule.Collect<TypeGroup, IEnumerable<ObjectDependency>, ObjectDependency>(InteropReferences.DependenciesOf, groups);
			IEnumerable<ObjectPlan> enumerable = SeqModule.Map<Tuple<ObjectReference, IEnumerable<ObjectDependency>>, ObjectPlan>(InteropReferences.PlanOf, SeqModule.GroupBy<ObjectDependency, ObjectReference>(InteropReferences.ObjectReferenceOf, source));
			return SeqModule.ToList(SeqModule.SortBy<ObjectPlan, Tuple<int, int, string, int>>(InteropReferences.PlanSortKey, enumerable));
		}
	}

	/// <summary>
	/// Tallies from one scan, with equality and ordering defined over all fourteen counts in
	/// declaration order.
	/// </summary>
	[Serializable]
	[CompilationMapping(SourceConstructFlags.RecordType)]
	public sealed class ScanCounts : IEquatable<ScanCounts>, System.Collections.IStructuralEquatable, IComparable<ScanCounts>, System.IComparable, System.Collections.IStructuralComparable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int types;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int objects;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int references;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int client;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int unidentified;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int ocx;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int signed;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int events;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int dotNetInterop;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int nativeCom;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int high;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int medium;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int low;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int replaced;

		[CompilationMapping(SourceConstructFlags.Field, 0)]
		public int Types
		{
			get
			{
				return types;
			}
		}

		[CompilationMapping(SourceConstructFlags.Field, 1)]
		public int Objects
		{
			get
			{
				return objects;
			}
		}

		[CompilationMapping(SourceConstructFlags.Field, 2)]
		public int References
		{
			get
			{
				return references;
			}
		}

		[CompilationMapping(SourceConstructFlags.Field, 3)]
		public int Client
		{
			get
			{
				return client;
			}
		}

		[CompilationMapping(SourceConstructFlags.Field, 4)]
		public int Unidentified
		{
			get
			{
				return unidentified;
			}
		}

		[CompilationMapping(SourceConstructFlags.Field, 5)]
		public int Ocx
		{
			get
			{
				return ocx;
			}
		}

		[CompilationMapping(SourceConstructFlags.Field, 6)]
		public int Signed
		{
			get
			{
				return signed;
			}
		}

		[CompilationMapping(SourceConstructFlags.Field, 7)]
		public int Events
		{
			get
			{
				return events;
			}
		}

		[CompilationMapping(SourceConstructFlags.Field, 8)]
		public int DotNetInterop
		{
			get
			{
				return dotNetInterop;
			}
		}

		[CompilationMapping(SourceConstructFlags.Field, 9)]
		public int NativeCom
		{
			get
			{
				return nativeCom;
			}
		}

		[CompilationMapping(SourceConstructFlags.Field, 10)]
		public int High
		{
			get
			{
				return high;
			}
		}

		[CompilationMapping(SourceConstructFlags.Field, 11)]
		public int Medium
		{
			get
			{
				return medium;
			}
		}

		[CompilationMapping(SourceConstructFlags.Field, 12)]
		public int Low
		{
			get
			{
				return low;
			}
		}

		[CompilationMapping(SourceConstructFlags.Field, 13)]
		public int Replaced
		{
			get
			{
				return replaced;
			}
		}

		// Objects whose availability on the client is unknown: the unidentified count.
		public int Unknown => unidentified;

		/// <summary>
		/// Every parameter is an int, so arguments passed in the wrong order compile and silently
		/// swap counts. The order matches the field indexes 0 to 13 on the properties.
		/// </summary>
		[DynamicDependency(DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields, typeof(ScanCounts))]
		public ScanCounts(int types, int objects, int references, int client, int unidentified, int ocx, int signed, int events, int dotNetInterop, int nativeCom, int high, int medium, int low, int replaced)
			: base()
		{
			this.types = types;
			this.objects = objects;
			this.references = references;
			this.client = client;
			this.unidentified = unidentified;
			this.ocx = ocx;
			this.signed = signed;
			this.events = events;
			this.dotNetInterop = dotNetInterop;
			this.nativeCom = nativeCom;
			this.high = high;
			this.medium = medium;
			this.low = low;
			this.replaced = replaced;
		}

		public override string ToString()
		{
			return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ScanCounts, string>>(new PrintfFormat<FSharpFunc<ScanCounts, string>, Unit, string, string, ScanCounts>("%+A")).Invoke(this);
		}

		/// <summary>
		/// Compares counts in declaration order and returns at the first difference. For example,
		/// equal Types with Objects of 3 against 5 returns a negative value, whatever the later
		/// fields hold. Null sorts before any instance.
		/// </summary>
		public int CompareTo(ScanCounts obj)
		{
			if (this != null)
			{
				if (obj != null)
				{
					int num = types.CompareTo(obj.types);
					if (num != 0)
					{
						return num;
					}
					num = objects.CompareTo(obj.objects);
					if (num != 0)
					{
						return num;
					}
					num = references.CompareTo(obj.references);
					if (num != 0)
					{
						return num;
					}
					num = client.CompareTo(obj.client);
					if (num != 0)
					{
						return num;
					}
					num = unidentified.CompareTo(obj.unidentified);
					if (num != 0)
					{
						return num;
					}
					num = ocx.CompareTo(obj.ocx);
					if (num != 0)
					{
						return num;
					}
					num = signed.CompareTo(obj.signed);
					if (num != 0)
					{
						return num;
					}
					num = events.CompareTo(obj.events);
					if (num != 0)
					{
						return num;
					}
					num = dotNetInterop.CompareTo(obj.dotNetInterop);
					if (num != 0)
					{
						return num;
					}
					num = nativeCom.CompareTo(obj.nativeCom);
					if (num != 0)
					{
						return num;
					}
					num = high.CompareTo(obj.high);
					if (num != 0)
					{
						return num;
					}
					num = medium.CompareTo(obj.medium);
					if (num != 0)
					{
						return num;
					}
					num = low.CompareTo(obj.low);
					if (num != 0)
					{
						return num;
					}
					return replaced.CompareTo(obj.replaced);
				}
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
			return CompareTo((ScanCounts)obj);
		}

		/// <summary>
		/// The comparer is ignored and the cast throws for a non-ScanCounts argument.
		/// </summary>
		public int CompareTo(object obj, System.Collections.IComparer comp)
		{
			return CompareTo((ScanCounts)obj);
		}

		/// <summary>
		/// Folds the fields from Replaced back to Types, each step adding the field and shifted
		/// copies of the running value to a fixed constant. Starting from 0 with Replaced equal to
		/// 0, the first step gives -1640531527. Overflow wraps in the default unchecked context,
		/// and the comparer is not used.
		/// </summary>
		public int GetHashCode(System.Collections.IEqualityComparer comp)
		{
			if (this != null)
			{
				int num = 0;
				num = -1640531527 + (replaced + ((num << 6) + (num >> 2)));
				num = -1640531527 + (low + ((num << 6) + (num >> 2)));
				num = -1640531527 + (medium + ((num << 6) + (num >> 2)));
				num = -1640531527 + (high + ((num << 6) + (num >> 2)));
				num = -1640531527 + (nativeCom + ((num << 6) + (num >> 2)));
				num = -1640531527 + (dotNetInterop + ((num << 6) + (num >> 2)));
				num = -1640531527 + (events + ((num << 6) + (num >> 2)));
				num = -1640531527 + (signed + ((num << 6) + (num >> 2)));
				num = -1640531527 + (ocx + ((num << 6) + (num >> 2)));
				num = -1640531527 + (unidentified + ((num << 6) + (num >> 2)));
				num = -1640531527 + (client + ((num << 6) + (num >> 2)));
				num = -1640531527 + (references + ((num << 6) + (num >> 2)));
				num = -1640531527 + (objects + ((num << 6) + (num >> 2)));
				return -1640531527 + (types + ((num << 6) + (num >> 2)));
			}
			return 0;
		}

		public override sealed int GetHashCode()
		{
			return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
		}

		/// <summary>
		/// The comparer is unused, so this gives the same result as the typed Equals.
		/// </summary>
		public bool Equals(ScanCounts obj, System.Collections.IEqualityComparer comp)
		{
			return Equals(obj);
		}

		public bool Equals(object obj, System.Collections.IEqualityComparer comp)
		{
			ScanCounts scanCounts = obj as ScanCounts;
			if (scanCounts != null)
			{
				return Equals(scanCounts, comp);
			}
			return false;
		}

		/// <summary>
		/// True only when all fourteen counts match. Two nulls count as equal, and a null against
		/// an instance does not.
		/// </summary>
		public bool Equals(ScanCounts obj)
		{
			if (this != null)
			{
				if (obj != null)
				{
					return types == obj.types
						&& objects == obj.objects
						&& references == obj.references
						&& client == obj.client
						&& unidentified == obj.unidentified
						&& ocx == obj.ocx
						&& signed == obj.signed
						&& events == obj.events
						&& dotNetInterop == obj.dotNetInterop
						&& nativeCom == obj.nativeCom
						&& high == obj.high
						&& medium == obj.medium
						&& low == obj.low
						&& replaced == obj.replaced;
				}
				return false;
			}
			return !(obj != null);
		}

		/// <summary>
		/// Returns false for null or any object that is not a ScanCounts before comparing the
		/// fields.
		/// </summary>
		public override sealed bool Equals(object obj)
		{
			ScanCounts scanCounts = obj as ScanCounts;
			if (scanCounts != null)
			{
				return Equals(scanCounts);
			}
			return false;
		}
	}
}
