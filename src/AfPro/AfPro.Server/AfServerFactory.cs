/*
 * Subclasses AXServerFactory without adding or overriding any members.
 */
using NConstruct.Server.Data;

namespace AfPro.Server
	{
	public class AfServerFactory : AXServerFactory
		{

		}
	}
