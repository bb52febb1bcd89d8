/*
 * Raised for a missing configuration element or an unparsable attribute value.
 */
using System;

namespace com.hp.btb.cee.configurator
{
	public class ConfiguratorException : ApplicationException
	{
		public ConfiguratorException(string message) : base(message) {}
	}
}
