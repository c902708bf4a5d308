/*
 * Finds the VS Code launcher command and uses it to open a workspace and then a symbol URL in VS
 * Code. Failures are reported as a two-case error union. tryVsCodeCmdPath returns either the
 * quoted launcher path or a setup error. tryHandleMessage reads the launcher path from that
 * result's Ok value, builds a module/member/id/name:line path and wraps it in a connector URL. It
 * then runs one command line that opens the workspace and the URL. If the launch fails, the error
 * is recorded on the span, logged and returned as LaunchError.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text.Json.Nodes;
using Vallavan.Basis;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using CliWrap;
using CliWrap.EventStream;
using Serilog;
using System.Globalization;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using FSharp.Control;
using OpenTelemetry.Trace;
using Vallavan.Workspace;
using Vallavan.Syntax;

namespace Vallavan.Prism;

[RequireQualifiedAccess]
public static partial class VsCodeHelper
{
    internal static ATrace trace { get; } = _prismProcessBase.trace.SubTrace("VsCodeHelper");

    internal static ILogger logger { get; } = _prismProcessBase.logger;

    [Serializable]
    public abstract class VsCodeHelperError :
        IEquatable<VsCodeHelperError>,
        IStructuralEquatable,
        IComparable<VsCodeHelperError>,
        IComparable,
        IStructuralComparable
    {
        /// <summary>
        /// LaunchError carries no data, so a single shared instance serves every use of that case.
        /// </summary>
        private static readonly VsCodeHelperError uniqueLaunchError = new LaunchErrorCase();

        internal VsCodeHelperError()
        {
        }

        public static VsCodeHelperError NewCodeCmdSetupError(string filePath) => new CodeCmdSetupError(filePath);

        public static VsCodeHelperError LaunchError => uniqueLaunchError;

        public bool IsCodeCmdSetupError => this is CodeCmdSetupError;

        public bool IsLaunchError => this is LaunchErrorCase;

        /// <summary>
        /// Tag is 0 for CodeCmdSetupError and 1 for LaunchError. Comparison, equality and hashing
        /// all check it first.
        /// </summary>
        public int Tag => this is LaunchErrorCase ? 1 : 0;

        public override string ToString() =>
            "VsCodeHelperError { Tag = " + Tag + " }";

        public int CompareTo(VsCodeHelperError obj)
        {
            if (obj == null)
            {
                return 1;
            }

            var thisTag = Tag;
            var objTag = obj.Tag;
            if (thisTag != objTag)
            {
                // Comparing a CodeCmdSetupError (0) with LaunchError (1) gives 0 - 1 = -1, so
                // setup errors sort before launch errors.
                return thisTag - objTag;
            }

            if (this is CodeCmdSetupError thisCase)
            {
                // Equal tags that are not LaunchError mean both values are CodeCmdSetupError, so
                // the cast holds. Paths are then ordered ordinally.
                return string.CompareOrdinal(thisCase._filePath, ((CodeCmdSetupError)obj)._filePath);
            }

            return 0;
        }

        public int CompareTo(object obj) => CompareTo((VsCodeHelperError)obj);

        public int CompareTo(object obj, IComparer comp) => CompareTo((VsCodeHelperError)obj);

        public int GetHashCode(IEqualityComparer comp)
        {
            if (this is CodeCmdSetupError thisCase)
            {
                var filePath = thisCase._filePath;
                // A null path hashes to the constant alone, so a null-path error always has the
                // same hash.
                return unchecked(-1640531527 + (filePath == null ? 0 : filePath.GetHashCode()));
            }

            // The data-free LaunchError hashes to its tag, 1.
            return Tag;
        }

        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(VsCodeHelperError obj, IEqualityComparer comp) => Equals(obj);

        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is VsCodeHelperError other && Equals(other, comp);

        public bool Equals(VsCodeHelperError obj)
        {
            if (obj == null || Tag != obj.Tag)
            {
                return false;
            }

            if (this is CodeCmdSetupError thisCase)
            {
                // Two setup errors are equal only when their paths match exactly. Two null paths
                // also count as equal.
                return string.Equals(thisCase._filePath, ((CodeCmdSetupError)obj)._filePath);
            }

            return true;
        }

        public sealed override bool Equals(object obj) => obj is VsCodeHelperError other && Equals(other);

        [Serializable]
        public class CodeCmdSetupError : VsCodeHelperError
        {
            internal readonly string _filePath;

            internal CodeCmdSetupError(string filePath)
            {
                _filePath = filePath;
            }

            public string filePath => _filePath;
        }

        [Serializable]
        internal class LaunchErrorCase : VsCodeHelperError
        {
            internal LaunchErrorCase()
            {
            }
        }
    }

    internal static FSharpResult<string, VsCodeHelperError> tryVsCodeCmdPath()
    {
        var codeCmdPath = PrismSettings.Instance.CodeCmdPath;

        if (String.IsNullOrEmpty(codeCmdPath))
        {
            // With no path configured, the bare code.cmd name is returned, quoted, instead of an
            // error.
            return FSharpResult<string, VsCodeHelperError>.NewOk("code.cmd".AsQuotedCommandString());
        }
        else if (!File.Exists(codeCmdPath))
        {
            // A configured path that does not exist yields a setup error carrying that path, so
            // the caller can report it.
            return FSharpResult<string, VsCodeHelperError>.NewError(
                new VsCodeHelperError.CodeCmdSetupError(codeCmdPath));
        }

        return FSharpResult<string, VsCodeHelperError>.NewOk(codeCmdPath.AsQuotedCommandString());
    }

    internal static FSharpResult<Unit, VsCodeHelperError> tryHandleMessage(
        Uri workspace,
        ObjectType objType,
        string objName,
        FSharpValueOption<int> objId,
        Module moduleDef,
        int lineNo,
        Activity? span,
        FSharpResult<string, VsCodeHelperError> matchValue,
        Unit unitVar)
    {
        var codeCmdPath = matchValue.ResultValue;

        var workspacePath = workspace.LocalPath;

        var uriPath =
            $"{moduleDef.Id}/{objType.ToModuleMemberSpecifier()}/"
            + $"{(objId.IsSome ? objId.Value : -1).ToString(CultureInfo.InvariantCulture)}/"
            + $"{objName.Replace("/", "%E2%81%84")}:"
            + $"{lineNo.ToString(CultureInfo.InvariantCulture)}";
        // The whole symbol path is escaped as one data value, so its slashes and colon do not
        // change the connector route. That route ends in the workspace's absolute path.
        var url = prismConnectorUrl("opensymbol/" + workspace.AbsolutePath, Uri.EscapeDataString(uriPath));

        // The & joins two commands on one line. The first opens the workspace folder, and the
        // second hands the connector URL to VS Code.
        var cmdArgs =
            $"{codeCmdPath} {workspacePath.AsQuotedCommandString()} & "
            + $"{codeCmdPath} --open-url {url.AsQuotedCommandString()}";
        var launchResult = tryLaunchCodeCmd(cmdArgs);
        if (launchResult.IsError)
        {
            span.RecordException(launchResult.ErrorValue);

            logger.Error(launchResult.ErrorValue, "Error opening URI {uri}, workspace {workspacePath} in VS Code",
                url, workspacePath);

            return FSharpResult<Unit, VsCodeHelperError>.NewError(VsCodeHelperError.LaunchError);
        }

        // Unit is represented by null in the Ok case.
        return FSharpResult<Unit, VsCodeHelperError>.NewOk(null);
    }
}
