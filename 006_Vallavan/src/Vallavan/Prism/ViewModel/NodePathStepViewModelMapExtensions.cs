/*
 * Turns semantic node-path steps (modules, objects, variables, procedures, table members, report,
 * query, XMLport and page parts) into the matching step view models for a tree or breadcrumb
 * display. Each public factory takes the semantic values for one step, unwraps optional values to
 * plain nullable properties, and returns a freshly built view model. Each factory also sets a
 * HeaderVisualStyle, derived from an OutlineNodeKind in every case except objects, and a
 * SyntaxNameEvaluator delegate. That delegate wraps the Invoke method of a small nested class that
 * captures only what its label needs (a node kind, a descriptor, a flag, the workspace or the
 * semantic step) and computes the label each time it is called rather than when the step is built.
 * The workspace supplies type UI, symbol ids and the developer-feature check some labels depend
 * on. The shared helpers near the top turn node kinds and descriptors into label text for these
 * nested classes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Windows;
using Vallavan.Syntax;
using Vallavan.Index;
using Vallavan.Workspace;
using Vallavan.Semantics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.FileSystem;
using Vallavan.Prism.Mvvm.ViewModels.Al.NodePath;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;

namespace Vallavan.Prism.ViewModel;

[global::Microsoft.FSharp.Core.AutoOpen]
[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
public static partial class NodePathStepViewModelMapExtensions {
  /// <summary>
  /// Returns the singular display label for a node kind by calling ToPrettyStringWithAttrs with no
  /// attributes, the stack flag on and the developer-category flag off. VariableStepSyntaxName and
  /// the property label classes build on it.
  /// </summary>
  internal static string nodeKindToSyntaxName(OutlineNodeKind nodeKind) {
    // Operators.DefaultArg returns the wrapped value when the option is Some, so these options
    // only fix the flags: the call below receives true and false, and the default of false is
    // never used.
    FSharpOption<bool> add_stack = FSharpOption<bool>.Some(true);
    FSharpOption<bool> indicate_dev_category = FSharpOption<bool>.Some(false);
    return OutlineNodeKind.ToPrettyStringWithAttrs(nodeKind, OutlineNodeAttrs.None,
              Operators.DefaultArg<bool>(add_stack, false),
              Operators.DefaultArg<bool>(indicate_dev_category, false));
  }

  /// <summary>
  /// Same call as nodeKindToSyntaxName except the developer-category flag is on (true, true after
  /// DefaultArg unwraps the two Some values). VariablesGroupStepSyntaxName uses it to label a group
  /// of variables.
  /// </summary>
  internal static string nodeKindsToSyntaxName(OutlineNodeKind nodeKind) {
    FSharpOption<bool> add_stack = FSharpOption<bool>.Some(true);
    FSharpOption<bool> indicate_dev_category = FSharpOption<bool>.Some(true);
    return OutlineNodeKind.ToPrettyStringWithAttrs(nodeKind, OutlineNodeAttrs.None,
              Operators.DefaultArg<bool>(add_stack, false),
              Operators.DefaultArg<bool>(indicate_dev_category, false));
  }

  /// <summary>
  /// Renders a descriptor with ToPrettyString, passing true and false as the two optional flags,
  /// the same pair the descriptor-based change labels use. The step argument is accepted so the
  /// signature fits a label evaluator, but only the descriptor is read.
  /// </summary>
  [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1 })]
  internal static string descriptorSyntaxNameEvaluator(OutlineNodeDescriptor descriptor, global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel node) {
    return descriptor.ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(false));
  }

  /// <summary>
  /// Finds a display name for a property only when it breaks down into exactly one simple property
  /// that has an identifier. Otherwise it returns null, and the property step views that call it
  /// then show no name.
  /// </summary>
  internal static string? getPropertyName(Property property) {
    // TryExactlyOne gives None for an empty sequence and for one with two or more items. For
    // example, a property that breaks down into two simple properties yields None here and finally
    // null.
    FSharpOption<Property> fsOption = SeqModule.TryExactlyOne<Property>(property.SimpleProperties());
    FSharpValueOption<Property> singleProperty = fsOption == null
      ? FSharpValueOption<Property>.ValueNone
      : FSharpValueOption<Property>.NewValueSome(fsOption.Value);
    // propertyIdentifier runs only on the single property. Its ValueNone result, like a missing
    // single property, passes through to the null return at the end.
    FSharpValueOption<Identifier> nameIdentifier = singleProperty.IsSome
      ? propertyIdentifier(singleProperty.Value)
      : FSharpValueOption<Identifier>.ValueNone;
    FSharpValueOption<string> name = nameIdentifier.IsSome
      ? FSharpValueOption<string>.NewValueSome(nameIdentifier.Value.Name)
      : FSharpValueOption<string>.ValueNone;
    // Each stage above only carries a value forward from the previous one, so the name is present
    // only when all three lookups succeed.
    if (name.IsSome) {
      return name.Value;
    }
    return null;
  }

  /// <summary>Step representing named module node.</summary>
  public static ModuleStepViewModel moduleStep(Guid moduleId, [global::Microsoft.FSharp.Core.OptionalArgument] FSharpOption<string> publisher, [global::Microsoft.FSharp.Core.OptionalArgument] FSharpOption<string> name, [global::Microsoft.FSharp.Core.OptionalArgument] FSharpOption<string> version) {
    // Module steps get their label from defaultSyntaxNameEvaluator with the Module kind, and their
    // header style from the same kind, so label and style stay consistent.
    OutlineNodeKind descriptorKind = OutlineNodeKind.Module;
    ModuleStepViewModel viewModel = new ModuleStepViewModel() {
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.ModuleStepSyntaxName(descriptorKind).Invoke),
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind)
    };
    // The id is required and copied as is, while publisher, name and version are optional.
    viewModel.Id = moduleId;
    // An omitted optional argument arrives as a null option, so each of these three properties
    // falls back to null rather than an empty string.
    viewModel.Publisher = publisher != null ? publisher.Value : null;
    viewModel.Name = name != null ? name.Value : null;
    viewModel.Version = version != null ? version.Value : null;
    return viewModel;
  }

  /// <summary>Step showing object reference type, name and id.</summary>
  public static ObjectStepViewModel objectStep(IMemorySafeWorkspaceService workspace, QualifiedObjectReference objectReference) {
    // The object reference is first turned into a context-free symbol, and that symbol is then
    // asked for its numeric id. If the symbol has no id, the step's Id stays null.
    int tempSymId = workspace.Symbols.ContextFreeObjectSymbol(objectReference);
    FSharpValueOption<int> idOpt = workspace.Symbols.Id(tempSymId);
    // Converts the F# value option to a nullable int so the view model can show "no id" without
    // depending on F# types.
    int? tempId = idOpt.IsSome ? (int?)idOpt.Value : null;
    // Objects are the one case whose header style is set directly to HeaderVisualStyle.Object
    // instead of being derived from an outline node kind.
    ObjectStepViewModel viewModel = new ObjectStepViewModel() {
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.ObjectStepSyntaxName(objectReference).Invoke),
      HeaderVisualStyle = global::Vallavan.Prism.Mvvm.ViewModels.Al.Object.HeaderVisualStyle.Object
    };
    {
      // The object type is always present on the reference, so Type is set without a check.
      ObjectReference objRef = objectReference.Object;
      viewModel.Type = objRef.Type;
    }
    {
      ObjectReference objRef2 = objectReference.Object;
      // TryGetName may find no name for the reference, and Name is then null. The type is still
      // shown.
      FSharpValueOption<string> fsOption = ReferenceExtensions.TryGetName(objRef2.Reference);
      viewModel.Name = fsOption.IsSome ? fsOption.Value : null;
    }
    viewModel.Id = tempId;
    return viewModel;
  }

  /// <summary>Compilation unit path, compact path and physical path.</summary>
  public static CompilationUnitStepViewModel compilationUnitStep(CompilationUnitInfo compilationUnit) {
    // Compilation unit steps carry three file paths derived from the unit's filestamp and label
    // themselves from the CompilationUnit kind.
    OutlineNodeKind descriptorKind = OutlineNodeKind.CompilationUnit;
    CompilationUnitStepViewModel viewModel = new CompilationUnitStepViewModel() {
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.CompilationUnitStepSyntaxName(descriptorKind).Invoke),
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind)
    };
    // Path and CompactPath both come from the same filestamp path. The only difference is that the
    // compact one passes Some(true) to filePathViewModel where the full one passes null.
    viewModel.Path = filePathViewModel(compilationUnit.Filestamp.Path, null);
    viewModel.CompactPath = filePathViewModel(compilationUnit.Filestamp.Path, FSharpOption<bool>.Some(true));
    {
      // Not every filestamp has a physical path, and PhysicalPath stays null in that case, while
      // Path and CompactPath are always filled.
      FSharpOption<FilePath> fsOption = compilationUnit.Filestamp.PhysicalPath;
      viewModel.PhysicalPath = fsOption != null ? filePathViewModel(fsOption.Value, null) : null;
    }
    return viewModel;
  }

  /// <summary>Variable name, scope flags and type UI.</summary>
  public static VariableStepViewModel variableStep(IMemorySafeWorkspaceService workspace, NodePath nodePath, VariableScope scope, TypedIdentifier typedId) {
    // Variable steps keep the Variable kind for the header style even when the label later reads
    // Text Constant, so text constants share the variable header style.
    OutlineNodeKind descriptorKind = OutlineNodeKind.Variable;
    // Read once and used twice: as the IsTextConstant property and as the flag captured by
    // VariableStepSyntaxName, which switches the label to the TextConstant kind.
    bool variableIsTextConstant = typedId.Type.IsTypeTextConst;
    // The name comes from the node path's declaration identifier rather than from the typed
    // identifier. When the path has no declaration identifier, Name is null.
    FSharpOption<Identifier> declarationId = nodePath.TryDeclarationIdentifier;
    // IsLocal is true for every scope other than Global. IsProtected is true only for a Global
    // scope whose Item is set. So a Global scope without an Item gives IsLocal false and
    // IsProtected false, and any non-global scope gives IsLocal true and IsProtected false.
    VariableStepViewModel viewModel = new VariableStepViewModel() {
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.VariableStepSyntaxName(variableIsTextConstant).Invoke),
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      Name = declarationId != null ? declarationId.Value.Name : null,
      IsTextConstant = variableIsTextConstant,
      IsLocal = !(scope is VariableScope.Global),
      IsProtected = (scope is VariableScope.Global g1 && g1.Item is not null),
      TypeUI = workspace.GetTypeDefinitionUi(nodePath, typedId.Type)
    };
    return viewModel;
  }

  /// <summary>Parameter name, type UI and by-reference flag.</summary>
  public static ParameterStepViewModel parameterStep(IMemorySafeWorkspaceService workspace, NodePath nodePath, TypedIdentifier typedId, ParameterEvaluation eval) {
    // Parameter steps resolve the type UI in the context of the node path, the same way variable
    // steps do, so type names resolve against the declaration's surroundings.
    OutlineNodeKind descriptorKind = OutlineNodeKind.Parameter;
    FSharpOption<Identifier> declarationId = nodePath.TryDeclarationIdentifier;
    // IsByReference is true only when the evaluation's case tag equals 1. Every other tag gives
    // false.
    ParameterStepViewModel viewModel = new ParameterStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.ParameterStepSyntaxName(descriptorKind).Invoke),
      Name = declarationId != null ? declarationId.Value.Name : null,
      TypeUI = workspace.GetTypeDefinitionUi(nodePath, typedId.Type),
      IsByReference = eval.Tag == 1
    };
    return viewModel;
  }

  /// <summary>Self-reference; Object or RequestPages.</summary>
  public static ThisStepViewModel thisStep(NodePath nodePath, FSharpValueOption<Identifier> requestPageId) {
    // The self-reference step uses the None node kind for its header style. Its label comes from
    // ThisStepSyntaxName and depends only on whether a request page id was given.
    OutlineNodeKind descriptorKind = OutlineNodeKind.None;
    // Name is the fixed text "this", whatever the node path or request page.
    ThisStepViewModel viewModel = new ThisStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.ThisStepSyntaxName(requestPageId).Invoke),
      Name = "this"
    };
    return viewModel;
  }

  /// <summary>Procedure name with optionally return type.</summary>
  public static ProcedureStepViewModel procedureStep(IMemorySafeWorkspaceService workspace, NodePath nodePath, Identifier id, ProcedureScope scope, [global::Microsoft.FSharp.Core.OptionalArgument] FSharpOption<ReturnType> returnType) {
    // Procedure labels depend on the procedure scope, which ProcedureStepSyntaxName turns into
    // outline attributes. The header style uses the plain Procedure kind.
    OutlineNodeKind descriptorKind = OutlineNodeKind.Procedure;
    ProcedureStepViewModel viewModel = new ProcedureStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.ProcedureStepSyntaxName(scope).Invoke),
      Name = id.Name
    };
    // Only a named return value gives a ReturnName. An unnamed return type, or no return type at
    // all, leaves it null.
    if (returnType != null && returnType.Value is ReturnType.NamedReturn namedReturn) {
      viewModel.ReturnName = namedReturn.Item1.Name;
    } else {
      viewModel.ReturnName = null;
    }
    // ReturnTypeUI is built whenever a return type is present, named or not, from the type
    // definition returnTypeDefinition extracts from it. Without a return type it is null.
    viewModel.ReturnTypeUI = returnType != null ? workspace.GetTypeDefinitionUi(nodePath, returnTypeDefinition(returnType.Value)) : null;
    return viewModel;
  }

  /// <summary>Event name.</summary>
  public static EventStepViewModel eventStep(Identifier id) {
    // Event steps carry only the identifier's name, and the label comes from
    // defaultSyntaxNameEvaluator with the Event kind.
    OutlineNodeKind descriptorKind = OutlineNodeKind.Event;
    EventStepViewModel viewModel = new EventStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.EventStepSyntaxName(descriptorKind).Invoke),
      Name = id.Name
    };
    return viewModel;
  }

  /// <summary>Type definition with type UI.</summary>
  public static TypeDefinitionStepViewModel typeDefinitionStep(IMemorySafeWorkspaceService workspace, NodePath nodePath, TypeDefinition typeDef) {
    // Type definition steps have no name of their own. They are flagged developer-centric and show
    // the type UI resolved against the node path.
    OutlineNodeKind descriptorKind = OutlineNodeKind.Type;
    TypeDefinitionStepViewModel viewModel = new TypeDefinitionStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.TypeDefinitionStepSyntaxName(descriptorKind).Invoke),
      IsDeveloperCentric = true,
      TypeUI = workspace.GetTypeDefinitionUi(nodePath, typeDef)
    };
    return viewModel;
  }

  /// <summary>Dot expression with left-hand side UI and right-hand side name.</summary>
  public static DotStepViewModel dotStep(IMemorySafeWorkspaceService workspace, NodePath nodePath, DotExpression expr) {
    // Dot steps use the None kind for the header style. Their label comes from the workspace, see
    // DotStepSyntaxName, so it can change between calls if the developer-feature state changes.
    OutlineNodeKind descriptorKind = OutlineNodeKind.None;
    DotStepViewModel viewModel = new DotStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.DotStepSyntaxName(workspace).Invoke)
    };
    // The left-hand side UI needs a position for the left expression. When expressionPosition
    // finds none, LhsUI stays null and only the right-hand name is shown.
    FSharpOption<Position> lhsPosition = expressionPosition(expr.Lhs);
    viewModel.LhsUI = lhsPosition != null ? expressionUi(workspace, nodePath, expr.Lhs, lhsPosition.Value) : null;
    // The right-hand side is always an identifier here, so its name is copied without a check.
    viewModel.RhsName = expr.Rhs.Name;
    return viewModel;
  }

  /// <summary>Trigger name.</summary>
  public static TriggerStepViewModel triggerStep(Identifier id) {
    // Trigger steps carry only the trigger's identifier name.
    OutlineNodeKind descriptorKind = OutlineNodeKind.Trigger;
    TriggerStepViewModel viewModel = new TriggerStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.TriggerStepSyntaxName(descriptorKind).Invoke),
      Name = id.Name
    };
    return viewModel;
  }

  /// <summary>Table field name, number, and type.</summary>
  public static FieldStepViewModel fieldStep(IMemorySafeWorkspaceService workspace, NodePath nodePath, int fieldNumber, Identifier id, TypeDefinition typeDef) {
    // Table field steps show the field's name, its field number and the type UI for its type
    // definition. The number is copied as given, with no range check.
    OutlineNodeKind descriptorKind = OutlineNodeKind.TableField;
    FieldStepViewModel viewModel = new FieldStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.FieldStepSyntaxName(descriptorKind).Invoke),
      Name = id.Name,
      Number = fieldNumber,
      TypeUI = workspace.GetTypeDefinitionUi(nodePath, typeDef)
    };
    return viewModel;
  }

  /// <summary>System generated table field name, number, and type.</summary>
  public static SystemFieldStepViewModel systemFieldStep(IMemorySafeWorkspaceService workspace, NodePath nodePath, int fieldNumber, string name, TypeDefinition typeDef) {
    // System fields are built like table fields but take a plain string name instead of an
    // identifier and use the SystemField kind, so their header style and label differ.
    OutlineNodeKind descriptorKind = OutlineNodeKind.SystemField;
    SystemFieldStepViewModel viewModel = new SystemFieldStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.SystemFieldStepSyntaxName(descriptorKind).Invoke),
      Name = name,
      Number = fieldNumber,
      TypeUI = workspace.GetTypeDefinitionUi(nodePath, typeDef)
    };
    return viewModel;
  }

  /// <summary>Table field modification name only.</summary>
  public static FieldModificationStepViewModel fieldModificationStep(Identifier id) {
    // Field modification steps carry only the name. Unlike fieldStep, no number or type UI is
    // resolved.
    OutlineNodeKind descriptorKind = OutlineNodeKind.TableFieldModification;
    FieldModificationStepViewModel viewModel = new FieldModificationStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.FieldModificationStepSyntaxName(descriptorKind).Invoke),
      Name = id.Name
    };
    return viewModel;
  }

  /// <summary>Table key name and field list.</summary>
  public static KeyStepViewModel keyStep(Identifier id, FSharpList<Identifier> fields) {
    // Key steps list the key's field names in the order of the given F# list. An empty list gives
    // an empty FieldNames array.
    OutlineNodeKind descriptorKind = OutlineNodeKind.TableKey;
    // SeqModule.Map applies the shared KeyFieldName function to each identifier, and
    // ImmutableArray.CreateRange collects the results. For fields [No., Name] the array is ["No.",
    // "Name"].
    KeyStepViewModel viewModel = new KeyStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.KeyStepSyntaxName(descriptorKind).Invoke),
      Name = id.Name,
      FieldNames = ImmutableArray.CreateRange<string>(SeqModule.Map<Identifier, string>(NodePathStepViewModelMapExtensions.KeyFieldName.Instance, (IEnumerable<Identifier>)fields))
    };
    return viewModel;
  }

  /// <summary>Table field group name and field list.</summary>
  public static FieldGroupStepViewModel fieldGroupStep(Identifier id, FSharpList<Identifier> fields) {
    // Same shape as keyStep but for field groups: the name plus the member field names in list
    // order, mapped by FieldGroupFieldName.
    OutlineNodeKind descriptorKind = OutlineNodeKind.TableFieldGroup;
    FieldGroupStepViewModel viewModel = new FieldGroupStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.FieldGroupStepSyntaxName(descriptorKind).Invoke),
      Name = id.Name,
      FieldNames = ImmutableArray.CreateRange<string>(SeqModule.Map<Identifier, string>(NodePathStepViewModelMapExtensions.FieldGroupFieldName.Instance, (IEnumerable<Identifier>)fields))
    };
    return viewModel;
  }

  /// <summary>Table field group modification name and field list.</summary>
  public static FieldGroupModificationStepViewModel fieldGroupModificationStep(Identifier id, FSharpList<Identifier> fields) {
    // Field group modifications also list their field names, in the same order as the given list,
    // using FieldGroupModificationFieldName for the mapping.
    OutlineNodeKind descriptorKind = OutlineNodeKind.TableFieldGroupModification;
    FieldGroupModificationStepViewModel viewModel = new FieldGroupModificationStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.FieldGroupModificationStepSyntaxName(descriptorKind).Invoke),
      Name = id.Name,
      FieldNames = ImmutableArray.CreateRange<string>(SeqModule.Map<Identifier, string>(NodePathStepViewModelMapExtensions.FieldGroupModificationFieldName.Instance, (IEnumerable<Identifier>)fields))
    };
    return viewModel;
  }

  /// <summary>Root property step.</summary>
  public static RootPropertyStepViewModel rootPropertyStep(IMemorySafeWorkspaceService workspace, Property property) {
    // The root property step ignores the property's contents. It shows no name, is flagged
    // developer-centric, and its label combines "Root" with the Property kind's name through
    // Developer.Append.
    OutlineNodeKind descriptorKind = OutlineNodeKind.Property;
    RootPropertyStepViewModel viewModel = new RootPropertyStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.RootPropertyStepSyntaxName(workspace, descriptorKind).Invoke),
      IsDeveloperCentric = true
    };
    return viewModel;
  }

  /// <summary>Any AL property.</summary>
  public static PropertyStepViewModel propertyStep(Property property) {
    // The general property step is the only property variant whose label comes from
    // defaultSyntaxNameEvaluator rather than from Developer.Append with a prefix. Its name follows
    // the exactly-one-simple-property rule of getPropertyName.
    OutlineNodeKind descriptorKind = OutlineNodeKind.Property;
    PropertyStepViewModel viewModel = new PropertyStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.PropertyStepSyntaxName(descriptorKind).Invoke),
      Name = NodePathStepViewModelMapExtensions.getPropertyName(property)
    };
    return viewModel;
  }

  /// <summary>Link property name.</summary>
  public static LinkPropertyStepViewModel linkPropertyStep(IMemorySafeWorkspaceService workspace, Property property) {
    // Link property steps share the Property kind and style with the other property variants. Only
    // their label prefix "Link" sets them apart.
    OutlineNodeKind descriptorKind = OutlineNodeKind.Property;
    LinkPropertyStepViewModel viewModel = new LinkPropertyStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.LinkPropertyStepSyntaxName(workspace, descriptorKind).Invoke),
      Name = NodePathStepViewModelMapExtensions.getPropertyName(property)
    };
    return viewModel;
  }

  /// <summary>CalcFormula property.</summary>
  public static CalcFormulaPropertyStepViewModel calcFormulaPropertyStep(IMemorySafeWorkspaceService workspace, Property property) {
    // CalcFormula property steps set no Name at all. Only the header style and a label built from
    // "CalcFormula" are filled.
    OutlineNodeKind descriptorKind = OutlineNodeKind.Property;
    CalcFormulaPropertyStepViewModel viewModel = new CalcFormulaPropertyStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.CalcFormulaPropertyStepSyntaxName(workspace, descriptorKind).Invoke)
    };
    return viewModel;
  }

  /// <summary>Expression property with expression UI.</summary>
  public static ExpressionPropertyStepViewModel expressionPropertyStep(IMemorySafeWorkspaceService workspace, NodePath nodePath, Property property) {
    // Expression property steps also carry an expression UI when the property really holds an
    // expression.
    OutlineNodeKind descriptorKind = OutlineNodeKind.Property;
    ExpressionPropertyStepViewModel viewModel = new ExpressionPropertyStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.ExpressionPropertyStepSyntaxName(workspace, descriptorKind).Invoke),
      Name = NodePathStepViewModelMapExtensions.getPropertyName(property)
    };
    // Only the ExpressionProperty case holds an expression. For any other property case
    // ExpressionUI is null, while Name and the label are still set.
    if (property is Property.ExpressionProperty expressionProperty) {
      var item = expressionProperty.Item;
      // Passes the second and third items of the property's tuple to expressionUi, along with the
      // workspace and node path.
      viewModel.ExpressionUI = expressionUi(workspace, nodePath, item.Item2, item.Item3);
    } else {
      viewModel.ExpressionUI = null;
    }
    return viewModel;
  }

  /// <summary>EnumLiteral property with referenced name and id.</summary>
  public static EnumLiteralPropertyStepViewModel enumLiteralPropertyStep(IMemorySafeWorkspaceService workspace, Property property, Reference reference) {
    // Enum literal property steps add the referenced enum's name and id to the usual property
    // name.
    OutlineNodeKind descriptorKind = OutlineNodeKind.Property;
    EnumLiteralPropertyStepViewModel viewModel = new EnumLiteralPropertyStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.EnumLiteralPropertyStepSyntaxName(workspace, descriptorKind).Invoke),
      Name = NodePathStepViewModelMapExtensions.getPropertyName(property)
    };
    {
      // Name and id are looked up on the reference separately, so either one can be null while the
      // other is set.
      FSharpValueOption<string> fsOption = ReferenceExtensions.TryGetName(reference);
      viewModel.ReferenceName = fsOption.IsSome ? fsOption.Value : null;
    }
    {
      // ReferenceId returns ValueNone when the reference carries no numeric id, and the nullable
      // ReferenceId is then null.
      FSharpValueOption<int> fsOption = reference.ReferenceId();
      viewModel.ReferenceId = fsOption.IsSome ? (int?)fsOption.Value : null;
    }
    return viewModel;
  }

  /// <summary>PageFieldReference property.</summary>
  public static PageFieldReferencePropertyStepViewModel pageFieldReferencePropertyStep(IMemorySafeWorkspaceService workspace, Property property) {
    // PageFieldReference property steps hold only the property name, and their label is built from
    // the "PageFieldReference" prefix.
    OutlineNodeKind descriptorKind = OutlineNodeKind.Property;
    PageFieldReferencePropertyStepViewModel viewModel = new PageFieldReferencePropertyStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.PageFieldReferencePropertyStepSyntaxName(workspace, descriptorKind).Invoke),
      Name = NodePathStepViewModelMapExtensions.getPropertyName(property)
    };
    return viewModel;
  }

  /// <summary>OrderBy property.</summary>
  public static OrderByPropertyStepViewModel orderByPropertyStep(IMemorySafeWorkspaceService workspace, Property property) {
    // OrderBy property steps follow the same pattern with the "OrderBy" label prefix.
    OutlineNodeKind descriptorKind = OutlineNodeKind.Property;
    OrderByPropertyStepViewModel viewModel = new OrderByPropertyStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.OrderByPropertyStepSyntaxName(workspace, descriptorKind).Invoke),
      Name = NodePathStepViewModelMapExtensions.getPropertyName(property)
    };
    return viewModel;
  }

  /// <summary>View property.</summary>
  public static ViewPropertyStepViewModel viewPropertyStep(IMemorySafeWorkspaceService workspace, Property property) {
    // View property steps follow the same pattern with the "View" label prefix.
    OutlineNodeKind descriptorKind = OutlineNodeKind.Property;
    ViewPropertyStepViewModel viewModel = new ViewPropertyStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.ViewPropertyStepSyntaxName(workspace, descriptorKind).Invoke),
      Name = NodePathStepViewModelMapExtensions.getPropertyName(property)
    };
    return viewModel;
  }

  /// <summary>FieldList property.</summary>
  public static FieldListPropertyStepViewModel fieldListPropertyStep(IMemorySafeWorkspaceService workspace, Property property) {
    // FieldList property steps follow the same pattern with the "FieldList" label prefix.
    OutlineNodeKind descriptorKind = OutlineNodeKind.Property;
    FieldListPropertyStepViewModel viewModel = new FieldListPropertyStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.FieldListPropertyStepSyntaxName(workspace, descriptorKind).Invoke),
      Name = NodePathStepViewModelMapExtensions.getPropertyName(property)
    };
    return viewModel;
  }

  /// <summary>Table relation table and field name.</summary>
  public static TableRelationStepViewModel tableRelationStep(TableRelation tr) {
    // Table relation steps split the related table-field reference into a table name and an
    // optional field name.
    OutlineNodeKind descriptorKind = OutlineNodeKind.TableRelation;
    // The identifiers are read positionally: the first is the table and the second, if any, is the
    // field. The array needs at least one identifier, because index 0 is read unconditionally.
    ImmutableArray<Identifier> identifiers = tr.RelatedTableField.Identifiers;
    // For ["Customer", "No."] this gives TableName "Customer" and FieldName "No."; for
    // ["Customer"] alone FieldName is null. Identifiers past the second are not shown.
    TableRelationStepViewModel viewModel = new TableRelationStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.TableRelationStepSyntaxName(descriptorKind).Invoke),
      TableName = identifiers[0].Name,
      FieldName = identifiers.Length >= 2 ? identifiers[1].Name : null
    };
    return viewModel;
  }

  /// <summary>RequestPage named panel with keyword.</summary>
  public static RequestPageStepViewModel requestPageStep(Identifier keyword) {
    // Request page steps show the keyword identifier's name as Keyword, not as Name.
    OutlineNodeKind descriptorKind = OutlineNodeKind.RequestPage;
    RequestPageStepViewModel viewModel = new RequestPageStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.RequestPageStepSyntaxName(descriptorKind).Invoke),
      Keyword = keyword.Name
    };
    return viewModel;
  }

  /// <summary>ReportDataItem name and type UI.</summary>
  public static ReportDataItemStepViewModel reportDataItemStep(IMemorySafeWorkspaceService workspace, Identifier dataItem, NodePath nodePath, TypeDefinition td) {
    // Report data item steps show the data item name and the type UI resolved for the given type
    // definition in the node path's context.
    OutlineNodeKind descriptorKind = OutlineNodeKind.ReportDataItem;
    ReportDataItemStepViewModel viewModel = new ReportDataItemStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.ReportDataItemStepSyntaxName(descriptorKind).Invoke),
      DataItemName = dataItem.Name,
      TypeUI = workspace.GetTypeDefinitionUi(nodePath, td)
    };
    return viewModel;
  }

  /// <summary>ReportColumn name.</summary>
  public static ReportColumnStepViewModel reportColumnStep(Identifier id) {
    // Report column steps carry only the column name.
    OutlineNodeKind descriptorKind = OutlineNodeKind.ReportColumn;
    ReportColumnStepViewModel viewModel = new ReportColumnStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.ReportColumnStepSyntaxName(descriptorKind).Invoke),
      Name = id.Name
    };
    return viewModel;
  }

  /// <summary>ReportLayout name.</summary>
  public static ReportLayoutStepViewModel reportLayoutStep(Identifier id) {
    // Report layout steps carry only the layout name.
    OutlineNodeKind descriptorKind = OutlineNodeKind.ReportLayout;
    ReportLayoutStepViewModel viewModel = new ReportLayoutStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.ReportLayoutStepSyntaxName(descriptorKind).Invoke),
      Name = id.Name
    };
    return viewModel;
  }

  /// <summary>ReportLabel name.</summary>
  public static ReportLabelStepViewModel reportLabelStep(Identifier id) {
    // Report label steps carry only the label name.
    OutlineNodeKind descriptorKind = OutlineNodeKind.ReportLabel;
    ReportLabelStepViewModel viewModel = new ReportLabelStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.ReportLabelStepSyntaxName(descriptorKind).Invoke),
      Name = id.Name
    };
    return viewModel;
  }

  /// <summary>ReportAddColumns anchor name.</summary>
  public static ReportAddColumnsStepViewModel reportAddColumnsStep(Identifier anchor, FSharpValueOption<ObjectReference> tableReference) {
    // Report add-columns steps show the anchor identifier's name as AnchorName, labelled with the
    // ReportAddColumns kind.
    OutlineNodeKind descriptorKind = OutlineNodeKind.ReportAddColumns;
    ReportAddColumnsStepViewModel viewModel = new ReportAddColumnsStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.ReportAddColumnsStepSyntaxName(descriptorKind).Invoke),
      AnchorName = anchor.Name,
      TableName = "____________________TODO____________________"
    };
    return viewModel;
  }

  /// <summary>ReportAddDataItems anchor name, labelled by positioning.</summary>
  public static ReportAddDataItemsStepViewModel reportAddDataItemsStep(Vallavan.Semantics.ReportAddDataItemsStep step) {
    // Unlike most steps, the label class captures the whole semantic step, because the label
    // depends on its positioning.
    OutlineNodeKind descriptorKind = OutlineNodeKind.ReportAddDataItems;
    ReportAddDataItemsStepViewModel viewModel = new ReportAddDataItemsStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.ReportAddDataItemsStepSyntaxName(step).Invoke),
      AnchorName = step.Anchor.Name
    };
    return viewModel;
  }

  /// <summary>ReportModifyDataItem anchor name.</summary>
  public static ReportModifyDataItemStepViewModel reportModifyDataItemStep(Identifier anchor) {
    // Report modify-data-item steps show only the anchor name.
    OutlineNodeKind descriptorKind = OutlineNodeKind.ReportModifyDataItem;
    ReportModifyDataItemStepViewModel viewModel = new ReportModifyDataItemStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.ReportModifyDataItemStepSyntaxName(descriptorKind).Invoke),
      AnchorName = anchor.Name
    };
    return viewModel;
  }

  /// <summary>QueryDataItem step with name and source table name.</summary>
  public static QueryDataItemStepViewModel queryDataItemStep(Identifier id, ObjectReference tableReference) {
    // Query data item steps show the data item name and the name of the table it reads from.
    OutlineNodeKind descriptorKind = OutlineNodeKind.QueryDataItem;
    QueryDataItemStepViewModel viewModel = new QueryDataItemStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.QueryDataItemStepSyntaxName(descriptorKind).Invoke),
      Name = id.Name
    };
    {
      // The table name comes from the table reference. If no name can be read from it, TableName
      // is null while Name is still set.
      FSharpValueOption<string> fsOption = ReferenceExtensions.TryGetName(tableReference.Reference);
      viewModel.TableName = fsOption.IsSome ? fsOption.Value : null;
    }
    return viewModel;
  }

  /// <summary>QueryColumn step with name, data item table, field and method.</summary>
  public static QueryColumnStepViewModel queryColumnStep(QueryColumnStep step) {
    // Query column steps collect up to three optional parts: the data item table, the field and
    // the method, each left null when absent.
    OutlineNodeKind descriptorKind = OutlineNodeKind.QueryColumn;
    QueryColumnStepViewModel viewModel = new QueryColumnStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.QueryColumnStepSyntaxName(descriptorKind).Invoke),
      Name = step.Name.Name
    };
    {
      // DataItemTable is a plain reference here, not an option, so it is compared with null
      // directly.
      string? dataItemTableName = null;
      Identifier dataItemTable = step.DataItemTable;
      if (dataItemTable != null) {
        dataItemTableName = dataItemTable.Name;
      }
      viewModel.DataItemTableName = dataItemTableName;
    }
    {
      // Field and method are F# options, where None is null. Each is read into its own nullable
      // name independently.
      FSharpOption<Identifier> field = step.Field;
      viewModel.FieldName = field != null ? field.Value.Name : null;
    }
    {
      FSharpOption<Identifier> method = step.Method;
      viewModel.MethodName = method != null ? method.Value.Name : null;
    }
    return viewModel;
  }

  /// <summary>QueryFilter step with name.</summary>
  public static QueryFilterStepViewModel queryFilterStep(Identifier id) {
    // Query filter steps carry only the filter name.
    OutlineNodeKind descriptorKind = OutlineNodeKind.QueryFilter;
    QueryFilterStepViewModel viewModel = new QueryFilterStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.QueryFilterStepSyntaxName(descriptorKind).Invoke),
      Name = id.Name
    };
    return viewModel;
  }

  /// <summary>XmlPortTableElement step with table element name and type UI.</summary>
  public static XmlPortTableElementStepViewModel xmlPortTableElementStep(IMemorySafeWorkspaceService workspace, Identifier tableElement, NodePath nodePath, TypeDefinition td) {
    // XMLport table element steps store the element name as TableElementName and resolve the type
    // UI against the node path.
    OutlineNodeKind descriptorKind = OutlineNodeKind.XmlPortTableElement;
    XmlPortTableElementStepViewModel viewModel = new XmlPortTableElementStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.XmlPortTableElementStepSyntaxName(descriptorKind).Invoke),
      TableElementName = tableElement.Name,
      TypeUI = workspace.GetTypeDefinitionUi(nodePath, td)
    };
    return viewModel;
  }

  /// <summary>XmlPortTextElement step with name.</summary>
  public static XmlPortTextElementStepViewModel xmlPortTextElementStep(Identifier id) {
    // XMLport text element steps carry only the element name.
    OutlineNodeKind descriptorKind = OutlineNodeKind.XmlPortTextElement;
    XmlPortTextElementStepViewModel viewModel = new XmlPortTextElementStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.XmlPortTextElementStepSyntaxName(descriptorKind).Invoke),
      Name = id.Name
    };
    return viewModel;
  }

  /// <summary>XmlPortTextAttribute step with name.</summary>
  public static XmlPortTextAttributeStepViewModel xmlPortTextAttributeStep(IMemorySafeWorkspaceService workspace, Identifier id) {
    // XMLport text attribute steps carry only the attribute name. The workspace argument is not
    // read here.
    OutlineNodeKind descriptorKind = OutlineNodeKind.XmlPortTextAttribute;
    XmlPortTextAttributeStepViewModel viewModel = new XmlPortTextAttributeStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.XmlPortTextAttributeStepSyntaxName(descriptorKind).Invoke),
      Name = id.Name
    };
    return viewModel;
  }

  /// <summary>XmlPortFieldElement step with name.</summary>
  public static XmlPortFieldElementStepViewModel xmlPortFieldElementStep(IMemorySafeWorkspaceService workspace, Identifier id) {
    // XMLport field element steps carry only the element name.
    OutlineNodeKind descriptorKind = OutlineNodeKind.XmlPortFieldElement;
    XmlPortFieldElementStepViewModel viewModel = new XmlPortFieldElementStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.XmlPortFieldElementStepSyntaxName(descriptorKind).Invoke),
      Name = id.Name
    };
    return viewModel;
  }

  /// <summary>XmlPortFieldAttribute step with name.</summary>
  public static XmlPortFieldAttributeStepViewModel xmlPortFieldAttributeStep(Identifier id) {
    // XMLport field attribute steps carry only the attribute name.
    OutlineNodeKind descriptorKind = OutlineNodeKind.XmlPortFieldAttribute;
    XmlPortFieldAttributeStepViewModel viewModel = new XmlPortFieldAttributeStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.XmlPortFieldAttributeStepSyntaxName(descriptorKind).Invoke),
      Name = id.Name
    };
    return viewModel;
  }

  /// <summary>PageControl name and optional sub-object type and name.</summary>
  public static PageControlStepViewModel pageControlStep(PageControlNode step) {
    // The node kind depends on the control: PagePart when it references a sub-object, PageField
    // otherwise. That kind drives both the header style and, through the captured descriptor, the
    // label.
    OutlineNodeDescriptor descriptor = new OutlineNodeDescriptor(step.SubObjectReference != null ? OutlineNodeKind.PagePart : OutlineNodeKind.PageField);
    PageControlStepViewModel viewModel = new PageControlStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptor.kind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.PageControlStepSyntaxName(descriptor).Invoke),
      Name = step.Control.Name
    };
    {
      // SubObjectType is set only for parts. Plain fields leave it null.
      FSharpOption<ObjectReference> subObjectReference = step.SubObjectReference;
      viewModel.SubObjectType = subObjectReference != null ? (ObjectType?)subObjectReference.Value.Type : null;
    }
    {
      // A part's sub-object name can still be null when TryGetName finds no name on its reference,
      // even though SubObjectType is set.
      string? subObjectName = null;
      FSharpOption<ObjectReference> subObjectReference = step.SubObjectReference;
      if (subObjectReference != null) {
        FSharpValueOption<string> fsOption = ReferenceExtensions.TryGetName(subObjectReference.Value.Reference);
        if (fsOption.IsSome) {
          subObjectName = fsOption.Value;
        }
      }
      viewModel.SubObjectName = subObjectName;
    }
    return viewModel;
  }

  /// <summary>PageSection name.</summary>
  public static PageControlAreaStepViewModel pageControlAreaStep(Identifier id) {
    // Page control area steps carry only the area name.
    OutlineNodeKind descriptorKind = OutlineNodeKind.PageControlArea;
    PageControlAreaStepViewModel viewModel = new PageControlAreaStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.PageControlAreaStepSyntaxName(descriptorKind).Invoke),
      Name = id.Name
    };
    return viewModel;
  }

  /// <summary>PageControlChange step with anchor name and additional name list.</summary>
  public static PageControlChangeStepViewModel pageControlChangeStep(PageControlChangeStep step) {
    // Change steps capture a descriptor holding only the PageControlChange kind. Their label comes
    // from ToPrettyString, not from defaultSyntaxNameEvaluator.
    OutlineNodeDescriptor descriptor = new OutlineNodeDescriptor(OutlineNodeKind.PageControlChange);
    PageControlChangeStepViewModel viewModel = new PageControlChangeStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptor.kind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.PageControlChangeStepSyntaxName(descriptor).Invoke),
      AnchorName = step.Change.Name
    };
    // The additional identifiers are mapped to names in their original order, and an empty
    // sequence gives an empty AdditionalNames array.
    viewModel.AdditionalNames = ImmutableArray.CreateRange<string>(SeqModule.Map<Identifier, string>(NodePathStepViewModelMapExtensions.PageControlChangeAdditionalName.Instance, (IEnumerable<Identifier>)step.AdditionalIdentifiers));
    return viewModel;
  }

  /// <summary>PageActionStep with name and object type and name of Run RunObject.</summary>
  public static PageActionStepViewModel pageActionStep(PageActionStep step) {
    // Page action steps capture a PageAction descriptor whose label is produced by
    // defaultSyntaxNameEvaluator using the descriptor's kind.
    OutlineNodeDescriptor descriptor = new OutlineNodeDescriptor(OutlineNodeKind.PageAction);
    PageActionStepViewModel viewModel = new PageActionStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptor.kind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.PageActionStepSyntaxName(descriptor).Invoke),
      Name = step.Action.Name
    };
    {
      // The run object type is set only when the action names an object to run. Otherwise
      // RunObjectType is null.
      FSharpOption<ObjectReference> runObjectReference = step.RunObjectReference;
      viewModel.RunObjectType = runObjectReference != null ? (ObjectType?)runObjectReference.Value.Type : null;
    }
    {
      // As with page parts, the run object's name may be missing even when its type is known, and
      // RunObjectName is then null.
      string? runObjectName = null;
      FSharpOption<ObjectReference> runObjectReference = step.RunObjectReference;
      if (runObjectReference != null) {
        FSharpValueOption<string> fsOption = ReferenceExtensions.TryGetName(runObjectReference.Value.Reference);
        if (fsOption.IsSome) {
          runObjectName = fsOption.Value;
        }
      }
      viewModel.RunObjectName = runObjectName;
    }
    return viewModel;
  }

  /// <summary>PageActionRef with name and action name.</summary>
  public static PageActionRefStepViewModel pageActionRefStep(PageActionRefStep step) {
    // Action ref steps show both the step's own action name and the name of the action it refers
    // to.
    OutlineNodeKind descriptorKind = OutlineNodeKind.PageActionRef;
    PageActionRefStepViewModel viewModel = new PageActionRefStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.PageActionRefStepSyntaxName(descriptorKind).Invoke),
      Name = step.Action.Name,
      ActionName = step.ActionReference.Name
    };
    return viewModel;
  }

  /// <summary>PageActionArea name.</summary>
  public static PageActionAreaStepViewModel pageActionAreaStep(Identifier id) {
    // Page action area steps carry only the area name.
    OutlineNodeKind descriptorKind = OutlineNodeKind.PageActionArea;
    PageActionAreaStepViewModel viewModel = new PageActionAreaStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.PageActionAreaStepSyntaxName(descriptorKind).Invoke),
      Name = id.Name
    };
    return viewModel;
  }

  /// <summary>PageActionChange step with anchor name and additional name list.</summary>
  public static PageActionChangeStepViewModel pageActionChangeStep(PageActionChangeStep step) {
    // Same shape as pageControlChangeStep for action changes: anchor name, additional names in
    // order, and a ToPrettyString label from a PageActionChange descriptor.
    OutlineNodeDescriptor descriptor = new OutlineNodeDescriptor(OutlineNodeKind.PageActionChange);
    PageActionChangeStepViewModel viewModel = new PageActionChangeStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptor.kind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.PageActionChangeStepSyntaxName(descriptor).Invoke),
      AnchorName = step.Change.Name
    };
    viewModel.AdditionalNames = ImmutableArray.CreateRange<string>(SeqModule.Map<Identifier, string>(NodePathStepViewModelMapExtensions.PageActionChangeAdditionalName.Instance, (IEnumerable<Identifier>)step.AdditionalIdentifiers));
    return viewModel;
  }

  /// <summary>PageView name.</summary>
  public static PageViewStepViewModel pageViewStep(Identifier id) {
    // Page view steps carry only the view name.
    OutlineNodeKind descriptorKind = OutlineNodeKind.PageView;
    PageViewStepViewModel viewModel = new PageViewStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.PageViewStepSyntaxName(descriptorKind).Invoke),
      Name = id.Name
    };
    return viewModel;
  }

  /// <summary>PageViewChange step with anchor name, additional name list and link id.</summary>
  public static PageViewChangeStepViewModel pageViewChangeStep(PageViewChangeStep step) {
    // View change steps add a LinkId to the anchor and additional names of the other change steps.
    OutlineNodeDescriptor descriptor = new OutlineNodeDescriptor(OutlineNodeKind.PageViewChange);
    PageViewChangeStepViewModel viewModel = new PageViewChangeStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptor.kind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.PageViewChangeStepSyntaxName(descriptor).Invoke)
    };
    {
      // Some applied to a value always produces a non-null option, so AnchorName always receives
      // step.Change.Name here.
      FSharpOption<Identifier> anchor = FSharpOption<Identifier>.Some(step.Change);
      viewModel.AnchorName = anchor != null ? anchor.Value.Name : null;
    }
    // Additional identifiers map to names in their original order, and an empty sequence gives an
    // empty array.
    viewModel.AdditionalNames = ImmutableArray.CreateRange<string>(SeqModule.Map<Identifier, string>(NodePathStepViewModelMapExtensions.PageViewChangeAdditionalName.Instance, (IEnumerable<Identifier>)step.AdditionalIdentifiers));
    // LinkId stores the link identifier's name, not a number.
    viewModel.LinkId = step.LinkId.Name;
    return viewModel;
  }

  /// <summary>AnalysisView name.</summary>
  public static AnalysisViewStepViewModel analysisViewStep(Identifier id) {
    // Analysis view steps carry only the view name.
    OutlineNodeKind descriptorKind = OutlineNodeKind.AnalysisView;
    AnalysisViewStepViewModel viewModel = new AnalysisViewStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.AnalysisViewStepSyntaxName(descriptorKind).Invoke),
      Name = id.Name
    };
    return viewModel;
  }

  /// <summary>AnalysisViewChange step with anchor name, additional name list and link id.</summary>
  public static AnalysisViewChangeStepViewModel analysisViewChangeStep(AnalysisViewChangeStep step) {
    // Analysis view changes mirror page view changes: anchor, additional names, link id and a
    // descriptor-based label.
    OutlineNodeDescriptor descriptor = new OutlineNodeDescriptor(OutlineNodeKind.AnalysisViewChange);
    AnalysisViewChangeStepViewModel viewModel = new AnalysisViewChangeStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptor.kind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.AnalysisViewChangeStepSyntaxName(descriptor).Invoke)
    };
    {
      // As in pageViewChangeStep, the Some-wrapped anchor is never null, so AnchorName is the
      // change identifier's name.
      FSharpOption<Identifier> anchor = FSharpOption<Identifier>.Some(step.Change);
      viewModel.AnchorName = anchor != null ? anchor.Value.Name : null;
    }
    viewModel.AdditionalNames = ImmutableArray.CreateRange<string>(SeqModule.Map<Identifier, string>(NodePathStepViewModelMapExtensions.AnalysisViewChangeAdditionalName.Instance, (IEnumerable<Identifier>)step.AdditionalIdentifiers));
    viewModel.LinkId = step.LinkId.Name;
    return viewModel;
  }

  /// <summary>EnumValue name.</summary>
  public static EnumValueStepViewModel enumValueStep(Identifier id) {
    // Enum value steps carry only the value's name.
    OutlineNodeKind descriptorKind = OutlineNodeKind.EnumValue;
    EnumValueStepViewModel viewModel = new EnumValueStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.EnumValueStepSyntaxName(descriptorKind).Invoke),
      Name = id.Name
    };
    return viewModel;
  }

  /// <summary>OptionValue ordinal and name (if present).</summary>
  public static OptionValueStepViewModel optionValueStep(Vallavan.Syntax.OptionValue ov) {
    // Option values always have an ordinal but may lack a name.
    OutlineNodeKind descriptorKind = OutlineNodeKind.OptionValue;
    OptionValueStepViewModel viewModel = new OptionValueStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.OptionValueStepSyntaxName(descriptorKind).Invoke)
    };
    {
      // A missing identifier gives an empty string rather than null, unlike most other steps. So
      // an unnamed option with ordinal 3 shows Name "" and Ordinal 3.
      FSharpOption<Identifier> optIdentifier = ov.Identifier;
      viewModel.Name = (optIdentifier == null) ? "" : optIdentifier.Value.Name;
    }
    viewModel.Ordinal = ov.Ordinal;
    return viewModel;
  }

  /// <summary>DotNetAssembly name.</summary>
  public static DotNetAssemblyStepViewModel dotNetAssemblyStep(Identifier id) {
    // .NET assembly steps carry only the assembly name.
    OutlineNodeKind descriptorKind = OutlineNodeKind.DotNetAssembly;
    DotNetAssemblyStepViewModel viewModel = new DotNetAssemblyStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.DotNetAssemblyStepSyntaxName(descriptorKind).Invoke),
      Name = id.Name
    };
    return viewModel;
  }

  /// <summary>DotNetType name and optional alias.</summary>
  public static DotNetTypeStepViewModel dotNetTypeStep(DotNetTypeStep step) {
    // .NET type steps show the type's identifier name and, when declared, its alias.
    OutlineNodeKind descriptorKind = OutlineNodeKind.DotNetType;
    DotNetTypeStepViewModel viewModel = new DotNetTypeStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.DotNetTypeStepSyntaxName(descriptorKind).Invoke),
      Name = step.Identifier.Name
    };
    {
      // Without an alias, Alias is null and only Name is shown.
      FSharpOption<Identifier> alias = step.Alias;
      viewModel.Alias = alias != null ? alias.Value.Name : null;
    }
    return viewModel;
  }

  /// <summary>EventSubscriber field name, object type and object name.</summary>
  public static EventSubscriberStepViewModel eventSubscriberStep(Vallavan.Syntax.Extensions.EventSubscriberReference step) {
    // Event subscriber steps show the subscribed object's type and name and, when present, the
    // field the subscription targets.
    OutlineNodeKind descriptorKind = OutlineNodeKind.EventSubscriber;
    FSharpOption<Identifier> field = step.Field;
    EventSubscriberStepViewModel viewModel = new EventSubscriberStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.EventSubscriberStepSyntaxName(descriptorKind).Invoke),
      FieldName = field != null ? field.Value.Name : null,
      ObjectType = step.ObjectReference.Type
    };
    {
      // The object name comes from the object reference's inner reference. ObjectType is set even
      // when no name can be read and ObjectName is null.
      FSharpValueOption<string> fsOption = ReferenceExtensions.TryGetName(step.ObjectReference.Reference);
      viewModel.ObjectName = fsOption.IsSome ? fsOption.Value : null;
    }
    return viewModel;
  }

  /// <summary>Namespace step from NamespaceName.</summary>
  public static NamespaceStepViewModel namespaceStep(NamespaceNameViewModel namespce) {
    // Namespace steps take an already built namespace name view model and store it as Namespace
    // without change.
    OutlineNodeKind descriptorKind = OutlineNodeKind.NamespaceDeclaration;
    NamespaceStepViewModel viewModel = new NamespaceStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.NamespaceStepSyntaxName(descriptorKind).Invoke),
      Namespace = namespce
    };
    return viewModel;
  }

  /// <summary>DatabaseTriggerEvent name.</summary>
  public static DatabaseTriggerEventStepViewModel databaseTriggerEventStep(DatabaseTriggerEvent dte, FSharpOption<Identifier> fieldOpt) {
    // Database trigger event steps take their name from the event's getText and use the
    // TriggerEvent kind. The optional field argument is not read here.
    OutlineNodeKind descriptorKind = OutlineNodeKind.TriggerEvent;
    DatabaseTriggerEventStepViewModel viewModel = new DatabaseTriggerEventStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.DatabaseTriggerEventStepSyntaxName(descriptorKind).Invoke),
      Name = dte.getText()
    };
    return viewModel;
  }

  /// <summary>PageTriggerEvent name.</summary>
  public static PageTriggerEventStepViewModel pageTriggerEventStep(PageTriggerEvent pte, FSharpOption<Identifier> fieldOpt) {
    // Page trigger event steps follow the same pattern as database trigger events, with the name
    // from getText and the TriggerEvent kind.
    OutlineNodeKind descriptorKind = OutlineNodeKind.TriggerEvent;
    PageTriggerEventStepViewModel viewModel = new PageTriggerEventStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = new global::System.Func<global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel, string?>(new NodePathStepViewModelMapExtensions.PageTriggerEventStepSyntaxName(descriptorKind).Invoke),
      Name = pte.getText()
    };
    return viewModel;
  }

  /// <summary>
  /// Label evaluator for module steps. It holds the node kind given by moduleStep and forwards it
  /// with the step to defaultSyntaxNameEvaluator each time the label is needed.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class ModuleStepSyntaxName {
    /// <summary>
    /// The field is public and mutable, so a change after construction alters every label computed
    /// later. The same holds for the captured fields of the other label classes.
    /// </summary>
    public OutlineNodeKind nodeKind;
    public ModuleStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for object steps. The label is the display label of the captured reference's
  /// object type, so the step argument is ignored.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class ObjectStepSyntaxName {
    public QualifiedObjectReference objectReference;
    public ObjectStepSyntaxName(QualifiedObjectReference objectReference) {
      this.objectReference = objectReference;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel _arg1) {
      // Reads the object type afresh on each call. Two steps for references of the same type
      // therefore get the same label regardless of name or id.
      ObjectReference objRef = objectReference.Object;
      return global::Vallavan.Syntax.ObjectTypeNameExtensions.label(objRef.Type);
    }
  }

  /// <summary>
  /// Label evaluator for compilation unit steps. It forwards the captured kind and the step to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class CompilationUnitStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public CompilationUnitStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for variable steps. It picks between the Variable and TextConstant kinds from
  /// the flag captured when the step was built.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class VariableStepSyntaxName {
    public bool isTextConst;
    public VariableStepSyntaxName(bool isTextConst) {
      this.isTextConst = isTextConst;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel _arg2) {
      // Starts from Variable and switches only when the flag is set, so a false flag always yields
      // the Variable label.
      OutlineNodeKind nodeKind = OutlineNodeKind.Variable;
      if (isTextConst) {
        nodeKind = OutlineNodeKind.TextConstant;
      }
      return NodePathStepViewModelMapExtensions.nodeKindToSyntaxName(nodeKind);
    }
  }

  /// <summary>
  /// Label evaluator for a node grouping variables. It reads the step's children, and only a single
  /// text-constant child makes the group read as text constants.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal static class VariablesGroupStepSyntaxName {
    internal static string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel step) {
      // The step must be a TreeNodeViewModel whose Children is a ReadOnlyCollection, or these
      // casts throw. Zero or several children skip to the Variable label at the end.
      if (((System.Collections.ObjectModel.ReadOnlyCollection<global::Vallavan.Prism.Mvvm.ViewModels.Tree.TreeNodeViewModel>)((global::Vallavan.Prism.Mvvm.ViewModels.Tree.TreeNodeViewModel)step).Children).Count == 1) {
        global::Vallavan.Prism.Mvvm.ViewModels.Tree.TreeNodeViewModel child = ((System.Collections.ObjectModel.ReadOnlyCollection<global::Vallavan.Prism.Mvvm.ViewModels.Tree.TreeNodeViewModel>)((global::Vallavan.Prism.Mvvm.ViewModels.Tree.TreeNodeViewModel)step).Children)[0];
        // The single child may be some other step type, in which case the as-cast gives null and
        // the group is labelled Variable.
        global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.VariableStepViewModel? variableStep = child as global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.VariableStepViewModel;
        // For one child that is a text-constant variable step the label uses TextConstant. A
        // single ordinary variable gets the Variable label. Both use the developer-category
        // variant of the kind label.
        if (variableStep is not null && variableStep.IsTextConstant) {
          return NodePathStepViewModelMapExtensions.nodeKindsToSyntaxName(OutlineNodeKind.TextConstant);
        }
        return NodePathStepViewModelMapExtensions.nodeKindsToSyntaxName(OutlineNodeKind.Variable);
      }
      return NodePathStepViewModelMapExtensions.nodeKindsToSyntaxName(OutlineNodeKind.Variable);
    }
  }

  /// <summary>
  /// Label evaluator for parameter steps. It renders the captured kind with no attributes, stack on
  /// and developer category off, which is the same call nodeKindToSyntaxName makes.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class ParameterStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public ParameterStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel _arg3) {
      FSharpOption<bool> add_stack = FSharpOption<bool>.Some(true);
      FSharpOption<bool> indicate_dev_category = FSharpOption<bool>.Some(false);
      return OutlineNodeKind.ToPrettyStringWithAttrs(nodeKind, OutlineNodeAttrs.None,
                Operators.DefaultArg<bool>(add_stack, false),
                Operators.DefaultArg<bool>(indicate_dev_category, false));
    }
  }

  /// <summary>
  /// Label evaluator holding no state. It always returns a fixed label for system-defined
  /// variables.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal static class SystemVariableStepSyntaxName {
    internal static string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel _arg4) {
      return "System-defined Variable";
    }
  }

  /// <summary>
  /// Label evaluator for self-reference steps. It chooses between the request-page and object
  /// wording depending on whether a request page identifier was captured.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class ThisStepSyntaxName {
    public FSharpValueOption<Identifier> requestPageId;
    public ThisStepSyntaxName(FSharpValueOption<Identifier> requestPageId) {
      this.requestPageId = requestPageId;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel _arg5) {
      // Any captured request page identifier, whatever its name, selects the RequestPage wording.
      // Only ValueNone gives the Object wording.
      if (requestPageId.IsSome) {
        return "Self-reference (RequestPage)";
      } else {
        return "Self-reference (Object)";
      }
    }
  }

  /// <summary>
  /// Label evaluator for procedure steps. The captured procedure scope becomes outline attributes,
  /// so procedures with different scopes get different labels from the same Procedure kind.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class ProcedureStepSyntaxName {
    public ProcedureScope scope;
    public ProcedureStepSyntaxName(ProcedureScope scope) {
      this.scope = scope;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel _arg6) {
      // Passes true and false directly, which matches the flags the DefaultArg-based helpers end
      // up with.
      return OutlineNodeKind.ToPrettyStringWithAttrs(OutlineNodeKind.Procedure, OutlineNodeAttrsModule.OfProcedureScope(scope), true, false);
    }
  }

  /// <summary>
  /// Label evaluator for event steps. It forwards the captured kind to defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class EventStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public EventStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for type definition steps. It forwards the captured Type kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class TypeDefinitionStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public TypeDefinitionStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for dot steps. It keeps the workspace rather than a precomputed label, so the
  /// wording follows the developer feature at the time of each call.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class DotStepSyntaxName {
    public IMemorySafeWorkspaceService workspace;
    public DotStepSyntaxName(IMemorySafeWorkspaceService workspace) {
      this.workspace = workspace;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel _arg7) {
      // With the developer feature on the step reads as a dot access. Without it, it reads as a
      // plain expression.
      if (workspace.Application.HasDeveloperFeature) {
        return "Dot";
      } else {
        return "Expr";
      }
    }
  }

  /// <summary>
  /// Label evaluator holding no state, with a fixed label for with-do steps.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal static class WithStepSyntaxName {
    internal static string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel _arg8) {
      return "With Do";
    }
  }

  /// <summary>
  /// Label evaluator holding no state, with a fixed label for assignment steps.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal static class AssignStepSyntaxName {
    internal static string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel _arg9) {
      return "Assign";
    }
  }

  /// <summary>
  /// Label evaluator for trigger steps. It forwards the captured kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class TriggerStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public TriggerStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator holding no state, with a fixed label for scope steps.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal static class ScopeStepSyntaxName {
    internal static string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel _arg10) {
      return "Scope";
    }
  }

  /// <summary>
  /// Label evaluator holding no state, with a fixed label for is/as steps.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal static class IsAsStepSyntaxName {
    internal static string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel _arg11) {
      return "Is/As";
    }
  }

  /// <summary>
  /// Label evaluator holding no state, with a fixed label for call steps.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal static class CallStepSyntaxName {
    internal static string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel _arg12) {
      return "Call";
    }
  }

  /// <summary>
  /// Label evaluator for table field steps. It forwards the captured TableField kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class FieldStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public FieldStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for system field steps. It forwards the captured SystemField kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class SystemFieldStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public SystemFieldStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for field modification steps. It forwards the captured kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class FieldModificationStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public FieldModificationStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for key steps. It forwards the captured TableKey kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class KeyStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public KeyStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Mapping function used by keyStep to turn each key field identifier into its name. It holds no
  /// state, so the single shared Instance serves every call.
  /// </summary>
  [global::System.Serializable]
  internal sealed class KeyFieldName : FSharpFunc<Identifier, string> {
    [global::System.Diagnostics.DebuggerNonUserCode()]
    internal KeyFieldName() {
    }

    public override string Invoke(Identifier _arg5) {
      return _arg5.Name;
    }

    /// <summary>
    /// One shared instance is enough because Invoke reads only its argument.
    /// </summary>
    internal static readonly KeyFieldName Instance = new KeyFieldName();
  }

  /// <summary>
  /// Label evaluator for field group steps. It forwards the captured kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class FieldGroupStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public FieldGroupStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Stateless identifier-to-name mapping used by fieldGroupStep, shared through its Instance
  /// field.
  /// </summary>
  [global::System.Serializable]
  internal sealed class FieldGroupFieldName : FSharpFunc<Identifier, string> {
    [global::System.Diagnostics.DebuggerNonUserCode()]
    internal FieldGroupFieldName() {
    }

    public override string Invoke(Identifier _arg6) {
      return _arg6.Name;
    }

    internal static readonly FieldGroupFieldName Instance = new FieldGroupFieldName();
  }

  /// <summary>
  /// Label evaluator for field group modification steps. It forwards the captured kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class FieldGroupModificationStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public FieldGroupModificationStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Stateless identifier-to-name mapping used by fieldGroupModificationStep, shared through its
  /// Instance field.
  /// </summary>
  [global::System.Serializable]
  internal sealed class FieldGroupModificationFieldName : FSharpFunc<Identifier, string> {
    [global::System.Diagnostics.DebuggerNonUserCode()]
    internal FieldGroupModificationFieldName() {
    }

    public override string Invoke(Identifier _arg7) {
      return _arg7.Name;
    }

    internal static readonly FieldGroupModificationFieldName Instance = new FieldGroupModificationFieldName();
  }

  /// <summary>
  /// Label evaluator for root property steps. It captures the workspace as well as the kind because
  /// Developer.Append takes the workspace along with the prefix and the kind label.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class RootPropertyStepSyntaxName {
    public IMemorySafeWorkspaceService workspace;
    public OutlineNodeKind nodeKind;
    public RootPropertyStepSyntaxName(IMemorySafeWorkspaceService workspace, OutlineNodeKind nodeKind) {
      this.workspace = workspace;
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel _arg13) {
      // The kind label is computed on each call through nodeKindToSyntaxName and passed to
      // Developer.Append together with the "Root" prefix and the workspace.
      return Developer.Append("Root", workspace, NodePathStepViewModelMapExtensions.nodeKindToSyntaxName(nodeKind));
    }
  }

  /// <summary>
  /// Label evaluator for general property steps. It forwards the captured Property kind to
  /// defaultSyntaxNameEvaluator instead of using a prefixed label.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class PropertyStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public PropertyStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for link property steps. It passes the "Link" prefix, the workspace and the
  /// Property kind label to Developer.Append.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class LinkPropertyStepSyntaxName {
    public IMemorySafeWorkspaceService workspace;
    public OutlineNodeKind nodeKind;
    public LinkPropertyStepSyntaxName(IMemorySafeWorkspaceService workspace, OutlineNodeKind nodeKind) {
      this.workspace = workspace;
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel _arg14) {
      return Developer.Append("Link", workspace, NodePathStepViewModelMapExtensions.nodeKindToSyntaxName(nodeKind));
    }
  }

  /// <summary>
  /// Label evaluator for CalcFormula property steps. It works like the link variant with the
  /// "CalcFormula" prefix.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class CalcFormulaPropertyStepSyntaxName {
    public IMemorySafeWorkspaceService workspace;
    public OutlineNodeKind nodeKind;
    public CalcFormulaPropertyStepSyntaxName(IMemorySafeWorkspaceService workspace, OutlineNodeKind nodeKind) {
      this.workspace = workspace;
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel _arg15) {
      return Developer.Append("CalcFormula", workspace, NodePathStepViewModelMapExtensions.nodeKindToSyntaxName(nodeKind));
    }
  }

  /// <summary>
  /// Label evaluator for expression property steps. It works like the link variant with the
  /// "Expression" prefix.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class ExpressionPropertyStepSyntaxName {
    public IMemorySafeWorkspaceService workspace;
    public OutlineNodeKind nodeKind;
    public ExpressionPropertyStepSyntaxName(IMemorySafeWorkspaceService workspace, OutlineNodeKind nodeKind) {
      this.workspace = workspace;
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel _arg16) {
      return Developer.Append("Expression", workspace, NodePathStepViewModelMapExtensions.nodeKindToSyntaxName(nodeKind));
    }
  }

  /// <summary>
  /// Label evaluator for enum literal property steps. It works like the link variant with the
  /// "EnumLiteral" prefix.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class EnumLiteralPropertyStepSyntaxName {
    public IMemorySafeWorkspaceService workspace;
    public OutlineNodeKind nodeKind;
    public EnumLiteralPropertyStepSyntaxName(IMemorySafeWorkspaceService workspace, OutlineNodeKind nodeKind) {
      this.workspace = workspace;
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel _arg17) {
      return Developer.Append("EnumLiteral", workspace, NodePathStepViewModelMapExtensions.nodeKindToSyntaxName(nodeKind));
    }
  }

  /// <summary>
  /// Label evaluator for PageFieldReference property steps. It works like the link variant with the
  /// "PageFieldReference" prefix.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class PageFieldReferencePropertyStepSyntaxName {
    public IMemorySafeWorkspaceService workspace;
    public OutlineNodeKind nodeKind;
    public PageFieldReferencePropertyStepSyntaxName(IMemorySafeWorkspaceService workspace, OutlineNodeKind nodeKind) {
      this.workspace = workspace;
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel _arg18) {
      return Developer.Append("PageFieldReference", workspace, NodePathStepViewModelMapExtensions.nodeKindToSyntaxName(nodeKind));
    }
  }

  /// <summary>
  /// Label evaluator for OrderBy property steps. It works like the link variant with the "OrderBy"
  /// prefix.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class OrderByPropertyStepSyntaxName {
    public IMemorySafeWorkspaceService workspace;
    public OutlineNodeKind nodeKind;
    public OrderByPropertyStepSyntaxName(IMemorySafeWorkspaceService workspace, OutlineNodeKind nodeKind) {
      this.workspace = workspace;
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel _arg19) {
      return Developer.Append("OrderBy", workspace, NodePathStepViewModelMapExtensions.nodeKindToSyntaxName(nodeKind));
    }
  }

  /// <summary>
  /// Label evaluator for View property steps. It works like the link variant with the "View"
  /// prefix.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class ViewPropertyStepSyntaxName {
    public IMemorySafeWorkspaceService workspace;
    public OutlineNodeKind nodeKind;
    public ViewPropertyStepSyntaxName(IMemorySafeWorkspaceService workspace, OutlineNodeKind nodeKind) {
      this.workspace = workspace;
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel _arg20) {
      return Developer.Append("View", workspace, NodePathStepViewModelMapExtensions.nodeKindToSyntaxName(nodeKind));
    }
  }

  /// <summary>
  /// Label evaluator for FieldList property steps. It works like the link variant with the
  /// "FieldList" prefix.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class FieldListPropertyStepSyntaxName {
    public IMemorySafeWorkspaceService workspace;
    public OutlineNodeKind nodeKind;
    public FieldListPropertyStepSyntaxName(IMemorySafeWorkspaceService workspace, OutlineNodeKind nodeKind) {
      this.workspace = workspace;
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel _arg21) {
      return Developer.Append("FieldList", workspace, NodePathStepViewModelMapExtensions.nodeKindToSyntaxName(nodeKind));
    }
  }

  /// <summary>
  /// Label evaluator for table relation steps. It forwards the captured TableRelation kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class TableRelationStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public TableRelationStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator holding no state, with a fixed label for condition steps.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal static class ConditionStepSyntaxName {
    internal static string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel _arg22) {
      return "Condition";
    }
  }

  /// <summary>
  /// Label evaluator for request page steps. It forwards the captured kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class RequestPageStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public RequestPageStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for report data item steps. It forwards the captured kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class ReportDataItemStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public ReportDataItemStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for report column steps. It forwards the captured kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class ReportColumnStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public ReportColumnStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for report layout steps. It forwards the captured kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class ReportLayoutStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public ReportLayoutStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for report label steps. It forwards the captured kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class ReportLabelStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public ReportLabelStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for report add-columns steps. It forwards the captured kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class ReportAddColumnsStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public ReportAddColumnsStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for report add-data-items steps. It keeps the whole semantic step because the
  /// label includes attributes derived from its positioning.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class ReportAddDataItemsStepSyntaxName {
    public Vallavan.Semantics.ReportAddDataItemsStep step;
    public ReportAddDataItemsStepSyntaxName(Vallavan.Semantics.ReportAddDataItemsStep step) {
      this.step = step;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel _arg23) {
      // The positioning becomes outline attributes on a fresh descriptor on every call. So two
      // steps that differ only in positioning get different labels but the same header style.
      Positioning positioning = step.Positioning;
      OutlineNodeDescriptor descriptor = new OutlineNodeDescriptor(OutlineNodeKind.ReportAddDataItems, OutlineNodeAttrsModule.OfPositioning(positioning));
      return descriptor.ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(false));
    }
  }

  /// <summary>
  /// Label evaluator for report modify-data-item steps. It forwards the captured kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class ReportModifyDataItemStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public ReportModifyDataItemStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for query data item steps. It forwards the captured kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class QueryDataItemStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public QueryDataItemStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for query column steps. It forwards the captured kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class QueryColumnStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public QueryColumnStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for query filter steps. It forwards the captured kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class QueryFilterStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public QueryFilterStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for XMLport table element steps. It forwards the captured kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class XmlPortTableElementStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public XmlPortTableElementStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for XMLport text element steps. It forwards the captured kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class XmlPortTextElementStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public XmlPortTextElementStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for XMLport text attribute steps. It forwards the captured kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class XmlPortTextAttributeStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public XmlPortTextAttributeStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for XMLport field element steps. It forwards the captured kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class XmlPortFieldElementStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public XmlPortFieldElementStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for XMLport field attribute steps. It forwards the captured kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class XmlPortFieldAttributeStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public XmlPortFieldAttributeStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for page control steps. It keeps the descriptor whose kind pageControlStep
  /// chose as PagePart or PageField.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class PageControlStepSyntaxName {
    public OutlineNodeDescriptor descriptor;
    public PageControlStepSyntaxName(OutlineNodeDescriptor descriptor) {
      this.descriptor = descriptor;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      // Only the descriptor's kind is forwarded, so any attributes on the descriptor do not affect
      // this label.
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(descriptor.kind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for page control area steps. It forwards the captured kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class PageControlAreaStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public PageControlAreaStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for page control change steps. It renders the whole captured descriptor with
  /// ToPrettyString using the true and false flag pair.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class PageControlChangeStepSyntaxName {
    public OutlineNodeDescriptor descriptor;
    public PageControlChangeStepSyntaxName(OutlineNodeDescriptor descriptor) {
      this.descriptor = descriptor;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return descriptor.ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(false));
    }
  }

  /// <summary>
  /// Stateless mapping from each additional identifier of a page control change to its name, shared
  /// through Instance.
  /// </summary>
  [global::System.Serializable]
  internal sealed class PageControlChangeAdditionalName : FSharpFunc<Identifier, string> {
    [global::System.Diagnostics.DebuggerNonUserCode()]
    internal PageControlChangeAdditionalName() {
    }

    public override string Invoke(Identifier _arg10) {
      return _arg10.Name;
    }

    internal static readonly PageControlChangeAdditionalName Instance = new PageControlChangeAdditionalName();
  }

  /// <summary>
  /// Label evaluator for page action steps. It forwards the descriptor's kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class PageActionStepSyntaxName {
    public OutlineNodeDescriptor descriptor;
    public PageActionStepSyntaxName(OutlineNodeDescriptor descriptor) {
      this.descriptor = descriptor;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(descriptor.kind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for page action ref steps. It forwards the captured kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class PageActionRefStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public PageActionRefStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for page action area steps. It forwards the captured kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class PageActionAreaStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public PageActionAreaStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for page action change steps. It renders the captured descriptor with
  /// ToPrettyString, like the control change variant.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class PageActionChangeStepSyntaxName {
    public OutlineNodeDescriptor descriptor;
    public PageActionChangeStepSyntaxName(OutlineNodeDescriptor descriptor) {
      this.descriptor = descriptor;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return descriptor.ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(false));
    }
  }

  /// <summary>
  /// Stateless mapping from each additional identifier of a page action change to its name, shared
  /// through Instance.
  /// </summary>
  [global::System.Serializable]
  internal sealed class PageActionChangeAdditionalName : FSharpFunc<Identifier, string> {
    [global::System.Diagnostics.DebuggerNonUserCode()]
    internal PageActionChangeAdditionalName() {
    }

    public override string Invoke(Identifier _arg12) {
      return _arg12.Name;
    }

    internal static readonly PageActionChangeAdditionalName Instance = new PageActionChangeAdditionalName();
  }

  /// <summary>
  /// Label evaluator for page view steps. It forwards the captured kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class PageViewStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public PageViewStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for page view change steps. It renders the captured descriptor with
  /// ToPrettyString.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class PageViewChangeStepSyntaxName {
    public OutlineNodeDescriptor descriptor;
    public PageViewChangeStepSyntaxName(OutlineNodeDescriptor descriptor) {
      this.descriptor = descriptor;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return descriptor.ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(false));
    }
  }

  /// <summary>
  /// Stateless mapping from each additional identifier of a page view change to its name, shared
  /// through Instance.
  /// </summary>
  [global::System.Serializable]
  internal sealed class PageViewChangeAdditionalName : FSharpFunc<Identifier, string> {
    [global::System.Diagnostics.DebuggerNonUserCode()]
    internal PageViewChangeAdditionalName() {
    }

    public override string Invoke(Identifier _arg14) {
      return _arg14.Name;
    }

    internal static readonly PageViewChangeAdditionalName Instance = new PageViewChangeAdditionalName();
  }

  /// <summary>
  /// Label evaluator for analysis view steps. It forwards the captured kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class AnalysisViewStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public AnalysisViewStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for analysis view change steps. It renders the captured descriptor with
  /// ToPrettyString.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class AnalysisViewChangeStepSyntaxName {
    public OutlineNodeDescriptor descriptor;
    public AnalysisViewChangeStepSyntaxName(OutlineNodeDescriptor descriptor) {
      this.descriptor = descriptor;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return descriptor.ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(false));
    }
  }

  /// <summary>
  /// Stateless mapping from each additional identifier of an analysis view change to its name,
  /// shared through Instance.
  /// </summary>
  [global::System.Serializable]
  internal sealed class AnalysisViewChangeAdditionalName : FSharpFunc<Identifier, string> {
    [global::System.Diagnostics.DebuggerNonUserCode()]
    internal AnalysisViewChangeAdditionalName() {
    }

    public override string Invoke(Identifier _arg16) {
      return _arg16.Name;
    }

    internal static readonly AnalysisViewChangeAdditionalName Instance = new AnalysisViewChangeAdditionalName();
  }

  /// <summary>
  /// Label evaluator for enum value steps. It forwards the captured kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class EnumValueStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public EnumValueStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for option value steps. It forwards the captured kind, so the label is the
  /// same whether or not the option value has a name.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class OptionValueStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public OptionValueStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for .NET assembly steps. It forwards the captured kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class DotNetAssemblyStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public DotNetAssemblyStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for .NET type steps. It forwards the captured kind, so a declared alias does
  /// not change the label.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class DotNetTypeStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public DotNetTypeStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for event subscriber steps. It forwards the captured kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class EventSubscriberStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public EventSubscriberStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for namespace steps. It forwards the captured NamespaceDeclaration kind to
  /// defaultSyntaxNameEvaluator.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class NamespaceStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public NamespaceStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator holding no state, with a fixed label for data type steps.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal static class DataTypeStepSyntaxName {
    internal static string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel _arg24) {
      return "Data Type";
    }
  }

  /// <summary>
  /// Label evaluator holding no state, with a fixed label for data type member steps.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal static class DataTypeMemberStepSyntaxName {
    internal static string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel _arg25) {
      return "Data Type Member";
    }
  }

  /// <summary>
  /// Label evaluator holding no state, with a fixed label for static method steps.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal static class StaticMethodStepSyntaxName {
    internal static string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel _arg26) {
      return "Static Method";
    }
  }

  /// <summary>
  /// Label evaluator holding no state, with a fixed label for instance method steps.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal static class InstanceMethodStepSyntaxName {
    internal static string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel _arg27) {
      return "Instance Method";
    }
  }

  /// <summary>
  /// Label evaluator holding no state, with a fixed label for steps that could not be resolved.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal static class UnresolvedStepSyntaxName {
    internal static string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel _arg28) {
      return "Unresolved";
    }
  }

  /// <summary>
  /// Label evaluator for database trigger event steps. It forwards the captured TriggerEvent kind,
  /// so the label does not depend on the event's text.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class DatabaseTriggerEventStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public DatabaseTriggerEventStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }

  /// <summary>
  /// Label evaluator for page trigger event steps. It forwards the captured TriggerEvent kind,
  /// giving the same label as database trigger events.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class PageTriggerEventStepSyntaxName {
    public OutlineNodeKind nodeKind;
    public PageTriggerEventStepSyntaxName(OutlineNodeKind nodeKind) {
      this.nodeKind = nodeKind;
    }

    internal string? Invoke(global::Vallavan.Prism.Mvvm.ViewModels.Al.NodePath.NodePathStepViewModel arg) {
      return NodePathStepViewModelMapExtensions.defaultSyntaxNameEvaluator(nodeKind, arg);
    }
  }
}
