/*
 * Three scopes numbered 0 to 2: all objects, the current object filter, then the current object.
 */
namespace Vallavan.Prism.ViewModel;

[System.Serializable]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public enum SearchScopeEnum : int
{
    AllObjects = 0,
    CurrentObjectFilter = 1,
    CurrentObject = 2,
}
