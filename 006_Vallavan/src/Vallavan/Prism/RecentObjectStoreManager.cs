/*
 * Keeps a list of recently opened object stores and writes it out as XML. RecentItemManager holds
 * the items in an F# list, with the latest addition at the end. AddItem and RemoveItem rebuild
 * that list with the path filters below, then call CropItems and then the update callback, so
 * listeners see the cropped list. Save writes every held item to the file in fileInfo and records
 * when it did so. Two items count as the same entry when their path kind and literal match
 * exactly.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Vallavan.Workspace;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace Vallavan.Prism
{
    [AutoOpen]
    public static partial class RecentObjectStoreManager
    {
        [CompilationArgumentCounts(new int[]
        {
            1,
            1
        })]
        [SpecialName]
        internal static string op_PlusDivide(string left, string right)
        {
            // Joins two strings with one slash, e.g. "a" and "b" give "a/b"; an existing trailing
            // slash is not trimmed, so "a/" and "b" give "a//b".
            return left + "/" + right;
        }

        internal static FSharpOption<int> tryGetIntAttribute(System.Xml.Linq.XElement summaryElement, string name)
        {
            // The lookup yields null when the element has no attribute of that name, and the check
            // below turns that into None.
            System.Xml.Linq.XAttribute xAttribute = summaryElement.Attribute(System.Xml.Linq.XName.Get(name));
            object obj = xAttribute;
            bool flag = Operators.IsNull(obj);
            FSharpOption<int> result;
            if (flag)
            {
                result = null;
            }
            else
            {
                string value = xAttribute.Value;
                int num2 = 0;
                // TryParse rejects text that is not an integer or lies outside the int range, so
                // "12" gives Some 12 while "abc" gives None, and a bad attribute never throws.
                bool flag3 = int.TryParse(value, out num2);
                if (flag3)
                {
                    result = FSharpOption<int>.Some(num2);
                }
                else
                {
                    result = null;
                }
            }
            return result;
        }

        [Serializable]
        [SealedAttribute]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public sealed partial class RecentItemManager
        {
            /// <summary>
            /// Called with unit after every AddItem and RemoveItem, once the list has been cropped.
            /// </summary>
            internal FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> update;

            internal MirrorManager mirrorManager;

            internal FileInfo fileInfo;

            /// <summary>
            /// None until a Save succeeds; after that, the local time at which the file was
            /// written.
            /// </summary>
            internal FSharpOption<DateTime> timeStamp;

            internal int cacheSize;

            internal int displaySize;

            /// <summary>
            /// Ordered by time of addition; AddItem appends, so the last element is the one added
            /// most recently.
            /// </summary>
            internal FSharpList<RecentItem> items;
            
            /// <summary>
            /// Add item
            /// </summary>
            public void AddItem(RecentItem item)
                    {
                        var thisManager = this;
                            // Dropping any entry with the same path before appending moves a
                            // reopened store to the end instead of listing it twice; e.g. [A, B,
                            // C] plus B2, which has B's path, becomes [A, C, B2].
                            this.items = ListModule.Filter<RecentItem>(new RecentObjectStoreManager.NotSamePathAsAdded(item), this.items);
                            this.items = ListModule.Append<RecentItem>(this.items, FSharpList<RecentItem>.Cons(item, FSharpList<RecentItem>.Empty));
                                thisManager.CropItems();
                                thisManager.update.Invoke(default(Microsoft.FSharp.Core.Unit));
                            }
                
                    /// <summary>
                    /// Remove item
                    /// </summary>
            public void RemoveItem(RecentItem removing)
                    {
                        RecentItemManager thisManager = this;
                        var thisManager1 = thisManager;
                        // Keeps every item whose path differs; removing an item that is not in the
                        // list leaves the list unchanged, yet the crop and update below still run.
                        var items_1 = SeqModule.ToList<RecentItem>(SeqModule.Where<RecentItem>(new RecentObjectStoreManager.NotSamePathAsRemoved(removing), thisManager.items));
                        thisManager1.items = items_1;
                        thisManager.CropItems();
                        thisManager.update.Invoke(default(Microsoft.FSharp.Core.Unit));
                    }
        
        public void Save()
        {
            try
            {
                // This exception is caught below and rewrapped like any other save failure.
                if (fileInfo == null)
                {
                    throw new Exception("Recent items file not specified (null)");
                }

                var itemElements = new List<XElement>();
                foreach (RecentItem item in items)
                {
                    var itemContent = new List<XElement>();
                    itemContent.Add(xe<string>("Encoding", item.encoding.WebName));
                    itemContent.Add(xe<DateTime>("Time", item.time));
                    var pathContent = new List<XElement>
                    {
                        xe<string>("Kind", item.path.KindId),
                        xe<string>("Address", item.path.Literal)
                    };
                    itemContent.Add(new XElement(XName.Get("Path"), pathContent));
                    // A null option is None, so items without a load summary get no Summary
                    // element.
                    if (item.summary != null)
                    {
                        StoreLoadSummary summary = item.summary.Value;
                        itemContent.Add(new XElement(XName.Get("Summary"),
                            new XAttribute(XName.Get("Objects"), summary.objects),
                            new XAttribute(XName.Get("Errors"), summary.errors)));
                    }
                    itemElements.Add(new XElement(XName.Get("Item"), itemContent));
                }

                var recent = new XElement(XName.Get("Recent"), itemElements);
                var document = new XDocument(recent);
                document.Save(fileInfo.FullName);
                // Set only after the write returns, so a failed save keeps the previous time
                // stamp.
                timeStamp = FSharpOption<DateTime>.Some(DateTime.Now);
            }
            catch (Exception ex)
            {
                // Every failure, the missing-file check included, surfaces as one exception naming
                // the file as formatted by %A, with the cause kept as its inner exception.
                throw new Exception(
                    PrintfModule.PrintFormatToStringThen<FSharpFunc<FileInfo, string>>(
                        new PrintfFormat<FSharpFunc<FileInfo, string>, Microsoft.FSharp.Core.Unit, string, string, FileInfo>(
                            "Error while saving file %A")).Invoke(fileInfo),
                    ex);
            }
        }
    }

    [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal static class ItemTimeKey
        {
            /// <summary>
            /// Returns the item's time unchanged, as a sort key.
            /// </summary>
            internal static DateTime Invoke(RecentItem x)
            {
                return x.time;
            }
        }

        [Serializable]
        internal sealed class NotSamePathAsAdded : FSharpFunc<RecentItem, bool>
        {
            public RecentItem item;

            [DebuggerNonUserCode]
            internal NotSamePathAsAdded(RecentItem item)
            {
                this.item = item;
            }

            public override bool Invoke(RecentItem filterItem)
            {
                return
                    !string.Equals(
                        string.Format("{0}://{1}", filterItem.path.KindId,
                            filterItem.path.Literal),
                        string.Format("{0}://{1}", this.item.path.KindId, this.item.path.Literal));
            }
        }

        [Serializable]
        internal sealed class NotSamePathAsRemoved : FSharpFunc<RecentItem, bool>
        {
            public RecentItem removing;

            [DebuggerNonUserCode]
            internal NotSamePathAsRemoved(RecentItem removing)
            {
                this.removing = removing;
            }

            /// <summary>
            /// Uses the same key as NotSamePathAsAdded, so removal matches exactly the entries that
            /// an addition would replace.
            /// </summary>
            public override bool Invoke(RecentItem filterItem)
            {
                return
                    !string.Equals(
                        string.Format("{0}://{1}", filterItem.path.KindId,
                            filterItem.path.Literal),
                        string.Format("{0}://{1}", removing.path.KindId, removing.path.Literal));
            }
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal static class ItemTimeKeyDescending
        {
            /// <summary>
            /// Yields the same time as ItemTimeKey; any descending order comes from how the caller
            /// applies the key.
            /// </summary>
            internal static DateTime Invoke(RecentItem x)
            {
                return x.time;
            }
        }
    }
}
