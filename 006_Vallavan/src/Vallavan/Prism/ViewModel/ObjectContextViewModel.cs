using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Reactive.Disposables;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Folder;
using Vallavan.Index.Snapshot;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// What every element of a shown object shares: the workspace (held weakly), the object, the node
/// path the elements are read in (the object's own, or an extension's whose declarations are
/// merged into it), the extension objects and inherited interfaces loaded for it, its static
/// analysis, its view settings and the disposables that go with the object view.
/// The compiled closures read the fields; the named members are the same values under the names
/// the view models read.
/// </summary>
[Serializable]
public sealed partial class ObjectContextViewModel
{
	/// <summary>The workspace, held weakly so a closed workspace can be collected.</summary>
	internal WeakReference<WorkspaceViewModel> weakWorkspace;

	/// <summary>The shown object, as its module and name.</summary>
	internal QualifiedObjectReference shownObject;

	/// <summary>The shown object's symbol.</summary>
	internal int shownObjectSymbol;

	/// <summary>Symbols of the objects that extend the shown object (two groups, loaded together).</summary>
	internal IEnumerable<int> extensionSymbols;

	internal IEnumerable<int> extensionSymbols2;

	/// <summary>The node path the elements are read in.</summary>
	internal NodePath contextNodePath;

	/// <summary>The extension objects loaded by LoadExtensionObjectsAsync.</summary>
	internal FSharpList<ExtensionObjectMetadata> loadedExtensions;

	/// <summary>The interfaces whose procedures are inherited, loaded by LoadInheritedInterfacesAsync.</summary>
	internal FSharpList<InheritedInterfaceMetadata> loadedInheritedInterfaces;

	/// <summary>The object's static analysis.</summary>
	internal ObjectStaticAnalysisViewModel staticAnalysis;

	/// <summary>Whether the declarations of the extension objects are merged into the view.</summary>
	internal bool mergeExtensions;

	/// <summary>Disposed with the object view; cleared when it is left.</summary>
	internal CompositeDisposable viewDisposables;

	internal ObjectViewSettingsViewModel objectViewSettings;

	/// <summary>Carried over unchanged by every copy of the context; nothing in the view models reads it.</summary>
	internal object carriedTag;

	public ObjectContextViewModel(
		WeakReference<WorkspaceViewModel> workspace,
		QualifiedObjectReference objectReference,
		int objectId,
		IEnumerable<int> extensionObjects,
		IEnumerable<int> extensionObjects2,
		NodePath nodePath,
		FSharpList<ExtensionObjectMetadata> extensions,
		FSharpList<InheritedInterfaceMetadata> inheritedInterfaces,
		ObjectStaticAnalysisViewModel analysis,
		bool mergeExtensionDeclarations,
		CompositeDisposable disposables,
		ObjectViewSettingsViewModel viewSettings,
		object tag)
	{
		weakWorkspace = workspace;
		shownObject = objectReference;
		shownObjectSymbol = objectId;
		extensionSymbols = extensionObjects;
		extensionSymbols2 = extensionObjects2;
		contextNodePath = nodePath;
		loadedExtensions = extensions;
		loadedInheritedInterfaces = inheritedInterfaces;
		staticAnalysis = analysis;
		mergeExtensions = mergeExtensionDeclarations;
		viewDisposables = disposables;
		objectViewSettings = viewSettings;
		carriedTag = tag;
	}

	public WeakReference<WorkspaceViewModel> workspace => weakWorkspace;

	public WeakReference<WorkspaceViewModel> workspaceRef => weakWorkspace;

	public WeakReference<WorkspaceViewModel> WorkspaceCache => weakWorkspace;

	public WorkspaceViewModel rootWorkspace => MemoryManagement.Deref(weakWorkspace);

	public QualifiedObjectReference objectReference => shownObject;

	public int objectId => shownObjectSymbol;

	public NodePath nodePath => contextNodePath;

	public NodePath NodePath => contextNodePath;

	public NodePath objectContext => contextNodePath;

	public NodePath root_np => contextNodePath;

	public FSharpList<ExtensionObjectMetadata> Extensions => loadedExtensions;

	public FSharpList<InheritedInterfaceMetadata> InheritedInterfaces => loadedInheritedInterfaces;

	public ObjectStaticAnalysisViewModel analysis => staticAnalysis;

	public bool MergeExtensionDeclarations => mergeExtensions;

	public CompositeDisposable disposables => viewDisposables;

	public ObjectViewSettingsViewModel options => objectViewSettings;

	public ObjectViewSettingsViewModel ViewSettings => objectViewSettings;

	public ObjectViewSettingsViewModel config => objectViewSettings;

	public WorkspaceSymbolIndex Symbols => MemoryManagement.Deref(weakWorkspace).Context.Symbols;

	public INavigator Navigator => MemoryManagement.Deref(weakWorkspace).Context.Navigator;

	/// <summary>
	/// Set only when the node path is in another object than the shown one, i.e. the element comes
	/// from an extension merged into the view. Holds that object's symbol.
	/// </summary>
	public FSharpValueOption<int> ImportedFromExtensionalObject
	{
		get
		{
			int inObject = contextNodePath.ObjectSymbol;
			return inObject != shownObjectSymbol ? FSharpValueOption<int>.NewValueSome(inObject) : FSharpValueOption<int>.ValueNone;
		}
	}

	public bool IsExtensionalImport => ImportedFromExtensionalObject.IsSome;

	/// <summary>An element shown in the object but brought in from another (an extension or an inherited interface): it gets the extension mark.</summary>
	public bool IsVisualExtensionImport => IsExtensionalImport;

	/// <summary>The object the element is declared in: the extension it is imported from, else the shown object.</summary>
	public int DefinedInObject
	{
		get
		{
			FSharpValueOption<int> imported = ImportedFromExtensionalObject;
			return imported.IsSome ? imported.Item : shownObjectSymbol;
		}
	}

	/// <summary>For an imported element: the extension it comes from, as text; otherwise null.</summary>
	public object ExtensionDescriptor
	{
		get
		{
			FSharpValueOption<int> imported = ImportedFromExtensionalObject;
			if (!imported.IsSome)
			{
				return null;
			}
			return "From " + Symbols.Format(imported.Item, ObjectReferenceFormat.Default);
		}
	}

	/// <summary>The object with this symbol, as its module and name.</summary>
	public QualifiedObjectReference Q(int objectSymbol) => Symbols.Object(objectSymbol).QualifiedNameReference;

	public QualifiedObjectReference ObjectReference(int objectSymbol) => Q(objectSymbol);

	/// <summary>Makes a local link absolute in the object the element is declared in.</summary>
	public Link Globalize(Link link) => link.Globalize(Q(DefinedInObject));

	/// <summary>
	/// For an external link opened in the extended-object view (explicitly, or through Current while
	/// the workspace shows the extended object) on an element imported from an extension, the link
	/// is rebuilt to be shown in the base (shown) object. All other links come back unchanged.
	/// </summary>
	public Link ShowInBaseObject(Link link)
	{
		if (link is Link.ExternalReferenceLink external && IsExtensionalImport)
		{
			LinkInfo info = external.Item;
			bool inExtendedObject = info.View == LinkView.ExtendedObject
				|| (info.View == LinkView.Current && MemoryManagement.Deref(weakWorkspace).Context.ViewChoice == PrismViewChoice.ExtendedObject);
			if (inExtendedObject)
			{
				return Link.NewExternalReferenceLink(info with { ShowInBaseObject = true, ShownIn = FSharpValueOption<QualifiedObjectReference>.NewValueSome(Q(shownObjectSymbol)) });
			}
		}
		return link;
	}

	/// <summary>The same context, read in the given object of the given module (an extension or an inherited interface).</summary>
	public ObjectContextViewModel WithNodePath(Guid moduleId, AlObject @object)
	{
		var reference = new QualifiedObjectReference(moduleId, @object.NameReference);
		FSharpValueOption<int> symbol = Symbols.TryContextFreeObjectSymbol(reference);
		NodePath top = NodePath.NewTop(new ObjectMetadataStep(moduleId, symbol.IsSome ? symbol.Item : -1));
		return this.WithNodePath(NodePath.NewObjectStep(new Step<AlObject>(top, @object, ImmutableArray.Create(@object.Position))));
	}

	/// <summary>The same context, read at the given node path (a declaration of the object).</summary>
	public ObjectContextViewModel WithNodePath(NodePath path) =>
		new ObjectContextViewModel(weakWorkspace, shownObject, shownObjectSymbol, extensionSymbols, extensionSymbols2, path, loadedExtensions, loadedInheritedInterfaces, staticAnalysis, mergeExtensions, viewDisposables, objectViewSettings, carriedTag);

	/// <summary>The same context with other view settings (an outline drawn its own way).</summary>
	public ObjectContextViewModel WithObjectViewSettings(ObjectViewSettingsViewModel viewSettings) =>
		new ObjectContextViewModel(weakWorkspace, shownObject, shownObjectSymbol, extensionSymbols, extensionSymbols2, contextNodePath, loadedExtensions, loadedInheritedInterfaces, staticAnalysis, mergeExtensions, viewDisposables, viewSettings, carriedTag);

	/// <summary>The declarations of an object of the given module as index nodes, each in its node path.</summary>
	public ObjectSnapshotIndexNode<NodePath> CreateSnapshotIndex(Guid moduleId, AlObject @object)
	{
		var reference = new QualifiedObjectReference(moduleId, @object.NameReference);
		FSharpValueOption<int> symbol = Symbols.TryContextFreeObjectSymbol(reference);
		return new ObjectSnapshotIndexNode<NodePath>(
			NodePath.NewTop(new ObjectMetadataStep(moduleId, symbol.IsSome ? symbol.Item : -1)),
			@object,
			NodePathContextBuilderModule.NodePathContextBuilder(Symbols),
			RecursionControlModule.NoAl,
			SystemFields.All,
			true);
	}
}
