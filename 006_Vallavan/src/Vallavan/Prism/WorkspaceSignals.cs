using System;
using System.Linq;
using System.Text;
using Microsoft.FSharp.Core;
using Vallavan.Index;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism;

/// <summary>
/// What a signal asks of the workspace's host: FOCUS brings the workspace forward on the named
/// object, RESOLVE navigates to the object its name means, PROMPT_NAVIGATE asks the user where to
/// go. Names travel as UTF-16 bytes (Encoding.Unicode), as the senders encode them.
/// </summary>
[Serializable]
public abstract class SignalKind
{
	public sealed class Focus(byte[] payload) : SignalKind { public byte[] Payload { get; } = payload; }
	public sealed class Resolve(byte[] payload) : SignalKind { public byte[] Payload { get; } = payload; }
	public sealed class PromptNavigate(PromptExpressionKind prompt) : SignalKind { public PromptExpressionKind Prompt { get; } = prompt; }

	public static SignalKind FOCUS(byte[] payload) => new Focus(payload);
	public static SignalKind RESOLVE(byte[] payload) => new Resolve(payload);
	public static SignalKind PROMPT_NAVIGATE(PromptExpressionKind prompt) => new PromptNavigate(prompt);
}

/// <summary>The search a navigation prompt opens with; null for an empty search.</summary>
[Serializable]
public sealed class PromptExpressionKind(string searchExpression)
{
	public string SearchExpression { get; } = searchExpression;
}

/// <summary>A request to the workspace's host; Taken tells whether the host acted on it.</summary>
[Serializable]
public struct Signal(SignalKind kind)
{
	public SignalKind Kind { get; } = kind;
	public bool Taken { get; set; }
}

/// <summary>
/// The host side of a workspace's signals: it acts on them through the workspace's window, symbol
/// index, dialogs and navigation.
/// </summary>
public sealed class WorkspaceSignalHost(IAppWorkspace workspace)
{
	/// <summary>Acts on the signal; the caller does not wait for an answer.</summary>
	public void TransferAsyncSignal(Signal signal) => TransferAsyncSignal(ref signal);

	/// <summary>Acts on the signal and marks it taken when the host could act on it.</summary>
	public bool TransferAsyncSignal(ref Signal signal)
	{
		bool taken = signal.Kind switch
		{
			SignalKind.Focus f => focus(Encoding.Unicode.GetString(f.Payload)),
			SignalKind.Resolve r => resolve(Encoding.Unicode.GetString(r.Payload)),
			SignalKind.PromptNavigate p => prompt(p.Prompt?.SearchExpression),
			_ => false,
		};
		signal.Taken = taken;
		return taken;
	}

	bool focus(string name)
	{
		if (string.IsNullOrEmpty(name)) return false;
		workspace.Activate();
		return true;
	}

	/// <summary>Navigates to the one object with this name; a name no object or several objects
	/// have is not taken.</summary>
	bool resolve(string name)
	{
		if (string.IsNullOrEmpty(name)) return false;
		var symbols = Enum.GetValues<ObjectType>().SelectMany(t => workspace.SymbolIndex.Lookup(t, name)).Distinct().Take(2).ToList();
		if (symbols.Count != 1) return false;
		navigate(symbols[0]);
		return true;
	}

	bool prompt(string searchExpression)
	{
		FSharpValueOption<int> picked = workspace.WorkspaceDialogService.OpenObjectPicker(
			"Navigate to", null, searchExpression == null ? null : FSharpOption<string>.Some(searchExpression));
		if (picked.IsNone) return false;
		navigate(picked.Item);
		return true;
	}

	void navigate(int objectSymbol) =>
		workspace.Dereference(Link.NewExternalObjectLink(workspace.SymbolIndex.Object(objectSymbol).QualifiedNameReference, FSharpValueOption<ObjectUsageMetadata>.ValueNone));
}

public static class WorkspaceSignalHostExtensions
{
	extension(IAppWorkspace workspace)
	{
		/// <summary>The host the workspace's signals go to.</summary>
		public WorkspaceSignalHost Host => new(workspace);
	}
}
