/*
 * Generates code from Thrift IDL text and locates a run's output folder by guid.
 */
using static ThriftToWebService.Domain.Enums.Language;

namespace ThriftToWebService.Contracts
{
    public interface IThriftFileResolver
    {
        string GenerateLanguageFiles(string content, LanguageFromThrift language);

        string ResolveThriftGuidDirectory(string guid);
    }
}
