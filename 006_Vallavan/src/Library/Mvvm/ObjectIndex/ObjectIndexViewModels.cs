// The WPF app's own library: the object index's columns, path groups and the preview
// of its grouping levels. Here beside the app because they name the app's ObjectIndexLevel.
using System;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.ViewModel;
using ViewModel = Vallavan.Prism.Mvvm.ViewModels.ViewModel;

namespace Vallavan.Prism.Mvvm.ViewModels.Al.ObjectIndex
{
    /// <summary>The columns the object index can show beside each object.</summary>
    public enum ObjectIndexColumn
    {
        Namespace,
        Folder,
        Module,
    }

    /// <summary>One optional column of the object index and whether it is shown (its default until the user changes it).</summary>
    [Serializable]
    public sealed class ObjectIndexColumnViewModel : ViewModel
    {
        internal bool isShown;

        public ObjectIndexColumnViewModel(ObjectIndexColumn column, string title, bool isShownByDefault)
        {
            this.Column = column;
            this.Title = title;
            this.IsShownByDefault = isShownByDefault;
            this.isShown = isShownByDefault;
        }

        public ObjectIndexColumn Column { get; }

        public string Title { get; }

        public bool IsShownByDefault { get; }

        public bool IsShown
        {
            get => this.isShown;
            set => this.Set(ref this.isShown, value);
        }
    }

    /// <summary>
    /// The header of a group of the object index (a namespace or a folder): its name and full
    /// name, and the commands that narrow the index to the group or search in it. The no-source and
    /// module-root groups of folders and the global namespace have fixed names.
    /// </summary>
    [Serializable]
    public sealed class ObjectIndexPathGroupViewModel : ViewModel
    {
        internal ICommand searchCommand;

        internal ObjectIndexPathGroupViewModel(FSharpOption<ObjectIndexLevel> level, string name, string fullName, IRelayCommand<Unit> filterCommand)
        {
            this.Level = level;
            this.Name = name;
            this.FullName = fullName;
            this.FilterCommand = filterCommand;
        }

        public static ObjectIndexPathGroupViewModel Group(ObjectIndexLevel level, string name, string fullName, IRelayCommand<Unit> filterCommand) =>
            new ObjectIndexPathGroupViewModel(FSharpOption<ObjectIndexLevel>.Some(level), name, fullName, filterCommand);

        public static ObjectIndexPathGroupViewModel GlobalNamespace(IRelayCommand<Unit> filterCommand) =>
            new ObjectIndexPathGroupViewModel(null, "(global namespace)", "", filterCommand);

        /// <summary>The group of the objects that have no source file.</summary>
        public static ObjectIndexPathGroupViewModel NoSource { get; } = new ObjectIndexPathGroupViewModel(null, "(no source)", "", null);

        /// <summary>The group of the objects in their module's root folder.</summary>
        public static ObjectIndexPathGroupViewModel ModuleRootFolder { get; } = new ObjectIndexPathGroupViewModel(null, "(module root)", "", null);

        /// <summary>The level the group is of; None for the fixed groups.</summary>
        public FSharpOption<ObjectIndexLevel> Level { get; }

        public string Name { get; }

        public string FullName { get; }

        /// <summary>Narrows the index to the group; null for the groups that cannot be narrowed to.</summary>
        public IRelayCommand<Unit> FilterCommand { get; }

        public ICommand SearchCommand
        {
            get => this.searchCommand;
            set => this.Set(ref this.searchCommand, value);
        }

        public override string ToString() => this.Name;
    }

    /// <summary>One node of the preview of the index's grouping: a level's group with how many objects it holds and its first children.</summary>
    [Serializable]
    public sealed class ObjectIndexPreviewNodeViewModel : ViewModel
    {
        public ObjectIndexPreviewNodeViewModel(ObjectIndexLevel level, string name, bool isMore, int count, ObjectIndexPreviewNodeViewModel[] children, int depth)
        {
            this.Level = level;
            this.Name = name;
            this.IsMore = isMore;
            this.Count = count;
            this.Children = children ?? Array.Empty<ObjectIndexPreviewNodeViewModel>();
            this.Depth = depth;
        }

        public ObjectIndexLevel Level { get; }

        public string Name { get; }

        /// <summary>Whether the node stands for the groups not shown.</summary>
        public bool IsMore { get; }

        public int Count { get; }

        public ObjectIndexPreviewNodeViewModel[] Children { get; }

        public int Depth { get; }
    }
}
