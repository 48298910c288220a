/*
 * Kinds of paths used during Thrift generation, each with a Description label; None has an empty
 * one.
 */
using System.ComponentModel;

namespace ThriftToWebService.Domain.Enums
{
	public class ThriftGeneration
	{
		public enum ThriftGenerationPathType
		{
			[Description("")]
			None,
			[Description("Map")]
			Map,
			[Description("Out")]
			Out,
			[Description("Builded")]
			Builded,
			[Description("GUID")]
			Guid
		}
	}
}
