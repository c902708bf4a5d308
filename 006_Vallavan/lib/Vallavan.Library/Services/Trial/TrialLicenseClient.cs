using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using Microsoft.FSharp.Control;
using Serilog;

namespace Vallavan.Services.Trial;

/// <summary>What the trial licence request form sends: who asks, and for which version and machine.</summary>
[Serializable]
public sealed record TrialLicenseOptions(
    string name,
    string email,
    string company,
    string phone,
    string howDidYouLearn,
    string productVersion,
    string machineCode);

/// <summary>
/// Asks the licence site for a trial licence (the site's `api/trial-license`, under the site
/// environment in use, VallavanSite). The site e-mails an issued licence; nothing is installed here.
/// </summary>
public static class TrialLicenseClient
{
    /// <summary>How the site answered a trial request.</summary>
    public abstract class Response
    {
        Response() { }

        /// <summary>The site issued a trial licence and e-mailed it.</summary>
        public sealed class Issued : Response { }

        /// <summary>The site issued a trial to this address or machine recently.</summary>
        public sealed class LicenseExists : Response { }

        /// <summary>The site refused the request or could not be reached.</summary>
        public sealed class Failed(string reason) : Response
        {
            public string Reason { get; } = reason;
        }

        public bool IsLicenseExists => this is LicenseExists;

        public bool IsFailed => this is Failed;
    }

    internal static Uri Service => new Uri(VallavanSite.Current.Environment.BaseUri, "api/trial-license");

    /// <summary>
    /// Posts the request: a success status means issued, Conflict means a trial was issued
    /// recently, anything else (a refusal, an unreachable site) fails.
    /// </summary>
    public static FSharpAsync<Response> requestAsync(TrialLicenseOptions options, ILogger logger) =>
        FSharpAsync.AwaitTask(Task.Run(async () =>
        {
            var service = Service;
            try
            {
                using var client = new HttpClient();
                using var response = await client.PostAsJsonAsync(service, options);
                if (response.IsSuccessStatusCode)
                {
                    logger.Information("Trial licence issued by {Service}", service);
                    return (Response)new Response.Issued();
                }
                if (response.StatusCode == HttpStatusCode.Conflict)
                    return new Response.LicenseExists();
                string reason = await response.Content.ReadAsStringAsync();
                logger.Warning("The licence site {Service} refused the trial request: {Status} {Reason}", service, (int)response.StatusCode, reason);
                return new Response.Failed(reason);
            }
            catch (HttpRequestException e)
            {
                logger.Warning(e, "The licence site {Service} could not be reached for the trial request", service);
                return new Response.Failed(e.Message);
            }
        }));
}
