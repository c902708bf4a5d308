using System.Collections.Concurrent;
using Microsoft.AspNetCore.Components;

namespace Prism.UI;

/// <summary>
/// The Blazor dispatcher of a <see cref="UiRenderer"/>: work from the UI thread runs at once, work
/// from any other thread waits in a queue that the UI thread drains with <see cref="ProcessPending"/>
/// once a frame. Continuations of awaits inside that work come back through the same queue. The UI
/// thread is the one that created the dispatcher, or the last one to call ProcessPending.
/// </summary>
public sealed class UiDispatcher : Dispatcher
{
	readonly ConcurrentQueue<Action> _pending = new();
	readonly Context _context;
	Thread _thread = Thread.CurrentThread;

	public UiDispatcher() => _context = new Context( this );

	public override bool CheckAccess() => Thread.CurrentThread == _thread;

	/// <summary>Runs the deferred panel events and the work posted since the last call.</summary>
	public void ProcessPending()
	{
		_thread = Thread.CurrentThread;
		DeferredEvents.Flush();
		// Only what is queued now: work posted by this work waits for the next call.
		for ( var n = _pending.Count; n > 0 && _pending.TryDequeue( out var work ); n-- )
		{
			RunInContext( work );
		}
	}

	public override Task InvokeAsync( Action workItem ) => Invoke( () => { workItem(); return true; } );

	public override Task InvokeAsync( Func<Task> workItem ) => InvokeTask( async () => { await workItem(); return true; } );

	public override Task<TResult> InvokeAsync<TResult>( Func<TResult> workItem ) => Invoke( workItem );

	public override Task<TResult> InvokeAsync<TResult>( Func<Task<TResult>> workItem ) => InvokeTask( workItem );

	Task<T> Invoke<T>( Func<T> work )
	{
		if ( CheckAccess() )
		{
			T result = default;
			try
			{
				RunInContext( () => result = work() );
			}
			catch ( Exception e )
			{
				return Task.FromException<T>( e );
			}
			return Task.FromResult( result );
		}
		var done = new TaskCompletionSource<T>( TaskCreationOptions.RunContinuationsAsynchronously );
		_pending.Enqueue( () =>
		{
			try { done.SetResult( work() ); }
			catch ( Exception e ) { done.SetException( e ); }
		} );
		return done.Task;
	}

	Task<T> InvokeTask<T>( Func<Task<T>> work )
	{
		if ( CheckAccess() )
		{
			Task<T> task = null;
			try
			{
				RunInContext( () => task = work() );
			}
			catch ( Exception e )
			{
				return Task.FromException<T>( e );
			}
			return task;
		}
		var done = new TaskCompletionSource<T>( TaskCreationOptions.RunContinuationsAsynchronously );
		_pending.Enqueue( () =>
		{
			Task<T> task;
			try { task = work(); }
			catch ( Exception e ) { done.SetException( e ); return; }
			task.ContinueWith( t =>
			{
				if ( t.IsFaulted ) done.SetException( t.Exception!.InnerExceptions );
				else if ( t.IsCanceled ) done.SetCanceled();
				else done.SetResult( t.Result );
			}, TaskContinuationOptions.ExecuteSynchronously );
		} );
		return done.Task;
	}

	void RunInContext( Action work )
	{
		var previous = SynchronizationContext.Current;
		SynchronizationContext.SetSynchronizationContext( _context );
		try
		{
			work();
		}
		finally
		{
			SynchronizationContext.SetSynchronizationContext( previous );
		}
	}

	// Posts continuations back to the dispatcher's queue; Send runs inline on the UI thread.
	sealed class Context( UiDispatcher owner ) : SynchronizationContext
	{
		public override void Post( SendOrPostCallback d, object state ) => owner._pending.Enqueue( () => d( state ) );

		public override void Send( SendOrPostCallback d, object state )
		{
			if ( owner.CheckAccess() ) d( state );
			else owner.InvokeAsync( () => d( state ) ).GetAwaiter().GetResult();
		}

		public override SynchronizationContext CreateCopy() => this;
	}
}
