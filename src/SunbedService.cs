/*
 * Reads the sunbeds of one sun center through GetRecord and gets null unless the code is SBR000.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using QualeLix.Utilities;

namespace QualeLix
{
    public class SunbedService : ISunbedService
    {
        private readonly IHttpService httpService;

        public SunbedService(IHttpService httpService)
        {
            this.httpService = httpService;
        }

        public Task<List<Sunbed>> GetById(int sunCenterId, bool includeNotMapped)
        {
            // bool.ToString writes includeNotMapped into the query string as True or False.
            return httpService.GetRecord<List<Sunbed>>($"/admin/sunbeds/{sunCenterId}?includeNotMapped={includeNotMapped}", "SBR000");
        }
    }
}
