/*
 * Carries one generated controller: its name, body text, backing interface and the namespaces to
 * import, with helpers that render those pieces as source-code strings.
 */
using System;
using System.Collections.Generic;

namespace ThriftToWebService.Domain.DTOs.ThriftGeneration
{
    [Serializable]
    public class ControllerDTO
    {
        public string Content { get; set; }

        public InterfaceDTO Interface { get; set; }

        public string Name { get; set; }

        public IList<string> UsingNamespaces { get; set; }

        /// <summary>
        /// Appends the Controller suffix, e.g. Name "Users" gives "UsersController"; a blank or
        /// null Name gives an empty string.
        /// </summary>
        public string NameControllerToString()
        {
            if (string.IsNullOrWhiteSpace(this.Name))
            {
                return string.Empty;
            }
            return string.Format("{0}Controller", this.Name);
        }

        public string NameToLower()
        {
            if (string.IsNullOrWhiteSpace(this.Name))
            {
                return string.Empty;
            }
            return this.Name.ToLower();
        }

        /// <summary>
        /// Emits one using directive per entry, each ending in a newline, e.g. ["System"] gives
        /// "using System;" plus a newline; a null list gives an empty string.
        /// </summary>
        public string UsingNamespacesToString()
        {
            string tempUsing = string.Empty;
            if (this.UsingNamespaces != null)
            {
                foreach (var u in this.UsingNamespaces)
                {
                    tempUsing += string.Format("using {0};{1}", u, Environment.NewLine);
                }
            }
            return tempUsing;
        }
    }
}
