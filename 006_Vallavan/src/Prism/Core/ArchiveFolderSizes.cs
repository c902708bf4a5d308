/*
 * Totals file bytes, file counts and subfolder counts for every folder in an archive listing,
 * including the root under the empty key. A first pass registers each folder prefix, ending in
 * '/', and charges each file only to its direct parent. A second pass rolls each folder's totals
 * into its parent, deepest first, and stamps every result with one completion time.
 */
using System.Collections.Generic;
using System;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Threading;
using SharpCompress.Archives;
using SharpCompress.Archives.Rar;
using SharpCompress.Archives.SevenZip;
using SharpCompress.Archives.Zip;
using SharpCompress.Common;
using SharpCompress.Compressors;
using SharpCompress.Compressors.LZMA;
using SharpCompress.Compressors.Deflate;
using SharpCompress.Compressors.BZip2;
using SharpCompress.Compressors.Rar;
using SharpCompress.Compressors.PPMd;
using SharpCompress.Compressors.Xz;
using SharpCompress.Readers;
using SharpCompress.Writers;
using SharpCompress.Writers.Tar;
using System.Linq;
using System.Text.Encodings.Web;

namespace Prism.Core;
public static class ArchiveFolderSizes
{
    public static Dictionary<string,FolderSizeSnapshot> Calculate(ArchiveListing listing,CancellationToken cancellation=default)
    {
        var results=new Dictionary<string,FolderSizeResult>(StringComparer.Ordinal){[""]=new(0,0,0,0,TimeSpan.Zero)};
        foreach(var entry in listing.Entries)
        {
            cancellation.ThrowIfCancellationRequested();
            // Trimming the trailing slash makes a directory key like "a/b/" split into the same
            // parent, "a/", as "a/b".
            string key=entry.Key.TrimEnd('/');
            int slash=key.LastIndexOf('/');
            string parent=slash<0?"":key[..(slash+1)];
            string parentPrefix;
            // Directories start from their own prefix so empty folders still get an entry, and
            // each step climbs one level until the root.
            for(string prefix=entry.IsDirectory?key+"/":parent;prefix.Length>0;prefix=parentPrefix)
            {
                results.TryAdd(prefix,new(0,0,0,0,TimeSpan.Zero));
                int level=prefix.TrimEnd('/').LastIndexOf('/'); parentPrefix=level<0?"":prefix[..(level+1)];
            }
            // A negative size adds zero bytes but counts the file as skipped; checked makes a byte
            // overflow throw.
            if(!entry.IsDirectory) results[parent]=results[parent] with{Bytes=checked(results[parent].Bytes+Math.Max(0L,entry.Size)),Files=results[parent].Files+1,Skipped=results[parent].Skipped+(entry.Size<0?1:0)};
        }
        // A child prefix is always longer than its parent's, so by the time a folder is added
        // upward its totals are complete. With "a/b/c.txt" of 10 bytes, "a/b/" gives "a/" 10
        // bytes, 1 file and 1 folder, and "a/" gives the root 10 bytes, 1 file and 2 folders.
        foreach(string path in results.Keys.OrderByDescending(x=>x.Length).ToArray())
        {
            cancellation.ThrowIfCancellationRequested();
            if(path=="")continue; int slash=path.TrimEnd('/').LastIndexOf('/'); string parent=slash<0?"":path[..(slash+1)];
            var parentResult=results[parent];var result=results[path];
            results[parent]=new FolderSizeResult(checked(parentResult.Bytes+result.Bytes),parentResult.Files+result.Files,parentResult.Folders+result.Folders+1,parentResult.Skipped+result.Skipped,TimeSpan.Zero);
        }
        var completed=DateTime.Now;return results.ToDictionary(x=>x.Key,
            x=>new FolderSizeSnapshot(x.Value,completed,false,true),StringComparer.Ordinal);
    }
}
