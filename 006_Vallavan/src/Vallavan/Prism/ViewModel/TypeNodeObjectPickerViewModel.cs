/*
 * Object picker node that stands for one ObjectType and carries an int named hsv.
 */
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

[System.Serializable, System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Because of MVVM")]
public sealed class TypeNodeObjectPickerViewModel : ObjectPickerNode
{
  internal ObjectType objectType;
  internal int hsv;
}
