using System.Net.Http.Headers;
using System.Text;
using Microsoft.FSharp.Control;

namespace Vallavan.Graph.Sparql
{
    /// <summary>A graph's SPARQL endpoint: runs a query and gives its results as a stream.</summary>
    public interface ISparqlService
    {
        FSharpAsync<SparqlResultsStream> QueryAsync(string query);
    }

    /// <summary>Functions on SPARQL services (the F# module beside the interface).</summary>
    public static class SparqlServiceExtensions
    {
        public static FSharpAsync<SparqlResultsStream> QueryAsync(ISparqlService service, string query) => service.QueryAsync(query);
    }

    /// <summary>
    /// A graph server's SPARQL endpoint over HTTP: the query is posted as application/sparql-query
    /// and the results are read as tab-separated values. A refused query fails with the server's
    /// answer; the stream is the response's, released when the reader disposes it.
    /// </summary>
    public sealed class SparqlEndpoint : ISparqlService
    {
        readonly HttpClient http;
        readonly Uri endpoint;

        public SparqlEndpoint(HttpClient http, Uri endpoint)
        {
            this.http = http;
            this.endpoint = endpoint;
        }

        public FSharpAsync<SparqlResultsStream> QueryAsync(string query) =>
            FSharpAsync.AwaitTask(SendAsync(query));

        async Task<SparqlResultsStream> SendAsync(string query)
        {
            using var request = new HttpRequestMessage(HttpMethod.Post, endpoint) { Content = new StringContent(query, Encoding.UTF8, "application/sparql-query") };
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("text/tab-separated-values"));
            var response = await http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
            if (!response.IsSuccessStatusCode)
            {
                using (response)
                    throw new InvalidOperationException($"The graph server refused the query: {(int)response.StatusCode} {await response.Content.ReadAsStringAsync()}");
            }
            return new SparqlResultsStream(await response.Content.ReadAsStreamAsync());
        }
    }
}
