/*
 * Backs one element row of an object tree. Every member reaches the workspace, including its
 * symbols, source text, logger and window service, by dereferencing the handle held in the shared
 * context; none of them keeps the workspace itself. TrySourceRange combines TryPosition and
 * TryStopIndex into a range, and Source cuts that range out of the workspace source. Node-path
 * keys and translation ids are built with a pooled builder that goes back to the pool even if
 * building throws. Search, navigation and path members pass the context's node path and defining
 * object on to helper modules.
 */
using System;
using System.Windows;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.ObjectPool;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.License;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Async;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Semantics;
using Vallavan.Semantics.PrismPath;
using Vallavan.Semantics.Xliff;
using Vallavan.Services.FeatureTelemetry;
using Vallavan.Syntax;
using Vallavan.Syntax.PrismPath;
using Vallavan.Syntax.Xliff;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;

[Serializable]
[AbstractClass]
public abstract partial class ObjectElementViewModel : TreeNodeViewModel, IObjectElementViewModel
{
	/// <summary>
	/// Shared state read by every member below; its workspace field is a handle that each member
	/// dereferences again on every call.
	/// </summary>
	internal ObjectContextViewModel context;

	/// <summary>Elements are plain rows unless their kind says they head the rows under them.</summary>
	public override bool IsHeader => false;

	public Serilog.ILogger Logger =>
		MemoryManagement.Deref<WorkspaceViewModel>(context.workspace).Context.Application.Logger;

	public IWindowService WindowService =>
		MemoryManagement.Deref<WorkspaceViewModel>(context.workspace).Context.Application.WindowService;

	public bool IsExtensionalImport => context.ImportedFromExtensionalObject.IsSome;

	public ObjectReferenceViewModel DefinedInObject
	{
		get
		{
			var workspace = MemoryManagement.Deref<WorkspaceViewModel>(context.workspace);
			// Looks up the defining object's symbol by the context's id and takes its qualified
			// name reference; the workspace then finds or creates the matching reference view
			// model.
			var reference = workspace.Context.Symbols.Object(context.DefinedInObject).QualifiedNameReference;
			return workspace.FindOrCreateObjectReference(reference);
		}
	}

	public FSharpValueOption<StringRange> TrySourceRange
	{
		get
		{
			FSharpOption<Position> position = TryPosition;
			FSharpValueOption<int> stopIndex = TryStopIndex;
			// A range exists only when both the start position and the stop index are known; if
			// either is missing the result is ValueNone.
			if (position is not null && stopIndex.IsSome)
			{
				return FSharpValueOption<StringRange>.NewValueSome(new StringRange(position.Value.StartIndex, stopIndex.Item));
			}
			return FSharpValueOption<StringRange>.ValueNone;
		}
	}

	public string Source
	{
		get
		{
			FSharpValueOption<StringRange> range = TrySourceRange;
			if (!range.IsSome)
			{
				// With no known range the result is null, not an empty string.
				return null;
			}
			StringRange sourceRange = range.Item;
			// The stop index acts as an exclusive end: a range from 10 to 25 takes 15 characters
			// starting at index 10.
			int length = sourceRange.StopIndex - sourceRange.StartIndex;
			return MemoryManagement.Deref<WorkspaceViewModel>(context.workspace).Context.Source.Substring(sourceRange.StartIndex, length);
		}
	}

	/// <summary>
	/// Headers get 4 units of space above and below; plain rows get the default Thickness, which is
	/// zero on every side.
	/// </summary>
	public Thickness LineMargin => IsHeader ? new Thickness(0, 4, 0, 4) : default;

	public override FSharpOption<DeclarationReference> DeclarationReference =>
		context.nodePath.TryDeclarationReference(MemoryManagement.Deref<WorkspaceViewModel>(context.workspace).Context.Symbols);

	public void OnVisualNodePathShown()
	{
		// Telemetry fires only for elements imported from an extensional object, and the event is
		// tagged with the workspace id.
		if (context.ImportedFromExtensionalObject.IsSome)
		{
			var workspace = MemoryManagement.Deref<WorkspaceViewModel>(context.workspace);
			FeatureTelemetry.Trigger(
				TelemetryEventKind.UsingImportedExtension,
				FSharpOption<WorkspaceId>.Some(workspace.Context.Id),
				null,
				null);
		}
	}

	public string CreatePathKey(bool hashed, bool contextualize)
	{
		ObjectPool<TranslationIdBuilder> pool = TranslationIdBuilderPool.Instance;
		TranslationIdBuilder builder = pool.Get();
		try
		{
			// contextualize is passed through to the node-path append, while hashed only changes
			// how the finished builder is turned into a string.
			XliffSemanticsExtensions.AppendNodePath(builder, context.nodePath, FSharpOption<bool>.Some(contextualize));
			return builder.ToString(hashed);
		}
		finally
		{
			// Returning the builder in finally puts it back in the pool even when appending or
			// ToString throws.
			pool.Return(builder);
		}
	}

	public TranslationId TranslationId
	{
		get
		{
			ObjectPool<TranslationIdBuilder> pool = TranslationIdBuilderPool.Instance;
			TranslationIdBuilder builder = pool.Get();
			try
			{
				// The node path is always contextualized here, unlike CreatePathKey, where the
				// caller chooses.
				XliffSemanticsExtensions.AppendNodePath(builder, context.nodePath, FSharpOption<bool>.Some(true));
				return builder.ToTranslationId();
			}
			finally
			{
				pool.Return(builder);
			}
		}
	}

	public FeatureCommand GotoLineInVSCodeCommand
	{
		get
		{
			FSharpOption<Position> position = TryPosition;
			// Without a known position the command comes back disabled rather than null.
			if (position is null)
			{
				return FeatureCommand.Disabled(PrismFeature.GoToLineInVisualStudioCode, null);
			}
			// The location pairs the defining object's reference with this element's position.
			var location = new SourceLocation(context.ObjectReference(context.DefinedInObject), position.Value);
			return CommonFeatureCommands.goToLineInVSCodeCommand(MemoryManagement.Deref<WorkspaceViewModel>(context.workspace).Context, location);
		}
	}

	public FSharpOption<FeatureCommand> TryDefaultSearchCommand(
		NodeLabel nodeLabel,
		SearchKind searchKind,
		FSharpOption<DeclarationReference> declarationRef,
		[OptionalArgument] FSharpOption<int> targetObjectRef,
		[OptionalArgument] FSharpOption<FSharpFunc<object, CommandArgumentStatus>> condition)
	{
		// Passes the caller's declaration reference and this element's own DeclarationReference
		// side by side, so the helper gets both.
		return DeclarationSearchCommands.tryCreate(
			MemoryManagement.Deref<WorkspaceViewModel>(context.workspace).Context,
			context.DefinedInObject,
			nodeLabel,
			searchKind,
			declarationRef,
			DeclarationReference,
			targetObjectRef,
			condition);
	}

	public Vallavan.Syntax.PrismPath.PrismPath GetPrismPath()
	{
		// Converts the node path using qualified names resolved against the workspace's symbols.
		return PrismPathResolution.nodePathToPrismPath(
			context.nodePath,
			QNaming.Qualified,
			MemoryManagement.Deref<WorkspaceViewModel>(context.workspace).Context.Symbols);
	}
}
