using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Core;
using Vallavan.License;

namespace Vallavan.Prism.ViewModel;

// An object reference's commands, made from the closures the object reference's module keeps in
// h/ae/h.ae.ObjectReferenceCommands.cs: find usages, the search palette on its members, clearing its marked code
// lines, the built-in function usages, and copying or opening its source.
public sealed partial class ObjectReferenceViewModel
{
    public FeatureCommand FindUsagesCommand => FeatureCommand.New(
        PrismFeature.FindObjectUsages,
        new h.ae.Container.FindUsages { @this = this },
        FSharpOption<FSharpFunc<object, CommandArgumentStatus>>.Some(new h.ae.Container.FindUsagesStatus { @this = this }), null, null);

    public IRelayCommand<object> SearchMembersCommand => Command.Sync<object>(new h.ae.Container.SearchPaletteOf(this), null);

    /// <summary>Bookmarks the object, or removes its bookmark, in the workspace's session.</summary>
    public IRelayCommand<object> ToggleBookmarkCommand => Command.Sync<object>(new h.ae.Container.ToggleBookmark { @this = this }, null);

    /// <summary>Set while some code lines of the object are marked; clearing them is offered then.</summary>
    public bool HasSelectedCodeLines
    {
        get => hasSelectedCodeLines;
        set
        {
            if (hasSelectedCodeLines != value)
            {
                hasSelectedCodeLines = value;
                OnPropertyChanged("HasSelectedCodeLines");
                OnPropertyChanged("ClearCodeLineSelectionsCommand");
            }
        }
    }

    public IRelayCommand<object> ClearCodeLineSelectionsCommand => Command.Sync<object>(
        new h.ae.Container.ClearCodeLineMarks { @this = this },
        FSharpOption<FSharpFunc<object, bool>>.Some(new h.ae.Container.CanClearCodeLineMarks { @this = this }));

    public FeatureCommand FindBuiltInFunctionUsagesCommand => FeatureCommand.New(
        PrismFeature.FindBuiltInFunctionObjectUsages,
        new h.ae.Container.BuiltInFunctionSearch<object> { @this = this },
        FSharpOption<FSharpFunc<object, CommandArgumentStatus>>.Some(new h.ae.Container.BuiltInFunctionSearchStatus<object> { @this = this }), null, null);

    public FeatureCommand CopyObjectSourceCodeToClipboardCommand => FeatureCommand.NewAsync(
        PrismFeature.CopyObjectSourceCodeToClipboard,
        new h.ae.Container.CopySource<object> { @this = this },
        FSharpOption<FSharpFunc<object, CommandArgumentStatus>>.Some(new h.ae.Container.CopySourceStatus<object> { @this = this }), null, null);

    public FeatureCommand OpenObjectSourceCodeInTextEditorCommand => FeatureCommand.NewAsync(
        PrismFeature.OpenObjectSourceCodeInTextEditor,
        new h.ae.Container.OpenInEditor<object> { @this = this },
        FSharpOption<FSharpFunc<object, CommandArgumentStatus>>.Some(new h.ae.Container.OpenInEditorStatus<object> { @this = this }), null, null);

    // A table's relations and its field transfer from another table, from the closures in
    // h/ae/Container.PageAndTableCommands.cs; both are disabled for other objects.
    public FeatureCommand ExploreTableRelationsCommand => FeatureCommand.New(
        PrismFeature.ExploreTableRelations,
        new h.ae.Container.ExploreTableRelations<object>(this),
        FSharpOption<FSharpFunc<object, CommandArgumentStatus>>.Some(new h.ae.Container.CanExploreTableRelations<object>(this)), null, null);

    public FeatureCommand TransferFieldsCommand => FeatureCommand.New(
        PrismFeature.ExploreTransferFields,
        new h.ae.Container.TransferFields<object>(this),
        FSharpOption<FSharpFunc<object, CommandArgumentStatus>>.Some(new h.ae.Container.CanTransferFields<object>(this)), null, null);
}
