/*
 * Moves the caret and selection of the Prism source text box to a character position or range,
 * after switching to the View page and the Source view, and opens files or symbols in Visual
 * Studio Code. Navigation is built as F# async workflows composed with delayed and andThen, so
 * each step runs only after the previous one finishes. Short sleeps and idle dispatcher cycles let
 * WPF lay out the text box before it is scrolled. When the source view is not shown yet, the wait
 * methods switch the view choice, sleep and restart navigation from its public entry point.
 */
namespace Vallavan.Prism
{
  using System;
  
  
  using System.Windows.Threading;
  using Microsoft.FSharp.Control;
  using Microsoft.FSharp.Core;
  using Vallavan.Basis;
  using Vallavan.Prism.Mvvm.ViewModels.Pages;
  using Vallavan.Prism.ViewModel;
  using Vallavan.Services.FeatureTelemetry;
  using Vallavan.Syntax;
  using Vallavan.Workspace;
  
  
  public static partial class WorkspaceSourceView
  {
    private static FSharpAsyncBuilder asyncBuilder => ExtraTopLevelOperators.DefaultAsyncBuilder;
    
    /// <summary>
    /// Defers body until the async is started, so reads such as ctx.page.Source happen after the
    /// UI-thread switch and not when the workflow is built.
    /// </summary>
    private static FSharpAsync<Unit> delayed(Func<FSharpAsync<Unit>> body)
    {
      return asyncBuilder.Delay(FuncConvert.FromFunc(body));
    }
    
    /// <summary>
    /// Runs next only after first completes and discards first's unit result, so any work next does
    /// while building its async is also postponed.
    /// </summary>
    private static FSharpAsync<Unit> andThen(FSharpAsync<Unit> first, Func<FSharpAsync<Unit>> next)
    {
      return asyncBuilder.Bind(first, FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ => next()));
    }
    
    public static System.Windows.Controls.TextBox getSourceTextBox(
            System.Windows.Window window)
    {
      // Searches the window's visual tree for the TextBox named "SourceTextBox" through
      // UIThread.Safe, passing null as its second argument.
      return UIThread.Safe(FuncConvert.FromFunc(() => WindowHelpers.FindVisualChildByName<System.Windows.Controls.TextBox>(
        window, "SourceTextBox")), null);
    }
    
    public static void gotoLineInVSCode(
            WorkspaceDialogContext ctx, 
            string filePath, 
            int lineNo)
    {
      FeatureTelemetry.Trigger(
          TelemetryEventKind.GoToLineInVsCode, 
          FSharpOption<WorkspaceId>.Some(ctx.ws), 
          ctx.currentObj.symbol,
          null);
      var setupResult = VsCodeHelper.gotoLineInVsCode(
          ctx.page.Symbols.FileProvider.Address,
          filePath, 
          lineNo);
      // Only a non-launch error produces a notification; a launch error ends the method silently.
      if (!setupResult.IsOk)
      {
        var error = setupResult.ErrorValue;
        if (!error.IsLaunchError)
        {
          // The non-launch error is read as CodeCmdSetupError, and its filePath is placed in the
          // notification text.
          var data = (VsCodeHelper.VsCodeHelperError.CodeCmdSetupError)error;
          var notification = NotificationViewModelMapExtensions.addNotification(
              ctx.page.Notifications,
              "Visual Studio Code setup error",
              FSharpOption<string>.Some("The file " + data.filePath + " does not exist. Please correct your Prism settings."),
              null, null, null, null, null);
        }
      }
      
    }
    
    public static void gotoModuleInVSCode(
            WorkspaceDialogContext ctx, 
            Vallavan.Workspace.Module moduleDef, 
            ObjectType objType, 
            FSharpValueOption<int> objId, 
            string objName, 
            int lineNo)
    {
      FeatureTelemetry.Trigger(
          TelemetryEventKind.GoToLineInVsCode, 
          FSharpOption<WorkspaceId>.Some(ctx.ws), 
          ctx.currentObj.symbol,
          null);
      // Same telemetry and error path as gotoLineInVSCode, but it opens a symbol given by module,
      // object type, optional id, name and line.
      var setupResult = VsCodeHelper.openSymbolInVsCode(
          ctx.page.Symbols.FileProvider.Address,
          moduleDef,
          objType,
          objId,
          objName,
          lineNo);
      if (!setupResult.IsOk)
      {
        var error = setupResult.ErrorValue;
        if (!error.IsLaunchError)
        {
          var data = (VsCodeHelper.VsCodeHelperError.CodeCmdSetupError)error;
          var notification = NotificationViewModelMapExtensions.addNotification(
              ctx.page.Notifications,
              "Visual Studio Code setup error",
              FSharpOption<string>.Some("The file " + data.filePath + " does not exist. Please correct your Prism settings."),
              null, null, null, null, null);
        }
      }
      
    }
    
    internal static void showPositionOutOfRange(
            WorkspaceDialogContext ctx, 
            int sourceLength)
    {
      // The upper bound shown is sourceLength - 1, so a 100-character source gives "between 0 and
      // 99".
      ctx.dialogService.InformationDialog(
        "Position out of range",
        "Enter a position between 0 and " 
          + (sourceLength - 1).ToString(
            System.Globalization.CultureInfo.InvariantCulture) + ".",
        null);
    }
    
    public static FSharpAsync<Unit> goToPositionInSourceViewAsync(
            WorkspaceDialogContext ctx,
            int position,
            FSharpOption<int> lineNo,
            FSharpOption<bool> selectLine)
    {
      // Switches to the UI thread first because the page source, dialogs and page selection belong
      // to the view model and window.
      return delayed(() => 
        andThen(ThreadingExtensions.SwitchToUIThread(), () => 
        {
          var source = ctx.page.Source;
          if (!positionInSource(source.Length, position))
          {
            showPositionOutOfRange(ctx, source.Length);
            // Out-of-range input ends the workflow after the dialog, without telemetry or
            // navigation.
            return asyncBuilder.Zero();
          }
          FeatureTelemetry.Trigger(
              TelemetryEventKind.GoToPosition, 
              FSharpOption<WorkspaceId>.Some(ctx.ws), 
              ctx.currentObj.symbol,
              null);
          ctx.mainViewModel.SelectPageByKind(
              PrismPageKind.View, 
              null);
          // Waits one ApplicationIdle dispatcher cycle so the View page can render before its text
          // box is looked up.
          var delay = UIThreadExtensions.cycle(
            DispatcherPriority.ApplicationIdle);
          return andThen(delay, () => goToPositionWaitUntilInViewAsync(
            ctx, position, lineNo, selectLine, source));
        }));
    }
    
    public static FSharpAsync<Unit> goToRangeInSourceViewAsync(
            WorkspaceDialogContext ctx,
            int position,
            int length)
    {
      return delayed(() => 
      {
        var source = ctx.page.Source;
        var lastPositionInSource = source.Length - 1;
        var endPosition = position + length;
        // With length 0 the full position navigation runs first and the range path follows; any
        // other length skips straight to the checks.
        var goTo = length == 0 
          ? goToPositionInSourceViewAsync(
              ctx, 
              position, 
              null, 
              null)
          : asyncBuilder.Zero();
        return andThen(goTo, () => 
        {
          if (length < 0)
          {
            throw new Exception("Cannot select text range with a negative length");
          }
          // For a 10-character source the last index is 9: position 3 with length 4 ends at 7 and
          // passes, while length 7 ends at 10 and throws, so a range may not reach the source's
          // end.
          if (position < 0 || position > lastPositionInSource)
          {
            throw new Exception("Position must be between " 
              + 0.ToString(System.Globalization.CultureInfo.InvariantCulture) + " and " 
              + lastPositionInSource.ToString(System.Globalization.CultureInfo.InvariantCulture));
          }
          if (endPosition < 0 || endPosition > lastPositionInSource)
          {
            throw new Exception("Length must be between " 
              + 0.ToString(System.Globalization.CultureInfo.InvariantCulture) + " and " 
              + lastPositionInSource.ToString(System.Globalization.CultureInfo.InvariantCulture));
          }
          // The checks above run on whatever thread the workflow is on; only the text box work
          // needs the UI thread.
          return andThen(ThreadingExtensions.SwitchToUIThread(), () => 
            gotoRangeInSourceViewWaitUntilInViewAsync(ctx, position, length, source));
        });
      });
    }
    
    internal static FSharpAsync<Unit> gotoRangeInSourceViewWaitUntilInViewAsync(
        WorkspaceDialogContext ctx,
        int position,
        int length,
        string source)
    {
      var sourceTextBox = getSourceTextBox(ctx.viewDialog);
      // Restarting through goToRangeInSourceViewAsync repeats every check once the Source view has
      // been chosen.
      if (!ctx.mainViewModel.IsSourceViewShown)
      {
        ctx.mainViewModel.SetViewChoice(PrismViewChoice.Source);
        var delay1 = FSharpAsync.Sleep(1);
        return andThen(delay1, () => goToRangeInSourceViewAsync(ctx, position, length));
      }
      // A null line leaves only the caret moved, with nothing selected or scrolled.
      var line = StringTokenization.getLineAtPosition(source, position);
      sourceTextBox.CaretIndex = position + 1;
      FSharpAsync<Unit> delay2;
      if (line == null)
      {
        delay2 = asyncBuilder.Zero();
      }
      else
      {
        // The selection starts at the beginning of the line that holds position, not at position
        // itself: position 15 on a line starting at 10 with length 3 selects characters 10 to 12.
        var selectionStart = StringExtensions.getLineStart(source, position);
        sourceTextBox.Select(selectionStart, length);
        sourceTextBox.ScrollToLine(line.Value);
        delay2 = FSharpAsync.Sleep(1);
      }
      // Gives keyboard focus to the text box and at once returns it to the element that held it
      // before, so focus ends where it started.
      var childAsync = delayed(() => 
      {
        var keyboardFocus = System.Windows.Input.Keyboard.FocusedElement;
        System.Windows.IInputElement a1 = System.Windows.Input.Keyboard.Focus(sourceTextBox);
        a1 = System.Windows.Input.Keyboard.Focus(keyboardFocus);
        return asyncBuilder.Zero();
      });
      return andThen(delay2, () => childAsync);
    }
    
    internal static FSharpAsync<Unit> goToPositionWaitUntilInViewAsync(
        WorkspaceDialogContext ctx,
        int position,
        FSharpOption<int> lineNo,
        FSharpOption<bool> selectLine,
        string source)
    {
      var sourceTextBox = getSourceTextBox(ctx.viewDialog);
      if (!ctx.mainViewModel.IsSourceViewShown)
      {
        ctx.mainViewModel.SetViewChoice(PrismViewChoice.Source);
        var delay1 = FSharpAsync.Sleep(1);
        return andThen(delay1, () => goToPositionInSourceViewAsync(
              ctx, position, lineNo, selectLine));
      }
      // The final argument only fills the unit parameter and is never read.
      return selectPositionInTextBoxAsync(
        selectLine, position, lineNo, source, sourceTextBox, null);
    }
    
    internal static FSharpAsync<Unit> selectPositionInTextBoxAsync(
        FSharpOption<bool> selectLine,
        int position,
        FSharpOption<int> lineNo,
        string source,
        System.Windows.Controls.TextBox sourceTextBox,
        Unit unitVar)
    {
      // r is the constant that selectLine is compared against, so only Some(true) selects the
      // whole line.
      bool r = true;
      // A supplied lineNo takes precedence over the line computed from position.
      var line = lineNo ?? StringTokenization.getLineAtPosition(source, position);
      sourceTextBox.CaretIndex = position + 1;
      FSharpAsync<Unit> prep;
      if (line == null)
      {
        prep = asyncBuilder.Zero();
      }
      else
      {
        var line2 = line.Value;
        var initSelectionStart = StringExtensions.getLineStart(source, position);
        var initSelectionLength = StringExtensions.getLineSpan(source, position).Length;
        // Indexes source at position, so position must be a valid index or this throws before
        // anything is selected.
        var ch = source[position];
        // Three outcomes: select the whole line, put the caret before a line break, or select the
        // single character at position.
        if (selectLine != null && selectLine.Value == r) 
        {
          sourceTextBox.Select(initSelectionStart, initSelectionLength);
        } else 
        {
          if (ch == '\r' || ch == '\n') 
          {
            sourceTextBox.CaretIndex = position;
          } else 
          {
            sourceTextBox.Select(position, 1);
          };
        };
        // Scrolls to the line, waits, then centers the selection: with a.Top 40, b.Bottom 60,
        // viewport 200 and offset 500 the new offset is (100 - 200) / 2 + 500 = 450, moving the
        // midpoint from 50 to 100, the viewport center.
        var scrollToPosition = delayed(() => 
        {
          sourceTextBox.ScrollToLine(line2);
          var childAsync1 = FSharpAsync.Sleep(1);
          return andThen(childAsync1, () => 
          {
            var a = sourceTextBox.GetRectFromCharacterIndex(
              sourceTextBox.SelectionStart);
            var b = sourceTextBox.GetRectFromCharacterIndex(
              sourceTextBox.SelectionStart + sourceTextBox.SelectionLength);
            sourceTextBox.ScrollToVerticalOffset((a.Top + b.Bottom - sourceTextBox.ViewportHeight) / 2 + sourceTextBox.VerticalOffset);
            return FSharpAsync.Sleep(1);
          });
        });
        // If the scroll throws, one ApplicationIdle cycle passes and scrollToPosition is run once
        // more; a second failure propagates to the caller.
        prep = delayed(() => asyncBuilder.TryWith(
          delayed(() => scrollToPosition),
          FuncConvert.FromFunc<Exception, FSharpAsync<Unit>>(_ => 
            andThen(UIThread.CycleAsync(DispatcherPriority.ApplicationIdle), () => scrollToPosition))));
      }
      // Same brief focus hand-off as in the range path, run after scrolling finishes or at once
      // when no line was found.
      var childAsync = delayed(() => 
      {
        var keyboardFocus = System.Windows.Input.Keyboard.FocusedElement;
        System.Windows.IInputElement a1 = System.Windows.Input.Keyboard.Focus(sourceTextBox);
        a1 = System.Windows.Input.Keyboard.Focus(keyboardFocus);
        return asyncBuilder.Zero();
      });
      return andThen(prep, () => childAsync);
    }
  }
}
