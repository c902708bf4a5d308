/*
 * Renames a set of files and folders in two steps. Plan computes every new name and checks all of
 * them first: sources are resolved and de-duplicated, two items may not get the same target, and
 * an existing item may not sit at a target. Apply then moves the items in the planned order. If
 * any move fails, Apply moves the finished ones back in reverse order.
 */
namespace Prism.Core;

/// <summary>
/// Preview shows only the file names, not the folders, because a rename never changes an item's
/// folder.
/// </summary>
public sealed record RenameChange(string Source, string Destination){public string Preview=>Path.GetFileName(Source)+"  →  "+Path.GetFileName(Destination);}

public static class BatchRename
{
    /// <summary>
    /// Find is matched without regard to case, and only in the stem, so a file's extension is kept.
    /// When number is set, the counter goes up for every distinct source, including items whose
    /// name ends up unchanged. With start=1, "a.txt" and "b.txt" become "a 001.txt" and "b
    /// 002.txt".
    /// </summary>
    public static RenameChange[] Plan(IEnumerable<string> sources,string find,string replace,string prefix,string suffix,bool number,int start=1)
    {
        var changes=new List<RenameChange>();var targets=new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach(var original in sources.Select(Path.GetFullPath).Distinct(StringComparer.OrdinalIgnoreCase))
        {
            PathSafety.RejectReparsePoints(original);
            var isDirectory=Directory.Exists(original);
            var extension=isDirectory?"":Path.GetExtension(original);
            var stem=isDirectory?Path.GetFileName(original):Path.GetFileNameWithoutExtension(original);
            if(find.Length>0)stem=stem.Replace(find,replace,StringComparison.OrdinalIgnoreCase);
            var name=prefix+stem+suffix+(number?$" {start++:000}":"")+extension;
            var destination=PathSafety.ChildName(Path.GetDirectoryName(original),name);
            // The name is reserved before the unchanged case is skipped, so an item that keeps its
            // name still blocks another item from taking it. The check ignores case, so "A.txt"
            // and "a.txt" as targets collide.
            if(!targets.Add(destination))throw new IOException("Multiple items would receive the name "+name);
            if(destination.Equals(original,StringComparison.Ordinal))continue;
            // An existing item at the target blocks the plan rather than being overwritten. Under a
            // case-only change the source itself answers to the target where names ignore case, so
            // only an entry spelled exactly as the target counts.
            if(destination.Equals(original,StringComparison.OrdinalIgnoreCase)?Directory.EnumerateFileSystemEntries(Path.GetDirectoryName(destination)!).Contains(destination,StringComparer.Ordinal):File.Exists(destination)||Directory.Exists(destination))throw new IOException("An item already uses the name "+name);
            // A target that another source in the same batch currently holds counts as an existing
            // item, so renames that would need to happen in a chain are rejected.
            changes.Add(new(original,destination));
        }
        return[.. changes];
    }

    public static void Apply(IReadOnlyList<RenameChange> changes,CancellationToken cancellation=default)
    {
        // Only moves that succeeded are pushed, so the rollback undoes exactly those, newest
        // first.
        var completed=new Stack<RenameChange>();
        try
        {
            foreach(var change in changes)
            {
                cancellation.ThrowIfCancellationRequested();
                PathSafety.RejectReparsePoints(change.Source);
                PathSafety.RejectReparsePoints(change.Destination);
                Move(change.Source,change.Destination);completed.Push(change);
            }
        }
        catch(Exception failure)
        {
            var failures=new List<Exception>();
            while(completed.TryPop(out var change))
            {
                try{Move(change.Destination,change.Source);}
                catch(Exception restoreFailure){failures.Add(restoreFailure);}
            }
            // If every restore succeeds, the original exception is rethrown. If any restore fails,
            // the original failure is listed first and the restore failures follow it.
            if(failures.Count>0)throw new AggregateException("Rename failed and some names could not be restored. Refresh the folder to see the remaining changes.",new[]{failure}.Concat(failures));
            throw;
        }
    }

    /// <summary>
    /// Whether an item is a folder is decided by what is on disk when the move runs, not by what
    /// Plan saw.
    /// </summary>
    static void Move(string source,string target)
    {if(Directory.Exists(source))Directory.Move(source,target);else File.Move(source,target);}
}
