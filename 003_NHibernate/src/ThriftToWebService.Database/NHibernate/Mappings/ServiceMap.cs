/*
 * Maps services to the SERVICE table with code, name, server address and version, an eagerly
 * loaded owner, its thrift file and its client links.
 */
using FluentNHibernate.Mapping;
using ThriftToWebService.Domain;

namespace ThriftToWebService.Database.NHibernate.Mappings
{
    public class ServiceMap : ClassMap<Service>
    {
        public ServiceMap()
        {
            this.Table("SERVICE");
            this.Id(x => x.Id).Column("ID").GeneratedBy.Identity();
            this.Map(x => x.Code).Column("CODE").Not.Nullable().Length(20).Unique();
            this.Map(x => x.Name).Column("NAME").Not.Nullable().Length(100);
            this.Map(x => x.ServerUrl).Column("SERVER_URL").Not.Nullable().Length(200);
            this.Map(x => x.ServerPort).Column("SERVER_PORT").Not.Nullable();
            this.Map(x => x.CurrentVersion).Column("CURRENT_VERSION").Not.Nullable();

            this.References(x => x.Owner).Column("ID_OWNER").Not.Nullable().Not.LazyLoad();
            // The thrift file shares this service's primary key, and Cascade.All saves and deletes
            // the file together with the service.
            this.HasOne(x => x.ThriftFile).Cascade.All().Not.LazyLoad();

            // The final Not.LazyLoad wins over LazyLoad, so client links load eagerly.
            this.HasMany(x => x.ServiceClients)
              .KeyColumn("ID_SERVICE")
              .Inverse()
              .LazyLoad()
              .Not.LazyLoad();
        }
    }
}
