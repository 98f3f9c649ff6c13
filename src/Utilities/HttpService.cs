/*
 * Get, Post and Put each build one HttpRequestMessage and pass it to Send; Post and Put first
 * serialize the value as JSON with web defaults. Send runs the request on the injected HttpClient
 * and reads the body as T.
 */
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Components;

namespace QualeLix.Utilities
{
    /// <summary>
    /// Sends JSON with the shared HttpClient; an error status opens the error page and gives default.
    /// </summary>
    public class HttpService : IHttpService
    {
        private readonly HttpClient httpClient;
        private readonly NavigationManager navigationManager;

        public HttpService(HttpClient httpClient, NavigationManager navigationManager)
        {
            this.httpClient = httpClient;
            this.navigationManager = navigationManager;
        }

        public Task<T> Get<T>(string uri)
        {
            return Send<T>(new HttpRequestMessage(HttpMethod.Get, uri));
        }

        public Task<T> Post<T>(string uri, object value)
        {
            return Send<T>(new HttpRequestMessage(HttpMethod.Post, uri) { Content = JsonContent.Create(value) });
        }

        public Task<T> Put<T>(string uri, object value)
        {
            return Send<T>(new HttpRequestMessage(HttpMethod.Put, uri) { Content = JsonContent.Create(value) });
        }

        private async Task<T> Send<T>(HttpRequestMessage request)
        {
            using HttpResponseMessage response = await httpClient.SendAsync(request);
            // On a non-success status the body is not read. Callers get null for reference types
            // and must treat that as failure, as GetRecord and LoginService.Login do.
            if (!response.IsSuccessStatusCode)
            {
                // ReasonPhrase can be null, for example over HTTP/2, so the status name is used
                // instead: 404 gives NotFound. Escaping keeps spaces and slashes inside one path
                // segment, so Not Found becomes Not%20Found.
                string reason = response.ReasonPhrase ?? response.StatusCode.ToString();
                navigationManager.NavigateTo($"/error/1/{Uri.EscapeDataString(reason)}");
                return default;
            }
            // ReadFromJsonAsync matches property names case-insensitively. An empty or invalid
            // body throws, as does a failed SendAsync, and nothing here catches either.
            return await response.Content.ReadFromJsonAsync<T>();
        }
    }
}
