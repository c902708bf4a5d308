using System.Threading.Tasks;
using Microsoft.FSharp.Control;

namespace Vallavan.Prism.ViewModel;

public sealed partial class AlObjectInfoViewModel
{
	/// <summary>Goes to the object's declaration (ExploreFileProvider.OpenObject), started on the calling (UI) thread.</summary>
	internal Task GoToObjectAsync(object _) => FSharpAsync.StartImmediateAsTask(ExploreFileProvider.OpenObject(this), null);

	/// <summary>Copies the object's source file text to the clipboard (ExploreFileProvider.CopyObjectSource).</summary>
	internal Task CopyToClipboardAsync(object _) => FSharpAsync.StartImmediateAsTask(ExploreFileProvider.CopyObjectSource(this), null);
}
