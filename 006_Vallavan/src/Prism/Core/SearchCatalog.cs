/*
 * Keeps a SQLite table of local files and archive entries, with a trigram FTS5 index over the
 * upper-cased name that triggers keep in step with the table. All writes go through one long-lived
 * connection under a lock. Observe, CompleteDirectory and Remove join a transaction that is opened
 * on demand and committed after 2000 operations or by Flush. ObserveArchive upserts a whole
 * listing and then drops that archive's rows the listing no longer contains. Search and Breakdown
 * open a fresh connection per call, so they see only committed rows. Every row's identity is "L:"
 * plus the upper-cased local path, or "A:" plus the upper-cased archive path, "|" and the entry
 * key; the range deletes and root filters all rely on that shape.
 */
using Microsoft.Data.Sqlite;
using System.Text;

namespace Prism.Core;

/// <summary>Persistent searchable catalog with a FTS5 name index. One writer; rows are committed in batches.</summary>
public sealed class SearchCatalog : IDisposable
{
    /// <summary>
    /// Shared by the writer and by every read connection; pooling is off, so each Open makes a real
    /// new connection.
    /// </summary>
    private readonly string connectionString;
    private readonly SqliteConnection writer;
    /// <summary>
    /// The open batch, or null when nothing is pending; every write method starts one if needed.
    /// </summary>
    private SqliteTransaction? transaction;
    /// <summary>
    /// Prepared once and reused by every Observe; only its parameter values change between calls.
    /// </summary>
    private readonly SqliteCommand upsert;
    /// <summary>
    /// Counts writes in the open transaction; reaching 2000 triggers Flush, which resets it to
    /// zero.
    /// </summary>
    private int pending;
    /// <summary>
    /// Serialises all writer use. Monitor locks are re-entrant, so ObserveArchive can call Observe
    /// and Flush while holding it.
    /// </summary>
    private readonly object gate = new();

public SearchCatalog(string path)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path))!);
        connectionString = new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString();
        writer = Open();
        try
        {
            using var probe = writer.CreateCommand();
            probe.CommandText = "SELECT count(*) FROM sqlite_master WHERE name='names_fts'";
            // The check runs before the schema script, so it tells whether names_fts is being
            // created by this constructor.
            bool existing = (long)probe.ExecuteScalar()! > 0;
            using var schema = writer.CreateCommand();
            // The archive cleanup trigger fires when a local row is deleted; substr(...,3) strips
            // "L:". Its first delete takes the half-open range from prefix+"|" to prefix+"}", and
            // since '}' sorts right after '|', this covers exactly the entries of that archive.
            // For example, deleting "L:C:\D\X.ZIP" removes every row from "A:C:\D\X.ZIP|" up to,
            // but not including, "A:C:\D\X.ZIP}". The second delete applies only to folders. It
            // uses the range from backslash to ']' to remove the entries of every archive stored
            // under that folder.
            schema.CommandText = """
PRAGMA journal_mode=WAL; PRAGMA synchronous=NORMAL; PRAGMA max_page_count=262144;
CREATE TABLE IF NOT EXISTS entries(path TEXT NOT NULL, archive TEXT NOT NULL, parent TEXT NOT NULL,
  name TEXT NOT NULL, normalized TEXT NOT NULL, extension TEXT NOT NULL, folder INTEGER NOT NULL, bytes INTEGER NOT NULL,
  modified INTEGER NOT NULL, observed INTEGER NOT NULL, identity TEXT PRIMARY KEY NOT NULL);
CREATE INDEX IF NOT EXISTS entries_parent ON entries(parent,archive);
CREATE INDEX IF NOT EXISTS entries_name ON entries(normalized);
CREATE INDEX IF NOT EXISTS entries_extension ON entries(extension,bytes);
CREATE INDEX IF NOT EXISTS entries_size ON entries(bytes DESC);
CREATE VIRTUAL TABLE IF NOT EXISTS names_fts USING fts5(normalized,content='entries',content_rowid='rowid',tokenize='trigram');
CREATE TRIGGER IF NOT EXISTS entries_insert AFTER INSERT ON entries BEGIN INSERT INTO names_fts(rowid,normalized) VALUES(new.rowid,new.normalized); END;
CREATE TRIGGER IF NOT EXISTS entries_delete AFTER DELETE ON entries BEGIN INSERT INTO names_fts(names_fts,rowid,normalized) VALUES('delete',old.rowid,old.normalized); END;
CREATE TRIGGER IF NOT EXISTS entries_archive_cleanup AFTER DELETE ON entries WHEN old.archive='' BEGIN
  DELETE FROM entries WHERE identity >= 'A:' || substr(old.identity,3) || '|' AND identity < 'A:' || substr(old.identity,3) || '}';
  DELETE FROM entries WHERE old.folder=1 AND identity >= 'A:' || rtrim(substr(old.identity,3),char(92)) || char(92) AND identity < 'A:' || rtrim(substr(old.identity,3),char(92)) || ']';
END;
CREATE TRIGGER IF NOT EXISTS entries_update AFTER UPDATE OF normalized ON entries WHEN old.normalized<>new.normalized BEGIN
  INSERT INTO names_fts(names_fts,rowid,normalized) VALUES('delete',old.rowid,old.normalized);
  INSERT INTO names_fts(rowid,normalized) VALUES(new.rowid,new.normalized); END;
""";
            schema.ExecuteNonQuery();
            // A newly created name index is built once from the existing rows.
            if (!existing)
            {
                using var rebuild = writer.CreateCommand();
                rebuild.CommandText = "INSERT INTO names_fts(names_fts) VALUES('rebuild')";
                rebuild.ExecuteNonQuery();
            }
            upsert = writer.CreateCommand();
            // On a conflict the row is updated in place, so its rowid stays the same. The FTS
            // index is rewritten only when the normalized name changes, through the entries_update
            // trigger.
            upsert.CommandText = "INSERT INTO entries VALUES($path,$archive,$parent,$name,$normalized,$extension,$folder,$bytes,$modified,$observed,$identity) ON CONFLICT(identity) DO UPDATE SET path=excluded.path,archive=excluded.archive,parent=excluded.parent,name=excluded.name,normalized=excluded.normalized,extension=excluded.extension,folder=excluded.folder,bytes=excluded.bytes,modified=excluded.modified,observed=excluded.observed";
            // The placeholder values only register every parameter name before Prepare; Observe
            // overwrites all of them on each call.
            foreach (string name in new[] { "$path", "$archive", "$parent", "$name", "$normalized", "$extension", "$folder", "$bytes", "$modified", "$observed", "$identity" })
                upsert.Parameters.AddWithValue(name, "");
            upsert.Prepare();
        }
        catch { writer.Dispose(); throw; }
    }

    /// <summary>
    /// A negative cache_size is in KiB, so each connection gets an 8192 KiB page cache.
    /// busy_timeout makes a locked database wait up to 3000 ms before failing.
    /// </summary>
    private SqliteConnection Open()
    {
        var connection = new SqliteConnection(connectionString);
        try
        {
            connection.Open();
            using var pragma = connection.CreateCommand();
            pragma.CommandText = "PRAGMA cache_size=-8192; PRAGMA busy_timeout=3000;";
            pragma.ExecuteNonQuery();
            return connection;
        }
        catch { connection.Dispose(); throw; }
    }

    public void Observe(CatalogEntry entry, long generation)
    {
        lock (gate)
        {
            transaction ??= writer.BeginTransaction();
            upsert.Transaction = transaction;
            upsert.Parameters["$path"].Value = entry.Path;
            upsert.Parameters["$archive"].Value = entry.Archive;
            // A local identity is upper-cased as a whole. An archive identity upper-cases only the
            // archive path and keeps the entry key's case, so keys that differ only in case stay
            // separate rows.
            upsert.Parameters["$identity"].Value = entry.Archive.Length == 0
                ? "L:" + entry.Path.ToUpperInvariant() : "A:" + entry.Archive.ToUpperInvariant() + "|" + entry.Path;
            // A local parent is the upper-cased directory, which matches substr(identity,3) of the
            // folder's own row; the recursive deletes depend on that match. An archive parent
            // keeps its case and is the key up to the last '/': "docs/img/" gives "docs", and a
            // top-level key gives "".
            upsert.Parameters["$parent"].Value = entry.Archive.Length == 0
                ? (Path.GetDirectoryName(entry.Path) ?? "").ToUpperInvariant()
                : entry.Path.TrimEnd('/').Contains('/')
                    ? entry.Path.TrimEnd('/')[..entry.Path.TrimEnd('/').LastIndexOf('/')] : "";
            upsert.Parameters["$name"].Value = entry.Name;
            upsert.Parameters["$normalized"].Value = entry.Name.ToUpperInvariant();
            // Folders get an empty extension so they never match an extension filter.
            upsert.Parameters["$extension"].Value = entry.IsDirectory ? "" : Path.GetExtension(entry.Name).ToUpperInvariant();
            upsert.Parameters["$folder"].Value = entry.IsDirectory ? 1 : 0;
            // Negative sizes are stored as 0.
            upsert.Parameters["$bytes"].Value = Math.Max(0, entry.Size);
            // Stored as UTC ticks, with 0 meaning unknown; Search maps 0 back to null.
            upsert.Parameters["$modified"].Value = entry.Modified?.ToUniversalTime().Ticks ?? 0;
            // This stamp is what CompleteDirectory and ObserveArchive compare against to find rows
            // that were not seen in the latest pass.
            upsert.Parameters["$observed"].Value = generation;
            upsert.ExecuteNonQuery();
            if (++pending >= 2000) Flush();
        }
    }

    /// <summary>
    /// Call this after every child of the directory has been passed to Observe with the same
    /// generation. Local children whose stamp differs are deleted, along with all of their local
    /// descendants through the parent = substr(identity,3) join. The cleanup trigger then removes
    /// the entries of any deleted archives. The path must be in the form Path.GetDirectoryName
    /// gives for the children, otherwise $parent matches nothing.
    /// </summary>
    public void CompleteDirectory(string path, long generation)
    {
        lock (gate)
        {
            transaction ??= writer.BeginTransaction();
            using var cleanup = writer.CreateCommand();
            cleanup.Transaction = transaction;
            cleanup.CommandText = """
WITH RECURSIVE removed(identity) AS (SELECT identity FROM entries WHERE parent=$parent AND archive='' AND observed<>$generation
UNION SELECT child.identity FROM entries child JOIN removed ON child.parent=substr(removed.identity,3) WHERE child.archive='')
DELETE FROM entries WHERE identity IN (SELECT identity FROM removed)
""";
            cleanup.Parameters.AddWithValue("$parent", path.ToUpperInvariant());
            cleanup.Parameters.AddWithValue("$generation", generation);
            cleanup.ExecuteNonQuery();
            if (++pending >= 2000) Flush();
        }
    }
    /// <summary>
    /// The generation comes from the current clock rather than from the caller, so it only has to
    /// differ from the stamps of earlier passes over this archive.
    /// </summary>
    public void ObserveArchive(ArchiveListing archive)
    {
        long generation = DateTime.UtcNow.Ticks;
        lock (gate)
        {
            foreach (var entry in archive.Entries)
            {
                // The name is the last segment after dropping a trailing slash, so "a/b/" gives
                // "b".
                string[] parts = entry.Key.TrimEnd('/').Split('/');
                Observe(new(entry.Key, parts[^1], entry.IsDirectory, entry.Size, entry.Modified, archive.Path), generation);
            }
            // Commits the upserts first. The delete then runs outside any transaction, in
            // autocommit mode.
            Flush();
            using var cleanup = writer.CreateCommand();
            // The half-open range selects only this archive's rows. Another archive whose path
            // merely starts with the same text, such as "X.ZIP2", sorts below "X.ZIP|" and is not
            // touched.
            cleanup.CommandText = "DELETE FROM entries WHERE identity >= $archive AND identity < $end AND observed<>$generation";
            cleanup.Parameters.AddWithValue("$archive", "A:" + archive.Path.ToUpperInvariant() + "|");
            cleanup.Parameters.AddWithValue("$end", "A:" + archive.Path.ToUpperInvariant() + "}");
            cleanup.Parameters.AddWithValue("$generation", generation);
            cleanup.ExecuteNonQuery();
        }
    }
    /// <summary>
    /// Removes the local row, its local descendants and, if the path is an archive, that archive's
    /// entries. The second statement also clears archive entries when no local row exists for the
    /// path.
    /// </summary>
    public void Remove(string path)
    {
        lock (gate)
        {
            transaction ??= writer.BeginTransaction();
            using var stmt = writer.CreateCommand();
            stmt.Transaction = transaction;
            stmt.CommandText = """
WITH RECURSIVE removed(identity) AS (
SELECT identity FROM entries WHERE identity=$path
UNION SELECT child.identity FROM entries child JOIN removed ON child.parent=substr(removed.identity,3)
 WHERE child.archive='')
DELETE FROM entries WHERE identity IN (SELECT identity FROM removed);
DELETE FROM entries WHERE identity >= $archive AND identity < $end;
""";
            stmt.Parameters.AddWithValue("$path", "L:" + path.ToUpperInvariant());
            stmt.Parameters.AddWithValue("$archive", "A:" + path.ToUpperInvariant() + "|");
            stmt.Parameters.AddWithValue("$end", "A:" + path.ToUpperInvariant() + "}");
            stmt.ExecuteNonQuery();
            if (++pending >= 2000) Flush();
        }
    }

    public IReadOnlyList<CatalogEntry> Search(SearchQuery query, CancellationToken cancellation = default, bool largest = false)
    {
        using var connection = Open();
        using var command = connection.CreateCommand();
        // The trigram tokenizer cannot match fewer than three characters. Runes are counted rather
        // than UTF-16 units, so a surrogate pair counts as one. Short names, and names containing
        // NUL, fall back to the instr scan alone.
        bool fts = query.Name.EnumerateRunes().Count() >= 3 && !query.Name.Contains('\0');
        // When FTS is used it only narrows the candidates; instr still enforces a plain substring
        // match on the upper-cased name. With largest set, only files outside archives are
        // returned, biggest first; otherwise results are ordered by name. Either way at most 500
        // rows come back.
        command.CommandText = $"""
SELECT path,name,folder,bytes,modified,archive FROM entries WHERE {(fts ? "rowid IN (SELECT rowid FROM names_fts WHERE names_fts MATCH $match) AND " : "")}instr(normalized,$name)>0
AND ($extension='' OR extension=$extension) AND bytes BETWEEN $min AND $max AND modified >= $date
AND ($archives=1 OR archive='') AND ($root='' OR identity=$local OR substr(identity,1,length($prefix))=$prefix OR substr(identity,1,length($archivePrefix))=$archivePrefix OR substr(identity,1,length($archiveExact))=$archiveExact)
{(largest ? " AND folder=0 AND archive='' ORDER BY bytes DESC" : " ORDER BY normalized")} LIMIT 500
""";
        // Wrapping the text in double quotes and doubling any inner quotes makes FTS5 read the
        // whole query as one string, not as operators.
        if (fts) command.Parameters.AddWithValue("$match", "\"" + query.Name.ToUpperInvariant().Replace("\"", "\"\"") + "\"");
        command.Parameters.AddWithValue("$name", query.Name.ToUpperInvariant());
        // "zip", ".zip" and "..zip" all become ".ZIP", the same form Observe stores from
        // Path.GetExtension.
        command.Parameters.AddWithValue("$extension", query.Extension.Length == 0 ? "" : "." + query.Extension.TrimStart('.').ToUpperInvariant());
        command.Parameters.AddWithValue("$min", query.MinimumBytes);
        command.Parameters.AddWithValue("$max", query.MaximumBytes);
        // With no date the bound is 0, which also admits rows whose modified time is unknown.
        command.Parameters.AddWithValue("$date", query.ModifiedAfter?.ToUniversalTime().Ticks ?? 0);
        // The prefix always ends in exactly one backslash. For root "C:\Data" it matches
        // "L:C:\DATA" itself, "L:C:\DATA\..." and "A:C:\DATA\...". $archiveExact additionally
        // matches "A:C:\DATA|..." for the case where the root is itself an archive.
        string normalizedRoot = query.Root.ToUpperInvariant(), prefixRoot = normalizedRoot.TrimEnd('\\') + "\\";
        command.Parameters.AddWithValue("$archives", query.IncludeArchives ? 1 : 0);
        command.Parameters.AddWithValue("$root", normalizedRoot);
        command.Parameters.AddWithValue("$local", "L:" + normalizedRoot);
        command.Parameters.AddWithValue("$prefix", "L:" + prefixRoot);
        command.Parameters.AddWithValue("$archivePrefix", "A:" + prefixRoot);
        command.Parameters.AddWithValue("$archiveExact", "A:" + normalizedRoot + "|");
        // Cancellation interrupts a running statement through command.Cancel; the check inside the
        // loop stops between rows.
        using var stop = cancellation.Register(command.Cancel);
        using var reader = command.ExecuteReader();
        var rows = new List<CatalogEntry>();
        while (reader.Read())
        {
            cancellation.ThrowIfCancellationRequested();
            rows.Add(new(reader.GetString(0), reader.GetString(1), reader.GetBoolean(2), reader.GetInt64(3),
                reader.GetInt64(4) == 0 ? null : new DateTime(reader.GetInt64(4), DateTimeKind.Utc).ToLocalTime(), reader.GetString(5)));
        }
        return rows;
    }

    /// <summary>
    /// Totals local files by extension, excluding folders and archive contents, and returns the 100
    /// largest groups. sum(sum(bytes)) OVER() is computed over all groups before LIMIT, so each
    /// percentage is of the whole total. For example, groups of 600 and 400 bytes give 60 and 40.
    /// </summary>
    public IReadOnlyList<StorageGroup> Breakdown(string root, CancellationToken cancellation = default)
    {
        using var connection = Open();
        using var cmd = connection.CreateCommand();
        cmd.CommandText = "SELECT extension,sum(bytes),count(*),sum(sum(bytes)) OVER() FROM entries WHERE archive='' AND folder=0 AND ($root='' OR substr(identity,1,length($prefix))=$prefix) GROUP BY extension ORDER BY sum(bytes) DESC LIMIT 100";
        // Here the root is only tested for emptiness. Unlike Search, only paths below the root
        // match, not the root's own row.
        cmd.Parameters.AddWithValue("$root", root);
        cmd.Parameters.AddWithValue("$prefix", "L:" + root.TrimEnd('\\').ToUpperInvariant() + "\\");
        using var stop = cancellation.Register(cmd.Cancel);
        using var reader = cmd.ExecuteReader();
        List<StorageGroup> rows = [];
        while (reader.Read())
        {
            cancellation.ThrowIfCancellationRequested();
            rows.Add(new(reader.GetString(0), reader.GetInt64(1), reader.GetInt64(2))
            { Percentage = reader.GetInt64(3) == 0 ? 0 : 100d * reader.GetInt64(1) / reader.GetInt64(3) });
        }
        return rows;
    }
    /// <summary>
    /// Clears upsert.Transaction so the prepared command is not left bound to a disposed
    /// transaction. When no transaction is open it only resets the counters.
    /// </summary>
    public void Flush()
    {
        lock (gate)
        {
            transaction?.Commit();
            transaction?.Dispose();
            transaction = null;
            upsert.Transaction = null;
            pending = 0;
        }
    }

    /// <summary>
    /// If the commit throws, the finally block still disposes the transaction, which rolls it back,
    /// and closes the writer.
    /// </summary>
    public void Dispose()
    {
        lock (gate)
        {
            try { Flush(); }
            finally { upsert.Dispose(); transaction?.Dispose(); writer.Dispose(); }
        }
    }
}
