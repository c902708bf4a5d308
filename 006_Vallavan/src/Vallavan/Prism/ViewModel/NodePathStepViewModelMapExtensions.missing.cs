using System.Collections.Immutable;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;
using Vallavan.Index;
using Vallavan.Prism.Mvvm.ViewModels.Al.NodePath;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Expression = Vallavan.Syntax.Expression;

namespace Vallavan.Prism.ViewModel;

public static partial class NodePathStepViewModelMapExtensions
{
  /// <summary>
  /// The label a step shows when its evaluator has nothing more particular: the node kind's display
  /// name, as nodeKindToSyntaxName gives it. The step itself is not read.
  /// </summary>
  internal static string defaultSyntaxNameEvaluator(OutlineNodeKind nodeKind, NodePathStepViewModel node) =>
    nodeKindToSyntaxName(nodeKind);

  /// <summary>The property's name, when it has one.</summary>
  internal static FSharpValueOption<Identifier> propertyIdentifier(Property property) =>
    property.name() is { } id ? FSharpValueOption<Identifier>.NewValueSome(id) : FSharpValueOption<Identifier>.ValueNone;

  /// <summary>The type a procedure returns, named or not.</summary>
  internal static TypeDefinition returnTypeDefinition(ReturnType returnType) => returnType switch {
    ReturnType.NamedReturn named => named.Item2,
    ReturnType.UnNamedReturn unnamed => unnamed.Item,
    _ => null,
  };

  /// <summary>Where an expression starts in its source (its first position), when it has one.</summary>
  internal static FSharpOption<Position> expressionPosition(Expression expr) {
    ImmutableArray<Position> positions = expr switch {
      Expression.Identifier x => ImmutableArray.Create(x.Item.Position),
      Expression.String x => x.Item2,
      Expression.Integer x => x.Item2,
      Expression.Decimal x => x.Item2,
      Expression.Boolean x => x.Item2,
      Expression.Literal x => x.Item2,
      Expression.UnaryOp x => x.Item3,
      Expression.BinaryOp x => x.Item4,
      Expression.Call x => x.Item3,
      Expression.Index x => x.Item3,
      Expression.Parenthesized x => x.Item2,
      Expression.Tuple x => x.Item3,
      Expression.Range x => x.Item3,
      _ => ImmutableArray<Position>.Empty,
    };
    return positions.IsDefaultOrEmpty ? null : FSharpOption<Position>.Some(positions[0]);
  }

  /// <summary>
  /// An expression as the workspace draws it (its code lines, one under another), for a step that
  /// shows the expression it stands on.
  /// </summary>
  internal static UIElement expressionUi(IMemorySafeWorkspaceService workspace, NodePath nodePath, Expression expr, Position position) {
    var panel = new StackPanel();
    foreach (var line in workspace.GetExpressionUi(nodePath, expr, position)) {
      panel.Children.Add(line);
    }
    return panel;
  }

  /// <summary>
  /// A file's path as a step shows it; compacted, the path starts with "." in place of its first
  /// segment (of its first three under "packages").
  /// </summary>
  internal static FileSystemPathViewModel filePathViewModel(FilePath path, FSharpOption<bool> compact) {
    if (compact == null || !compact.Value) {
      return FileSystemPathViewModel.OfFilePath(path);
    }
    string[] all = path.Segments;
    int drop = all.Length > 0 && string.Equals(all[0], "packages") ? 3 : 1;
    var segments = ImmutableArray.CreateRange(new[] { "." }.Concat(all.Skip(drop)));
    var viewModel = new FileSystemPathViewModel(path.Name, null);
    foreach (var segment in FileSystemPathViewModel.OfSegmentStrings(segments, FSharpValueOption<FileKind>.ValueNone)) {
      viewModel.segments.Add(segment);
    }
    return viewModel;
  }

  /// <summary>
  /// The data type step a built-in function's path starts from: the type, and the object the
  /// function is called on when it has one.
  /// </summary>
  public static DataTypeStepViewModel builtInFunctionTypeStep(TypeId typeId, FSharpValueOption<QualifiedObjectReference> instanceObjectType) {
    OutlineNodeKind descriptorKind = OutlineNodeKind.Type;
    return new DataTypeStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(descriptorKind),
      SyntaxNameEvaluator = step => defaultSyntaxNameEvaluator(descriptorKind, step),
      TypeId = typeId,
      InstanceObjectTypeName = instanceObjectType.IsSome
        ? ReferenceExtensions.ToNameString(instanceObjectType.Value.Object.Reference)
        : "",
    };
  }

  /// <summary>A built-in function called on its type, not on a value.</summary>
  public static NodePathStepViewModel staticBuiltInFunctionStep(BuiltInFunctionDefinition bifd) =>
    builtInFunctionStep(bifd, "Static method");

  /// <summary>A built-in function called on a value in scope (a variable, a field, the object).</summary>
  public static NodePathStepViewModel instanceBuiltInFunctionStep(BuiltInFunctionDefinition bifd, FSharpOption<ScopeModule.Scope> scope) =>
    builtInFunctionStep(bifd, "Method");

  internal static NodePathStepViewModel builtInFunctionStep(BuiltInFunctionDefinition bifd, string syntaxName) =>
    new SystemFunctionStepViewModel() {
      HeaderVisualStyle = HeaderVisualStyleMapExtensions.ofNodeKind(OutlineNodeKind.Procedure),
      SyntaxName = syntaxName,
      Name = bifd.Name,
    };
}
