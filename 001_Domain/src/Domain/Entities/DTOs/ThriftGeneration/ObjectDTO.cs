/*
 * Describes a data type to generate: its name, its type string and its property list, with
 * MyTypeToString converting generic Type strings to angle-bracket form.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ThriftToWebService.Domain.DTOs.ThriftGeneration
{
    [Serializable]
    public class ObjectDTO
    {
        public string MyType { get; set; }

        public string Name { get; set; }

        public IList<PropertyDTO> Properties { get; set; }

        /// <summary>
        /// Overwrites MyType, so a second call returns the stored converted text unchanged.
        /// </summary>
        public string MyTypeToString()
        {
            if (!string.IsNullOrWhiteSpace(this.MyType) && this.MyType.Contains("`"))
            {
                this.MyType = string.Format("{0}<{1}", this.MyType.Split('`').FirstOrDefault(), this.MyType.Split('[').LastOrDefault()).Replace("]", ">");
            }
            return this.MyType;
        }

        public void SetMyType(Type type)
        {
            this.MyType = type.ToString();
        }
    }
}
