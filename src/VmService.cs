/*
 * Wraps the admin endpoints that manage which item types sit in a machine slot identified by a
 * row-column string. The read methods parse the response's JSON record when its code is VMR000 and
 * otherwise return null. The add and remove calls ignore the response.
 */
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Text.Json;
using System.Collections.Generic;

namespace QualeLix
{
    public class VmService : IVmService
    {
        private readonly IHttpService httpService;

        public VmService(IHttpService httpService)
        {
            this.httpService = httpService;
        }

        public async Task<List<VmItemTypeSlot>> GetItemTypeSlots(string rowcolumn)
        {
            // rowcolumn goes straight into the path, so it must form a single path segment.
            CgpResponse response = await httpService.Get<CgpResponse>($"/admin/itemtypeslotsvm/{rowcolumn}");
            if (response != null)
            {
                if (response.Code == "VMR000")
                {
                    return JsonSerializer.Deserialize<List<VmItemTypeSlot>>(response.Record);
                }
            }
            return null;
        }

        public async Task AddProuctToSlot(string rowcolumn, int itemTypeId)
        {
            // Adding posts a JSON body with rowcolumn and itemTypeId, while removing sends a GET
            // to a separate path with both values as path segments.
            await httpService.Post<CgpResponse>($"/admin/itemtypeslotsvm", new { rowcolumn = rowcolumn, itemTypeId = itemTypeId });
        }

        public async Task RemoveProuctFromSlot(string rowcolumn, int itemTypeId)
        {
            await httpService.Get<CgpResponse>($"/admin/itemtypeslotsvmremove/{rowcolumn}/{itemTypeId}");
        }

        public async Task<VmItemTypes> GetAvailableProducts()
        {
            CgpResponse response = await httpService.Get<CgpResponse>($"/admin/itemtypesvm");
            if (response != null)
            {
                if (response.Code == "VMR000")
                {
                    return JsonSerializer.Deserialize<VmItemTypes>(response.Record);
                }
            }
            return null;
        }
    }
}
