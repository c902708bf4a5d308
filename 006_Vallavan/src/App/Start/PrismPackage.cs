// How the running app was installed, as the About page shows it (MainWindowViewModel.About): not
// from an MSIX package, from one (on Windows before build 22000, in its compatibility form), or
// as a developer's registered loose layout.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Vallavan.Prism
{
    public sealed class PrismPackage
    {
        private PrismPackage(int tag) => this.Tag = tag;

        /// <summary>0 none, 1 MSIX, 2 MSIX on Windows below build 22000, 3 developer.</summary>
        public int Tag { get; }

        public static PrismPackage None { get; } = new PrismPackage(0);

        public static PrismPackage MsixPackagedApplication { get; } = new PrismPackage(1);

        public static PrismPackage MsixCompatibilityPackagedApplication { get; } = new PrismPackage(2);

        public static PrismPackage DeveloperPackage { get; } = new PrismPackage(3);

        public bool IsNone => this.Tag == 0;

        public bool IsDeveloperPackage => this.Tag == 3;
    }

    public static class PrismPackageModule
    {
        /// <summary>The package the process runs from, found once.</summary>
        public static readonly Lazy<PrismPackage> current = new Lazy<PrismPackage>(detect);

        private const int AppModelErrorNoPackage = 15700;
        private const int ErrorInsufficientBuffer = 122;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetCurrentPackagePath(ref int pathLength, StringBuilder path);

        /// <summary>
        /// No package identity (or not Windows) is None. A package installed by Windows lives under
        /// Program Files\WindowsApps; one registered from anywhere else is a developer's layout.
        /// </summary>
        internal static PrismPackage detect()
        {
            if (!OperatingSystem.IsWindows())
                return PrismPackage.None;
            int length = 0;
            int result = GetCurrentPackagePath(ref length, null);
            if (result == AppModelErrorNoPackage || result != ErrorInsufficientBuffer)
                return PrismPackage.None;
            var path = new StringBuilder(length);
            if (GetCurrentPackagePath(ref length, path) != 0)
                return PrismPackage.None;
            var windowsApps = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "WindowsApps") + Path.DirectorySeparatorChar;
            if (!path.ToString().StartsWith(windowsApps, StringComparison.OrdinalIgnoreCase))
                return PrismPackage.DeveloperPackage;
            return Environment.OSVersion.Version.Build < 22000 ? PrismPackage.MsixCompatibilityPackagedApplication : PrismPackage.MsixPackagedApplication;
        }
    }
}
