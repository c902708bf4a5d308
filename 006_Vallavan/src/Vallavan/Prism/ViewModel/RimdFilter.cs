/*
 * Flags for insert, read, modify and delete; Mutate sets every bit but Read, and None sets none.
 */
namespace Vallavan.Prism.ViewModel;

[System.Serializable]
[System.FlagsAttribute]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public enum RimdFilter : int
{
    Insert = 1,
    Read = 2,
    Modify = 4,
    Delete = 8,
    None = 0,
    Mutate = 13, // 4 | 8 | 1
}
