/*
 * Implements the troubleshooting actions of TroubleshootingViewModel: recording a chosen workspace
 * file or directory, replaying a chosen recording, shutting the application down, and starting or
 * stopping a JSONL trace session. Each command first asks the view model or its dialog service for
 * a path and does nothing if the user cancels. Otherwise it fills one of three async state
 * machines and starts it, either on the calling thread or on the thread pool. The trace commands
 * share the view model's traceSession field: null means no session is running. Starting a trace
 * sets that field. Stopping a trace writes a snapshot file under wrecDir, reveals that file, and
 * then clears the field.
 */
namespace Prism.Core
{

    static class Troubleshooting
    {
        /// <summary>
        /// The DebuggerBrowsable attribute hides this field from debugger variable windows. The
        /// type's static state is set up by the static constructor below.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static int initializationGuard;

        /// <summary>
        /// Runs once, before this type is first used, and wires tracing into the view model's
        /// static fields.
        /// </summary>
        static Troubleshooting()
        {
            // Creates the view model's static Trace, bound to the shared Prism activity source.
            // The assignment comes before the write below so that the trace object already exists
            // when the init value is published.
            global::Vallavan.Prism.ViewModel.TroubleshootingViewModel.trace = new global::Vallavan.Basis.Trace<global::Vallavan.Prism.ViewModel.TroubleshootingViewModel>(global::Vallavan.Basis.PrismActivitySources.activitySource);
            // Volatile.Write publishes the value 3 after the trace assignment, so a thread that
            // reads init with a volatile read and sees 3 also sees the trace object.
            global::System.Threading.Volatile.Write(ref global::Vallavan.Prism.ViewModel.TroubleshootingViewModel.init, 3);
        }

        /// <summary>
        /// Static callback that describes this process to OpenTelemetry through a ResourceBuilder.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal static class ConfigureResource
        {
            internal static void Invoke(global::OpenTelemetry.Resources.ResourceBuilder resourceBuilder)
            {
                global::OpenTelemetry.Resources.ResourceBuilder builder = global::OpenTelemetry.Resources.ResourceBuilderExtensions.AddService(resourceBuilder, "Prism for AL", null, typeof(global::Vallavan.Basis.PrismEnv).Assembly.GetName().Version.ToString(3), true, null);
            }
        }

        [global::System.Serializable]
        internal sealed partial class RecordWorkspaceFileCommand : global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// View model whose SelectWorkspaceFile dialog supplies the file to record and whose
            /// members the recording state machine uses.
            /// </summary>
            public global::Vallavan.Prism.ViewModel.TroubleshootingViewModel @this;

            /// <summary>
            /// Command body for recording a single workspace file. The command parameter is
            /// ignored. The method returns before the recording finishes, and the started task is
            /// not returned to the caller.
            /// </summary>
            public override global::Microsoft.FSharp.Core.Unit Invoke(object _arg1)
            {
                // SelectWorkspaceFile returns an F# option, and None arrives here as null.
                global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.FileSystem.FilePath> codeWorkspaceFilePath_opt
                    = this.@this.SelectWorkspaceFile();
                // If the user cancels the dialog, the method returns without starting any work.
                if (codeWorkspaceFilePath_opt is null)
                {
                    return null;
                }
                // Copies the view model and the chosen path into the struct. The state machine
                // then keeps them in its own fields across awaits.
                RecordWorkspaceFileStateMachine stateMachine = new RecordWorkspaceFileStateMachine
                {
                    @this = this.@this,
                    codeWorkspaceFilePath = codeWorkspaceFilePath_opt.Value,
                };
                // With no SynchronizationContext and the default TaskScheduler, the machine can
                // start right here. In that case its continuations do not marshal back to a UI
                // context.
                if (global::System.Threading.SynchronizationContext.Current is null
                    && object.ReferenceEquals(global::System.Threading.Tasks.TaskScheduler.Current, global::System.Threading.Tasks.TaskScheduler.Default))
                {
                    // Each machine needs its own builder before Start. Start runs the first
                    // synchronous part of the recording on the calling thread.
                    stateMachine.Data.MethodBuilder = global::System.Runtime.CompilerServices.AsyncTaskMethodBuilder<global::Microsoft.FSharp.Core.Unit>.Create();
                    stateMachine.Data.MethodBuilder.Start(ref stateMachine);
                }
                else
                {
                    // On a UI thread or a custom scheduler, the work moves to the thread pool, so
                    // the recording does not run on or resume to that context. The task that
                    // Task.Run returns is discarded.
                    global::System.Threading.Tasks.Task.Run(new global::System.Func<global::System.Threading.Tasks.Task<global::Microsoft.FSharp.Core.Unit>>(new Troubleshooting.RecordWorkspaceFileTaskStarter(stateMachine).Invoke));
                }
                // Returns F# unit, which is represented as null.
                return null;
            }
        }

        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal partial struct RecordWorkspaceFileStateMachine : global::System.Runtime.CompilerServices.IAsyncStateMachine, global::Microsoft.FSharp.Core.CompilerServices.IResumableStateMachine<global::Microsoft.FSharp.Control.TaskStateMachineData<global::Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// Holds the builder and result slot that TaskStateMachineData carries for an F# task
            /// of unit.
            /// </summary>
            public global::Microsoft.FSharp.Control.TaskStateMachineData<global::Microsoft.FSharp.Core.Unit> Data;
            /// <summary>
            /// Records where execution resumes after an await. It is exposed through the
            /// IResumableStateMachine interface below.
            /// </summary>
            public int ResumptionPoint;

            /// <summary>
            /// The remaining fields hold the inputs and the values that must survive across awaits,
            /// because a struct's locals are lost once it yields.
            /// </summary>
            public global::Vallavan.Prism.ViewModel.TroubleshootingViewModel @this;

            /// <summary>
            /// The workspace file that the user chose, copied in by RecordWorkspaceFileCommand
            /// before Start.
            /// </summary>
            public global::Vallavan.FileSystem.FilePath codeWorkspaceFilePath;
            public global::System.Diagnostics.Activity resource;
            public global::System.Diagnostics.Activity span;
            public global::Vallavan.FileSystem.FilePath wrecFilePath;
            public global::Vallavan.Workspace.Recorder.WorkspaceRecorder recorder;

            /// <summary>
            /// There are two awaiters because the machine suspends at two different task-of-unit
            /// awaits, and each keeps its own awaiter.
            /// </summary>
            public global::System.Runtime.CompilerServices.TaskAwaiter<global::Microsoft.FSharp.Core.Unit> awaiter;

            public global::System.Runtime.CompilerServices.TaskAwaiter<global::Microsoft.FSharp.Core.Unit> awaiter0;

            /// <summary>
            /// Forwards to the builder so that the boxed copy of this struct, made on the first
            /// suspension, is the one that gets resumed.
            /// </summary>
            public void SetStateMachine(global::System.Runtime.CompilerServices.IAsyncStateMachine state) { this.Data.MethodBuilder.SetStateMachine(state); }
            /// <summary>
            /// Explicit interface members expose the same ResumptionPoint and Data fields to the F#
            /// resumable-code runtime.
            /// </summary>
            int global::Microsoft.FSharp.Core.CompilerServices.IResumableStateMachine<global::Microsoft.FSharp.Control.TaskStateMachineData<global::Microsoft.FSharp.Core.Unit>>.ResumptionPoint => this.ResumptionPoint;
            global::Microsoft.FSharp.Control.TaskStateMachineData<global::Microsoft.FSharp.Core.Unit> global::Microsoft.FSharp.Core.CompilerServices.IResumableStateMachine<global::Microsoft.FSharp.Control.TaskStateMachineData<global::Microsoft.FSharp.Core.Unit>>.Data
            {
                get { return this.Data; }
                set { this.Data = value; }
            }
        }

        /// <summary>
        /// Wraps a filled state machine so that Task.Run can start it on a pool thread and receive
        /// its task.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class RecordWorkspaceFileTaskStarter
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Troubleshooting.RecordWorkspaceFileStateMachine sm;

            /// <summary>
            /// Stores a copy of the machine. Changes made to the caller's struct after this point
            /// do not reach the copy.
            /// </summary>
            public RecordWorkspaceFileTaskStarter(Troubleshooting.RecordWorkspaceFileStateMachine sm) { this.sm = sm; }

            internal global::System.Threading.Tasks.Task<global::Microsoft.FSharp.Core.Unit> Invoke()
            {
                // Copies the machine into a local again, so each Invoke starts from the stored
                // initial state with a fresh builder.
                Troubleshooting.RecordWorkspaceFileStateMachine stateMachine = this.sm;
                stateMachine.Data.MethodBuilder = global::System.Runtime.CompilerServices.AsyncTaskMethodBuilder<global::Microsoft.FSharp.Core.Unit>.Create();
                stateMachine.Data.MethodBuilder.Start(ref stateMachine);
                // Returning the builder's Task lets Task.Run unwrap it, so the Task.Run task
                // completes when the recording completes.
                return stateMachine.Data.MethodBuilder.Task;
            }
        }

        /// <summary>
        /// Predicate over WorkspaceRecorderFileKind that decides which kinds of file the
        /// file-recording path keeps.
        /// </summary>
        [global::System.Serializable]
        internal sealed class RecordedFileKindFilter : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Workspace.Recorder.WorkspaceRecorderFileKind, bool>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal RecordedFileKindFilter() { }

            public override bool Invoke(global::Vallavan.Workspace.Recorder.WorkspaceRecorderFileKind kind)
            {
                // Rejects the union case whose Tag is 4 and accepts every other case.
                if (kind.Tag == 4)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Shared instance, because the filter captures no state.
            /// </summary>
            internal static readonly Troubleshooting.RecordedFileKindFilter Instance
                = new Troubleshooting.RecordedFileKindFilter();
        }

        /// <summary>
        /// Stream factory, called with unit, that opens the output for a recording at a path fixed
        /// when the factory is built.
        /// </summary>
        [global::System.Serializable]
        internal sealed class OpenRecordingStream : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::System.IO.Stream>
        {
            public global::Vallavan.FileSystem.FilePath wrecFilePath;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal OpenRecordingStream(global::Vallavan.FileSystem.FilePath wrecFilePath) { this.wrecFilePath = wrecFilePath; }

            public override global::System.IO.Stream Invoke(global::Microsoft.FSharp.Core.Unit unitVar0)
            {
                // Passes the path's Name to createFileStream. Each call opens a new stream, and
                // the caller owns that stream.
                return global::Vallavan.Basis.IOExtensions.createFileStream(wrecFilePath.Name);
            }
        }

        /// <summary>
        /// Command body for recording a whole workspace directory. It mirrors
        /// RecordWorkspaceFileCommand but gets its input from a folder dialog.
        /// </summary>
        [global::System.Serializable]
        internal sealed class RecordWorkspaceDirectoryCommand : global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.Unit>
        {
            public global::Vallavan.Prism.ViewModel.TroubleshootingViewModel @_;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal RecordWorkspaceDirectoryCommand(global::Vallavan.Prism.ViewModel.TroubleshootingViewModel @_) { this.@_ = @_; }

            public override global::Microsoft.FSharp.Core.Unit Invoke(object _arg2)
            {
                // Asks the view model's dialog service for a folder, using the given title and no
                // initial folder or extra option. The result is a plain string path.
                string directoryFileName = this.@_.dialogService.OpenDirectoryDialog("Record workspace directory", null, null);
                // A null result means the dialog was cancelled, so nothing is started.
                if (directoryFileName is null)
                {
                    return null;
                }
                // Hands the view model and the chosen directory to the directory-recording
                // machine.
                RecordWorkspaceDirectoryStateMachine stateMachine = new RecordWorkspaceDirectoryStateMachine
                {
                    @_ = this.@_,
                    directoryFileName = directoryFileName,
                };
                // Uses the same start rule as the file command: run inline only when there is no
                // SynchronizationContext and the default TaskScheduler is current.
                if (global::System.Threading.SynchronizationContext.Current is null
                    && object.ReferenceEquals(global::System.Threading.Tasks.TaskScheduler.Current, global::System.Threading.Tasks.TaskScheduler.Default))
                {
                    stateMachine.Data.MethodBuilder = global::System.Runtime.CompilerServices.AsyncTaskMethodBuilder<global::Microsoft.FSharp.Core.Unit>.Create();
                    stateMachine.Data.MethodBuilder.Start(ref stateMachine);
                }
                else
                {
                    // Otherwise the work is offloaded through the directory task starter. The
                    // returned task is dropped.
                    global::System.Threading.Tasks.Task.Run(new global::System.Func<global::System.Threading.Tasks.Task<global::Microsoft.FSharp.Core.Unit>>(new Troubleshooting.RecordWorkspaceDirectoryTaskStarter(stateMachine).Invoke));
                }
                return null;
            }
        }

        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal partial struct RecordWorkspaceDirectoryStateMachine : global::System.Runtime.CompilerServices.IAsyncStateMachine, global::Microsoft.FSharp.Core.CompilerServices.IResumableStateMachine<global::Microsoft.FSharp.Control.TaskStateMachineData<global::Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// Builder and result slot for the directory recording's task of unit.
            /// </summary>
            public global::Microsoft.FSharp.Control.TaskStateMachineData<global::Microsoft.FSharp.Core.Unit> Data;
            public int ResumptionPoint;

            /// <summary>
            /// Captured view model and chosen directory, plus the values kept across awaits by the
            /// directory recording.
            /// </summary>
            public global::Vallavan.Prism.ViewModel.TroubleshootingViewModel @_;
            public string directoryFileName;
            public global::System.Diagnostics.Activity resource;
            public global::System.Diagnostics.Activity span;
            public global::Vallavan.FileSystem.FilePath wrecFilePath;
            public global::Vallavan.Workspace.Recorder.WorkspaceRecorder recorder;

            /// <summary>
            /// There are two task-of-unit awaiters, one for each suspension point of the directory
            /// recording.
            /// </summary>
            public global::System.Runtime.CompilerServices.TaskAwaiter<global::Microsoft.FSharp.Core.Unit> awaiter;

            public global::System.Runtime.CompilerServices.TaskAwaiter<global::Microsoft.FSharp.Core.Unit> awaiter0;

            /// <summary>
            /// Forwards to the builder so that the boxed copy of this struct is the one that gets
            /// resumed.
            /// </summary>
            public void SetStateMachine(global::System.Runtime.CompilerServices.IAsyncStateMachine state) { this.Data.MethodBuilder.SetStateMachine(state); }
            /// <summary>
            /// Explicit interface members give the F# resumable-code runtime access to
            /// ResumptionPoint and Data.
            /// </summary>
            int global::Microsoft.FSharp.Core.CompilerServices.IResumableStateMachine<global::Microsoft.FSharp.Control.TaskStateMachineData<global::Microsoft.FSharp.Core.Unit>>.ResumptionPoint => this.ResumptionPoint;
            global::Microsoft.FSharp.Control.TaskStateMachineData<global::Microsoft.FSharp.Core.Unit> global::Microsoft.FSharp.Core.CompilerServices.IResumableStateMachine<global::Microsoft.FSharp.Control.TaskStateMachineData<global::Microsoft.FSharp.Core.Unit>>.Data
            {
                get { return this.Data; }
                set { this.Data = value; }
            }
        }

        /// <summary>
        /// Starts a copy of a directory-recording machine with a new builder, for use from
        /// Task.Run.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class RecordWorkspaceDirectoryTaskStarter
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Troubleshooting.RecordWorkspaceDirectoryStateMachine sm;

            public RecordWorkspaceDirectoryTaskStarter(Troubleshooting.RecordWorkspaceDirectoryStateMachine sm) { this.sm = sm; }

            internal global::System.Threading.Tasks.Task<global::Microsoft.FSharp.Core.Unit> Invoke()
            {
                // Works on a local copy so that the stored machine keeps its initial state.
                Troubleshooting.RecordWorkspaceDirectoryStateMachine stateMachine = this.sm;
                stateMachine.Data.MethodBuilder = global::System.Runtime.CompilerServices.AsyncTaskMethodBuilder<global::Microsoft.FSharp.Core.Unit>.Create();
                stateMachine.Data.MethodBuilder.Start(ref stateMachine);
                // The returned task completes when the directory recording completes.
                return stateMachine.Data.MethodBuilder.Task;
            }
        }

        /// <summary>
        /// Same rule as RecordedFileKindFilter, kept as a separate instance for the directory path.
        /// It rejects the kind whose Tag is 4 and keeps the rest.
        /// </summary>
        [global::System.Serializable]
        internal sealed class DirectoryRecordedFileKindFilter : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Workspace.Recorder.WorkspaceRecorderFileKind, bool>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal DirectoryRecordedFileKindFilter() { }

            public override bool Invoke(global::Vallavan.Workspace.Recorder.WorkspaceRecorderFileKind kind)
            {
                if (kind.Tag == 4)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Shared, stateless instance.
            /// </summary>
            internal static readonly Troubleshooting.DirectoryRecordedFileKindFilter Instance
                = new Troubleshooting.DirectoryRecordedFileKindFilter();
        }

        /// <summary>
        /// Stream factory for the directory recording's output file. It behaves the same way as
        /// OpenRecordingStream.
        /// </summary>
        [global::System.Serializable]
        internal sealed class OpenDirectoryRecordingStream : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::System.IO.Stream>
        {
            public global::Vallavan.FileSystem.FilePath wrecFilePath;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal OpenDirectoryRecordingStream(global::Vallavan.FileSystem.FilePath wrecFilePath) { this.wrecFilePath = wrecFilePath; }

            public override global::System.IO.Stream Invoke(global::Microsoft.FSharp.Core.Unit unitVar0)
            {
                // Opens a new stream on each call, from the Name of the captured path.
                return global::Vallavan.Basis.IOExtensions.createFileStream(wrecFilePath.Name);
            }
        }

        [global::System.Serializable]
        internal sealed partial class ReplayWorkspaceRecordingCommand : global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.Unit>
        {
            public global::Vallavan.Prism.ViewModel.TroubleshootingViewModel @this;

            /// <summary>
            /// Command body for replaying a workspace recording that the user picks. The command
            /// parameter is ignored.
            /// </summary>
            public override global::Microsoft.FSharp.Core.Unit Invoke(object _arg3)
            {
                // SelectWorkspaceRecordingFile returns an F# option, and None arrives as null.
                global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.FileSystem.FilePath> codeWorkspaceRecordingFilePath_opt
                    = this.@this.SelectWorkspaceRecordingFile();
                // If the user cancels, nothing is replayed.
                if (codeWorkspaceRecordingFilePath_opt is null)
                {
                    return null;
                }
                // Seeds the replay machine with the view model and the chosen recording file.
                ReplayWorkspaceRecordingStateMachine stateMachine = new ReplayWorkspaceRecordingStateMachine
                {
                    @this = this.@this,
                    codeWorkspaceRecordingFilePath = codeWorkspaceRecordingFilePath_opt.Value,
                };
                // Same rule as the recording commands: start inline only outside any
                // SynchronizationContext and on the default TaskScheduler.
                if (global::System.Threading.SynchronizationContext.Current is null
                    && object.ReferenceEquals(global::System.Threading.Tasks.TaskScheduler.Current, global::System.Threading.Tasks.TaskScheduler.Default))
                {
                    stateMachine.Data.MethodBuilder = global::System.Runtime.CompilerServices.AsyncTaskMethodBuilder<global::Microsoft.FSharp.Core.Unit>.Create();
                    stateMachine.Data.MethodBuilder.Start(ref stateMachine);
                }
                else
                {
                    // Otherwise the replay runs on the thread pool through its task starter, and
                    // the task is not kept.
                    global::System.Threading.Tasks.Task.Run(new global::System.Func<global::System.Threading.Tasks.Task<global::Microsoft.FSharp.Core.Unit>>(new Troubleshooting.ReplayWorkspaceRecordingTaskStarter(stateMachine).Invoke));
                }
                return null;
            }
        }

        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal partial struct ReplayWorkspaceRecordingStateMachine : global::System.Runtime.CompilerServices.IAsyncStateMachine, global::Microsoft.FSharp.Core.CompilerServices.IResumableStateMachine<global::Microsoft.FSharp.Control.TaskStateMachineData<global::Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// Builder and result slot for the replay's task of unit.
            /// </summary>
            public global::Microsoft.FSharp.Control.TaskStateMachineData<global::Microsoft.FSharp.Core.Unit> Data;
            public int ResumptionPoint;

            public global::Vallavan.Prism.ViewModel.TroubleshootingViewModel @this;

            /// <summary>
            /// The recording file chosen in ReplayWorkspaceRecordingCommand.
            /// </summary>
            public global::Vallavan.FileSystem.FilePath codeWorkspaceRecordingFilePath;
            public global::System.Diagnostics.Activity resource;
            public global::System.Diagnostics.Activity span;
            /// <summary>
            /// String fields that carry directory and file paths across the replay's awaits.
            /// </summary>
            public string outputDirectory;
            public string unpackedSettings;
            public string unpackedPackageCache;
            public string wsFile;
            public string prismExePath;
            public string launcherPath;

            /// <summary>
            /// A non-generic TaskAwaiter for one await on a plain Task.
            /// </summary>
            public global::System.Runtime.CompilerServices.TaskAwaiter awaiter;

            /// <summary>
            /// A typed awaiter for the await whose result is a WorkspacePlayer.PlaybackResult.
            /// </summary>
            public global::System.Runtime.CompilerServices.TaskAwaiter<global::Vallavan.Workspace.Recorder.WorkspacePlayer.PlaybackResult> awaiter0;

            /// <summary>
            /// Forwards to the builder so that the boxed copy of this struct is the one that gets
            /// resumed.
            /// </summary>
            public void SetStateMachine(global::System.Runtime.CompilerServices.IAsyncStateMachine state) { this.Data.MethodBuilder.SetStateMachine(state); }
            int global::Microsoft.FSharp.Core.CompilerServices.IResumableStateMachine<global::Microsoft.FSharp.Control.TaskStateMachineData<global::Microsoft.FSharp.Core.Unit>>.ResumptionPoint => this.ResumptionPoint;
            global::Microsoft.FSharp.Control.TaskStateMachineData<global::Microsoft.FSharp.Core.Unit> global::Microsoft.FSharp.Core.CompilerServices.IResumableStateMachine<global::Microsoft.FSharp.Control.TaskStateMachineData<global::Microsoft.FSharp.Core.Unit>>.Data
            {
                get { return this.Data; }
                set { this.Data = value; }
            }
        }

        /// <summary>
        /// Starts a fresh copy of a replay machine from Task.Run and returns its task.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class ReplayWorkspaceRecordingTaskStarter
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Troubleshooting.ReplayWorkspaceRecordingStateMachine sm;

            public ReplayWorkspaceRecordingTaskStarter(Troubleshooting.ReplayWorkspaceRecordingStateMachine sm) { this.sm = sm; }

            internal global::System.Threading.Tasks.Task<global::Microsoft.FSharp.Core.Unit> Invoke()
            {
                // Copies the stored machine and gives the copy a new builder before starting it.
                Troubleshooting.ReplayWorkspaceRecordingStateMachine stateMachine = this.sm;
                stateMachine.Data.MethodBuilder = global::System.Runtime.CompilerServices.AsyncTaskMethodBuilder<global::Microsoft.FSharp.Core.Unit>.Create();
                stateMachine.Data.MethodBuilder.Start(ref stateMachine);
                // Task.Run unwraps this task, so its own task ends when the replay ends.
                return stateMachine.Data.MethodBuilder.Task;
            }
        }

        /// <summary>
        /// Unit-to-unit function that ends the WPF application.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ShutdownApplication : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ShutdownApplication() { }

            public override global::Microsoft.FSharp.Core.Unit Invoke(global::Microsoft.FSharp.Core.Unit unitVar0)
            {
                // Application.Current.Shutdown starts WPF shutdown for the current application. It
                // must be called from the application's dispatcher thread.
                global::System.Windows.Application.Current.Shutdown();
                return null;
            }

            /// <summary>
            /// Shared, stateless instance.
            /// </summary>
            internal static readonly Troubleshooting.ShutdownApplication Instance
                = new Troubleshooting.ShutdownApplication();
        }

        [global::System.Serializable]
        internal sealed partial class CanStartTrace<a> : global::Microsoft.FSharp.Core.FSharpFunc<a, bool>
        {
            public global::Vallavan.Prism.ViewModel.TroubleshootingViewModel @this;

            /// <summary>
            /// The start command is enabled only when no trace session exists. This is the exact
            /// opposite of CanStopTrace, so only one of the two commands is enabled at a time.
            /// </summary>
            public override bool Invoke(a _arg17) { return this.@this.traceSession is null; }
        }

        [global::System.Serializable]
        internal sealed partial class StartTrace<a> : global::Microsoft.FSharp.Core.FSharpFunc<a, global::Microsoft.FSharp.Core.Unit>
        {
            public global::Vallavan.Prism.ViewModel.TroubleshootingViewModel @this;

            /// <summary>
            /// Starts a trace and stores it in the view model. The command argument is ignored.
            /// </summary>
            public override global::Microsoft.FSharp.Core.Unit Invoke(a _arg18)
            {
                // JsonlTraceSession.StartNew creates the session that SaveTraceSnapshot later
                // reads with Snapshot.
                global::Vallavan.Prism.ViewModel.JsonlTraceSession session = global::Vallavan.Prism.ViewModel.JsonlTraceSession.StartNew();
                // Wraps the session in Some. From this point CanStartTrace returns false and
                // CanStopTrace returns true.
                this.@this.traceSession = global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Prism.ViewModel.JsonlTraceSession>.Some(session);
                // Raises PropertyChanged for both command names so that bindings to both commands
                // refresh after the session changes.
                this.@this.OnPropertyChanged("StartTraceCommand");
                this.@this.OnPropertyChanged("StopTraceCommand");
                return null;
            }
        }

        [global::System.Serializable]
        internal sealed partial class CanStopTrace<a> : global::Microsoft.FSharp.Core.FSharpFunc<a, bool>
        {
            public global::Vallavan.Prism.ViewModel.TroubleshootingViewModel @this;

            /// <summary>
            /// The stop command is enabled only while a session is stored. SaveTraceSnapshot
            /// depends on this, because it reads .Value without a check.
            /// </summary>
            public override bool Invoke(a _arg19) { return this.@this.traceSession is not null; }
        }

        [global::System.Serializable]
        internal sealed partial class StopTrace<a> : global::Microsoft.FSharp.Core.FSharpFunc<a, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            public global::Vallavan.Prism.ViewModel.TroubleshootingViewModel @this;

            /// <summary>
            /// Returns a cold async. Nothing is snapshotted until the caller starts the returned
            /// computation.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(a _arg20)
            {
                // Delay puts all of SaveTraceSnapshot's work off until the async runs.
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Microsoft.FSharp.Core.Unit>(new Troubleshooting.SaveTraceSnapshot(this.@this));
            }
        }

        [global::System.Serializable]
        internal sealed partial class SaveTraceSnapshot : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            public global::Vallavan.Prism.ViewModel.TroubleshootingViewModel @this;

            /// <summary>
            /// Builds the async that saves the current trace, then hands control to
            /// AwaitTraceSnapshotWrite.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                // Reads the stored session. If traceSession were None here, reading .Value would
                // throw.
                global::Vallavan.Prism.ViewModel.JsonlTraceSession session = this.@this.traceSession.Value;
                // Takes a snapshot of the session as bytes, passing null for Snapshot's only
                // argument.
                global::System.ReadOnlyMemory<byte> snapshot_bytes = session.Snapshot(null);
                // A ULID sorts by creation time, so snapshot file names list in the order the
                // snapshots were taken.
                global::System.Ulid snapshotId = global::System.Ulid.NewUlid();
                // Formats the ULID with the invariant culture when it implements IFormattable, and
                // uses ToString otherwise. A null result becomes an empty string, so Concat always
                // receives a string.
                string snapshotName = (snapshotId is global::System.IFormattable formattable
                    ? formattable.ToString(null, global::System.Globalization.CultureInfo.InvariantCulture)
                    : snapshotId.ToString()) ?? "";
                // The file goes into the view model's wrecDir as "<ulid>.pray". Path.Join adds a
                // separator between the two parts when needed.
                string path = global::System.IO.Path.Join(this.@this.wrecDir, string.Concat(snapshotName, ".pray"));
                // ToArray copies the bytes into an array for WriteAllBytesAsync. The default token
                // means the write cannot be cancelled. Wrapping the Task in AwaitTask defers the
                // wait to the async, but the write itself has already started here.
                global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation
                    = global::Microsoft.FSharp.Control.FSharpAsync.AwaitTask(global::System.IO.File.WriteAllBytesAsync(path, snapshot_bytes.ToArray(), default(global::System.Threading.CancellationToken)));
                // Continues with AwaitTraceSnapshotWrite, which waits for the write and then
                // reveals the file.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new Troubleshooting.AwaitTraceSnapshotWrite(this.@this, path, computation));
            }
        }

        [global::System.Serializable]
        internal sealed partial class RevealTraceSnapshot : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            public global::Vallavan.Prism.ViewModel.TroubleshootingViewModel @this;

            public string path;

            /// <summary>
            /// Runs only after the snapshot write has finished. It reveals the file and then ends
            /// the session.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit _arg21)
            {
                // Shows the saved snapshot file in the system file explorer.
                global::Vallavan.Basis.Shell.revealInFileExplorer(path);
                // Clears the session (null is None), so CanStartTrace becomes true again and
                // CanStopTrace becomes false.
                this.@this.traceSession = null;
                // Raises PropertyChanged for both command names again so that their enabled states
                // refresh.
                this.@this.OnPropertyChanged("StartTraceCommand");
                this.@this.OnPropertyChanged("StopTraceCommand");
                // Ends with a completed unit async.
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        [global::System.Serializable]
        internal sealed partial class AwaitTraceSnapshotWrite : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            /// <summary>
            /// Async step that carries the view model, the snapshot path and the pending write
            /// between the save and reveal stages.
            /// </summary>
            public global::Vallavan.Prism.ViewModel.TroubleshootingViewModel @this;

            public string path;

            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;

            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(
                global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
            {
                // Binds the write to RevealTraceSnapshot, so the reveal and the session clear
                // happen only after the write completes. If the write fails, the exception goes to
                // the caller's error path instead, and traceSession stays set.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>(ctxt, this.computation, new Troubleshooting.RevealTraceSnapshot(this.@this, this.path));
            }
        }
    }
}
