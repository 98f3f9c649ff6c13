/*
 * Declares asynchronous HTTP GET, POST and PUT calls, each sent to a URI and returning a result of
 * type T.
 */
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Components;
using PrisaVia;

namespace QualeLix
{
    public interface IHttpService
    {
        Task<T> Get<T>(string uri);
        Task<T> Post<T>(string uri, object value);
        Task<T> Put<T>(string uri, object value);
    }
}
