/*
 * Parses leading "ns:" and "path:" tokens of a search expression into LocationTerms, turns those
 * terms into one predicate over a namespace and a folder path, and rewrites expressions so they
 * carry a given namespace or folder term. collectTerms reads tokens until tryAdd rejects one, and
 * the text from that token on is kept as the rest. compile gets a test for each namespace term
 * from namespaceTest and a prefix test for each folder term from underMatcher, which builds one
 * matcher per segment with segmentMatcher; a candidate must pass all of these tests. withNamespace
 * and withFolder split an expression, swap one kind of term and rebuild the text through
 * namespaceText, folderText and format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

[Microsoft.FSharp.Core.RequireQualifiedAccess]
[Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
public static partial class LocationTermsModule
{
  /// <summary>
  /// Starting value with no namespace and no folder terms; compile on it accepts every candidate,
  /// because both of its test lists are empty.
  /// </summary>
  [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
  public static LocationTerms empty { get; } = new LocationTerms(ListModule.Empty<NamespaceTerm>(), ListModule.Empty<FSharpList<string>>());
  
  /// <summary>
  /// Returns the terms with the token's term appended at the end, or None when neither prefix is
  /// removed or the value yields no segments. A token that takes the ns: branch never reaches the
  /// path: check. For example "ns:Foo. Bar" splits to [Foo; Bar], since blank entries are dropped
  /// and the rest are trimmed, and "ns:GLOBAL" adds the Global term.
  /// </summary>
  [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1 })]
  internal static FSharpOption<LocationTerms> tryAdd(string token, LocationTerms terms)
  {
    FSharpOption<string> tryRemovePrefix = LocationTermsModule.tryRemovePrefix(token, "ns:");
    FSharpOption<string> tryRemovePrefix2 = LocationTermsModule.tryRemovePrefix(token, "path:");
    if (tryRemovePrefix != null)
    {
      string value = tryRemovePrefix.Value;
      if (value.Equals("global", StringComparison.OrdinalIgnoreCase))
      {
        return FSharpOption<LocationTerms>.Some(new LocationTerms(Microsoft.FSharp.Core.Operators.op_Append<NamespaceTerm>(terms.namespaces, FSharpList<NamespaceTerm>.Cons(NamespaceTerm.Global, FSharpList<NamespaceTerm>.Empty)), terms.folders));
      }
      string value4 = tryRemovePrefix.Value;
      FSharpList<string> segments = SeqModule.ToList<string>((IEnumerable<string>)value4.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
      if (!ListModule.IsEmpty<string>(segments)) {
        return FSharpOption<LocationTerms>.Some(new LocationTerms(Microsoft.FSharp.Core.Operators.op_Append<NamespaceTerm>(terms.namespaces, FSharpList<NamespaceTerm>.Cons(NamespaceTerm.NewUnder(segments), FSharpList<NamespaceTerm>.Empty)), terms.folders));
      }
      // An ns: value made only of dots or blanks adds nothing and rejects the token.
      return null;
    }
    if (tryRemovePrefix2 != null)
    {
      string value5 = tryRemovePrefix2.Value;
      // Either slash separates folders, so "src\Core/" gives [src; Core].
      FSharpList<string> segments = SeqModule.ToList<string>((IEnumerable<string>)value5.Split(new char[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
      if (!ListModule.IsEmpty<string>(segments)) {
        return FSharpOption<LocationTerms>.Some(new LocationTerms(terms.namespaces, Microsoft.FSharp.Core.Operators.op_Append<FSharpList<string>>(terms.folders, FSharpList<FSharpList<string>>.Cons(segments, FSharpList<FSharpList<string>>.Empty))));
      }
    }
    return null;
  }

  /// <summary>
  /// Builds a test for one path segment. A pattern with * or ? becomes an anchored regex where *
  /// matches any run of characters and ? matches one. For example "Foo*" becomes ^Foo.*$ and
  /// matches "FooBar" but not "MyFoo". Other regex characters are escaped, so they match literally.
  /// A pattern without wildcards is tested by plain ordinal equality.
  /// </summary>
  [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1 })]
  internal static FSharpFunc<string, bool> segmentMatcher(bool ignoreCase, string pattern)
  {
    if (pattern.IndexOfAny(new char[] { '*', '?' }) >= 0)
    {
      string pattern2 = "^" + System.Text.RegularExpressions.Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$";
      System.Text.RegularExpressions.Regex regex = new (pattern2, (ignoreCase ? System.Text.RegularExpressions.RegexOptions.IgnoreCase : System.Text.RegularExpressions.RegexOptions.None) | System.Text.RegularExpressions.RegexOptions.CultureInvariant);
      return FuncConvert.FromFunc((string input) => regex.IsMatch(input));
    }
    StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
    return FuncConvert.FromFunc((string segment) => string.Equals(pattern, segment, comparison));
  }

  /// <summary>
  /// Matches a path whose leading segments match the term's patterns one by one; extra trailing
  /// segments are allowed. With the term [App; S*], the path [App; Services; Impl] matches, [App]
  /// fails the length check and [Lib; Services] fails on the first segment.
  /// </summary>
  [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1 })]
  internal static FSharpFunc<IReadOnlyList<string>, bool> underMatcher(bool ignoreCase, FSharpList<string> term)
  {
    FSharpFunc<string, bool>[] matchers = ArrayModule.OfList(ListModule.Map(FuncConvert.FromFunc((string pattern) => segmentMatcher(ignoreCase, pattern)), term));
    return FuncConvert.FromFunc((IReadOnlyList<string> path) => {
      // This guard keeps path[i] below from indexing past the end of the path.
      if (matchers.Length > path.Count)
        return false;
      // Every matcher runs, even after one has failed, and only then does allTrue scan the
      // results.
      bool[] flagArray = ArrayModule.MapIndexed(FuncConvert.FromFunc((int i, FSharpFunc<string, bool> matches) => matches.Invoke(path[i])), matchers);
      return LocationTermsModule.allTrue(flagArray, flagArray.Length, 0);
    });
  }

  /// <summary>
  /// A None namespace stands for the global namespace. A Global term accepts only None, and an
  /// Under term accepts only Some whose segments begin with its patterns. Namespace matching always
  /// ignores case, while the case handling for folders is chosen by compile's caller.
  /// </summary>
  internal static FSharpFunc<FSharpOption<IReadOnlyList<string>>, bool> namespaceTest(NamespaceTerm term)
  {
    switch (term)
    {
        case NamespaceTerm.Under under:
          FSharpFunc<IReadOnlyList<string>, bool> isUnder = LocationTermsModule.underMatcher(true, under._segments);
          return FuncConvert.FromFunc((FSharpOption<IReadOnlyList<string>> option) => option != null && isUnder.Invoke(option.Value));
        default:
          return FuncConvert.FromFunc((FSharpOption<IReadOnlyList<string>> option) => option == null);
    }
  }

  /// <summary>
  /// Builds all matchers once and returns a curried predicate. It takes the candidate's namespace
  /// segments and a function that produces its folder segments. All terms must pass for a candidate
  /// to match.
  /// </summary>
  [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1 })]
  public static FSharpFunc<FSharpOption<IReadOnlyList<string>>, FSharpFunc<FSharpFunc<Unit, FSharpOption<IReadOnlyList<string>>>, bool>> compile(bool foldersIgnoreCase, LocationTerms terms)
  {
    FSharpList<FSharpFunc<FSharpOption<IReadOnlyList<string>>, bool>> namespaceTests = ListModule.Map(FuncConvert.FromFunc<NamespaceTerm, FSharpFunc<FSharpOption<IReadOnlyList<string>>, bool>>(LocationTermsModule.namespaceTest), terms.namespaces);
    FSharpList<FSharpFunc<IReadOnlyList<string>, bool>> folderTests = ListModule.Map(FuncConvert.FromFunc((FSharpList<string> term) => LocationTermsModule.underMatcher(foldersIgnoreCase, term)), terms.folders);
    return FuncConvert.FromFunc((FSharpOption<IReadOnlyList<string>> namespaceSegments, FSharpFunc<Unit, FSharpOption<IReadOnlyList<string>>> folderSegments) =>
    {
      if (!LocationTermsModule.allTrue(namespaceSegments, namespaceTests))
        return false;
      // The folder function is called only when folder terms exist, so callers can put off
      // computing a path. A None path then fails any folder term.
      if (folderTests.IsEmpty)
        return true;
      FSharpOption<IReadOnlyList<string>> segments = folderSegments.Invoke(null);
      return segments != null && LocationTermsModule.allTrue(segments.Value, folderTests);
    });
  }

  /// <summary>
  /// Joins the namespace texts, the folder texts and the remaining text with single spaces. Empty
  /// strings are dropped, so an empty rest leaves no trailing space.
  /// </summary>
  [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1 })]
  internal static string format(FSharpList<string> namespaces, FSharpList<string> folders, string rest)
  {
    return string.Join<string>(' ', ListModule.Filter(FuncConvert.FromFunc((string part) => part == null || part.Length != 0), Microsoft.FSharp.Core.Operators.op_Append<string>(Microsoft.FSharp.Core.Operators.op_Append<string>(namespaces, folders), FSharpList<string>.Cons(rest, FSharpList<string>.Empty))));
  }

  /// <summary>
  /// Renders a namespace term back into the token form that tryAdd reads; for example Under [A; B]
  /// gives "ns:A.B".
  /// </summary>
  internal static string namespaceText(NamespaceTerm term)
  {
    switch (term)
    {
        case NamespaceTerm.Under under:
          FSharpList<string> t = under._segments;
          return "ns:" + string.Join<string>('.', (IEnumerable<string>)t);
        default:
          return "ns:global";
    }
  }

  /// <summary>
  /// Always joins with '/', so a term read from a backslash path is written back with forward
  /// slashes.
  /// </summary>
  internal static string folderText(FSharpList<string> segments)
  {
    return "path:" + string.Join<string>('/', (IEnumerable<string>)segments);
  }

  /// <summary>
  /// Replaces every namespace term that split returns with one built from fullName, or with
  /// ns:global when fullName is None. Folder terms and the rest are kept. For example, if split
  /// yields namespace X, folder src and rest "foo", and fullName is "App.Core", the result is
  /// "ns:App.Core path:src foo".
  /// </summary>
  [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1 })]
  public static string withNamespace(FSharpOption<string> fullName, string expression)
  {
    Tuple<LocationTerms, string> tuple = split(expression);
    LocationTerms terms = tuple.Item1;
    string text = tuple.Item2;
    NamespaceTerm term;
    if (fullName != null)
    {
      string value = fullName.Value;
      string[] array = value.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
      term = NamespaceTerm.NewUnder(ListModule.OfArray<string>(array));
    }
    else
    {
      term = NamespaceTerm.Global;
    }
    FSharpList<string> list = FSharpList<string>.Cons(LocationTermsModule.namespaceText(term), FSharpList<string>.Empty);
    FSharpList<string> list2 = ListModule.Map(FuncConvert.FromFunc<FSharpList<string>, string>(LocationTermsModule.folderText), terms.folders);
    return LocationTermsModule.format(list, list2, text);
  }

  /// <summary>
  /// Keeps the namespace terms from split, replaces all folder terms with one built from path, and
  /// keeps the rest. A path such as "src\Core\" becomes "path:src/Core".
  /// </summary>
  [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1 })]
  public static string withFolder(string path, string expression)
  {
    Tuple<LocationTerms, string> tuple = split(expression);
    LocationTerms terms = tuple.Item1;
    string text = tuple.Item2;
    FSharpList<string> list = ListModule.Map(FuncConvert.FromFunc<NamespaceTerm, string>(LocationTermsModule.namespaceText), terms.namespaces);
    FSharpList<string> segments = SeqModule.ToList<string>((IEnumerable<string>)path.Split(new char[]
    {
            '/',
            '\\'
    }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
    FSharpList<string> list2 = FSharpList<string>.Cons(LocationTermsModule.folderText(segments), FSharpList<string>.Empty);
    return LocationTermsModule.format(list, list2, text);
  }

  /// <summary>
  /// Consumes whitespace-separated tokens from the front of rest and folds each token that tryAdd
  /// accepts into the terms. At the first rejected token it returns the terms so far and the text
  /// from that token on, with leading whitespace removed. For "ns:A path:b find me" this gives
  /// terms for A and b, with "find me" as the rest.
  /// </summary>
  internal static Tuple<LocationTerms, string> collectTerms(LocationTerms terms, string rest)
  {
    LocationTerms t = terms;
    string text = rest;
    while (true)
    {
      string text2 = text.TrimStart();
      // Only spaces and tabs end a token, although TrimStart strips any kind of leading
      // whitespace.
      int num = text2.IndexOfAny(new char[]
      {
                ' ',
                '\t'
      });
      string text3 = ((num < 0) ? text2 : text2.Substring(0, num));
      string str = text3;
      FSharpOption<LocationTerms> foption = LocationTermsModule.tryAdd(str, t);
      if (foption != null)
      {
        LocationTerms value = foption.Value;
        // Drops the consumed token; TrimStart on the next pass removes the separator.
        text = text2.Substring(text3.Length);
        t = value;
      }
      else
      {
        return new Tuple<LocationTerms, string>(t, text2);
      }
    }
  }

  /// <summary>
  /// Checks the elements from index i up to len and returns false at the first false one; an empty
  /// range yields true.
  /// </summary>
  internal static bool allTrue(bool[] array, int len, int i)
  {
    while (i < len)
    {
      if (!array[i])
        return false;
      i = i + 1;
    }
    return true;
  }

  /// <summary>
  /// Runs the namespace tests in order and stops at the first failure, so later tests are not
  /// invoked; an empty list yields true.
  /// </summary>
  internal static bool allTrue(
      FSharpOption<IReadOnlyList<string>> namespaceSegments,
      FSharpList<FSharpFunc<FSharpOption<IReadOnlyList<string>>, bool>> list)
  {
    // The empty node of an F# list has a null tail, so this loop ends at the end of the list.
    while (list.TailOrNull != null)
    {
      FSharpList<FSharpFunc<FSharpOption<IReadOnlyList<string>>, bool>> t = list.TailOrNull;
      FSharpFunc<FSharpOption<IReadOnlyList<string>>, bool> head = list.HeadOrDefault;
      if (!head.Invoke(namespaceSegments))
        return false;
      list = t;
    }
    return true;
  }

  /// <summary>
  /// Runs the same short-circuit scan over the folder tests, applied to one folder path.
  /// </summary>
  internal static bool allTrue(
    IReadOnlyList<string> segments,
    FSharpList<FSharpFunc<IReadOnlyList<string>, bool>> list)
    {
      while (list.TailOrNull != null)
      {
        FSharpList<FSharpFunc<IReadOnlyList<string>, bool>> t = list.TailOrNull;
        FSharpFunc<IReadOnlyList<string>, bool> head = list.HeadOrDefault;
        if (!head.Invoke(segments))
          return false;
        list = t;
      }
      return true;
    }
}
