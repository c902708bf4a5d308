using Microsoft.FSharp.Core;
using Vallavan.Graph;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Which kind of procedural-graph node a label stands for. Each pattern gives Some () when the label
/// is of its kind and null (None) otherwise; the graph tries them in the order Procedure, Trigger,
/// StaticMethod, QueryDataItem, PagePartControl, PropertyGetter, DispatchMethod.
/// </summary>
public static class ProceduralFlowPattern
{
  static FSharpOption<Unit> When( bool matches ) => matches ? FSharpOption<Unit>.Some( null ) : null;

  public static FSharpOption<Unit> Procedure( NodeLabel label )
    => When( label is NodeLabel.ProcedureNode or NodeLabel.Procedure or NodeLabel.FunctionDeclaration or NodeLabel.NType_Procedure );

  public static FSharpOption<Unit> Trigger( NodeLabel label )
    => When( label is NodeLabel.TriggerNode or NodeLabel.Trigger or NodeLabel.TriggerDeclaration or NodeLabel.FieldTrigger or NodeLabel.ControlTrigger );

  /// <summary>A method a control's trigger runs.</summary>
  public static FSharpOption<Unit> StaticMethod( NodeLabel label )
    => When( label is NodeLabel.ControlTriggerMethod );

  public static FSharpOption<Unit> QueryDataItem( NodeLabel label )
    => When( label is NodeLabel.QueryDataItem or NodeLabel.QueryDataItemNode );

  public static FSharpOption<Unit> PagePartControl( NodeLabel label )
    => When( label is NodeLabel.PagePartControl or NodeLabel.SystemPartControl );

  public static FSharpOption<Unit> PropertyGetter( NodeLabel label )
    => When( label is NodeLabel.Property );

  /// <summary>What the runtime dispatches: a data operation (read, insert, modify, delete, rename)
  /// or a triggered event.</summary>
  public static FSharpOption<Unit> DispatchMethod( NodeLabel label )
    => When( IsRimdPlus( label ) || IsEventPublisherDispatch( label ) );

  /// <summary>A read, insert, modify or delete.</summary>
  public static bool IsRimd( NodeLabel label )
    => NodeLabelClassificationExtensions.TryRimd( label ) is { IsValueSome: true } rimd && !rimd.Item.IsRename;

  /// <summary>A data operation, rename included.</summary>
  public static bool IsRimdPlus( NodeLabel label )
    => NodeLabelClassificationExtensions.TryRimd( label ).IsValueSome;

  public static bool IsEventPublisherDispatch( NodeLabel label )
    => label is NodeLabel.TriggerEvent;

}
