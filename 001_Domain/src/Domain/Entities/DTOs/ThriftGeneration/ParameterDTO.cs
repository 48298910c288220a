/*
 * Describes one method parameter by name and type string; MethodDTO joins these into parameter
 * lists, using the converted type from MyTypeToString.
 */
using System;
using System.Linq;

namespace ThriftToWebService.Domain.DTOs.ThriftGeneration
{
    [Serializable]
    public class ParameterDTO
    {
        public string MyType { get; set; }

        public string MyTypeWithoutNamespace { get; set; }

        public string Name { get; set; }

        public string MyTypeToString()
        {
            if (!string.IsNullOrWhiteSpace(this.MyType) && this.MyType.Contains("`"))
            {
                // For example "Dictionary`2[System.String,System.Int32]" becomes
                // "Dictionary<System.String,System.Int32>", and the result replaces MyType.
                this.MyType = string.Format("{0}<{1}", this.MyType.Split('`').FirstOrDefault(), this.MyType.Split('[').LastOrDefault()).Replace("]", ">");
            }
            return this.MyType;
        }

        public string NameToLower()
        {
            // A blank or null Name yields an empty string rather than null.
            if (string.IsNullOrWhiteSpace(this.Name))
            {
                return string.Empty;
            }
            return this.Name.ToLower();
        }

        public void SetMyType(Type type)
        {
            this.MyType = type.ToString();
        }
    }
}
