using System;
using ThriftToWebService.Contracts;
using ThriftToWebService.Domain.DTOs.ThriftGeneration;
using ThriftToWebService.Domain.DTOs.ViewModels.BuildVMs;

namespace ThriftToWebService.Services
{
    public class ThriftServerExample : ISideServer
    {
        public string GetURL() { throw new NotImplementedException(); }
        public bool Ping() { throw new NotImplementedException(); }
        public void Start() { throw new NotImplementedException(); }
        public void Stop() { throw new NotImplementedException(); }
    }
}
