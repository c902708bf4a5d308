using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Reflection;
using Vallavan.Prism.ViewModel;
using Vallavan.Services.FeatureTelemetry;

namespace Vallavan.Prism;

/// <summary>
/// Context of rating of a record.
/// </summary>
/// <param name="Item1"><see cref="Thumbs"/> given by the user</param>
/// <param name="Item2">Additional information sent in the OT log</param>
[Serializable]
[RequireQualifiedAccess]
[NoEquality]
[NoComparison]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
public sealed class FeedbackContext
{
    /// <summary>
    /// Hidden in the debugger so the public Item1 and Item2 properties are shown instead of both
    /// copies.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly Thumbs item1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly FeatureInformation item2;

    /// <param name="item1"><see cref="Thumbs"/> given by the user</param>
    /// <param name="item2">Additional information sent in the OT log</param>
    /// <returns>Record representing the state that the user rated a feature.</returns>
    public static FeedbackContext NewFeatureRating(Thumbs item1, FeatureInformation item2) => new FeedbackContext(item1, item2);

    /// <summary>
    /// Keeps all fields and properties from being trimmed, because the F# printers read them by
    /// reflection.
    /// </summary>
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(FeedbackContext))]
    [DebuggerNonUserCode()]
    internal FeedbackContext(Thumbs item1, FeatureInformation item2)
    {
        this.item1 = item1;
        this.item2 = item2;
    }

    /// <summary><see cref="Thumbs"/> given by the user</summary>
    [DebuggerNonUserCode()]
    public Thumbs Item1 => item1;
    /// <summary>Additional information sent in the OT log</summary>
    [DebuggerNonUserCode()]
    public FeatureInformation Item2 => item2;

    /// <summary>
    /// There is only one case, FeatureRating, so the tag is always 0.
    /// </summary>
    [DebuggerNonUserCode()]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int Tag { [DebuggerNonUserCode()] get { 
    return 0; } }


    /// <summary>
    /// Backs the DebuggerDisplay attribute, which calls it by name; renaming it breaks the debugger
    /// view.
    /// </summary>
    [SpecialName]
    [DebuggerNonUserCode()]
    internal object __DebugDisplay()
    {
        // Here %+0.8A limits the printed depth so a large feature record keeps the debugger
        // display short.
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<FeedbackContext, string>>(new PrintfFormat<FSharpFunc<FeedbackContext, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
    }

    /// <summary>
    /// Lists both items by name, so the whole record is printed, unlike the debugger display.
    /// </summary>
    public override string ToString()
    {
        return "FeedbackContext { Item1 = " + Item1
            + "; Item2 = " + Item2 + " }";
    }
}
