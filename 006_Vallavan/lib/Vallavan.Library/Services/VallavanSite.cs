using Serilog;

namespace Vallavan.Services;

/// <summary>
/// A site the application talks to for its web pages and services. The default one is on the
/// address the VALLAVAN_SITE_URL environment variable names, else on this machine
/// (http://localhost:5080/); the licence site's stand-in (stubs/LicenseSite) answers there.
/// </summary>
public sealed class SiteEnvironment : IEquatable<SiteEnvironment>
{
    public SiteEnvironment(string name, Uri baseUri)
    {
        this.Name = name;
        this.BaseUri = baseUri;
    }

    public string Name { get; }

    public Uri BaseUri { get; }

    public const string SettingVariable = "VALLAVAN_SITE_URL";

    public static SiteEnvironment Default
    {
        get
        {
            var setting = Environment.GetEnvironmentVariable(SettingVariable);
            var uri = Uri.TryCreate(setting, UriKind.Absolute, out var configured) ? configured : new Uri("http://localhost:5080/");
            return new SiteEnvironment("Default", uri.AbsoluteUri.EndsWith('/') ? uri : new Uri(uri.AbsoluteUri + "/"));
        }
    }

    public bool Equals(SiteEnvironment other) => other is not null && other.Name == this.Name && other.BaseUri == this.BaseUri;

    public override bool Equals(object obj) => obj is SiteEnvironment other && this.Equals(other);

    public override int GetHashCode() => HashCode.Combine(this.Name, this.BaseUri);

    public override string ToString() => this.Name + " (" + this.BaseUri + ")";
}

/// <summary>The pages and services of the site in use, each an address under its environment's base.</summary>
public sealed class VallavanSite
{
    internal VallavanSite(SiteEnvironment environment) => this.Environment = environment;

    public SiteEnvironment Environment { get; }

    internal Uri at(string path) => new Uri(this.Environment.BaseUri, path);

    public Uri Learn => this.at("learn");

    public Uri PrivacyPolicy => this.at("privacy");

    public Uri ReleaseNotes => this.at("release-notes");

    public Uri UpgradeToStandardEdition => this.at("upgrade");

    public Uri FeedbackService => this.at("api/feedback");

    internal static VallavanSite current = new VallavanSite(SiteEnvironment.Default);

    public static VallavanSite Current => Volatile.Read(ref current);

    /// <summary>Raised after SetCurrent has switched to another environment.</summary>
    public static event EventHandler EnvironmentChanged;

    /// <summary>Switches the site to the given environment.</summary>
    public static void SetCurrent(SiteEnvironment environment, ILogger logger)
    {
        var previous = Interlocked.Exchange(ref current, new VallavanSite(environment));
        if (previous.Environment.Equals(environment))
            return;
        logger.Information("Site environment switched from {Previous} to {Current}", previous.Environment, environment);
        EnvironmentChanged?.Invoke(null, EventArgs.Empty);
    }
}
