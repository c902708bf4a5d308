/*
 * Keeps the list of recently opened object stores, each with an optional load summary.
 * RecentItemManager holds the items oldest first in an immutable F# list that it replaces on each
 * change. CacheSize bounds how many are kept, trimming through CropItems, and DisplaySize bounds
 * how many VisibleItems returns, newest first. Load rebuilds the list from an XML file and skips
 * unusable entries, then sorts, crops, records the load time and calls the update callback so
 * observers can refresh.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Workspace;

namespace Vallavan.Prism
{
    public static partial class RecentObjectStoreManager
    {
        /// <summary>How loading a store went: the objects read and the errors met.</summary>
        [Serializable]
        public sealed class StoreLoadSummary
        {
            public StoreLoadSummary(int objects, int errors)
            {
                this.objects = objects;
                this.errors = errors;
            }

            internal readonly int objects;
            internal readonly int errors;

            public int Objects => this.objects;

            public int Errors => this.errors;
        }

        /// <summary>A recently opened object store: where it is, its text encoding, when it was opened and how loading it went.</summary>
        [Serializable]
        public sealed class RecentItem
        {
            public RecentItem(ObjectStorePath path, Encoding encoding, DateTime time, FSharpOption<StoreLoadSummary> summary)
            {
                this.path = path;
                this.encoding = encoding;
                this.time = time;
                this.summary = summary;
            }

            internal readonly ObjectStorePath path;
            internal readonly Encoding encoding;
            internal readonly DateTime time;
            internal readonly FSharpOption<StoreLoadSummary> summary;

            public ObjectStorePath Path => this.path;

            public Encoding Encoding => this.encoding;

            public DateTime Time => this.time;

            public FSharpOption<StoreLoadSummary> Summary => this.summary;
        }

        /// <summary>
        /// Builds an element with the given local name, in no namespace, with the value as its
        /// content.
        /// </summary>
        internal static XElement xe<T>(string name, T value) => new XElement(XName.Get(name), value);

        public sealed partial class RecentItemManager
        {
            public RecentItemManager(MirrorManager mirrorManager, FSharpFunc<Unit, Unit> update)
            {
                this.mirrorManager = mirrorManager;
                this.update = update;
                // The list starts empty until Load fills it.
                this.items = FSharpList<RecentItem>.Empty;
            }

            /// <summary>How many stores the list keeps (the oldest go first).</summary>
            public int CacheSize
            {
                get => this.cacheSize;
                set
                {
                    this.cacheSize = value;
                    // Because cropping happens at once, lowering the size drops the oldest stores
                    // immediately; zero or a negative size disables the limit.
                    this.CropItems();
                }
            }

            /// <summary>How many stores the start page shows; all that are kept unless set.</summary>
            public int DisplaySize
            {
                // A display size of zero or less falls back to the cache size: display 0 with
                // cache 20 shows 20. When both are zero, Take(0) yields an empty list.
                get => this.displaySize > 0 ? this.displaySize : this.cacheSize;
                set => this.displaySize = value;
            }

            public FSharpList<RecentItem> Items => this.items;

            /// <summary>The stores to show, the most recently opened first.</summary>
            public FSharpList<RecentItem> VisibleItems =>
                ListModule.OfSeq(this.items.OrderByDescending(ItemTimeKeyDescending.Invoke).Take(this.DisplaySize));

            /// <summary>Keeps only the newest CacheSize stores (the newest are last).</summary>
            internal void CropItems()
            {
                // Example: 12 items with CacheSize 10 skip the first 2 and keep the 10 at the
                // tail, which are the newest because Load sorts ascending by time.
                if (this.cacheSize > 0 && this.items.Length > this.cacheSize)
                    this.items = ListModule.OfSeq(this.items.Skip(this.items.Length - this.cacheSize));
            }

            /// <summary>
            /// Reads the list Save wrote, oldest first. A store whose kind is unknown, whose mirror
            /// is no longer there or whose encoding this machine lacks is left out.
            /// </summary>
            public void Load()
            {
                // Registers the code-page encodings so that names beyond the built-in set resolve
                // in GetEncoding below.
                Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                // A missing or malformed file throws here, before the current items are touched.
                var document = XDocument.Load(this.fileInfo.FullName);
                var loaded = new System.Collections.Generic.List<RecentItem>();
                // A document without a root element yields no items.
                foreach (var element in document.Root?.Elements(XName.Get("Item")) ?? Enumerable.Empty<XElement>())
                {
                    var pathElement = element.Element(XName.Get("Path"));
                    var kind = (string)pathElement?.Element(XName.Get("Kind"));
                    var address = (string)pathElement?.Element(XName.Get("Address"));
                    var timeElement = element.Element(XName.Get("Time"));
                    if (kind == null || address == null || timeElement == null)
                        continue;
                    var path = ObjectStorePath.TryOfKindAndLiteral(kind, address, this.mirrorManager);
                    if (path == null)
                        continue;
                    Encoding encoding;
                    try
                    {
                        // An encoding name that GetEncoding does not know throws
                        // ArgumentException, which skips only this item.
                        encoding = Encoding.GetEncoding((string)element.Element(XName.Get("Encoding")) ?? "");
                    }
                    catch (ArgumentException)
                    {
                        continue;
                    }
                    FSharpOption<StoreLoadSummary> summary = null;
                    var summaryElement = element.Element(XName.Get("Summary"));
                    if (summaryElement != null)
                    {
                        // A summary missing either count is dropped, while the item itself is
                        // kept.
                        var objects = tryGetIntAttribute(summaryElement, "Objects");
                        var errors = tryGetIntAttribute(summaryElement, "Errors");
                        if (objects != null && errors != null)
                            summary = FSharpOption<StoreLoadSummary>.Some(new StoreLoadSummary(objects.Value, errors.Value));
                    }
                    // The explicit conversion parses the XML date text; a malformed time throws
                    // FormatException and ends the whole load.
                    loaded.Add(new RecentItem(path.Value, encoding, (DateTime)timeElement, summary));
                }
                // Sorting ascending by time keeps the order that CropItems and CacheSize rely on,
                // with the newest at the end.
                this.items = ListModule.OfSeq(loaded.OrderBy(ItemTimeKey.Invoke));
                this.CropItems();
                this.timeStamp = FSharpOption<DateTime>.Some(DateTime.Now);
                // F# unit is passed as null.
                this.update.Invoke(null);
            }
        }
    }
}
