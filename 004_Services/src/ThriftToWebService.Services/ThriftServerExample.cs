/*
 * Runs, checks and stops the Calculator Thrift server at the host and port from configuration.
 * Start begins serving on an unawaited task over a binary-protocol socket, Stop cancels it and
 * closes the listening socket, and Ping connects as a client and calls add. The task, token source
 * and socket are kept in fields so Stop can reach them, and each Start makes new ones.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging.Abstractions;
using Thrift;
using Thrift.Protocol;
using Thrift.Server;
using Thrift.Transport.Client;
using Thrift.Transport.Server;
using ThriftToWebService.Contracts;
using ThriftToWebService.Services.Example;
using ThriftToWebService.Services.Util;

namespace ThriftToWebService.Services
{
    // The example Thrift server that ships with the program: ThriftServerExample/Calculator.thrift served by CalculatorHandler.
    public class ThriftServerExample : ISideServer
    {
        private CancellationTokenSource cancellation;
        private Task serving;
        private TServerSocketTransport transport;

        private string Host
        {
            get { return WebConfigHelper.GetSetting("ThriftServerExampleHost"); }
        }

        private int Port
        {
            // Read on every access; a non-numeric setting makes int.Parse throw FormatException.
            get { return int.Parse(WebConfigHelper.GetSetting("ThriftServerExamplePort")); }
        }

        public string GetURL()
        {
            // No scheme: e.g. host localhost and port 9090 give "localhost:9090".
            return $"{this.Host}:{this.Port}";
        }

        public bool Ping()
        {
            try
            {
                using (var client = new Calculator.Client(new TBinaryProtocol(new TSocketTransport(this.Host, this.Port, new TConfiguration()))))
                {
                    client.OpenTransportAsync().Wait();
                    // True only if add finishes within 5000 ms; its result is not checked, and any
                    // error lands in the catch as false.
                    return client.add(0, 0).Wait(5000);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Start()
        {
            // A serve task that has finished, e.g. after faulting, does not block a restart.
            if (this.serving != null && !this.serving.IsCompleted)
            {
                return;
            }
            this.cancellation = new CancellationTokenSource();
            this.transport = new TServerSocketTransport(this.Port, new TConfiguration());
            var server = new TSimpleAsyncServer(new Calculator.AsyncProcessor(new CalculatorHandler()), this.transport,
                new TBinaryProtocol.Factory(), new TBinaryProtocol.Factory(), NullLoggerFactory.Instance);
            this.serving = server.ServeAsync(this.cancellation.Token);
        }

        public void Stop()
        {
            this.cancellation?.Cancel();
            this.transport?.Close();
            this.serving = null;
        }
    }
}
