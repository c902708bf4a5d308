using Vallavan.Graph;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// What a flow result node stands for, from its label: a module, an object, a procedure (or a
/// method a control runs), a trigger, a field, a dispatch (a data operation or a raised event), a
/// data type (a .NET type or an xmlport type), or something else. The flow export keeps a data type
/// node as the context of the flows under it instead of a step of their path.
/// </summary>
public sealed class NodeKind
{
  public static class Tags
  {
    public const int Module = 0;
    public const int Object = 1;
    public const int Procedure = 2;
    public const int Trigger = 3;
    public const int Field = 4;
    public const int Dispatch = 5;
    public const int DataType = 6;
    public const int Other = 7;
  }

  NodeKind(int tag) => Tag = tag;

  public int Tag { get; }

  public bool IsDataType => Tag == Tags.DataType;

  static readonly NodeKind[] kinds = { new(0), new(1), new(2), new(3), new(4), new(5), new(6), new(7) };

  public static NodeKind Of(NodeLabel label) => kinds[TagOf(label)];

  static int TagOf(NodeLabel label)
  {
    if (label is NodeLabel.Module or NodeLabel.module)
      return Tags.Module;
    if (label == NodeLabel.@object || label.ToString().EndsWith("ObjectNode", System.StringComparison.Ordinal))
      return Tags.Object;
    if (label is NodeLabel.DotNetType or NodeLabel.dotNetType or NodeLabel.DotNetTypeNode or NodeLabel.XmlPortType)
      return Tags.DataType;
    if (ProceduralFlowPattern.Procedure(label) != null || ProceduralFlowPattern.StaticMethod(label) != null)
      return Tags.Procedure;
    if (ProceduralFlowPattern.Trigger(label) != null)
      return Tags.Trigger;
    if (label is NodeLabel.Field or NodeLabel.FieldNode or NodeLabel.FieldDeclaration)
      return Tags.Field;
    if (ProceduralFlowPattern.DispatchMethod(label) != null)
      return Tags.Dispatch;
    return Tags.Other;
  }

  public override string ToString() => Tag switch
  {
    Tags.Module => "Module",
    Tags.Object => "Object",
    Tags.Procedure => "Procedure",
    Tags.Trigger => "Trigger",
    Tags.Field => "Field",
    Tags.Dispatch => "Dispatch",
    Tags.DataType => "DataType",
    _ => "Other",
  };
}
