/*
 * Holds the four numeric parts of a version and its product-version string, and maps them to a
 * default adapter descriptor and to whether a service tier is supported. Both rules are chosen by
 * the major number.
 */
using System;
using Microsoft.FSharp.Core;
using Vallavan.Workspace;

namespace Vallavan.Prism {
  [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
  public partial class NavVersion {
    internal int major;
    internal int minor;
    internal int build;
    internal int priv;
    internal string productVersion;
    public FSharpOption<NavAdapterDescriptor> DefaultNavAdapter { get {
        int major = this.major;
        // Switching on major - 7 makes case 0 mean major 7, which gives Nav2013Adapter. Any major
        // of 8 or more gives Nav2015Adapter, and anything lower gives no adapter. For example, 6.x
        // gives null and 9.x gives Nav2015Adapter.
        switch (major - 7) {
          case 0 :
            return new FSharpOption<NavAdapterDescriptor>(NavAdapterDescriptor.Nav2013Adapter);
          default :
            if (8 <= major) return new FSharpOption<NavAdapterDescriptor>(NavAdapterDescriptor.Nav2015Adapter);
            else return null;
        }
      } }
    public string ProductVersion { get { return this.productVersion; } }
    public bool SupportsServiceTier { get {
        int major = this.major;
        int minor = this.minor;
        int build = this.build;
        // For major 7, support needs minor 1 and build at least 37563, so 7.1.37563 is true while
        // 7.0.40000 and 7.1.37562 are false. Any major of 8 or more is true.
        switch (major - 7) {
          case 0 :
            if (minor == 1 && build >= 37563) return true;
            else return 8 <= major;
          default :
            return 8 <= major;
        }
      }
    }
  }
}
