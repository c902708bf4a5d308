using System.Diagnostics;
using System.IO;
using System.Text.Json;
using OpenTelemetry;
using OpenTelemetry.Trace;

namespace Vallavan.Prism.ViewModel;

// The trace session's start: a tracer provider listening to every activity source, exporting each
// finished span as one JSON line into the in-memory buffer that Snapshot copies.
public sealed partial class JsonlTraceSession
{
	private JsonlTraceSession()
	{
		this.stream = new MemoryStream();
		this.tracerProvider = Sdk.CreateTracerProviderBuilder()
			.AddSource("*")
			.AddProcessor(new SimpleActivityExportProcessor(new JsonlExporter(this.stream)))
			.Build();
	}

	/// <summary>Writes each span as one line of JSON: its name, ids, start, duration, status and tags.</summary>
	private sealed class JsonlExporter : BaseExporter<Activity>
	{
		private readonly Stream stream;

		internal JsonlExporter(Stream stream) => this.stream = stream;

		public override ExportResult Export(in Batch<Activity> batch)
		{
			lock (this.stream)
			{
				foreach (var activity in batch)
				{
					using (var writer = new Utf8JsonWriter(this.stream))
					{
						writer.WriteStartObject();
						writer.WriteString("name", activity.DisplayName);
						writer.WriteString("source", activity.Source.Name);
						writer.WriteString("traceId", activity.TraceId.ToHexString());
						writer.WriteString("spanId", activity.SpanId.ToHexString());
						writer.WriteString("parentSpanId", activity.ParentSpanId.ToHexString());
						writer.WriteString("start", activity.StartTimeUtc);
						writer.WriteNumber("durationMs", activity.Duration.TotalMilliseconds);
						writer.WriteString("status", activity.Status.ToString());
						writer.WriteStartObject("tags");
						foreach (var tag in activity.TagObjects)
							writer.WriteString(tag.Key, tag.Value?.ToString());
						writer.WriteEndObject();
						writer.WriteEndObject();
					}
					this.stream.WriteByte((byte)'\n');
				}
			}
			return ExportResult.Success;
		}
	}
}
