/*
 * Lists the items the injected bundle service offers, lets the user tick them on and off, and asks
 * the service to build a zip from the ticked ones. OnInitialized adds each item's Id to the set,
 * so every item starts selected. CreateAsync filters the list by that set, so chosen items keep
 * their listed order.
 */
using Torvalio.GameUtils.Core;
using Torvalio.GameUtils.Services;
using Torvalio.GameUtils.UI.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Prism.UI;

namespace Torvalio.GameUtils.UI.Dialogs;

/// <summary>
/// Pick what goes in the support bundle, then make it. Everything is chosen by default (the summary
/// is always there).
/// </summary>
public sealed partial class SupportDialog : PanelComponent
{
    [Inject] private SupportBundle Bundle { get; set; } = default!;

    [Parameter] public EventCallback OnClose { get; set; }

    private IReadOnlyList<BundleItem> _items = Array.Empty<BundleItem>();
    /// <summary>
    /// Holds Ids rather than items, so ticking and lookup go by Id; two items sharing an Id would
    /// be ticked and unticked together.
    /// </summary>
    private readonly HashSet<string> _selected = new();
    private bool _creating;
    private string? _zip;
    private string? _error;

    protected override void OnInitialized()
    {
        _items = Bundle.Items();
        _selected.UnionWith(_items.Select(i => i.Id));
    }

    private void Toggle(string id)
    {
        // Remove returns false when the Id wasn't there, so this one call either unticks or ticks
        // it.
        if (!_selected.Remove(id))
        {
            _selected.Add(id);
        }
    }

    private async Task CreateAsync()
    {
        // Rendered before awaiting so the busy state shows while the bundle is built; on failure
        // _zip keeps any earlier result and _error gets the message.
        _creating = true;
        _error = null;
        StateHasChanged();

        try
        {
            var chosen = new List<BundleItem>();
            chosen.AddRange(_items.Where(i => _selected.Contains(i.Id)));
            _zip = await Bundle.CreateAsync(chosen);
        }
        catch (Exception e)
        {
            Log.Write($"Creating the support bundle failed: {e}");
            _error = e.Message;
        }

        _creating = false;
        StateHasChanged();
    }
}
