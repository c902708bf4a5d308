/*
 * Adapts workspace state into F# options for callers: it narrows the workspace graph service to
 * the specialized interface, pairs translation source and target languages when a target is set,
 * builds a display label for declaration references, and tells which view choices are object-only.
 * Each helper is a stateless extension method.
 */
using Microsoft.FSharp.Core;

using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Syntax;

using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism
{
  public static class IWorkspaceServiceExtensions
  {
    public static FSharpOption<ISpecializedCodeGraphService> SpecializedGraphService(this IWorkspaceService workspace)
    {
      FSharpOption<ICodeGraphService> graphService = workspace.GraphService;
      // F# represents an option's None as null, so this null check is the None test.
      if (graphService == null)
      {
        return FSharpOption<ISpecializedCodeGraphService>.None;
      }

      // A graph service that exists but lacks the specialized interface also yields None, so
      // callers cannot tell it apart from having no service.
      if (graphService.Value is ISpecializedCodeGraphService specializedGraphService)
      {
        return FSharpOption<ISpecializedCodeGraphService>.Some(specializedGraphService);
      }

      return FSharpOption<ISpecializedCodeGraphService>.None;
    }

    /// <summary>
    /// The graph service a report that needs the full (specialized) graph runs on: the same as
    /// SpecializedGraphService.
    /// </summary>
    public static FSharpOption<ISpecializedCodeGraphService> FullGraphService(this IWorkspaceService workspace) =>
      SpecializedGraphService(workspace);

    public static FSharpOption<LanguageToLanguage> LanguageToLanguage(this IWorkspaceService workspace)
    {
      FSharpValueOption<LanguageTag> targetLanguage = workspace.TranslationTargetLanguage;
      // Without a target language no pair is built, whatever the source language is.
      if (!targetLanguage.IsValueSome)
      {
        return FSharpOption<LanguageToLanguage>.None;
      }

      return FSharpOption<LanguageToLanguage>.Some(new LanguageToLanguage(workspace.TranslationSourceLanguage, targetLanguage.Item));
    }
  }

  public static class DeclarationReferenceFormatExtensions
  {
    public static string DisplayName(this Vallavan.Semantics.DeclarationReference reference, WorkspaceSymbolIndex symbols)
    {
      // Label is the object reference formatted with SimpleNameOrId, a " › " separator, then the
      // localized display name.
      return string.Concat(
        WorkspaceSymbolIndexExtensions.FormatObjectReference(symbols, reference.ObjectRef, ObjectReferenceFormat.SimpleNameOrId),
        " › ",
        reference.Localize.DisplayName(symbols));
    }
  }
}

namespace Vallavan.Prism.ViewModel
{
  public static class PrismViewChoiceTypeExtensions
  {
    /// <summary>Indicates if the view choice is limited to objects.</summary>
    public static bool IsObjectChoice(this PrismViewChoice choice)
    {
      switch (choice)
      {
        case PrismViewChoice.Object:
        case PrismViewChoice.ExtendedObject:
          return true;
        // Any other choice, including values outside the named cases, counts as not limited to
        // objects.
        default:
          return false;
      }
    }
  }
}
