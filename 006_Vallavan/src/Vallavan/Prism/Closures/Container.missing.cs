namespace Vallavan.Prism.Closures{
internal static partial class Container{
internal sealed partial class ViewModelCommand
{
/// <summary>
/// The save-snapshot command's execute: starts the save sequence (dialog, collections, write) on
/// the calling thread and returns at its first wait.
/// </summary>
public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.Object parameter)
{
	global::Microsoft.FSharp.Control.FSharpAsync.StartImmediate(new global::Vallavan.Prism.Closures.Container.SaveSnapshotCommand(viewModel).Invoke(parameter), null);
	return null;
}
}
}}
