using System.Collections.Concurrent;
using CommunityToolkit.Mvvm.Messaging;
using Vallavan.Workspace;

namespace Vallavan.Prism.Mvvm.Messaging;

/// <summary>
/// Carries messages between view models: one messenger for the application and one for each open
/// workspace. A recipient is registered for every IRecipient&lt;T&gt; it implements and is held
/// weakly, so registering never keeps it alive.
/// </summary>
public sealed class PrismMessenger
{
    internal readonly IMessenger messenger = new WeakReferenceMessenger();

    internal PrismMessenger()
    {
    }

    public static PrismMessenger Application { get; } = new PrismMessenger();

    internal static readonly ConcurrentDictionary<WorkspaceId, PrismMessenger> workspaces = new ConcurrentDictionary<WorkspaceId, PrismMessenger>();

    /// <summary>The messenger of the workspace, made the first time it is asked for.</summary>
    public static PrismMessenger Workspace(WorkspaceId workspaceId) => workspaces.GetOrAdd(workspaceId, _ => new PrismMessenger());

    /// <summary>Registers the recipient for each message type it receives.</summary>
    public void Register(object recipient) => this.messenger.RegisterAll(recipient);

    /// <summary>Unregisters the recipient from every message type.</summary>
    public void Unregister(object recipient) => this.messenger.UnregisterAll(recipient);

    public void UnregisterAll(object recipient) => this.messenger.UnregisterAll(recipient);

    /// <summary>Delivers the message to every recipient registered for its type, and returns it.</summary>
    public TMessage Send<TMessage>(TMessage message) where TMessage : class => this.messenger.Send(message);
}
