using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

/// <summary>What every declaration of an object view has unless its kind says otherwise.</summary>
public abstract partial class DeclarationViewModel
{
	/// <summary>Whether the declaration is in force (a disabled one is drawn so).</summary>
	public virtual bool IsDeclarationEnabled => true;

	/// <summary>Whether, and how, the declaration is marked obsolete.</summary>
	public virtual ObsoleteState ObsoleteState => ObsoleteState.No;

	/// <summary>The annotations written on the declaration (event publisher and subscriber attributes and the like).</summary>
	public virtual IEnumerable<AnnotationViewModel> Annotations => Enumerable.Empty<AnnotationViewModel>();

	/// <summary>
	/// Whether the declaration shows its annotations itself; when false the object view lays them
	/// out as rows of their own above it.
	/// </summary>
	public virtual bool UseStructuredAnnotations => true;
}

/// <summary>The links of a declaration that can be navigated to.</summary>
public abstract partial class DeclarationLinkableViewModel
{
	/// <summary>The link to the declaration; None while it has none.</summary>
	public FSharpOption<Link> GetLink() =>
		link is null ? null : FSharpOption<Link>.Some(link.link);

	/// <summary>The link to the source the declaration was applied from (an extension's change); None while it has none.</summary>
	public FSharpOption<Link> GetAppliedSourceLink() =>
		appliedSourceLink is null ? null : FSharpOption<Link>.Some(appliedSourceLink.link);
}
