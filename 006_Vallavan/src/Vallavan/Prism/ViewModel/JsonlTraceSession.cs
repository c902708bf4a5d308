/*
 * Pairs an in-memory byte stream with an OpenTelemetry tracer provider: Snapshot flushes the
 * provider and copies out the bytes held so far, and Dispose releases both.
 */
using System;
using System.IO;
using Microsoft.FSharp.Core;
using OpenTelemetry.Trace;

namespace Vallavan.Prism.ViewModel;

[Serializable]
public sealed partial class JsonlTraceSession : IDisposable
{
	internal MemoryStream stream;

	internal TracerProvider tracerProvider;

	public static JsonlTraceSession StartNew()
	{
		return new JsonlTraceSession();
	}

	public ReadOnlyMemory<byte> Snapshot([OptionalArgument] FSharpOption<TimeSpan> flushTimeout = null)
	{
		// None means one second; ForceFlush takes whole milliseconds, so 1.5 s becomes 1500.
		TimeSpan t = flushTimeout != null ? flushTimeout.Value : TimeSpan.FromSeconds(1.0);
		tracerProvider.ForceFlush((int)t.TotalMilliseconds);
		return new ReadOnlyMemory<byte>(stream.ToArray());
	}

	void IDisposable.Dispose()
	{
		stream.Dispose();
		tracerProvider.Dispose();
	}
}
