/*
 * Picks among four views numbered 0 to 3; Start stands apart with value 10.
 */
namespace Vallavan.Prism.ViewModel;

[System.Serializable]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public enum PrismViewChoice : int
{
    ExtendedObject = 0,
    Object = 1,
    Dependency = 2,
    Source = 3,
    Start = 10,
}
