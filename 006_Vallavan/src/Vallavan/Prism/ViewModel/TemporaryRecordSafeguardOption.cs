/*
 * Three options numbered 0 to 2: None, which is the default, then Temporary and Persistent.
 */
namespace Vallavan.Prism.ViewModel;

[System.Serializable]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public enum TemporaryRecordSafeguardOption : int
{
    None = 0,
    Temporary = 1,
    Persistent = 2,
}
