/*
 * Holds one recently opened workspace as an immutable record of its source reference, folder
 * configuration and open time, with equality and hashing over all three fields. Equality comes in
 * two forms: plain overloads that use each field's own Equals, and comparer-taking overloads that
 * pass the IEqualityComparer down into the field types. Path picks the file path out of whichever
 * WorkspaceSourceRef case the record holds.
 */
using Vallavan.FileSystem;
using Vallavan.Prism;
using Vallavan.Workspace;
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism
{
    /// <summary>
    /// A recently opened workspace.
    /// </summary>
    [Serializable]
    public sealed class WorkspaceInfo
        : IEquatable<WorkspaceInfo>
        , IStructuralEquatable
    {
        /// <summary>
        /// The three fields are set only in the constructor, so equality and hash results stay
        /// fixed for an instance's life and it can serve as a dictionary or set key.
        /// </summary>
        internal readonly WorkspaceSourceRef sourceRef;
        internal readonly AlFolderConfig alFolderConfig;
        internal readonly DateTime lastOpened;
        public WorkspaceSourceRef SourceRef
        {
            get
            {
                return this.sourceRef;
            }
        }

        public AlFolderConfig AlFolderConfig
        {
            get
            {
                return this.alFolderConfig;
            }
        }

        public DateTime LastOpened
        {
            get
            {
                return this.lastOpened;
            }
        }

        /// <summary>
        /// Tells the trimmer to keep every field and property of this type whenever the constructor
        /// is kept, so reflection-based readers still find them.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspaceInfo))]
        public WorkspaceInfo(WorkspaceSourceRef sourceRef, AlFolderConfig alFolderConfig, DateTime lastOpened)
        {
            this.sourceRef = sourceRef;
            this.alFolderConfig = alFolderConfig;
            this.lastOpened = lastOpened;
        }

        public override string ToString()
        {
            // Lists every field by name.
            return "WorkspaceInfo { SourceRef = " + SourceRef
                + "; AlFolderConfig = " + AlFolderConfig
                + "; LastOpened = " + LastOpened + " }";
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            if (!(this == null))
            {
                int num = 0;
                // Fields are folded in reverse declaration order; on this first step num is 0, so
                // both shifts give 0 and num becomes the constant plus the lastOpened hash. Each
                // later step adds the next field's hash to num shifted left 6 plus num shifted
                // right 2, so equal values sitting in different fields still change the result.
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, this.lastOpened) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (this.alFolderConfig.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (this.sourceRef.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                return num;
            }

            return 0;
        }
        public sealed override int GetHashCode()
        {
            // The plain hash goes through the F# generic equality comparer, the same path as the
            // comparer overload.
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        public bool Equals(WorkspaceInfo obj, IEqualityComparer comp)
        {
            if (!(this == null))
            {
                if (!(obj == null))
                {
                    var a = this.sourceRef;
                    var b = obj.sourceRef;
                    // The first mismatch returns false, so lastOpened is compared only once both
                    // source and config match.
                    if (a.Equals(b, comp))
                    {
                        var configA = this.alFolderConfig;
                        var configB = obj.alFolderConfig;
                        if (configA.Equals(configB, comp))
                        {
                            // DateTime.Equals compares tick counts, so equal ticks with different
                            // Kind count as equal.
                            return DateTime.Equals(this.lastOpened, obj.lastOpened);
                        }
                        else
                            return false;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            else
                return obj == null;
        }
        public bool Equals(object obj, IEqualityComparer comp)
        {
            WorkspaceInfo self = this;
            object other = obj;
            // Any object that is not a WorkspaceInfo, including null, yields false rather than
            // throwing.
            return (other is WorkspaceInfo info) && self.Equals(info, comp);
        }
        public FilePath Path
        {
            get
            {
                var source = this.sourceRef;
                // Tags 0 to 4 are WorkspaceSourceRef's cases below; any other tag is treated as
                // FileProvider, so a new case added to WorkspaceSourceRef would land in default
                // and fail the cast.
                switch (source.Tag)
                {
                    case 1:
                        return ((WorkspaceSourceRef.Service)source).Item1;
                    case 2:
                        return ((WorkspaceSourceRef.SinglePackage)source).Item;
                    case 3:
                        return ((WorkspaceSourceRef.WorkspaceFile)source).Item1;
                    case 4:
                        return ((WorkspaceSourceRef.SingleCompilationUnit)source).modulePath;
                    case 0:
                        return ((WorkspaceSourceRef.Directory)source).Item;
                    default:
                        var fileProvider = (WorkspaceSourceRef.FileProvider)source;
                        // Item2 is an F# option whose None is null, so a provider without a path
                        // yields FilePath.Empty.
                        var providedPath = fileProvider.Item2;
                        FilePath fallback = FilePath.Empty;
                        if (providedPath != null)
                        {
                            return providedPath.Value;
                        }
                        else
                            return fallback;
                }
            }
        }
        public bool Equals(WorkspaceInfo other)
        {
            if (!(this == null))
            {
                if (!(other == null))
                {
                    // Unlike the comparer overload, this uses each field's own Equals; IEquatable
                    // callers and the object override both land here.
                    if (this.sourceRef.Equals(other.sourceRef))
                    {
                        if (this.alFolderConfig.Equals(other.alFolderConfig))
                        {
                            return DateTime.Equals(this.lastOpened, other.lastOpened);
                        }
                        else
                            return false;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            else
                return other == null;
        }
        public sealed override bool Equals(object obj)
        {
            WorkspaceInfo self = this;
            object other = obj;
            // Routing through the typed Equals keeps object-based equality and
            // IEquatable<WorkspaceInfo> in agreement.
            return (other is WorkspaceInfo info) && self.Equals(info);
        }
    }
}
