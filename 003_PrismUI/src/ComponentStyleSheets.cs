using System.Collections.Concurrent;
using System.Reflection;
using Prism.Diagnostics;

namespace Prism.UI;

/// <summary>
/// Default stylesheets for component classes, attached to every instance of the class. Load order is
/// base panel type first, then local file, then <c>[StyleSheet]</c> attributes.
///
/// Resolution of the per-component text:
/// - the file itself, beside the <c>.razor</c>, rooted at the assembly's <c>[UiSourceRoot]</c>;
/// - otherwise a compiled-in resource named by its source path relative to the project
///   (<c>Name.razor.scss</c> wins over <c>Name.scss</c>, which wins over a plain-CSS
///   <c>Name.razor.css</c>).
/// Resource and file loads share the process cache; loaded files are watched for hot reload.
/// </summary>
public static class ComponentStyleSheets
{
	/// <summary>
	/// Cached per type and never evicted; a reload patches each sheet in place, so cached arrays
	/// stay valid.
	/// </summary>
	private static readonly ConcurrentDictionary<Type, StyleSheet[]> s_byType = new();
	/// <summary>
	/// Keyed by full file path, or by "assembly:resource" when no source root is set; the same
	/// sheet object is returned for every later load of that key.
	/// </summary>
	private static readonly Dictionary<string, StyleSheet> s_byPath = new(StringComparer.OrdinalIgnoreCase);
	private static readonly Lock s_lock = new();
	// Watchers are intentionally never disposed: they live for the whole process, one per directory,
	// created by `Watch` below.
	private static readonly List<System.IO.FileSystemWatcher> s_watchers = new();
	private static readonly HashSet<string> s_watchedDirs = new(StringComparer.OrdinalIgnoreCase);
	/// <summary>
	/// Filled from watcher threads and drained only by ReloadChanged, so enqueuing takes no lock.
	/// </summary>
	private static readonly ConcurrentQueue<string> s_changed = new();

	public static bool HotReloadEnabled { get; set; } = true;

	/// <summary>
	/// Raised after any change to a loaded sheet or imported partial is applied, once per drained batch.
	/// </summary>
	public static event Action SheetsReloaded;

	/// <summary>Count of applied reload batches.</summary>
	public static int ReloadVersion { get; private set; }

	/// <summary>
	/// Stylesheets for a component type, base-to-derived; cached per class. Panel classes inherit their
	/// base classes' sheets, so a subclass's stylesheet only names its own overrides.
	/// </summary>
	public static StyleSheet[] ForType(Type type) => s_byType.GetOrAdd(type, Build);

	private static StyleSheet[] Build(Type type)
	{
		List<StyleSheet> sheets = new();

		// Inherit from the base Panel class (but not from PanelComponent or Panel itself), recursively:
		// the base class's ForType call inherits its own base class sheets too, and since ForType is
		// cached per type that's cheap after the first call for a given class.
		if (type.BaseType != null && typeof(Panel).IsAssignableFrom(type.BaseType)
			&& type.BaseType != typeof(PanelComponent) && type.BaseType != typeof(Panel))
		{
			// Base sheets come first so that a subclass's rules, added after them, can override
			// them.
			sheets.AddRange(ForType(type.BaseType));
		}

		Assembly asm = type.Assembly;
		// Local file plus any [StyleSheet] attributes; a sheet already contributed is added once.
		foreach (string candidate in new[] { type.Name + ".razor.scss", type.Name + ".scss", type.Name + ".razor.css" })
		{
			string res = FindResource(asm, candidate);
			if (res == null)
				continue;
			StyleSheet sheet = Load(asm, res);
			if (sheet == null)
				continue;
			sheets.Add(sheet);
			break;
		}
		// Passing false reads only attributes declared on this class; inherited ones already
		// arrive through the base type's sheets.
		foreach (StyleSheetAttribute attr in type.GetCustomAttributes<StyleSheetAttribute>(false))
		{
			string res = FindResource(asm, attr.Path.Replace('\\', '/'));
			if (res == null)
				continue;
			StyleSheet sheet = Load(asm, res);
			// Load hands back the cached instance, so reference equality is enough to skip a sheet
			// the local file already added.
			if (sheet != null && !sheets.Contains(sheet))
				sheets.Add(sheet);
		}

		return sheets.ToArray();
	}

	// A resource named by its source-relative path ("Panel.razor.scss", "styles/Toast.razor.scss").
	private static string FindResource(Assembly asm, string fileName)
	{
		// Returns the first match in manifest order, so two resources ending in the same file name
		// resolve to whichever the assembly lists first.
		foreach (string name in asm.GetManifestResourceNames())
		{
			string entry = name.Replace('\\', '/');
			if (entry.Equals(fileName, StringComparison.OrdinalIgnoreCase)
				|| entry.EndsWith("/" + fileName, StringComparison.OrdinalIgnoreCase))
			{
				return name;
			}
		}
		return null;
	}

	/// <summary>
	/// A stylesheet for a compiled-in resource: the source file under the assembly's
	/// <c>[UiSourceRoot]</c> when present, else the resource itself. Cached per file or assembly:resource.
	/// </summary>
	public static StyleSheet Load(Assembly asm, string resourceName)
	{
		string root = asm.GetCustomAttribute<UiSourceRootAttribute>()?.Path;
		string file = root != null ? System.IO.Path.Combine(root, resourceName.Replace('/', System.IO.Path.DirectorySeparatorChar)) : null;
		string key = file ?? asm.GetName().Name + ":" + resourceName;
		// The lookup and the insert are separate locks, so two threads can both parse the same
		// sheet; the later insert wins the cache slot.
		lock (s_lock)
		{
			if (s_byPath.TryGetValue(key, out StyleSheet cached))
				return cached;
		}

		string text = null;
		// A missing or unreadable source file falls back to the compiled-in resource, so builds
		// without sources still get styles.
		if (file != null && System.IO.File.Exists(file))
		{
			try
			{
				text = System.IO.File.ReadAllText(file);
			}
			catch (System.IO.IOException)
			{
				text = null;
			}
		}
		if (text == null)
			text = ReadResource(asm, resourceName);
		if (text == null)
			return null;

		string path = file ?? resourceName;
		Func<string, string> resolveImport = p => ResolveImport(asm, root, p);
		StyleSheet sheet;
		try
		{
			sheet = StyleSheet.Parse(text, path, resolveImport, true);
		}
		catch (FormatException e)
		{ // a handwritten sheet may still use unsupported SCSS: warn, don't break
			Log.Warning($"UI: {path}: {e.Message}\n");
			// An empty sheet is cached under this key, so a parse error is not retried on each
			// load; hot reload can still replace it.
			sheet = new StyleSheet { FileName = path };
		}
		sheet.FileName = path;
		sheet.ImportResolver = resolveImport;
		lock (s_lock)
			s_byPath[key] = sheet;
		// Only real files are watched; a resource-only sheet is never hot reloaded.
		if (file != null && System.IO.File.Exists(file) && HotReloadEnabled)
			Watch(file);
		return sheet;
	}

	/// <summary>Load a sheet file at runtime. Resource and file loads share the process cache; the
	/// file's directory doubles as the resolver root for relative <c>@use</c>/<c>@import</c> imports
	/// (rooted paths are used as they are), and watching hot-reloads edits.</summary>
	public static StyleSheet LoadFile(string path)
	{
		string full = System.IO.Path.GetFullPath(path);
		lock (s_lock)
		{
			if (s_byPath.TryGetValue(full, out StyleSheet cached))
				return cached;
		}
		if (!System.IO.File.Exists(full))
			return null;
		string dir = System.IO.Path.GetDirectoryName(full);
		Func<string, string> resolveImport = p =>
		{
			// Imports for a loose file resolve against its own directory, not an assembly source
			// root.
			string candidate = System.IO.Path.IsPathRooted(p) ? p : System.IO.Path.Combine(dir ?? "", p.Replace('/', System.IO.Path.DirectorySeparatorChar));
			if (!System.IO.File.Exists(candidate))
				return null;
			return System.IO.File.ReadAllText(candidate);
		};
		StyleSheet sheet;
		try
		{
			sheet = StyleSheet.Parse(ReadShared(full), full, resolveImport, true);
		}
		catch (FormatException e)
		{
			Log.Warning($"UI: {full}: {e.Message}\n");
			sheet = new StyleSheet { FileName = full };
		}
		sheet.FileName = full;
		sheet.ImportResolver = resolveImport;
		lock (s_lock)
			s_byPath[full] = sheet;
		if (HotReloadEnabled)
			Watch(full);
		return sheet;
	}

	private static string ReadResource(Assembly asm, string resourceName)
	{
		using System.IO.Stream stream = asm.GetManifestResourceStream(resourceName);
		if (stream == null)
			return null;
		using System.IO.StreamReader reader = new(stream);
		return reader.ReadToEnd();
	}

	// @use/@import paths: a rooted existing file first, then the file system under the source root,
	// then compiled-in resources named by their project-relative path or file name.
	private static string ResolveImport(Assembly asm, string root, string path)
	{
		if (System.IO.Path.IsPathRooted(path) && System.IO.File.Exists(path))
			return System.IO.File.ReadAllText(path);
		if (root != null)
		{
			string candidate = System.IO.Path.Combine(root, path.Replace('/', System.IO.Path.DirectorySeparatorChar));
			if (System.IO.File.Exists(candidate))
				return System.IO.File.ReadAllText(candidate);
		}
		string rel = path.Replace('\\', '/');
		// Strips the source-root prefix from an absolute path so that it matches a
		// project-relative resource name. For example, root "C:/src" and path "C:/src/ui/a.scss"
		// become "ui/a.scss".
		if (root != null && rel.StartsWith(root.Replace('\\', '/'), StringComparison.OrdinalIgnoreCase))
			rel = rel.Substring(root.Length).TrimStart('/');
		// Falls back to the bare file name, so an import still resolves when the resource is
		// stored under another folder.
		string resource = FindResource(asm, rel) ?? FindResource(asm, System.IO.Path.GetFileName(rel));
		return resource == null ? null : ReadResource(asm, resource);
	}

	// One watcher per directory.
	private static void Watch(string file)
	{
		string dir = System.IO.Path.GetDirectoryName(file);
		if (dir == null)
			return;
		lock (s_lock)
		{
			// One watcher covers every sheet in the directory; later files there only rely on its
			// filters.
			if (!s_watchedDirs.Add(dir))
				return;
			try
			{
				System.IO.FileSystemWatcher watcher = new(dir)
				{
					IncludeSubdirectories = false,
					NotifyFilter = System.IO.NotifyFilters.FileName | System.IO.NotifyFilters.Size | System.IO.NotifyFilters.LastWrite,
				};
				watcher.Filters.Add("*.scss");
				watcher.Filters.Add("*.css");
				watcher.Changed += (_, e) => s_changed.Enqueue(e.FullPath);
				watcher.Created += (_, e) => s_changed.Enqueue(e.FullPath);
				watcher.Renamed += (_, e) => s_changed.Enqueue(e.FullPath);
				watcher.EnableRaisingEvents = true;
				s_watchers.Add(watcher);
			}
			catch (Exception e) when (e is System.IO.IOException or ArgumentException or UnauthorizedAccessException)
			{
				Log.Warning($"UI: can't watch {dir} for style hot reload: {e.Message}\n");
			}
		}
	}

	/// <summary>
	/// Re-reads changed stylesheets and patches each loaded sheet in place. Returns whether any sheet
	/// was reloaded.
	/// </summary>
	public static bool ProcessHotReload()
	{
		if (s_changed.IsEmpty)
			return false;
		return ReloadChanged();
	}

	private static bool ReloadChanged()
	{
		HashSet<string> files = new(StringComparer.OrdinalIgnoreCase);
		while (s_changed.TryDequeue(out string path))
			files.Add(path);

		bool any = false;
		StyleSheet[] sheets;
		lock (s_lock)
			sheets = s_byPath.Values.Distinct().ToList().ToArray();
		foreach (StyleSheet sheet in sheets)
		{
			// FileNames includes imported partials, so editing a partial reloads every sheet that
			// uses it.
			if (!sheet.FileNames.Any(f => files.Contains(System.IO.Path.GetFullPath(f))))
				continue;
			if (!System.IO.File.Exists(sheet.FileName))
				continue;
			try
			{
				StyleSheet parsed = StyleSheet.Parse(ReadShared(sheet.FileName), sheet.FileName, sheet.ImportResolver, true);
				// Patched in place because components and ForType arrays keep references to this
				// object.
				sheet.ReplaceWith(parsed);
				any = true;
				Log.Msg($"UI: reloaded {sheet.FileName}\n");
			}
			catch (Exception e) when (e is System.IO.IOException or FormatException or UnauthorizedAccessException)
			{
				Log.Warning($"UI: reload of {sheet.FileName} failed: {e.Message}\n");
			}
		}
		if (any)
		{
			// Bumped once per batch, even when many sheets changed.
			ReloadVersion++;
			SheetsReloaded?.Invoke();
		}
		return any;
	}

	// Shared-read with retry: a save truncates then writes, so a read can land in that window; and an
	// editor may hold the file open. FileShare.ReadWrite avoids failing against an editor's lock.
	private static string ReadShared(string path)
	{
		// Up to five retries 20 ms apart, about 100 ms in all; the sixth IOException is thrown to
		// the caller.
		for (int attempt = 0; ; attempt++)
		{
			try
			{
				using System.IO.FileStream stream = new(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite | System.IO.FileShare.Delete);
				using System.IO.StreamReader reader = new(stream);
				return reader.ReadToEnd();
			}
			catch (System.IO.IOException) when (attempt < 5) { System.Threading.Thread.Sleep(20); }
		}
	}
}
