using System.Text.Json;
using System.Threading.Tasks;

namespace QualeLix.Utilities
{
    public static class CgpRecord
    {
        /// <summary>
        /// Gets a CgpResponse and deserializes its Record when the code is successCode; null on
        /// any other code or a missing response.
        /// </summary>
        public static async Task<T> GetRecord<T>(this IHttpService httpService, string uri, string successCode)
        {
            CgpResponse response = await httpService.Get<CgpResponse>(uri);
            if (response != null)
            {
                if (response.Code == successCode)
                {
                    return JsonSerializer.Deserialize<T>(response.Record);
                }
            }
            return default;
        }
    }
}
