using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;

namespace QualeLix
{
    public class SbcService : ISbcService
    {
        private readonly IHttpService httpService;

        public SbcService(IHttpService httpService)
        {
            this.httpService = httpService;
        }

        public Task<List<Sbc>> GetAllNotConnected()
        {
            return GetRecord<List<Sbc>>("/admin/sbcs/notconnected");
        }

        public Task<List<Sbc>> GetById(int sunCenterId)
        {
            return GetRecord<List<Sbc>>($"/admin/sbcs/suncenter/{sunCenterId}");
        }

        public async Task Reboot(string deviceId)
        {
            await httpService.Post<CgpResponse>("/admin/sbcs/reboot", new { deviceId = deviceId });
        }

        public async Task AddMapping(string deviceId, int sunBedId)
        {
            await httpService.Post<CgpResponse>("/admin/sbcs/mapping", new { deviceId = deviceId, sunBedId = sunBedId });
        }

        public async Task RemoveMapping(string deviceId)
        {
            await httpService.Post<CgpResponse>("/admin/sbcs/mappingremove", new { deviceId = deviceId });
        }

        /// <summary>
        /// Returns null when no sunbed has a board with that device id.
        /// </summary>
        public Task<Sunbed> GetSunbedBySbcDeviceId(string sbcDeviceId)
        {
            return GetRecord<Sunbed>($"/admin/sbcs/{sbcDeviceId}/sunbed");
        }

        private async Task<T> GetRecord<T>(string uri)
        {
            CgpResponse response = await httpService.Get<CgpResponse>(uri);
            if (response != null)
            {
                if (response.Code == "SBCR000")
                {
                    return JsonSerializer.Deserialize<T>(response.Record);
                }
            }
            return default;
        }
    }
}
