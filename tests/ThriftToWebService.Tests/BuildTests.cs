/*
 * Drives the build flow over HTTP. A build proposes routes and objects from a Thrift file, and a
 * confirmation compiles the controller DLL into the generated API folder, which the tests load and
 * inspect by reflection. Error paths and the Java download are also covered.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Web.Http;
using Newtonsoft.Json.Linq;
using ThriftToWebService.Services.Util;
using Xunit;

namespace ThriftToWebService.Tests
{
    [Collection("Api")]
    public class BuildTests
    {
        /// <summary>
        /// One struct and a service with two methods: distance takes structs and name takes an int,
        /// so they get different proposed verbs.
        /// </summary>
        private const string Thrift = "struct Point { 1: i32 x, 2: i32 y }\nservice Geometry { i32 distance(1:Point a, 2:Point b), string name(1:i32 id) }";
        private readonly ApiFixture api;

        public BuildTests(ApiFixture api)
        {
            this.api = api;
        }

        [Fact]
        public async Task BuildProposesRoutesAndObjectsThenConfirmWritesTheDllAndLastReadsItBack()
        {
            long id = await this.api.CreateServiceAsync(await this.api.CreateOrganizationAsync(), Thrift);

            var build = await this.api.SendAsync(HttpMethod.Post, $"api/build/{id}");
            Assert.Equal(HttpStatusCode.OK, build.Item1);
            var content = build.Item2["content"];
            var routes = content["routes"].ToList();
            // One route per service method, in declaration order.
            Assert.Equal(2, routes.Count);
            Assert.EndsWith("/v1/geometry/distance", routes[0]["url"].ToString());
            // Point parameters are not simple, so distance is proposed as 2, while name, taking
            // only an int, is proposed as 1.
            Assert.Equal(2, routes[0]["httpMethod"].Value<int>());
            Assert.Equal(new[] { "a", "b" }, routes[0]["parameters"].Select(x => x["name"].ToString()));
            Assert.Equal(1, routes[1]["httpMethod"].Value<int>());
            Assert.StartsWith(WebConfigHelper.GetSetting("GeneratedApiUrl") + "/", routes[1]["urlWithHost"].ToString());
            var point = content["objects"].Single();
            Assert.Equal("Point", point["name"].ToString());
            // The generated C# struct exposes the fields as capitalized properties.
            Assert.Equal(new[] { "X", "Y" }, point["properties"].Select(x => x["name"].ToString()));

            string guid = content["guid"].ToString();
            // Routes are matched by position: the first overrides distance with verb 3 and a
            // custom url, and the second keeps name's proposed url.
            var confirmation = new { guid, routes = new object[] { new { httpMethod = 3, url = "geometry/measure" }, new { httpMethod = 1, url = routes[1]["url"] } } };
            Assert.Equal(HttpStatusCode.OK, (await this.api.SendAsync(HttpMethod.Post, $"api/build/{id}/confirm", confirmation)).Item1);

            string dll = Path.Combine(WebConfigHelper.GetFolderSetting("GeneratedApiFolder"), $"Service.{id}.v1.Generated.dll");
            // Loading the written DLL and reflecting on its controller shows the confirmed route
            // and the PUT verb were compiled in.
            var action = Assembly.LoadFrom(dll).GetTypes().Single(x => x.Name.EndsWith("Controller")).GetMethod("distance");
            Assert.Equal("geometry/measure", action.GetCustomAttribute<RouteAttribute>().Template);
            Assert.NotNull(action.GetCustomAttribute<HttpPutAttribute>());

            // The last build is read back from the saved description, including the confirmed
            // route and verb.
            var last = (await this.api.SendAsync(HttpMethod.Get, $"api/build/{id}/last")).Item2["content"];
            Assert.Equal(guid, last["guid"].ToString());
            Assert.Equal("geometry/measure", last["routes"][0]["url"].ToString());
            Assert.Equal(3, last["routes"][0]["httpMethod"].Value<int>());
        }

        [Fact]
        public async Task BuildAndConfirmErrorPathsAndAQuotedRoute()
        {
            long idOrganization = await this.api.CreateOrganizationAsync();
            // A service created without a Thrift file has nothing to build, so build and last both
            // answer 404.
            long withoutFile = await this.api.CreateServiceAsync(idOrganization, null);
            Assert.Equal(HttpStatusCode.NotFound, (await this.api.SendAsync(HttpMethod.Post, $"api/build/{withoutFile}")).Item1);
            Assert.Equal(HttpStatusCode.NotFound, (await this.api.SendAsync(HttpMethod.Get, $"api/build/{withoutFile}/last")).Item1);

            long refused = await this.api.CreateServiceAsync(idOrganization, "service Broken { i32 add(1:i32 a, ");
            // Invalid IDL makes the build fail with 500.
            Assert.Equal(HttpStatusCode.InternalServerError, (await this.api.SendAsync(HttpMethod.Post, $"api/build/{refused}")).Item1);
            var withoutGuid = await this.api.SendAsync(HttpMethod.Post, $"api/build/{refused}/confirm", new { routes = new object[0] });
            // Confirming without a guid is rejected with 400.
            Assert.Equal(HttpStatusCode.BadRequest, withoutGuid.Item1);

            long quoted = await this.api.CreateServiceAsync(idOrganization, Thrift);
            string guid = (await this.api.SendAsync(HttpMethod.Post, $"api/build/{quoted}")).Item2["content"]["guid"].ToString();
            // A double quote in a confirmed url must survive escaping into the generated Route
            // attribute.
            var withQuote = new { guid, routes = new object[] { new { httpMethod = 2, url = "geometry/\"distance\"" } } };
            Assert.Equal(HttpStatusCode.OK, (await this.api.SendAsync(HttpMethod.Post, $"api/build/{quoted}/confirm", withQuote)).Item1);
            string dll = Path.Combine(WebConfigHelper.GetFolderSetting("GeneratedApiFolder"), $"Service.{quoted}.v1.Generated.dll");
            var action = Assembly.LoadFrom(dll).GetTypes().Single(x => x.Name.EndsWith("Controller")).GetMethod("distance");
            Assert.Equal("geometry/\"distance\"", action.GetCustomAttribute<RouteAttribute>().Template);
        }

        [Fact]
        public async Task DownloadZipsTheClientCodeOfALanguage()
        {
            long id = await this.api.CreateServiceAsync(await this.api.CreateOrganizationAsync(), Thrift);

            var response = await this.api.Client.GetAsync($"api/download/{id}?language=Java");
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // The response body is read as a zip that must hold Java files for the service and the
            // struct.
            using (var zip = new ZipArchive(await response.Content.ReadAsStreamAsync()))
            {
                Assert.Contains(zip.Entries, x => x.Name == "Geometry.java");
                Assert.Contains(zip.Entries, x => x.Name == "Point.java");
            }
            Assert.Equal(HttpStatusCode.NotFound, (await this.api.Client.GetAsync("api/download/999999999?language=Java")).StatusCode);
            // An unknown language name answers 500, while an unknown service answers 404.
            Assert.Equal(HttpStatusCode.InternalServerError, (await this.api.Client.GetAsync($"api/download/{id}?language=Cocoa")).StatusCode);
        }
    }
}
