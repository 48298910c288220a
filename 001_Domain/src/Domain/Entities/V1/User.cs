/*
 * User entity with email, name, password, and the organizations it owns or is listed on as signer;
 * AllOrganizations merges the two lists into one for callers.
 */
using System.Collections.Generic;
using ThriftToWebService.Domain.Base;
using ThriftToWebService.Domain.DTOs.ViewModels.UserVMs;

namespace ThriftToWebService.Domain
{
    public class User : Entity
    {
        /// <summary>
        /// Builds a new list on each read, owned organizations first and then signer ones; null
        /// lists are skipped and duplicates are kept.
        /// </summary>
        public virtual IList<Organization> AllOrganizations
        {
            get
            {
                var organizations = new List<Organization>();
                if (this.OrganizationsOwner != null)
                {
                    organizations.AddRange(this.OrganizationsOwner);
                }
                if (this.OrganizationsSigner != null)
                {
                    organizations.AddRange(this.OrganizationsSigner);
                }
                return organizations;
            }
        }

        public virtual string Email { get; set; }

        public virtual string Name { get; set; }

        public virtual IList<Organization> OrganizationsOwner { get; set; }

        public virtual IList<Organization> OrganizationsSigner { get; set; }

        public virtual string Password { get; set; }        
    }
}
