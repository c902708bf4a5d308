/*
 * Builds the commands that open the usages window for an object or for a declaration inside one.
 * forObject and forDeclaration each wrap a DeclarationReferenceSearch holding exactly one
 * reference and pass it to command. command pairs an availability check with the action that opens
 * the window. The command can run only while the active profile's UsedByFeature equals Enabled.
 * When it runs, it builds search options from the search's first reference and its link filter,
 * and the nested Accept* classes are filters that return true for every input.
 */
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.License;
using Vallavan.Semantics;
using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

[global::Microsoft.FSharp.Core.RequireQualifiedAccess]
public static class UsageGroupFindUsages
{
	/// <summary>
	/// CanFindUsages keeps the context rather than a snapshot of the profile, so the feature check
	/// reads the active profile each time it is invoked.
	/// </summary>
	internal static ICommand command(IAppWorkspace context, DeclarationReferenceSearch search)
	{
		UsageGroupFindUsages.CanFindUsages canFindUsages = new UsageGroupFindUsages.CanFindUsages(context);
		FSharpFunc<object, bool> canExecute = canFindUsages;
		UsageGroupFindUsages.OpenUsagesWindow openUsagesWindow = new UsageGroupFindUsages.OpenUsagesWindow(context, search);
		FSharpFunc<object, Unit> execute = openUsagesWindow;
		return new FuncCommand(canExecute, execute);
	}

	public static ICommand forObject(IAppWorkspace context, ObjectReference oref)
	{
		// The object reference is qualified with Guid.Empty and no owning object is set, unlike
		// forDeclaration, which sets oref as the search's object.
		DeclarationReferenceSearch declarationReferenceSearch = new DeclarationReferenceSearch(null, UsageGroupFindUsages.AcceptAnyObject.Instance, FSharpList<DeclarationReference>.Cons(DeclarationReference.NewObjectReference(new Vallavan.Workspace.QualifiedObjectReference(System.Guid.Empty, oref)), FSharpList<DeclarationReference>.Empty), UsageGroupFindUsages.AcceptAnyLink.Instance);
		return UsageGroupFindUsages.command(context, declarationReferenceSearch);
	}

	public static FSharpOption<ICommand> forDeclaration(IAppWorkspace context, ObjectReference oref, FSharpList<DeclarationReference> path)
	{
		// At least two path entries are required, so an empty or one-element path yields None
		// (null). With a two-element path the check passes and the second entry is the one
		// searched.
		if (path.TailOrNull == null || path.TailOrNull.TailOrNull == null)
		{
			return null;
		}
		DeclarationReference value = ListModule.Last<DeclarationReference>(path);
		// An unsupported last entry also gives None, and the row then gets no find-usages command.
		// A supported entry is resolved against oref before it is searched.
		if (FindUsages.isSupported(value))
		{
			DeclarationReferenceSearch declarationReferenceSearch = new DeclarationReferenceSearch(FSharpOption<ObjectReference>.Some(oref), UsageGroupFindUsages.AcceptAnyDeclarationObject.Instance, FSharpList<DeclarationReference>.Cons(FindUsages.resolveReference(value, oref), FSharpList<DeclarationReference>.Empty), UsageGroupFindUsages.AcceptAnyDeclarationLink.Instance);
			return FSharpOption<ICommand>.Some(UsageGroupFindUsages.command(context, declarationReferenceSearch));
		}
		return null;
	}

	internal sealed class CanFindUsages : FSharpFunc<object, bool>
	{
		internal CanFindUsages(IAppWorkspace context)
		{
			this.context = context;
		}

		public override bool Invoke(object _arg1)
		{
			ApplicationFeature usedByFeature = this.context.Application.ActiveProfile.UsedByFeature;
			ApplicationFeature enabled = ApplicationFeature.Enabled;
			// The values are compared with F# generic equality, so any ApplicationFeature value
			// other than Enabled disables the command.
			return usedByFeature.Equals(enabled, LanguagePrimitives.GenericEqualityComparer);
		}

		public IAppWorkspace context;
	}

	internal sealed class OpenUsagesWindow : FSharpFunc<object, Unit>
	{
		internal OpenUsagesWindow(IAppWorkspace context, DeclarationReferenceSearch search)
		{
			this.context = context;
			this.search = search;
		}

		public override Unit Invoke(object _arg2)
		{
			// The window searches for the first declaration, in every object (the search's object
			// filters accept all), keeping the links the search accepts.
			DeclarationReferenceSearchOptions options = new DeclarationReferenceSearchOptions(DeclarationTarget.NewSingle(this.search.DeclarationReferences.Head), FSharpValueOption<int>.ValueNone, SearchObjectFilter.All, FSharpValueOption<bool>.ValueNone, this.search.AcceptLink);
			this.context.WorkspaceDialogService.UsagesWindow(options, null);
			// Returning null stands for F# unit, the command's result type.
			return null;
		}

		public IAppWorkspace context;

		public DeclarationReferenceSearch search;
	}

	internal sealed class AcceptAnyObject : FSharpFunc<ObjectReference, bool>
	{
		internal AcceptAnyObject()
		{
		}

		public override bool Invoke(ObjectReference _arg1)
		{
			return true;
		}

		internal static readonly UsageGroupFindUsages.AcceptAnyObject Instance = new UsageGroupFindUsages.AcceptAnyObject();
	}

	internal sealed class AcceptAnyLink : FSharpFunc<Link, bool>
	{
		internal AcceptAnyLink()
		{
		}

		public override bool Invoke(Link _arg2)
		{
			return true;
		}

		internal static readonly UsageGroupFindUsages.AcceptAnyLink Instance = new UsageGroupFindUsages.AcceptAnyLink();
	}

	internal sealed class AcceptAnyDeclarationObject : FSharpFunc<ObjectReference, bool>
	{
		internal AcceptAnyDeclarationObject()
		{
		}

		public override bool Invoke(ObjectReference _arg1)
		{
			return true;
		}

		internal static readonly UsageGroupFindUsages.AcceptAnyDeclarationObject Instance = new UsageGroupFindUsages.AcceptAnyDeclarationObject();
	}

	internal sealed class AcceptAnyDeclarationLink : FSharpFunc<Link, bool>
	{
		internal AcceptAnyDeclarationLink()
		{
		}

		public override bool Invoke(Link _arg2)
		{
			return true;
		}

		internal static readonly UsageGroupFindUsages.AcceptAnyDeclarationLink Instance = new UsageGroupFindUsages.AcceptAnyDeclarationLink();
	}
}
