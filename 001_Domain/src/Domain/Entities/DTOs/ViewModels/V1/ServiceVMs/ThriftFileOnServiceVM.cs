/*
 * Wraps a Thrift file's text content for service views; a null file leaves Content null.
 */
namespace ThriftToWebService.Domain.DTOs.ViewModels.ServiceVMs
{
    public class ThriftFileOnServiceVM
    {
        public ThriftFileOnServiceVM(ThriftFile thriftFile)
        {
            if (thriftFile != null)
            {
                this.Content = thriftFile.Content;
            }
        }

        public string Content { get; set; }
    }
}
