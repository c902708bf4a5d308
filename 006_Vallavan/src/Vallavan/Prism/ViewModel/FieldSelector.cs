/*
 * Lists four choices, Any, Both, Source and Target, each tagged with a Description whose text
 * matches its own name.
 */
namespace Vallavan.Prism.ViewModel;

[System.Serializable]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public enum FieldSelector : int
{
    [System.ComponentModel.Description("Any")]
    Any,

    [System.ComponentModel.Description("Both")]
    Both,

    [System.ComponentModel.Description("Source")]
    Source,

    [System.ComponentModel.Description("Target")]
    Target,
}
