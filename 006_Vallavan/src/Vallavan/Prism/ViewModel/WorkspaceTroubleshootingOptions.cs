/*
 * Holds the two settings the troubleshooting commands read, the package resolution depth and
 * whether modules are resolved through the package cache. Equality and hashing cover both fields,
 * and ordering compares the depth first and the flag only on a tie. The overloads that take an
 * IComparer or IEqualityComparer pass it on to the depth. The plain CompareTo and GetHashCode use
 * the F# generic comparers, and the plain Equals uses the depth's own Equals.
 */
using System;
using System.Diagnostics;

namespace Vallavan.Prism.ViewModel;

[Serializable]
public sealed class WorkspaceTroubleshootingOptions
(global::Vallavan.Workspace.PackageResolutionDepth packageResolutionDepth
,bool isResolvingModulesUsingPackageCache) : global::System.IEquatable<global::Vallavan.Prism.ViewModel.WorkspaceTroubleshootingOptions>, global::System.Collections.IStructuralEquatable, global::System.IComparable<global::Vallavan.Prism.ViewModel.WorkspaceTroubleshootingOptions>, global::System.IComparable, global::System.Collections.IStructuralComparable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal global::Vallavan.Workspace.PackageResolutionDepth packageResolutionDepth = packageResolutionDepth;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool isResolvingModulesUsingPackageCache = isResolvingModulesUsingPackageCache;

	[DebuggerNonUserCode]
	public global::Vallavan.Workspace.PackageResolutionDepth PackageResolutionDepth
	{
		[DebuggerNonUserCode]
		get
		{
			return this.packageResolutionDepth;
		}
	}

	[DebuggerNonUserCode]
	public bool IsResolvingModulesUsingPackageCache
	{
		[DebuggerNonUserCode]
		get
		{
			return this.isResolvingModulesUsingPackageCache;
		}
	}

	public override string ToString()
	{
		// Lists every field by name, which is what the recording log lines show.
		return "WorkspaceTroubleshootingOptions { PackageResolutionDepth = " + PackageResolutionDepth
			+ "; IsResolvingModulesUsingPackageCache = " + IsResolvingModulesUsingPackageCache + " }";
	}

	public int CompareTo(global::Vallavan.Prism.ViewModel.WorkspaceTroubleshootingOptions obj)
	{
		if (this != null)
		{
			if (obj != null)
			{
				// The depth decides first; any nonzero result is returned unchanged.
				int num = this.packageResolutionDepth.CompareTo(obj.packageResolutionDepth, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer);
				if (num < 0)
				{
					return num;
				}
				if (num > 0)
				{
					return num;
				}
				// On equal depths the flag counts as 0 or 1, so false sorts first: true against
				// false gives 1 - 0 = 1.
				return (this.isResolvingModulesUsingPackageCache ? 1 : 0) - (obj.isResolvingModulesUsingPackageCache ? 1 : 0);
			}
			// A null argument ranks below every options value.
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
		// Throws InvalidCastException when obj is another type, while null goes on to the typed
		// overload and yields 1.
		return this.CompareTo((global::Vallavan.Prism.ViewModel.WorkspaceTroubleshootingOptions)obj);
	}

	public int CompareTo(object obj, global::System.Collections.IComparer comp)
	{
		global::Vallavan.Prism.ViewModel.WorkspaceTroubleshootingOptions other = (global::Vallavan.Prism.ViewModel.WorkspaceTroubleshootingOptions)obj;
		if (this != null)
		{
			if ((global::Vallavan.Prism.ViewModel.WorkspaceTroubleshootingOptions)obj != null)
			{
				// Same ordering as the typed CompareTo, but the depth is compared with the
				// caller's comp.
				int num = this.packageResolutionDepth.CompareTo(other.packageResolutionDepth, comp);
				if (num < 0)
				{
					return num;
				}
				if (num > 0)
				{
					return num;
				}
				return (this.isResolvingModulesUsingPackageCache ? 1 : 0) - (other.isResolvingModulesUsingPackageCache ? 1 : 0);
			}
			return 1;
		}
		if ((global::Vallavan.Prism.ViewModel.WorkspaceTroubleshootingOptions)obj != null)
		{
			return -1;
		}
		return 0;
	}

	public int GetHashCode(global::System.Collections.IEqualityComparer comp)
	{
		if (this == null)
		{
			return 0;
		}
		// Mixes the flag in first and then the depth hash. For a false flag, the first step gives
		// 0 + -1640531527 = -1640531527, since num starts at 0 and both shifts of 0 are 0.
		int num = 0;
		num = -1640531527 + ((this.isResolvingModulesUsingPackageCache ? 1 : 0) + ((num << 6) + (num >> 2)));
		return -1640531527 + (this.packageResolutionDepth.GetHashCode(comp) + ((num << 6) + (num >> 2)));
	}

	public override int GetHashCode()
	{
		// Routes through the comparer overload, so the depth's hash comes from the F# generic
		// equality comparer.
		return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
	}

	public bool Equals(global::Vallavan.Prism.ViewModel.WorkspaceTroubleshootingOptions obj, global::System.Collections.IEqualityComparer comp)
	{
		if (this == null)
		{
			return obj == null;
		}
		if (obj == null)
		{
			return false;
		}
		// The depth is compared with the given comp, while the flag is compared directly.
		if (!this.packageResolutionDepth.Equals(obj.packageResolutionDepth, comp))
		{
			return false;
		}
		return this.isResolvingModulesUsingPackageCache == obj.isResolvingModulesUsingPackageCache;
	}

	public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
	{
		global::Vallavan.Prism.ViewModel.WorkspaceTroubleshootingOptions workspaceTroubleshootingOptions = this;
		// The as cast yields null for another type and for null, and both end in false.
		global::Vallavan.Prism.ViewModel.WorkspaceTroubleshootingOptions workspaceTroubleshootingOptions2 = obj as global::Vallavan.Prism.ViewModel.WorkspaceTroubleshootingOptions;
		if (workspaceTroubleshootingOptions2 != null)
		{
			return workspaceTroubleshootingOptions.Equals(workspaceTroubleshootingOptions2, comp);
		}
		return false;
	}

	public bool Equals(global::Vallavan.Prism.ViewModel.WorkspaceTroubleshootingOptions obj)
	{
		if (this == null)
		{
			return obj == null;
		}
		if (obj == null)
		{
			return false;
		}
		// Uses the depth's own Equals rather than a supplied comparer.
		if (!this.packageResolutionDepth.Equals(obj.packageResolutionDepth))
		{
			return false;
		}
		return this.isResolvingModulesUsingPackageCache == obj.isResolvingModulesUsingPackageCache;
	}

	public override bool Equals(object obj)
	{
		global::Vallavan.Prism.ViewModel.WorkspaceTroubleshootingOptions workspaceTroubleshootingOptions = obj as global::Vallavan.Prism.ViewModel.WorkspaceTroubleshootingOptions;
		if (workspaceTroubleshootingOptions != null)
		{
			return this.Equals(workspaceTroubleshootingOptions);
		}
		return false;
	}
}
