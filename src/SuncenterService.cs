/*
 * Loads the suncenter and company lists from admin endpoints through the shared HTTP service,
 * parses the JSON in each response's record and returns it sorted by name. Each method returns
 * null when the response is missing or its code is not the expected success code.
 */
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Text.Json;
using System.Collections.Generic;
using System.Linq;

namespace QualeLix
{
    public class SuncenterService : ISuncenterService
    {
        private readonly IHttpService httpService;

        public SuncenterService(IHttpService httpService)
        {
            this.httpService = httpService;
        }

        public async Task<List<Suncenter>> GetAllSuncenters()
        {
            CgpResponse response = await httpService.Get<CgpResponse>($"/admin/suncenters");
            if (response != null)
            {
                if (response.Code == "SCR000")
                {
                    // Ordinal ordering compares character codes, so uppercase names sort before
                    // lowercase ones, for example "Zeta" before "alpha".
                    return JsonSerializer.Deserialize<List<Suncenter>>(response.Record).OrderBy(s => s.Name, StringComparer.Ordinal).ToList();
                }
            }
            return null;
        }

        public async Task<List<Company>> GetAllCompanies()
        {
            CgpResponse response = await httpService.Get<CgpResponse>($"/admin/companies");
            if (response != null)
            {
                if (response.Code == "CR000")
                {
                    // Only companies with status ACTIVE are kept, and they are filtered before
                    // sorting.
                    return JsonSerializer.Deserialize<List<Company>>(response.Record).Where(s => s.CompanyStatus == "ACTIVE").OrderBy(s => s.Name, StringComparer.Ordinal).ToList();
                }
            }
            return null;
        }
    }
}
