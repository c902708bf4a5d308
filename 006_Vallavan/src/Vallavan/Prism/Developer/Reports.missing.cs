using Microsoft.FSharp.Core;
using Vallavan.Prism.Reporting;

using Operation=Vallavan.Prism.Mvvm.ViewModels.Operation.OperationViewModel;

namespace Vallavan.Prism.Developer
{
    public static partial class Reports
    {
        /// <summary>The developer database the SQL outputs write to (its connection string is the VALLAVAN_DEVELOPER_SQL environment variable).</summary>
        internal static Reports.ReportOutput developerSqlOutput => Reports.ReportOutput.NewSql(DeveloperSql.ConnectionString);

        /// <summary>Shows the title as the operation's general title; nothing without an operation.</summary>
        internal static void setGeneralTitle(FSharpOption<Operation> operation, string title)
        {
            if (operation != null)
            {
                operation.Value.GeneralTitle = title;
            }
        }
    }
}
