/*
 * Splits a symbol file into one JSON file per object. symbolObjects walks the parsed JSON and
 * yields each object with its kind folder and file name. splitSymbolObjectsIntoSeparateFilesAsync
 * finds the file on disk, parses it, writes each object under a folder named after it, and reports
 * progress through the caller's F# callback, ending with Completed. The cancellation token comes
 * from the F# async that runs it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.FileSystem;

namespace Vallavan.Workspace
{
    /// <summary>The package cache's work on a package's files.</summary>
    public static class PackageCache
    {
        internal static readonly char[] invalidNameChars = Path.GetInvalidFileNameChars();

        /// <summary>
        /// Each character that is invalid in a file name becomes '_', and null becomes empty, so
        /// "a/b" gives "a_b".
        /// </summary>
        internal static string safeName(string name) =>
            new string((name ?? "").Select(c => Array.IndexOf(invalidNameChars, c) >= 0 ? '_' : c).ToArray());

        /// <summary>
        /// The objects of a symbol file (SymbolReference.json): each array of objects under its kind
        /// ("Tables", "Codeunits", ...), in the file's namespaces too, as (kind folder, file name, object).
        /// </summary>
        internal static IEnumerable<Tuple<string, string, JsonElement>> symbolObjects(JsonElement container, string namespacePath)
        {
            foreach (JsonProperty property in container.EnumerateObject())
            {
                // Properties that are not arrays are skipped, so scalar entries of the symbol file
                // never give a file.
                if (property.Value.ValueKind != JsonValueKind.Array)
                    continue;
                // Each object of the Namespaces array is walked again, with its Name appended to
                // the namespace path after a '.'.
                if (property.NameEquals("Namespaces"))
                {
                    foreach (JsonElement ns in property.Value.EnumerateArray().Where(e => e.ValueKind == JsonValueKind.Object))
                    {
                        string name = ns.TryGetProperty("Name", out JsonElement n) && n.ValueKind == JsonValueKind.String ? n.GetString() : "";
                        foreach (var item in symbolObjects(ns, namespacePath.Length == 0 ? name : namespacePath + "." + name))
                            yield return item;
                    }
                    continue;
                }
                int index = 0;
                foreach (JsonElement obj in property.Value.EnumerateArray())
                {
                    // The count also takes in entries that are not objects, so the fallback id is
                    // the entry's 1-based position in the array: a third entry with no Id gets
                    // "3".
                    index++;
                    if (obj.ValueKind != JsonValueKind.Object)
                        continue;
                    // GetRawText keeps the number as it is written in the file.
                    string id = obj.TryGetProperty("Id", out JsonElement idValue) && idValue.ValueKind == JsonValueKind.Number ? idValue.GetRawText() : index.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    string name = obj.TryGetProperty("Name", out JsonElement nameValue) && nameValue.ValueKind == JsonValueKind.String ? nameValue.GetString() : "";
                    // A namespace path goes in as one folder above the kind: namespace "A.B" with
                    // "Tables" gives the folder A.B under which Tables sits.
                    string kind = namespacePath.Length == 0 ? property.Name : Path.Combine(safeName(namespacePath), property.Name);
                    // An object with Id 18 and Name "Customer" becomes "18_Customer.json".
                    yield return Tuple.Create(kind, safeName(id + "_" + name) + ".json", obj);
                }
            }
        }

        /// <summary>
        /// Writes each object of the symbol file into a file of its own, in a folder named after the
        /// symbol file beside it (kind/id_name.json), reporting each file written; an existing file is
        /// replaced only with overwrite. The symbol file must be on disk.
        /// </summary>
        public static FSharpAsync<Unit> splitSymbolObjectsIntoSeparateFilesAsync(
            IFileProvider fileProvider,
            FilePath folder,
            string fileName,
            bool overwrite,
            FSharpFunc<PackageCacheProcessingStatus, FSharpAsync<Unit>> report,
            ILogger logger)
        {
            async Task<Unit> run(CancellationToken cancellationToken)
            {
                // A folder with an empty Name means the symbol file is looked up by its name
                // alone.
                FilePath relative = folder.Name.Length > 0 ? folder.Combine(fileName) : FilePath.New(fileName);
                FSharpOption<FileName> physical = fileProvider.TryGetPhysicalFileName(FileName.NewFile(relative));
                if (physical == null)
                    throw new InvalidOperationException("The symbol file " + relative + " is not on disk.");
                string symbolFile = physical.Value.Path.ToString();
                // The target folder is beside the symbol file and named after it without its
                // extension: ".../SymbolReference.json" gives ".../SymbolReference".
                string target = Path.Combine(Path.GetDirectoryName(symbolFile) ?? "", Path.GetFileNameWithoutExtension(symbolFile));

                List<Tuple<string, string, JsonElement>> objects;
                using (JsonDocument document = JsonDocument.Parse(await File.ReadAllBytesAsync(symbolFile, cancellationToken).ConfigureAwait(false),
                           new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
                {
                    // ToList enumerates inside the using, and Clone detaches each element, because
                    // elements of a disposed JsonDocument cannot be read.
                    objects = symbolObjects(document.RootElement, "").Select(o => Tuple.Create(o.Item1, o.Item2, o.Item3.Clone())).ToList();
                }
                uint total = (uint)objects.Count;
                logger.Information("Partitioning {SymbolFile} into {Count} object files in {Folder}", symbolFile, total, target);
                uint written = 0;
                foreach (var (kind, name, obj) in objects)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    string directory = Path.Combine(target, kind);
                    Directory.CreateDirectory(directory);
                    string path = Path.Combine(directory, name);
                    // A file that already exists is left as it is unless overwrite is set.
                    if (overwrite || !File.Exists(path))
                    {
                        await using FileStream stream = File.Create(path);
                        await using var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true });
                        obj.WriteTo(writer);
                    }
                    // Skipped files still count as written, so progress always reaches total.
                    written++;
                    // Each report is awaited before the next file is written, under the same
                    // cancellation token.
                    await FSharpAsync.StartAsTask(
                        report.Invoke(new PackageCacheProcessingStatus.PartitioningSymbolFile(FilePath.New(Path.Combine(kind, name)), new ProgressIndex(written, FSharpValueOption<uint>.NewValueSome(total)))),
                        null, FSharpOption<CancellationToken>.Some(cancellationToken)).ConfigureAwait(false);
                }
                await FSharpAsync.StartAsTask(report.Invoke(PackageCacheProcessingStatus.Completed), null, FSharpOption<CancellationToken>.Some(cancellationToken)).ConfigureAwait(false);
                return null;
            }

            // The token is bound from the F# async context, so run starts only when the returned
            // async runs, and it gets that async's token.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(
                FSharpAsync.CancellationToken,
                FuncConvert.FromFunc<CancellationToken, FSharpAsync<Unit>>(token => FSharpAsync.AwaitTask(run(token))));
        }
    }
}
