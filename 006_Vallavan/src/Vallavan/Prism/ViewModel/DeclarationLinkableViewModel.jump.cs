using System.Windows.Input;
using Vallavan.Basis;

namespace Vallavan.Prism.ViewModel;

public abstract partial class DeclarationLinkableViewModel
{
	/// <summary>
	/// For an element brought into the shown object from an extension (its mark in the lines): goes
	/// to the declaration in the extension it comes from. Null for the object's own elements and for
	/// elements without a link.
	/// </summary>
	public ICommand JumpToInheritedImportCommand =>
		context != null && context.IsVisualExtensionImport && GetLink() is { } link
			? new FuncCommand(() => true, () => MemoryManagement.Deref(context.workspaceRef).Context.NavigateToLink(new LinkNavigationOptions(context.Globalize(link.Value), null, null)))
			: null;
}
