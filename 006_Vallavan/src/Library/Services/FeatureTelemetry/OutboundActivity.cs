// The WPF app's own library: what the app has sent out, flow by flow, and when last; the settings
// page's data and privacy section shows it (DataAndPrivacySource). The times are kept in a small
// file beside the pending telemetry, so they outlive the process.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.FSharp.Core;

namespace Vallavan.Services.FeatureTelemetry
{
    /// <summary>A kind of data the app sends out.</summary>
    public enum RecordedFlow
    {
        /// <summary>The feature usage events (FeatureTelemetryCollector).</summary>
        FeatureUsage,
        /// <summary>The notice that the app was installed (the first telemetry ping).</summary>
        InstallNotice,
    }

    public static class OutboundActivity
    {
        static readonly object gate = new();

        static string file => Path.Combine(FeatureTelemetryCollector.PendingFolder, "outbound.txt");

        /// <summary>Raised after a send of a flow was recorded.</summary>
        public static event Action<RecordedFlow> Recorded;

        /// <summary>Notes that the flow was sent now.</summary>
        public static void record(RecordedFlow flow)
        {
            lock (gate)
            {
                var times = read();
                times[flow] = DateTimeOffset.UtcNow;
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                var lines = new List<string>();
                foreach (var entry in times)
                    lines.Add(entry.Key + "=" + entry.Value.ToString("o", CultureInfo.InvariantCulture));
                File.WriteAllLines(file, lines);
            }
            Recorded?.Invoke(flow);
        }

        /// <summary>When the flow was last sent; None when it never was.</summary>
        public static FSharpOption<DateTimeOffset> tryLastSent(RecordedFlow flow)
        {
            lock (gate)
                return read().TryGetValue(flow, out var time) ? FSharpOption<DateTimeOffset>.Some(time) : null;
        }

        static Dictionary<RecordedFlow, DateTimeOffset> read()
        {
            var times = new Dictionary<RecordedFlow, DateTimeOffset>();
            if (!File.Exists(file))
                return times;
            foreach (var line in File.ReadAllLines(file))
            {
                var separator = line.IndexOf('=');
                if (separator > 0
                    && Enum.TryParse<RecordedFlow>(line.Substring(0, separator), out var flow)
                    && DateTimeOffset.TryParse(line.Substring(separator + 1), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var time))
                    times[flow] = time;
            }
            return times;
        }
    }
}
