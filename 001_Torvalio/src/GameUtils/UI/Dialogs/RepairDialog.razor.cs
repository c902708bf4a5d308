/*
 * Lets the user choose Workshop addons and game cache folders to delete, then deletes them and
 * reports progress. On start, two tasks run without being awaited: one fetches the addon list and
 * selects every addon, and the other measures each cache in turn off the UI thread. RepairAsync
 * moves the stage from Select to Running to Done. It deletes the addons first, then clears each
 * chosen cache, and asks Steam to validate the game only if addons were deleted. The _done, _total
 * and _failed counters drive the percentage and the final status text.
 */
using Torvalio.GameUtils.Core;
using Torvalio.GameUtils.Models;
using Torvalio.GameUtils.Services;
using Torvalio.GameUtils.Steam;
using Microsoft.AspNetCore.Components;
using Prism.UI;

namespace Torvalio.GameUtils.UI.Dialogs {

    /// <summary>Find and delete corrupt or outdated downloaded content.</summary>
    public partial class RepairDialog : PanelComponent {
        private enum Stage { Select, Running, Done }

        [Inject] private ContentRepair Repair { get; set; } = null!;
        [Inject] private SteamLocator Steam { get; set; } = null!;
        /// <summary>Closes the dialog.</summary>
        [Parameter] public EventCallback OnClose { get; set; }

        private Stage _stage;
        private IReadOnlyList<WorkshopAddon>? _addons;
        private string? _addonsError;
        /// <summary>
        /// Both selections hold ids; the cache set starts with every CacheFolder marked
        /// ClearByDefault.
        /// </summary>
        private readonly HashSet<string> _selectedAddons;
        private readonly HashSet<string> _selectedCaches;

        /// <summary>How much each cache takes up, once measured.</summary>
        private readonly Dictionary<string, long> _cacheSizes;

        private string _status;
        /// <summary>
        /// _failed adds up failed addons plus the entries each cache left behind, so it can exceed
        /// _total.
        /// </summary>
        private int _done, _total, _failed;
        private bool _validated;

        private string Heading => _stage switch {
            Stage.Running => "Repairing content",
            Stage.Done    => "Content repaired",
            _             => "Content Repair Tool"
        };

        /// <summary>
        /// The zero check avoids dividing by zero before a run; for example, 3 of 8 gives 37.5,
        /// which Math.Round's default half-to-even rounding turns into 38.
        /// </summary>
        private int Percent => _total == 0 ? 0 : (int)Math.Round(100.0 * _done / _total);
        private int StepCount => _selectedAddons.Count + _selectedCaches.Count;

        public RepairDialog() {
            _selectedAddons = new();
            _selectedCaches = new(CacheFolder.All.Where(c => c.ClearByDefault).Select(c => c.Id));
            _cacheSizes     = new();
            _status         = "";
        }

        protected override void OnInitialized() {
            // Each task calls StateHasChanged itself as its results arrive, so the dialog renders
            // before either finishes.
            _ = LoadAddonsAsync();
            _ = MeasureCachesAsync();
        }

        /// <summary>Lists the Workshop addons and selects all of them.</summary>
        private async Task LoadAddonsAsync() {
            _addons      = null;
            _addonsError = null;
            StateHasChanged();

            try {
                _addons = await Repair.GetAddonsAsync();
                _selectedAddons.UnionWith(_addons.Select(a => a.Id));
            } catch (Exception ex) {
                Log.Write($"Fetching the Workshop addons failed: {ex}");
                _addonsError = ex.Message;
            }

            StateHasChanged();
        }

        /// <summary>Works out how much each cache takes up, for each row's badge.</summary>
        private async Task MeasureCachesAsync() {
            foreach (var cache in CacheFolder.All) {
                // Caches are measured one after another, so the size badges fill in row by row.
                _cacheSizes[cache.Id] = await Task.Run(() => GameCache.Measure(cache.Path(Steam.GamePath)));
                StateHasChanged();
            }
        }

        private static void Toggle(HashSet<string> set, string id) {
            // Remove returns false when the id was absent, so a single call decides whether to add
            // or remove it.
            if (!set.Remove(id)) set.Add(id);
        }

        /// <summary>Names the selection for the Repair button, e.g. "3 addons + 2 caches".</summary>
        private string Describe() {
            var parts = new List<string>();
            if (_selectedAddons.Count > 0)
                parts.Add(_selectedAddons.Count == 1 ? "1 addon" : $"{_selectedAddons.Count} addons");
            if (_selectedCaches.Count > 0)
                parts.Add(_selectedCaches.Count == 1 ? "1 cache" : $"{_selectedCaches.Count} caches");
            // Gives an empty string when nothing is selected.
            return string.Join(" + ", parts);
        }

        private async Task RepairAsync() {
            // _addons is null while loading or after a failed fetch; in that case only caches are
            // processed, and selected ids with no matching addon are dropped.
            var addons = (_addons ?? Array.Empty<WorkshopAddon>()).Where(a => _selectedAddons.Contains(a.Id)).ToArray();
            var caches = CacheFolder.All.Where(c => _selectedCaches.Contains(c.Id)).ToArray();
            // With nothing to do, the dialog stays on the Select stage.
            if (addons.Length + caches.Length == 0) return;

            _stage  = Stage.Running;
            _done   = _failed = 0;
            _total  = addons.Length + caches.Length;
            _status = "Starting…";
            StateHasChanged();

            try {
                if (addons.Length > 0) {
                    // Progress<T> runs this callback on the context captured when it was created,
                    // so the fields and StateHasChanged are updated from the UI side.
                    var progress = new Progress<RepairProgress>(p => {
                        // The reported number replaces _done rather than adding to it.
                        _done = p.Number;
                        if (p.Failed) _failed++;
                        _status = p.Failed ? $"Couldn't delete {p.Name}" : $"Deleted {p.Name}";
                        StateHasChanged();
                    });

                    await Repair.DeleteAsync(Steam.WorkshopPath, addons, progress);
                    // After the await, the count is set to the full addon total so that the cache
                    // steps count on from there.
                    _done = addons.Length;
                }

                foreach (var cache in caches) {
                    _status = "Clearing " + cache.Name.ToLowerInvariant() + "…";
                    StateHasChanged();

                    // Clear returns how many entries it could not remove, and each one adds to
                    // _failed.
                    var notRemoved = await Task.Run(() => GameCache.Clear(cache.Path(Steam.GamePath)));
                    _failed += notRemoved;
                    _done++;

                    _status = notRemoved == 0
                        ? "Cleared " + cache.Name.ToLowerInvariant()
                        : $"Cleared {cache.Name.ToLowerInvariant()}, apart from {notRemoved} in use";
                    StateHasChanged();
                }

                // Steam only notices a deleted addon when it validates Garry's
                // Mod, which redownloads every subscribed addon from the
                // server, not just the ones removed here.
                if (addons.Length > 0) {
                    // Runs only after every deletion, so validation sees the final state of the
                    // folders.
                    ContentRepair.ValidateGame();
                    _validated = true;
                }

                _status = _failed == 0
                    ? "Everything selected was deleted."
                    : $"Finished; {_failed} couldn't be deleted.";
            } catch (Exception ex) {
                Log.Write($"Content repair failed: {ex}");
                _status = "Stopped: " + ex.Message;
            }

            // Reached both on success and after a caught exception, so the Done view always shows
            // the last status.
            _stage = Stage.Done;
            StateHasChanged();
        }
    }
}
