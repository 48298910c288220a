/*
 * Organization profile kinds, client or server, each with a display Description.
 */
using System.ComponentModel;

namespace ThriftToWebService.Domain.Enums
{
	public class Profile
	{
		public enum OrganizationProfileType
		{
			[Description("")]
			None,
			[Description("Client Profile")]
			Client,
			[Description("Server Profile")]
			Server
		}
	}
}
