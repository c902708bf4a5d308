/*
 * Message is the vocabulary of requests for a workspace-session agent, built as a closed union of
 * fifteen cases. Each case is a nested subclass that stores its payload in readonly fields and
 * passes a fixed integer tag, 0 to 14, to the base constructor. Callers build a message through
 * the static New… factories, which return it typed only as Message. A receiver tells cases apart
 * by Tag or an Is… property, then downcasts to read the Item fields. Cases that ask a question or
 * need confirmation carry an FSharpAsyncReplyChannel, and the handler answers the sender through
 * it; the rest are one-way, and the nested proxy classes only shape what a debugger shows.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Workspace;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Vallavan.Prism.WorkspaceSession;

/// <summary>
/// RequireQualifiedAccess makes F# callers write Manager.Message rather than opening the module
/// unqualified. The Module mapping lets F# tooling read this static class as a module.
/// </summary>
[global::Microsoft.FSharp.Core.RequireQualifiedAccessAttribute]
[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
internal static class Manager
{
	/// <summary>
	/// Abstract base of the union. Every instance is one of the fifteen nested case classes below,
	/// and Tag says which one. NoComparison and NoEquality stop F# code from applying = or compare
	/// to a Message, so messages can only be inspected case by case. DebuggerDisplay routes the
	/// debugger's one-line summary through __DebugDisplay instead of the type name.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	[global::Microsoft.FSharp.Core.NoComparisonAttribute]
	[global::Microsoft.FSharp.Core.NoEqualityAttribute]
	[global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
	[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType | global::Microsoft.FSharp.Core.SourceConstructFlags.NonPublicRepresentation)]
	internal abstract class Message
	{
		/// <summary>
		/// Debugger view of a SetSaveInterval message. The DebuggerTypeProxy on that case class
		/// points here, so the debugger lists the Item property instead of the raw hidden field.
		/// Every proxy below follows the same shape: it holds the case object and re-exposes each
		/// payload field as a read-only property.
		/// </summary>
		[SpecialName]
		internal class SetSaveIntervalProxy
		{
			/// <summary>
			/// Hidden so the debugger lists only the proxy's properties and does not show the
			/// wrapped case a second time.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal Message.SetSaveInterval _obj;
			/// <summary>
			/// DynamicDependency keeps Message's fields and properties in a trimmed build whenever
			/// this constructor is kept, so the members the debugger view reads stay present.
			/// </summary>
			[DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
			[DebuggerNonUserCode]
			public SetSaveIntervalProxy(Message.SetSaveInterval obj)
			{
				// The proxy keeps a reference to the case and reads from it on every property
				// access; it never writes to it.
				_obj = obj;
			}

			/// <summary>
			/// Field mapping (0, 0) means field 0 of union case 0, the same pair that
			/// SetSaveInterval.Item carries.
			/// </summary>
			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
			[DebuggerNonUserCode]
			public int Item => _obj.item;
		}

		/// <summary>
		/// Debugger view of a Save message, with two entries: the force flag and the reply channel.
		/// </summary>
		[SpecialName]
		internal class SaveProxy
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal Message.Save _obj;
			[DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
			[DebuggerNonUserCode]
			public SaveProxy(Message.Save obj)
			{
				_obj = obj;
			}

			/// <summary>
			/// Save is the only case whose first field has its own name, so both the case and this
			/// proxy expose it as forceSave rather than Item1. Mapping (1, 0) is field 0 of case 1.
			/// </summary>
			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
			[DebuggerNonUserCode]
			public bool forceSave => _obj._forceSave;
			/// <summary>
			/// The second field keeps the positional name Item2 even though the first is named; its
			/// mapping is (1, 1).
			/// </summary>
			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
			[DebuggerNonUserCode]
			public FSharpAsyncReplyChannel<Unit> Item2 => _obj.item2;
		}

		/// <summary>
		/// Debugger view of SetRecentWorkspace, showing the workspace reference and the DateTime
		/// sent with it. The case carries no reply channel.
		/// </summary>
		[SpecialName]
		internal class SetRecentWorkspaceProxy
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal Message.SetRecentWorkspace _obj;
			[DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
			[DebuggerNonUserCode]
			public SetRecentWorkspaceProxy(Message.SetRecentWorkspace obj)
			{
				_obj = obj;
			}

			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
			[DebuggerNonUserCode]
			public WorkspaceSourceRef Item1 => _obj.item1;
			/// <summary>
			/// Mapping (2, 1): field 1 of case 2, matching SetRecentWorkspace.Item2.
			/// </summary>
			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 1)]
			[DebuggerNonUserCode]
			public DateTime Item2 => _obj.item2;
		}

		/// <summary>
		/// Debugger view of RemoveRecentWorkspace: the workspace reference and the bool the case
		/// carries, shown as stored.
		/// </summary>
		[SpecialName]
		internal class RemoveRecentWorkspaceProxy
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal Message.RemoveRecentWorkspace _obj;
			[DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
			[DebuggerNonUserCode]
			public RemoveRecentWorkspaceProxy(Message.RemoveRecentWorkspace obj)
			{
				_obj = obj;
			}

			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 0)]
			[DebuggerNonUserCode]
			public WorkspaceSourceRef Item1 => _obj.item1;
			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 1)]
			[DebuggerNonUserCode]
			public bool Item2 => _obj.item2;
		}

		/// <summary>
		/// Debugger view of GetRecentItems. Its only entry is the reply channel, because this case
		/// carries no other data.
		/// </summary>
		[SpecialName]
		internal class GetRecentItemsProxy
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal Message.GetRecentItems _obj;
			[DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
			[DebuggerNonUserCode]
			public GetRecentItemsProxy(Message.GetRecentItems obj)
			{
				_obj = obj;
			}

			/// <summary>
			/// The answer sent back on this channel is an F# list of WorkspaceInfo, which may be
			/// the empty list.
			/// </summary>
			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4, 0)]
			[DebuggerNonUserCode]
			public FSharpAsyncReplyChannel<FSharpList<WorkspaceInfo>> Item => _obj.item;
		}

		/// <summary>
		/// Debugger view of SetRecentNavigation: a workspace reference and the NavigationPath sent
		/// with it. This case is one-way.
		/// </summary>
		[SpecialName]
		internal class SetRecentNavigationProxy
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal Message.SetRecentNavigation _obj;
			[DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
			[DebuggerNonUserCode]
			public SetRecentNavigationProxy(Message.SetRecentNavigation obj)
			{
				_obj = obj;
			}

			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 5, 0)]
			[DebuggerNonUserCode]
			public WorkspaceSourceRef Item1 => _obj.item1;
			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 5, 1)]
			[DebuggerNonUserCode]
			public NavigationPath Item2 => _obj.item2;
		}

		/// <summary>
		/// Debugger view of GetRecentNavigation, whose channel answers with an option, so a reply
		/// can be None as well as Some path.
		/// </summary>
		[SpecialName]
		internal class GetRecentNavigationProxy
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal Message.GetRecentNavigation _obj;
			[DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
			[DebuggerNonUserCode]
			public GetRecentNavigationProxy(Message.GetRecentNavigation obj)
			{
				_obj = obj;
			}

			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 6, 0)]
			[DebuggerNonUserCode]
			public WorkspaceSourceRef Item1 => _obj.item1;
			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 6, 1)]
			[DebuggerNonUserCode]
			public FSharpAsyncReplyChannel<FSharpOption<NavigationPath>> Item2 => _obj.item2;
		}

		/// <summary>
		/// Debugger view of Bookmark, the only case with three fields: a workspace reference, a
		/// NavigationPath and a BookmarkAction.
		/// </summary>
		[SpecialName]
		internal class BookmarkProxy
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal Message.Bookmark _obj;
			[DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
			[DebuggerNonUserCode]
			public BookmarkProxy(Message.Bookmark obj)
			{
				_obj = obj;
			}

			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 7, 0)]
			[DebuggerNonUserCode]
			public WorkspaceSourceRef Item1 => _obj.item1;
			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 7, 1)]
			[DebuggerNonUserCode]
			public NavigationPath Item2 => _obj.item2;
			/// <summary>
			/// Field index 2 appears only on case 7, since every other case has at most two fields.
			/// </summary>
			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 7, 2)]
			[DebuggerNonUserCode]
			public WorkspaceMetadata.BookmarkAction Item3 => _obj.item3;
		}

		/// <summary>
		/// Debugger view of GetBookmarks: the workspace reference, and a reply channel that answers
		/// with an F# list of NavigationPath, possibly empty.
		/// </summary>
		[SpecialName]
		internal class GetBookmarksProxy
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal Message.GetBookmarks _obj;
			[DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
			[DebuggerNonUserCode]
			public GetBookmarksProxy(Message.GetBookmarks obj)
			{
				_obj = obj;
			}

			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 8, 0)]
			[DebuggerNonUserCode]
			public WorkspaceSourceRef Item1 => _obj.item1;
			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 8, 1)]
			[DebuggerNonUserCode]
			public FSharpAsyncReplyChannel<FSharpList<NavigationPath>> Item2 => _obj.item2;
		}

		/// <summary>
		/// Debugger view of SetObjectIndexView, pairing a workspace reference with an
		/// ObjectIndexViewState. This case is one-way.
		/// </summary>
		[SpecialName]
		internal class SetObjectIndexViewProxy
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal Message.SetObjectIndexView _obj;
			[DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
			[DebuggerNonUserCode]
			public SetObjectIndexViewProxy(Message.SetObjectIndexView obj)
			{
				_obj = obj;
			}

			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 9, 0)]
			[DebuggerNonUserCode]
			public WorkspaceSourceRef Item1 => _obj.item1;
			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 9, 1)]
			[DebuggerNonUserCode]
			public WorkspaceMetadata.ObjectIndexViewState Item2 => _obj.item2;
		}

		/// <summary>
		/// Debugger view of GetObjectIndexView, whose reply is an option of ObjectIndexViewState
		/// rather than a plain value.
		/// </summary>
		[SpecialName]
		internal class GetObjectIndexViewProxy
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal Message.GetObjectIndexView _obj;
			[DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
			[DebuggerNonUserCode]
			public GetObjectIndexViewProxy(Message.GetObjectIndexView obj)
			{
				_obj = obj;
			}

			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 10, 0)]
			[DebuggerNonUserCode]
			public WorkspaceSourceRef Item1 => _obj.item1;
			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 10, 1)]
			[DebuggerNonUserCode]
			public FSharpAsyncReplyChannel<FSharpOption<WorkspaceMetadata.ObjectIndexViewState>> Item2 => _obj.item2;
		}

		/// <summary>
		/// Debugger view of LoadWorkspaceSession, a one-way case with a single workspace reference
		/// shown under the name Item.
		/// </summary>
		[SpecialName]
		internal class LoadWorkspaceSessionProxy
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal Message.LoadWorkspaceSession _obj;
			[DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
			[DebuggerNonUserCode]
			public LoadWorkspaceSessionProxy(Message.LoadWorkspaceSession obj)
			{
				_obj = obj;
			}

			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 11, 0)]
			[DebuggerNonUserCode]
			public WorkspaceSourceRef Item => _obj.item;
		}

		/// <summary>
		/// Debugger view of LoadWorkspaceInfo. Unlike GetRecentItems, its reply is a single
		/// WorkspaceInfo, not a list or an option.
		/// </summary>
		[SpecialName]
		internal class LoadWorkspaceInfoProxy
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal Message.LoadWorkspaceInfo _obj;
			[DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
			[DebuggerNonUserCode]
			public LoadWorkspaceInfoProxy(Message.LoadWorkspaceInfo obj)
			{
				_obj = obj;
			}

			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 12, 0)]
			[DebuggerNonUserCode]
			public WorkspaceSourceRef Item1 => _obj.item1;
			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 12, 1)]
			[DebuggerNonUserCode]
			public FSharpAsyncReplyChannel<WorkspaceInfo> Item2 => _obj.item2;
		}

		/// <summary>
		/// Debugger view of ActualizeObject: a workspace reference plus an ActualizationSnapshot,
		/// with no reply channel.
		/// </summary>
		[SpecialName]
		internal class ActualizeObjectProxy
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal Message.ActualizeObject _obj;
			[DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
			[DebuggerNonUserCode]
			public ActualizeObjectProxy(Message.ActualizeObject obj)
			{
				_obj = obj;
			}

			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 13, 0)]
			[DebuggerNonUserCode]
			public WorkspaceSourceRef Item1 => _obj.item1;
			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 13, 1)]
			[DebuggerNonUserCode]
			public WorkspaceMetadataLocation.ActualizationSnapshot Item2 => _obj.item2;
		}

		/// <summary>
		/// Debugger view of ActualizeSession, the last case. Its reply channel carries Unit, so a
		/// reply holds no value and only signals the waiting sender.
		/// </summary>
		[SpecialName]
		internal class ActualizeSessionProxy
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal Message.ActualizeSession _obj;
			[DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
			[DebuggerNonUserCode]
			public ActualizeSessionProxy(Message.ActualizeSession obj)
			{
				_obj = obj;
			}

			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 14, 0)]
			[DebuggerNonUserCode]
			public WorkspaceSourceRef Item1 => _obj.item1;
			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 14, 1)]
			[DebuggerNonUserCode]
			public FSharpAsyncReplyChannel<Unit> Item2 => _obj.item2;
		}

		/// <summary>
		/// Case 0, one-way, carrying a single int. Three values must stay equal: the tag passed to
		/// base, the UnionCase index on NewSetSaveInterval, and the number IsSetSaveInterval
		/// compares with. If one changes without the others, Tag tests pick the wrong case.
		/// </summary>
		[Serializable]
		[DebuggerTypeProxy(typeof(Message.SetSaveIntervalProxy))]
		[DebuggerDisplay("{__DebugDisplay(),nq}")]
		[SpecialName]
		internal class SetSaveInterval : Message
		{
			/// <summary>
			/// Raw storage behind Item. It is hidden from the debugger because the proxy already
			/// shows it.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly int item;
			[DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
			[DebuggerNonUserCode]
			internal SetSaveInterval(int item)
				: base(0)
			{
				this.item = item;
			}

			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
			[DebuggerNonUserCode]
			internal int Item => item;
		}

		/// <summary>
		/// Case 1 carries a bool and a reply channel of Unit. Whoever waits on the other end of the
		/// channel stays waiting until Reply is called on it.
		/// </summary>
		[Serializable]
		[DebuggerTypeProxy(typeof(Message.SaveProxy))]
		[DebuggerDisplay("{__DebugDisplay(),nq}")]
		[SpecialName]
		internal class Save : Message
		{
			/// <summary>
			/// The bool is stored as _forceSave and read through forceSave, both here and in the
			/// proxy.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly bool _forceSave;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly FSharpAsyncReplyChannel<Unit> item2;
			[DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
			[DebuggerNonUserCode]
			internal Save(bool _forceSave, FSharpAsyncReplyChannel<Unit> item2)
				: base(1)
			{
				// Both fields are readonly, so a Save message cannot change after construction.
				// The same holds for every case class below.
				this._forceSave = _forceSave;
				this.item2 = item2;
			}

			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
			[DebuggerNonUserCode]
			internal bool forceSave => _forceSave;
			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
			[DebuggerNonUserCode]
			internal FSharpAsyncReplyChannel<Unit> Item2 => item2;
		}

		/// <summary>
		/// Case 2, one-way, pairing a WorkspaceSourceRef with a DateTime. The DateTime is stored
		/// exactly as passed, with no conversion of its Kind.
		/// </summary>
		[Serializable]
		[DebuggerTypeProxy(typeof(Message.SetRecentWorkspaceProxy))]
		[DebuggerDisplay("{__DebugDisplay(),nq}")]
		[SpecialName]
		internal class SetRecentWorkspace : Message
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly WorkspaceSourceRef item1;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly DateTime item2;
			[DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
			[DebuggerNonUserCode]
			internal SetRecentWorkspace(WorkspaceSourceRef item1, DateTime item2)
				: base(2)
			{
				// The constructor assigns fields in parameter order, matching the Item1, Item2
				// positions given in the field mappings.
				this.item1 = item1;
				this.item2 = item2;
			}

			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
			[DebuggerNonUserCode]
			internal WorkspaceSourceRef Item1 => item1;
			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 1)]
			[DebuggerNonUserCode]
			internal DateTime Item2 => item2;
		}

		/// <summary>
		/// Case 3, one-way, carrying a WorkspaceSourceRef and a bool. The bool is stored unchanged;
		/// its effect is decided by whatever handles the message.
		/// </summary>
		[Serializable]
		[DebuggerTypeProxy(typeof(Message.RemoveRecentWorkspaceProxy))]
		[DebuggerDisplay("{__DebugDisplay(),nq}")]
		[SpecialName]
		internal class RemoveRecentWorkspace : Message
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly WorkspaceSourceRef item1;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly bool item2;
			[DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
			[DebuggerNonUserCode]
			internal RemoveRecentWorkspace(WorkspaceSourceRef item1, bool item2)
				: base(3)
			{
				this.item1 = item1;
				this.item2 = item2;
			}

			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 0)]
			[DebuggerNonUserCode]
			internal WorkspaceSourceRef Item1 => item1;
			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 1)]
			[DebuggerNonUserCode]
			internal bool Item2 => item2;
		}

		/// <summary>
		/// Case 4 carries nothing but its reply channel, so the request needs no argument. The
		/// answer is a list of WorkspaceInfo.
		/// </summary>
		[Serializable]
		[DebuggerTypeProxy(typeof(Message.GetRecentItemsProxy))]
		[DebuggerDisplay("{__DebugDisplay(),nq}")]
		[SpecialName]
		internal class GetRecentItems : Message
		{
			/// <summary>
			/// Single-field cases name their field item rather than item1; the same is true of
			/// SetSaveInterval and LoadWorkspaceSession.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly FSharpAsyncReplyChannel<FSharpList<WorkspaceInfo>> item;
			[DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
			[DebuggerNonUserCode]
			internal GetRecentItems(FSharpAsyncReplyChannel<FSharpList<WorkspaceInfo>> item)
				: base(4)
			{
				this.item = item;
			}

			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4, 0)]
			[DebuggerNonUserCode]
			internal FSharpAsyncReplyChannel<FSharpList<WorkspaceInfo>> Item => item;
		}

		/// <summary>
		/// Case 5, one-way, pairing a WorkspaceSourceRef with a NavigationPath and expecting no
		/// answer.
		/// </summary>
		[Serializable]
		[DebuggerTypeProxy(typeof(Message.SetRecentNavigationProxy))]
		[DebuggerDisplay("{__DebugDisplay(),nq}")]
		[SpecialName]
		internal class SetRecentNavigation : Message
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly WorkspaceSourceRef item1;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly NavigationPath item2;
			[DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
			[DebuggerNonUserCode]
			internal SetRecentNavigation(WorkspaceSourceRef item1, NavigationPath item2)
				: base(5)
			{
				this.item1 = item1;
				this.item2 = item2;
			}

			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 5, 0)]
			[DebuggerNonUserCode]
			internal WorkspaceSourceRef Item1 => item1;
			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 5, 1)]
			[DebuggerNonUserCode]
			internal NavigationPath Item2 => item2;
		}

		/// <summary>
		/// Case 6 pairs a workspace reference with a reply channel of
		/// FSharpOption&lt;NavigationPath&gt;. F# represents None as null, so a None reply arrives
		/// as a null result to C# code reading it.
		/// </summary>
		[Serializable]
		[DebuggerTypeProxy(typeof(Message.GetRecentNavigationProxy))]
		[DebuggerDisplay("{__DebugDisplay(),nq}")]
		[SpecialName]
		internal class GetRecentNavigation : Message
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly WorkspaceSourceRef item1;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly FSharpAsyncReplyChannel<FSharpOption<NavigationPath>> item2;
			[DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
			[DebuggerNonUserCode]
			internal GetRecentNavigation(WorkspaceSourceRef item1, FSharpAsyncReplyChannel<FSharpOption<NavigationPath>> item2)
				: base(6)
			{
				this.item1 = item1;
				this.item2 = item2;
			}

			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 6, 0)]
			[DebuggerNonUserCode]
			internal WorkspaceSourceRef Item1 => item1;
			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 6, 1)]
			[DebuggerNonUserCode]
			internal FSharpAsyncReplyChannel<FSharpOption<NavigationPath>> Item2 => item2;
		}

		/// <summary>
		/// Case 7, one-way, and the only case with three fields. The constructor takes them in
		/// Item1, Item2, Item3 order, and the factory passes them in that same order.
		/// </summary>
		[Serializable]
		[DebuggerTypeProxy(typeof(Message.BookmarkProxy))]
		[DebuggerDisplay("{__DebugDisplay(),nq}")]
		[SpecialName]
		internal class Bookmark : Message
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly WorkspaceSourceRef item1;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly NavigationPath item2;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly WorkspaceMetadata.BookmarkAction item3;
			[DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
			[DebuggerNonUserCode]
			internal Bookmark(WorkspaceSourceRef item1, NavigationPath item2, WorkspaceMetadata.BookmarkAction item3)
				: base(7)
			{
				this.item1 = item1;
				this.item2 = item2;
				// All three fields are set before the object is returned, so a Bookmark never
				// exposes a half-filled payload.
				this.item3 = item3;
			}

			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 7, 0)]
			[DebuggerNonUserCode]
			internal WorkspaceSourceRef Item1 => item1;
			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 7, 1)]
			[DebuggerNonUserCode]
			internal NavigationPath Item2 => item2;
			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 7, 2)]
			[DebuggerNonUserCode]
			internal WorkspaceMetadata.BookmarkAction Item3 => item3;
		}

		/// <summary>
		/// Case 8 carries the workspace reference alongside a reply channel that answers with an F#
		/// list of NavigationPath.
		/// </summary>
		[Serializable]
		[DebuggerTypeProxy(typeof(Message.GetBookmarksProxy))]
		[DebuggerDisplay("{__DebugDisplay(),nq}")]
		[SpecialName]
		internal class GetBookmarks : Message
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly WorkspaceSourceRef item1;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly FSharpAsyncReplyChannel<FSharpList<NavigationPath>> item2;
			[DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
			[DebuggerNonUserCode]
			internal GetBookmarks(WorkspaceSourceRef item1, FSharpAsyncReplyChannel<FSharpList<NavigationPath>> item2)
				: base(8)
			{
				this.item1 = item1;
				this.item2 = item2;
			}

			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 8, 0)]
			[DebuggerNonUserCode]
			internal WorkspaceSourceRef Item1 => item1;
			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 8, 1)]
			[DebuggerNonUserCode]
			internal FSharpAsyncReplyChannel<FSharpList<NavigationPath>> Item2 => item2;
		}

		/// <summary>
		/// Case 9, one-way, sending an ObjectIndexViewState together with its workspace reference.
		/// </summary>
		[Serializable]
		[DebuggerTypeProxy(typeof(Message.SetObjectIndexViewProxy))]
		[DebuggerDisplay("{__DebugDisplay(),nq}")]
		[SpecialName]
		internal class SetObjectIndexView : Message
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly WorkspaceSourceRef item1;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly WorkspaceMetadata.ObjectIndexViewState item2;
			[DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
			[DebuggerNonUserCode]
			internal SetObjectIndexView(WorkspaceSourceRef item1, WorkspaceMetadata.ObjectIndexViewState item2)
				: base(9)
			{
				this.item1 = item1;
				this.item2 = item2;
			}

			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 9, 0)]
			[DebuggerNonUserCode]
			internal WorkspaceSourceRef Item1 => item1;
			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 9, 1)]
			[DebuggerNonUserCode]
			internal WorkspaceMetadata.ObjectIndexViewState Item2 => item2;
		}

		/// <summary>
		/// Case 10 is the reply-channel counterpart of case 9 and answers with an optional state.
		/// As with case 6, a None reply reaches C# code as null.
		/// </summary>
		[Serializable]
		[DebuggerTypeProxy(typeof(Message.GetObjectIndexViewProxy))]
		[DebuggerDisplay("{__DebugDisplay(),nq}")]
		[SpecialName]
		internal class GetObjectIndexView : Message
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly WorkspaceSourceRef item1;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly FSharpAsyncReplyChannel<FSharpOption<WorkspaceMetadata.ObjectIndexViewState>> item2;
			[DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
			[DebuggerNonUserCode]
			internal GetObjectIndexView(WorkspaceSourceRef item1, FSharpAsyncReplyChannel<FSharpOption<WorkspaceMetadata.ObjectIndexViewState>> item2)
				: base(10)
			{
				this.item1 = item1;
				this.item2 = item2;
			}

			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 10, 0)]
			[DebuggerNonUserCode]
			internal WorkspaceSourceRef Item1 => item1;
			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 10, 1)]
			[DebuggerNonUserCode]
			internal FSharpAsyncReplyChannel<FSharpOption<WorkspaceMetadata.ObjectIndexViewState>> Item2 => item2;
		}

		/// <summary>
		/// Case 11, one-way, whose single field is named item rather than item1.
		/// </summary>
		[Serializable]
		[DebuggerTypeProxy(typeof(Message.LoadWorkspaceSessionProxy))]
		[DebuggerDisplay("{__DebugDisplay(),nq}")]
		[SpecialName]
		internal class LoadWorkspaceSession : Message
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly WorkspaceSourceRef item;
			[DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
			[DebuggerNonUserCode]
			internal LoadWorkspaceSession(WorkspaceSourceRef item)
				: base(11)
			{
				this.item = item;
			}

			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 11, 0)]
			[DebuggerNonUserCode]
			internal WorkspaceSourceRef Item => item;
		}

		/// <summary>
		/// Case 12 asks for a single WorkspaceInfo for a workspace reference. The channel's type
		/// allows exactly one WorkspaceInfo value per reply, with no option wrapper.
		/// </summary>
		[Serializable]
		[DebuggerTypeProxy(typeof(Message.LoadWorkspaceInfoProxy))]
		[DebuggerDisplay("{__DebugDisplay(),nq}")]
		[SpecialName]
		internal class LoadWorkspaceInfo : Message
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly WorkspaceSourceRef item1;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly FSharpAsyncReplyChannel<WorkspaceInfo> item2;
			[DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
			[DebuggerNonUserCode]
			internal LoadWorkspaceInfo(WorkspaceSourceRef item1, FSharpAsyncReplyChannel<WorkspaceInfo> item2)
				: base(12)
			{
				this.item1 = item1;
				this.item2 = item2;
			}

			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 12, 0)]
			[DebuggerNonUserCode]
			internal WorkspaceSourceRef Item1 => item1;
			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 12, 1)]
			[DebuggerNonUserCode]
			internal FSharpAsyncReplyChannel<WorkspaceInfo> Item2 => item2;
		}

		/// <summary>
		/// Case 13, one-way, carrying a workspace reference and an ActualizationSnapshot.
		/// </summary>
		[Serializable]
		[DebuggerTypeProxy(typeof(Message.ActualizeObjectProxy))]
		[DebuggerDisplay("{__DebugDisplay(),nq}")]
		[SpecialName]
		internal class ActualizeObject : Message
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly WorkspaceSourceRef item1;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly WorkspaceMetadataLocation.ActualizationSnapshot item2;
			[DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
			[DebuggerNonUserCode]
			internal ActualizeObject(WorkspaceSourceRef item1, WorkspaceMetadataLocation.ActualizationSnapshot item2)
				: base(13)
			{
				this.item1 = item1;
				this.item2 = item2;
			}

			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 13, 0)]
			[DebuggerNonUserCode]
			internal WorkspaceSourceRef Item1 => item1;
			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 13, 1)]
			[DebuggerNonUserCode]
			internal WorkspaceMetadataLocation.ActualizationSnapshot Item2 => item2;
		}

		/// <summary>
		/// Case 14 carries a workspace reference and a Unit reply channel, so its sender can wait
		/// until the handler replies, without receiving data.
		/// </summary>
		[Serializable]
		[DebuggerTypeProxy(typeof(Message.ActualizeSessionProxy))]
		[DebuggerDisplay("{__DebugDisplay(),nq}")]
		[SpecialName]
		internal class ActualizeSession : Message
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly WorkspaceSourceRef item1;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly FSharpAsyncReplyChannel<Unit> item2;
			[DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
			[DebuggerNonUserCode]
			internal ActualizeSession(WorkspaceSourceRef item1, FSharpAsyncReplyChannel<Unit> item2)
				: base(14)
			{
				this.item1 = item1;
				this.item2 = item2;
			}

			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 14, 0)]
			[DebuggerNonUserCode]
			internal WorkspaceSourceRef Item1 => item1;
			[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 14, 1)]
			[DebuggerNonUserCode]
			internal FSharpAsyncReplyChannel<Unit> Item2 => item2;
		}

		/// <summary>
		/// Tag storage, set once by the base constructor and never changed afterward. The values 0
		/// to 14 follow the order of the cases, and each Is… property compares against exactly one
		/// of them.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly int _tag;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[DebuggerNonUserCode]
		internal int Tag => _tag;
		/// <summary>
		/// Each case constructor passes its fixed tag here, so the tag comes only from those
		/// constants. This DynamicDependency also lists nested types, which keeps the case classes
		/// in a trimmed build.
		/// </summary>
		[DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Message))]
		[DebuggerNonUserCode]
		internal Message(int _tag)
		{
			this._tag = _tag;
		}

		/// <summary>
		/// Target of the DebuggerDisplay attribute on Message and on every case class, so all cases
		/// share one summary format.
		/// </summary>
		[SpecialName]
		[DebuggerNonUserCode]
		internal object __DebugDisplay()
		{
			// The %+A format prints F# structured text that includes non-public fields. That
			// matters here because the union's representation is marked non-public. The result is
			// returned as object, which the debugger shows without quotes because of nq.
			return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Message, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
		}

		/// <summary>
		/// Each factory wraps its arguments in the matching case class and returns it typed as
		/// Message, so callers never depend on the concrete subclass. The UnionCase index on each
		/// factory equals the tag its case passes to the base constructor.
		/// </summary>
		[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
		[DebuggerNonUserCode]
		internal static Message NewSetSaveInterval(int item)
		{
			return new SetSaveInterval(item);
		}

		/// <summary>
		/// The bool parameter keeps the name _forceSave, the same name Save uses for its field.
		/// </summary>
		[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
		[DebuggerNonUserCode]
		internal static Message NewSave(bool _forceSave, FSharpAsyncReplyChannel<Unit> item2)
		{
			return new Save(_forceSave, item2);
		}

		/// <summary>
		/// Builds case 2. The DateTime is passed through untouched.
		/// </summary>
		[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
		[DebuggerNonUserCode]
		internal static Message NewSetRecentWorkspace(WorkspaceSourceRef item1, DateTime item2)
		{
			return new SetRecentWorkspace(item1, item2);
		}

		[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
		[DebuggerNonUserCode]
		internal static Message NewRemoveRecentWorkspace(WorkspaceSourceRef item1, bool item2)
		{
			return new RemoveRecentWorkspace(item1, item2);
		}

		/// <summary>
		/// The only factory whose sole argument is a reply channel. The sender supplies the channel
		/// it will wait on.
		/// </summary>
		[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 4)]
		[DebuggerNonUserCode]
		internal static Message NewGetRecentItems(FSharpAsyncReplyChannel<FSharpList<WorkspaceInfo>> item)
		{
			return new GetRecentItems(item);
		}

		[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 5)]
		[DebuggerNonUserCode]
		internal static Message NewSetRecentNavigation(WorkspaceSourceRef item1, NavigationPath item2)
		{
			return new SetRecentNavigation(item1, item2);
		}

		[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 6)]
		[DebuggerNonUserCode]
		internal static Message NewGetRecentNavigation(WorkspaceSourceRef item1, FSharpAsyncReplyChannel<FSharpOption<NavigationPath>> item2)
		{
			return new GetRecentNavigation(item1, item2);
		}

		/// <summary>
		/// The only three-argument factory; the arguments go to Bookmark in the same order.
		/// </summary>
		[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 7)]
		[DebuggerNonUserCode]
		internal static Message NewBookmark(WorkspaceSourceRef item1, NavigationPath item2, WorkspaceMetadata.BookmarkAction item3)
		{
			return new Bookmark(item1, item2, item3);
		}

		[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 8)]
		[DebuggerNonUserCode]
		internal static Message NewGetBookmarks(WorkspaceSourceRef item1, FSharpAsyncReplyChannel<FSharpList<NavigationPath>> item2)
		{
			return new GetBookmarks(item1, item2);
		}

		[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 9)]
		[DebuggerNonUserCode]
		internal static Message NewSetObjectIndexView(WorkspaceSourceRef item1, WorkspaceMetadata.ObjectIndexViewState item2)
		{
			return new SetObjectIndexView(item1, item2);
		}

		[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 10)]
		[DebuggerNonUserCode]
		internal static Message NewGetObjectIndexView(WorkspaceSourceRef item1, FSharpAsyncReplyChannel<FSharpOption<WorkspaceMetadata.ObjectIndexViewState>> item2)
		{
			return new GetObjectIndexView(item1, item2);
		}

		/// <summary>
		/// Builds case 11 from just a workspace reference. This message expects no reply.
		/// </summary>
		[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 11)]
		[DebuggerNonUserCode]
		internal static Message NewLoadWorkspaceSession(WorkspaceSourceRef item)
		{
			return new LoadWorkspaceSession(item);
		}

		[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 12)]
		[DebuggerNonUserCode]
		internal static Message NewLoadWorkspaceInfo(WorkspaceSourceRef item1, FSharpAsyncReplyChannel<WorkspaceInfo> item2)
		{
			return new LoadWorkspaceInfo(item1, item2);
		}

		[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 13)]
		[DebuggerNonUserCode]
		internal static Message NewActualizeObject(WorkspaceSourceRef item1, WorkspaceMetadataLocation.ActualizationSnapshot item2)
		{
			return new ActualizeObject(item1, item2);
		}

		/// <summary>
		/// The last factory, building tag 14. A new case added after it would need tag 15 and a
		/// matching Is… property.
		/// </summary>
		[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 14)]
		[DebuggerNonUserCode]
		internal static Message NewActualizeSession(WorkspaceSourceRef item1, FSharpAsyncReplyChannel<Unit> item2)
		{
			return new ActualizeSession(item1, item2);
		}

		/// <summary>
		/// Each Is… test reads Tag instead of checking the runtime type, so it costs one integer
		/// comparison. For any message built through these factories, exactly one of the fifteen is
		/// true.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[DebuggerNonUserCode]
		internal bool IsSetSaveInterval => Tag == 0;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[DebuggerNonUserCode]
		internal bool IsSave => Tag == 1;
		[DebuggerNonUserCode]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool IsSetRecentWorkspace => Tag == 2;
		/// <summary>
		/// Tag 3 corresponds to RemoveRecentWorkspace, the fourth case in declaration order.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[DebuggerNonUserCode]
		internal bool IsRemoveRecentWorkspace => Tag == 3;
		[DebuggerNonUserCode]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool IsGetRecentItems => Tag == 4;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[DebuggerNonUserCode]
		internal bool IsSetRecentNavigation => Tag == 5;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[DebuggerNonUserCode]
		internal bool IsGetRecentNavigation => Tag == 6;
		/// <summary>
		/// Tag 7 corresponds to Bookmark, the only three-field case.
		/// </summary>
		[DebuggerNonUserCode]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool IsBookmark => Tag == 7;
		[DebuggerNonUserCode]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool IsGetBookmarks => Tag == 8;
		[DebuggerNonUserCode]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool IsSetObjectIndexView => Tag == 9;
		[DebuggerNonUserCode]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool IsGetObjectIndexView => Tag == 10;
		/// <summary>
		/// Tag 11 corresponds to LoadWorkspaceSession.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[DebuggerNonUserCode]
		internal bool IsLoadWorkspaceSession => Tag == 11;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[DebuggerNonUserCode]
		internal bool IsLoadWorkspaceInfo => Tag == 12;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[DebuggerNonUserCode]
		internal bool IsActualizeObject => Tag == 13;
		/// <summary>
		/// Tag 14 is the highest value any case passes, so this is the last test.
		/// </summary>
		[DebuggerNonUserCode]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool IsActualizeSession => Tag == 14;

		/// <summary>
		/// Uses the same %+A structured formatter as __DebugDisplay but without its flags and
		/// precision. The text shows the case name and its fields.
		/// </summary>
		public override string ToString()
		{
			return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Message, string>, Unit, string, string, Message>("%+A")).Invoke(this);
		}
	}
}
