using System.IO;
using System.Text;
using System.Text.Json;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.NavAdapter;

namespace Vallavan.Workspace;

/// <summary>
/// The user's mirrors: kept in mirrors.json in the app's data folder, each with its root folder
/// Mirrors/&lt;id&gt; there (the synchronizer writes the object files to its "objects" folder).
/// Adding, updating and deleting a mirror saves the list and tells the app (mirrorsChanged).
/// </summary>
public sealed class MirrorManager
{
    private readonly string folder;
    private readonly FSharpFunc<Unit, Unit> mirrorsChanged;
    private readonly FSharpFunc<Mirror, INavAdapter> createAdapter;
    private readonly FSharpFunc<Unit, Encoding> defaultEncoding;
    private readonly TimeProvider timeProvider;
    private readonly object gate = new();
    private readonly List<IObserver<Tuple<Mirror, string, MirrorUpdateSummary>>> updateObservers = new();
    private List<Mirror> mirrors = new();

    public MirrorManager(string folder, FSharpFunc<Unit, Unit> mirrorsChanged, FSharpFunc<Mirror, INavAdapter> createAdapter,
        FSharpFunc<Unit, Encoding> defaultEncoding, TimeProvider timeProvider)
    {
        this.folder = folder;
        this.mirrorsChanged = mirrorsChanged;
        this.createAdapter = createAdapter;
        this.defaultEncoding = defaultEncoding;
        this.timeProvider = timeProvider;
    }

    /// <summary>The mirrors in the order they were added.</summary>
    public sealed class MirrorCollection
    {
        internal MirrorCollection(IReadOnlyList<Mirror> mirrors) => this.Seq = mirrors;

        public IReadOnlyList<Mirror> Seq { get; }

        public int Count => this.Seq.Count;
    }

    public MirrorCollection Mirrors
    {
        get { lock (this.gate) return new MirrorCollection(this.mirrors.ToArray()); }
    }

    public bool Any
    {
        get { lock (this.gate) return this.mirrors.Count > 0; }
    }

    public TimeProvider TimeProvider => this.timeProvider;

    /// <summary>The adapter reading the mirror's database, for its NAV version.</summary>
    public INavAdapter CreateAdapter(Mirror mirror) => this.createAdapter.Invoke(mirror);

    /// <summary>The updates applied to mirrors: the mirror, its root folder and what changed there.</summary>
    public IObservable<Tuple<Mirror, string, MirrorUpdateSummary>> UpdatesApplied => new UpdateObservable(this);

    private string MirrorsFile => Path.Combine(this.folder, "mirrors.json");

    /// <summary>The mirror's root folder.</summary>
    public string RootPath(Mirror mirror) => Path.Combine(this.folder, "Mirrors", mirror.Guid.ToString("D"));

    /// <summary>Reads the saved mirrors; without a saved list there are none.</summary>
    public void Load()
    {
        var loaded = File.Exists(this.MirrorsFile) ? Read(File.ReadAllText(this.MirrorsFile)) : new List<Mirror>();
        lock (this.gate)
            this.mirrors = loaded;
        this.mirrorsChanged.Invoke(null);
    }

    /// <summary>Adds the mirror (a new one gets its id here) as no longer being imported, and saves the list.</summary>
    public Mirror Add(Mirror mirror)
    {
        var added = mirror with { Guid = mirror.Guid == Guid.Empty ? Guid.NewGuid() : mirror.Guid, Importing = false };
        this.Change(list =>
        {
            list.RemoveAll(m => m.Guid == added.Guid);
            list.Add(added);
        });
        return added;
    }

    /// <summary>Replaces the mirror of the same id and saves the list.</summary>
    public void Update(Mirror mirror) =>
        this.Change(list =>
        {
            var index = list.FindIndex(m => m.Guid == mirror.Guid);
            if (index >= 0)
                list[index] = mirror;
        });

    /// <summary>Removes the mirror from the list and saves it; its folder stays on disk.</summary>
    public void Delete(Mirror mirror) => this.Change(list => list.RemoveAll(m => m.Guid == mirror.Guid));

    /// <summary>Writes the mirrors to a configuration file to import elsewhere; passwords are left out.</summary>
    public void Export(string file)
    {
        Mirror[] all;
        lock (this.gate)
            all = this.mirrors.Select(m => m with { DbPassword = "" }).ToArray();
        File.WriteAllText(file, Write(all));
    }

    /// <summary>Whether the mirror has been synchronized once: its objects folder exists.</summary>
    public bool IsInitialized(Mirror mirror) => Directory.Exists(Path.Combine(this.RootPath(mirror), "objects"));

    /// <summary>
    /// The mirror's state: None for a mirror not in the list, not synchronized yet, or
    /// synchronized when its objects folder was last written.
    /// </summary>
    public FSharpOption<MirrorStatus> Status(Mirror mirror)
    {
        lock (this.gate)
            if (!this.mirrors.Any(m => m.Guid == mirror.Guid))
                return null;
        var objects = new DirectoryInfo(Path.Combine(this.RootPath(mirror), "objects"));
        return FSharpOption<MirrorStatus>.Some(objects.Exists ? MirrorStatus.NewOk(objects.LastWriteTime) : MirrorStatus.Uninitialized);
    }

    /// <summary>The text encoding of the mirror's object files: the one it names, else the app's default.</summary>
    public Encoding Encoding(Mirror mirror)
    {
        if (!string.IsNullOrWhiteSpace(mirror.EncodingName))
        {
            System.Text.Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            try
            {
                return System.Text.Encoding.GetEncoding(mirror.EncodingName);
            }
            catch (ArgumentException)
            {
            }
        }
        return this.defaultEncoding.Invoke(null);
    }

    private void Change(Action<List<Mirror>> change)
    {
        string text;
        lock (this.gate)
        {
            var list = new List<Mirror>(this.mirrors);
            change(list);
            this.mirrors = list;
            text = Write(list);
        }
        Directory.CreateDirectory(this.folder);
        var temporary = this.MirrorsFile + ".tmp";
        File.WriteAllText(temporary, text);
        File.Move(temporary, this.MirrorsFile, true);
        this.mirrorsChanged.Invoke(null);
    }

    private sealed class SavedMirror
    {
        public Guid Guid { get; set; }
        public string Name { get; set; } = "";
        public string FinSqlPath { get; set; } = "";
        public string DbServer { get; set; } = "";
        public string DbName { get; set; } = "";
        public string DbUserId { get; set; } = "";
        public string DbPassword { get; set; } = "";
        public bool DbTrustServerCertificate { get; set; }
        public string NavServerName { get; set; } = "";
        public string NavServerInstance { get; set; } = "";
        public int NavServerManagementPort { get; set; }
        public string NavAdapter { get; set; } = "";
        public string EncodingName { get; set; } = "";
        public bool SynchronizationEnabled { get; set; }
        public int?[][] ObjectRanges { get; set; } = Array.Empty<int?[]>();
        public string[] VersionExclusions { get; set; } = Array.Empty<string>();
        public DateTime? LastSynchronized { get; set; }
    }

    private static readonly JsonSerializerOptions jsonOptions = new() { WriteIndented = true };

    private static string Write(IEnumerable<Mirror> mirrors) =>
        JsonSerializer.Serialize(mirrors.Select(m => new SavedMirror
        {
            Guid = m.Guid, Name = m.Name ?? "", FinSqlPath = m.FinSqlPath ?? "", DbServer = m.DbServer ?? "", DbName = m.DbName ?? "",
            DbUserId = m.DbUserId ?? "", DbPassword = m.DbPassword ?? "", DbTrustServerCertificate = m.DbTrustServerCertificate,
            NavServerName = m.NavServerName ?? "", NavServerInstance = m.NavServerInstance ?? "", NavServerManagementPort = m.NavServerManagementPort,
            NavAdapter = m.NavAdapter ?? "", EncodingName = m.EncodingName ?? "", SynchronizationEnabled = m.SynchronizationEnabled,
            ObjectRanges = (m.ObjectRanges ?? FSharpList<MirrorObjectRange>.Empty)
                .Select(r => new[] { r.From == null ? (int?)null : r.From.Value, r.To == null ? (int?)null : r.To.Value }).ToArray(),
            VersionExclusions = (m.VersionExclusions ?? FSharpList<string>.Empty).ToArray(),
            LastSynchronized = m.LastSynchronized,
        }).ToArray(), jsonOptions);

    /// <summary>Reads mirrors as Write (or Export) wrote them; used by Load and by importing a configuration file.</summary>
    public static List<Mirror> Read(string json) =>
        (JsonSerializer.Deserialize<SavedMirror[]>(json) ?? Array.Empty<SavedMirror>())
            .Select(s => new Mirror(s.Guid, false, s.Name, s.FinSqlPath, s.DbServer, s.DbName, s.DbUserId, s.DbPassword,
                s.DbTrustServerCertificate, s.NavServerName, s.NavServerInstance, s.NavServerManagementPort, s.NavAdapter,
                s.EncodingName, s.SynchronizationEnabled,
                ListModule.OfSeq((s.ObjectRanges ?? Array.Empty<int?[]>()).Select(r => new MirrorObjectRange(
                    r.Length > 0 && r[0].HasValue ? FSharpOption<int>.Some(r[0].Value) : null,
                    r.Length > 1 && r[1].HasValue ? FSharpOption<int>.Some(r[1].Value) : null))),
                ListModule.OfSeq(s.VersionExclusions ?? Array.Empty<string>())) { LastSynchronized = s.LastSynchronized })
            .ToList();

    /// <summary>Tells the subscribers of UpdatesApplied that an update was applied to the mirror's folder.</summary>
    public void OnUpdateApplied(Mirror mirror, MirrorUpdateSummary summary)
    {
        IObserver<Tuple<Mirror, string, MirrorUpdateSummary>>[] observers;
        lock (this.gate)
            observers = this.updateObservers.ToArray();
        var update = Tuple.Create(mirror, this.RootPath(mirror), summary);
        foreach (var observer in observers)
            observer.OnNext(update);
    }

    private sealed class UpdateObservable : IObservable<Tuple<Mirror, string, MirrorUpdateSummary>>
    {
        private readonly MirrorManager manager;

        public UpdateObservable(MirrorManager manager) => this.manager = manager;

        public IDisposable Subscribe(IObserver<Tuple<Mirror, string, MirrorUpdateSummary>> observer)
        {
            lock (this.manager.gate)
                this.manager.updateObservers.Add(observer);
            return new Unsubscriber(this.manager, observer);
        }
    }

    private sealed class Unsubscriber : IDisposable
    {
        private readonly MirrorManager manager;
        private readonly IObserver<Tuple<Mirror, string, MirrorUpdateSummary>> observer;

        public Unsubscriber(MirrorManager manager, IObserver<Tuple<Mirror, string, MirrorUpdateSummary>> observer) =>
            (this.manager, this.observer) = (manager, observer);

        public void Dispose()
        {
            lock (this.manager.gate)
                this.manager.updateObservers.Remove(this.observer);
        }
    }
}
