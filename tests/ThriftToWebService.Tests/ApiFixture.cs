/*
 * Shared test fixture that starts the API, seeds two users directly through NHibernate, signs both
 * in for bearer tokens and offers HTTP helpers. The other test classes receive one instance
 * through the Api collection. They call SendAsync with the default token or OtherToken and read
 * each result as a status code plus parsed JSON.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ThriftToWebService.API;
using ThriftToWebService.Database.NHibernate;
using ThriftToWebService.Domain;
using ThriftToWebService.Services.Util;
using Xunit;

namespace ThriftToWebService.Tests
{
    // Starts the program as Program.cs does, against the test database, with two signed-up users.
    public class ApiFixture : IDisposable
    {
        /// <summary>
        /// Handle returned by Program.Start; disposing it in Dispose stops the hosted API.
        /// </summary>
        private readonly IDisposable api;

        public ApiFixture()
        {
            this.api = Program.Start();
            this.Client = new HttpClient { BaseAddress = new Uri(WebConfigHelper.GetSetting("ApiUrl")) };
            // Random emails keep each fixture's users unique in the shared test database.
            this.Email = $"{Guid.NewGuid():N}@example.com";
            string otherEmail = $"{Guid.NewGuid():N}@example.com";
            using (var session = NHibernateSessionFactory.SessionFactory.OpenSession())
            {
                session.Save(new User { Name = "Test", Email = this.Email, Password = this.Password });
                session.Save(new User { Name = "Other", Email = otherEmail, Password = this.Password });
                // Flush writes the users before sign-in, which reads them through the API.
                session.Flush();
            }
            // Blocks on the async sign-in because constructors cannot await; a response without
            // access_token makes ToString throw and the fixture fail.
            this.Token = this.SignInAsync(this.Password).Result.Item2["access_token"].ToString();
            this.OtherToken = this.SignInAsync(this.Password, otherEmail).Result.Item2["access_token"].ToString();
        }

        public HttpClient Client { get; }

        public string Email { get; }

        public string Password { get; } = "secret";

        public string Token { get; }

        public string OtherToken { get; }

        public static string NewCode()
        {
            // Twelve hex characters from a fresh GUID, so organization and service codes do not
            // collide between tests.
            return Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        /// <summary>
        /// Posts the OAuth password grant as a form, with email defaulting to the fixture user, and
        /// returns the status and parsed JSON body for both success and error responses.
        /// </summary>
        public async Task<Tuple<HttpStatusCode, JObject>> SignInAsync(string password, string email = null)
        {
            var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "grant_type", "password" }, { "username", email ?? this.Email }, { "password", password } });
            var response = await this.Client.PostAsync("api/authentication/token", form);
            return Tuple.Create(response.StatusCode, JObject.Parse(await response.Content.ReadAsStringAsync()));
        }

        /// <summary>
        /// Only POST gets a body, sent as JSON or as an empty string when body is null; signedIn
        /// false omits the Authorization header.
        /// </summary>
        public async Task<Tuple<HttpStatusCode, JToken>> SendAsync(HttpMethod method, string url, object body = null, bool signedIn = true, string token = null)
        {
            var request = new HttpRequestMessage(method, url);
            if (signedIn)
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token ?? this.Token);
            }
            if (method == HttpMethod.Post)
            {
                request.Content = new StringContent(body == null ? string.Empty : JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            }
            var response = await this.Client.SendAsync(request);
            string content = await response.Content.ReadAsStringAsync();
            // An empty response body yields null instead of a parse error.
            return Tuple.Create(response.StatusCode, string.IsNullOrEmpty(content) ? null : JToken.Parse(content));
        }

        public async Task<long> CreateOrganizationAsync()
        {
            var result = await this.SendAsync(HttpMethod.Post, "api/organization", new { code = NewCode(), name = "Organization" });
            // API results wrap their payload in a content property.
            return result.Item2["content"]["id"].Value<long>();
        }

        public async Task<long> CreateServiceAsync(long idOrganization, string thrift, string serverUrl = "localhost", int serverPort = 9190)
        {
            // The anonymous object's property names form the JSON sent to the service endpoint;
            // thrift may be null to create a service without an IDL file.
            var service = new { code = NewCode(), name = "Service", serverUrl, serverPort, organization = new { id = idOrganization }, thriftFile = new { content = thrift } };
            var result = await this.SendAsync(HttpMethod.Post, "api/service", service);
            return result.Item2["content"]["id"].Value<long>();
        }

        public void Dispose()
        {
            this.Client.Dispose();
            this.api.Dispose();
        }
    }

    /// <summary>
    /// Classes marked Collection("Api") share one ApiFixture, and xUnit runs them one after another
    /// rather than in parallel.
    /// </summary>
    [CollectionDefinition("Api")]
    public class ApiCollection : ICollectionFixture<ApiFixture>
    {
    }
}
