using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism;
using Vallavan.FileSystem;
using Vallavan.Workspace;

namespace Vallavan.Prism.WorkspaceSession
{
    // <summary>
    // This module contains the main workspace session manager.
    // </summary>
    internal static class Manager
    {
        // <summary>
        // This type declares messages that can be sent to the execution context
        // of the workspace session manager.
        // </summary>
        [Serializable]
        internal abstract class Message
        {
            /// <summary>
            /// Each subclass passes its own constant tag to the base constructor, and the Is*
            /// properties compare against these same numbers, so a tag must stay unique and must
            /// match between the constructor call and its test.
            /// </summary>
            private readonly int _tag;

            /// <summary>
            /// The constructor is internal, so only the nested cases below can derive from Message;
            /// a new case needs a new tag and a matching Is* property.
            /// </summary>
            internal Message(int tag)
            {
                _tag = tag;
            }

            internal int Tag => _tag;

            /// <summary>
            /// The New* factories return the base type, so callers switch on Tag or the Is*
            /// properties rather than on the concrete class.
            /// </summary>
            internal static Message NewSetSaveInterval(int item) => new SetSaveInterval(item);

            internal bool IsSetSaveInterval => Tag == 0;

            /// <summary>
            /// The reply channel must be answered once the save completes; a sender awaiting the
            /// reply otherwise waits for as long as its own timeout allows.
            /// </summary>
            internal static Message NewSave(bool forceSave, FSharpAsyncReplyChannel<Unit> item2) => new Save(forceSave, item2);

            internal bool IsSave => Tag == 1;

            internal static Message NewSetRecentWorkspace(RecentItem item) => new SetRecentWorkspace(item);

            internal bool IsSetRecentWorkspace => Tag == 2;

            internal static Message NewRemoveRecentWorkspace(FilePath item1, bool item2) => new RemoveRecentWorkspace(item1, item2);

            internal bool IsRemoveRecentWorkspace => Tag == 3;

            /// <summary>
            /// The reply carries an F# immutable list, so the receiver can hand out its current
            /// list without copying it.
            /// </summary>
            internal static Message NewGetRecentItems(FSharpAsyncReplyChannel<FSharpList<RecentItem>> item) => new GetRecentItems(item);

            internal bool IsGetRecentItems => Tag == 4;

            internal static Message NewSetRecentNavigation(FilePath item1, NavigationPath item2) => new SetRecentNavigation(item1, item2);

            internal bool IsSetRecentNavigation => Tag == 5;

            /// <summary>
            /// The reply is an option: None means no navigation path is stored for the given file.
            /// </summary>
            internal static Message NewGetRecentNavigation(FilePath item1, FSharpAsyncReplyChannel<FSharpOption<NavigationPath>> item2) => new GetRecentNavigation(item1, item2);

            internal bool IsGetRecentNavigation => Tag == 6;

            internal static Message NewLoadWorkspaceSession(FilePath item) => new LoadWorkspaceSession(item);

            internal bool IsLoadWorkspaceSession => Tag == 7;

            /// <summary>
            /// The Guid and the object info are passed separately, so the identifier does not have
            /// to be read from the info.
            /// </summary>
            internal static Message NewActualizeObject(FilePath item1, Guid item2, AlObjectInfo item3) => new ActualizeObject(item1, item2, item3);

            internal bool IsActualizeObject => Tag == 8;

            /// <summary>
            /// The reply channel lets the sender wait until the session for the given file has been
            /// brought up to date.
            /// </summary>
            internal static Message NewActualizeSession(FilePath item1, FSharpAsyncReplyChannel<Unit> item2) => new ActualizeSession(item1, item2);

            internal bool IsActualizeSession => Tag == 9;

            // <summary>
            // Specifies a new auto-save interval in milliseconds.
            // </summary>
            [Serializable]
            internal class SetSaveInterval : Message
            {
                /// <summary>
                /// Tag 0 marks this case; the interval is taken as given, so zero or a negative
                /// value is not rejected here.
                /// </summary>
                internal SetSaveInterval(int item) : base(0)
                {
                    Item = item;
                }

                internal int Item { get; }
            }

            // <summary>
            // Specifies a request to save in-memory data immediately.
            // </summary>
            [Serializable]
            internal class Save : Message
            {
                /// <summary>
                /// Tag 1 marks this case; forceSave keeps the lowercase name it was declared with,
                /// and callers refer to it by that name.
                /// </summary>
                internal Save(bool forceSave, FSharpAsyncReplyChannel<Unit> item2) : base(1)
                {
                    this.forceSave = forceSave;
                    Item2 = item2;
                }

                internal bool forceSave { get; }

                internal FSharpAsyncReplyChannel<Unit> Item2 { get; }
            }

            // <summary>
            // Specifies a new recent workspace.
            // </summary>
            // <param name="item">
            // The recent workspace to update or add.
            // </param>
            [Serializable]
            internal class SetRecentWorkspace : Message
            {
                /// <summary>
                /// Tag 2 marks this case; per its summary the item either updates an existing entry
                /// or adds a new one.
                /// </summary>
                internal SetRecentWorkspace(RecentItem item) : base(2)
                {
                    Item = item;
                }

                internal RecentItem Item { get; }
            }

            // <summary>
            // Specifies a request to remove a recent workspace.
            // </summary>
            // <param name="item1">
            // The model root of the workspace that's no longer recent.
            // </param>
            [Serializable]
            internal class RemoveRecentWorkspace : Message
            {
                /// <summary>
                /// Tag 3 marks this case; Item2 is a flag whose meaning is not stated here, so it
                /// should be read from the code that handles this message.
                /// </summary>
                internal RemoveRecentWorkspace(FilePath item1, bool item2) : base(3)
                {
                    Item1 = item1;
                    Item2 = item2;
                }

                internal FilePath Item1 { get; }

                internal bool Item2 { get; }
            }

            // <summary>
            // Specifies a request to get recent items.
            // </summary>
            [Serializable]
            internal class GetRecentItems : Message
            {
                /// <summary>
                /// Tag 4 marks this case.
                /// </summary>
                internal GetRecentItems(FSharpAsyncReplyChannel<FSharpList<RecentItem>> item) : base(4)
                {
                    Item = item;
                }

                internal FSharpAsyncReplyChannel<FSharpList<RecentItem>> Item { get; }
            }

            // <summary>
            // Specifies recent navigation path for an object.
            // </summary>
            // <param name="item1">
            // The source file of the object.
            // </param>
            // <param name="item2">
            // The navigation path to associate with the object in the source file.
            // </param>
            [Serializable]
            internal class SetRecentNavigation : Message
            {
                /// <summary>
                /// Tag 5 marks this case; the path is stored per file, so a later message for the
                /// same file replaces what GetRecentNavigation returns.
                /// </summary>
                internal SetRecentNavigation(FilePath item1, NavigationPath item2) : base(5)
                {
                    Item1 = item1;
                    Item2 = item2;
                }

                internal FilePath Item1 { get; }

                internal NavigationPath Item2 { get; }
            }

            // <summary>
            // Specifies a request to get the persisted navigation path of an object.
            // </summary>
            // <param name="item1">
            // The source file from which to retrieve the navigation path.
            // </param>
            [Serializable]
            internal class GetRecentNavigation : Message
            {
                /// <summary>
                /// Tag 6 marks this case.
                /// </summary>
                internal GetRecentNavigation(FilePath item1, FSharpAsyncReplyChannel<FSharpOption<NavigationPath>> item2) : base(6)
                {
                    Item1 = item1;
                    Item2 = item2;
                }

                internal FilePath Item1 { get; }

                internal FSharpAsyncReplyChannel<FSharpOption<NavigationPath>> Item2 { get; }
            }

            // <summary>
            // Specifies a notification that the specified session file has been
            // loaded.
            // </summary>
            // <param name="item">
            // The file from which the session has been loaded.
            // </param>
            [Serializable]
            internal class LoadWorkspaceSession : Message
            {
                /// <summary>
                /// Tag 7 marks this case; it is a notification only and carries no reply channel,
                /// so the sender cannot tell when it has been handled.
                /// </summary>
                internal LoadWorkspaceSession(FilePath item) : base(7)
                {
                    Item = item;
                }

                internal FilePath Item { get; }
            }

            // <summary>
            // Specifies a notification that the specified AL object is a candidate
            // for being created, updated, or deleted in the in-memory session.
            // </summary>
            // <param name="item1">
            // The file from which the session has been loaded.
            // </param>
            // <param name="item2">
            // The identifier of the object to be persisted.
            // </param>
            // <param name="item3">
            // The information about the object to be persisted.
            // </param>
            [Serializable]
            internal class ActualizeObject : Message
            {
                /// <summary>
                /// Tag 8 marks this case; like LoadWorkspaceSession it has no reply channel and is
                /// fire-and-forget.
                /// </summary>
                internal ActualizeObject(FilePath item1, Guid item2, AlObjectInfo item3) : base(8)
                {
                    Item1 = item1;
                    Item2 = item2;
                    Item3 = item3;
                }

                internal FilePath Item1 { get; }

                internal Guid Item2 { get; }

                internal AlObjectInfo Item3 { get; }
            }

            // <summary>
            // Specifies a notification that the specified session file has been
            // created or updated.
            // </summary>
            [Serializable]
            internal class ActualizeSession : Message
            {
                /// <summary>
                /// Tag 9 marks this case, the highest tag in use.
                /// </summary>
                internal ActualizeSession(FilePath item1, FSharpAsyncReplyChannel<Unit> item2) : base(9)
                {
                    Item1 = item1;
                    Item2 = item2;
                }

                internal FilePath Item1 { get; }

                internal FSharpAsyncReplyChannel<Unit> Item2 { get; }
            }
        }
    }
}
