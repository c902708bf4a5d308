using System;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.FileSystem;

namespace Vallavan.Workspace
{
    // The steps a package goes through as the package cache takes it in, as they are reported to
    // whoever watches (the workspace startup's module rows, the symbol file partition's progress).

    /// <summary>The steps of reading one package file: its zip header, its manifest and the manifest's parse.</summary>
    [Serializable]
    public abstract class PackageProcessingStatus
    {
        public static class Tags
        {
            public const int Starting = 0;
            public const int SeekingZipHeader = 1;
            public const int SearchingForPackageManifestFile = 2;
            public const int ExtractingPackageManifestFile = 3;
            public const int ParsingPackageManifest = 4;
            public const int ParsingPackageManifestResult = 5;
        }

        internal PackageProcessingStatus(int tag) => this.Tag = tag;

        public int Tag { get; }

        sealed class Simple : PackageProcessingStatus
        {
            internal Simple(int tag) : base(tag) { }
        }

        public static PackageProcessingStatus Starting { get; } = new Simple(Tags.Starting);
        public static PackageProcessingStatus SeekingZipHeader { get; } = new Simple(Tags.SeekingZipHeader);
        public static PackageProcessingStatus SearchingForPackageManifestFile { get; } = new Simple(Tags.SearchingForPackageManifestFile);
        public static PackageProcessingStatus ExtractingPackageManifestFile { get; } = new Simple(Tags.ExtractingPackageManifestFile);
        public static PackageProcessingStatus ParsingPackageManifest { get; } = new Simple(Tags.ParsingPackageManifest);

        public static PackageProcessingStatus NewParsingPackageManifestResult(FSharpResult<Module, Exception> item) => new ParsingPackageManifestResult(item);

        /// <summary>The manifest's parse: the module it describes, or why it could not be read.</summary>
        public sealed class ParsingPackageManifestResult : PackageProcessingStatus
        {
            internal ParsingPackageManifestResult(FSharpResult<Module, Exception> item) : base(Tags.ParsingPackageManifestResult) => this.Item = item;

            public FSharpResult<Module, Exception> Item { get; }
        }
    }

    /// <summary>A package's way into the package cache: its processing, its files' extraction, the partition of its symbol file and the cache's commit.</summary>
    [Serializable]
    public abstract class PackageCacheProcessingStatus
    {
        public static class Tags
        {
            public const int PackageProcessing = 0;
            public const int PackageTransactionCommit = 1;
            public const int ExtractingPackageFiles = 2;
            public const int ExtractingPackageFile = 3;
            public const int PartitioningSymbolFile = 4;
            public const int Completed = 5;
        }

        internal PackageCacheProcessingStatus(int tag) => this.Tag = tag;

        public int Tag { get; }

        sealed class Simple : PackageCacheProcessingStatus
        {
            internal Simple(int tag) : base(tag) { }
        }

        /// <summary>The package is in the cache.</summary>
        public static PackageCacheProcessingStatus Completed { get; } = new Simple(Tags.Completed);

        public sealed class PackageProcessing : PackageCacheProcessingStatus
        {
            public PackageProcessing(PackageProcessingStatus item) : base(Tags.PackageProcessing) => this.Item = item;

            public PackageProcessingStatus Item { get; }
        }

        public sealed class PackageTransactionCommit : PackageCacheProcessingStatus
        {
            public PackageTransactionCommit(FSharpResult<PackageCommit, Exception> item) : base(Tags.PackageTransactionCommit) => this.Item = item;

            public FSharpResult<PackageCommit, Exception> Item { get; }
        }

        /// <summary>How many files the package's extraction writes.</summary>
        public sealed class ExtractingPackageFiles : PackageCacheProcessingStatus
        {
            public ExtractingPackageFiles(int item) : base(Tags.ExtractingPackageFiles) => this.Item = item;

            public int Item { get; }
        }

        public sealed class ExtractingPackageFile : PackageCacheProcessingStatus
        {
            public ExtractingPackageFile(FilePath item1, ProgressIndex item2) : base(Tags.ExtractingPackageFile)
            {
                this.Item1 = item1;
                this.Item2 = item2;
            }

            public FilePath Item1 { get; }

            public ProgressIndex Item2 { get; }
        }

        /// <summary>One object's file written from the package's symbol file.</summary>
        public sealed class PartitioningSymbolFile : PackageCacheProcessingStatus
        {
            public PartitioningSymbolFile(FilePath objectPath, ProgressIndex item2) : base(Tags.PartitioningSymbolFile)
            {
                this.objectPath = objectPath;
                this.Item2 = item2;
            }

            public FilePath objectPath { get; }

            public ProgressIndex Item2 { get; }
        }
    }
}
