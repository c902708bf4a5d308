using System;

namespace Vallavan.Services.FeatureTelemetry;

/// <summary>How long the app took to start, as the start-up telemetry event carries it: to load, and until the main window was idle.</summary>
[Serializable]
public sealed record StartupPerformanceMetric(TimeSpan LoadTime, TimeSpan ShowTime);
