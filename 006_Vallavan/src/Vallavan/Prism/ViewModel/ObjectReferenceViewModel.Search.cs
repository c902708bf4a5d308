/*
 * Turns the object reference's actions into bindable commands: searches and usage lookups,
 * clipboard and editor hand-offs, page-layout views, VS Code navigation, module and link
 * navigation, bookmarking and an AST export. Each command property builds a new command on every
 * read. The lambdas read the shared fields qualifiableObjectRef, context and moduleDefinition when
 * they run, not when the command is built. Licensed actions are FeatureCommands tied to a
 * PrismFeature, and their status evaluators report enabled with no arguments; the other actions
 * use Command.Sync or Command.Async. Executors return 0 on success and 1 when a clipboard or
 * editor call reports failure.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Vallavan.License;
using Vallavan.Semantics;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;

public sealed partial class ObjectReferenceViewModel
{
    //
    public FeatureCommand CreateSearchCommand(PrismFeature feature) => FeatureCommand.New(
        feature,
        _ =>
        {
            // The feature parameter is only handed to FeatureCommand.New for licensing. Every
            // search command built here navigates to the same target: the result of
            // searchByObjectSource for this reference.
            context.GoTo(searchByObjectSource(qualifiableObjectRef));
            return 0;
        },
        _ => CommandArgumentStatus.CreateEnabled([])
    );

    /// <summary>
    /// Uses the generic search command under the FindObjectUsages feature, so it differs from other
    /// uses only in which license feature gates it.
    /// </summary>
    public FeatureCommand FindUsagesCommand => CreateSearchCommand(PrismFeature.FindObjectUsages);

    public IRelayCommand<object> SearchMembersCommand => Command.Sync<object>(_ =>
    {
        // Builds a member search definition whose title includes the object's Name. It converts
        // the definition to navigation options against the current context before navigating.
        var navigationOptions = ObjectMemberSearchDefinition.For(this, $"Object Members in {Name}").ToNavigationOptions(context);
        context.GoTo(navigationOptions);
        return 0;
    });

    //
    public bool HasSelectedCodeLines
    {
        get => hasSelectedCodeLines;
        set
        {
            // The dependent notifications are raised only when SetAndThen reports a change.
            // ClearCodeLineSelectionsCommand is announced again so bindings fetch a fresh command
            // whose can-execute reads the new flag. The two emphasis properties are re-read for
            // the same reason.
            if (SetAndThen(ref hasSelectedCodeLines, value))
            {
                OnPropertyChanged(nameof(ClearCodeLineSelectionsCommand));
                OnPropertyChanged(nameof(EmphasisColor));
                OnPropertyChanged(nameof(EmphasisFontWeight));
            }
        }

    }

    //
    public System.Windows.Media.SolidColorBrush? EmphasisColor => hasSelectedCodeLines
        ? System.Windows.Media.Brushes.LightGreen
        : null;

    //
    public System.Windows.FontWeight EmphasisFontWeight => hasSelectedCodeLines
        ? System.Windows.FontWeights.Bold
        : System.Windows.FontWeights.Normal;

    /// <summary>
    /// Can-execute reads hasSelectedCodeLines, which is why the HasSelectedCodeLines setter raises
    /// a change for this command. The clearing itself is delegated to the context.
    /// </summary>
    public IRelayCommand<object> ClearCodeLineSelectionsCommand => Command.Sync<object>(_ =>
    {
        context.ClearAllCodeLineSelections();
        return 0;
    }, _ => hasSelectedCodeLines);

    //
    public FeatureCommand FindBuiltInFunctionUsagesCommand => FeatureCommand.New(
        feature: PrismFeature.FindBuiltInFunctionObjectUsages,
        executed: _ =>
        {
            // Navigates through an external object link built from the reference with no usage
            // metadata. Unlike the generic search commands, this one passes hideIfDisabled as
            // true.
            context.GoTo(new LinkNavigationOptions(Link: Link.NewExternalObjectLink(qualifiableObjectRef, FSharpValueOption<ObjectUsageMetadata>.ValueNone)));
            return 0;
        },
        statusEvaluator: _ => CommandArgumentStatus.CreateEnabled([]),
        hideIfDisabled: true
        );

    public FeatureCommand CopyObjectSourceCodeToClipboardCommand => FeatureCommand.NewAsync(
        feature: PrismFeature.CopyObjectSourceCodeToClipboard,
        executed: async _ =>
        {
            // Maps the context's boolean result to the 0/1 result code that the other executors
            // use.
            var success = await context.CopyObjectSourceCodeToClipboardAsync(qualifiableObjectRef);
            return success ? 0 : 1;
        },
        statusEvaluator: _ => CommandArgumentStatus.CreateEnabled([])
        );

    public FeatureCommand OpenObjectSourceCodeInTextEditorCommand => FeatureCommand.NewAsync(
        feature: PrismFeature.OpenObjectSourceCodeInTextEditor,
        executed: async _ =>
        {
            var success = await context.TextEditor.OpenObjectAsync(qualifiableObjectRef);
            return success ? 0 : 1;
        },
        statusEvaluator: _ => CommandArgumentStatus.CreateEnabled([])
        );

    /// <summary>
    /// Shows the caption page for this view model with default selection options. The command's
    /// result is the awaited result of the navigator call.
    /// </summary>
    public FeatureCommand ShowPageLayoutCommand => FeatureCommand.NewAsync(
        feature: PrismFeature.ShowPageLayout,
        executed: async _ => await context.Navigator.ShowCaptionPageAsync(this, SelectPageViewOptions.Default),
        statusEvaluator: _ => CommandArgumentStatus.CreateEnabled([])
        );

    /// <summary>
    /// Same as ShowPageLayoutCommand, but it asks the navigator for the caption page preview
    /// instead of the page itself.
    /// </summary>
    public FeatureCommand ShowPageLayoutVisualizerCommand => FeatureCommand.NewAsync(
        feature: PrismFeature.ShowPageLayoutVisualizer,
        executed: async _ => await context.Navigator.ShowCaptionPagePreviewAsync(this, SelectPageViewOptions.Default),
        statusEvaluator: _ => CommandArgumentStatus.CreateEnabled([])
        );

    //
    public string GotoObjectInVSCodeLabel => "Go To Object Definition in Visual Studio Code";

    //
    public FeatureCommand GotoObjectInVSCodeCommand
    {
        get
        {
            // The VS Code command needs a SourceLocation, so one is made from the reference's
            // module id and object with a zero Position. Reading Module.Value requires the
            // reference to carry a module.
            var loc = new SourceLocation(new QualifiedObjectReference(qualifiableObjectRef.Module.Value, qualifiableObjectRef.Object), new Syntax.Position(0, 0, 0, 0));
            return CommonFeatureCommands.goToLineInVSCodeCommand(context, loc);
        }
    }

    public FeatureCommand GotoLineInVSCodeCommand
    {
        get
        {
            // Only view models created with a source location, as WithSourceLocation does, get a
            // live command. All others get a disabled GoToLineInVisualStudioCode command.
            if (sourceLocationOpt is FSharpOption<SourceLocation> some)
            {
                var loc = some.Value;
                return CommonFeatureCommands.goToLineInVSCodeCommand(context, loc);
            }
            return FeatureCommand.Disabled(PrismFeature.GoToLineInVisualStudioCode);
        }
    }

    //
    public IAsyncRelayCommand<object> CopyPrismPathToClipboardCommand => Command.Async<object>(async _ =>
    {
        // Tags the clipboard payload as text plus the object-reference-without-delimiters
        // attribute. The text itself is the output of the wrap-object-reference path command for
        // this reference.
        var contentType = ContentType.Text | ClipboardPayloadAttribute.ObjectReferenceNoDelimiters;
        var path = Callbacks.invokePrismPathCommand("wrap-object-reference", qualifiableObjectRef);
        var success = await context.ClipboardWriteAsync(VaryingData.withSingleValue(contentType, path));
        return success ? 0 : 1;
    });

    // Goes to the module definition
    public IRelayCommand<object> SelectModuleCommand
    {
        get
        {
            // Navigates by the module's qualified name through the context's Navigator, cast to
            // the concrete type. It asks for a Root default page request bias.
            return Command.Sync<object>(_ =>
            {
                // Set the module as material reference as it must then have been introduced through a reference
                context.NavigateVia((Navigator)context.Navigator, new LinkNavigationOptions(Link: Link.NewExternalObjectLink(moduleDefinition.QualifiedName, FSharpValueOption<ObjectUsageMetadata>.ValueNone), Behavior: new LinkNavigationBehaviorOptions(defaultPageRequestBias: PageRequestBias.Root)));
                return 0;
            });
        }
    }

    //
    public FeatureCommand ExploreTableRelationsCommand
    {
        get
        {
            // Includes only table-relation elements. The tree auto-expands when the global
            // AutoExpandForestOnAnalysis setting is on, or for an assigned table value when there
            // are fewer than 15 elements. For example, 10 elements with an assigned value expand;
            // 20 expand only through the setting. UseCppFrom is true only when the connection's
            // license contains ExploreTableRelationsCpp.
            var includeRelations = new ElementInclusionPredicate(static (_, element) => element.IsTableRelation);
            var queryOption = new ObjectMemberQueryOption(
                ObjectType.Table,
                "Table Relations",
                includeRelations,
                AutoExpandPredicate: static (elems, elem) => PrismSettings.Instance.AutoExpandForestOnAnalysis || (elems.Count() < 15 && elem.isAssignedTableValue()),
                UseCppFrom: static ctx => ctx.Connection.License.Contains(PrismFeature.ExploreTableRelationsCpp)
            );
            // The definition is built on each property read and captured by the executor. Each
            // command instance therefore navigates to one fixed definition titled with the object
            // name.
            var searchDefinition = new ObjectMemberSearchDefinition(new ObjectMemberQueryOptions([queryOption]), $"Table Relations — {this.Name}");
            return FeatureCommand.New(
                feature: PrismFeature.ExploreTableRelations,
                executed: _ =>
                {
                    context.GoTo(searchDefinition);
                    return 0;
                },
                statusEvaluator: _ => CommandArgumentStatus.CreateEnabled([]),
                hideIfDisabled: true
            );
        }
    }

    public FeatureCommand ShowTransferFieldsMappingCommand
    {
        get
        {
            // Same shape as ExploreTableRelationsCommand, but it keeps only transfer-fields
            // elements and its auto-expand predicate always returns true.
            var includeTransferFields = new ElementInclusionPredicate(static (_, element) => element.IsTransferFields);
            var queryOption = new ObjectMemberQueryOption(ObjectType.Table, "Transfer Fields Mapping", includeTransferFields, AutoExpandPredicate: static (_, _) => true);
            var searchDefinition = new ObjectMemberSearchDefinition(new ObjectMemberQueryOptions([queryOption]), $"Transfer Fields Mapping — {Name}");
            return FeatureCommand.New(
                feature: PrismFeature.ExploreTransferFields,
                executed: _ =>
                {
                    context.GoTo(searchDefinition);
                    return 0;
                },
                statusEvaluator: _ => CommandArgumentStatus.CreateEnabled([]),
                hideIfDisabled: true
            );
        }
    }

    //
    public IRelayCommand<object> NavigateCommand => Command.Sync<object>(_ =>
    {
        // TryGetLink yields null, which is F# None, for a reference that cannot be qualified. In
        // that case the command navigates nowhere but still returns 0.
        if (TryGetLink() is FSharpOption<Link> link)
            context.GoTo(new LinkNavigationOptions(Link: link.Value));
        return 0;
    });

    //
    public IRelayCommand<object> ToggleBookmarkCommand => Command.Sync<object>(_ =>
    {
        // Goes through the IsBookmarked property rather than the field, so the Set call raises the
        // change notification.
        IsBookmarked = !IsBookmarked;
        return 0;
    });

    /// <summary>
    /// Asks the active profile on every read, so it follows the profile current at that moment.
    /// </summary>
    public bool HasDeveloperFeature => context.Application.ActiveProfile.IsEnabled(PrismFeature.Developer);

    public FeatureCommand SaveObjectAstCommand => FeatureCommand.New(
        feature: PrismFeature.Developer,
        executed: _ =>
        {
            // Starts as None and is filled by the out parameter only when a file name is chosen.
            FSharpOption<string> path = FSharpOption<string>.None;
            // Asks for an output file name using the filter derived from this view model. The
            // focused-AST save command runs only when a name is chosen, receiving this view model
            // and the path; cancelling still returns 0.
            if (UIExtensions.outFileName(UIExtensions.outputFilter(this), _: out path))
            {
                var fpath = path.Value;
                context.SaveFocusedAstCommand().Execute((this, fpath));
            }

            return 0;
        }
    );
}
