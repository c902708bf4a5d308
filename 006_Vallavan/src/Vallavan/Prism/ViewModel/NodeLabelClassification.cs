using Vallavan.Graph;

namespace Vallavan.Prism.ViewModel;

/// <summary>What a graph node's label says about the node in the flow views.</summary>
public static partial class NodeLabelClassification
{
  /// <summary>What the runtime dispatches: a data operation (read, insert, modify, delete,
  /// rename) or a raised event.</summary>
  public static bool isDispatch( NodeLabel label )
    => NodeLabelClassificationExtensions.TryRimd( label ).IsValueSome || label == NodeLabel.TriggerEvent;

  /// <summary>A read, insert, modify or delete (a rename is not one).</summary>
  public static bool isRimd( NodeLabel label )
    => NodeLabelClassificationExtensions.TryRimd( label ) is { IsValueSome: true } rimd && !rimd.Item.IsRename;

  /// <summary>A dispatch the user sets off: a trigger event the runtime raises on a user's action
  /// (the data operations are dispatched by code).</summary>
  public static bool isUserTrigger( NodeLabel label )
    => label == NodeLabel.TriggerEvent;

  public static bool IsUserTriggered( NodeLabel label ) => isUserTrigger( label );
}
