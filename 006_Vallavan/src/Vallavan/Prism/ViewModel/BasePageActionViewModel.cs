/*
 * Holds the state shared by page action view models: the identifier, enabled and obsolete state,
 * header UI and applied moves. Each subclass must create appliedMoves and wrap it in
 * appliedMovesView, because AddAppliedMove and AppliedMoves use those fields directly.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

[AbstractClass]
[CompilationMapping(SourceConstructFlags.ObjectType)]
[Serializable]
public abstract class BasePageActionViewModel : DeclarationLinkableViewModel {
	internal ObsoleteState obsoleteState;

	internal Identifier identifier;

	internal bool enabled;

	internal ObservableCollection<AppliedMoveActionChangeViewModel> appliedMoves;

	internal ReadOnlyObservableCollection<AppliedMoveActionChangeViewModel> appliedMovesView;

	internal ViewUI headerUI;

	public override bool IsHeader => true;

	public UIElement HeaderUI => (UIElement)headerUI?.Value;

	public override bool IsDeclarationEnabled => enabled;

	public override ObsoleteState ObsoleteState => obsoleteState;

	/// <summary>
	/// An identifier whose start position is 0x800000 or more counts as virtual. For example, a
	/// start index of 0x800000 gives true and 0x7FFFFF gives false.
	/// </summary>
	public bool IsVirtual => identifier.Position.StartIndex >= 0x800000;

	/// <summary>
	/// A virtual identifier keeps its name as written; the others go through NormalizedName.
	/// </summary>
	public string Name => identifier.Position.StartIndex >= 0x800000 ? identifier.Name : identifier.NormalizedName();

	public ReadOnlyObservableCollection<AppliedMoveActionChangeViewModel> AppliedMoves => appliedMovesView;

	public void AddAppliedMove(AppliedMoveActionChangeViewModel move)
	{
		appliedMoves.Add(move);
	}

	/// <summary>
	/// Each of the source's moves is added in order through AddAppliedMove. Moves already in this
	/// collection are kept, because it is not cleared first.
	/// </summary>
	public void CloneAppliedMoves(BasePageActionViewModel source)
	{
		ReadOnlyObservableCollection<AppliedMoveActionChangeViewModel> sourceMoves = source.AppliedMoves;
		foreach (AppliedMoveActionChangeViewModel move in sourceMoves)
		{
			AddAppliedMove(move);
		}
	}
}
