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
    public sealed class ObjectSweepOptions : IEquatable<ObjectSweepOptions>, IStructuralEquatable, IComparable<ObjectSweepOptions>, IComparable, IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool _outline;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public bool Outline { [DebuggerNonUserCode] get => _outline; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool _scroll;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public bool Scroll { [DebuggerNonUserCode] get => _scroll; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int _sample;

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public int Sample { [DebuggerNonUserCode] get => _sample; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool _systemInfo;

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public bool SystemInfo { [DebuggerNonUserCode] get => _systemInfo; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool _git;

        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public bool Git { [DebuggerNonUserCode] get => _git; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int _logLines;

        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public int LogLines { [DebuggerNonUserCode] get => _logLines; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool _rowCosts;

        [CompilationMapping(SourceConstructFlags.Field, 6)]
        public bool RowCosts { [DebuggerNonUserCode] get => _rowCosts; }

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields, typeof(ObjectSweepOptions))]
        public ObjectSweepOptions(bool outline, bool scroll, int sample, bool systemInfo, bool git, int logLines, bool rowCosts)
        {
            this._outline = outline;
            this._scroll = scroll;
            this._sample = sample;
            this._systemInfo = systemInfo;
            this._git = git;
            this._logLines = logLines;
            this._rowCosts = rowCosts;
        }

        public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ObjectSweepOptions, string>>(new PrintfFormat<FSharpFunc<ObjectSweepOptions, string>, Unit, string, string, ObjectSweepOptions>("%+A")).Invoke(this);

        public int CompareTo(ObjectSweepOptions obj)
        {
            if (this is not null)
            {
                if (obj is not null)
                {
                    int result = _outline.CompareTo(obj._outline);
                    if (result == 0)
                    {
                        int result2 = _scroll.CompareTo(obj._scroll);
                        if (result2 == 0)
                        {
                            int result3 = _sample.CompareTo(obj._sample);
                            if (result3 >= 0)
                            {
                                return RecordComparisonHelpers.CompareOptionsRemainder(this, obj, result3, null);
                            }

                            return result3;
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

        public int CompareTo(object obj) => CompareTo((ObjectSweepOptions)obj);

        public int CompareTo(object obj, IComparer comp)
        {
            ObjectSweepOptions other = (ObjectSweepOptions)obj;
            if (this is not null)
            {
                if ((ObjectSweepOptions)obj is not null)
                {
                    int num = _outline.CompareTo(other._outline);
                    if (num == 0)
                    {
                        int num2 = _scroll.CompareTo(other._scroll);
                        if (num2 == 0)
                        {
                            return RecordComparisonHelpers.CompareOptionsRemainderStructural(this, other, null);
                        }

                        return num2;
                    }

                    return num;
                }

                return 1;
            }

            if ((ObjectSweepOptions)obj is not null)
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
            item = -1640531527 + ((_rowCosts ? 1 : 0) + ((item << 6) + (item >> 2)));
            item = -1640531527 + (_logLines + ((item << 6) + (item >> 2)));
            item = -1640531527 + ((_git ? 1 : 0) + ((item << 6) + (item >> 2)));
            item = -1640531527 + ((_systemInfo ? 1 : 0) + ((item << 6) + (item >> 2)));
            item = -1640531527 + (_sample + ((item << 6) + (item >> 2)));
            item = -1640531527 + ((_scroll ? 1 : 0) + ((item << 6) + (item >> 2)));
            item = -1640531527 + ((_outline ? 1 : 0) + ((item << 6) + (item >> 2)));
            return item;
        }

        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(ObjectSweepOptions obj, IEqualityComparer comp)
        {
            if (this is not null)
            {
                if (obj is not null)
                {
                    if (_outline == obj._outline)
                    {
                        if (_scroll == obj._scroll)
                        {
                            if (_sample == obj._sample)
                            {
                                if (_systemInfo == obj._systemInfo)
                                {
                                    if (_git == obj._git)
                                    {
                                        if (_logLines == obj._logLines)
                                        {
                                            return _rowCosts == obj._rowCosts;
                                        }

                                        return false;
                                    }

                                    return false;
                                }

                                return false;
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
            ObjectSweepOptions objectSweepOptions = this;
            ObjectSweepOptions objectSweepOptions2 = obj as ObjectSweepOptions;
            if (objectSweepOptions2 is not null)
            {
                return objectSweepOptions.Equals(objectSweepOptions2, comp);
            }

            return false;
        }

        public static ObjectSweepOptions Default
        {
            get
            {
                return new ObjectSweepOptions(false, false, 1, false, false, 0, false);
            }
        }

        public bool Equals(ObjectSweepOptions obj)
        {
            if (this is not null)
            {
                if (obj is not null)
                {
                    if (_outline == obj._outline)
                    {
                        if (_scroll == obj._scroll)
                        {
                            if (_sample == obj._sample)
                            {
                                if (_systemInfo == obj._systemInfo)
                                {
                                    if (_git == obj._git)
                                    {
                                        if (_logLines == obj._logLines)
                                        {
                                            return _rowCosts == obj._rowCosts;
                                        }

                                        return false;
                                    }

                                    return false;
                                }

                                return false;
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
            ObjectSweepOptions objectSweepOptions = obj as ObjectSweepOptions;
            if (objectSweepOptions is not null)
            {
                return Equals(objectSweepOptions);
            }

            return false;
        }
    }
}
