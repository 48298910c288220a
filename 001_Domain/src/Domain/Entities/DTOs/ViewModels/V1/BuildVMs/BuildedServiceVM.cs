/*
 * Builds the post-build response from a ServiceDTO: its build GUID, its data types, and one
 * RouteDTO per method across every controller's interface.
 */
using System.Collections.Generic;
using System.Linq;
using ThriftToWebService.Domain.DTOs.ThriftGeneration;

namespace ThriftToWebService.Domain.DTOs.ViewModels.BuildVMs
{
    public class BuildedServiceVM
    {
        public BuildedServiceVM(string apiUrl, ServiceDTO service)
        {
            this.Guid = service.BuildedFilesGUID;
            this.Objects = service.Objects;
            this.Routes = new List<RouteDTO>();
            // Controllers, each Interface and each Methods list must be non-null, or the query
            // throws.
            foreach (var method in service.Controllers.Select(x => x.Interface).SelectMany(x => x.Methods))
            {
                var route = new RouteDTO();
                route.HttpMethod = method.HttpMethod;
                route.Parameters = method.Parameters;
                route.Url = method.HttpRoute;
                // With apiUrl "api" and route "users/get" this gives "api/users/get"; Parameters
                // is the same list instance as the method's.
                route.UrlWithHost = string.Format("{0}/{1}", apiUrl, method.HttpRoute);
                this.Routes.Add(route);
            }
        }

        public string Guid { get; set; }

        public IList<ObjectDTO> Objects { get; set; }

        public IList<RouteDTO> Routes { get; set; }
    }
}
