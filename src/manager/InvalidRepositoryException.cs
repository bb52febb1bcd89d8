/*
 * An ApplicationException that carries only a message string.
 */
using System;

namespace com.hp.btb.cee.manager
{
	public class InvalidRepositoryException : ApplicationException
	{
		public InvalidRepositoryException(string message) : base(message) {}
	}
}
