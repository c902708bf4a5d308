namespace Prism.Core;
/// <summary>A creation option known by this application.</summary>
public sealed record CompressionChoice(
    CreateFormat Format,
    string Name,
    string Extension,
    string Description,
    bool SingleFile=false);
