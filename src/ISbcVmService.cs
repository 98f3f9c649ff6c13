/*
 * Declares asynchronous operations for listing unconnected SbcVm devices, listing or adding a sun
 * center's vending machines, and linking a machine to a device id.
 */
using PrisaVia;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace QualeLix
{
    public interface ISbcVmService
    {
        Task<List<SbcVm>> GetAllNotConnected();
        Task<List<VendingMachine>> GetVendingMachines(int suncenterId);
        Task AddVendingMachine(int sunCenterId);

        Task UpdateSbcVmConnection(int vendingMachineId, string deviceId);
    }
}
