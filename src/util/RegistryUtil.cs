/*
 * Opens a registry key path given as a stack of subkey names, optionally creating missing keys.
 */
using System.Collections;
using System.Security;
using System.Security.Permissions;
using Microsoft.Win32;


namespace com.hp.btb.cee.util
{
	public class RegistryUtil
	{
		public static RegistryKey getLastSubKey(RegistryKey root, Stack keys, bool create)
		{
			RegistryKey parent = root;
			RegistryKey next = null;
			RegistryKey ret = null;
			// Names are popped top first, so pushing C, B, A opens root\A\B\C. Intermediate keys
			// are disposed and only the last is returned, or null if a level is missing and create
			// is false.
			string keyStr = (string)keys.Pop();

			if (keys.Count == 0)
			{
				ret = getSubKey(parent, keyStr, create);
			}
			else
			{
				using (next = getSubKey(parent, keyStr, create))
				{
					if (next != null)
						ret = getLastSubKey(next, keys, create);
				}
			}
			return ret;
		}


		public static RegistryKey getSubKey(RegistryKey root, string subKeyStr, bool create)
		{
			RegistryKey ret = root.OpenSubKey(subKeyStr, true);
			if ((ret == null) && create)
				ret = root.CreateSubKey(subKeyStr);

			return ret;
		}
	}
}
