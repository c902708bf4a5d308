/*
 * Tests strings against a stored search expression by case-insensitive substring search, with a
 * wildcard flag that lets IsMatchOrWildcard accept every candidate.
 */
using System;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel
{
    [Serializable]
    [Sealed]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public sealed class SearchExpressionMatcher
    {
        internal string searchExpression;

        internal bool isWildcard;

        public bool IsWildcard { get => isWildcard; }

        public bool IsMatch(string candidate)
        {
            return searchExpressionMatches(candidate);
        }

        public bool IsMatchOrWildcard(string candidate)
        {
            // Wildcard short-circuits before the string is examined, so any candidate, even null,
            // passes.
            if (isWildcard)
            {
                return true;
            }
            else
            {
                return searchExpressionMatches(candidate);
            }
        }

        /// <summary>
        /// The search is invariant-culture and ignores case: expression "Table" matches candidate
        /// "MyTABLEList".
        /// </summary>
        internal bool searchExpressionMatches(string str) { return str.AsSpan().Contains(searchExpression, StringComparison.InvariantCultureIgnoreCase); }
    }
}
