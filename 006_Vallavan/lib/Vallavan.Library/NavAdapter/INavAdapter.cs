namespace Vallavan.NavAdapter;

/// <summary>
/// The adapter that reads a mirror's NAV database for the NAV version it is made for (chosen by
/// the mirror's NavAdapter name, see Vallavan.Workspace.NavAdapterFactory). The mirror manager
/// makes one per mirror for the synchronizer; the adapters and the synchronizer that calls them
/// are not in the tree yet, so no member is known.
/// </summary>
public interface INavAdapter
{
}
