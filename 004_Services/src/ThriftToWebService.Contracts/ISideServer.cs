/*
 * Controls a server run beside the API: address, liveness check, start and stop.
 */
namespace ThriftToWebService.Contracts
{
    public interface ISideServer
    {
        string GetURL();

        bool Ping();

        void Start();

        void Stop();
    }
}
