namespace Prism.UI;

/// <summary>
/// Panel events raised by widgets and hosts. Outside a <see cref="Begin"/>/<see cref="End"/>
/// bracket an event is dispatched at once; inside one it waits for the next application cycle
/// (<see cref="UiDispatcher.ProcessPending"/>), so a handler that rebuilds the tree doesn't run
/// while the caller is still walking it.
/// </summary>
public static class DeferredEvents
{
	[ThreadStatic] static int t_depth;
	[ThreadStatic] static List<(Panel Target, PanelEvent Event)> t_queued;

	public static void Begin() => t_depth++;

	public static void End()
	{
		if ( t_depth > 0 ) t_depth--;
	}

	public static void Raise( Panel target, PanelEvent e )
	{
		if ( t_depth > 0 )
		{
			( t_queued ??= new() ).Add( (target, e) );
			return;
		}
		target.CreateEvent( e );
	}

	// Dispatches what waited, in the order raised; a panel deleted meanwhile gets nothing.
	internal static void Flush()
	{
		if ( t_queued is not { Count: > 0 } || t_depth > 0 ) return;
		var queued = t_queued.ToArray();
		t_queued.Clear();
		foreach ( var (target, e) in queued )
		{
			if ( !target.IsDeleted ) target.CreateEvent( e );
		}
	}
}
