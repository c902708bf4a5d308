using System.Net.Http.Headers;
using System.Text;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;
using Vallavan.Graph.Rdf;
using Vallavan.Index.Symbol;

namespace Vallavan.Graph.Server
{
    /// <summary>The heap limits (in megabytes) of a graph server's Java process, and whether it
    /// runs with its diagnostics.</summary>
    [Serializable]
    public sealed record JavaRuntimeSettings(FSharpOption<uint> MinHeapSize, FSharpOption<uint> MaxHeapSize, bool Diagnostics);

    /// <summary>What a graph server service needs: the workspace (its files, folder and symbols),
    /// the runtime settings of the graph loader and of the server, and the log.</summary>
    public sealed record GraphServerServiceOptions(
        IFileProvider FileProvider, FilePath WorkspacePath, WorkspaceSymbolIndex Symbols,
        FSharpOption<JavaRuntimeSettings> LoaderSettings, FSharpOption<JavaRuntimeSettings> ServerSettings, Serilog.ILogger Logger);

    /// <summary>
    /// The full code graph on a graph server: the workspace's graph at the requested detail is
    /// translated into RDF triples (kept in the service's data folder), loaded into the server as
    /// the service's graph, and queried there with SPARQL. Searches are answered from the same
    /// graph in process. The server is reached at VALLAVAN_GRAPH_SERVER_URL (else
    /// http://localhost:5082/): PUT graphs/{id} loads N-Triples, POST graphs/{id}/sparql runs a
    /// query, DELETE graphs/{id} drops the graph.
    /// </summary>
    public sealed class GraphServerService : CodeGraphServiceBase, ISpecializedCodeGraphService
    {
        static readonly HttpClient http = new() { Timeout = TimeSpan.FromMinutes(10) };
        readonly GraphServerServiceOptions options;
        readonly Uri graphUri;

        GraphServerService(GraphServerServiceOptions options, CodeGraphServiceId id) : base(options.Symbols, options.Logger, id)
        {
            this.options = options;
            graphUri = new Uri(ServerAddress, "graphs/" + id);
        }

        public static GraphServerService New(GraphServerServiceOptions options, FSharpOption<CodeGraphServiceId> id) =>
            new(options, id != null ? id.Value : CodeGraphServiceId.NewCodeGraphServiceId(Ulid.NewUlid()));

        /// <summary>The graph server's address (the VALLAVAN_GRAPH_SERVER_URL setting).</summary>
        public static Uri ServerAddress
        {
            get
            {
                var url = Environment.GetEnvironmentVariable("VALLAVAN_GRAPH_SERVER_URL");
                url = string.IsNullOrWhiteSpace(url) ? "http://localhost:5082/" : url;
                return new Uri(url.EndsWith('/') ? url : url + "/");
            }
        }

        /// <summary>The service's query endpoint.</summary>
        public override FSharpOption<Vallavan.Graph.Sparql.ISparqlService> Sparql =>
            FSharpOption<Vallavan.Graph.Sparql.ISparqlService>.Some(new Vallavan.Graph.Sparql.SparqlEndpoint(http, SparqlUri));

        Uri SparqlUri => new Uri(graphUri + "/sparql");

        protected override CodeGraphDetail DetailFor(CodeGraphDetail requested) => requested;

        internal override async Task PublishAsync(ProceduralGraph graph, CodeGraphDetail detail)
        {
            logger?.Information("Loading the {Detail} code graph of {Workspace} into the graph server at {Server} (loader {Loader}, server {Settings})",
                detail.IsFull ? "full" : "procedural", options.WorkspacePath, ServerAddress, options.LoaderSettings?.Value, options.ServerSettings?.Value);
            var folder = Directory.CreateDirectory(GraphServerEnv.resolveServiceDataPath(Id)).FullName;
            var file = Path.Combine(folder, "graph.nt");
            await using (var writer = new StreamWriter(file, false, new UTF8Encoding(false)))
                RdfGraphWriter.Write(graph, symbols, writer);
            await using var content = File.OpenRead(file);
            using var request = new HttpRequestMessage(HttpMethod.Put, graphUri) { Content = new StreamContent(content) };
            request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/n-triples");
            using var response = await http.SendAsync(request);
            if (!response.IsSuccessStatusCode)
                throw new InvalidOperationException($"The graph server refused the graph: {(int)response.StatusCode} {await response.Content.ReadAsStringAsync()}");
        }

        protected override async Task WithdrawAsync()
        {
            using var response = await http.DeleteAsync(graphUri);
        }

        static string MediaType(SparqlResultFormat format) => format switch
        {
            SparqlResultFormat.Json => "application/sparql-results+json",
            SparqlResultFormat.Csv => "text/csv",
            SparqlResultFormat.Xml => "application/sparql-results+xml",
            _ => "text/tab-separated-values",
        };

        public override FSharpAsync<FSharpResult<string, string>> ExecuteSparqlAsync(string query, SparqlResultFormat resultsFormat, IProgress<WorkspaceCodeGraphTranslatorProgress> progress) =>
            FSharpAsync.AwaitTask(QueryAsync(query, resultsFormat));

        async Task<FSharpResult<string, string>> QueryAsync(string query, SparqlResultFormat format)
        {
            if (!Status.IsActive) return FSharpResult<string, string>.NewError("The code graph is not active.");
            try
            {
                using var request = new HttpRequestMessage(HttpMethod.Post, SparqlUri) { Content = new StringContent(query, Encoding.UTF8, "application/sparql-query") };
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(MediaType(format)));
                using var response = await http.SendAsync(request);
                var text = await response.Content.ReadAsStringAsync();
                return response.IsSuccessStatusCode ? FSharpResult<string, string>.NewOk(text) : FSharpResult<string, string>.NewError(text);
            }
            catch (HttpRequestException ex)
            {
                return FSharpResult<string, string>.NewError("The graph server cannot be reached: " + ex.Message);
            }
        }
    }
}
