// Stand-in for the code graph server the WPF app loads a workspace's code graph into and queries,
// which can't be had here. Each graph is kept in memory under the service id the app gives it:
//   PUT    /graphs/{id}         loads the request body (N-Triples) as the graph, answering its size;
//   POST   /graphs/{id}/sparql  runs the body (a SPARQL query) over the graph, answering in the
//                               format the Accept header asks for (SPARQL results as JSON, XML, CSV
//                               or TSV; a DESCRIBE or CONSTRUCT answers N-Triples); a query that does
//                               not parse is refused with 400, an unknown graph with 404;
//   DELETE /graphs/{id}         drops the graph.
// Parsing, querying and writing are done by dotNetRDF. It listens on the address
// VALLAVAN_GRAPH_SERVER_URL names (the same setting the app reads), else on http://localhost:5082/;
// from the repository root:
//   dotnet run --project stubs/CodeGraphServer
using System.Collections.Concurrent;
using VDS.RDF;
using VDS.RDF.Parsing;
using VDS.RDF.Query;
using VDS.RDF.Query.Datasets;
using VDS.RDF.Writing;

var url = Environment.GetEnvironmentVariable("VALLAVAN_GRAPH_SERVER_URL");
url = string.IsNullOrWhiteSpace(url) ? "http://localhost:5082/" : url;
var builder = WebApplication.CreateSlimBuilder();
builder.WebHost.UseUrls(url);
var app = builder.Build();
var graphs = new ConcurrentDictionary<string, IGraph>();

app.MapPut("/graphs/{id}", async (string id, HttpRequest request) =>
{
    using var reader = new StreamReader(request.Body);
    var text = await reader.ReadToEndAsync();
    var graph = new Graph();
    try { new NTriplesParser().Load(graph, new StringReader(text)); }
    catch (RdfParseException ex) { return Results.BadRequest(new { error = ex.Message }); }
    graphs[id] = graph;
    return Results.Ok(new { id, triples = graph.Triples.Count });
});

app.MapDelete("/graphs/{id}", (string id) => graphs.TryRemove(id, out _) ? Results.Ok() : Results.NotFound());

app.MapPost("/graphs/{id}/sparql", async (string id, HttpRequest request) =>
{
    if (!graphs.TryGetValue(id, out var graph)) return Results.NotFound(new { error = "no graph " + id });
    using var reader = new StreamReader(request.Body);
    var text = await reader.ReadToEndAsync();
    SparqlQuery query;
    try { query = new SparqlQueryParser().ParseFromString(text); }
    catch (RdfParseException ex) { return Results.BadRequest(new { error = ex.Message }); }
    var result = new LeviathanQueryProcessor(new InMemoryDataset(graph)).ProcessQuery(query);
    var accept = request.Headers.Accept.ToString();
    var output = new System.IO.StringWriter();
    string contentType;
    if (result is SparqlResultSet results)
    {
        ISparqlResultsWriter writer;
        (writer, contentType) = accept switch
        {
            var a when a.Contains("json") => ((ISparqlResultsWriter)new SparqlJsonWriter(), "application/sparql-results+json"),
            var a when a.Contains("xml") => (new SparqlXmlWriter(), "application/sparql-results+xml"),
            var a when a.Contains("csv") => (new SparqlCsvWriter(), "text/csv"),
            _ => (new SparqlTsvWriter(), "text/tab-separated-values"),
        };
        writer.Save(results, output);
    }
    else
    {
        new NTriplesWriter().Save((IGraph)result, output);
        contentType = "application/n-triples";
    }
    return Results.Text(output.ToString(), contentType);
});

app.Run();
