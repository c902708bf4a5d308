/// <summary>A language chosen by the user, as a telemetry event carries it (such as the default translation language).</summary>
[System.Serializable]
public sealed record LanguageSelection<T>(T Language);
