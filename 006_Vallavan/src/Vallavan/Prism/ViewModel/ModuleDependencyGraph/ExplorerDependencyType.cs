/*
 * A flags enum whose System, Application and Propagated bits can combine; Default is zero, with no
 * bit set.
 */
namespace Vallavan.Prism.ViewModel.ModuleDependencyGraph;

[System.Serializable]
[System.FlagsAttribute]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public enum ExplorerDependencyType : int
{
    Default = 0,
    System = 1,
    Application = 2,
    Propagated = 4,
}
