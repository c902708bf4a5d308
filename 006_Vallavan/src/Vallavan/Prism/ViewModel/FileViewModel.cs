/*
 * Presents one entry of an IFileProvider, either a file or a directory, as a node in the explorer
 * tree, and builds its child nodes by calling back into the owning root's ExpandFolder. The static
 * name predicates sort the entry into a FileType, and that type then decides the brushes, glyphs,
 * type names and whether the entry counts as text. The content methods prefer the provider's
 * physical file on disk; otherwise they copy the content to a timestamped file in the physical
 * temp folder. OpenFile goes through TryAquireFileContents and then starts a process, and it
 * deletes a temporary copy when that process exits.
 */
using global::System;
using global::System.Collections.Generic;
using global::System.Diagnostics;
using global::System.IO;
using global::System.Windows.Media;
using global::Microsoft.FSharp.Core;
using global::Microsoft.FSharp.Collections;
using global::CommunityToolkit.Mvvm.Input;
using global::Vallavan.FileSystem;

namespace Vallavan.Prism.ViewModel
{
    [global::System.Serializable()]
    public partial class FileViewModel : FileTreeNodeViewModel
    {
        /// <summary>
        /// The explorer that owns this node; GenerateChildren hands the folder expansion back to
        /// it.
        /// </summary>
        internal ExploreFileProviderViewModel root;

        /// <summary>
        /// The source of this entry's listing, content, physical name, address and name comparison.
        /// </summary>
        internal IFileProvider provider;

        /// <summary>
        /// The depth in the tree; each child is created one deeper than its parent.
        /// </summary>
        internal int level;

        /// <summary>
        /// Both the path and the display name of this entry; its Tag decides IsDirectory.
        /// </summary>
        internal FileName fileName;

        /// <summary>
        /// Passed through unchanged to ExpandFolder so that child nodes share the same context.
        /// </summary>
        internal ExploreFileProviderContext context;

        /// <summary>
        /// The static classifiers are shared by all nodes and must be assigned before any Is* or
        /// FileType getter runs, or Invoke is called on null.
        /// </summary>
        internal static FSharpFunc<string, bool> isCompilationUnit;

        internal static FSharpFunc<string, bool> isModule;

        internal static FSharpFunc<string, bool> isPackage;

        internal static FSharpFunc<string, bool> isPackageManifest;

        internal static FSharpFunc<string, bool> isPackageCacheCommit;

        /// <summary>
        /// Children at level + 1 come from the same provider and path and use the same five
        /// predicates, so a whole subtree is classified the same way.
        /// </summary>
        public override IEnumerable<FileTreeNodeViewModel> GenerateChildren()
        {
            return root.ExpandFolder
                (provider, level + 1, fileName.Path, true, context, isCompilationUnit, isModule, isPackage, isPackageManifest, isPackageCacheCommit);
        }

        /// <summary>
        /// The backing field for Version; Label reads it directly.
        /// </summary>
        internal VersionInfoViewModel version;

        public ExploreFileProviderViewModel Root
        {
            get
            {
                return root;
            }
        }

        public global::System.Uri ProviderAddress
        {
            get
            {
                return provider.Address;
            }
        }

        /// <summary>
        /// Resolved as a relative reference against the provider address under the usual Uri rules,
        /// so a base without a trailing slash loses its last segment.
        /// </summary>
        public global::System.Uri Address
        {
            get
            {
                return new global::System.Uri(provider.Address, fileName.Name);
            }
        }

        public string Name
        {
            get
            {
                return fileName.Name;
            }
        }

        public string LastName
        {
            get
            {
                return fileName.Path.LastName.ToString();
            }
        }

        public string PhysicalFileName
        {
            get
            {
                // When the provider exposes no physical file, the result is null rather than an
                // empty string.
                global::Microsoft.FSharp.Core.FSharpOption<FileName> source = IFileProvider.TryPhysicalFileName(provider, fileName);
                if (source == null)
                {
                    return null;
                }
                else
                {
                    return source.Value.Name;
                }
            }
        }

        public string Label
        {
            get
            {
                FileViewModel __ = this;
                // Uses the version label when there is one; if either the version or its label is
                // null, it falls back to the last path segment.
                return ((__.Version == null) ? (LastName) : ((__.version.Label == null) ? (LastName) : __.version.Label));
            }
        }

        public int Level
        {
            get
            {
                return level;
            }
        }

        public bool IsModule
        {
            get
            {
                return isModule.Invoke(fileName.Name);
            }
        }

        public bool IsPackage
        {
            get
            {
                return isPackage.Invoke(fileName.Name);
            }
        }

        public bool IsPackageManifest
        {
            get
            {
                return isPackageManifest.Invoke(fileName.Name);
            }
        }

        public bool IsPackageCacheCommit
        {
            get
            {
                return isPackageCacheCommit.Invoke(fileName.Name);
            }
        }

        public bool IsCompilationUnit
        {
            get
            {
                return isCompilationUnit.Invoke(fileName.Name);
            }
        }

        public bool IsDirectory
        {
            get
            {
                // Any FileName tag other than 0 counts as a directory.
                return !(fileName.Tag == 0);
            }
        }

        public bool IsGitDirectory
        {
            get
            {
                FileViewModel __ = this;
                // The entry must be a directory, and its last segment must end with ".git". If it
                // doesn't, and Name is exactly empty, the Label is compared with ".git" instead.
                // For example, a directory "repo.git" is true and a plain file is always false.
                return (__.IsDirectory) ? (fileName.Path.LastName.EndsWith(".git") ? (true) : ((__.Name != null && __.Name.Length == 0) ? (__.Label.Equals(".git")) : (false))) : (false);
            }
        }

        public VersionInfoViewModel Version
        {
            get
            {
                return version;
            }
            set
            {
                // Set updates the field and raises the change for "Version". Label depends on this
                // value, but only "Version" is named here.
                Set<VersionInfoViewModel>(ref version, value, "Version");
            }
        }

        public bool ExpandByDefault
        {
            get
            {
                FileViewModel __ = this;
                // Files always count as expanded. A directory starts collapsed when its last
                // segment matches one of the eight listed names under the provider's comparison;
                // for example, "translations" stays closed and "src" opens.
                return (__.IsDirectory) ? (!(fileName.Path.HasLastName(".git", provider.Comparison) ? (true) : (fileName.Path.HasLastName(".vscode", provider.Comparison) ? (true) : (fileName.Path.HasLastName(".alpackages", provider.Comparison) ? (true) : (fileName.Path.HasLastName("addin", provider.Comparison) ? (true) : (fileName.Path.HasLastName("layout", provider.Comparison) ? (true) : (fileName.Path.HasLastName("logo", provider.Comparison) ? (true) : (fileName.Path.HasLastName("translations", provider.Comparison)
                                   ? (true)
                                   : (fileName.Path.HasLastName("ProfileSymbolReferences", provider.Comparison)))))))))) : (true);
            }
        }

        public bool HasContents
        {
            get
            {
                FileViewModel __ = this;
                // Asks the provider for a listing on every read, so each colour or glyph getter
                // that checks a directory does one listing. Files are always false.
                return (__.IsDirectory) ? (!(SeqModule.IsEmpty<FileName>(__.provider.List(__.fileName.Path, PathRecursionDepth.NewDownTo(0u))))) : (false);
            }
        }

        public FileType FileType
        {
            get
            {
                FileViewModel __ = this;
                // The checks run in order and the first match wins, so a name that both isModule
                // and isPackage accept becomes Module. A directory whose name passes any predicate
                // also takes that type instead of Directory.
                return (__.IsModule) ? (FileType.Module)
                                   : ((__.IsPackage) ? (FileType.Package)
                                   : ((__.IsPackageManifest) ? (FileType.PackageManifest)
                                   : ((__.IsPackageCacheCommit) ? (FileType.PackageCacheCommit)
                                   : ((__.IsCompilationUnit) ? (FileType.CompilationUnit)
                                   : ((__.IsDirectory) ? (FileType.Directory)
                                   : (FileType.Other))))));
            }
        }

        public SolidColorBrush DirectoryCharacterColor
        {
            get
            {
                FileViewModel __ = this;
                // FileType is worked out once and then reused across the branches below.
                FileType fileType = __.FileType;

                if (fileType == FileType.Other)
                {

                    return SkinResources.lookupAs<SolidColorBrush>("TextFillColorTertiaryBrush");
                }
                else
                {

                    if (fileType == FileType.Directory)
                    {

                        // A directory is primary when the provider lists entries under it and
                        // disabled when it is empty.
                        return __.HasContents ? SkinResources.lookupAs<SolidColorBrush>("TextFillColorPrimaryBrush")
                                              : SkinResources.lookupAs<SolidColorBrush>("TextFillColorDisabledBrush");
                    }
                    else
                    {

                        // All five recognised file kinds share the critical brush.
                        if (fileType == FileType.Module || fileType == FileType.Package || fileType == FileType.PackageManifest || fileType == FileType.PackageCacheCommit || fileType == FileType.CompilationUnit)
                        {

                            return SkinResources.lookupAs<SolidColorBrush>("SystemFillColorCriticalBrush");
                        }
                        else
                        {
                            return SkinResources.lookupAs<SolidColorBrush>("TextFillColorTertiaryBrush");
                        }
                    }
                }
            }
        }

        public SolidColorBrush FileNameColor
        {
            get
            {
                FileViewModel __ = this;
                FileType fileType = __.FileType;

                if (fileType == FileType.Other)
                {

                    return SkinResources.lookupAs<SolidColorBrush>("TextFillColorTertiaryBrush");
                }
                else
                {

                    if (fileType == FileType.Directory)
                    {

                        // An empty directory gets the fixed DimGray brush, not a skin resource, so
                        // this one case does not follow the theme.
                        return __.HasContents ? SkinResources.lookupAs<SolidColorBrush>("TextFillColorPrimaryBrush")
                                              : Brushes.DimGray;
                    }
                    else
                    {

                        // Module, package and manifest share the success brush; cache commits are
                        // tertiary and compilation units primary.
                        if (fileType == FileType.Module || fileType == FileType.Package || fileType == FileType.PackageManifest)
                        {

                            return SkinResources.lookupAs<SolidColorBrush>("SystemFillColorSuccessBrush");
                        }
                        else
                        {

                            if (fileType == FileType.PackageCacheCommit)
                            {

                                return SkinResources.lookupAs<SolidColorBrush>("TextFillColorTertiaryBrush");
                            }
                            else
                            {

                                if (fileType == FileType.CompilationUnit)
                                {

                                    return SkinResources.lookupAs<SolidColorBrush>("TextFillColorPrimaryBrush");
                                }
                                else
                                {
                                    return SkinResources.lookupAs<SolidColorBrush>("TextFillColorTertiaryBrush");
                                }
                            }
                        }
                    }
                }
            }
        }

        public string FileTypeName
        {
            get
            {
                FileViewModel __ = this;
                // The text for each type mirrors the FileType order. Other returns an empty
                // string, not null.
                FileType typeName = __.FileType;

                if (typeName == FileType.Other)
                {

                    return "";
                }
                else
                {

                    if (typeName == FileType.Directory)
                    {

                        return "Directory";
                    }
                    else
                    {

                        if (typeName == FileType.Module)
                        {

                            return "Module";
                        }
                        else
                        {

                            if (typeName == FileType.Package)
                            {

                                return "Package";
                            }
                            else
                            {

                                if (typeName == FileType.PackageManifest)
                                {

                                    return "Package Manifest";
                                }
                                else
                                {

                                    if (typeName == FileType.PackageCacheCommit)
                                    {

                                        return "Package Cache Commit";
                                    }
                                    else
                                    {

                                        if (typeName == FileType.CompilationUnit)
                                        {

                                            return "Compilation Unit";
                                        }
                                        else
                                        {

                                            return "";
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public string DirectoryCharacter
        {
            get
            {
                FileViewModel __ = this;
                // Shows the closed folder only while no children have been generated and the
                // directory has contents. An empty directory, or one that has already built
                // children, shows the open folder. A trailing space separates the glyph, and files
                // get an empty string.
                return (__.IsDirectory) ? (__.Children.Count == 0 && __.HasContents ? (__.FileFolderCharacter + " ")
                                         : (__.OpenFileFolderCharacter + " "))
                                         : "";
            }
        }

        public string FileCharacter
        {
            get
            {
                FileViewModel __ = this;
                FileType fileType = __.FileType;

                if (fileType == FileType.Other)
                {

                    // Unrecognised files are marked with "?". Module and PackageManifest below
                    // share the letter "M".
                    return "?";
                }
                else
                {

                    if (fileType == FileType.Directory)
                    {

                        return "";
                    }
                    else
                    {

                        if (fileType == FileType.Module)
                        {

                            return "M";
                        }
                        else
                        {

                            if (fileType == FileType.Package)
                            {

                                return "P";
                            }
                            else
                            {

                                if (fileType == FileType.PackageManifest)
                                {

                                    return "M";
                                }
                                else
                                {

                                    if (fileType == FileType.PackageCacheCommit)
                                    {

                                        return "PCC";
                                    }
                                    else
                                    {

                                        if (fileType == FileType.CompilationUnit)
                                        {

                                            return "U";
                                        }
                                        else
                                        {

                                            return "";
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public string FileFolderCharacter
        {
            get
            {
                return "📁";
            }
        }

        public string OpenFileFolderCharacter
        {
            get
            {
                return "📂";
            }
        }

        public bool IsTextFile
        {
            get
            {
                FileViewModel __ = this;
                FileType fileType = __.FileType;

                if (fileType == FileType.Other)
                {

                    // For unclassified entries only the suffix counts, checked with plain string
                    // EndsWith, so "notes.md" is text and "notes.MD" is not.
                    return (fileName.Path.Name.EndsWith(".txt") ? (true) : (fileName.Path.Name.EndsWith(".md") ? (true) : (fileName.Path.Name.EndsWith(".json") ? (true) : (fileName.Path.Name.EndsWith(".xml") ? (true) : (fileName.Path.Name.EndsWith(".xslt"))))));
                }
                else
                {

                    if (fileType == FileType.Directory)
                    {

                        return false;
                    }
                    else
                    {

                        // Every recognised kind except Package is treated as text.
                        if (fileType == FileType.Module || fileType == FileType.PackageManifest || fileType == FileType.PackageCacheCommit || fileType == FileType.CompilationUnit)
                        {

                            return true;
                        }
                        else
                        {

                            if (fileType == FileType.Package)
                            {

                                return false;
                            }
                            else
                            {

                                return false;
                            }
                        }
                    }
                }
            }
        }

        public string ReadAllText()
        {
            FileViewModel __ = this;
            // There are three outcomes. A physical file whose tag is not 1 is read from disk
            // whatever its type. A physical file with tag 1 returns null. With no physical file,
            // the content is read from the provider, but only for text files.
            FSharpOption<FileName> source = IFileProvider.TryPhysicalFileName(__.provider, __.fileName);
            FileName virtualFile;
            if (source != null)
            {
                virtualFile = source.Value;
                if (virtualFile.Tag != 1)
                {
                    return File.ReadAllText(virtualFile.Path.Name);
                }
            }
            else
            {

                return __.IsTextFile ? IFileProvider.ReadAllText(__.provider, __.fileName.Path) : null;
            }
            return null;
        }

        public FilePath WriteToTempTextFilePath()
        {
            FileViewModel __ = this;
            FilePath source = __.fileName.Path;
            // The temp name is a 14-digit local timestamp, a space, then the last segment. Two
            // copies of the same file within the same second land on the same path and overwrite
            // each other.
            FilePath tempPath = FilePath.PhysicalTemp.Combine(new[] { PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s %s")).Invoke
                                (DateTime.Now.ToString("yyyyMMddHHmmss")).Invoke
                                    (source.LastName.ToString()) });
            // Reads by path and writes as text; WriteToTempFilePath below copies raw bytes
            // instead.
            string text = IFileProvider.ReadAllText(__.provider, source);
            File.WriteAllText(tempPath.Name, text);
            return tempPath;
        }

        public FilePath WriteToTempFilePath()
        {
            FileViewModel __ = this;
            FilePath source = __.fileName.Path;
            FilePath tempPath = FilePath.PhysicalTemp.Combine(new[] { PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s %s")).Invoke
                                (DateTime.Now.ToString("yyyyMMddHHmmss")).Invoke
                                    (source.LastName.ToString()) });
            // The bytes are read through the FileName rather than the path, unlike the text
            // variant above.
            byte[] bytes = IFileProvider.ReadAllBytes(__.provider, __.fileName);
            File.WriteAllBytes(tempPath.Name, bytes);
            return tempPath;
        }

        /// <summary>
        /// The bool is true when the returned path is a temporary copy made here, which the caller
        /// may delete, and false when it is the provider's own physical file.
        /// </summary>
        public FSharpOption<Tuple<FilePath, bool>> TryAquireFileContents([OptionalArgument] FSharpOption<bool> forceTemp)
        {
            FileViewModel __ = this;
            // Only an explicit Some(true) forces a copy. In that case the copy is the text
            // variant, while the ordinary virtual-file path below copies bytes.
            if (object.Equals(forceTemp, FSharpOption<bool>.Some(true)))
            {

                return FSharpOption<Tuple<FilePath, bool>>.Some(new Tuple<FilePath, bool>(__.WriteToTempTextFilePath(), true));
            }
            else
            {
                FSharpOption<FileName> source = IFileProvider.TryPhysicalFileName(__.provider, __.fileName);
                FileName virtualFile;
                if (source != null)
                {
                    virtualFile = source.Value;
                    // A physical name with tag 1 matches neither branch and falls through to None.
                    if (virtualFile.Tag != 1)
                    {

                        return FSharpOption<Tuple<FilePath, bool>>.Some(new Tuple<FilePath, bool>(virtualFile.Path, false));
                    }
                }
                else
                {
                    // With no physical file, the entry is always copied as bytes, whatever its
                    // type.
                    return FSharpOption<Tuple<FilePath, bool>>.Some(new Tuple<FilePath, bool>(__.WriteToTempFilePath(), true));
                }
                return null;
            }
        }

        public void OpenFile(bool onlyText, bool useAssociatedProgram, [OptionalArgument] FSharpOption<bool> forceTemp)
        {
            FileViewModel __ = this;
            // When onlyText is set, non-text entries are ignored silently and no process starts.
            if (onlyText ? (!(__.IsTextFile)) : (false))
            {

                return;
            }

            FSharpOption<Tuple<FilePath, bool>> acquired = __.TryAquireFileContents(forceTemp);

            if (acquired == null)
            {
                return;
            }

            bool temp = acquired.Value.Item2;
            FilePath path = acquired.Value.Item1;
            // In shell mode the system's handler for the path is run with the "Open" verb in the
            // file's folder. Otherwise notepad gets the path as its argument.
            Process proc = (useAssociatedProgram) ? (Process.Start(new ProcessStartInfo(path.Name) { WorkingDirectory = path.Parent.Name, UseShellExecute = true, Verb = "Open" }))
                         : (Process.Start("notepad", path.Name));

            // Only copies made here are cleaned up. A physical file returned with false is never
            // deleted.
            if (temp && proc != null)
            {

                proc.Exited += (sender, args) => path.TryDeleteFile();
            }
        }

        public IRelayCommand<object> RevealInExplorerCommand
        {
            get
            {
                // Each read of a command property builds a new command object, so the command and
                // its can-execute predicate are created on every get.
                return Command.Sync<object>(FSharpFunc<object, Unit>.FromConverter((object _) => 
                {
                    // Enabled only for non-directories. The file is shown selected in its folder,
                    // by its path on disk.
                    global::Vallavan.Basis.Shell.revealInFileExplorer(this.PhysicalFileName);
                    return null;
                }),
                                             FSharpOption<FSharpFunc<object, bool>>.Some(FSharpFunc<object, bool>.FromConverter((_) => !this.IsDirectory)));
            }
        }

        public IRelayCommand<object> CopyToClipboardCommand
        {
            get
            {
                return Command.Sync<object>(FSharpFunc<object, Unit>.FromConverter((object _) => 
                {
                    // The text comes from the provider by path, so this also works for entries
                    // with no physical file.
                    string text = IFileProvider.ReadAllText(this.provider, this.fileName.Path);
                    XamlHelpers.CopyToClipboard(text);
                    return null;
                }),
                                             FSharpOption<FSharpFunc<object, bool>>.Some(FSharpFunc<object, bool>.FromConverter((_) => this.IsTextFile)));
            }
        }

        public IRelayCommand<object> OpenInNotepadCommand
        {
            get
            {
                return Command.Sync<object>(FSharpFunc<object, Unit>.FromConverter((object _) => 
                {
                    // Opens the provider's physical name directly, with no temp copy.
                    // OpenInNotepadTempCommand below copies the entry first.
                    Process.Start("notepad", FilePath.New(this.PhysicalFileName).NameStringEscaped);
                    return null;
                }),
                                             FSharpOption<FSharpFunc<object, bool>>.Some(FSharpFunc<object, bool>.FromConverter((_) => this.IsTextFile)));
            }
        }

        public IRelayCommand<object> OpenInNotepadTempCommand
        {
            get
            {
                return Command.Sync<object>(FSharpFunc<object, Unit>.FromConverter((object _) => 
                {
                    // A fresh byte copy is made on every run. Nothing here deletes it after
                    // notepad closes.
                    Process.Start("notepad", this.WriteToTempFilePath().Name);
                    return null;
                }),
                                             FSharpOption<FSharpFunc<object, bool>>.Some(FSharpFunc<object, bool>.FromConverter((_) => !this.IsDirectory)));
            }
        }

        public IRelayCommand<object> CopyToTempCommand
        {
            get
            {
                // A null can-execute predicate leaves this command enabled for every entry,
                // directories included.
                return Command.Sync<object>(FSharpFunc<object, Unit>.FromConverter((object _) => 
                {
                    // Only the path of the temp copy is put on the clipboard, not its contents.
                    string tempFileName = this.WriteToTempFilePath().Name;
                    XamlHelpers.CopyToClipboard(tempFileName);
                    return null;
                }),
                                             null);
            }
        }

        public IRelayCommand<object> OpenInAssociatedProgramCommand
        {
            get
            {
                return Command.Sync<object>(FSharpFunc<object, Unit>.FromConverter((object _) => 
                {
                    // Unlike OpenFile, this always works on a fresh byte copy, even when a
                    // physical file exists, and the copy is not removed here.
                    global::Vallavan.Basis.Shell.openResourceProcess(this.WriteToTempFilePath().Name);
                    return null;
                }),
                                             null);
            }
        }
    }
}
