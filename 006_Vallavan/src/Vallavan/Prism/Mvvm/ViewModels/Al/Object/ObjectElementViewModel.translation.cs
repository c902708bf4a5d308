using System;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index.Xliff;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// An element's label translations (what the label lines of properties, type definitions and report
/// labels show): the workspace's translation index for the open object, in the target language chosen.
/// </summary>
public abstract partial class ObjectElementViewModel
{
	/// <summary>The translation pair chosen and the open object's symbol, when both are there.</summary>
	FSharpOption<Tuple<LanguageToLanguage, int>> TranslationTarget()
	{
		var workspace = MemoryManagement.Deref<WorkspaceViewModel>(context.workspace).Context;
		FSharpOption<LanguageToLanguage> pair = MemorySafeWorkspaceServiceExtensions.TranslationLanguagePair(workspace);
		var current = workspace.CurrentObjectReference;
		if (pair is null || current is null)
		{
			return null;
		}
		return FSharpOption<Tuple<LanguageToLanguage, int>>.Some(Tuple.Create(pair.Value, workspace.Symbols.ContextFreeObjectSymbol(current.Value)));
	}

	/// <summary>True when a target language is chosen and the open object's translations are indexed for it.</summary>
	public bool IsTranslating
	{
		get
		{
			var target = TranslationTarget();
			return target is not null
				&& MemoryManagement.Deref<WorkspaceViewModel>(context.workspace).Context.LanguageTranslationIndex
					.HasObjectTranslationsReady(target.Value.Item2, target.Value.Item1, false);
		}
	}

	/// <summary>
	/// The translation units found for this element's label: the unit with the element's translation id
	/// (found by id). Empty when nothing is being translated or no unit has the id.
	/// </summary>
	public ReadOnlyMemory<Tuple<TranslationUnitMatch, ContextualizedXliffTranslationUnit>> Translate(string sourceText)
	{
		var target = TranslationTarget();
		if (target is null)
		{
			return ReadOnlyMemory<Tuple<TranslationUnitMatch, ContextualizedXliffTranslationUnit>>.Empty;
		}
		FSharpOption<ContextualizedXliffTranslationUnit> unit = MemoryManagement.Deref<WorkspaceViewModel>(context.workspace).Context.LanguageTranslationIndex
			.TryFind(target.Value.Item2, target.Value.Item1, TranslationId.Hashed);
		return unit is null
			? ReadOnlyMemory<Tuple<TranslationUnitMatch, ContextualizedXliffTranslationUnit>>.Empty
			: new[] { Tuple.Create(TranslationUnitMatch.ById, unit.Value) };
	}

	/// <summary>The values (option values of a type) the element's shown value depends on, each with the element that defines it.</summary>
	internal System.Collections.Generic.List<Tuple<ObjectElementViewModel, Vallavan.Semantics.Link>> valueDependencies;

	/// <summary>Records that the element's value depends on the linked value, which the given element defines.</summary>
	public void AddValueDependency(ObjectElementViewModel definedBy, Vallavan.Semantics.Link value)
	{
		(valueDependencies ??= new System.Collections.Generic.List<Tuple<ObjectElementViewModel, Vallavan.Semantics.Link>>()).Add(Tuple.Create(definedBy, value));
	}
}
