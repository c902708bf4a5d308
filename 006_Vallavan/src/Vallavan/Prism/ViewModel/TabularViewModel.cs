/*
 * Holds key and value text plus a syntax position, on top of the object element view model it
 * extends.
 */
namespace Vallavan.Prism.ViewModel;

[System.Serializable]
[Microsoft.FSharp.Core.SealedAttribute(true)]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public sealed class TabularViewModel : Vallavan.Prism.ViewModel.ObjectElementViewModel
{
    internal string value;

    internal Vallavan.Syntax.Position position;

    internal string key;
}
