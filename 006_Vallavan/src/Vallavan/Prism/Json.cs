/*
 * Wraps Newtonsoft.Json deserialization in an F# Result, so callers get Ok with the value or Error
 * with the caught exception instead of a throw.
 */
namespace Vallavan.Prism
{
    using Microsoft.FSharp.Core;
    using Newtonsoft.Json;
    using System;

    using Vallavan.Basis;

    public static class Json
    {
        public static FSharpResult<a, Exception> deserialize<a>(string str)
        {
            try {
                return FSharpResult<a, Exception>.NewOk(JsonConvert.DeserializeObject<a>(str));
            }
            catch (Exception exn) {
                return FSharpResult<a, Exception>.NewError(exn);
            }
        }
    }
}
