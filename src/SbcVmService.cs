using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;

namespace QualeLix
{
    public class SbcVmService : ISbcVmService
    {
        private readonly IHttpService httpService;

        public SbcVmService(IHttpService httpService)
        {
            this.httpService = httpService;
        }

        public Task<List<SbcVm>> GetAllNotConnected()
        {
            return GetRecord<List<SbcVm>>("/admin/sbcvms/notconnected");
        }

        public Task<List<VendingMachine>> GetVendingMachines(int suncenterId)
        {
            return GetRecord<List<VendingMachine>>($"/admin/vendingmachines/{suncenterId}");
        }

        public async Task AddVendingMachine(int sunCenterId)
        {
            await httpService.Post<CgpResponse>("/admin/vendingmachines", new { sunCenterId = sunCenterId });
        }

        /// <summary>
        /// A vendingMachineId of -1 unlinks the device from its vending machine.
        /// </summary>
        public async Task UpdateSbcVmConnection(int vendingMachineId, string deviceId)
        {
            await httpService.Put<CgpResponse>("/admin/sbcvms", new { vendingMachineId = vendingMachineId, deviceId = deviceId });
        }

        private async Task<T> GetRecord<T>(string uri)
        {
            CgpResponse response = await httpService.Get<CgpResponse>(uri);
            if (response != null)
            {
                if (response.Code == "SVR000")
                {
                    return JsonSerializer.Deserialize<T>(response.Record);
                }
            }
            return default;
        }
    }
}
