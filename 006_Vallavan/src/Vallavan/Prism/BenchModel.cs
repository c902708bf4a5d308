/*
 * Holds two immutable benchmark result records, each with its own ordering and text output.
 * ObjectSweepRowCost gives timing and size medians for one row type, and ObjectSweepEntry holds
 * one measured object with its stage timings, per-page and per-jump timings and error lists. Each
 * CompareTo walks the fields in declaration order and returns the first nonzero result, so records
 * sort by their fields one after another. Strings compare ordinally, and doubles and F#
 * collections go through F# generic comparison. ToString writes a brace-wrapped layout with one
 * field per line.
 */
using System;
using System.Text;

#nullable enable

namespace Vallavan.Prism;

[Serializable]
public sealed record ObjectSweepRowCost(
  string RowType,
  int Rows,
  int Measured,
  double MedianMilliseconds,
  int MedianElements,
  int MedianInlines,
  double EstimatedMilliseconds) : IComparable<ObjectSweepRowCost>, IComparable
{
  public int CompareTo(ObjectSweepRowCost? other)
  {
    // A null argument sorts before every instance, so any non-null record compares greater and
    // gets 1.
    if (other is null)
      return 1;

    // Ordinal comparison uses character codes and ignores culture, so "Z" sorts before "a".
    var result = string.CompareOrdinal(RowType, other.RowType);
    if (result != 0)
      return result;
    result = Rows.CompareTo(other.Rows);
    if (result != 0)
      return result;
    result = Measured.CompareTo(other.Measured);
    if (result != 0)
      return result;
    // Doubles go through F# generic comparison here rather than double.CompareTo.
    result = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparison(MedianMilliseconds, other.MedianMilliseconds);
    if (result != 0)
      return result;
    result = MedianElements.CompareTo(other.MedianElements);
    if (result != 0)
      return result;
    result = MedianInlines.CompareTo(other.MedianInlines);
    if (result != 0)
      return result;
    return Microsoft.FSharp.Core.LanguagePrimitives.GenericComparison(EstimatedMilliseconds, other.EstimatedMilliseconds);
  }

  /// <summary>
  /// A null argument reaches the null case and returns 1, but an object of any other type makes the
  /// cast throw InvalidCastException.
  /// </summary>
  public int CompareTo(object? obj) => CompareTo((ObjectSweepRowCost?)obj);

  public override string ToString()
  {
    var text = new StringBuilder();
    text.Append("{ RowType = \"").Append(RowType).Append('"').AppendLine();
    text.Append("  Rows = ").Append(Rows).AppendLine();
    text.Append("  Measured = ").Append(Measured).AppendLine();
    // Invariant formatting keeps '.' as the decimal separator under every culture, so 1.5 never
    // prints as "1,5".
    text.Append("  MedianMilliseconds = ").Append(FormattableString.Invariant($"{MedianMilliseconds}")).AppendLine();
    text.Append("  MedianElements = ").Append(MedianElements).AppendLine();
    text.Append("  MedianInlines = ").Append(MedianInlines).AppendLine();
    // The last field closes the brace on its own line and adds no trailing newline.
    text.Append("  EstimatedMilliseconds = ").Append(FormattableString.Invariant($"{EstimatedMilliseconds}")).Append(" }");
    return text.ToString();
  }
}

[Serializable]
public sealed record ObjectSweepEntry(
  string Type,
  string Module,
  int Id,
  string Name,
  double Milliseconds,
  Microsoft.FSharp.Collections.FSharpMap<ObjectOpenStage, double> Stages,
  Microsoft.FSharp.Core.FSharpOption<double> FirstFrameMilliseconds,
  int Declarations,
  Microsoft.FSharp.Collections.FSharpList<double> PageMilliseconds,
  Microsoft.FSharp.Collections.FSharpList<double> JumpMilliseconds,
  bool IdleWaitTimedOut,
  int BindingFailures,
  Microsoft.FSharp.Collections.FSharpList<string> Errors,
  Microsoft.FSharp.Collections.FSharpList<string> ErrorDetails,
  Microsoft.FSharp.Collections.FSharpList<string> LoggedErrors) : IComparable<ObjectSweepEntry>, IComparable
{
  /// <summary>
  /// Same scheme as the row cost ordering: the first differing field decides, so Type, then Module,
  /// then Id dominate the sort.
  /// </summary>
  public int CompareTo(ObjectSweepEntry? other)
  {
    if (other is null)
      return 1;

    var result = string.CompareOrdinal(Type, other.Type);
    if (result != 0)
      return result;
    result = string.CompareOrdinal(Module, other.Module);
    if (result != 0)
      return result;
    result = Id.CompareTo(other.Id);
    if (result != 0)
      return result;
    result = string.CompareOrdinal(Name, other.Name);
    if (result != 0)
      return result;
    result = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparison(Milliseconds, other.Milliseconds);
    if (result != 0)
      return result;
    // The stage map is compared structurally by F# generic comparison, by its contents rather than
    // by reference.
    result = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparison(Stages, other.Stages);
    if (result != 0)
      return result;
    // F# represents None as null, and generic comparison puts None before any Some value.
    result = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparison(FirstFrameMilliseconds, other.FirstFrameMilliseconds);
    if (result != 0)
      return result;
    result = Declarations.CompareTo(other.Declarations);
    if (result != 0)
      return result;
    result = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparison(PageMilliseconds, other.PageMilliseconds);
    if (result != 0)
      return result;
    result = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparison(JumpMilliseconds, other.JumpMilliseconds);
    if (result != 0)
      return result;
    // false sorts before true.
    result = IdleWaitTimedOut.CompareTo(other.IdleWaitTimedOut);
    if (result != 0)
      return result;
    result = BindingFailures.CompareTo(other.BindingFailures);
    if (result != 0)
      return result;
    result = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparison(Errors, other.Errors);
    if (result != 0)
      return result;
    result = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparison(ErrorDetails, other.ErrorDetails);
    if (result != 0)
      return result;
    return Microsoft.FSharp.Core.LanguagePrimitives.GenericComparison(LoggedErrors, other.LoggedErrors);
  }

  public int CompareTo(object? obj) => CompareTo((ObjectSweepEntry?)obj);

  public override string ToString()
  {
    var text = new StringBuilder();
    text.Append("{ Type = \"").Append(Type).Append('"').AppendLine();
    text.Append("  Module = \"").Append(Module).Append('"').AppendLine();
    text.Append("  Id = ").Append(Id).AppendLine();
    text.Append("  Name = \"").Append(Name).Append('"').AppendLine();
    text.Append("  Milliseconds = ").Append(FormattableString.Invariant($"{Milliseconds}")).AppendLine();
    // The map and lists are appended through their own ToString, not through invariant formatting.
    text.Append("  Stages = ").Append(Stages).AppendLine();
    text.Append("  FirstFrameMilliseconds = ")
      .Append(FirstFrameMilliseconds is null ? "None" : FormattableString.Invariant($"Some {FirstFrameMilliseconds.Value}"))
      .AppendLine();
    text.Append("  Declarations = ").Append(Declarations).AppendLine();
    text.Append("  PageMilliseconds = ").Append(PageMilliseconds).AppendLine();
    text.Append("  JumpMilliseconds = ").Append(JumpMilliseconds).AppendLine();
    // Literal lowercase text is used because bool.ToString would give "True" and "False".
    text.Append("  IdleWaitTimedOut = ").Append(IdleWaitTimedOut ? "true" : "false").AppendLine();
    text.Append("  BindingFailures = ").Append(BindingFailures).AppendLine();
    text.Append("  Errors = ").Append(Errors).AppendLine();
    text.Append("  ErrorDetails = ").Append(ErrorDetails).AppendLine();
    text.Append("  LoggedErrors = ").Append(LoggedErrors).Append(" }");
    return text.ToString();
  }
}
