/*
 * Function objects behind the workspace module, dependency and object-reference view models. Some
 * are command handlers that select a module or open the dependency graph dialog, ignoring their
 * parameter and returning null as F# unit. Others are predicates over outbound dependencies, plus
 * a case-insensitive ordering of translation files by language tag. The object-reference thunks
 * first turn a reference into a symbol id. They then read the view model's lazySymbol, lazyNode,
 * qualifiedObjectRef or declarationReference members to derive a node, name, caption, removal
 * state, counts, sort order and declaration path, falling back to None, 0, -1, false or an empty
 * string when nothing resolved. Stateless predicates are shared through one static Instance each.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Al.Module;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace h.ae
{
	internal static partial class Container
	{
		/// <summary>
		/// Async step that runs the captured string computation and hands its result to
		/// OpenModuleTextAsTemporaryFile.Instance as the continuation. Invoke receives the outer
		/// async's activation, so nothing runs until that async is started.
		/// </summary>
		[Serializable]
		internal sealed class AwaitModuleTextThenOpen : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<string> computation;

			[DebuggerNonUserCode]
			internal AwaitModuleTextThenOpen(FSharpAsync<string> computation)
			{
				this.computation = computation;
			}

			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return AsyncPrimitives.Bind(ctxt, computation, OpenModuleTextAsTemporaryFile.Instance);
			}
		}

		/// <summary>
		/// Command handler that opens the module dependency graph dialog focused on the captured
		/// module's id. The command parameter is ignored, and the returned null is F# unit.
		/// </summary>
		[Serializable]
		internal sealed class WorkspaceModuleShowDependencyGraph : FSharpFunc<object, Unit>
		{
			public WorkspaceModuleViewModel @_;

			[DebuggerNonUserCode]
			internal WorkspaceModuleShowDependencyGraph(WorkspaceModuleViewModel @_)
			{
				this.@_ = @_;
			}

			public override Unit Invoke(object _arg21)
			{
				@_.workspaceService.WorkspaceDialogService.ModuleDependencyGraph(FSharpOption<Guid>.Some(@_.moduleDef.Id));
				return null;
			}
		}

		/// <summary>
		/// Command handler that selects the captured module in its workspace by id; the parameter
		/// is ignored.
		/// </summary>
		[Serializable]
		internal sealed class WorkspaceModuleSelect : FSharpFunc<object, Unit>
		{
			public WorkspaceModuleViewModel @_;

			[DebuggerNonUserCode]
			internal WorkspaceModuleSelect(WorkspaceModuleViewModel @_)
			{
				this.@_ = @_;
			}

			public override Unit Invoke(object _arg22)
			{
				@_.workspace.SelectModule(@_.moduleDef.Id);
				return null;
			}
		}

		/// <summary>
		/// Predicate for filtering outbound dependencies by their unresolved-status flag. It holds
		/// no state, so it is used through its shared static Instance instead of being constructed
		/// per call.
		/// </summary>
		[Serializable]
		internal sealed class OutboundDependencyIsUnresolvedStatus : FSharpFunc<OutboundModuleDependencyViewModel, bool>
		{
			[DebuggerNonUserCode]
			internal OutboundDependencyIsUnresolvedStatus()
			{
			}

			public override bool Invoke(OutboundModuleDependencyViewModel _arg103)
			{
				return _arg103.IsUnresolvedStatusDependency;
			}

			internal static readonly OutboundDependencyIsUnresolvedStatus Instance = new OutboundDependencyIsUnresolvedStatus();
		}

		/// <summary>
		/// Stateless predicate on the unresolved-workspace flag, shared through Instance like the
		/// one above.
		/// </summary>
		[Serializable]
		internal sealed class OutboundDependencyIsUnresolvedWorkspace : FSharpFunc<OutboundModuleDependencyViewModel, bool>
		{
			[DebuggerNonUserCode]
			internal OutboundDependencyIsUnresolvedWorkspace()
			{
			}

			public override bool Invoke(OutboundModuleDependencyViewModel _arg104)
			{
				return _arg104.IsUnresolvedWorkspaceDependency;
			}

			internal static readonly OutboundDependencyIsUnresolvedWorkspace Instance = new OutboundDependencyIsUnresolvedWorkspace();
		}

		/// <summary>
		/// Stateless predicate on the unresolved-non-workspace flag, shared through Instance.
		/// </summary>
		[Serializable]
		internal sealed class OutboundDependencyIsUnresolvedNonWorkspace : FSharpFunc<OutboundModuleDependencyViewModel, bool>
		{
			[DebuggerNonUserCode]
			internal OutboundDependencyIsUnresolvedNonWorkspace()
			{
			}

			public override bool Invoke(OutboundModuleDependencyViewModel _arg105)
			{
				return _arg105.IsUnresolvedNonWorkspaceDependency;
			}

			internal static readonly OutboundDependencyIsUnresolvedNonWorkspace Instance = new OutboundDependencyIsUnresolvedNonWorkspace();
		}

		/// <summary>
		/// Comparison for sorting applicable translation files by the target language's TagName,
		/// using invariant culture and ignoring case. For example "de-DE" against "en-US" gives a
		/// negative result, while "en-US" against "EN-us" gives 0.
		/// </summary>
		[Serializable]
		[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
		[SpecialName]
		[CompilationMapping(SourceConstructFlags.Closure)]
		internal static class CompareTranslationFilesByLanguage
		{
			internal static int Invoke(ApplicableTranslationFileViewModel a, ApplicableTranslationFileViewModel b)
			{
				var firstLanguage = a.TargetLanguage;
				var secondLanguage = b.TargetLanguage;
				return StringComparer.InvariantCultureIgnoreCase.Compare(firstLanguage.TagName, secondLanguage.TagName);
			}
		}

		[Serializable]
		internal sealed class StampWorkspaceModuleDefinition : FSharpFunc<Unit, ModuleViewModel>
		{
			public WorkspaceModuleViewModel @this;

			public override ModuleViewModel Invoke(Unit unitVar)
			{
				var module = @this.workspace.GetModuleDefinitionOrDefault(@this.moduleDef.Id);
				if (module != null)
				{
					module.SourceType = @this.SourceType;
					module.SourceDetails = @this.SourceDetails;
					module.Agent = @this;
				}

				return module;
			}
		}
		
		/// <summary>
		/// Finds, among the owning module's dependencies, the one whose Id equals targetId and
		/// returns its version constraint. SeqModule.Find throws KeyNotFoundException when nothing
		/// matches, so targetId must be one of the owning module's dependency ids. Both fields are
		/// set by the creator, as there is no constructor.
		/// </summary>
		[Serializable]
		internal sealed class InboundDependencyVersionConstraint : FSharpFunc<Unit, FSharpOption<VersionConstraint>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public InboundModuleDependencyViewModel @this;

			public Guid targetId;

			public override FSharpOption<VersionConstraint> Invoke(Unit unitVar)
			{
				var dependencies = @this.moduleAgent.moduleDef.Dependencies;
				return WorkspaceModuleExtensions.DependencyVersionConstraint(SeqModule.Find(new DependencyHasTargetId(targetId), dependencies));
			}
		}

		/// <summary>
		/// Predicate matching a dependency by Id through F# structural equality, which for Guid
		/// values is plain value equality.
		/// </summary>
		[Serializable]
		internal sealed class DependencyHasTargetId : FSharpFunc<ModuleDependency, bool>
		{
			public Guid targetId;

			[DebuggerNonUserCode]
			internal DependencyHasTargetId(Guid targetId)
			{
				this.targetId = targetId;
			}

			public override bool Invoke(ModuleDependency @using)
			{
				return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(@using.Id, targetId);
			}
		}

		/// <summary>
		/// Command handler that selects the module with the captured id through the captured
		/// workspace service; the parameter is ignored.
		/// </summary>
		[Serializable]
		internal sealed class SelectModuleById : FSharpFunc<object, Unit>
		{
			public IMemorySafeWorkspaceService workspaceService;

			public Guid id;

			[DebuggerNonUserCode]
			internal SelectModuleById(IMemorySafeWorkspaceService workspaceService, Guid id)
			{
				this.workspaceService = workspaceService;
				this.id = id;
			}

			public override Unit Invoke(object _arg23)
			{
				workspaceService.SelectModule(id);
				return null;
			}
		}

		/// <summary>
		/// Generic over the command parameter type, which it ignores; opens the dependency graph
		/// dialog on the unresolved dependency's id.
		/// </summary>
		[Serializable]
		internal sealed class UnresolvedDependencyShowDependencyGraph<e> : FSharpFunc<e, Unit>
		{
			public UnresolvedModuleDependencyViewModel @_;

			[DebuggerNonUserCode]
			internal UnresolvedDependencyShowDependencyGraph(UnresolvedModuleDependencyViewModel @_)
			{
				this.@_ = @_;
			}

			public override Unit Invoke(e _arg110)
			{
				@_.workspaceService.WorkspaceDialogService.ModuleDependencyGraph(FSharpOption<Guid>.Some(@_.id));
				return null;
			}
		}

		/// <summary>
		/// Turns the view model's qualifiable object reference into a symbol id in the workspace
		/// symbol index, or ValueNone when no symbol matches.
		/// </summary>
		[Serializable]
		internal sealed class ResolveObjectReferenceSymbol : FSharpFunc<Unit, FSharpValueOption<int>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ObjectReferenceViewModel @this;

			public override FSharpValueOption<int> Invoke(Unit unitVar)
			{
				// Resolution happens without a surrounding context; ValueNone here makes every
				// dependent lookup below report its empty result.
				// A reference with its module is looked up from that module; one without is looked
				// up anywhere, the first match counting.
				var qoref = @this.qualifiableObjectRef;
				if (qoref.Module.IsSome)
				{
					return @this.context.Symbols.TryContextFreeObjectSymbol(new QualifiedObjectReference(qoref.Module.Value, qoref.Object));
				}
				// Lookup may yield several symbols for a bare object name. The loop returns on its
				// first element, so the index's enumeration order decides which one is used, and
				// an empty sequence falls through to ValueNone.
				foreach (int symbol in @this.context.Symbols.Lookup(qoref.Object))
				{
					return FSharpValueOption<int>.NewValueSome(symbol);
				}
				return FSharpValueOption<int>.ValueNone;
			}
		}

		/// <summary>
		/// Maps the resolved symbol to its index node. The null return is F# None, produced when
		/// the symbol did not resolve.
		/// </summary>
		[Serializable]
		internal sealed class ObjectReferenceNode : FSharpFunc<Unit, FSharpOption<ObjectSymbolIndexNode>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ObjectReferenceViewModel @this;

			public override FSharpOption<ObjectSymbolIndexNode> Invoke(Unit unitVar)
			{
				var symbol = @this.lazySymbol.Value;
				FSharpFunc<int, ObjectSymbolIndexNode> getObject = new SymbolIndexObject(@this.context.Symbols);
				if (!symbol.IsSome)
				{
					return null;
				}

				var symbol2 = symbol.Value;
				return FSharpOption<ObjectSymbolIndexNode>.Some(getObject.Invoke(symbol2));
			}
		}

		/// <summary>
		/// Wraps WorkspaceSymbolIndex.Object as a function so it can be applied to a resolved
		/// symbol id.
		/// </summary>
		[Serializable]
		internal sealed class SymbolIndexObject : FSharpFunc<int, ObjectSymbolIndexNode>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public WorkspaceSymbolIndex objectArg;

			[DebuggerNonUserCode]
			internal SymbolIndexObject(WorkspaceSymbolIndex objectArg)
			{
				this.objectArg = objectArg;
			}

			public override ObjectSymbolIndexNode Invoke(int symbol)
			{
				return objectArg.Object(symbol);
			}
		}

		/// <summary>
		/// Same shape as ObjectReferenceNode but yields the node's qualified name reference, with
		/// None when the symbol did not resolve.
		/// </summary>
		[Serializable]
		internal sealed class ObjectReferenceQualifiedReference : FSharpFunc<Unit, FSharpOption<QualifiedObjectReference>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ObjectReferenceViewModel @this;

			public override FSharpOption<QualifiedObjectReference> Invoke(Unit unitVar)
			{
				var symbol = @this.lazySymbol.Value;
				FSharpFunc<int, QualifiedObjectReference> getReference = new SymbolIndexQualifiedReference(@this.context.Symbols);
				if (!symbol.IsSome)
				{
					return null;
				}

				var symbol2 = symbol.Value;
				return FSharpOption<QualifiedObjectReference>.Some(getReference.Invoke(symbol2));
			}
		}

		/// <summary>
		/// Wraps the index lookup so that a symbol id maps straight to its node's
		/// QualifiedNameReference.
		/// </summary>
		[Serializable]
		internal sealed class SymbolIndexQualifiedReference : FSharpFunc<int, QualifiedObjectReference>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public WorkspaceSymbolIndex objectArg;

			[DebuggerNonUserCode]
			internal SymbolIndexQualifiedReference(WorkspaceSymbolIndex objectArg)
			{
				this.objectArg = objectArg;
			}

			public override QualifiedObjectReference Invoke(int symbol)
			{
				return objectArg.Object(symbol).QualifiedNameReference;
			}
		}

		/// <summary>
		/// Wraps the qualified reference read from qualifiedObjectRef in a
		/// DeclarationReference.ObjectReference case. A null there, meaning None, passes through as
		/// None.
		/// </summary>
		[Serializable]
		internal sealed class ObjectReferenceDeclarationReference : FSharpFunc<Unit, FSharpOption<DeclarationReference>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ObjectReferenceViewModel @this;

			public override FSharpOption<DeclarationReference> Invoke(Unit unitVar)
			{
				var qualifiedObjectRef = @this.qualifiedObjectRef.Value;
				if (qualifiedObjectRef == null)
				{
					return null;
				}

				var objectReference = qualifiedObjectRef.Value;
				return FSharpOption<DeclarationReference>.Some(DeclarationReference.NewObjectReference(objectReference));
			}
		}

		/// <summary>
		/// Reads the text of the node's Caption property. String and label properties both carry a
		/// pair whose second item is returned. Any other property kind, a missing Caption or an
		/// absent node all give an empty string rather than null.
		/// </summary>
		[Serializable]
		internal sealed class ObjectReferenceCaption : FSharpFunc<Unit, string>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ObjectReferenceViewModel @this;

			public override string Invoke(Unit unitVar)
			{
				var node = @this.lazyNode.Value;
				var option = node != null ? node.Value.TryGetProperty("Caption") : null;
				if (option != null)
				{
					var property = option.Value.Node;
					switch (property)
					{
					case Property.StringProperty stringProperty:
						return stringProperty.Item.Item2;
					case Property.LabelProperty labelProperty:
						return labelProperty.Item.Item2;
					default:
						return "";
					}
				}

				return "";
			}
		}

		/// <summary>
		/// True only when the symbol resolved and its obsolete state is exactly Some Removed. An
		/// unresolved symbol, no obsolete state or any other state gives false.
		/// </summary>
		[Serializable]
		internal sealed class ObjectReferenceIsRemoved : FSharpFunc<Unit, bool>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ObjectReferenceViewModel @this;

			public override bool Invoke(Unit unitVar)
			{
				var symbol = @this.lazySymbol.Value;
				if (symbol.IsSome)
				{
					var symbol2 = symbol.Value;
					var objectState = @this.context.Symbols.Object(symbol2).TryObsoleteState();
					var removed = ObsoleteState.Removed;
					// Structural equality compares the option and the case together, so None never
					// equals Some Removed.
					return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(objectState, FSharpOption<ObsoleteState>.Some(removed));
				}

				return false;
			}
		}

		/// <summary>
		/// Returns the node's Extends reference, which may itself be None, or None when the node is
		/// absent.
		/// </summary>
		[Serializable]
		internal sealed class ObjectReferenceBaseObject : FSharpFunc<Unit, FSharpOption<ObjectReference>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ObjectReferenceViewModel @this;

			public override FSharpOption<ObjectReference> Invoke(Unit unitVar)
			{
				var node = @this.lazyNode.Value;
				if (node == null)
				{
					return null;
				}

				return node.Value.Extends;
			}
		}

		/// <summary>
		/// Looks up the source table for the resolved symbol through a helper in another container.
		/// Unresolved symbols give None without calling that helper.
		/// </summary>
		[Serializable]
		internal sealed class ObjectReferenceSourceTable : FSharpFunc<Unit, FSharpOption<ObjectReference>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ObjectReferenceViewModel @this;

			public override FSharpOption<ObjectReference> Invoke(Unit unitVar)
			{
				var symbol = @this.lazySymbol.Value;
				if (!symbol.IsSome)
				{
					return null;
				}

				var value = symbol.Value;
				return global::af.ae.Container.TryGetSourceTable(@this, value);
			}
		}

		/// <summary>
		/// Counts the extensions the symbol index records for the resolved symbol, or returns 0
		/// when it did not resolve. SeqModule.Length enumerates the whole sequence, so the cost
		/// grows with the number of extensions.
		/// </summary>
		[Serializable]
		internal sealed class ObjectReferenceExtensionCount : FSharpFunc<Unit, int>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ObjectReferenceViewModel @this;

			public override int Invoke(Unit unitVar)
			{
				var symbol = @this.lazySymbol.Value;
				if (!symbol.IsSome)
				{
					return 0;
				}

				var symbol2 = symbol.Value;
				return SeqModule.Length(@this.context.Symbols.Extensions(symbol2));
			}
		}

		/// <summary>
		/// Counts the node's procedures whose IsEventPublisher flag is set; for example, three
		/// procedures with one publisher give 1. Returns 0 when there is no node.
		/// </summary>
		[Serializable]
		internal sealed class ObjectReferenceEventPublisherCount : FSharpFunc<Unit, int>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ObjectReferenceViewModel @this;

			public override int Invoke(Unit unitVar)
			{
				var node = @this.lazyNode.Value;
				if (node == null)
				{
					return 0;
				}

				var procedures = node.Value.Procedures;
				// The cast lets the procedures be passed to SeqModule as a plain sequence of
				// procedure nodes.
				return SeqModule.Length(SeqModule.Filter(IsEventPublisherProcedure.Instance, (IEnumerable<ProcedureSymbolNode<SymbolContext>>)procedures));
			}
		}

		[Serializable]
		internal sealed class IsEventPublisherProcedure : FSharpFunc<ProcedureSymbolNode<SymbolContext>, bool>
		{
			[DebuggerNonUserCode]
			internal IsEventPublisherProcedure()
			{
			}

			public override bool Invoke(ProcedureSymbolNode<SymbolContext> _arg112)
			{
				return _arg112.IsEventPublisher;
			}

			internal static readonly IsEventPublisherProcedure Instance = new IsEventPublisherProcedure();
		}

		/// <summary>
		/// Topological sort order of the resolved symbol in the index, or -1 as a sentinel when the
		/// symbol did not resolve.
		/// </summary>
		[Serializable]
		internal sealed class ObjectReferenceSortOrder : FSharpFunc<Unit, int>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ObjectReferenceViewModel @this;

			public override int Invoke(Unit unitVar)
			{
				var value = @this.lazySymbol.Value;
				FSharpFunc<int, int> topologicalSortOrder = new SymbolIndexTopologicalSortOrder(@this.context.Symbols);
				FSharpValueOption<int> sortOrder;
				if (value.IsSome)
				{
					var symbol = value.Value;
					sortOrder = FSharpValueOption<int>.NewValueSome(topologicalSortOrder.Invoke(symbol));
				}
				else
				{
					sortOrder = FSharpValueOption<int>.ValueNone;
				}

				return sortOrder.IsSome ? sortOrder.Value : (-1);
			}
		}

		/// <summary>
		/// Wraps WorkspaceSymbolIndex.TopologicalSortOrder as a function applied to a resolved
		/// symbol id.
		/// </summary>
		[Serializable]
		internal sealed class SymbolIndexTopologicalSortOrder : FSharpFunc<int, int>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public WorkspaceSymbolIndex objectArg;

			[DebuggerNonUserCode]
			internal SymbolIndexTopologicalSortOrder(WorkspaceSymbolIndex objectArg)
			{
				this.objectArg = objectArg;
			}

			public override int Invoke(int symbol)
			{
				return objectArg.TopologicalSortOrder(symbol);
			}
		}

		/// <summary>
		/// Produces an async that resolves the declaration path for UI display. Without a
		/// declaration reference it returns an async that completes with null immediately.
		/// Otherwise the context is cast to IMemoryUnsafeWorkspaceService, which throws
		/// InvalidCastException if the context does not implement it, and both optional arguments
		/// are passed as null (None).
		/// </summary>
		[Serializable]
		internal sealed class ObjectReferenceDeclarationPath : FSharpFunc<Unit, FSharpAsync<object>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ObjectReferenceViewModel @this;

			public override FSharpAsync<object> Invoke(Unit unitVar)
			{
				var declarationReference = @this.declarationReference.Value;
				if (declarationReference == null)
				{
					return AsyncPrimitives.MakeAsync(CompleteWithNull.Instance);
				}

				var declarationReference2 = declarationReference.Value;
				return ((IMemoryUnsafeWorkspaceService)@this.context).GetDeclarationPathUiAsync(declarationReference2, null, null);
			}
		}

		/// <summary>
		/// Async body that completes its activation at once with a null result; it holds no state,
		/// so it is shared through Instance.
		/// </summary>
		[Serializable]
		internal sealed class CompleteWithNull : FSharpFunc<AsyncActivation<object>, AsyncReturn>
		{
			[DebuggerNonUserCode]
			internal CompleteWithNull()
			{
			}

			public override AsyncReturn Invoke(AsyncActivation<object> ctxt)
			{
				return AsyncActivation<object>.Success(ctxt, null);
			}

			internal static readonly CompleteWithNull Instance = new CompleteWithNull();
		}
	}
}
