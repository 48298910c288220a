/*
 * Exercises the main API over HTTP through the shared fixture: sign-in, authentication on every
 * controller, users, organizations, services, joins, ownership checks, concurrent reads and the
 * language and HTTP method lists.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ThriftToWebService.Tests
{
    [Collection("Api")]
    public class ApiTests
    {
        /// <summary>
        /// Minimal valid IDL with one service, so service creation and joins have a real Thrift
        /// file.
        /// </summary>
        private const string Thrift = "service Calculator { i32 add(1:i32 a, 2:i32 b) }";
        private readonly ApiFixture api;

        public ApiTests(ApiFixture api)
        {
            this.api = api;
        }

        [Fact]
        public async Task SignInGivesABearerTokenAndRefusesAWrongPassword()
        {
            var signedIn = await this.api.SignInAsync(this.api.Password);
            Assert.Equal(HttpStatusCode.OK, signedIn.Item1);
            Assert.Equal("bearer", signedIn.Item2["token_type"].ToString());
            Assert.False(string.IsNullOrEmpty(signedIn.Item2["access_token"].ToString()));

            // A wrong password fails the OAuth grant with 400 and the invalid_grant error, not
            // 401.
            var refused = await this.api.SignInAsync("wrong");
            Assert.Equal(HttpStatusCode.BadRequest, refused.Item1);
            Assert.Equal("invalid_grant", refused.Item2["error"].ToString());
        }

        [Fact]
        public async Task ControllersAnswer401WithoutAToken()
        {
            // One GET per controller with no Authorization header, each expected to be 401,
            // including the two side-server command endpoints.
            foreach (var url in new[] { "api/language", "api/httpmethod", $"api/user?email={this.api.Email}", "api/organization/1", "api/service/1", "api/generatedapi?command=Ping", "api/thriftserverexample?command=Ping" })
            {
                Assert.Equal(HttpStatusCode.Unauthorized, (await this.api.SendAsync(HttpMethod.Get, url, signedIn: false)).Item1);
            }
            // Built directly on the client so a well-formed header with an unknown bearer value is
            // sent.
            var withBadToken = new HttpRequestMessage(HttpMethod.Get, "api/language");
            withBadToken.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", "forged");
            Assert.Equal(HttpStatusCode.Unauthorized, (await this.api.Client.SendAsync(withBadToken)).StatusCode);
        }

        [Fact]
        public async Task UserAndTheOrganizationsItOwns()
        {
            var user = await this.api.SendAsync(HttpMethod.Get, $"api/user?email={this.api.Email}");
            Assert.Equal(HttpStatusCode.OK, user.Item1);
            long idUser = user.Item2["content"]["id"].Value<long>();

            long idOrganization = await this.api.CreateOrganizationAsync();
            var organizations = await this.api.SendAsync(HttpMethod.Get, $"api/user/{idUser}/organizations");
            // The organization created with the fixture token must appear among the user's
            // organizations, so creation records the caller as owner.
            Assert.Contains(idOrganization, organizations.Item2["content"].Select(x => x["id"].Value<long>()));
        }

        [Fact]
        public async Task OrganizationCreatesUpdatesReadsAndAnswers404WhenUnknown()
        {
            long id = await this.api.CreateOrganizationAsync();
            string code = ApiFixture.NewCode();
            // POST with an existing id updates rather than creates, and returns the same id.
            var updated = await this.api.SendAsync(HttpMethod.Post, "api/organization", new { id, code, name = "Renamed" });
            Assert.Equal(id, updated.Item2["content"]["id"].Value<long>());

            var read = await this.api.SendAsync(HttpMethod.Get, $"api/organization/{id}");
            Assert.Equal(HttpStatusCode.OK, read.Item1);
            Assert.Equal("Renamed", read.Item2["content"]["name"].ToString());
            Assert.Equal(code, read.Item2["content"]["code"].ToString());

            Assert.Equal(HttpStatusCode.NotFound, (await this.api.SendAsync(HttpMethod.Get, "api/organization/999999999")).Item1);
            // POST with an id that doesn't exist is treated as an update of a missing record and
            // answers 404.
            Assert.Equal(HttpStatusCode.NotFound, (await this.api.SendAsync(HttpMethod.Post, "api/organization", new { id = 999999999, code, name = "x" })).Item1);
        }

        [Fact]
        public async Task ServiceSavesWithItsThriftFileAndReadsByIdAndCode()
        {
            long idOrganization = await this.api.CreateOrganizationAsync();
            long id = await this.api.CreateServiceAsync(idOrganization, Thrift);

            var byId = await this.api.SendAsync(HttpMethod.Get, $"api/service/{id}");
            // The Thrift content comes back nested under the service's thriftFile.
            Assert.Equal(Thrift, byId.Item2["content"]["thriftFile"]["content"].ToString());
            Assert.Equal(idOrganization, byId.Item2["content"]["organization"]["id"].Value<long>());

            string code = byId.Item2["content"]["code"].ToString();
            var byCode = await this.api.SendAsync(HttpMethod.Get, $"api/service?code={code}");
            Assert.Equal(id, byCode.Item2["content"]["id"].Value<long>());

            Assert.Equal(HttpStatusCode.NotFound, (await this.api.SendAsync(HttpMethod.Get, "api/service/999999999")).Item1);
            Assert.Equal(HttpStatusCode.NotFound, (await this.api.SendAsync(HttpMethod.Get, "api/service?code=nothing")).Item1);
            var otherOrganization = new { id, code, name = "x", serverUrl = "localhost", serverPort = 1, organization = new { id = idOrganization + 1 } };
            // Moving an existing service to another organization id is refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await this.api.SendAsync(HttpMethod.Post, "api/service", otherOrganization)).Item1);
        }

        [Fact]
        public async Task OrganizationJoinsAServiceOnce()
        {
            long idOrganization = await this.api.CreateOrganizationAsync();
            long idService = await this.api.CreateServiceAsync(idOrganization, Thrift);

            var before = await this.api.SendAsync(HttpMethod.Get, $"api/organization/{idOrganization}/joined/{idService}");
            Assert.False(before.Item2["content"].Value<bool>());
            Assert.Equal(HttpStatusCode.OK, (await this.api.SendAsync(HttpMethod.Post, $"api/organization/{idOrganization}/join/{idService}")).Item1);
            var after = await this.api.SendAsync(HttpMethod.Get, $"api/organization/{idOrganization}/joined/{idService}");
            Assert.True(after.Item2["content"].Value<bool>());

            var again = await this.api.SendAsync(HttpMethod.Post, $"api/organization/{idOrganization}/join/{idService}");
            // A second join answers 404 with a message instead of joining twice.
            Assert.Equal(HttpStatusCode.NotFound, again.Item1);
            Assert.Equal("Organization is already joined on this service.", again.Item2["content"].ToString());
            Assert.Equal(HttpStatusCode.NotFound, (await this.api.SendAsync(HttpMethod.Post, $"api/organization/{idOrganization}/join/999999999")).Item1);
        }

        [Fact]
        public async Task OnlyTheOwnerChangesAnOrganizationItsServicesAndTheirBuilds()
        {
            long idOrganization = await this.api.CreateOrganizationAsync();
            long idService = await this.api.CreateServiceAsync(idOrganization, Thrift);
            string other = this.api.OtherToken;

            var organization = new { id = idOrganization, code = ApiFixture.NewCode(), name = "Taken" };
            // Each call uses the second user's token against resources the first user owns, and
            // each must be 403.
            Assert.Equal(HttpStatusCode.Forbidden, (await this.api.SendAsync(HttpMethod.Post, "api/organization", organization, token: other)).Item1);
            // Reading back confirms the refused update left the name unchanged.
            Assert.Equal("Organization", (await this.api.SendAsync(HttpMethod.Get, $"api/organization/{idOrganization}")).Item2["content"]["name"].ToString());
            var service = new { id = idService, code = ApiFixture.NewCode(), name = "Taken", serverUrl = "localhost", serverPort = 1, organization = new { id = idOrganization } };
            Assert.Equal(HttpStatusCode.Forbidden, (await this.api.SendAsync(HttpMethod.Post, "api/service", service, token: other)).Item1);
            // Without an id this is a create, still refused because the target organization
            // belongs to the first user.
            Assert.Equal(HttpStatusCode.Forbidden, (await this.api.SendAsync(HttpMethod.Post, "api/service", new { service.code, service.name, service.serverUrl, service.serverPort, service.organization }, token: other)).Item1);
            Assert.Equal(HttpStatusCode.Forbidden, (await this.api.SendAsync(HttpMethod.Post, $"api/build/{idService}", token: other)).Item1);
            // The guid here is not a real build, yet the answer expected is 403.
            Assert.Equal(HttpStatusCode.Forbidden, (await this.api.SendAsync(HttpMethod.Post, $"api/build/{idService}/confirm", new { guid = "x" }, token: other)).Item1);
            Assert.Equal(HttpStatusCode.Forbidden, (await this.api.SendAsync(HttpMethod.Post, $"api/organization/{idOrganization}/join/{idService}", token: other)).Item1);

            var otherOrganization = await this.api.SendAsync(HttpMethod.Post, "api/organization", new { code = ApiFixture.NewCode(), name = "Other" }, token: other);
            long idOtherOrganization = otherOrganization.Item2["content"]["id"].Value<long>();
            // Joining is allowed when the caller owns the joining organization, even though the
            // service belongs to the first user.
            Assert.Equal(HttpStatusCode.OK, (await this.api.SendAsync(HttpMethod.Post, $"api/organization/{idOtherOrganization}/join/{idService}", token: other)).Item1);
        }

        [Fact]
        public async Task ConcurrentRequestsDoNotShareASession()
        {
            long id = await this.api.CreateOrganizationAsync();
            // Raises the per-host connection limit so all thirty requests can be in flight
            // together instead of queuing.
            ServicePointManager.FindServicePoint(this.api.Client.BaseAddress).ConnectionLimit = 30;
            var reads = await Task.WhenAll(Enumerable.Range(0, 30).Select(x => this.api.SendAsync(HttpMethod.Get, $"api/organization/{id}")));
            Assert.All(reads, x => Assert.Equal(HttpStatusCode.OK, x.Item1));
        }

        [Fact]
        public async Task LanguagesLeaveNoneOutAndHttpMethodsKeepIt()
        {
            var languages = (await this.api.SendAsync(HttpMethod.Get, "api/language")).Item2["content"];
            // Eight languages are expected, with Java at id 4.
            Assert.Equal(8, languages.Count());
            Assert.Equal("Java", languages.Single(x => x["id"].Value<int>() == 4)["value"].ToString());

            var httpMethods = (await this.api.SendAsync(HttpMethod.Get, "api/httpmethod")).Item2["content"];
            // The HTTP method list keeps its empty first value, followed by the four verbs in this
            // order.
            Assert.Equal(new[] { "", "Get", "Post", "Put", "Delete" }, httpMethods.Select(x => x["value"].ToString()));
        }
    }
}
