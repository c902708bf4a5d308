using Vallavan.Semantics;

namespace Vallavan.Prism.ViewModel;

public sealed partial class ObjectContextViewModel
{
	/// <summary>Makes a local declaration reference external to the object the element is declared in.</summary>
	public DeclarationReference Globalize(DeclarationReference declaration) => declaration.Globalize(Q(DefinedInObject));
}
