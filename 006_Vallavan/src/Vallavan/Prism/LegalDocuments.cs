/*
 * Finds a legal document, either the EULA or the third-party licenses, by building an ordered list
 * of candidate paths and returning the first one that exists. candidatePaths only combines paths
 * and does no IO. tryFind supplies it with values from PrismEnv and the CommonApplicationData
 * folder, then tests each path with File.Exists. copyToDesktopAndReveal copies a found file to the
 * desktop and opens Explorer with the copy selected.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Basis;

namespace Vallavan.Prism
{
  using System;
  using System.IO;
  using System.Diagnostics;
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Collections;
  using Vallavan.Basis;

  [RequireQualifiedAccess, CompilationMapping(SourceConstructFlags.Module)]
  public static class LegalDocuments
  {
    [CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
    public static FSharpList<string> candidatePaths(FSharpOption<string> installationPath, string commonApplicationDataPath, string devProjectsRoot, LegalDocument document)
    {
      var ret = new Microsoft.FSharp.Core.CompilerServices.ListCollector<string>();
      // For example, CommonApplicationData\Vallavan\PrismCAL\Legal.
      var cl = Path.Combine(Path.Combine(Path.Combine(commonApplicationDataPath, "Vallavan"), "PrismCAL"), "Legal");
      // Trimming first matters: for "C:\a\b\" this gives "C:\a", whereas GetDirectoryName alone
      // would return "C:\a\b".
      var cd = (Func<string, string>)((string p) => Path.GetDirectoryName(Path.TrimEndingDirectorySeparator(p)));
      var projToolsDirParent = Object.ReferenceEquals(devProjectsRoot, null) ? null : cd(devProjectsRoot);
      // Resolves to the parent of devProjectsRoot plus tools\Prism.Msix\Legal, or None when
      // devProjectsRoot is null.
      var msix = Object.ReferenceEquals(projToolsDirParent, null) ? null : FSharpOption<string>.Some(Path.Combine(Path.Combine(Path.Combine(projToolsDirParent, "tools"), "Prism.Msix"), "Legal"));
      var fileName = (LegalDocument.PrismEULA.Equals(document)) ? "Vallavan-Prism-EULA.pdf" : "3rd-party-licenses.txt";
      // In the library folders the licenses file sits under a "Third-Party Licenses" subfolder,
      // while the installation folder holds it at the top level. The EULA has the same name in
      // both places.
      var libFileName = (LegalDocument.PrismEULA.Equals(document)) ? "Vallavan-Prism-EULA.pdf" : Path.Combine("Third-Party Licenses", "3rd-party-licenses.txt");
      // The order the candidates are added is their priority: installation, then common data, then
      // the MSIX tools folder. With no installation path and no dev root, only the common-data
      // path is tried.
      if ((installationPath != null)) { var s = installationPath.Value; ret.Add(Path.Combine(s, fileName)); }
      ret.Add(Path.Combine(cl, libFileName));
      if ((msix != null)) { var s = msix.Value; ret.Add(Path.Combine(s, libFileName)); }
      return ret.Close();
    }
    public static FSharpOption<string> tryFind(LegalDocument document) => ListModule.TryFind(FileExistsFunc.Instance, LegalDocuments.candidatePaths(PrismEnv.InstallationPath, Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), PrismEnv.DevProjectsRoot, document));
    public static void copyToDesktopAndReveal(string sourcePath)
    {
      var fileName = Path.GetFileName(sourcePath);

      var initialDestPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), fileName);
      string destPath;
      // An existing desktop file is reused only if its bytes match the source exactly; otherwise a
      // unique name is generated. Both files are read whole into memory for the comparison.
      destPath = (!File.Exists(initialDestPath)) ? initialDestPath :
          (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(File.ReadAllBytes(initialDestPath), File.ReadAllBytes(sourcePath)) ? initialDestPath : Shell.GenerateUniqueFileName(initialDestPath));

      fileName = destPath;
      // Skipped only in the identical-file case, because any other destination does not exist yet.
      if (!File.Exists(fileName))
        File.Copy(sourcePath, fileName);
      // The path is quoted so that names with spaces reach Explorer's /select as one argument.
      var startInfo = new ProcessStartInfo("explorer", "/select, \"" + fileName + "\"");

      var process = Process.Start(startInfo);
      process.Dispose();
    }

    [Serializable]
    internal sealed class FileExistsFunc : FSharpFunc<string, bool>
    {
      [DebuggerNonUserCode]
      internal FileExistsFunc() { }

      public override bool Invoke(string path)
      {
        return File.Exists(path);
      }

      internal static readonly FileExistsFunc Instance = new FileExistsFunc();
    }
  }
}
