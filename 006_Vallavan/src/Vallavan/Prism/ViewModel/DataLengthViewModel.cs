namespace Vallavan.Prism.ViewModel
{
using static Microsoft.FSharp.Core.ByRefKinds;
using static Microsoft.FSharp.Core.LanguagePrimitives;
using static Microsoft.FSharp.Core.OptimizedClosures;
using static Microsoft.FSharp.Core.Operators;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
using System;
using Microsoft.FSharp.Core;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Collections.Immutable;
using Vallavan.Syntax;
using Vallavan.Basis;
using System.Text.Json.Serialization;
using System.Collections.Concurrent;

/// <summary>
/// Holds a byte count together with a scaled value, a number format and a unit name for display.
/// </summary>
[System.Serializable]
public sealed class DataLengthViewModel
{
    internal static readonly string[] unitNames = { "B", "KB", "MB", "GB", "TB" };

    /// <summary>
    /// The length in the largest binary unit (1 KB = 1024 B) that keeps the value at or above 1;
    /// bytes show whole, larger units with one decimal.
    /// </summary>
    public DataLengthViewModel(long lengthInBytes)
    {
        this.setLength(lengthInBytes);
    }

    /// <summary>A new zero length (each call a new one, since Add changes it).</summary>
    public static DataLengthViewModel OfZero => new DataLengthViewModel(0L);

    public static DataLengthViewModel OfLength(long lengthInBytes) => new DataLengthViewModel(lengthInBytes);

    /// <summary>Adds the other length to this one.</summary>
    public void Add(DataLengthViewModel other) => this.setLength(this.lengthInBytes + other.lengthInBytes);

    /// <summary>The length with its unit, e.g. "1.5 MB".</summary>
    public string VisualFormat => this.FormattedLength + " " + this.unitName;

    public string Name => this.VisualFormat;

    internal void setLength(long lengthInBytes)
    {
        this.lengthInBytes = lengthInBytes;
        var value = (double)lengthInBytes;
        var unit = 0;
        while (System.Math.Abs(value) >= 1024.0 && unit < unitNames.Length - 1)
        {
            value /= 1024.0;
            unit++;
        }
        this.length = value;
        this.unitName = unitNames[unit];
        this.format = unit == 0 ? "0" : "0.0";
    }

    public long LengthInBytes
    {
        get => lengthInBytes;
        set => this.setLength(value);
    }

    internal long lengthInBytes;

    public double Length => length;
    public string Format => format;
    public string UnitName => unitName;
    internal string unitName;

    public string FormattedLength
    {
        get
        {
            // The stored format is put inside a composite placeholder; for example "0.00" with 1.5
            // gives "1.50".
            return System.String.Format("{0:" + format + "}", length);
        }
    }

    internal double length;
    internal string format;
}

}
