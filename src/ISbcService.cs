/*
 * Declares asynchronous Sbc operations: listing unconnected devices, listing by sun center id,
 * rebooting, and adding or removing a device-to-sunbed mapping by device id.
 */
using PrisaVia;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace QualeLix
{
    public interface ISbcService
    {
        Task<List<Sbc>> GetAllNotConnected();
        Task<List<Sbc>> GetById(int sunCenterId);
        Task Reboot(string deviceId);
        Task AddMapping(string deviceId, int sunBedId);
        Task RemoveMapping(string deviceId);

        Task<Sunbed> GetSunbedBySbcDeviceId(string sbcDeviceId);
    }
}
