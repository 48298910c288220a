/*
 * Runs the Thrift compiler on IDL text, each run in its own guid folder under ThriftFilesFolder:
 * the text goes to <guid>/service.thrift and the generated code to <guid>/Out. The returned guid
 * is the key callers later pass to ResolveThriftGuidDirectory to find that output.
 */
using System;
using System.Diagnostics;
using System.IO;
using ThriftToWebService.Contracts;
using ThriftToWebService.Services.Util;
using static ThriftToWebService.Domain.Enums.Language;
using static ThriftToWebService.Domain.Enums.ThriftGeneration;

namespace ThriftToWebService.Services
{
    public class ThriftFileResolver : IThriftFileResolver
    {
        public string GenerateLanguageFiles(string content, LanguageFromThrift language)
        {
            string guid = Guid.NewGuid().ToString();
            string outDirectory = this.ResolveThriftGuidDirectory(guid);
            // Creating the Out folder also creates its guid parent, which the thrift file write
            // needs.
            Directory.CreateDirectory(outDirectory);
            string thriftPath = Path.Combine(this.ResolveGuidDirectory(guid), "service.thrift");
            File.WriteAllText(thriftPath, content);

            // Paths are quoted so spaces in the application folder stay inside one argument.
            var startInfo = new ProcessStartInfo(WebConfigHelper.GetSetting("ThriftCompilerPath"),
                $"--gen {FormatLanguageForThriftUse(language)} -out \"{outDirectory}\" \"{thriftPath}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (var process = Process.Start(startInfo))
            {
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                // A failing compile throws with the compiler's combined output; the guid folder
                // and its thrift file are left behind.
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException($"Thrift failed: {output}");
                }
            }
            return guid;
        }

        public string ResolveGuidDirectory(string guid)
        {
            return Path.Combine(WebConfigHelper.GetFolderSetting("ThriftFilesFolder"), guid);
        }

        public string ResolveThriftGuidDirectory(string guid)
        {
            return Path.Combine(this.ResolveGuidDirectory(guid), ThriftGenerationPathType.Out.ToString());
        }
    }
}
