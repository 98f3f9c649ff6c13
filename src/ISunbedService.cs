/*
 * Declares one asynchronous lookup of a sun center's Sunbeds that can include unmapped ones.
 */
using PrisaVia;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace QualeLix
{
    public interface ISunbedService
    {
        Task<List<Sunbed>> GetById(int sunCenterId, bool includeNotMapped);
    }
}
