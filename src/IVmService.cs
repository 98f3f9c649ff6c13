/*
 * Declares asynchronous slot operations keyed by a rowcolumn string: reading VmItemTypeSlot
 * entries, adding or removing an item type id, and fetching available products.
 */
using PrisaVia;
using Microsoft.AspNetCore.Components;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace QualeLix
{
    public interface IVmService
    {
        Task<List<VmItemTypeSlot>> GetItemTypeSlots(string rowcolumn);
        Task AddProuctToSlot(string rowcolumn, int itemTypeId);
        Task RemoveProuctFromSlot(string rowcolumn, int itemTypeId);
        Task<VmItemTypes> GetAvailableProducts();
    }
}
