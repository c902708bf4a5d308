/*
 * Helpers behind the mirror view models. They check whether a mirror is initialized before opening
 * its object store, and turn object and text filters into flat lists of id ranges or pattern
 * strings. They also build clickable link runs, show the service-tier dialog, choose a finsql
 * executable, filter out deleted mirrors and export the mirror configuration. State is shared
 * through each view model's context services (MirrorManager, Toast, WindowService) and through
 * fields such as allowExec, FinSqlPath and navVersion.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Vallavan.Prism.ViewModel;

using Basis;
using Controls;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.Win32;
using NavAdapter;
using Vallavan.Services;
using Syntax;
using Workspace;
using static Basis.Text;

/// <summary>
/// Helper functions for the mirror view models.
/// </summary>
static class MirrorModule
{
    //===============================================================================================
    // MirrorItemViewModel Actions
    //===============================================================================================

    internal static FSharpFunc<T, bool> allowOpenMirror<T>(
        MirrorItemViewModel @this
    ) =>
        FSharpFunc<T, bool>.FromConverter(
            _arg2 =>
            {
                // The returned predicate ignores its argument and asks MirrorManager again on
                // every call, so the result follows the mirror's current synchronization state.
                var mirrorInitialized = @this.context.MirrorManager.IsInitialized(@this.mirror);
                // allowExec caches the last answer, so a Header change notification is raised only
                // when the initialized state flips, not on every query.
                if (mirrorInitialized != @this.allowExec)
                {
                    @this.allowExec = mirrorInitialized;
                    @this.OnPropertyChanged("Header");
                }
                return mirrorInitialized;
            }
        );

    internal static void openStore<T>(MirrorItemViewModel @this
        , T _arg2
        )
    {
        // The argument is unused; the store path is built from the mirror and its manager, and the
        // store is opened with that mirror's encoding.
        var path = ObjectStorePath.NewMirrorPath(@this.mirror, @this.context.MirrorManager);
        @this.context.OpenStore(path, @this.context.MirrorManager.Encoding(@this.mirror));
    }

    internal static FSharpFunc<T, Unit> execMirror<T>(MirrorItemViewModel @this) =>
        FSharpFunc<T, Unit>.FromConverter(
        _arg3 => {
            // This repeats the check from allowOpenMirror but does not update allowExec.
            if (@this.context.MirrorManager.IsInitialized(@this.mirror))
                openStore<Unit>(@this, null);
            else
            {
                @this.OnPropertyChanged("Header");
                // The F# printf format inserts the display name, so a mirror shown as "Sales"
                // produces "Sales has not been synchronized, yet" as an information toast.
                @this.context.Toast(
                    "Mirror",
                    PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(
                        new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>(
                            "%s has not been synchronized, yet"
                        )
                    ).Invoke(@this.mirror.DisplayName),
                    MessageBoxImage.Information
                );
            }

            // null is the runtime value of F# Unit.
            return null;
        });

    //===============================================================================================
    // MirrorViewModel Conversions
    //===============================================================================================

    internal static FSharpList<MirrorObjectRange> ObjectFilterToMirrorObjectRange(ObjectFilter oFilter)
    {
        // Each union case is dispatched by its numeric Tag, and pipes are handled by recursion.
        switch (oFilter.Tag)
        {
            case 0:
                {
                    // Tag 0 yields no ranges, the same result as the default branch.
                    return FSharpList<MirrorObjectRange>.Empty;
                }

            case 1:
                {
                    // Tags 1 and 2 cannot become id ranges and abort the conversion with an
                    // exception.
                    throw new Exception("Invalid expression");
                }

            case 2:
                {
                    throw new Exception("Invalid expression");
                }

            case 3: //objectsWithId
                {
                    var ald = ((ObjectFilter.ObjectsWithId)oFilter).Item;
                    // A single id becomes a closed range with equal bounds, for example id 7 gives
                    // (Some 7, Some 7).
                    return FSharpList<MirrorObjectRange>.Cons(new MirrorObjectRange(FSharpOption<int>.Some(ald), FSharpOption<int>.Some(ald)), FSharpList<MirrorObjectRange>.Empty);
                }

            case 4: //objectsWithinIdRange
                {
                    var objectsWithinIdRange = ((ObjectFilter.ObjectsWithinIdRange)oFilter);
                    var item2 = objectsWithinIdRange.Item2;
                    var rd = objectsWithinIdRange.Item1;
                    // Both bounds pass through unchanged as options, so an open end stays None.
                    return FSharpList<MirrorObjectRange>.Cons(new MirrorObjectRange(rd, item2), FSharpList<MirrorObjectRange>.Empty);
                }

            case 5: //objectFilterPipe
                {
                    var oFilterList = ((ObjectFilter.ObjectFilterPipe)oFilter).Item;
                    // An empty pipe list has a null tail and returns no ranges. Otherwise each
                    // sub-filter is converted recursively and the results are concatenated in
                    // order. A throwing sub-filter aborts the whole conversion.
                    return oFilterList.TailOrNull == null
                       ? FSharpList<MirrorObjectRange>.Empty
                       : ListModule.Concat<MirrorObjectRange>(ListModule.Map(FSharpFunc<ObjectFilter, FSharpList<MirrorObjectRange>>.FromConverter(x => ObjectFilterToMirrorObjectRange(x)), oFilterList));
                }

            default:
                return FSharpList<MirrorObjectRange>.Empty;
        }
    }

    internal static FSharpList<string> textFilterToFilterExpression(TextFilterModule.TextFilter textFilter)
    {
        // Text filters are flattened into a plain list of patterns. Nesting structure is lost, and
        // an Or reads as a list of alternatives.
        switch (textFilter.Tag)
        {
            case 0:
                {
                    return FSharpList<string>.Empty;
                }

            case 1: //like
                {
                    var fi = ((TextFilterModule.TextFilter.Like)textFilter).Item;
                    // A Like case contributes its single pattern string.
                    return FSharpList<string>.Cons(fi, FSharpList<string>.Empty);
                }

            case 2: //or
                {
                    var tfList = ((TextFilterModule.TextFilter.Or)textFilter).Item;
                    // Or flattens recursively, for example Or [Like "a*"; Or [Like "b*"]] gives
                    // ["a*"; "b*"].
                    return ListModule.Concat<string>(ListModule.Map(FSharpFunc<TextFilterModule.TextFilter, FSharpList<string>>.FromConverter(x => textFilterToFilterExpression(x)), tfList));
                }

            case 3:
                {
                    // Tag 3 cannot be expressed as a pattern list and throws.
                    throw new Exception("Invalid expression");
                }

            default:
                return FSharpList<string>.Empty;
        }
    }

    //===============================================================================================
    // MirrorViewModel Formatting
    //===============================================================================================

    internal static string ReversedDateTimePrint(DateTime dt) =>
        DateTime.Equals(dt.Date, DateTime.Today) ? "today at " + dt.ToLongTimeString() : dt.ToShortDateString() + " at " + dt.ToShortTimeString();

    /// <summary>
    /// Adapts an F# unit action to a routed-event handler; sender and event args are ignored.
    /// </summary>
    internal static FSharpFunc<RoutedEventArgs, Unit> SharpHandler<T>(FSharpFunc<Unit, Unit> action, T sender) =>
        FSharpFunc<RoutedEventArgs, Unit>.FromConverter(
        ( args ) =>
        {
            return action.Invoke(null);
        }
    );

    internal static void showLink(
        TextBlock text,
        string label,
        string toolTip,
        FSharpFunc<Unit, Unit> action)
    {
        // The label becomes an inline Run appended to the TextBlock, so several links can share
        // one block.
        var run = new Run(label);

        run.Cursor = Cursors.Hand;
        // A tooltip is attached only when the text is not null, empty or whitespace.
        if (!String.IsNullOrWhiteSpace(toolTip)) run.ToolTip = toolTip;
        // The link colour is taken from the skin resource "VmLinkForeground", so it follows the
        // active skin.
        run.Foreground = SkinResources.lookupAs<SolidColorBrush>("VmLinkForeground");
        run.TextDecorations = TextDecorations.Underline;
        // Only the left-button release fires the action, through SharpHandler.
        run.MouseLeftButtonUp += (sender, args) => SharpHandler(action, sender).Invoke(args);

        text.Inlines.Add(run);
    }

    //===============================================================================================
    // MirrorViewModel Actions
    //===============================================================================================

    internal static void testService(MirrorViewModel @this, Unit unitVar0)
    {
        // The dialog's view model is created first, and the busy cursor is cycled before the
        // adapter talks to the database.
        var st = new ServiceTiersViewModel(@this.context, @this);
        @this.context.BusyCursor.Cycle(null);
        var adapter = NavAdapterFactory.Create(@this.mirror);
        var ntt = new NavAdapterDelegate(@this.mirror, adapter);
        try
        {
            // Exceptions from fetching tiers or from showing the dialog are caught and reported as
            // a toast, not propagated.
            var tier = ntt.ServiceTiers();
            st.Add(tier);
            // The dialog is shown as ServiceTierView, owned by the application's main window, with
            // the filled tiers view model as its content.
            var forceActivationi1 = @this.context.WindowService.ShowDialog(WindowKind.ServiceTierView, FSharpOption<Window>.Some(@this.context.WindowService.Application.MainWindow), FSharpOption<object>.Some(st));
        }
        catch (Exception e)
        {
            @this.context.ExceptionToast("Error fetching service tier information from database", e);
        }
    }

    internal static void selectFinsql(MirrorViewModel @this, Unit unitVar0)
    {
        var d = new OpenFileDialog();

        d.Title = "Select finsql.exe";
        d.DefaultExt = ".exe";
        d.Filter = "Executable file (.exe)|*.exe";
        var result = d.ShowDialog();
        // ShowDialog returns a nullable bool, and only an explicit true continues; cancel or close
        // does nothing.
        if (result.HasValue)
            if (result.Value)
            {
                var fn = d.FileName;
                // FinSqlPath is set only for an existing file; otherwise an error toast is shown.
                if (File.Exists(fn))
                {
                    @this.FinSqlPath = fn;

                    var navVersion = @this.navVersion;
                    // When a NAV version is known but no adapter supports it, an error names the
                    // product version. FinSqlPath keeps the selected file either way.
                    if (navVersion != null)
                        if (navVersion.Value.DefaultNavAdapter == null)
                        {
                            var productVersion = navVersion.Value.productVersion;
                            @this.context.Toast(
                                "Mirror Error",
                                "This version of NAV (" + productVersion + ") is not supported by any NAV adapters",
                                MessageBoxImage.Error
                            );
                        }
                }
                else
                    @this.context.Toast(
                        "Mirror Error",
                        "The file does not exist",
                        MessageBoxImage.Error
                    );
            }
    }

    //===============================================================================================
    // Definition of guards and filters
    //===============================================================================================

    internal static bool notDeleted(object x)
    {
        // Objects that are not MirrorViewModel, and null (whose field access throws), are caught
        // and count as not deleted, so a filter built on this keeps them.
        try { var viewModel = (MirrorViewModel)x; return !viewModel.deleted; }
        catch (Exception) { return true; }
    }

    //===============================================================================================
    // Mirrors View Actions
    //===============================================================================================

    internal static void exportMirrors(MirrorsViewModel @this, Unit unitVar0)
    {
        // Export runs only when CheckUnsavedChanges returns true and the manager holds at least
        // one mirror.
        if (((IMirrorMaster<MirrorViewModel>)@this).CheckUnsavedChanges())
            if (@this.context.MirrorManager.Any)
            {
                var fileOption = @this.context.SaveFileDialog(
                        "Save mirrors to configuration file",
                        ".mirrors",
                        "Mirrors configuration file (*.mirrors) |*.mirrors"
                );

                // A cancelled save dialog returns None (null here), and nothing is written.
                if (fileOption != null)
                {
                    var selectedFile = fileOption.Value;
                    var file = selectedFile;
                    // The manager writes all mirrors to the chosen file's full path.
                    @this.context.MirrorManager.Export( file.FullName );
                }
            }
    }
}
