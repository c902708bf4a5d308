/*
 * Plain result carrier with a numeric code, a message and optional data, which is null when
 * omitted.
 */
namespace Torvalio.Tools.GameUtils.models
{
    public class StandardResponse
    {
        public int Code;
        public string Message;
        public object Data;

        public StandardResponse(int code, string message, object data = null)
        {
            this.Code = code;
            this.Message = message;
            this.Data = data;
        }
    }
}
