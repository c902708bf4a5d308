/*
 * Status of a static analysis: Pending at zero, then Ok, Canceled or Failed.
 */
namespace Vallavan.Prism.ViewModel;

[System.Serializable]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public enum StaticAnalysisStatus : int
{
    Pending = 0,
    Ok = 1,
    Canceled = 2,
    Failed = 3,
}
