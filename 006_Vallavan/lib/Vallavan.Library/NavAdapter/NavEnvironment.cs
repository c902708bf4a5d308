namespace Vallavan.NavAdapter;

/// <summary>
/// What a NAV adapter needs to reach a mirror's NAV installation: the development environment
/// (finsql), the database and how to sign in to it, and the service tier; built from the mirror
/// (Mirror.NavEnvironment). The connection timeout is set by the one who makes the adapter.
/// </summary>
public sealed class NavEnvironment
{
    public NavEnvironment(string finSqlPath, string dbServer, string dbName, string dbUserId, string dbPassword,
        bool dbTrustServerCertificate, string navServerName, string navServerInstance, int navServerManagementPort)
    {
        this.FinSqlPath = finSqlPath;
        this.DbServer = dbServer;
        this.DbName = dbName;
        this.DbUserId = dbUserId;
        this.DbPassword = dbPassword;
        this.DbTrustServerCertificate = dbTrustServerCertificate;
        this.NavServerName = navServerName;
        this.NavServerInstance = navServerInstance;
        this.NavServerManagementPort = navServerManagementPort;
    }

    public string FinSqlPath { get; }

    public string DbServer { get; }

    public string DbName { get; }

    public string DbUserId { get; }

    public string DbPassword { get; }

    public bool DbTrustServerCertificate { get; }

    public string NavServerName { get; }

    public string NavServerInstance { get; }

    public int NavServerManagementPort { get; }

    /// <summary>Whether the database is signed in to with the Windows account (no user ID given).</summary>
    public bool UsesWindowsAuthentication => string.IsNullOrWhiteSpace(this.DbUserId);

    /// <summary>How long to wait for the database to answer when connecting.</summary>
    public TimeSpan DbConnectionTimeout { get; set; } = TimeSpan.FromSeconds(30);
}
