/*
 * End-to-end test that starts the example Thrift server and builds and confirms a service from its
 * Calculator IDL with the proposed routes unchanged. It then restarts the generated API and calls
 * the generated routes over plain HTTP. Both side servers are stopped in finally, and afterwards
 * their Ping and invalid-command replies are checked.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using ThriftToWebService.Services.Util;
using Xunit;

namespace ThriftToWebService.Tests
{
    [Collection("Api")]
    public class SideServerTests
    {
        private readonly ApiFixture api;

        public SideServerTests(ApiFixture api)
        {
            this.api = api;
        }

        [Fact]
        public async Task GeneratedApiForwardsCallsToTheExampleThriftServer()
        {
            // The IDL is read from the test output folder, next to the example server.
            string idl = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ThriftServerExample", "Calculator.thrift"));
            var started = await this.api.SendAsync(HttpMethod.Get, "api/thriftserverexample?command=Start");
            Assert.Equal(HttpStatusCode.OK, started.Item1);
            try
            {
                // The service points at the example server's host and port from configuration, so
                // the generated controllers connect to it.
                long id = await this.api.CreateServiceAsync(await this.api.CreateOrganizationAsync(), idl,
                    WebConfigHelper.GetSetting("ThriftServerExampleHost"), int.Parse(WebConfigHelper.GetSetting("ThriftServerExamplePort")));
                var build = (await this.api.SendAsync(HttpMethod.Post, $"api/build/{id}")).Item2["content"];
                // The proposed routes are sent back unchanged, so each method keeps its proposed
                // verb and url.
                var confirmation = new { guid = build["guid"].ToString(), routes = build["routes"] };
                Assert.Equal(HttpStatusCode.OK, (await this.api.SendAsync(HttpMethod.Post, $"api/build/{id}/confirm", confirmation)).Item1);

                // Stop is sent first without checking its result, so Start begins from a stopped
                // server.
                await this.api.SendAsync(HttpMethod.Get, "api/generatedapi?command=Stop");
                Assert.Equal(HttpStatusCode.OK, (await this.api.SendAsync(HttpMethod.Get, "api/generatedapi?command=Start")).Item1);
                var routes = build["routes"].Select(x => x["urlWithHost"].ToString()).ToList();
                using (var client = new HttpClient())
                {
                    // The first route is a GET taking its numbers from the query string; 2 and 3
                    // give 5.
                    Assert.Equal("5", await client.GetStringAsync(routes[0] + "?num1=2&num2=3"));
                    var work = new StringContent("{\"num1\":6,\"num2\":7,\"op\":\"*\"}", Encoding.UTF8, "application/json");
                    // The second route is a POST whose JSON body carries the operands and the
                    // operator; 6 times 7 gives 42.
                    Assert.Equal("42", await (await client.PostAsync(routes[1], work)).Content.ReadAsStringAsync());
                }
            }
            finally
            {
                // Stopping both servers in finally keeps them from outliving a failed assertion.
                await this.api.SendAsync(HttpMethod.Get, "api/generatedapi?command=Stop");
                await this.api.SendAsync(HttpMethod.Get, "api/thriftserverexample?command=Stop");
            }

            foreach (var sideServer in new[] { "generatedapi", "thriftserverexample" })
            {
                var ping = await this.api.SendAsync(HttpMethod.Get, $"api/{sideServer}?command=Ping");
                // After both stops, Ping reports no live server and an unknown command answers
                // 400.
                Assert.Equal("No server alive.", ping.Item2["content"].ToString());
                var none = await this.api.SendAsync(HttpMethod.Get, $"api/{sideServer}?command=None");
                Assert.Equal(HttpStatusCode.BadRequest, none.Item1);
                Assert.Equal("Invalid command.", none.Item2["content"].ToString());
            }
        }
    }
}
