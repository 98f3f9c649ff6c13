/*
 * Calls the admin API for vending machines and their SbcVm boards. Reads go through GetRecord with
 * SVR000 and give null on any other code. AddVendingMachine and UpdateSbcVmConnection send JSON
 * and discard the answer, so their outcome shows only when the lists are read again.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using QualeLix.Utilities;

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
            return httpService.GetRecord<List<SbcVm>>("/admin/sbcvms/notconnected", "SVR000");
        }

        public Task<List<VendingMachine>> GetVendingMachines(int suncenterId)
        {
            return httpService.GetRecord<List<VendingMachine>>($"/admin/vendingmachines/{suncenterId}", "SVR000");
        }

        public async Task AddVendingMachine(int sunCenterId)
        {
            // Only the sun center id is sent.
            await httpService.Post<CgpResponse>("/admin/vendingmachines", new { sunCenterId = sunCenterId });
        }

        /// <summary>
        /// A vendingMachineId of -1 unlinks the device from its vending machine.
        /// </summary>
        public async Task UpdateSbcVmConnection(int vendingMachineId, string deviceId)
        {
            await httpService.Put<CgpResponse>("/admin/sbcvms", new { vendingMachineId = vendingMachineId, deviceId = deviceId });
        }
    }
}
