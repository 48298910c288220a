/*
 * Enumerates file storage back ends, each with a display Description; None has an empty one.
 */
using System.ComponentModel;

namespace ThriftToWebService.Domain.Enums
{
	public class FileRepository
	{
		public enum FileRepositoryType
		{
			[Description("")]
			None,
			[Description("Local")]
			Local,
			[Description("OpenDrive")]
			OpenDrive
		}
	}
}
