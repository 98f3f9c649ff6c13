/*
 * Wraps the board calls of the admin API. The two list reads and GetSunbedBySbcDeviceId go through
 * GetRecord with SBCR000 as the success code, so any other code gives null. Reboot, AddMapping and
 * RemoveMapping post a small JSON body and ignore the CgpResponse that comes back.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using QualeLix.Utilities;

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
            return httpService.GetRecord<List<Sbc>>("/admin/sbcs/notconnected", "SBCR000");
        }

        /// <summary>
        /// This takes a sun center id and returns the boards listed under that center, or null when
        /// the call fails or returns another code.
        /// </summary>
        public Task<List<Sbc>> GetById(int sunCenterId)
        {
            return httpService.GetRecord<List<Sbc>>($"/admin/sbcs/suncenter/{sunCenterId}", "SBCR000");
        }

        public async Task Reboot(string deviceId)
        {
            await httpService.Post<CgpResponse>("/admin/sbcs/reboot", new { deviceId = deviceId });
        }

        public async Task AddMapping(string deviceId, int sunBedId)
        {
            // The mapping is made from a device id and a sunbed id. RemoveMapping needs only the
            // device id, and neither method reports whether the API accepted the change.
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
            return httpService.GetRecord<Sunbed>($"/admin/sbcs/{sbcDeviceId}/sunbed", "SBCR000");
        }
    }
}
