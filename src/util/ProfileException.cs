/*
 * An ApplicationException that carries only a message.
 */
using System;

namespace com.hp.btb.cee.util
{
	public class ProfileException : ApplicationException 
	{
		public ProfileException(string message) : base(message) {}
	}
}
