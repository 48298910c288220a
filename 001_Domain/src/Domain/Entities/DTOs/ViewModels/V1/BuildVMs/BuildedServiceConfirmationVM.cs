/*
 * Response model pairing a build GUID with the list of routes it exposes.
 */
using System.Collections.Generic;
using ThriftToWebService.Domain.DTOs.ThriftGeneration;

namespace ThriftToWebService.Domain.DTOs.ViewModels.BuildVMs
{
    public class BuildedServiceConfirmationVM
    {
        public string Guid { get; set; }

        public IList<RouteDTO> Routes { get; set; }
    }
}
