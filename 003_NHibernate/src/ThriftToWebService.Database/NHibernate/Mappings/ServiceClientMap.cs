/*
 * Maps the SERVICE_CLIENT link table, where each row ties one service to one client, both fetched
 * eagerly.
 */
using FluentNHibernate.Mapping;
using ThriftToWebService.Domain;

namespace ThriftToWebService.Database.NHibernate.Mappings
{
    public class ServiceClientMap : ClassMap<ServiceClient>
    {
        public ServiceClientMap()
        {
            this.Table("SERVICE_CLIENT");
            this.Id(x => x.Id).Column("ID").GeneratedBy.Identity();

            // Both references name UK_SERVICE_CLIENT, which puts the two columns in one unique
            // key, so a service-client pair can appear only once.
            this.References(x => x.Service).Column("ID_SERVICE").UniqueKey("UK_SERVICE_CLIENT").Not.Nullable().Not.LazyLoad();
            this.References(x => x.Client).Column("ID_CLIENT").UniqueKey("UK_SERVICE_CLIENT").Not.Nullable().Not.LazyLoad();
        }
    }
}
