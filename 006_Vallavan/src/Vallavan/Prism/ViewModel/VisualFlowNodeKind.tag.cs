namespace Vallavan.Prism.ViewModel;

/// <summary>The kind's tag: its position in VisualFlowNodeKind (Procedure 0 ... Unknown 9), as the
/// card and graph code switch on it.</summary>
public static class VisualFlowNodeKindTag
{
  extension(VisualFlowNodeKind kind)
  {
    public int Tag => (int)kind;
  }
}
