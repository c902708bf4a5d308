/*
 * Builds two asynchronous diagnostics actions as chains of small function objects.
 * ShowResourceReport reaps tracked resources, formats the remaining per-type metrics and memory
 * totals as text and opens that text in a temporary file. The snapshot command asks for a .json
 * path, then runs a fixed sequence: sleep, collect, sleep, collect, sleep, switch thread, collect.
 * After that sequence it gathers the window titles and the open workspace count into a snapshot
 * and saves it to that path. Each step class carries the view model and chosen file forward and
 * binds one computation to the next step, so the order is set only by which class each Bind names.
 */
namespace Vallavan.Prism.Closures{
internal static partial class Container{
internal sealed partial class ShowResourceReport : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit,global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> 
{
/// <summary>
/// All of the work runs synchronously inside Invoke, when the function is applied, not when the
/// returned async is started. The returned computation is an already-finished Zero, so awaiting it
/// adds nothing, and running it twice does not produce a second report.
/// </summary>
public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
{
	// The reap runs before LeakyMetrics is read, so the metrics used below are read only after it
	// has finished.
	global::Vallavan.Basis.Cleanup.GlobalResourceTracker.ForceReap();
	global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.ResourceMetrics.TypeMetrics> typeMetrics;
	global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Basis.Cleanup.IGlobalResourceMetrics> leakyMetrics = global::Vallavan.Basis.Cleanup.GlobalResourceTracker.LeakyMetrics;
	typeMetrics = global::Vallavan.Prism.ResourceMetrics.toTypeMetrics(leakyMetrics);
	string memoryTotals = global::Vallavan.Prism.ResourceMetrics.printMemoryTotals();
	string text;
	// An empty type list leaves only the memory totals. For example, with no leaky types the text
	// is a newline followed by the totals, and the per-type table and its blank separator lines
	// are left out entirely.
	if(typeMetrics.Length == 0)
	{
		text = global::System.String.Concat(global::System.Environment.NewLine, memoryTotals);
	}
	else
	{
		// The true argument is passed straight to printResourceMetricsSimple. The two newlines put
		// a blank line between the per-type table and the memory totals, and the leading newline
		// matches the empty case above.
		text = global::System.String.Concat(new global::System.String[]{global::System.Environment.NewLine, global::Vallavan.Prism.ResourceMetrics.printResourceMetricsSimple(typeMetrics, true), global::System.Environment.NewLine, global::System.Environment.NewLine, memoryTotals});
	}
	string report = text;
	// The report reaches the user only through this temporary text file. Nothing is returned to
	// the caller, and nothing is kept in any field.
	global::Vallavan.Basis.Shell.openTemporaryTextFile(report);
	return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
}
/// <summary>
/// This type has no fields, so one shared instance serves every call.
/// </summary>
internal static readonly global::Vallavan.Prism.Closures.Container.ShowResourceReport Instance = new Container.ShowResourceReport();
}
[global::System.Serializable]
internal sealed class SaveSnapshotCommand : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Object,global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> 
{
/// <summary>
/// The view model is captured here and passed into every later step. Its dialog service and its
/// openWorkspaces collection are the only parts the chain reads.
/// </summary>
public global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel;
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
internal SaveSnapshotCommand(global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel) 
{
	this.viewModel = viewModel;
}
/// <summary>
/// The command parameter is ignored. Delay defers SaveSnapshotStart, so the save dialog and the
/// rest of the sequence run only when the returned async is started, not when the command creates
/// it.
/// </summary>
public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::System.Object parameter)
{
	return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Microsoft.FSharp.Core.Unit>(new global::Vallavan.Prism.Closures.Container.SaveSnapshotStart(viewModel));
}
}
[global::System.Serializable]
internal sealed class SaveSnapshotStart : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit,global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> 
{
public global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel;
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
internal SaveSnapshotStart(global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel) 
{
	this.viewModel = viewModel;
}
/// <summary>
/// The method decides whether anything runs and, if so, builds the first sleep and hands it to
/// BindDelay1. Every later step is reached only through the chain of Bind continuations that starts
/// here.
/// </summary>
public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
{
	// Some(false) turns off the overwrite prompt and null leaves the existence check to the
	// dialog service. The dialog result decides whether any of the later steps run at all.
	global::Microsoft.FSharp.Core.FSharpOption<global::System.IO.FileInfo> selection = global::Vallavan.Prism.DialogServiceExtensions.TrySaveFileDialog(viewModel.dialogService, "Save usage metrics snapshot", ".json", "Snapshot files (*.json)|*.json", global::Microsoft.FSharp.Core.FSharpOption<bool>.Some(false), null);
	// An FSharpOption None is null at runtime. A null selection therefore means no file was
	// chosen, and the command ends with Zero: nothing is collected or written.
	if(selection != null)
	{
	}
	else
	{
		return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
	}
	global::Microsoft.FSharp.Core.FSharpOption<global::System.IO.FileInfo> chosen = selection;
	// The value is taken only after the null check above, so Value cannot be read from an empty
	// option here.
	global::System.IO.FileInfo file = chosen.Value;
	// This is the first of three 1000 ms sleeps. Together they add at least three seconds before
	// the snapshot is written, not counting the time taken by the three collectUntilAsync calls.
	global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> delay = global::Microsoft.FSharp.Control.FSharpAsync.Sleep(1000);
	// MakeAsync wraps BindDelay1, so the sleep is started only when this async runs. CollectStep1
	// is called only after the sleep has completed.
	return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new global::Vallavan.Prism.Closures.Container.BindDelay1(viewModel, file, delay));
}
}
[global::System.Serializable]
internal sealed class CollectStep1 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit,global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> 
{
/// <summary>
/// Both fields are copied unchanged from the previous step and handed on unchanged to the next one.
/// </summary>
public global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel;
public global::System.IO.FileInfo fileName;
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
internal CollectStep1(global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel, global::System.IO.FileInfo fileName) 
{
	this.viewModel = viewModel;
	this.fileName = fileName;
}
/// <summary>
/// The step runs after the first sleep. It starts the first collection, with a one-second TimeSpan
/// argument, and continues with DelayStep2 through BindCollect1.
/// </summary>
public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
{
	global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> collect = global::Vallavan.Basis.GarbageCollection.collectUntilAsync(global::System.TimeSpan.FromSeconds(1d));
	return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new global::Vallavan.Prism.Closures.Container.BindCollect1(viewModel, fileName, collect));
}
}
[global::System.Serializable]
internal sealed class DelayStep2 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit,global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> 
{
public global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel;
public global::System.IO.FileInfo fileName;
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
internal DelayStep2(global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel, global::System.IO.FileInfo fileName) 
{
	this.viewModel = viewModel;
	this.fileName = fileName;
}
/// <summary>
/// The step runs after the first collection and sleeps another 1000 ms before CollectStep2.
/// </summary>
public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
{
	global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> delay = global::Microsoft.FSharp.Control.FSharpAsync.Sleep(1000);
	return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new global::Vallavan.Prism.Closures.Container.BindDelay2(viewModel, fileName, delay));
}
}
[global::System.Serializable]
internal sealed class CollectStep2 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit,global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> 
{
public global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel;
public global::System.IO.FileInfo fileName;
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
internal CollectStep2(global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel, global::System.IO.FileInfo fileName) 
{
	this.viewModel = viewModel;
	this.fileName = fileName;
}
/// <summary>
/// The step runs the second collection, again with a one-second TimeSpan, and then continues to
/// DelayStep3.
/// </summary>
public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
{
	global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> collect = global::Vallavan.Basis.GarbageCollection.collectUntilAsync(global::System.TimeSpan.FromSeconds(1d));
	return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new global::Vallavan.Prism.Closures.Container.BindCollect2(viewModel, fileName, collect));
}
}
[global::System.Serializable]
internal sealed class DelayStep3 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit,global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> 
{
public global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel;
public global::System.IO.FileInfo fileName;
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
internal DelayStep3(global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel, global::System.IO.FileInfo fileName) 
{
	this.viewModel = viewModel;
	this.fileName = fileName;
}
/// <summary>
/// This is the third and last 1000 ms sleep. It comes before the thread switch, so the switch is
/// not followed by any sleep.
/// </summary>
public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
{
	global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> delay = global::Microsoft.FSharp.Control.FSharpAsync.Sleep(1000);
	return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new global::Vallavan.Prism.Closures.Container.BindDelay3(viewModel, fileName, delay));
}
}
[global::System.Serializable]
internal sealed class SwitchThreadStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit,global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> 
{
public global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel;
public global::System.IO.FileInfo fileName;
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
internal SwitchThreadStep(global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel, global::System.IO.FileInfo fileName) 
{
	this.viewModel = viewModel;
	this.fileName = fileName;
}
/// <summary>
/// The switch comes just before the final collection and the write. WPF Window objects may be read
/// only on the thread that owns them, and WriteSnapshotStep reads Application.Current.Windows and
/// each Window.Title.
/// </summary>
public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
{
	global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> switchThread = global::Vallavan.Prism.UIThreadExtensions.switchToUI();
	return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new global::Vallavan.Prism.Closures.Container.BindSwitchThread(viewModel, fileName, switchThread));
}
}
[global::System.Serializable]
internal sealed class CollectStep3 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit,global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> 
{
public global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel;
public global::System.IO.FileInfo fileName;
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
internal CollectStep3(global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel, global::System.IO.FileInfo fileName) 
{
	this.viewModel = viewModel;
	this.fileName = fileName;
}
/// <summary>
/// This is the final collection. It runs after the thread switch and directly before the snapshot
/// is taken, so no sleep falls between the last collection and the measurement.
/// </summary>
public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
{
	global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> collect = global::Vallavan.Basis.GarbageCollection.collectUntilAsync(global::System.TimeSpan.FromSeconds(1d));
	return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new global::Vallavan.Prism.Closures.Container.BindCollect3(viewModel, fileName, collect));
}
}
[global::System.Serializable]
internal sealed class WriteSnapshotStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit,global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> 
{
public global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel;
public global::System.IO.FileInfo fileName;
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
internal WriteSnapshotStep(global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel, global::System.IO.FileInfo fileName) 
{
	this.viewModel = viewModel;
	this.fileName = fileName;
}
/// <summary>
/// The step reads UI state and view-model state to build the snapshot. It then binds the save so
/// that SaveSnapshotDone runs only after the write has completed.
/// </summary>
public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
{
	global::System.Collections.Generic.IEnumerable<global::System.Windows.Window> windows;
	global::System.Windows.WindowCollection windowCollection = global::System.Windows.Application.Current.Windows;
	// WindowCollection is a non-generic collection, so it is cast to a sequence of Window before
	// the titles are mapped.
	windows = global::Microsoft.FSharp.Collections.SeqModule.Cast<global::System.Windows.Window>(windowCollection);
	// SeqModule.Map is lazy, but CreateRange enumerates it at once. Every Title is therefore read
	// right here, on the current thread. If the array were built later, the titles would be read
	// later as well.
	global::System.Collections.Immutable.ImmutableArray<string> windowTitles = global::System.Collections.Immutable.ImmutableArray.CreateRange<string>(global::Microsoft.FSharp.Collections.SeqModule.Map<global::System.Windows.Window,string>(global::Vallavan.Prism.Closures.Container.WindowTitle.Instance, windows));
	// Only the count of open workspaces goes into the snapshot, taken at this moment after the
	// collections.
	int workspaceCount = viewModel.openWorkspaces.Count;
	global::Vallavan.Prism.ResourceMetrics.ResourceMetricsSnapshot snapshot = global::Vallavan.Prism.ResourceMetrics.createSnapshot(windowTitles, workspaceCount);
	// FullName passes the absolute path of the file the user chose. saveSnapshotAsync only builds
	// the computation here, and the file is written when BindSaveSnapshot binds it.
	global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> save = global::Vallavan.Prism.ResourceMetrics.saveSnapshotAsync(snapshot, fileName.FullName);
	return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new global::Vallavan.Prism.Closures.Container.BindSaveSnapshot(save));
}
}
[global::System.Serializable]
internal sealed class BindCollect3 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>,global::Microsoft.FSharp.Control.AsyncReturn> 
{
public global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel;
public global::System.IO.FileInfo fileName;
/// <summary>
/// The computation is bound once, when Invoke runs, and is hidden from the debugger view.
/// </summary>
[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
internal BindCollect3(global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel, global::System.IO.FileInfo fileName, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation) 
{
	this.viewModel = viewModel;
	this.fileName = fileName;
	this.computation = computation;
}
/// <summary>
/// Bind runs the final collection within the current activation context, then passes its unit
/// result to a new WriteSnapshotStep. An exception from the collection reaches the context's
/// exception continuation, so the write does not run.
/// </summary>
public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
{
	return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit,global::Microsoft.FSharp.Core.Unit>(ctxt, computation, new global::Vallavan.Prism.Closures.Container.WriteSnapshotStep(viewModel, fileName));
}
}
[global::System.Serializable]
internal sealed class BindSwitchThread : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>,global::Microsoft.FSharp.Control.AsyncReturn> 
{
public global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel;
public global::System.IO.FileInfo fileName;
[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
internal BindSwitchThread(global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel, global::System.IO.FileInfo fileName, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation) 
{
	this.viewModel = viewModel;
	this.fileName = fileName;
	this.computation = computation;
}
/// <summary>
/// The thread switch is run first. CollectStep3 is created afterwards, so the final collection and
/// everything after it continue wherever the switch leaves execution.
/// </summary>
public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
{
	return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit,global::Microsoft.FSharp.Core.Unit>(ctxt, computation, new global::Vallavan.Prism.Closures.Container.CollectStep3(viewModel, fileName));
}
}
[global::System.Serializable]
internal sealed class BindDelay3 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>,global::Microsoft.FSharp.Control.AsyncReturn> 
{
public global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel;
public global::System.IO.FileInfo fileName;
[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
internal BindDelay3(global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel, global::System.IO.FileInfo fileName, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation) 
{
	this.viewModel = viewModel;
	this.fileName = fileName;
	this.computation = computation;
}
/// <summary>
/// Once the third sleep finishes, the chain moves on to SwitchThreadStep.
/// </summary>
public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
{
	return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit,global::Microsoft.FSharp.Core.Unit>(ctxt, computation, new global::Vallavan.Prism.Closures.Container.SwitchThreadStep(viewModel, fileName));
}
}
[global::System.Serializable]
internal sealed class BindCollect2 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>,global::Microsoft.FSharp.Control.AsyncReturn> 
{
public global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel;
public global::System.IO.FileInfo fileName;
[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
internal BindCollect2(global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel, global::System.IO.FileInfo fileName, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation) 
{
	this.viewModel = viewModel;
	this.fileName = fileName;
	this.computation = computation;
}
/// <summary>
/// Once the second collection finishes, the chain moves on to the third sleep in DelayStep3.
/// </summary>
public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
{
	return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit,global::Microsoft.FSharp.Core.Unit>(ctxt, computation, new global::Vallavan.Prism.Closures.Container.DelayStep3(viewModel, fileName));
}
}
[global::System.Serializable]
internal sealed class BindDelay2 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>,global::Microsoft.FSharp.Control.AsyncReturn> 
{
public global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel;
public global::System.IO.FileInfo fileName;
[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
internal BindDelay2(global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel, global::System.IO.FileInfo fileName, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation) 
{
	this.viewModel = viewModel;
	this.fileName = fileName;
	this.computation = computation;
}
/// <summary>
/// Once the second sleep finishes, the chain moves on to CollectStep2.
/// </summary>
public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
{
	return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit,global::Microsoft.FSharp.Core.Unit>(ctxt, computation, new global::Vallavan.Prism.Closures.Container.CollectStep2(viewModel, fileName));
}
}
[global::System.Serializable]
internal sealed class BindCollect1 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>,global::Microsoft.FSharp.Control.AsyncReturn> 
{
public global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel;
public global::System.IO.FileInfo fileName;
[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
internal BindCollect1(global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel, global::System.IO.FileInfo fileName, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation) 
{
	this.viewModel = viewModel;
	this.fileName = fileName;
	this.computation = computation;
}
/// <summary>
/// Once the first collection finishes, the chain moves on to the second sleep in DelayStep2.
/// </summary>
public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
{
	return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit,global::Microsoft.FSharp.Core.Unit>(ctxt, computation, new global::Vallavan.Prism.Closures.Container.DelayStep2(viewModel, fileName));
}
}
[global::System.Serializable]
internal sealed class BindDelay1 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>,global::Microsoft.FSharp.Control.AsyncReturn> 
{
public global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel;
public global::System.IO.FileInfo fileName;
[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
internal BindDelay1(global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel, global::System.IO.FileInfo fileName, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation) 
{
	this.viewModel = viewModel;
	this.fileName = fileName;
	this.computation = computation;
}
/// <summary>
/// Once the first sleep finishes, the chain moves on to CollectStep1. This is the first Bind in the
/// sequence that starts in SaveSnapshotStart.
/// </summary>
public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
{
	return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit,global::Microsoft.FSharp.Core.Unit>(ctxt, computation, new global::Vallavan.Prism.Closures.Container.CollectStep1(viewModel, fileName));
}
}
[global::System.Serializable]
internal sealed class WindowTitle : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.Window,string> 
{
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
internal WindowTitle() 
{
}
/// <summary>
/// This function maps each window to its Title. It is applied lazily by SeqModule.Map, and the
/// titles are read when the array in WriteSnapshotStep is built.
/// </summary>
public override string Invoke(global::System.Windows.Window window)
{
	return window.Title;
}
/// <summary>
/// The mapper has no state, so one shared instance is reused for every snapshot.
/// </summary>
internal static readonly global::Vallavan.Prism.Closures.Container.WindowTitle Instance = new Container.WindowTitle();
}
[global::System.Serializable]
internal sealed class ReturnUnit : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>,global::Microsoft.FSharp.Control.AsyncReturn> 
{
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
internal ReturnUnit() 
{
}
public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
{
	// The F# unit value is represented as null at runtime. Passing null therefore completes the
	// activation successfully with unit.
	return global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>.Success(ctxt, null);
}
internal static readonly global::Vallavan.Prism.Closures.Container.ReturnUnit Instance = new Container.ReturnUnit();
}
[global::System.Serializable]
internal sealed class SaveSnapshotDone : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit,global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> 
{
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
internal SaveSnapshotDone() 
{
}
/// <summary>
/// This is the last continuation in the snapshot chain. It ignores the save's unit result and
/// returns an async that completes at once through ReturnUnit.
/// </summary>
public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
{
	return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(global::Vallavan.Prism.Closures.Container.ReturnUnit.Instance);
}
/// <summary>
/// SaveSnapshotDone has no fields, so one shared instance is reused as the final continuation for
/// every save.
/// </summary>
internal static readonly global::Vallavan.Prism.Closures.Container.SaveSnapshotDone Instance = new Container.SaveSnapshotDone();
}
[global::System.Serializable]
internal sealed class BindSaveSnapshot : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>,global::Microsoft.FSharp.Control.AsyncReturn> 
{
[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
internal BindSaveSnapshot(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation) 
{
	this.computation = computation;
}
/// <summary>
/// The snapshot save is run first. SaveSnapshotDone follows only if the save completes, and a
/// failed save is passed to the context's exception continuation instead.
/// </summary>
public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
{
	return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit,global::Microsoft.FSharp.Core.Unit>(ctxt, computation, global::Vallavan.Prism.Closures.Container.SaveSnapshotDone.Instance);
}
}
[global::System.Serializable]
internal sealed partial class ViewModelCommand : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Object,global::Microsoft.FSharp.Core.Unit> 
{
/// <summary>
/// The view model is stored on this command object so that it is available whenever the command is
/// invoked with its object parameter.
/// </summary>
public global::Vallavan.Prism.ViewModel.MainWindowViewModel viewModel;
}
}}
