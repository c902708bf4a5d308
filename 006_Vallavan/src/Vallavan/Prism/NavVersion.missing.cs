using System.Diagnostics;

namespace Vallavan.Prism {
  // The version of a NAV installation, read from its development environment's executable
  // (finsql.exe): the file version's four parts and the product version text.
  public partial class NavVersion {
    public NavVersion(string path) {
      FileVersionInfo info = FileVersionInfo.GetVersionInfo(path);
      this.major = info.FileMajorPart;
      this.minor = info.FileMinorPart;
      this.build = info.FileBuildPart;
      this.priv = info.FilePrivatePart;
      this.productVersion = info.ProductVersion ?? $"{this.major}.{this.minor}.{this.build}.{this.priv}";
    }
  }
}
