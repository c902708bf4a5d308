/*
 * Describes where a report is written as a closed set of five destinations (text, CSV, XLSX, XML
 * files, or an SQL connection string) and starts saving a report to one of them. Each save method
 * returns a delayed F# async whose body checks the destination kind, sets a title on the optional
 * operation view model and builds an options record for the matching report module. Every options
 * record gets the active license profile name plus the workspace source and symbols. Progress from
 * the save methods that report it is routed through UIThread into showProgress, which writes
 * titles and progress onto the same operation.
 */
using System;
using System.Collections;
using System.Globalization;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.License;
using Microsoft.FSharp.Control;
using Vallavan.Basis;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Reporting;
using Vallavan.Semantics;

using Operation=Vallavan.Prism.Mvvm.ViewModels.Operation.OperationViewModel;

namespace Vallavan.Prism.Developer
{
    [Microsoft.FSharp.Core.RequireQualifiedAccess()]
    public static partial class Reports
    {
        /// <summary>
        /// Tagged union of report destinations, with a subclass per case. Equality, ordering and
        /// hashing all use the same two things: the tag and the one string each case carries.
        /// </summary>
        [Serializable]
        public abstract class ReportOutput : IEquatable<ReportOutput>, IStructuralEquatable, IComparable<ReportOutput>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Set once by the subclass constructor: 0 Txt, 1 Csv, 2 Xlsx, 3 Xml, 4 Sql. The Is*
            /// properties and CompareTo depend on these values.
            /// </summary>
            internal readonly int _tag;

            /// <summary>
            /// This constructor and every subclass constructor are internal, so code in other
            /// assemblies creates outputs only through the New* factories.
            /// </summary>
            internal ReportOutput(int tag)
            {
                _tag = tag;
            }

            public int Tag => _tag;

            public static ReportOutput NewTxt(string fileName) => new Txt(fileName);
            public bool IsTxt => Tag == 0;

            public static ReportOutput NewCsv(string fileName) => new Csv(fileName);
            public bool IsCsv => Tag == 1;

            public static ReportOutput NewXlsx(string fileName) => new Xlsx(fileName);
            public bool IsXlsx => Tag == 2;

            public static ReportOutput NewXml(string fileName) => new Xml(fileName);
            public bool IsXml => Tag == 3;

            public static ReportOutput NewSql(string connectionString) => new Sql(connectionString);
            public bool IsSql => Tag == 4;

            /// <summary>
            /// Works for the four file cases. Sql throws, so callers must check the case first, as
            /// the save methods do. Txt is handled by the default branch's cast.
            /// </summary>
            public string FileName
            {
                get
                {
                    switch (this)
                    {
                        case Csv csv:
                            return csv.fileName;
                        case Xlsx xlsx:
                            return xlsx.fileName;
                        case Xml xml:
                            return xml.fileName;
                        case Sql _:
                            throw new Exception("Output does not have a file name");
                        default:
                            return ((Txt)this).fileName;
                    }
                }
            }

            public string ConnectionString
            {
                get
                {
                    if (this is Sql sql)
                    {
                        return sql.connectionString;
                    }

                    return "Output does not have an SQL connection string";
                }
            }

            /// <summary>
            /// Gives the single string of any case without going through FileName, so ToString,
            /// CompareTo and Equals work for Sql without throwing.
            /// </summary>
            private string payload => this is Sql sql ? sql.connectionString : FileName;

            public override string ToString()
            {
                string value = payload;
                // For example, NewCsv("a.csv") prints as Csv "a.csv", and a Txt holding null
                // prints as Txt null.
                return GetType().Name + " " + (value == null ? "null" : "\"" + value + "\"");
            }

            /// <summary>
            /// Sorts by case before value, so every Txt comes before every Csv and so on. For
            /// example, Csv against Sql returns 1 - 4 = -3, and two Csv outputs are compared
            /// ordinally by file name. A null argument sorts first.
            /// </summary>
            public int CompareTo(ReportOutput obj)
            {
                if (obj == null)
                {
                    return 1;
                }

                if (_tag != obj._tag)
                {
                    return _tag - obj._tag;
                }

                return string.CompareOrdinal(payload, obj.payload);
            }

            public int CompareTo(object obj)
            {
                return CompareTo((ReportOutput)obj);
            }

            /// <summary>
            /// The comparer is ignored; a non-ReportOutput argument makes the cast throw
            /// InvalidCastException.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                return CompareTo((ReportOutput)obj);
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                return Reports.hashOutput(this);
            }

            public sealed override int GetHashCode()
            {
                return Reports.hashOutput(this);
            }

            /// <summary>
            /// Equal only when the case and the string match exactly (ordinal, case-sensitive).
            /// This matches hashOutput, which hashes the same tag and string.
            /// </summary>
            public bool Equals(ReportOutput obj)
            {
                if (obj == null || _tag != obj._tag)
                {
                    return false;
                }

                return string.Equals(payload, obj.payload);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                return obj is ReportOutput other && Equals(other);
            }

            public sealed override bool Equals(object obj)
            {
                return obj is ReportOutput other && Equals(other);
            }

            [Serializable]
            public class Txt : ReportOutput
            {
                internal Txt(string fileName) : base(0)
                {
                    this.fileName = fileName;
                }

                public string fileName { get; }
            }

            [Serializable]
            public class Csv : ReportOutput
            {
                internal Csv(string fileName) : base(1)
                {
                    this.fileName = fileName;
                }

                public string fileName { get; }
            }

            [Serializable]
            public class Xlsx : ReportOutput
            {
                internal Xlsx(string fileName) : base(2)
                {
                    this.fileName = fileName;
                }

                public string fileName { get; }
            }

            [Serializable]
            public class Xml : ReportOutput
            {
                internal Xml(string fileName) : base(3)
                {
                    this.fileName = fileName;
                }

                public string fileName { get; }
            }

            [Serializable]
            public class Sql : ReportOutput
            {
                internal Sql(string connectionString) : base(4)
                {
                    this.connectionString = connectionString;
                }

                public string connectionString { get; }
            }
        }

        /// <summary>
        /// Exposes the stored developer SQL destination as a ReportOutput.
        /// </summary>
        public static Reports.ReportOutput DeveloperSqlOutput => developerSqlOutput;

        /// <summary>
        /// Saves the declaration usages report for the workspace as CSV or XML. Progress goes to
        /// the operation through onOutput, and suspendResume is passed through to the report
        /// module.
        /// </summary>
        public static FSharpAsync<Unit> saveDeclarationUsagesAsync(IMemorySafeWorkspaceService workspace, Reports.ReportOutput output, FSharpAsync<Unit> suspendResume, FSharpOption<Operation> operation)
        {
            // Delay defers everything, including the unsupported-output exception, until the
            // returned async is started, not when this method is called.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
            {
                // Only Csv and Xml are handled; Txt, Xlsx and Sql reach the default branch and
                // throw.
                switch (output)
                {
                    case Reports.ReportOutput.Csv _:
                    {
                        string title = "Saving usages (CSV)";
                        // The title is set before the options are built, so the operation shows it
                        // even if building or saving fails.
                        setGeneralTitle(operation, title);
                        var options = new DeclarationUsagesReport.CsvOptions(output.FileName, applicationProfileName(), workspace.WorkspaceSource, workspace.Symbols, suspendResume, onOutput(operation, title));
                        return DeclarationUsagesReport.saveCsvFileAsync(options);
                    }
                    case Reports.ReportOutput.Xml _:
                    {
                        string title = "Saving usages (XML)";
                        setGeneralTitle(operation, title);
                        var options = new DeclarationUsagesReport.XmlOptions(output.FileName, applicationProfileName(), workspace.WorkspaceSource, workspace.Symbols, suspendResume, onOutput(operation, title));
                        return DeclarationUsagesReport.saveXmlFileAsync(options);
                    }
                    default:
                        throw new Exception("Unsupported output");
                }
            }));
        }

        /// <summary>
        /// Saves the name resolution report as CSV, XML or to a database. Progress reporting is
        /// dropped when no operation is given.
        /// </summary>
        public static FSharpAsync<Unit> saveNameResolutionAsync(IMemorySafeWorkspaceService workspace, FSharpOption<FSharpFunc<DeclarationReference, bool>> accept, Reports.ReportOutput output, FSharpAsync<Unit> suspendResume, FSharpOption<Operation> operation)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
            {
                // An F# None option is null here. Giving a filter adds the word "filtered" to the
                // title.
                string filtered = accept != null ? "filtered " : "";
                // Without a filter, every declaration reference is accepted. For example, Some f
                // with a Csv output titles the operation "Saving filtered name resolution (CSV)"
                // and passes f on.
                FSharpFunc<DeclarationReference, bool> filter = accept != null ? accept.Value : FuncConvert.FromFunc<DeclarationReference, bool>(declaration => true);
                switch (output)
                {
                    case Reports.ReportOutput.Csv _:
                    {
                        string title = string.Concat("Saving ", filtered, "name resolution (CSV)");
                        setGeneralTitle(operation, title);
                        var options = new NameResolutionReport.CsvFileOptions(output.FileName, applicationProfileName(), workspace.WorkspaceSource, workspace.Symbols, filter, suspendResume, onOutputOrIgnore(operation, title));
                        return NameResolutionReport.saveCsvFileAsync(options);
                    }
                    case Reports.ReportOutput.Xml _:
                    {
                        string title = string.Concat("Saving ", filtered, "name resolution (XML)");
                        setGeneralTitle(operation, title);
                        var options = new NameResolutionReport.XmlFileOptions(output.FileName, applicationProfileName(), workspace.WorkspaceSource, workspace.Symbols, filter, suspendResume, onOutputOrIgnore(operation, title));
                        return NameResolutionReport.saveXmlFileAsync(options);
                    }
                    case Reports.ReportOutput.Sql _:
                    {
                        string title = string.Concat("Saving ", filtered, "name resolution (DB)");
                        setGeneralTitle(operation, title);
                        // The Sql case reads ConnectionString rather than FileName, because
                        // FileName throws for Sql.
                        var options = new NameResolutionReport.SqlOptions(output.ConnectionString, applicationProfileName(), workspace.WorkspaceSource, workspace.Symbols, filter, suspendResume, onOutputOrIgnore(operation, title));
                        return NameResolutionReport.saveSqlAsync(options);
                    }
                    default:
                        throw new Exception("Unsupported output");
                }
            }));
        }

        /// <summary>
        /// Saves the object dependencies report. It takes no progress or suspend argument, and the
        /// save runs synchronously inside the async body once that body starts.
        /// </summary>
        public static FSharpAsync<Unit> saveObjectDependenciesAsync(IMemorySafeWorkspaceService workspace, Reports.ReportOutput output, FSharpOption<Operation> operation)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
            {
                string title;
                // The first switch only picks the title, so the operation is titled before the
                // save call begins.
                switch (output)
                {
                    case Reports.ReportOutput.Csv _:
                        title = "Saving dependencies (CSV)";
                        break;
                    case Reports.ReportOutput.Xlsx _:
                        title = "Saving dependencies (XLSX)";
                        break;
                    case Reports.ReportOutput.Xml _:
                        title = "Saving dependencies (XML)";
                        break;
                    case Reports.ReportOutput.Sql _:
                        title = "Saving dependencies (DB)";
                        break;
                    default:
                        throw new Exception("Unsupported output");
                }

                setGeneralTitle(operation, title);

                // The second switch does the work. Its branch for the destination kind runs to
                // completion before the async finishes.
                switch (output)
                {
                    case Reports.ReportOutput.Csv _:
                        ObjectDependenciesReport.saveCsvFile(new ObjectDependenciesReport.CsvOptions(output.FileName, applicationProfileName(), workspace.WorkspaceSource, workspace.Symbols));
                        break;
                    case Reports.ReportOutput.Xml _:
                        ObjectDependenciesReport.saveXmlFile(new ObjectDependenciesReport.XmlOptions(output.FileName, applicationProfileName(), workspace.WorkspaceSource, workspace.Symbols));
                        break;
                    case Reports.ReportOutput.Sql _:
                        ObjectDependenciesReport.saveSql(new ObjectDependenciesReport.SqlOptions(output.ConnectionString, applicationProfileName(), workspace.WorkspaceSource, workspace.Symbols));
                        break;
                    default:
                        throw new Exception("Unsupported output");
                }

                // Zero finishes the async with unit once the synchronous save has returned.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }));
        }

        /// <summary>
        /// Read fresh on each call from the license manager's current status, so each options
        /// record gets the profile that is active when the async body runs.
        /// </summary>
        private static string applicationProfileName()
        {
            return LicenseManager.Instance.CurrentLicenseStatus.ActiveApplicationProfile.Name;
        }

        /// <summary>
        /// Hashes the tag together with the case's string. Sql uses its connection string because
        /// FileName would throw.
        /// </summary>
        internal static int hashOutput(Reports.ReportOutput output)
        {
            string value = output is Reports.ReportOutput.Sql sql ? sql.connectionString : output.FileName;
            int h = output.Tag;
            int valueHash = value == null ? 0 : value.GetHashCode();
            // Arithmetic wraps on overflow. For example, with tag 4, (4 << 6) + (4 >> 2) = 256 + 1
            // = 257, so the result is the fixed offset plus the string hash plus 257. A null
            // string hashes as 0.
            h = -1640531527 + (valueHash + ((h << 6) + (h >> 2)));
            return h;
        }

        /// <summary>
        /// Without an operation, it returns UIThread.Progress with no handler. With one, each
        /// report is passed to showProgress for that operation.
        /// </summary>
        internal static IProgress<ProgressInfo> onOutput<T>(FSharpOption<Operation> operation, T baseTitle)
        {
            if (operation == null)
            {
                return UIThread.Progress<ProgressInfo>();
            }

            var op = operation.Value;
            return UIThread.Progress<ProgressInfo>(FuncConvert.FromAction<ProgressInfo>(x => showProgress(baseTitle, op, x)));
        }

        /// <summary>
        /// Same as onOutput, except that without an operation it passes a handler that discards
        /// every report.
        /// </summary>
        internal static IProgress<ProgressInfo> onOutputOrIgnore<T>(FSharpOption<Operation> operation, T baseTitle)
        {
            if (operation == null)
            {
                return UIThread.Progress<ProgressInfo>(FuncConvert.FromAction<ProgressInfo>(x => { }));
            }

            // The option is unwrapped once here, so the handler closes over the view model rather
            // than the option.
            var op = operation.Value;
            return UIThread.Progress<ProgressInfo>(FuncConvert.FromAction<ProgressInfo>(x => showProgress(baseTitle, op, x)));
        }

        private static void showProgress<T>(T baseTitle, Operation op, ProgressInfo x)
        {
            // Combines the fixed title with the current step. For example, base "Saving usages
            // (CSV)" and step "Reading" give "Saving usages (CSV): Reading", while DetailTitle
            // gets only "Reading".
            op.Title = string.Concat(titleText(baseTitle), ": ", x.Title);
            op.DetailTitle = x.Title;
            op.Progress = x.Progress;
        }

        /// <summary>
        /// Turns the generic title into text, always returning a string and never null.
        /// </summary>
        private static string titleText<T>(T value)
        {
            object boxed = value;
            string text;
            if (boxed is IFormattable formattable)
            {
                // Formattable values use the invariant culture, so numbers and dates in a title
                // look the same on every machine locale.
                text = formattable.ToString(null, CultureInfo.InvariantCulture);
            }
            else if (boxed == null)
            {
                text = "";
            }
            else
            {
                text = value.ToString();
            }

            // Covers a ToString override that returns null.
            return text ?? "";
        }
    }
}
