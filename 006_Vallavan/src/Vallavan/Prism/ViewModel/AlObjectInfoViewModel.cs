/*
 * Presents one AlObjectInfo entry as a leaf of the file tree. Label, Name and HasId are looked up
 * through context.Symbols on every read, using the symbol taken at construction, while the
 * positions are passed straight through from info.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

[Serializable]
public sealed partial class AlObjectInfoViewModel
(Vallavan.Workspace.AlObjectInfo info
,Vallavan.Prism.IMemorySafeWorkspaceService context) : FileTreeNodeViewModel
{
	internal Vallavan.Workspace.AlObjectInfo info = info;

	internal Vallavan.Prism.IMemorySafeWorkspaceService context = context;

	/// <summary>
	/// Copied once from info when the node is built; Label, HasId and Name all look up this value.
	/// </summary>
	internal int objectSymbol = info.ObjectSymbol;

	public override IEnumerable<FileTreeNodeViewModel> GenerateChildren()
	{
		return Enumerable.Empty<FileTreeNodeViewModel>();
	}

	public string Label
	{
		get
		{
			return context.Symbols.Format(objectSymbol, Vallavan.Syntax.ObjectReferenceFormat.Short);
		}
	}

	public bool HasId
	{
		get
		{
			return context.Symbols.Id(objectSymbol).IsSome;
		}
	}

	public string Name
	{
		get
		{
			return context.Symbols.UnqualifiedNameString(objectSymbol);
		}
	}

	public Vallavan.Syntax.Position StartPosition
	{
		get
		{
			return info.StartPosition;
		}
	}

	public Vallavan.Syntax.Position StopPosition
	{
		get
		{
			return info.StopPosition;
		}
	}

	public IAsyncRelayCommand<object> GoToObjectCommand
	{
		get
		{
			// Each read of the property builds a new command; the null second argument is the F#
			// None, in the slot where StartTraceCommand passes its enable condition.
			return Command.Async<object>(FuncConvert.FromFunc<object, Task>(GoToObjectAsync), null);
		}
	}

	public IAsyncRelayCommand<object> CopyToClipboardCommand
	{
		get
		{
			return Command.Async<object>(FuncConvert.FromFunc<object, Task>(CopyToClipboardAsync), null);
		}
	}
}
