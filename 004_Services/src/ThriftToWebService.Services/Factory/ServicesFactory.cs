/*
 * Hands out the side servers and Thrift resolvers behind their contracts.
 */
using ThriftToWebService.Contracts;

namespace ThriftToWebService.Services.Factory
{
    public static class ServicesFactory
    {
        /// <summary>
        /// The two servers are single shared instances, so a Start from one caller and a Stop from
        /// another act on the same server and its handles.
        /// </summary>
        private static readonly ISideServer generatedApiServer = new GeneratedApiServer();
        private static readonly ISideServer thriftServerExample = new ThriftServerExample();

        public static ISideServer GetInstanceOfGeneratedApiServer()
        {
            return generatedApiServer;
        }

        public static IThriftFileResolver GetInstanceOfThriftFileResolver()
        {
            // Resolvers are created fresh on each call.
            return new ThriftFileResolver();
        }

        public static IThriftInterfaceResolver GetInstanceOfThriftInterfaceResolver()
        {
            return new ThriftInterfaceResolver();
        }

        public static ISideServer GetInstanceOfThriftServerExample()
        {
            return thriftServerExample;
        }
    }
}
