using Microsoft.FSharp.Core;
using Vallavan.Basis;

namespace Vallavan.Prism
{
    public static class WorkspaceServiceLanguageMapping
    {
        extension(IMemoryUnsafeWorkspaceService service)
        {
            /// <summary>
            /// The translation the workspace shows: from its source language to the target language
            /// chosen; None while no target is chosen.
            /// </summary>
            public FSharpOption<LanguageToLanguage> AdaptedLanguageMapping =>
                service.TranslationTargetLanguage.IsSome
                    ? FSharpOption<LanguageToLanguage>.Some(new LanguageToLanguage(service.TranslationSourceLanguage, service.TranslationTargetLanguage.Value))
                    : null;
        }
    }
}
