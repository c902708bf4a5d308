// The WPF app's own library: reading back what ExceptionJsonConverter writes (saved
// telemetry is read again before it is sent).
using System;
using System.Text.Json;

namespace Vallavan.Services.FeatureTelemetry;

public sealed partial class ExceptionJsonConverter
{
    /// <summary>An exception written as {"Message": ...} comes back as an exception with that message.</summary>
    public override Exception Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        using var document = JsonDocument.ParseValue(ref reader);
        var root = document.RootElement;
        var message = root.ValueKind == JsonValueKind.Object && root.TryGetProperty("Message", out var m) ? m.GetString() : root.ToString();
        return new Exception(message);
    }
}
