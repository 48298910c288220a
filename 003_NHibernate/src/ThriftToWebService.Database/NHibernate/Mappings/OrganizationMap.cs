/*
 * Maps organizations to the ORGANIZATION table with a unique 20-character code, an eagerly fetched
 * owner, two inverse one-to-many service collections and a many-to-many user set through
 * USER_ORGANIZATION.
 */
using FluentNHibernate.Mapping;
using ThriftToWebService.Domain;

namespace ThriftToWebService.Database.NHibernate.Mappings
{
    public class OrganizationMap : ClassMap<Organization>
    {
        public OrganizationMap()
        {
            this.Table("ORGANIZATION");
            this.Id(x => x.Id).Column("ID").GeneratedBy.Identity();
            this.Map(x => x.Code).Column("CODE").Not.Nullable().Length(20).Unique();
            this.Map(x => x.Name).Column("NAME").Not.Nullable().Length(100);

            this.References(x => x.Owner).Column("ID_OWNER").Not.Nullable().Not.LazyLoad();

            // Each chain ends with Not.LazyLoad, which overrides the earlier LazyLoad, so these
            // collections load eagerly; Inverse leaves the foreign key column to be written by the
            // other side.
            this.HasMany(x => x.ServerServices)
            .KeyColumn("ID_OWNER")
            .Inverse()
            .LazyLoad()
            .ReadOnly()
            .Not.LazyLoad();

            this.HasMany(x => x.ClientServices)
             .KeyColumn("ID_CLIENT")
             .Inverse()
             .LazyLoad()
             .ReadOnly()
             .Not.LazyLoad();

            this.HasManyToMany(x => x.Users)
        .Table("USER_ORGANIZATION")
        .ParentKeyColumn("ID_ORGANIZATION")
        .ChildKeyColumn("ID_USER")
        .LazyLoad()
        .ReadOnly()
        .Not.LazyLoad();
        }
    }
}
