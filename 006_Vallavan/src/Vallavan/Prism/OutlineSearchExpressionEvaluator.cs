/*
 * Tests strings and integer indexes against a parsed outline search expression, and both checks
 * return false when parsing failed. Regexes for the expression's patterns are built on first use
 * and memoized in an immutable map, and Matches hands the cache method to the expression as its
 * lookup so that later evaluations reuse them.
 */
using System;
using System.Text.RegularExpressions;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism;

// ---------------------------------------------------------------------------
// Outline Search Expression Evalutator
// ---------------------------------------------------------------------------

public sealed class OutlineSearchExpressionEvaluator {

    internal bool ignoreCase;
    internal FSharpMap<string, Regex> cacheData;
    internal FSharpResult<OutlineSearchExpression, string> parseResult;

    internal OutlineSearchExpressionEvaluator(
        bool ignoreCase,
        FSharpMap<string, Regex> cacheData,
        FSharpResult<OutlineSearchExpression, string> parseResult) {
        this.ignoreCase = ignoreCase;
        this.cacheData = cacheData;
        this.parseResult = parseResult;
    }

    /// <summary>
    /// On a miss this throws if parsing failed, otherwise builds the regex with the evaluator's
    /// case setting and false for the other flag, then rebinds cacheData to the extended map.
    /// </summary>
    internal Regex cache(string pattern) {
        if (cacheData.TryGetValue(pattern, out var cached)) {
            return cached;
        }

        if (parseResult.IsError) {
            throw new Exception($"Should not call cache when there is an error: {parseResult.ErrorValue}");
        }

        var regex = Vallavan.Basis.AlObjectPattern.Regex(pattern, FSharpOption<bool>.Some(ignoreCase), FSharpOption<bool>.Some(false));
        cacheData = cacheData.Add(pattern, regex);
        return regex;
    }

    public bool Matches(string value) {
        if (parseResult.IsError) {
            return false;
        }

        // The method group is wrapped as an F# function so the expression can call back into this
        // evaluator's cache.
        var lookup = FSharpFunc<string, Regex>.FromConverter(cache);
        return parseResult.ResultValue.Matches(value, ignoreCase, FSharpOption<FSharpFunc<string, Regex>>.Some(lookup));
    }

    public bool MatchesIndex(int value) {
        if (parseResult.IsError) {
            return false;
        }

        return parseResult.ResultValue.MatchesIndex(value);
    }
}
