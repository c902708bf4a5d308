using System.IO;
using System.Text.Json;
using System.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace h
{
internal static partial class FindUsagesReport {
  internal sealed partial class DisposeWriter {
    /// <summary>The finally step of the report writer: the writer goes, the stream stays the caller's.</summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      writer.Dispose();
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  internal sealed partial class DisposeMemoryStream {
    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      memoryStream.Dispose();
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  /// <summary>
  /// The part after the progress count: closes "Progress", writes the usages as an array of their
  /// texts, then goes on with the log (WriteLog), which closes the root object and flushes.
  /// </summary>
  internal sealed class WriteUsagesAndLog : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public Vallavan.Prism.FindUsagesReport @this;
    public Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;
    public CancellationToken cancellationToken;
    public Utf8JsonWriter writer;

    internal WriteUsagesAndLog(Vallavan.Prism.FindUsagesReport @this, Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, CancellationToken cancellationToken, Utf8JsonWriter writer) {
      this.@this = @this;
      this.symbols = symbols;
      this.cancellationToken = cancellationToken;
      this.writer = writer;
    }

    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      writer.WriteEndObject();
      writer.WriteStartArray("Usages");
      FSharpAsync<Unit> usages = ExtraTopLevelOperators.DefaultAsyncBuilder.For<Vallavan.Semantics.Link>(this.@this.Usages, new WriteUsage(symbols, writer));
      FSharpAsync<Unit> end = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new WriteUsagesEnd(writer));
      FSharpAsync<Unit> usagesPart = AsyncPrimitives.MakeAsync<Unit>(new BindUsagesEnd(usages, new UsagesEndNext(end)));
      FSharpAsync<Unit> rest = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new WriteLog(this.@this, cancellationToken, writer));
      return AsyncPrimitives.MakeAsync<Unit>(new BindUsages(usagesPart, new UsagesNext(rest)));
    }
  }
}
}
