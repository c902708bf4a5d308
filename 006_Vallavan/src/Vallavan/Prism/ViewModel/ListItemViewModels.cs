/*
 * Declares an empty static class that F# code must reference by its qualified name.
 */
namespace Vallavan.Prism.ViewModel;

using Microsoft.FSharp.Core;

[RequireQualifiedAccess]
public static class ListItemViewModels
{
}
