/*
 * Maps users to the USER table with a unique email and both organization sides: those the user
 * owns and those linked through USER_ORGANIZATION.
 */
using FluentNHibernate.Mapping;
using ThriftToWebService.Domain;

namespace ThriftToWebService.Database.NHibernate.Mappings
{
    public class UserMap : ClassMap<User>
    {
        public UserMap()
        {
            this.Table("USER");
            this.Id(x => x.Id).Column("ID").GeneratedBy.Identity();
            this.Map(x => x.Name).Column("NAME").Not.Nullable().Length(100);
            this.Map(x => x.Email).Column("EMAIL").Not.Nullable().Length(100).Unique();
            this.Map(x => x.Password).Column("PASSWORD").Not.Nullable().Length(50);

            this.HasMany(x => x.OrganizationsOwner)
            .KeyColumn("ID_OWNER")
            .Inverse()
            .LazyLoad()
            .ReadOnly()
            .Not.LazyLoad();

            // Inverse here makes the organization mapping the owning side of the shared join
            // table; as elsewhere, the last Not.LazyLoad makes loading eager.
            this.HasManyToMany(x => x.OrganizationsSigner)
        .Not.LazyLoad()
        .Inverse()
        .Table("USER_ORGANIZATION")
        .ParentKeyColumn("ID_USER")
        .ChildKeyColumn("ID_ORGANIZATION")
        .LazyLoad()
        .ReadOnly()
        .Not.LazyLoad();
        }
    }
}
