/*
 * Holds the workspace, a report list with a collection view over it, and the path of the last
 * output for a developer reports view. EnabledTargets gathers (report kind, output spec) pairs
 * through EnabledTargetsSequence, and CheckedTargets passes each pair to checkSpec, which yields
 * either the spec or a readable reason it cannot run. The enable-all, disable-all and
 * open-last-path commands and a RunCommand gated on the Developer feature are rebuilt on each
 * property read. Each member fails through FailInit while initState is below 1.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows.Input;
using System.Windows.Data;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Basis;
using Vallavan.License;
using Vallavan.Prism;
using Vallavan.Prism.Reporting;
using static Microsoft.FSharp.Core.LanguagePrimitives;

namespace Vallavan.Prism.ViewModel;
using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;
#nullable disable

[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public class DeveloperReportsViewModel : ViewModel
{
    internal IWorkspaceService workspace;

    internal ObservableCollection<ReportViewModel> reports;

    internal string lastReportPath;

    internal ListCollectionView reportsView;

    internal int initState;

    public ObservableCollection<ReportViewModel> Reports
    {
        get
        {
            if (initState < 1)
                IntrinsicFunctions.FailInit();
            return reports;
        }
    }

    public ListCollectionView ReportsView
    {
        get
        {
            if (initState < 1)
                IntrinsicFunctions.FailInit();
            return reportsView;
        }
    }

    public string LastReportPath
    {
        get
        {
            if (initState < 1)
                IntrinsicFunctions.FailInit();
            return lastReportPath;
        }
        set
        {
            DeveloperReportsViewModel dev = this;
            if (initState < 1)
                IntrinsicFunctions.FailInit();
            // Set is given the name "LastReportPath", which must match the property name for the
            // change to be reported under the right property.
            dev.Set(ref lastReportPath, value, "LastReportPath");
        }
    }

    public ImmutableArray<Tuple<ReportKind, ReportOutputSpec>> EnabledTargets
    {
        get
        {
            if (initState < 1)
                IntrinsicFunctions.FailInit();
            // A new array is materialized on each read, so callers get a snapshot of the targets
            // enabled at that moment rather than a live view.
            return ImmutableArray.CreateRange((IEnumerable<Tuple<ReportKind, ReportOutputSpec>>)new EnabledTargetsSequence(this, null, null, null, 0, null));
        }
    }

    public ImmutableArray<Tuple<ReportKind, FSharpResult<ReportOutputSpec, string>>> CheckedTargets
    {
        get
        {
            DeveloperReportsViewModel dev = this;
            if (initState < 1)
                IntrinsicFunctions.FailInit();
            // Each read re-evaluates EnabledTargets and rechecks every pair against the current
            // profile and workspace, so the results reflect license or graph changes since the
            // last read.
            return Block.map((FSharpFunc<Tuple<ReportKind, ReportOutputSpec>, Tuple<ReportKind, FSharpResult<ReportOutputSpec, string>>>)new CheckTargetFunc(this), dev.EnabledTargets);
        }
    }

    public ICommand EnableAllCommand
    {
        get
        {
            if (initState < 1)
                IntrinsicFunctions.FailInit();
            return FuncCommand.New((FSharpFunc<object, Unit>)new EnableAllFunc(this));
        }
    }

    public ICommand DisableAllCommand
    {
        get
        {
            if (initState < 1)
                IntrinsicFunctions.FailInit();
            return FuncCommand.New((FSharpFunc<object, Unit>)new DisableAllFunc(this));
        }
    }

    public ICommand OpenLastReportPathCommand
    {
        get
        {
            if (initState < 1)
                IntrinsicFunctions.FailInit();
            return FuncCommand.New((FSharpFunc<object, Unit>)new OpenLastReportPathFunc(this));
        }
    }

    public FeatureCommand RunCommand
    {
        get
        {
            if (initState < 1)
                IntrinsicFunctions.FailInit();
            // The command is created for PrismFeature.Developer, and its handler runs the reports
            // asynchronously with no cancellation token supplied.
            return FeatureCommand.New(PrismFeature.Developer, null, null, null, null).SetHandler<object>((FSharpFunc<FSharpOption<object>, FSharpAsync<Unit>>)new RunReportsFunc(this), default(FSharpOption<CancellationToken>));
        }
    }

    /// <summary>
    /// Returns Ok spec when the output can be produced, otherwise Error carrying the first failing
    /// reason. The checks run in this order: report feature licensed, developer feature licensed if
    /// the spec needs it, some graph present if one is required, and the required graph kind
    /// present. For example, a spec requiring graph tag 1 in a workspace that has a GraphService
    /// but no FullGraphService passes the third check and fails the fourth.
    /// </summary>
    internal FSharpResult<ReportOutputSpec, string> checkSpec(ReportKind report, ReportOutputSpec spec)
    {
        PrismApplicationProfile targetMemberProfile = workspace.Application.ActiveProfile;
        bool isReportEnabled = targetMemberProfile.IsEnabled(report.Feature);
        bool isDeveloperEnabled = !spec.RequiresDeveloperFeature || targetMemberProfile.IsEnabled(PrismFeature.Developer);
        // This only checks that some graph service exists; the kind of graph is checked next.
        bool workspaceHasGraph = spec.RequiresGraph == null || (object)workspace.GraphService != null;
        bool workspaceHasFullGraph;
        FSharpOption<GraphKind> requiredGraph = spec.RequiresGraph;
        // No required graph counts as satisfied. Tag 1 needs the FullGraphService obtained through
        // the extension method, and any other tag accepts the plain GraphService.
        if (requiredGraph == null)
            workspaceHasFullGraph = true;
        else if (requiredGraph.Value.Tag == 1)
            workspaceHasFullGraph = (object)IWorkspaceServiceExtensions.FullGraphService(workspace) != null;
        else
            workspaceHasFullGraph = (object)workspace.GraphService != null;
        // This is the shared subject of every error, in the form Report "name" kind output, built
        // from the report name and the output kind name.
        string reportOutputName = PrintfModule.PrintFormatToStringThen(new PrintfFormat<string, Unit, string, string, Tuple<string, string>>("Report \"%P()\" %P() output", new object[]{(object) report.Name, (object) spec.Kind.Name}, null));
        // Only the first failing check is reported, so a user lacking both the report feature and
        // the developer feature sees only the report feature message.
        if (!isReportEnabled)
            return FSharpResult<ReportOutputSpec, string>.NewError(PrintfModule.PrintFormatToStringThen(new PrintfFormat<string, Unit, string, string, Tuple<string, PrismFeature>>("%P() requires the %P() feature which is not enabled for your current license", new object[]{(object) reportOutputName, (object) report.Feature }, null)));
        if (!isDeveloperEnabled)
            return FSharpResult<ReportOutputSpec, string>.NewError(PrintfModule.PrintFormatToStringThen(new PrintfFormat<string, Unit, string, string, string>("%P() requires the developer feature which is not enabled for your current license", new object[]{(object) reportOutputName}, null)));
        if (!workspaceHasGraph)
            return FSharpResult<ReportOutputSpec, string>.NewError(PrintfModule.PrintFormatToStringThen(new PrintfFormat<string, Unit, string, string, string>("%P() requires your workspace to be loaded into a code graph", new object[]{(object) reportOutputName }, null)));
        if (!workspaceHasFullGraph)
            return FSharpResult<ReportOutputSpec, string>.NewError(PrintfModule.PrintFormatToStringThen(new PrintfFormat<string, Unit, string, string, string>("%P() requires your workspace to be loaded into a fully featured code graph", new object[]{(object) reportOutputName}, null)));
        return FSharpResult<ReportOutputSpec, string>.NewOk(spec);
    }
}
