/*
 * Declares two parameterless asynchronous queries that return lists of Suncenter and Company
 * records.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using System.Threading.Tasks;

using PrisaVia;
using System.Net.Http;

namespace QualeLix
{
    public interface ISuncenterService
    {
        Task<List<Suncenter>> GetAllSuncenters();
        Task<List<Company>> GetAllCompanies();
    }
}
