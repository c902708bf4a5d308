/*
 * Supports a compilation unit view model. It reads the unit's source through the workspace file
 * provider, turns the first error of an AlParseException into a ParseErrorView, copies diagnostics
 * to the clipboard and opens the unit at a line in VS Code. CompilationUnitService keeps the
 * workspace service, the file, a weak reference to the workspace view model, the lazy source text,
 * the recorded exception and the lazy parse error view. Its interface members read these on
 * demand. A null ParseErrorView, whether from the shared empty lazy or from a failed build, means
 * there is no error to show.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.ALParser.Common;
using Vallavan.FileSystem;
using Vallavan.Prism.Mvvm.ViewModels.Al.Module;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Workspace;
namespace Vallavan.Prism.ViewModel;
public static class CompilationUnitViewModelMapExtensions
{
  /// <summary>
  /// Looked up once when the type initializes, so diagnosticsColorOk hands out the same brush
  /// instance on every call.
  /// </summary>
  private static readonly SolidColorBrush primaryTextBrush = SkinResources.lookupAs<SolidColorBrush>("TextFillColorPrimaryBrush");
  /// <summary>
  /// Already holds null, so noParseErrorView stands for "no error" without computing anything.
  /// </summary>
  private static readonly Lazy<ParseErrorView> emptyParseErrorView = LazyExtensions.CreateFromValue<ParseErrorView>(null);

  /// <summary>Gets the diagnostics color when there are no errors.</summary>
  public static SolidColorBrush diagnosticsColorOk
  {
    get
    {
      return CompilationUnitViewModelMapExtensions.primaryTextBrush;
    }
  }

  /// <summary>Gets the parse error view when there are no parse errors.</summary>
  internal static Lazy<ParseErrorView> noParseErrorView
  {
    get
    {
      return CompilationUnitViewModelMapExtensions.emptyParseErrorView;
    }
  }

  internal static string ReadSourceCode(IMemorySafeWorkspaceService workspaceService, CompilationUnitFile file)
  {
    return FileProviderExtensions.__n55d4cb35d637a5d9ecde8b22(workspaceService.Symbols.FileProvider, file.Filestamp.Path);
  }

  internal static string ParseErrorSummary(IParseError parseError)
  {
    return parseError.Diagnostic().Summary;
  }

  internal static ParseErrorView CreateParseErrorView(IMemorySafeWorkspaceService workspaceService, CompilationUnitFile file, AlParseException parseException)
  {
    // Only the first error in ParseErrors is turned into a view.
    ParseDiagnostic diagnostic = parseException.ParseErrors.Head.Diagnostic();
    ExpectedItemView[] expected;
    try
    {
      // If reading Expected or mapping its items throws, the view is still built, with an empty
      // expected list.
      expected = diagnostic.Expected.Value.Select(ToExpectedItemView).ToArray();
    }
    catch (Exception)
    {
      expected = Array.Empty<ExpectedItemView>();
    }
    try
    {
      return ParseErrorView.Create(FileProviderExtensions.__n55d4cb35d637a5d9ecde8b22(workspaceService.Symbols.FileProvider, file.Filestamp.Path), diagnostic.Offset, diagnostic.Token, expected, diagnostic.Summary);
    }
    catch (Exception)
    {
      return null;
    }
  }

  internal static ExpectedItemView ToExpectedItemView(ExpectedItem item)
  {
    // A Kind item shows its description and is flagged false. Any other item is cast to Token and
    // shows its spelling, flagged true.
    if (item is ExpectedItem.Kind kind)
    {
      return new ExpectedItemView(kind.description, false);
    }
    ExpectedItem.Token token = (ExpectedItem.Token)item;
    return new ExpectedItemView(token.spelling, true);
  }

  internal static bool CanCopyDiagnostics(Exception ex)
  {
    // Copying is offered only when an exception was recorded for the unit.
    return ex != null;
  }

  internal static void CopyDiagnostics(CompilationUnitFile file, string diagnosticError)
  {
    FilePath filePath = file.Filestamp.Path;
    string path = filePath.FileUri.ToString();
    // The clipboard gets "Compilation unit ", then the file URI, a colon, a newline and the
    // diagnostic text.
    Clipboard.SetText("Compilation unit " + path + ":" + Environment.NewLine + diagnosticError);
  }

  internal static bool FileExists(IMemorySafeWorkspaceService workspaceService, CompilationUnitFile file)
  {
    // The result is Uri.IsFile of the URI the provider returns for the path, which is true when
    // that URI uses the file scheme.
    return FileProviderExtensions.__n25b4304be5d4debd95e258f6(workspaceService.Symbols.FileProvider, file.Filestamp.Path).IsFile;
  }

  internal static void GoToLine(IMemorySafeWorkspaceService workspaceService, CompilationUnitFile file, Lazy<ParseErrorView> parseErrorView)
  {
    ParseErrorView view = parseErrorView.Value;
    int line = view == null ? 1 : view.Line;
    // The service passed in must also implement IMemoryUnsafeWorkspaceService, or the cast below
    // throws.
    Uri fileUri = FileProviderExtensions.__n25b4304be5d4debd95e258f6(workspaceService.Symbols.FileProvider, file.Filestamp.Path);
    ((IMemoryUnsafeWorkspaceService)workspaceService).GotoLineInVSCode(fileUri.LocalPath, line);
  }

  internal sealed class CompilationUnitService : ICompilationUnitService
  {
    public IMemorySafeWorkspaceService workspaceService;
    public CompilationUnitFile file;
    /// <summary>
    /// Held weakly, so this service does not keep the workspace view model reachable.
    /// </summary>
    public WeakReference<WorkspaceViewModel> workspaceViewModelRef;
    public Lazy<string> sourceCode;
    /// <summary>
    /// Decides whether SourceCodeUi dims the text before the error position and whether
    /// CanCopyDiagnostics allows copying.
    /// </summary>
    public Exception ex;
    public Lazy<ParseErrorView> parseErrorView;

    TextBlock ICompilationUnitService.SourceCodeUi
    {
      get
      {
        // Reading the value forces the lazy source text, even when there is no error.
        string sourceCodeValue = sourceCode.Value;
        TextBlock textBlock = new TextBlock();
        if (ex is AlParseException parseException)
        {
          IParseError parseError = parseException.ParseErrors.Head;
          int position = parseError.Position();
          // At a position of 1 or less the text is shown plain. At 10, the first 10 characters are
          // dimmed with the tertiary brush and the rest keep the default color. Substring requires
          // the position to be no greater than the text length.
          if (position <= 1)
          {
            textBlock.Text = sourceCodeValue;
          }
          else
          {
            Run run = new Run();
            run.Foreground = SkinResources.lookupAs<SolidColorBrush>("TextFillColorTertiaryBrush");
            run.Text = sourceCodeValue.Substring(0, position);
            Run run1 = new Run();
            run1.Text = sourceCodeValue.Substring(position);
            textBlock.Inlines.Add(run);
            textBlock.Inlines.Add(run1);
          }
        }
        else
        {
          textBlock.Text = sourceCodeValue;
        }
        return textBlock;
      }
    }

    /// <summary>Gets the parse error view.</summary>
    ParseErrorView ICompilationUnitService.ParseError
    {
      get
      {
        return parseErrorView.Value;
      }
    }

    /// <summary>Gets the module viewmodel that the compilation unit belongs to.</summary>
    ModuleViewModel ICompilationUnitService.ModuleViewModel
    {
      get
      {
        WorkspaceViewModel workspaceViewModel = Vallavan.Basis.MemoryManagement.Deref<WorkspaceViewModel>(workspaceViewModelRef);
        // An F# None arrives as null, meaning the path belongs to no module, and then null is
        // returned.
        FSharpOption<Guid> moduleId = workspaceService.Symbols.TryGetCompilationUnitModule(file.Filestamp.Path);
        if (moduleId == null)
        {
          return null;
        }
        return workspaceViewModel.GetModuleDefinitionOrDefault(moduleId.Value);
      }
    }

    /// <summary>Gets the FileUri for the current compilation unit.</summary>
    Uri ICompilationUnitService.FileUri
    {
      get
      {
        // Asks the file provider again on each access instead of caching the URI.
        return FileProviderExtensions.__n25b4304be5d4debd95e258f6(workspaceService.Symbols.FileProvider, file.Filestamp.Path);
      }
    }
  }
}
