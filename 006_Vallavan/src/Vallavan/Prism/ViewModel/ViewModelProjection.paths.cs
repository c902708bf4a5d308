using Vallavan.Semantics;

namespace Vallavan.Prism.ViewModel;

// Which of an object's declarations the object page shows as the object's own, read from their
// node paths alone (no view model), so the tests compile this file with the language model.
public static partial class ViewModelProjection
{
	/// <summary>Whether the property or trigger at this path is the object's own (not a field's, a
	/// key's or a control's): the fold puts the object's own in its properties step.</summary>
	internal static bool ownedByObject(NodePath at) =>
		at?.StepItem?.Parent is NodePath.RootPropertiesStep;
}
