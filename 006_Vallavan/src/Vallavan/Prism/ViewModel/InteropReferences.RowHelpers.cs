/*
 * Helpers for a view model that lists external interop dependencies. They turn an object's
 * variables, parameters and procedure return types into dependency rows, count and rank those
 * rows, and publish a finished scan to the UI. ProcedureRows, VariableRows and ParameterRows build
 * per-declaration functions that all funnel into TryMakeRow, which parses the type definition and,
 * when given a declaration reference, counts its usages. FinishScan groups the collected rows with
 * Aggregate and then, on the dispatcher thread, rebuilds the group and plan collections and marks
 * the view as loaded. The remaining helpers compare, equate and hash ScanCounts field by field,
 * sort TypeGroup rows, and parse range or substring text such as "3-7", "5.." or a plain word.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Syntax;
using static Vallavan.Syntax.Extensions;
using static Vallavan.Syntax.Extensions.SyntaxExtensions;
using NavObject = Vallavan.Syntax.AlObject;

namespace Vallavan.Prism.ViewModel
{
  internal static partial class InteropReferences
  {
    /// <summary>
    /// For n == 1 the text is built directly; any other n, including 0 and negatives, goes through
    /// the F# format, which yields the count, a space and the word with "s" appended, e.g. (3,
    /// "type") gives "3 types".
    /// </summary>
    internal static string Plural(int n, string one) => n == 1 ? $"1 {one}" : PrintfModule.PrintFormatToStringThen<string>(new PrintfFormat<string, Unit, string, string, Tuple<int, string>>("%P() %P()s", new object[] { n, one }, null));

    /// <summary>
    /// Returns the same text as Plural for every input.
    /// </summary>
    internal static string PluralText(int n, string one) => n == 1 ? $"1 {one}" : PrintfModule.PrintFormatToStringThen<string>(new PrintfFormat<string, Unit, string, string, Tuple<int, string>>("%P() %P()s", new object[] { n, one }, null));

    /// <summary>
    /// Returns the same text as Plural for every input.
    /// </summary>
    internal static string PluralLabel(int n, string one) => n == 1 ? $"1 {one}" : PrintfModule.PrintFormatToStringThen<string>(new PrintfFormat<string, Unit, string, string, Tuple<int, string>>("%P() %P()s", new object[] { n, one }, null));

    /// <summary>
    /// Last link of the CompareWithComparer chain: high, then medium, then low, then replaced; if
    /// all four tie the result is 0. The Unit argument is never read.
    /// </summary>
    internal static int CompareWithComparerTail(ScanCounts @this, ScanCounts obj, Unit unitVar)
    {
      // (a > b) - (a < b) yields -1, 0 or 1 without subtracting the values, so extremes such as
      // int.MinValue cannot overflow; e.g. high 3 against 5 gives 0 - 1 = -1.
      int num1 = (@this.high > obj.high ? 1 : 0) - (@this.high < obj.high ? 1 : 0);
      if (num1 != 0)
        return num1;
      int num2 = (@this.medium > obj.medium ? 1 : 0) - (@this.medium < obj.medium ? 1 : 0);
      if (num2 != 0)
        return num2;
      int num3 = (@this.low > obj.low ? 1 : 0) - (@this.low < obj.low ? 1 : 0);
      if (num3 != 0)
        return num3;
      return (@this.replaced > obj.replaced ? 1 : 0) - (@this.replaced < obj.replaced ? 1 : 0);
    }

    /// <summary>
    /// Middle link: signed, events, dotNetInterop, nativeCom, and on a full tie it defers to the
    /// tail helper.
    /// </summary>
    internal static int CompareWithComparerMiddle(ScanCounts @this, ScanCounts obj, Unit unitVar)
    {
      int num1 = (@this.signed > obj.signed ? 1 : 0) - (@this.signed < obj.signed ? 1 : 0);
      if (num1 != 0)
        return num1;
      int num2 = (@this.events > obj.events ? 1 : 0) - (@this.events < obj.events ? 1 : 0);
      if (num2 != 0)
        return num2;
      int num3 = (@this.dotNetInterop > obj.dotNetInterop ? 1 : 0) - (@this.dotNetInterop < obj.dotNetInterop ? 1 : 0);
      if (num3 != 0)
        return num3;
      int num4 = (@this.nativeCom > obj.nativeCom ? 1 : 0) - (@this.nativeCom < obj.nativeCom ? 1 : 0);
      if (num4 != 0)
        return num4;
      // The helpers pass null for the Unit parameter, which F# uses to represent the unit value.
      return InteropReferences.CompareWithComparerTail(@this, obj, null);
    }

    /// <summary>
    /// Compares field by field in the order references, client, unidentified, ocx, then continues through the middle
    /// and tail helpers; the first differing field decides. Each step yields -1, 0 or 1.
    /// </summary>
    internal static int CompareWithComparer(ScanCounts @this, ScanCounts obj, Unit unitVar)
    {
      int num1 = (@this.references > obj.references ? 1 : 0) - (@this.references < obj.references ? 1 : 0);
      if (num1 != 0)
        return num1;
      int num2 = (@this.client > obj.client ? 1 : 0) - (@this.client < obj.client ? 1 : 0);
      if (num2 != 0)
        return num2;
      int num3 = (@this.unidentified > obj.unidentified ? 1 : 0) - (@this.unidentified < obj.unidentified ? 1 : 0);
      if (num3 != 0)
        return num3;
      int num4 = (@this.ocx > obj.ocx ? 1 : 0) - (@this.ocx < obj.ocx ? 1 : 0);
      if (num4 != 0)
        return num4;
      return InteropReferences.CompareWithComparerMiddle(@this, obj, null);
    }

    /// <summary>
    /// Compares the same fields in the same order as CompareWithComparerTail, so the two always
    /// agree.
    /// </summary>
    internal static int CompareTail(ScanCounts @this, ScanCounts objTemp, Unit unitVar)
    {
      int num1 = (@this.high > objTemp.high ? 1 : 0) - (@this.high < objTemp.high ? 1 : 0);
      if (num1 != 0)
        return num1;
      int num2 = (@this.medium > objTemp.medium ? 1 : 0) - (@this.medium < objTemp.medium ? 1 : 0);
      if (num2 != 0)
        return num2;
      int num3 = (@this.low > objTemp.low ? 1 : 0) - (@this.low < objTemp.low ? 1 : 0);
      if (num3 != 0)
        return num3;
      return (@this.replaced > objTemp.replaced ? 1 : 0) - (@this.replaced < objTemp.replaced ? 1 : 0);
    }

    /// <summary>
    /// Same field order as CompareWithComparerMiddle, then continues into CompareTail rather than
    /// the WithComparer tail.
    /// </summary>
    internal static int CompareMiddle(ScanCounts @this, ScanCounts objTemp, Unit unitVar)
    {
      int num1 = (@this.signed > objTemp.signed ? 1 : 0) - (@this.signed < objTemp.signed ? 1 : 0);
      if (num1 != 0)
        return num1;
      int num2 = (@this.events > objTemp.events ? 1 : 0) - (@this.events < objTemp.events ? 1 : 0);
      if (num2 != 0)
        return num2;
      int num3 = (@this.dotNetInterop > objTemp.dotNetInterop ? 1 : 0) - (@this.dotNetInterop < objTemp.dotNetInterop ? 1 : 0);
      if (num3 != 0)
        return num3;
      int num4 = (@this.nativeCom > objTemp.nativeCom ? 1 : 0) - (@this.nativeCom < objTemp.nativeCom ? 1 : 0);
      if (num4 != 0)
        return num4;
      return InteropReferences.CompareTail(@this, objTemp, null);
    }

    /// <summary>
    /// Same field order as CompareWithComparer: references to ocx here, then signed to nativeCom, then high to replaced.
    /// </summary>
    internal static int CompareCounts(ScanCounts @this, ScanCounts objTemp, Unit unitVar)
    {
      // Returns the same value as CompareWithComparer for any pair, because each step and each
      // hand-off matches it.
      int num1 = (@this.references > objTemp.references ? 1 : 0) - (@this.references < objTemp.references ? 1 : 0);
      if (num1 != 0)
        return num1;
      int num2 = (@this.client > objTemp.client ? 1 : 0) - (@this.client < objTemp.client ? 1 : 0);
      if (num2 != 0)
        return num2;
      int num3 = (@this.unidentified > objTemp.unidentified ? 1 : 0) - (@this.unidentified < objTemp.unidentified ? 1 : 0);
      if (num3 != 0)
        return num3;
      int num4 = (@this.ocx > objTemp.ocx ? 1 : 0) - (@this.ocx < objTemp.ocx ? 1 : 0);
      if (num4 != 0)
        return num4;
      return InteropReferences.CompareMiddle(@this, objTemp, null);
    }

    /// <summary>
    /// Folds every field from replaced back to types into one value. Each step mixes the running value by
    /// shifting and adding, so swapping two field values generally changes the hash. The arithmetic
    /// wraps on overflow without raising an error.
    /// </summary>
    internal static int HashCounts(ScanCounts @this, Unit unitVar)
    {
      int num = 0;
      // With replaced = 0 the first step leaves num equal to the constant, because both shifts of
      // 0 are 0. Later steps shift a nonzero value; >> on int is arithmetic, so the sign bit is
      // kept.
      num = -1640531527 + (@this.replaced + ((num << 6) + (num >> 2)));
      num = -1640531527 + (@this.low + ((num << 6) + (num >> 2)));
      num = -1640531527 + (@this.medium + ((num << 6) + (num >> 2)));
      num = -1640531527 + (@this.high + ((num << 6) + (num >> 2)));
      num = -1640531527 + (@this.nativeCom + ((num << 6) + (num >> 2)));
      num = -1640531527 + (@this.dotNetInterop + ((num << 6) + (num >> 2)));
      num = -1640531527 + (@this.events + ((num << 6) + (num >> 2)));
      num = -1640531527 + (@this.signed + ((num << 6) + (num >> 2)));
      num = -1640531527 + (@this.ocx + ((num << 6) + (num >> 2)));
      num = -1640531527 + (@this.unidentified + ((num << 6) + (num >> 2)));
      num = -1640531527 + (@this.client + ((num << 6) + (num >> 2)));
      num = -1640531527 + (@this.references + ((num << 6) + (num >> 2)));
      num = -1640531527 + (@this.objects + ((num << 6) + (num >> 2)));
      num = -1640531527 + (@this.types + ((num << 6) + (num >> 2)));
      return num;
    }

    /// <summary>
    /// Checks ocx, signed, events, dotNetInterop, nativeCom, high, medium, low and replaced;
    /// &amp;&amp; stops at the first mismatch.
    /// </summary>
    internal static bool EqualsTail(ScanCounts @this, ScanCounts obj, Unit unitVar)
    {
      return @this.ocx == obj.ocx && @this.signed == obj.signed && @this.events == obj.events && @this.dotNetInterop == obj.dotNetInterop && @this.nativeCom == obj.nativeCom && @this.high == obj.high && @this.medium == obj.medium && @this.low == obj.low && @this.replaced == obj.replaced;
    }

    /// <summary>
    /// Checks unidentified plus the same nine fields as EqualsTail, written inline rather than
    /// calling it.
    /// </summary>
    internal static bool EqualsCounts(ScanCounts @this, ScanCounts obj, Unit unitVar)
    {
      return @this.unidentified == obj.unidentified && @this.ocx == obj.ocx && @this.signed == obj.signed && @this.events == obj.events && @this.dotNetInterop == obj.dotNetInterop && @this.nativeCom == obj.nativeCom && @this.high == obj.high && @this.medium == obj.medium && @this.low == obj.low && @this.replaced == obj.replaced;
    }

    /// <summary>
    /// Enumerates the whole array once; an empty array gives 0.
    /// </summary>
    internal static int CountMatching(ExternalDependencyRow[] heads, FSharpFunc<ExternalDependencyRow, bool> predicate) => SeqModule.Length<ExternalDependencyRow>(SeqModule.Filter<ExternalDependencyRow>(predicate, (IEnumerable<ExternalDependencyRow>) heads));

    /// <summary>
    /// Builds an F# predicate for CountMatching that matches rows whose COM resolution carries the
    /// given classification, compared with F# structural equality.
    /// </summary>
    internal static FSharpFunc<ExternalDependencyRow, bool> HasClassification(ExternalInterop.ComClassification classification) => FuncConvert.FromFunc<ExternalDependencyRow, bool>((Func<ExternalDependencyRow, bool>) (r =>
    {
      FSharpOption<ExternalInterop.ComResolution> comResolution = r.comResolution;
      // A row without a COM resolution never matches, whatever classification is asked for.
      if (comResolution == null)
        return false;
      ExternalInterop.ComResolution comResolution1 = comResolution.Value;
      return comResolution1.comClassification.Equals(classification, LanguagePrimitives.GenericEqualityComparer);
    }));

    /// <summary>
    /// A row counts as unidentified only when its type name is unknown and it also has no COM
    /// resolution; a resolved row with an unknown name is excluded.
    /// </summary>
    internal static bool IsUnidentified(ExternalDependencyRow r) => ExternalInterop.isUnknownTypeName(r.typeName) && !r.HasComResolution;

    /// <summary>
    /// A level missing from the dictionary reads as 0 instead of throwing, so callers can ask for
    /// every level.
    /// </summary>
    internal static int RiskCountOf(IDictionary<RiskLevel, int> risks, RiskLevel level)
    {
      int num;
      return risks.TryGetValue(level, out num) ? num : 0;
    }

    /// <summary>
    /// Unlike Plural, the caller gives the many-form explicitly, e.g. (2, "entry", "entries") gives
    /// "2 entries" and n = 1 gives "1 entry".
    /// </summary>
    internal static string PluralWith(int n, string one, string many) => n == 1 ? $"1 {one}" : PrintfModule.PrintFormatToStringThen<string>(new PrintfFormat<string, Unit, string, string, Tuple<int, string>>("%P() %P()", new object[] { n, many }, null));

    /// <summary>
    /// Counts plans whose verdict equals the given one; the dependency list in each tuple is not
    /// looked at. An empty list gives 0.
    /// </summary>
    internal static int CountVerdict(FSharpList<Tuple<ObjectPlan, FSharpList<ObjectDependency>>> plans, ObjectVerdict verdict) => ListModule.Filter<Tuple<ObjectPlan, FSharpList<ObjectDependency>>>(FuncConvert.FromFunc<Tuple<ObjectPlan, FSharpList<ObjectDependency>>, bool>((Func<Tuple<ObjectPlan, FSharpList<ObjectDependency>>, bool>) (tupledArg =>
    {
      ObjectPlan objectPlan = tupledArg.Item1;
      return objectPlan.verdict.Equals(verdict, LanguagePrimitives.GenericEqualityComparer);
    })), plans).Length;

    /// <summary>
    /// Column names are matched exactly and case-sensitively. Text columns compare ignoring case,
    /// and count columns compare ascending. Any other name, including null, falls back to ascending
    /// risk sort key.
    /// </summary>
    internal static int CompareByColumn(string column, TypeGroup a, TypeGroup b)
    {
      if (string.Equals(column, "Type"))
        return string.Compare(a.typeName, b.typeName, StringComparison.OrdinalIgnoreCase);
      if (string.Equals(column, "Library"))
        return string.Compare(a.AssemblyDisplayName, b.AssemblyDisplayName, StringComparison.OrdinalIgnoreCase);
      // Kind is compared by its ToString text, so the order is alphabetical by case name, not
      // declaration order.
      if (string.Equals(column, "Kind"))
        return string.Compare(a.kind.ToString(), b.kind.ToString(), StringComparison.OrdinalIgnoreCase);
      if (string.Equals(column, "Objects"))
      {
        int num1 = a.objectCount;
        int num2 = b.objectCount;
        // Same overflow-free -1/0/1 pattern as the ScanCounts comparers, e.g. 2 objects against 7
        // gives -1.
        return (num1 > num2 ? 1 : 0) - (num1 < num2 ? 1 : 0);
      }
      if (string.Equals(column, "Variables"))
      {
        int num3 = a.variableCount;
        int num4 = b.variableCount;
        return (num3 > num4 ? 1 : 0) - (num3 < num4 ? 1 : 0);
      }
      if (string.Equals(column, "Uses"))
      {
        int num5 = a.usageCount;
        int num6 = b.usageCount;
        return (num5 > num6 ? 1 : 0) - (num5 < num6 ? 1 : 0);
      }
      if (string.Equals(column, "RunOn"))
        return string.Compare(a.runOnSummary, b.runOnSummary, StringComparison.OrdinalIgnoreCase);
      return string.Equals(column, "Replacement") ? string.Compare(a.alReplacement, b.alReplacement, StringComparison.OrdinalIgnoreCase) : a.Risk.SortKey.CompareTo(b.Risk.SortKey);
    }

    /// <summary>
    /// Orders by risk sort key ascending, then by object count descending, then by type name
    /// ignoring case.
    /// </summary>
    internal static int CompareDefault(TypeGroup a, TypeGroup b)
    {
      var num1 = a.Risk.SortKey;
      var num2 = b.Risk.SortKey;
      var num3 = num1 > num2 ? 1 : 0;
      var num4 = num1 < num2 ? 1 : 0;
      var num5 = num3 - num4;
      if (num5 != 0)
        return num5;
      // The operands are swapped here, b before a, which makes the count descending. E.g. with
      // equal risk, a.objectCount = 5 and b.objectCount = 2 gives (2 > 5) - (2 < 5) = -1, so a
      // sorts first.
      var num6 = b.objectCount;
      var num7 = a.objectCount;
      var num8 = num6 > num7 ? 1 : 0;
      var num9 = num6 < num7 ? 1 : 0;
      var num10 = num8 - num9;
      return num10 != 0 ? num10 : string.Compare(a.typeName, b.typeName, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Returns whenOpen for an empty bound, the parsed number for valid text, and None when parsing
    /// fails. Callers pass trimmed text, so blank input counts as empty.
    /// </summary>
    internal static FSharpOption<int> ParseBound(string text, int whenOpen)
    {
      if (string.Equals(text, ""))
        return FSharpOption<int>.Some(whenOpen);
      int result;
      return int.TryParse(text, out result) ? FSharpOption<int>.Some(result) : (FSharpOption<int>) null;
    }

    /// <summary>
    /// Accepts three shapes, tried in this order: "a..b" with either side optional, "a-b" with both
    /// sides required, or a single number n giving (n, n). Anything else gives None. p must not be
    /// null, since IndexOf is called on it.
    /// </summary>
    internal static FSharpOption<Tuple<int, int>> ParseRange(string p, Unit unitVar)
    {
      // ".." is checked before "-", so "1..-3" is read as a dotted range with upper bound -3 and
      // then rejected because 1 > -3.
      int num1 = p.IndexOf("..", StringComparison.Ordinal);
      if (num1 >= 0)
      {
        string text2 = p.Substring(0, num1).Trim();
        string text3 = p.Substring(num1 + 2).Trim();
        FSharpOption<int> option1 = InteropReferences.ParseBound(text2, 0);
        FSharpOption<int> option2 = InteropReferences.ParseBound(text3, int.MaxValue);
        // The open low bound defaults to 0 and the open high bound to int.MaxValue. E.g. "5.."
        // gives (5, int.MaxValue) and "..10" gives (0, 10). ".." alone is rejected, because both
        // sides are empty, and so is "10..5".
        if (option1 != null && option2 != null && option1.Value <= option2.Value && (!string.Equals(text2, "") || !string.Equals(text3, "")))
          return FSharpOption<Tuple<int, int>>.Some(new Tuple<int, int>(option1.Value, option2.Value));
        return (FSharpOption<Tuple<int, int>>) null;
      }
      // In the dash form a leading minus is taken as the separator, so "-5" splits into "" and
      // "5", fails to parse and yields None.
      int num8 = p.IndexOf('-');
      if (num8 >= 0)
      {
        string s1 = p.Substring(0, num8).Trim();
        string s2 = p.Substring(num8 + 1).Trim();
        int result1;
        bool parsed1 = int.TryParse(s1, out result1);
        int result2;
        bool parsed2 = int.TryParse(s2, out result2);
        // E.g. "3 - 7" trims to "3" and "7" and gives (3, 7), while "7-3" gives None.
        if (parsed1 && parsed2 && result1 <= result2)
          return FSharpOption<Tuple<int, int>>.Some(new Tuple<int, int>(result1, result2));
        return (FSharpOption<Tuple<int, int>>) null;
      }
      int result;
      // int.TryParse tolerates surrounding whitespace, so " 4 " still gives (4, 4) here without a
      // Trim.
      if (!int.TryParse(p, out result))
        return (FSharpOption<Tuple<int, int>>) null;
      return FSharpOption<Tuple<int, int>>.Some(new Tuple<int, int>(result, result));
    }

    /// <summary>
    /// An empty needle matches everything, even a null s. Otherwise a null s never matches, and the
    /// search is ordinal and ignores case. The needle itself must not be null.
    /// </summary>
    internal static bool ContainsText(string needle, string s)
    {
      if (string.Equals(needle, ""))
        return true;
      return s != null && s.IndexOf(needle, StringComparison.OrdinalIgnoreCase) >= 0;
    }

    /// <summary>
    /// Wraps the local declaration as an external reference qualified by oref. It passes a
    /// one-element set to findUsages and counts the links it returns, enumerating them fully.
    /// </summary>
    internal static int CountUsages(ObjectIndexStore store, NavObject navObj, WorkspaceSymbolIndex index, ObjectReference oref, DeclarationReference local) => SeqModule.Length<Link>(FindUsages.findUsages((FSharpOption<ObjectReference>) null, SetModule.Singleton<DeclarationReference>(DeclarationReference.NewExternalReference(new Vallavan.Workspace.QualifiedObjectReference(Guid.Empty, oref), local)), navObj, store, index));

    /// <summary>
    /// Returns None when ExternalInterop.tryParse does not recognise the type definition, so
    /// Choose-based callers simply drop that declaration. Otherwise it merges the parsed type
    /// details with the object and declaration context into one row.
    /// </summary>
    internal static FSharpOption<ExternalDependencyRow> TryMakeRow(ObjectIndexStore store, ExternalInterop.ComResolver resolver, NavObject navObj, WorkspaceSymbolIndex index, ObjectMeta meta, ObjectReference oref, string objectType, ExternalDependencyScope scope, string variableName, string declaredIn, TypeDefinition tdef, FSharpOption<DeclarationReference> declRef)
    {
      FSharpOption<ExternalInterop.Parsed> parsed1 = ExternalInterop.tryParse(FSharpOption<ExternalInterop.ComResolver>.Some(resolver), tdef);
      if (parsed1 == null)
        return (FSharpOption<ExternalDependencyRow>) null;
      ExternalInterop.Parsed parsed3 = parsed1.Value;
      // These locals only restate the values in the order of the ExternalDependencyRow constructor
      // arguments.
      ObjectReference objectReference = oref;
      int index1 = meta.Index;
      string name = meta.Name;
      string objectType1 = objectType;
      string text11 = variableName;
      ExternalInterop.Kind kind = parsed3.kind;
      string typeName = parsed3.typeName;
      string assembly = parsed3.assembly;
      string rawRef = parsed3.rawRef;
      string clsid = parsed3.clsid;
      bool withEvents = parsed3.withEvents;
      bool suppressDispose = parsed3.suppressDispose;
      ExternalDependencyScope scope1 = scope;
      string runOn = parsed3.runOn;
      string version = parsed3.version;
      bool isSigned = parsed3.isSigned;
      string publicKeyToken = parsed3.publicKeyToken;
      string declaredIn1 = declaredIn;
      FSharpOption<ExternalInterop.ComResolution> comResolution = parsed3.comResolution;
      FSharpOption<int> whenSet;
      // With no declaration reference, as for return-type rows, the usage count stays None.
      // Otherwise findUsages runs once per row, which is the costly part of building a row.
      if ((object) declRef == null)
      {
        whenSet = (FSharpOption<int>) null;
      }
      else
      {
        DeclarationReference loc = declRef.Value;
        whenSet = FSharpOption<int>.Some(InteropReferences.CountUsages(store, navObj, index, oref, loc));
      }
      return FSharpOption<ExternalDependencyRow>.Some(new ExternalDependencyRow(objectReference, index1, name, objectType1, text11, kind, typeName, assembly, rawRef, clsid, withEvents, suppressDispose, scope1, runOn, version, isSigned, publicKeyToken, declaredIn1, comResolution, whenSet));
    }

    /// <summary>
    /// Builds an F# function for Seq.choose over an object's variable declarations. Each variable
    /// becomes a row through TryMakeRow, carrying a declaration reference so its usages are
    /// counted.
    /// </summary>
    internal static FSharpFunc<VariableDeclarationMeta, FSharpOption<ExternalDependencyRow>> VariableRows(ObjectIndexStore store, ExternalInterop.ComResolver resolver, NavObject navObj, WorkspaceSymbolIndex index, ObjectMeta meta, ObjectReference oref, string objectType, ExternalDependencyScope scope, string declaredIn) => FuncConvert.FromFunc<VariableDeclarationMeta, FSharpOption<ExternalDependencyRow>>((Func<VariableDeclarationMeta, FSharpOption<ExternalDependencyRow>>) (vm =>
    {
      VariableScope loc;
      // A scope whose union tag is 0 maps to a global VariableScope; every other tag maps to
      // VariableScope.Local. That VariableScope goes into the declaration reference, while the row
      // keeps the original scope value.
      if (scope.Tag == 0)
        loc = VariableScope.NewGlobal(null);
      else
        loc = VariableScope.Local;
      VariableScope scope1 = loc;
      return InteropReferences.TryMakeRow(store, resolver, navObj, index, meta, oref, objectType, scope, Extensions.ToName(vm.Identifier), declaredIn, vm.TypeDefinition, FSharpOption<DeclarationReference>.Some(DeclarationReference.NewVariableDeclarationReference(new TypedIdentifier(vm.Identifier, vm.TypeDefinition), scope1)));
    }));

    /// <summary>
    /// Run once the scan ends: it aggregates the pending rows off the UI thread and then applies
    /// every state change in one dispatcher callback.
    /// </summary>
    internal static void FinishScan(
      InteropReferencesViewModel @this,
      List<ExternalDependencyRow> pending,
      FSharpRef<int> unscanned,
      Unit unitVar0)
    {
      // The unscanned count and a snapshot array of pending are taken before the dispatch, so the
      // UI callback works from these values rather than the live list and ref cell.
      int num = unscanned.contents;
      ExternalDependencyRow[] array = pending.ToArray();
      FSharpList<TypeGroup> groups = InteropReferencesViewModel.Aggregate(array);
      foreach (TypeGroup head in groups)
      {
        string text = head.assemblyLocation.Value;
      }

      // All changes to bound collections and flags happen inside this callback, on the
      // dispatcher's thread, queued at Normal priority.
      @this.dispatcher.InvokeAsync((Action) (() =>
      {
        // The collection is cleared and refilled, so a repeated scan replaces the earlier groups
        // instead of appending to them.
        @this.typeGroups.Clear();
        foreach (TypeGroup group in groups)
        {
          foreach (ObjectSubGroup subGroup in group.subGroups)
          {
            // foreach gives each iteration its own subGroup variable, so each action navigates to
            // the first variable of its own subgroup. A subgroup with no variables makes the
            // action do nothing.
            subGroup.goToAction = FuncConvert.FromFunc<Unit, Unit>((Func<Unit, Unit>) (_0 =>
            {
              FSharpOption<ExternalDependencyRow> fsharpOption = ListModule.TryHead<ExternalDependencyRow>(subGroup.variables);
              if (fsharpOption == null)
                return (Unit) null;
              @this.NavigateToObject(fsharpOption.Value);
              return (Unit) null;
            }));
          }
          @this.typeGroups.Add(group);
        }
        @this.planNodes.Clear();
        foreach (ObjectPlan plan in ObjectPlan.Of(groups))
        {
          // This action reads Head of plan.dependencies, which throws on an empty list, so each
          // plan is expected to hold at least one dependency; an empty variables list only makes
          // it a no-op.
          plan.goToAction = FuncConvert.FromFunc<Unit, Unit>((Func<Unit, Unit>) (_0 =>
          {
            FSharpOption<ExternalDependencyRow> fsharpOption = ListModule.TryHead<ExternalDependencyRow>(plan.dependencies.Head.uses.variables);
            if (fsharpOption == null)
              return (Unit) null;
            @this.NavigateToObject(fsharpOption.Value);
            return (Unit) null;
          }));
          @this.planNodes.Add(InteropReferencesViewModel.NodeFor(plan));
        }
        // Search and filter are applied after both collections are filled, so the filtered view
        // reflects the new results.
        @this.ApplySearchAndFilter();
        @this.isWorking = false;
        @this.liveCounts = null;
        @this.unscannedCount = num;
        // hasResults is based on the unfiltered group count, and progressIndex is set to
        // progressTotal so progress reads as complete.
        @this.isLoaded = true;
        @this.hasResults = @this.typeGroups.Count > 0;
        @this.progressIndex = @this.progressTotal;
        // Bindings are refreshed last, once every flag and count above has its final value.
        @this.UpdateStateBindings();
        @this.UpdateProgressBindings();
      }), DispatcherPriority.Normal);
    }

    /// <summary>
    /// Builds the Seq.choose function for a procedure's parameters. Rows use the Parameter scope,
    /// take funcName as their declaredIn, and get a declaration reference that carries the
    /// parameter's evaluation, so their usages are counted.
    /// </summary>
    internal static FSharpFunc<ParameterDeclarationMeta, FSharpOption<ExternalDependencyRow>> ParameterRows(NavObject navObj, ExternalInterop.ComResolver resolver, ObjectIndexStore store, WorkspaceSymbolIndex index, ObjectMeta meta, ObjectReference oref, string objectType, string funcName) => FuncConvert.FromFunc<ParameterDeclarationMeta, FSharpOption<ExternalDependencyRow>>((Func<ParameterDeclarationMeta, FSharpOption<ExternalDependencyRow>>) (p => InteropReferences.TryMakeRow(store, resolver, navObj, index, meta, oref, objectType, ExternalDependencyScope.Parameter, Extensions.ToName(p.Identifier), funcName, p.TypeDefinition, FSharpOption<DeclarationReference>.Some(DeclarationReference.NewParameterDeclarationReference(new TypedIdentifier(p.Identifier, p.TypeDefinition), p.ParameterEvaluation)))));

    /// <summary>
    /// Builds the function that turns one procedure into its rows, using the name in the header as
    /// declaredIn for every row it yields.
    /// </summary>
    internal static FSharpFunc<ProcedureDeclarationMeta, IEnumerable<ExternalDependencyRow>> ProcedureRows(NavObject navObj, ExternalInterop.ComResolver resolver, ObjectIndexStore store, WorkspaceSymbolIndex index, ObjectMeta meta, ObjectReference oref, string objectType) => FuncConvert.FromFunc<ProcedureDeclarationMeta, IEnumerable<ExternalDependencyRow>>((Func<ProcedureDeclarationMeta, IEnumerable<ExternalDependencyRow>>) (pm =>
    {
      string declaredIn = Extensions.ToName(pm.Header.Item3);
      // Seq.choose is lazy, so the variable and parameter rows, including their usage searches,
      // are built only when the result is enumerated.
      IEnumerable<ExternalDependencyRow> variables = SeqModule.Choose<VariableDeclarationMeta, ExternalDependencyRow>(InteropReferences.VariableRows(store, resolver, navObj, index, meta, oref, objectType, ExternalDependencyScope.Local, declaredIn), pm.VariableDeclaration);
      IEnumerable<ExternalDependencyRow> parameters = SeqModule.Choose<ParameterDeclarationMeta, ExternalDependencyRow>(InteropReferences.ParameterRows(navObj, resolver, store, index, meta, oref, objectType, declaredIn), SyntaxExtensions.GetParameters(pm.Header.Item4));
      FSharpList<ExternalDependencyRow> returnVar;
      // A NamedReturn contributes its Item2 type. Any other value is cast to UnNamedReturn and
      // contributes its Item, and a procedure with no return type gives None.
      FSharpOption<TypeDefinition> returnType = pm.ReturnType == null ? null
        : FSharpOption<TypeDefinition>.Some(pm.ReturnType.Value is ReturnType.NamedReturn named ? named.Item2 : ((ReturnType.UnNamedReturn) pm.ReturnType.Value).Item);
      FSharpList<ExternalDependencyRow> fsharpList;
      if (returnType == null)
      {
        fsharpList = FSharpList<ExternalDependencyRow>.Empty;
      }
      else
      {
        TypeDefinition loc = returnType.Value;
        // The return row is built eagerly, when the function runs. It is named "<return>" and has
        // no declaration reference, so its usage count is None.
        FSharpOption<ExternalDependencyRow> fsharpOption = InteropReferences.TryMakeRow(store, resolver, navObj, index, meta, oref, objectType, ExternalDependencyScope.Return, "<return>", declaredIn, loc, (FSharpOption<DeclarationReference>) null);
        if (fsharpOption == null)
        {
          fsharpList = FSharpList<ExternalDependencyRow>.Empty;
        }
        else
        {
          fsharpList = FSharpList<ExternalDependencyRow>.Cons(fsharpOption.Value, FSharpList<ExternalDependencyRow>.Empty);
        }
      }
      returnVar = fsharpList;
      // The rows come in a fixed order: variables first, then parameters, then at most one return
      // row.
      return SeqModule.Append<ExternalDependencyRow>(SeqModule.Append<ExternalDependencyRow>(variables, parameters), (IEnumerable<ExternalDependencyRow>) returnVar);
    }));

    internal static FSharpFunc<EventDeclarationMeta, IEnumerable<ExternalDependencyRow>> EventRows(NavObject navObj, ExternalInterop.ComResolver resolver, ObjectIndexStore store, WorkspaceSymbolIndex index, ObjectMeta meta, ObjectReference oref, string objectType) => FuncConvert.FromFunc<EventDeclarationMeta, IEnumerable<ExternalDependencyRow>>((Func<EventDeclarationMeta, IEnumerable<ExternalDependencyRow>>) (em =>
    {
      // The event's meta carries no variable section (an event declaration has no body), so an
      // event yields no rows.
      return SeqModule.Empty<ExternalDependencyRow>();
    }));
  }
}
