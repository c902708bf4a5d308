using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.FileSystem;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Reporting;
using Vallavan.Prism.ViewModel;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan {
  namespace Prism {
    [RequireQualifiedAccess]
    public static class CommonFeatureCommands {
      internal static CommandArgumentStatus canGotoLineInVSCodeCore(IMemorySafeWorkspaceService context, QualifiedObjectReference locationObjRef, bool isVsCodeWorkspace, Unit unitVar) {
        int locationObjSym = context.Symbols.ExactlyOneObjectSymbol(locationObjRef);
        Module module = context.Symbols.Module(locationObjSym);
        // Option equality compares by value, so this is true only when the source is known and is
        // exactly Workspace.
        bool flag = Equals(context.Symbols.TryGetModuleSource(module.Id), FSharpOption<ModuleSource>.Some(ModuleSource.Workspace));
        FSharpValueOption<ModuleSymbolIndex> matchValue = context.Symbols.FindModuleScope(module.Id);
        bool f0;
        if (matchValue.IsValueNone) {
          f0 = false;
        } else {
          ModuleSymbolIndex cu2 = matchValue.Value;
          if (cu2.CompilationUnitTypeUsage == null) {
            f0 = false;
          } else if (cu2.CompilationUnitTypeUsage.Value.Tag == 1) {
            f0 = true;
          } else {
            f0 = false;
          }
        }
        bool isSource = f0;
        // Enabled only in a VS Code workspace when the module's source is the workspace or the
        // module is not a source compilation unit; .NET and system table objects still fail.
        // Otherwise a source module reports missing source, anything else reports the wrong
        // workspace kind.
        return (isVsCodeWorkspace ? flag || !isSource : false) ? context.Symbols.Object(locationObjSym).ObjectType switch {
          ObjectType.DotNet => CommandArgumentStatus.NewConditionFailure("Source not available"),
          ObjectType.SystemTable => CommandArgumentStatus.NewConditionFailure("Source not available"),
          _ => CommandArgumentStatus.Enabled,
        } : isSource ? CommandArgumentStatus.NewConditionFailure("Source not available") : CommandArgumentStatus.NewConditionFailure("Not a Visual Studio Code workspace");
      }

      internal static FSharpFunc<T, Unit> gotoLineInVSCode<T>(SourceLocation sourceLocation, IMemorySafeWorkspaceService context, QualifiedObjectReference locationObjRef) {
        return FSharpFunc<T, Unit>.FromConverter(_ => {
          int locationObjSym = context.Symbols.ExactlyOneObjectSymbol(locationObjRef);
          CompilationUnitInfo cu = context.Symbols.CompilationUnit(locationObjSym);
          // The compilation unit can hold several objects, so the one whose resolved symbol equals
          // the target symbol is picked.
          FSharpOption<AlObjectInfo> navObject = SeqModule.TryFind<AlObjectInfo>(
            FSharpFunc<AlObjectInfo, bool>.FromConverter(ni => context.Symbols.ContextFreeObjectSymbol(new QualifiedObjectReference(cu.ModuleId, ni.NameReference)) == locationObjSym),
            cu.AlObjects);
          // A None FSharpOption is represented as null, so null here means no object matched.
          if (navObject == null) {
            throw new Exception("Nav object info not found");
          }
          AlObjectInfo navObjectInfo = navObject.Value;
          FSharpOption<FilePath> physicalPath = navObjectInfo.Filestamp.PhysicalPath;
          if (physicalPath == null) {
            throw new Exception("File path not found");
          }
          // Both line values are treated as zero-based offsets, object start plus location within
          // the object, and the sum is made one-based: start 10, offset 4 gives line 15.
          int line = 1 + navObjectInfo.StartPosition.Line + sourceLocation.Position.Line;
          // Files under a leading "workspace" folder are opened by physical file name; other files
          // are located by module, object type, id and name.
          if (cu.Filestamp.Path.HasFirstName("workspace".AsSpan(), context.Symbols.FileProvider.Comparison)) {
            ((IMemoryUnsafeWorkspaceService)context).GotoLineInVSCode(physicalPath.Value.Name, line);
          } else {
            Module module = context.Symbols.Module(locationObjSym);
            ObjectType objectType = context.Symbols.Object(locationObjSym).ObjectType;
            FSharpValueOption<int> id = context.Symbols.Id(locationObjSym);
            string name = context.Symbols.Name(locationObjSym);
            ((IMemoryUnsafeWorkspaceService)context).GotoLineInVSCode(module, objectType, id, name, line);
          }
          // Returning null yields F# unit.
          return null;
        });
      }

      internal static FSharpFunc<T, CommandArgumentStatus> canGotoLineInVSCode<T>(IMemorySafeWorkspaceService context, QualifiedObjectReference locationObjRef, bool isVsCodeWorkspace) {
        // The object is checked first because canGotoLineInVSCodeCore resolves it with
        // ExactlyOneObjectSymbol.
        return FSharpFunc<T, CommandArgumentStatus>.FromConverter(_ =>
          context.Symbols.HasObject(locationObjRef)
            ? canGotoLineInVSCodeCore(context, locationObjRef, isVsCodeWorkspace, null)
            : CommandArgumentStatus.NewConditionFailure("Cannot resolve object"));
      }

      /// <summary>The feature command to go to the source line of a object, in Visual Studio Code.</summary>
      public static FeatureCommand goToLineInVSCodeCommand(IMemorySafeWorkspaceService context, SourceLocation sourceLocation) {
        QualifiedObjectReference locationObjRef = sourceLocation.Object;
        bool isVsCodeWorkspace;
        WorkspaceSourceRef matchValue = context.WorkspaceSource;
        if (matchValue.IsDirectory || matchValue.IsService) {
          isVsCodeWorkspace = context.Symbols.FileProvider.Exists(FileName.FromFileName("workspace").Combine("app.json"));
        } else if (matchValue.IsWorkspaceFile) {
          WorkspaceSourceRef.WorkspaceFile workspaceFile = (WorkspaceSourceRef.WorkspaceFile)matchValue;
          FilePath p = workspaceFile.Item1;
          // A workspace file counts only when its name ends in ".code-workspace"; the comparison
          // is culture-sensitive and case-sensitive.
          isVsCodeWorkspace = p.Name.EndsWith(".code-workspace");
        } else {
          isVsCodeWorkspace = false;
        }
        // The workspace kind is worked out once, when the command is built, not each time the
        // command is checked.
        return FeatureCommand.New(Vallavan.License.PrismFeature.GoToLineInVisualStudioCode, gotoLineInVSCode<object>(sourceLocation, context, locationObjRef), FSharpOption<FSharpFunc<object, CommandArgumentStatus>>.Some(canGotoLineInVSCode<object>(context, locationObjRef, isVsCodeWorkspace)), null, null);
      }
    }
  }

  namespace Prism.Features {
    internal static partial class Reports {
#if OTHER_VERSION // the developer page's report commands of another version: their closure types stand nowhere and nothing calls these helpers
      /// <summary>
      /// Each of these helpers wraps the view model in a closure type, so the command sees the view
      /// model's state at the moment it runs.
      /// </summary>
      internal static FSharpFunc<T, bool> systemPromptCanExecute<T>(DeveloperOperationsViewModel @this) {
        return new Reports.SystemPromptCanExecuteFunc<T>(@this);
      }

      internal static FSharpFunc<T, Unit> systemPromptExecute<T>(DeveloperOperationsViewModel @this) {
        return new Reports.SystemPromptExecuteFunc<T>(@this);
      }

      internal static FSharpFunc<T, bool> systemReportsCanExecute<T>(DeveloperOperationsViewModel @this) {
        return new Reports.SystemReportsCanExecuteFunc<T>(@this);
      }

      internal static FSharpFunc<T, Unit> systemReportsExecute<T>(DeveloperOperationsViewModel @this) {
        return new Reports.SystemReportsExecuteFunc<T>(@this);
      }

      internal static FSharpFunc<T, bool> systemReportsDiagnosticsCanExecute<T>(DeveloperOperationsViewModel @this) {
        return new Reports.SystemReportsDiagnosticsCanExecuteFunc<T>(@this);
      }

      internal static FSharpFunc<T, Unit> systemReportsDiagnosticsExecute<T>(DeveloperOperationsViewModel @this) {
        return new Reports.SystemReportsDiagnosticsExecuteFunc<T>(@this);
      }

      internal static FSharpFunc<T, bool> reportsDiagnosticsSourceCanExecute<T>(DeveloperOperationsViewModel @this) {
        return new Reports.ReportsDiagnosticsSourceCanExecuteFunc<T>(@this);
      }

      internal static FSharpFunc<T, Unit> reportsDiagnosticsSourceExecute<T>(DeveloperOperationsViewModel @this) {
        return new Reports.ReportsDiagnosticsSourceExecuteFunc<T>(@this);
      }

      internal static FSharpFunc<T, bool> reportsDiagnosticsNeedsReportToRunCanExecute<T>(DeveloperOperationsViewModel @this) {
        return new Reports.ReportsDiagnosticsNeedsReportToRunCanExecuteFunc<T>(@this);
      }

      internal static FSharpFunc<T, Unit> reportsDiagnosticsNeedsReportToRunExecute<T>(DeveloperOperationsViewModel @this) {
        return new Reports.ReportsDiagnosticsNeedsReportToRunExecuteFunc<T>(@this);
      }
#endif

      /// <summary>
      /// Keeps the pairs whose result is Ok, ignoring the key.
      /// </summary>
      internal static bool resultIsOk<TKey, TOk, TError>(Tuple<TKey, FSharpResult<TOk, TError>> tupledArg) {
        return tupledArg.Item2.IsOk;
      }

      /// <summary>
      /// Only Ok specs are expected here; an Error spec throws.
      /// </summary>
      internal static ReportOutputKind outputKind<TError>(FSharpResult<ReportOutputSpec, TError> spec) {
        if (spec.IsOk) return spec.ResultValue.Kind;
        throw new Exception("Unexpected discriminator");
      }
    }
  }
}
