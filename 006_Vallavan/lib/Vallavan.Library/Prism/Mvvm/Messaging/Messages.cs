namespace Vallavan.Prism.Mvvm.Messaging.Messages;

/// <summary>The licence status has changed: whatever shows it or depends on it reads it again.</summary>
public sealed class LicenseChangedMessage
{
}

/// <summary>The code font setting has changed.</summary>
public sealed class CodeFontSettingChangedMessage
{
}

/// <summary>The site environment setting has changed.</summary>
public sealed class SiteEnvironmentSettingChangedMessage
{
}

/// <summary>The workspace is closing; its view models let go of what they hold.</summary>
public sealed class WorkspaceClosingMessage
{
}

/// <summary>Every recent item is to be removed.</summary>
public sealed class RemoveAllRecentItemsMessage
{
}

/// <summary>The workspace's code graph service has changed.</summary>
public sealed class GraphServiceChangedMessage
{
}

/// <summary>The current object is about to change.</summary>
public sealed class ObjectChangingMessage
{
}

/// <summary>The object projection setting has changed.</summary>
public sealed class ObjectProjectionSettingChangedMessage
{
}

/// <summary>The object index is to reveal its selected node.</summary>
public sealed class RevealSelectedObjectIndexNodeMessage
{
}

/// <summary>The setting that shows the global variables a procedure uses has changed.</summary>
public sealed class ShowUsedGlobalVariablesChangedMessage
{
}

/// <summary>The setting that shows the procedures an object inherits from its interfaces has changed.</summary>
public sealed class ShowInheritedInterfaceProceduresChangedMessage
{
}

/// <summary>The default translation language has changed.</summary>
public sealed class DefaultTranslationLanguageChangedMessage
{
}

/// <summary>One workspace is to be taken off the recent items.</summary>
public sealed class RemoveRecentItemMessage
{
    public RemoveRecentItemMessage(Vallavan.Workspace.WorkspaceSourceRef sourceRef) => this.SourceRef = sourceRef;

    public Vallavan.Workspace.WorkspaceSourceRef SourceRef { get; }
}
