/*
 * An ApplicationException that carries only a message string.
 */
using System;

namespace com.hp.btb.cee.manager
{
	public class InitException : ApplicationException
	{
		public InitException(string message) : base(message) {}
	}
}
