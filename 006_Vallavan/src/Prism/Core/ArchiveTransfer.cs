/*
 * Copies chosen archive items out to disk so they can be handed on as ordinary files, and later
 * clears those copies away. Stage gives each copy its own job folder under Root, holding a marker
 * file and a "files" subfolder, and returns the entries at the top of that subfolder. Prune later
 * removes old job folders. Both paths delete only through DeleteOwned, which acts solely on
 * folders that carry the job name and marker Stage creates.
 */
namespace Prism.Core{public sealed class ArchiveTransfer{public string Root{get;}
public ArchiveTransfer(string root){Root=Path.GetFullPath(root);}
/// <summary>
/// The job folder and its marker are written before extraction starts, so the catch can remove a
/// half-finished copy through DeleteOwned. A cancellation that extraction does not raise itself is
/// still raised here, before any entries are returned. An empty result is treated as an error, not
/// as success with nothing to copy.
/// </summary>
public string[] Stage(ArchiveService archives,string archive,string prefix,IReadOnlyCollection<string> selected,string password,long maxBytes,IProgress<WorkProgress> progress,CancellationToken cancellation){if(selected.Count==0)throw new IOException("Select files or folders to copy.");Directory.CreateDirectory(Root);PathSafety.RejectReparsePoints(Root);var job=Path.Combine(Root,Guid.NewGuid().ToString("N"));Directory.CreateDirectory(job);File.WriteAllText(Path.Combine(job,".prism-transfer"),"Prism archive clipboard v1");var output=Path.Combine(job,"files");try{archives.Extract(archive,new ExtractionOptions(output,ConflictPolicy.KeepBoth,maxBytes,200_000),selected,password,progress,cancellation,prefix);cancellation.ThrowIfCancellationRequested();var result=Directory.GetFileSystemEntries(output);if(result.Length==0)throw new IOException("The selected archive items no longer exist. Refresh the archive and try again.");return result;}catch{DeleteOwned(job);throw;}}
/// <summary>
/// A job is removed only if it was last written at least seven days before utcNow and no protected
/// path lies inside it. A folder that cannot be deleted is left for a later run instead of stopping
/// the sweep.
/// </summary>
public void Prune(IReadOnlyCollection<string> protectedPaths,DateTime utcNow){var root=Root;if(!Directory.Exists(root))return;PathSafety.RejectReparsePoints(root);foreach(var job in Directory.EnumerateDirectories(root)){if(Directory.GetLastWriteTimeUtc(job)>utcNow.AddDays(-7))continue;var prefix=Path.GetFullPath(job)+Path.DirectorySeparatorChar;if(protectedPaths.Any(p=>Path.GetFullPath(p).StartsWith(prefix,StringComparison.OrdinalIgnoreCase)))continue;try{DeleteOwned(job);}catch(IOException){}catch(UnauthorizedAccessException){}}}
/// <summary>
/// Returns without deleting anything unless the folder sits directly under Root, is named as a
/// 32-digit GUID, and holds the marker file. Before the recursive delete, the whole tree is walked
/// and every entry is checked for reparse points.
/// </summary>
void DeleteOwned(string job){var full=Path.GetFullPath(job);if(!string.Equals(Path.GetDirectoryName(full),Root,StringComparison.OrdinalIgnoreCase)||!Guid.TryParseExact(Path.GetFileName(full),"N",out _)||!File.Exists(Path.Combine(full,".prism-transfer")))return;PathSafety.RejectReparsePoints(full);var stack=new Stack<string>();stack.Push(full);while(stack.TryPop(out var directory))foreach(var entry in Directory.EnumerateFileSystemEntries(directory)){PathSafety.RejectReparsePoints(entry);if(Directory.Exists(entry))stack.Push(entry);}Directory.Delete(full,true);}}}
