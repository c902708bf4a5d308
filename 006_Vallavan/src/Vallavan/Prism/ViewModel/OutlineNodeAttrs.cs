/*
 * A flags enum packed into 16 bits. It has one bit each for virtual, disabled, the two obsolete
 * states and extension import, then four scope bits and four positioning bits, so one value can
 * combine several.
 */
namespace Vallavan.Prism.ViewModel;

[System.Serializable]
[System.FlagsAttribute]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public enum OutlineNodeAttrs : ushort
{
    None = 0x0000,
    Virtual = 0x0001,
    Disabled = 0x0002,
    ObsoletePending = 0x0004,
    ObsoleteRemoved = 0x0008,
    ExtensionImport = 0x0010,
    ScopeGlobal = 0x0020,
    ScopeLocal = 0x0040,
    ScopeProtected = 0x0080,
    ScopeInternal = 0x0100,
    PositioningBefore = 0x0200,
    PositioningAfter = 0x0400,
    PositioningFirst = 0x0800,
    PositioningLast = 0x1000,
}
