/*
 * Declares one read-only member: an F# option holding a declaration reference, which may be None.
 */
namespace Vallavan.Prism.ViewModel;

[Microsoft.FSharp.Core.InterfaceAttribute]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public interface IObjectElementViewModel
{
    Microsoft.FSharp.Core.FSharpOption<Vallavan.Semantics.DeclarationReference> DeclarationReference { get; }
}
