using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism;

// How the app hands work to Visual Studio Code: code.cmd (PrismSettings.CodeCmdPath) run through
// the command shell, with the app's connector extension reached by a vscode:// link.
public static partial class VsCodeHelper
{
    /// <summary>The process-wide trace and logger the helper's own trace and logger are parts of.</summary>
    internal static class _prismProcessBase
    {
        internal static ATrace trace { get; } = Tracers.atrace("Prism");

        internal static ILogger logger => trace.Logger;
    }

    /// <summary>
    /// The app's connector extension in VS Code (its id from VALLAVAN_VSCODE_CONNECTOR, else the
    /// default below), as a vscode:// link to a path with a query.
    /// </summary>
    internal static string prismConnectorUrl(string path, string query)
    {
        var extension = Environment.GetEnvironmentVariable("VALLAVAN_VSCODE_CONNECTOR");
        if (string.IsNullOrEmpty(extension))
        {
            extension = "vallavan.connector";
        }
        return "vscode://" + extension + "/" + path.TrimStart('/') + "?" + query;
    }

    /// <summary>The text in double quotes, as one argument of a shell command line.</summary>
    public static string AsQuotedCommandString(this string text) =>
        text.Length >= 2 && text.StartsWith('"') && text.EndsWith('"') ? text : "\"" + text + "\"";

    /// <summary>Runs the command line in the command shell; the exception when it cannot be started.</summary>
    internal static FSharpResult<Unit, Exception> tryLaunchCodeCmd(string cmdArgs)
    {
        try
        {
            var startInfo = new ProcessStartInfo("cmd.exe", "/c " + cmdArgs)
            {
                CreateNoWindow = true,
                UseShellExecute = false,
            };
            using var process = Process.Start(startInfo);
            return FSharpResult<Unit, Exception>.NewOk(null);
        }
        catch (Exception ex)
        {
            return FSharpResult<Unit, Exception>.NewError(ex);
        }
    }

    /// <summary>Opens the workspace folder in VS Code and the object's member at the line (through the connector).</summary>
    public static FSharpResult<Unit, VsCodeHelperError> openSymbolInVsCode(Uri workspace, Module moduleDef, ObjectType objType, FSharpValueOption<int> objId, string objName, int lineNo)
    {
        using var span = PrismActivitySources.activitySource.StartActivity("VsCodeHelper.openSymbolInVsCode");
        var codeCmd = tryVsCodeCmdPath();
        if (codeCmd.IsError)
        {
            return FSharpResult<Unit, VsCodeHelperError>.NewError(codeCmd.ErrorValue);
        }
        return tryHandleMessage(workspace, objType, objName, objId, moduleDef, lineNo, span, codeCmd, null);
    }

    /// <summary>Opens the workspace folder in VS Code and the file (relative to it, or absolute) at the line.</summary>
    public static FSharpResult<Unit, VsCodeHelperError> gotoLineInVsCode(Uri workspace, string filePath, int lineNo)
    {
        var codeCmd = tryVsCodeCmdPath();
        if (codeCmd.IsError)
        {
            return FSharpResult<Unit, VsCodeHelperError>.NewError(codeCmd.ErrorValue);
        }
        var workspacePath = workspace.LocalPath;
        var target = Path.Combine(workspacePath, filePath) + ":" + lineNo.ToString(CultureInfo.InvariantCulture);
        return launch(codeCmd.ResultValue + " " + workspacePath.AsQuotedCommandString() + " & " + codeCmd.ResultValue + " --goto " + target.AsQuotedCommandString(), target);
    }

    /// <summary>Opens the workspace folder in VS Code and asks the connector to download its symbols.</summary>
    public static FSharpResult<Unit, VsCodeHelperError> downloadSymbols(Uri workspace)
    {
        var codeCmd = tryVsCodeCmdPath();
        if (codeCmd.IsError)
        {
            return FSharpResult<Unit, VsCodeHelperError>.NewError(codeCmd.ErrorValue);
        }
        var workspacePath = workspace.LocalPath;
        var url = prismConnectorUrl("downloadsymbols/" + workspace.AbsolutePath, "");
        return launch(codeCmd.ResultValue + " " + workspacePath.AsQuotedCommandString() + " & " + codeCmd.ResultValue + " --open-url " + url.AsQuotedCommandString(), url);
    }

    static FSharpResult<Unit, VsCodeHelperError> launch(string cmdArgs, string target)
    {
        var launched = tryLaunchCodeCmd(cmdArgs);
        if (launched.IsError)
        {
            logger.Error(launched.ErrorValue, "Error opening {target} in VS Code", target);
            return FSharpResult<Unit, VsCodeHelperError>.NewError(VsCodeHelperError.LaunchError);
        }
        return FSharpResult<Unit, VsCodeHelperError>.NewOk(null);
    }
}
