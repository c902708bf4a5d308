#nullable enable
#pragma warning disable CS9195
namespace Vallavan.Prism
{
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Text.Json.Serialization;
    using Microsoft.FSharp.Core;

    [Serializable]
    [DebuggerDisplay("+{AddedCount} ~{ModifiedCount} -{DeletedCount}")]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class PendingChangesInfo : IEquatable<PendingChangesInfo>, IStructuralEquatable, IComparable<PendingChangesInfo>, IComparable, IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal uint _addedCount;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public uint AddedCount { [DebuggerNonUserCode] get => _addedCount; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal uint _modifiedCount;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public uint ModifiedCount { [DebuggerNonUserCode] get => _modifiedCount; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal uint _deletedCount;

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public uint DeletedCount { [DebuggerNonUserCode] get => _deletedCount; }

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields, typeof(PendingChangesInfo))]
        public PendingChangesInfo(uint addedCount, uint modifiedCount, uint deletedCount)
        {
            this._addedCount = addedCount;
            this._modifiedCount = modifiedCount;
            this._deletedCount = deletedCount;
        }

        public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<PendingChangesInfo, string>>(new PrintfFormat<FSharpFunc<PendingChangesInfo, string>, Unit, string, string, PendingChangesInfo>("%+A")).Invoke(this);

        public int CompareTo(PendingChangesInfo obj)
        {
            if (this is not null)
            {
                if (obj is not null)
                {
                    int result = _addedCount.CompareTo(obj._addedCount);
                    if (result == 0)
                    {
                        int result2 = _modifiedCount.CompareTo(obj._modifiedCount);
                        if (result2 == 0)
                        {
                            return _deletedCount.CompareTo(obj._deletedCount);
                        }

                        return result2;
                    }

                    return result;
                }

                return 1;
            }

            if (obj is not null)
            {
                return -1;
            }

            return 0;
        }

        public int CompareTo(object obj) => CompareTo((PendingChangesInfo)obj);

        public int CompareTo(object obj, IComparer comp)
        {
            PendingChangesInfo other = (PendingChangesInfo)obj;
            if (this is not null)
            {
                if ((PendingChangesInfo)obj is not null)
                {
                    int num = _addedCount.CompareTo(other._addedCount);
                    if (num == 0)
                    {
                        int num2 = _modifiedCount.CompareTo(other._modifiedCount);
                        if (num2 == 0)
                        {
                            return _deletedCount.CompareTo(other._deletedCount);
                        }

                        return num2;
                    }

                    return num;
                }

                return 1;
            }

            if ((PendingChangesInfo)obj is not null)
            {
                return -1;
            }

            return 0;
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            if (this is null)
            {
                return 0;
            }

            int item = 0;
            item = -1640531527 + ((int)_deletedCount + ((item << 6) + (item >> 2)));
            item = -1640531527 + ((int)_modifiedCount + ((item << 6) + (item >> 2)));
            item = -1640531527 + ((int)_addedCount + ((item << 6) + (item >> 2)));
            return item;
        }

        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(PendingChangesInfo obj, IEqualityComparer comp)
        {
            if (this is not null)
            {
                if (obj is not null)
                {
                    if (_addedCount == obj._addedCount)
                    {
                        if (_modifiedCount == obj._modifiedCount)
                        {
                            return _deletedCount == obj._deletedCount;
                        }

                        return false;
                    }

                    return false;
                }

                return false;
            }

            return obj is null;
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            PendingChangesInfo pendingChangesInfo = this;
            PendingChangesInfo pendingChangesInfo2 = obj as PendingChangesInfo;
            if (pendingChangesInfo2 is not null)
            {
                return pendingChangesInfo.Equals(pendingChangesInfo2, comp);
            }

            return false;
        }

        [JsonIgnore]
        public uint DirtyCount => _addedCount + _modifiedCount + _deletedCount;

        [JsonIgnore]
        public bool IsDirty => _addedCount + _modifiedCount + _deletedCount != (uint)0;

        public bool Equals(PendingChangesInfo obj)
        {
            if (this is not null)
            {
                if (obj is not null)
                {
                    if (_addedCount == obj._addedCount)
                    {
                        if (_modifiedCount == obj._modifiedCount)
                        {
                            return _deletedCount == obj._deletedCount;
                        }

                        return false;
                    }

                    return false;
                }

                return false;
            }

            return obj is null;
        }

        public sealed override bool Equals(object obj)
        {
            PendingChangesInfo pendingChangesInfo = obj as PendingChangesInfo;
            if (pendingChangesInfo is not null)
            {
                return Equals(pendingChangesInfo);
            }

            return false;
        }
    }
}
