using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Windows.Data;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels.Tree;

#if OTHER_VERSION // the usage rows as tree nodes (UsageNodeViewModel, IUsageViewModelContext); the built rows are UsageDataViewModel and its kinds in Usages.cs
/// <summary>
/// Tree node for one object that uses the selected item; the key, declaration reference and link
/// all come from the same link.
/// </summary>
public sealed class ObjectUsageNodeViewModel(
  Vallavan.Semantics.Link link,
  IUsageViewModelContext context,
  QualifiedObjectReference objectReference,
  FSharpValueOption<Vallavan.Semantics.ObjectUsageMetadata> metadata) : UsageNodeViewModel
{
  /// <summary>
  /// Keyed by the object symbol from the workspace symbol table, so nodes for the same object share
  /// a key in the usage forest.
  /// </summary>
  public override Vallavan.Prism.UsageForest.Key Key => Vallavan.Prism.UsageForest.Key.NewObject(link.ObjectSymbol(context.WorkspaceService.Symbols));

  public ObjectType Type => objectReference.Object.Type;

  /// <summary>
  /// Numeric rank from the object type, for sorting nodes by type rather than by type name.
  /// </summary>
  public int TypeSortOrder => ObjectTypeExtensions.SortOrder(objectReference.Object.Type);

  public override string Name
  {
    get
    {
      // The display name is the last identifier of the qualified name; a reference with no
      // qualified name gives a null name.
      FSharpValueOption<QualifiedName> qualifiedName = ReferenceExtensions.QualifiedName(objectReference.Object.Reference);
      if (qualifiedName.IsSome)
      {
        ImmutableArray<Identifier> identifiers = qualifiedName.Value.Identifiers;
        // With no identifiers this index is -1 and throws, so a qualified name is expected to hold
        // at least one identifier.
        return identifiers[identifiers.Length - 1].Name;
      }
      return null;
    }
  }

  /// <summary>
  /// Turns the F# value option into a nullable, so bindings see null when no metadata is present.
  /// </summary>
  public Vallavan.Semantics.ObjectUsageMetadata? Metadata => metadata.IsSome ? metadata.Value : null;

  /// <summary>
  /// Name may be null here, which AsSpan turns into an empty span, so only an empty search text
  /// matches such a node.
  /// </summary>
  public override bool NodeMatches(string searchText, StringComparison stringComparison) => Name.AsSpan().Contains(searchText.AsSpan(), stringComparison);

  public override FSharpOption<Vallavan.Semantics.DeclarationReference> DeclarationReference =>
    FSharpOption<Vallavan.Semantics.DeclarationReference>.Some(Vallavan.Semantics.DeclarationReference.NewObjectReference(link.ObjectReference));

  public override FSharpOption<Vallavan.Semantics.Link> Link => FSharpOption<Vallavan.Semantics.Link>.Some(link);

  /// <summary>
  /// Diagnostic lines carry a bracketed kind tag so copied text shows which node type produced each
  /// line.
  /// </summary>
  public override string GetClipboardLine(bool isDiagnostic)
  {
    if (isDiagnostic)
      return $"[Object] {Type} {Name}";
    return $"{Type} {Name}";
  }
}

public sealed class ObjectRelationUsageNodeViewModel(
  Vallavan.Semantics.ObjectUsageMetadata metadata,
  Vallavan.Semantics.Link link,
  IUsageViewModelContext context) : UsageNodeViewModel
{
  /// <summary>
  /// Fixed negative keys order relation nodes as parent, then alias, then any other relation; real
  /// local keys are expected to be zero or more.
  /// </summary>
  public int LocalKey =>
    metadata.IsObjectRelationParent ? -3
    : metadata.IsObjectRelationAlias ? -2
    : -1;

  public override string GetClipboardLine(bool isDiagnostic)
  {
    if (isDiagnostic)
      return "[ObjectRelation] " + Name;
    return Name;
  }
}

/// <summary>
/// Node for a declaration inside an object; declRef gives the local key and header style, while
/// globalDeclRef is what navigation gets.
/// </summary>
public sealed class DeclarationUsageNodeViewModel(
  Vallavan.Semantics.DeclarationReference declRef,
  IUsageViewModelContext context,
  Vallavan.Semantics.CodeUsageFlags codeUsageFlags,
  Vallavan.Semantics.DeclarationReference globalDeclRef,
  Vallavan.Semantics.Link local,
  Vallavan.Semantics.Link link) : UsageNodeViewModel
{
  public string Kind => LinkExtensions.Kind(local);

  public HeaderVisualStyle HeaderVisualStyle => HeaderVisualStyle.Of(declRef);

  public int LocalKey
  {
    get
    {
      // -1 when the declaration has no local key, matching the other nodes' fallback.
      FSharpValueOption<int> localKey = declRef.TryLocalKey;
      return localKey.IsSome ? localKey.Value : -1;
    }
  }

  public override Vallavan.Prism.UsageForest.Key Key => Vallavan.Prism.UsageForest.Key.NewObject(link.ObjectSymbol(context.WorkspaceService.Symbols));

  /// <summary>
  /// Search and clipboard use the name of the local link, not of the outer object link.
  /// </summary>
  public override string Name => local.Name;

  public override bool NodeMatches(string searchText, StringComparison stringComparison) => Name.AsSpan().Contains(searchText.AsSpan(), stringComparison);

  public override FSharpOption<Vallavan.Semantics.DeclarationReference> DeclarationReference =>
    FSharpOption<Vallavan.Semantics.DeclarationReference>.Some(globalDeclRef);

  public override FSharpOption<Vallavan.Semantics.Link> Link => FSharpOption<Vallavan.Semantics.Link>.Some(link);

  public override Vallavan.Semantics.CodeUsageFlags CodeUsageFlags => codeUsageFlags;

  public override string GetClipboardLine(bool isDiagnostic)
  {
    if (isDiagnostic)
      return "[Declaration/" + LinkExtensions.Kind(local) + "] " + Name;
    return LinkExtensions.Kind(local) + " " + Name;
  }
}

/// <summary>
/// Node for one source line; lineNo and isSkipped are optional, and the clipboard text depends on
/// which of them are present.
/// </summary>
public sealed class CodeLineUsageNodeViewModel(
  Vallavan.Semantics.Link link,
  FSharpValueOption<int> lineNo,
  string line,
  FSharpValueOption<bool> isSkipped,
  IUsageViewModelContext context,
  Vallavan.Semantics.CodeUsageFlags codeUsageFlags) : UsageNodeViewModel
{
  /// <summary>
  /// Reading Value here throws when the link has no local key, so a code line node is expected to
  /// always come from a local link.
  /// </summary>
  public override Vallavan.Prism.UsageForest.Key Key => Vallavan.Prism.UsageForest.Key.NewLocal(link.ObjectSymbol(context.WorkspaceService.Symbols), link.LocalKey.Value);

  public int? LineNo => lineNo.IsSome ? lineNo.Value : null;

  public bool? IsSkipped => isSkipped.IsSome ? isSkipped.Value : null;

  public int LocalKey
  {
    get
    {
      FSharpValueOption<int> localKey = link.LocalKey;
      return localKey.IsSome ? localKey.Value : -1;
    }
  }

  public override string GetClipboardLine(bool isDiagnostic)
  {
    if (isDiagnostic)
    {
      FSharpValueOption<int> localKey = link.LocalKey;
      // The detailed diagnostic tag is used only when local key and line number are known and the
      // line is marked as skipped; every other case falls back to the plain tag.
      if (localKey.IsSome && lineNo.IsSome && isSkipped.IsSome && isSkipped.Value)
        return $"[Code/L#{lineNo.Value}@{localKey.Value}] {line}";
      return "[Code] " + line;
    }

    if (lineNo.IsSome)
    {
      if (isSkipped.IsSome && isSkipped.Value)
        return $"L#{lineNo.Value}↷ {line}";
      return $"L#{lineNo.Value} {line}";
    }
    return line;
  }
}
#endif

public class ObjectPickerNode : TreeNodeViewModel
{
  public ListCollectionView ChildrenView { get; set; }
}

public sealed class ModuleNodeObjectPickerViewModel : ObjectPickerNode
{
  private readonly ModuleDefinitionViewModel moduleDefVm;

  public ModuleNodeObjectPickerViewModel(IWorkspaceService workspaceService, ModuleDefinitionViewModel moduleDefVm, IList children, Predicate<object> filter)
  {
    this.moduleDefVm = moduleDefVm;
    // A null children list gives an empty view, so bindings never receive a null ChildrenView.
    ChildrenView =
      children is not null
        ? ObjectPickerViewModel.CreateChildrenView(workspaceService, children, filter)
        : new ListCollectionView(new List<object>());
  }

  public ModuleSourceType SourceType => moduleDefVm.sourceType;

  public string Publisher => moduleDefVm.moduleDefinition.Publisher;

  public string Name => moduleDefVm.moduleDefinition.Name;
}
