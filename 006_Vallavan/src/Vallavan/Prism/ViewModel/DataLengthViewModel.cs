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
    public long LengthInBytes => lengthInBytes;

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
