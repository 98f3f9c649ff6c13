/*
 * Maps each firmware action to one admin API call through IHttpService. GetAll reads its list
 * through GetRecord and gets null unless the code is FWR000. The other methods await Put or Post
 * and discard the CgpResponse, so a failure code reaches no caller; an error status is handled by
 * HttpService's error page.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using QualeLix.Utilities;

namespace QualeLix
{
    public class SbcFirmwareService : ISbcFirmwareService
    {
        private readonly IHttpService httpService;

        public SbcFirmwareService(IHttpService httpService)
        {
            this.httpService = httpService;
        }

        public Task<List<SbcFirmware>> GetAll()
        {
            return httpService.GetRecord<List<SbcFirmware>>("/admin/sbcfirmwares", "FWR000");
        }

        public async Task Update(SbcFirmware sbcFirmware)
        {
            // The whole firmware object, with its edited Description, is sent. JsonContent writes
            // the property names in camelCase.
            await httpService.Put<CgpResponse>("/admin/sbcfirmwares", sbcFirmware);
        }

        public async Task Add(string versionString, string description, string fileName)
        {
            await httpService.Post<CgpResponse>("/admin/sbcfirmwares", new { versionString = versionString, description = description, fileName = fileName });
        }

        public async Task SetFirmware(string deviceId, int firmwareId, bool sendRebootCommand)
        {
            await httpService.Put<CgpResponse>("/admin/sbcs/firmware", new { deviceId = deviceId, firmwareId = firmwareId, sendRebootCommand = sendRebootCommand });
        }

        public async Task SetReload(string deviceId, bool sendRebootCommand)
        {
            // Only the device id and the reboot choice are sent, with no firmware id.
            await httpService.Put<CgpResponse>("/admin/sbcs/reload", new { deviceId = deviceId, sendRebootCommand = sendRebootCommand });
        }
    }
}
