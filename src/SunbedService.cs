using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;

namespace QualeLix
{
    public class SunbedService : ISunbedService
    {
        private readonly IHttpService httpService;

        public SunbedService(IHttpService httpService)
        {
            this.httpService = httpService;
        }

        public async Task<List<Sunbed>> GetById(int sunCenterId, bool includeNotMapped)
        {
            CgpResponse response = await httpService.Get<CgpResponse>($"/admin/sunbeds/{sunCenterId}?includeNotMapped={includeNotMapped}");
            if (response != null)
            {
                if (response.Code == "SBR000")
                {
                    return JsonSerializer.Deserialize<List<Sunbed>>(response.Record);
                }
            }
            return null;
        }
    }
}
