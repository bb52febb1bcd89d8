using System;
using System.Collections;
using System.Globalization;
using Microsoft.Win32;

namespace com.hp.btb.cee.util
{
	/// <summary>
	/// The user's profile values that go into every request's client-info header.
	/// </summary>
	public class CEEMENTProfile
	{
		private const string UUID_VALUE_NAME = "UUID";
		private const string TAPI_COUNTRY_VALUE_NAME = "iCountry";

		/// <summary>
		/// This user's anonymous client id, made once and kept under HKCU\Software\MellaDor\CEEMENT.
		/// </summary>
		public string getUUID()
		{
			Stack keys = new Stack();
			keys.Push("CEEMENT");
			keys.Push("MellaDor");
			keys.Push("Software");
			using (RegistryKey key = RegistryUtil.getLastSubKey(Registry.CurrentUser, keys, true))
			{
				if (key == null)
					throw new ProfileException("Unable to open HKEY_CURRENT_USER\\Software\\MellaDor\\CEEMENT");

				string uuid = key.GetValue(UUID_VALUE_NAME) as string;
				if (uuid == null)
				{
					uuid = Guid.NewGuid().ToString();
					key.SetValue(UUID_VALUE_NAME, uuid);
				}
				return uuid;
			}
		}

		/// <summary>
		/// The telephone country code kept as iCountry under HKCU\Control Panel\International.
		/// </summary>
		public string getTAPICountryId()
		{
			Stack keys = new Stack();
			keys.Push("International");
			keys.Push("Control Panel");
			using (RegistryKey key = RegistryUtil.getLastSubKey(Registry.CurrentUser, keys, false))
			{
				if (key == null)
					throw new ProfileException("Missing key HKEY_CURRENT_USER\\Control Panel\\International");

				object countryId = key.GetValue(TAPI_COUNTRY_VALUE_NAME);
				if (countryId == null)
					throw new ProfileException("Missing value " + TAPI_COUNTRY_VALUE_NAME + " under HKEY_CURRENT_USER\\Control Panel\\International");
				return countryId.ToString();
			}
		}

		/// <summary>
		/// The user's UI culture as "ll-CC", for example "en-US".
		/// </summary>
		public string getUserLangCountryCode()
		{
			string name = CultureInfo.CurrentUICulture.Name;
			if (name.Length < 5 || name[2] != '-')
				throw new ProfileException("The UI culture '" + name + "' has no country");
			return name;
		}

		public static string getOperationSystem()
		{
			return Environment.OSVersion.ToString();
		}
	}
}
