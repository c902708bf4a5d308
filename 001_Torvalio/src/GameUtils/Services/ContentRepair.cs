using System.IO;
using System.Net.Http.Json;
using System.Text.Json;
using Torvalio.GameUtils.Core;
using Torvalio.GameUtils.Models;

namespace Torvalio.GameUtils.Services;

public sealed class ContentRepair(HttpClient http)
{
    private static readonly JsonSerializerOptions JsonOptions = new() { PropertyNameCaseInsensitive = true };

    /// <summary>
    /// The published addon list. TORVALIO_ADDONS_URL points the app at another one, such as the
    /// stand-in in stubs/UpdateServer.
    /// </summary>
    private static string AddonsUrl =>
        Environment.GetEnvironmentVariable("TORVALIO_ADDONS_URL") is { Length: > 0 } url
            ? url
            : "https://content.example/api/public/util/steam/workshop-addons";

    public async Task<IReadOnlyList<WorkshopAddon>> GetAddonsAsync(CancellationToken cancel = default)
    {
        // GetFromJsonAsync yields null when the body is a JSON null, and the ?? turns that into an
        // InvalidDataException. HTTP and parse failures surface as exceptions from the call
        // itself.
        ApiResponse? response = await http.GetFromJsonAsync<ApiResponse>(AddonsUrl, JsonOptions, cancel)
                                ?? throw new InvalidDataException("The addon list was empty.");

        // A response object can arrive without Data. In that case its Message, when present,
        // becomes the exception text.
        if (response.Data == null)
            throw new InvalidDataException(response.Message ?? "The addon list was empty.");

        // Keys with any non-digit character are dropped, so "12345" is kept and "12a" is not. Each
        // surviving key and its value become the two WorkshopAddon arguments, and the list is
        // sorted case-insensitively by name in the current culture.
        return
        [
            .. response.Data
                .Where(kv => kv.Key.All(char.IsAsciiDigit))
                .Select(kv => new WorkshopAddon(kv.Key, kv.Value))
                .OrderBy(a => a.Name, StringComparer.CurrentCultureIgnoreCase),
        ];
    }

    public async Task<int> DeleteAsync(
        string workshopPath,
        IReadOnlyList<WorkshopAddon> addons,
        IProgress<RepairProgress> progress)
    {
        // Counts failed deletions only. A folder that doesn't exist counts as a success, so a
        // return of 0 means nothing is left behind.
        int failed = 0;

        for (int i = 0; i < addons.Count; i++)
        {
            WorkshopAddon addon = addons[i];
            string folder = Path.Combine(workshopPath, addon.Id);

            // The recursive delete runs on the thread pool and catches its own exceptions, so one
            // failing addon is logged and the loop moves on to the next.
            bool ok = await Task.Run(() =>
            {
                try
                {
                    if (Directory.Exists(folder))
                        Directory.Delete(folder, recursive: true);
                    return true;
                }
                catch (Exception ex)
                {
                    Log.Write($"Couldn't delete {folder}: {ex.Message}");
                    return false;
                }
            });

            if (!ok)
                failed++;

            // The position is 1-based. For the third of ten addons this reports (3, 10, name,
            // failed).
            progress.Report(new RepairProgress(i + 1, addons.Count, addon.Name, !ok));

            // Pauses 60 ms after each addon, so 100 addons take at least 6 seconds on top of the
            // deletes.
            await Task.Delay(60);
        }

        Log.Write($"Removed {addons.Count - failed} of {addons.Count} addons");
        return failed;
    }

    /// <summary>
    /// Asks Steam to check Garry's Mod against its copy on the server, and repair what's
    /// broken.
    /// </summary>
    public static void ValidateGame()
    {
        Log.Write("Asking Steam to validate Garry's Mod");
        Shell.Open("steam://validate/4000");
    }

    /// <summary>
    /// Holds the shape of the JSON body. Property names match case-insensitively through
    /// JsonOptions.
    /// </summary>
    private sealed class ApiResponse
    {
        public int Code { get; set; }
        public string? Message { get; set; }
        public Dictionary<string, string>? Data { get; set; }
    }
}
