/*
 * Classifies a PrismViewChoice: Object and ExtendedObject are object views, and every other value,
 * including undefined numeric ones, is not.
 */
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel
{
  [AutoOpen]
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class PrismViewChoiceExtensions
  {
    [CompilationArgumentCounts(new int[] {1, 0})]
    public static bool IsObjectView(PrismViewChoice a)
    {
      switch (a)
      {
        case PrismViewChoice.Object:
        case PrismViewChoice.ExtendedObject:
          return true;
        default:
          return false;
      }
    }
  }
}
