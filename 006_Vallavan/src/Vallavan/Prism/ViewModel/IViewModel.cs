/*
 * Declares small view-model contracts and data holders for the Prism UI. The capability interfaces
 * cover module source type, notifications, selection, key bindings, the filter bar, pinned-node
 * contexts, object references and computed values. The concrete view models hold file-system path
 * segments, commits and diagnostic key/value pairs. Each concrete class derives from the Mvvm
 * ViewModel base and only stores its constructor arguments in internal fields.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel
{

    using Vallavan.Prism.Mvvm.ViewModels.Notification;
  using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;
    public interface IModuleAgentViewModel
    {
        ModuleSourceType SourceType { get; }
    }

    public interface INotifiableViewModel
    {
        NotificationCollectionViewModel Notifications { get; }
    }

    // whether or not a view model is selectable in search-as-you-type
    public interface ISelectable
    {
        bool IsSelected { get; set; }
    }

    /// <summary>
    /// The one-argument constructor never assigns kind, so it keeps its default; for a struct
    /// FSharpValueOption, that default is ValueNone.
    /// </summary>
    public class FileSystemPathSegmentViewModel : ViewModel
    {
        internal string name;

        public FileSystemPathSegmentViewModel(string name)
        {
            this.name = name;
        }

        /// <summary>ValueNone when the path gives no kind.</summary>
        internal FSharpValueOption<FileKind> kind;

        /// <summary>
        /// Chains to the one-argument constructor first and then sets kind, so a call with a name
        /// and ValueSome Directory ends with both fields set.
        /// </summary>
        public FileSystemPathSegmentViewModel(string name, FSharpValueOption<FileKind> kind)
            : this(name)
        {
            this.kind = kind;
        }
    }

    public enum FileKind : byte
    {
        Directory = 0,
        File = 1,
    }

    /// <summary>
    /// Calls base(name), the one-argument constructor, so the inherited kind stays ValueNone here.
    /// aliasedPath is an optional F# argument, and a C# caller passing null gets None.
    /// </summary>
    public sealed class DirectoryPathSegmentViewModel : FileSystemPathSegmentViewModel
    {
        internal FSharpOption<string> aliasedPath;

        public DirectoryPathSegmentViewModel(string name, [OptionalArgument] FSharpOption<string> aliasedPath)
            : base(name)
        {
            this.aliasedPath = aliasedPath;
        }
    }

    /// <summary>
    /// committerWhen is a DateTimeOffset, so the committer's UTC offset is kept alongside the time.
    /// The author name is stored, but no author email or time is.
    /// </summary>
    public sealed class CommitViewModel : ViewModel
    {
        internal string sha;
        internal string messageShort;
        internal string message;
        internal DateTimeOffset committerWhen;
        internal string committerName;
        internal string committerEmail;
        internal string authorName;

        public CommitViewModel(string sha, string messageShort, string message, DateTimeOffset committerWhen, string committerName, string committerEmail, string authorName)
        {
            this.sha = sha;
            this.messageShort = messageShort;
            this.message = message;
            this.committerWhen = committerWhen;
            this.committerName = committerName;
            this.committerEmail = committerEmail;
            this.authorName = authorName;
        }
    }

    /// <summary>
    /// The value is typed as object, so any value can be held. Note that the constructor takes key
    /// first, then value.
    /// </summary>
    public class DiagnosticPropertyViewModel : ViewModel
    {
        internal object value;
        internal string key;

        public DiagnosticPropertyViewModel(string key, object value)
        {
            this.key = key;
            this.value = value;
        }
    }

    public interface IKeyBindingsProvider
    {
        FSharpList<KeyBinding> KeyBindings { get; }
    }

    /// <summary>
    /// Numbering starts at 1, so default(ExpansionCommand), for example an unassigned field, is 0
    /// and matches no member.
    /// </summary>
    public enum ExpansionCommand
    {
        ExpandAll = 1,
        CollapseAll = 2,
        ExpandModules = 3,
        ExpandObjects = 4,
        ExpandPinned = 5,
        Expand = 6,
        Collapse = 7,
        ExpandChildren = 8,
        CollapseChildren = 9,
    }

    /// <summary>
    /// Implementers raise PropertyChanged so that bound views can follow changes to ShowFilterBar
    /// and FilterBarRatio.
    /// </summary>
    public interface IFilterBarDataProvider : INotifyPropertyChanged
    {
        bool ShowFilterBar { get; }
        double FilterBarRatio { get; }
    }

    public interface INodeViewModelContext<TNodeViewModel>
    {
        /// <summary>
        /// Pinned is an ObservableCollection, so adding or removing a node raises CollectionChanged
        /// for any bound view.
        /// </summary>
        ObservableCollection<TNodeViewModel> Pinned { get; }
        bool IncludeUnpinned { get; set; }
        void InvalidateView();
    }

    public interface IObjectReferenceViewModel
    {
        // index agents require integer object symbols to serve requests and remain object ref agnostic
        // object reference resolvers, i.e. the inverse of index agents are not always object symbol aware but object ref aware
        FSharpValueOption<int> TryObjectSymbol { get; }
        // object index view model asks for this
        ViewModel Module { get; }
        // object index view model asks for this
        int TopologicalSortOrder { get; }
        ViewModel ObjectTypeView { get; }
        string Name { get; }
        string FullFormat { get; }
        bool IsHistoric { get; set; }
        /// <summary>
        /// ModuleId, Id and ObsoleteState use .NET nullables, while TryObjectSymbol above uses an
        /// F# value option, so absence is checked differently for each.
        /// </summary>
        Guid? ModuleId { get; }
        Vallavan.Syntax.ObjectType Type { get; }
        int? Id { get; }
        bool IsBookmarked { get; set; }
        Vallavan.Syntax.ObsoleteState? ObsoleteState { get; }
    }

    /// <summary>
    /// Value has no setter; changes to it are announced through PropertyChanged.
    /// </summary>
    public interface IComputationViewModel<T> : INotifyPropertyChanged
    {
        T Value { get; }
    }

}
