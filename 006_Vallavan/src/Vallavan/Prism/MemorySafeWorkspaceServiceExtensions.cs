/*
 * Pairs the service's translation source and target languages, returning None whenever no target
 * language is set.
 */
using Microsoft.FSharp.Core;
using Vallavan.Basis;

namespace Vallavan.Prism
{
  [AutoOpen]
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class MemorySafeWorkspaceServiceExtensions
  {
    [CompilationArgumentCounts(new int[] {1, 0})]
    public static FSharpOption<LanguageToLanguage> TranslationLanguagePair(IMemorySafeWorkspaceService a)
    {
      FSharpValueOption<LanguageTag> languageTag = a.TranslationTargetLanguage;
      // Tag 1 is ValueSome; for ValueNone the result is None even though a source language is
      // always available.
      if (languageTag.Tag != 1)
        return (FSharpOption<LanguageToLanguage>) null;
      LanguageTag lang = languageTag.Item;
      return FSharpOption<LanguageToLanguage>.Some(new LanguageToLanguage(a.TranslationSourceLanguage, lang));
    }
  }
}
