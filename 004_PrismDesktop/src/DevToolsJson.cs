using System.Text.Json.Serialization;

namespace Prism.Desktop
{
    [JsonSerializable(typeof(EditStyle))]
    [JsonSerializable(typeof(EditUnset))]
    [JsonSerializable(typeof(EditClass))]
    internal sealed partial class DevToolsJson : JsonSerializerContext
    {
    }
}
