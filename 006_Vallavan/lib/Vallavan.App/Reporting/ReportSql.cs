using System.Reflection;
using Microsoft.Data.SqlClient;
using Vallavan.Index.Symbol;

namespace Vallavan.Prism.Reporting;

/// <summary>
/// Writes a report's rows into a SQL Server table: the table (one text column per property of the row, and
/// the profile and workspace the report was made for) is created when missing, and each row is inserted with
/// its values as parameters.
/// </summary>
internal static class ReportSql
{
    internal static void Write<T>(string connectionString, string table, string profileName, object workspaceSource, IEnumerable<T> rows)
    {
        if (string.IsNullOrWhiteSpace(connectionString))
            throw new InvalidOperationException("No SQL connection string for the report (set " + DeveloperSql.Variable + ").");
        PropertyInfo[] properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0 && p.Name != "EqualityContract").ToArray();
        string[] columns = new[] { "Profile", "Workspace" }.Concat(properties.Select(p => p.Name)).ToArray();
        using var connection = new SqlConnection(connectionString);
        connection.Open();
        using (var create = connection.CreateCommand())
        {
            // The table and column names are the report's own; only values come from the workspace.
            create.CommandText = "IF OBJECT_ID(@table, 'U') IS NULL CREATE TABLE [" + table + "] ("
                + string.Join(", ", columns.Select(c => "[" + c + "] NVARCHAR(MAX) NULL")) + ")";
            create.Parameters.AddWithValue("@table", table);
            create.ExecuteNonQuery();
        }
        using var transaction = connection.BeginTransaction();
        using var insert = connection.CreateCommand();
        insert.Transaction = transaction;
        insert.CommandText = "INSERT INTO [" + table + "] (" + string.Join(", ", columns.Select(c => "[" + c + "]")) + ") VALUES ("
            + string.Join(", ", columns.Select((c, i) => "@p" + i)) + ")";
        for (var i = 0; i < columns.Length; i++)
            insert.Parameters.Add(new SqlParameter("@p" + i, System.Data.SqlDbType.NVarChar, -1));
        foreach (var row in rows)
        {
            insert.Parameters[0].Value = (object)profileName ?? DBNull.Value;
            insert.Parameters[1].Value = (object)workspaceSource?.ToString() ?? DBNull.Value;
            for (var i = 0; i < properties.Length; i++)
                insert.Parameters[i + 2].Value = properties[i].GetValue(row)?.ToString() ?? (object)DBNull.Value;
            insert.ExecuteNonQuery();
        }
        transaction.Commit();
    }
}

/// <summary>The SQL Server database developer reports go to: its connection string is the VALLAVAN_DEVELOPER_SQL environment variable.</summary>
public static class DeveloperSql
{
    public const string Variable = "VALLAVAN_DEVELOPER_SQL";

    public static string ConnectionString => Environment.GetEnvironmentVariable(Variable) ?? "";
}

public static partial class ObjectDependenciesReport
{
    public sealed class SqlOptions(string connectionString, string profileName, object workspaceSource, WorkspaceSymbolIndex symbols)
        : Options(connectionString, profileName, workspaceSource, symbols)
    {
        public string ConnectionString => this.FileName;
    }

    /// <summary>Writes the dependencies into the ObjectDependencies table.</summary>
    public static void saveSql(SqlOptions options) =>
        ReportSql.Write(options.ConnectionString, "ObjectDependencies", options.ProfileName, options.WorkspaceSource, Rows(options.Symbols));
}
