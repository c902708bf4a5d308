/*
 * Response shape whose Data starts as an empty map of string keys to string values, so it is never
 * null by default.
 */
using System.Collections.Generic;

namespace Torvalio.Tools.GameUtils.models
{
    public class WorkshopAPIResponse
    {
        public int Code;
        public string Message;
        public Dictionary<string, string> Data = new Dictionary<string, string>();
    }
}
