/*
 * Commands for a side server (ping, start, stop), with None as the default.
 */
using System.ComponentModel;

namespace ThriftToWebService.Domain.Enums
{
	public class SideServer
	{
		public enum CommandType
		{
			[Description("")]
			None,
			[Description("Ping")]
			Ping,
			[Description("Start")]
			Start,
			[Description("Stop")]
			Stop
		}
	}
}
