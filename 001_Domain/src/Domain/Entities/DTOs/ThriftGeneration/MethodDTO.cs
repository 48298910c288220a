/*
 * Describes one method to expose over HTTP: its name, return type, parameters, HTTP verb and
 * route, with helpers that render each part as text for generated code. Parameter rendering
 * delegates to each ParameterDTO, and the verb is turned into an attribute name by
 * Http.FormatWebApiHeader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ThriftToWebService.Domain.Enums;

namespace ThriftToWebService.Domain.DTOs.ThriftGeneration
{
    [Serializable]
    public class MethodDTO
    {
        /// <summary>
        /// Returns an attribute name such as "HttpGet", or "NonAction" when HttpMethod is None.
        /// </summary>
        public string HttpMethodToString()
        {
            return Http.FormatWebApiHeader(this.HttpMethod);
        }

        public string HttpRouteToLower()
        {
            if (string.IsNullOrWhiteSpace(this.HttpRoute))
            {
                return string.Empty;
            }
            return this.HttpRoute.ToLowerInvariant();
        }

        public string MyTypeToString()
        {
            // A generic Type string such as "System.Collections.Generic.List`1[System.String]"
            // becomes "System.Collections.Generic.List<System.String>": the text before the
            // backtick, then "<", then the text after the last "[", with every "]" replaced by
            // ">". MyType is overwritten with the result.
            if (!string.IsNullOrWhiteSpace(this.MyType) && this.MyType.Contains("`"))
            {
                this.MyType = string.Format("{0}<{1}", this.MyType.Split('`').FirstOrDefault(), this.MyType.Split('[').LastOrDefault()).Replace("]", ">");
            }
            return this.MyType;
        }

        public string NameToLower()
        {
            if (string.IsNullOrWhiteSpace(this.Name))
            {
                return string.Empty;
            }
            return this.Name.ToLower();
        }

        public string ParametersNamesToString()
        {
            string tempParam = string.Empty;
            if (this.Parameters != null && this.Parameters.Count > 0)
            {
                foreach (var p in this.Parameters)
                {
                    tempParam += string.Format("{0}, ", p.Name);
                }
                // Drops the trailing ", " after the last item, e.g. "a, b, " becomes "a, b"; this
                // is reached only when at least one parameter exists.
                tempParam = tempParam.Substring(0, tempParam.Length - 2);
            }
            return tempParam;
        }

        public string ParametersToString()
        {
            string tempParam = string.Empty;
            if (this.Parameters != null && this.Parameters.Count > 0)
            {
                foreach (var p in this.Parameters)
                {
                    // Each item is "type name", e.g. "System.Int32 id", using the parameter's
                    // converted type.
                    tempParam += string.Format("{0} {1}, ", p.MyTypeToString(), p.Name);
                }
                tempParam = tempParam.Substring(0, tempParam.Length - 2);
            }
            return tempParam;
        }

        public void SetMyType(Type type)
        {
            this.MyType = type.ToString();
        }

        public Http.HttpMethod HttpMethod { get; set; }

        public string HttpRoute { get; set; }

        public string MyType { get; set; }

        public string Name { get; set; }

        public IList<ParameterDTO> Parameters { get; set; }
    }
}
