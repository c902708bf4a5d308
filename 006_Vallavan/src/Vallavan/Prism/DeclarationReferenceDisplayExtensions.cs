/*
 * Builds a one-line label for a declaration reference: the referenced object's simple name or id,
 * a " › " separator, then the localized display name, both resolved through the workspace symbol
 * index.
 */
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism
{
  [AutoOpen]
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class DeclarationReferenceDisplayExtensions
  {
    [CompilationArgumentCounts(new int[] {1, 1})]
    public static string DisplayText(DeclarationReference @this, WorkspaceSymbolIndex symbols)
    {
      string str = WorkspaceSymbolIndexExtensions.FormatObjectReference(symbols, @this.ObjectRef, ObjectReferenceFormat.SimpleNameOrId) + " › " + @this.Localize.DisplayName(symbols);
      return str;
    }
  }
}
