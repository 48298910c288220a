/*
 * Streams a zip of code generated from a stored service's Thrift content in the requested
 * language, with no authentication required. The resolver writes the files into a directory,
 * ZipHelper packs that directory, and the zip is returned as a download attachment named Code.zip.
 * A missing service gives 404, and any exception gives a bare 500.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Mime;
using System.Threading.Tasks;
using System.Web.Http;
using ThriftToWebService.API.Controllers.Base;
using ThriftToWebService.Contracts;
using ThriftToWebService.Domain;
using static ThriftToWebService.Domain.Enums.Language;
using ThriftToWebService.Services.Factory;
using ThriftToWebService.Services.Util;

namespace ThriftToWebService.API.Controllers
{
    [RoutePrefix("api/download")]
    public class DownloadController : BaseController
    {
        private IServiceBO<Service> serviceBO;
        private IThriftFileResolver thriftFileResolver;

        public DownloadController()
            : base()
        {
            serviceBO = BusinessFactory.GetInstanceOfServiceBO();
            thriftFileResolver = ServicesFactory.GetInstanceOfThriftFileResolver();
        }

        [AllowAnonymous]
        [Route("{id:long}")]
        public async Task<HttpResponseMessage> Get(long id, LanguageFromThrift language)
        {
            Stream fileStream = null;

            try
            {
                var service = await serviceBO.GetByIdAsync(id);

                if (service == null)
                {
                    return new HttpResponseMessage(HttpStatusCode.NotFound);
                }

                // The resolver returns a directory name, not a path. ResolveThriftGuidDirectory
                // turns it into the folder that CreateZip packs, and CreateZip returns the zip's
                // file path.
                var dirName = thriftFileResolver.GenerateLanguageFiles(service.ThriftFile.Content, language);
                var zipPath = ZipHelper.CreateZip(thriftFileResolver.ResolveThriftGuidDirectory(dirName));

                fileStream = new FileStream(zipPath, FileMode.Open);

                var result = new HttpResponseMessage(HttpStatusCode.OK);
                result.Content = new StreamContent(fileStream);
                // Inline = false makes this an attachment disposition, so the client is told to
                // save the file rather than display it.
                result.Content.Headers.Add("Content-Disposition", new ContentDisposition
                {
                    FileName = "Code.zip",
                    Inline = false
                }.ToString());

                return result;
            }
            catch (Exception)
            {
                return new HttpResponseMessage(HttpStatusCode.InternalServerError);
            }
            finally
            {
                // The stream is only flushed here, not closed, because the StreamContent still has
                // to read it after the action returns.
                if (fileStream != null)
                {
                    await fileStream.FlushAsync();
                }
            }
        }
    }
}
