// Stand-in for MiniJSON (namespace HSMiniJSON): Serialize writes JSON through System.Text.Json,
// leaving non-ASCII text as it is, as MiniJSON does.
using System.Text.Encodings.Web;
using System.Text.Json;

namespace HSMiniJSON
{
    public static class Json
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static string Serialize(object obj)
        {
            return JsonSerializer.Serialize(obj, options);
        }
    }
}
