/*
 * A byte-sized choice between All, which is zero and the default, and ZoomInOnPhysical.
 */
namespace Vallavan.Prism.ViewModel;

[System.Serializable]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public enum TemporaryRecordFilterEnum : byte
{
    All = 0,
    ZoomInOnPhysical = 1,
}
