/*
 * Organization entity with code, name, an owner, member users, the services it hosts and client
 * links to the services it consumes; UpdateInfo applies a posted code and name.
 */
using System.Collections.Generic;
using ThriftToWebService.Domain.Base;
using ThriftToWebService.Domain.DTOs.ViewModels.OrganizationVMs;

namespace ThriftToWebService.Domain
{
    public class Organization : Entity
    {
        public virtual IList<ServiceClient> ClientServices { get; set; }

        public virtual string Code { get; set; }

        public virtual string Name { get; set; }

        public virtual User Owner { get; set; }

        public virtual IList<Service> ServerServices { get; set; }

        public virtual IList<User> Users { get; set; }

        /// <summary>
        /// Builds a new list on each read, owner first and then members; a user who is both owner
        /// and member appears twice.
        /// </summary>
        public virtual IList<User> UsersWithOwner
        {
            get
            {                
                var users = new List<User>();          
                if (this.Owner != null)
                {
                    users.Add(this.Owner);
                }
                if (this.Users != null)
                {
                    users.AddRange(this.Users);
                }
                return users;
            }
        }               

        /// <summary>
        /// Only Code and Name change; Id and relations are left as they are.
        /// </summary>
        public virtual void UpdateInfo(OrganizationOnPostVM organizationVM)
        {
            this.Code = organizationVM.Code;
            this.Name = organizationVM.Name;
        }
    }
}
