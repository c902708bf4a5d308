/*
 * Keeps a one-shot record of an update attempt so the next run can tell whether it worked.
 * RecordStarted serialises the running and target versions to a JSON file before the update is
 * applied. TakeOutcome, called on a later start, reads that file and counts the attempt as
 * succeeded when the now-running version equals the target. It then deletes the file.
 */
namespace Torvalio.SoftwareUpdates;

public sealed record UpdateOutcome(
    string From,
    string To,
    long VersionSort,
    DateTimeOffset StartedAt,
    bool Succeeded);

/// <summary>A small file, written just before an update is applied, that the next run reads once.</summary>
public sealed class UpdateJournal(string path)
{
    public void RecordStarted(string currentVersion, Release release)
    {
        // GetFullPath gives a bare file name a directory, so the parent folder can be created
        // before writing.
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path))!);

        var entry = new Entry(
            From: currentVersion,
            To: release.Version,
            VersionSort: release.VersionSort,
            StartedAt: DateTimeOffset.UtcNow);

        File.WriteAllText(path, System.Text.Json.JsonSerializer.Serialize(entry, SoftwareUpdateClient.Json));
    }

    /// <summary>Takes the outcome of the previous run's attempt, if one was recorded; otherwise <see langword="null"/>.</summary>
    public UpdateOutcome? TakeOutcome(string currentVersion)
    {
        if (!File.Exists(path))
        {
            return null;
        }

        try
        {
            var entry = System.Text.Json.JsonSerializer.Deserialize<Entry>(File.ReadAllText(path), SoftwareUpdateClient.Json);

            if (entry is null)
            {
                return null;
            }

            // Build metadata after '+' is ignored, so "1.4.0+abc" running against target "1.4.0"
            // counts as succeeded.
            var succeeded = string.Equals(Normalise(currentVersion), Normalise(entry.To), StringComparison.OrdinalIgnoreCase);

            return new UpdateOutcome(entry.From, entry.To, entry.VersionSort, entry.StartedAt, succeeded);
        }
        catch (System.Text.Json.JsonException)
        {
            return null;
        }
        finally
        {
            // The file is removed even when its JSON is bad or null, so each recorded attempt is
            // reported at most once.
            File.Delete(path);
        }
    }

    private static string Normalise(string version) =>
        version.Split('+')[0].Trim();

    private sealed record Entry(string From, string To, long VersionSort, DateTimeOffset StartedAt);
}
