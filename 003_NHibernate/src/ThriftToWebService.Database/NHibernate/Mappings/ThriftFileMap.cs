/*
 * Maps the THRIFT_FILE table as a one-to-one dependent of a service that shares the service's
 * primary key.
 */
using System.Linq.Expressions;
using ThriftToWebService.Database.NHibernate.Mappings.Helper;
using FluentNHibernate.Mapping;
using ThriftToWebService.Domain;

namespace ThriftToWebService.Database.NHibernate.Mappings
{
    public class ThriftFileMap : ClassMap<ThriftFile>
    {
        public ThriftFileMap()
        {
            this.Table("THRIFT_FILE");
            // The foreign generator copies the Id from the property whose name the helper reads
            // from the lambda, here Service, so a file needs its service set before it is saved.
            this.Id(x => x.Id).Column("ID").GeneratedBy.Foreign(
                PropertyNameHelper.GetPropertyName<Service> (
                () => new ThriftFile().Service));
            this.Map(x => x.Content).Column("CONTENT").Length(2000);

            this.Map(x => x.BuildedFilesGUID).Column("BUILDED_FILES_GUID").Length(50);
            this.Map(x => x.WaitingUpdate).Column("WAITING_UPDATE");

            this.HasOne(x => x.Service).Constrained().ForeignKey().Not.LazyLoad();
        }
    }
}
