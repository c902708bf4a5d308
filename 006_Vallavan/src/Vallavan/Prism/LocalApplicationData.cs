using System.Threading;
using System.Threading.Tasks;
using System.IO;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism
{
    // Reading and writing the content of a local application data file (FeatureDashboardViewModel's
    // LoadAsync and SaveAsync); a write is then backed up as the file's Handle...Updated does.
    public sealed partial class LocalApplicationDataMirror
    {
        /// <summary>The file's content; None when the file does not exist.</summary>
        public async Task<FSharpOption<T>> LoadAsync<T>(CancellationToken cancellationToken) where T : ILocalApplicationData<T>
        {
            var path = this.GetFileName(T.File);
            if (!System.IO.File.Exists(path))
                return null;
            var json = await System.IO.File.ReadAllTextAsync(path, cancellationToken);
            return FSharpOption<T>.Some(T.Parse(json));
        }

        /// <summary>Writes the content (through a temporary file that then replaces the old one) and backs it up.</summary>
        public async Task SaveAsync<T>(T content, CancellationToken cancellationToken) where T : ILocalApplicationData<T>
        {
            var path = this.GetFileName(T.File);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var temporary = path + ".tmp";
            await System.IO.File.WriteAllTextAsync(temporary, content.ToJson(), cancellationToken);
            System.IO.File.Move(temporary, path, true);
            if (T.File.IsFeatureMetrics)
                this.HandleFeatureMetricsUpdated();
            else if (T.File.IsWorkspaces)
                this.HandleSessionsUpdated();
        }
    }
}
