/*
 * Exception raised when a filter predicate fails, optionally carrying the offending value; static
 * factories build the null-value, wrong-type and predicate-threw cases.
 */
using System;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel
{
    [Serializable]
    public sealed partial class FilterPredicateException : Exception
    {
        internal FSharpOption<object> value;

        /// <summary>
        /// An F# None arrives as null, so a missing inner exception passes null to the base
        /// constructor.
        /// </summary>
        public FilterPredicateException(string message, FSharpOption<object> value, FSharpOption<Exception> innerException)
            : base(message, innerException == null ? null : innerException.Value)
        {
            this.value = value;
        }

        public object Value
        {
            get
            {
                // A None option is represented as null, so Value returns null instead of throwing.
                if (value == null)
                {
                    return null;
                }
                return value.Value;
            }
        }

        public static FilterPredicateException Null()
        {
            return new FilterPredicateException("Unexpected null value", null, null);
        }

        public static FilterPredicateException WrongType<TExpected>(object value)
        {
            string expected = typeof(TExpected).Name;
            string actual = value.GetType().Name;
            // The message holds both type names and the value's string form, e.g. Expected type
            // Int32 but got type String for value abc.
            return new FilterPredicateException($"Expected type {expected} but got type {actual} for value {value}", FSharpOption<object>.Some(value), null);
        }

        public static FilterPredicateException FilterThrows<T>(Exception ex, T value)
        {
            return new FilterPredicateException($"Predicate threw exception for value {value}", FSharpOption<object>.Some(value), FSharpOption<Exception>.Some(ex));
        }
    }
}
