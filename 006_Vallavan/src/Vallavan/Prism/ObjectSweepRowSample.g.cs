#nullable enable
#pragma warning disable CS9195
namespace Vallavan.Prism
{
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using Microsoft.FSharp.Core;

    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ObjectSweepRowSample : IEquatable<ObjectSweepRowSample>, IStructuralEquatable, IComparable<ObjectSweepRowSample>, IComparable, IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string _rowType;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string RowType { [DebuggerNonUserCode] get => _rowType; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal double _milliseconds;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public double Milliseconds { [DebuggerNonUserCode] get => _milliseconds; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int _elements;

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public int Elements { [DebuggerNonUserCode] get => _elements; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int _inlines;

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public int Inlines { [DebuggerNonUserCode] get => _inlines; }

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields, typeof(ObjectSweepRowSample))]
        public ObjectSweepRowSample(string rowType, double milliseconds, int elements, int inlines)
        {
            this._rowType = rowType;
            this._milliseconds = milliseconds;
            this._elements = elements;
            this._inlines = inlines;
        }

        public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ObjectSweepRowSample, string>>(new PrintfFormat<FSharpFunc<ObjectSweepRowSample, string>, Unit, string, string, ObjectSweepRowSample>("%+A")).Invoke(this);

        public int CompareTo(ObjectSweepRowSample obj)
        {
            if (this is not null)
            {
                if (obj is not null)
                {
                    int result = string.CompareOrdinal(_rowType, obj._rowType);
                    if (result >= 0)
                    {
                        return RecordComparisonHelpers.CompareRowSampleRemainder(this, obj, result, null);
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

        public int CompareTo(object obj) => CompareTo((ObjectSweepRowSample)obj);

        public int CompareTo(object obj, IComparer comp)
        {
            ObjectSweepRowSample other = (ObjectSweepRowSample)obj;
            if (this is not null)
            {
                if ((ObjectSweepRowSample)obj is not null)
                {
                    return RecordComparisonHelpers.CompareRowSampleStructural(comp, this, other, null);
                }

                return 1;
            }

            if ((ObjectSweepRowSample)obj is not null)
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
            item = -1640531527 + (_inlines + ((item << 6) + (item >> 2)));
            item = -1640531527 + (_elements + ((item << 6) + (item >> 2)));
            item = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, _milliseconds) + ((item << 6) + (item >> 2)));
            string rowType = _rowType;
            int rowTypeHash = rowType == null ? 0 : rowType.GetHashCode();
            item = -1640531527 + (rowTypeHash + ((item << 6) + (item >> 2)));
            return item;
        }

        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(ObjectSweepRowSample obj, IEqualityComparer comp)
        {
            if (this is not null)
            {
                if (obj is not null)
                {
                    if (string.Equals(_rowType, obj._rowType))
                    {
                        if (_milliseconds == obj._milliseconds)
                        {
                            if (_elements == obj._elements)
                            {
                                return _inlines == obj._inlines;
                            }

                            return false;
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
            ObjectSweepRowSample objectSweepRowSample = this;
            ObjectSweepRowSample objectSweepRowSample2 = obj as ObjectSweepRowSample;
            if (objectSweepRowSample2 is not null)
            {
                return objectSweepRowSample.Equals(objectSweepRowSample2, comp);
            }

            return false;
        }

        public bool Equals(ObjectSweepRowSample obj)
        {
            if (this is not null)
            {
                if (obj is not null)
                {
                    if (string.Equals(_rowType, obj._rowType))
                    {
                        double num = _milliseconds;
                        double num2 = obj._milliseconds;
                        bool sameMilliseconds = num == num2 || (double.IsNaN(num) && double.IsNaN(num2));
                        if (sameMilliseconds)
                        {
                            if (_elements == obj._elements)
                            {
                                return _inlines == obj._inlines;
                            }

                            return false;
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
            ObjectSweepRowSample objectSweepRowSample = obj as ObjectSweepRowSample;
            if (objectSweepRowSample is not null)
            {
                return Equals(objectSweepRowSample);
            }

            return false;
        }
    }
}
