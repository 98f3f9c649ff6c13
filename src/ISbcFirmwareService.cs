/*
 * Declares asynchronous operations to list, update and add SbcFirmware records, and to assign or
 * reload firmware on a device by its string id.
 */
using PrisaVia;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace QualeLix
{
    public interface ISbcFirmwareService
    {
        Task<List<SbcFirmware>> GetAll();
        Task Update(SbcFirmware sbcFirmware);
        Task Add(string versionString, string description, string fileName);

        Task SetFirmware(string deviceId, int firmwareId, bool sendRebootCommand);
        Task SetReload(string deviceId, bool sendRebootCommand);
    }
}
