/*
 * Writes an exception as a JSON object with a single Message property, so its type, stack trace
 * and inner exceptions are left out.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.FSharp.Core;

namespace Vallavan.Services.FeatureTelemetry;

/// <summary>
/// Exception Json Converter.
/// </summary>
[Serializable]
[Sealed]
public sealed partial class ExceptionJsonConverter : JsonConverter<Exception>
{
    public override void Write(Utf8JsonWriter writer, Exception value, JsonSerializerOptions _)
    {
        writer.WriteStartObject();
        // For example, new Exception("boom") is written as {"Message":"boom"}.
        writer.WriteString("Message", value.Message);
        writer.WriteEndObject();
    }
}
