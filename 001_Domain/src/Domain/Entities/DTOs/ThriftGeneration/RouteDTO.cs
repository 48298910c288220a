/*
 * Describes one published endpoint: HTTP verb, relative URL, URL with a host prefix, and
 * parameters; BuildedServiceVM fills these from each MethodDTO.
 */
using System;
using System.Collections.Generic;
using ThriftToWebService.Domain.Enums;

namespace ThriftToWebService.Domain.DTOs.ThriftGeneration
{
    [Serializable]
    public class RouteDTO
    {
        /// <summary>
        /// Lower-cases with invariant culture; a null or blank Url yields an empty string.
        /// </summary>
        public string UrlToLower()
        {
            if (string.IsNullOrWhiteSpace(this.Url))
            {
                return string.Empty;
            }
            return this.Url.ToLowerInvariant();
        }

        public Http.HttpMethod HttpMethod { get; set; }

        public IList<ParameterDTO> Parameters { get; set; }

        public string Url { get; set; }

        public string UrlWithHost { get; set; }
    }
}
