/*
 * Turns a settings object into one pipe-separated line for the log, and applies the attributes of
 * a server configuration element to the default settings and saves them. UpdateCeeConfig parses
 * every attribute through getInt and getAttribute before it assigns anything, so a
 * ConfiguratorException from any bad value leaves the stored settings as they were. An absent
 * attribute keeps the value already saved.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.Text;
using System.Xml;

using com.hp.btb.cee.manager;

namespace com.hp.btb.cee.configurator
{
	/// <summary>
	/// Writes the settings out for the log, and applies the configuration that the server sends.
	/// </summary>
	internal class CeeConfigHelper
	{
		/// <summary>
		/// Both prints the TimeStamp and parses the incoming one, so the logged form and the
		/// accepted form agree; the invariant culture keeps both independent of the user's locale.
		/// </summary>
		private const string TIMESTAMP_FORMAT = "yyyy-MM-dd";

		public static string getCeeConfigString(CeeConfig config)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("CeeState=").Append(config.CeeState);
			sb.Append("|Compress=").Append(config.Compress);
			sb.Append("|ExpiryDay=").Append(config.ExpiryDay);
			sb.Append("|MaxFileSize=").Append(config.MaxFileSize);
			sb.Append("|MaxRepoSize=").Append(config.MaxRepoSize);
			sb.Append("|MaxReqNum=").Append(config.MaxReqNum);
			sb.Append("|ScheduleInterval=").Append(config.ScheduleInterval);
			sb.Append("|TimeStamp=").Append(config.TimeStamp.ToString(TIMESTAMP_FORMAT, CultureInfo.InvariantCulture));
			sb.Append("|ServiceURL=").Append(config.ServiceURL);
			sb.Append("|HeartBitURL=").Append(config.HeartBitURL);
			// Each client follows the fixed settings as id=state, for example "|advisor=on", in
			// the order the list is stored.
			foreach (ClientInfo ci in config.ClientInfoList)
			{
				sb.Append("|").Append(ci.ID).Append("=").Append(ci.State);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Reads every attribute first, so that a bad value changes nothing; then saves the settings.
		/// </summary>
		public static void UpdateCeeConfig(XmlNode configNode)
		{
			// XmlNode.Attributes is null for nodes that are not elements, so a text or comment
			// node is refused here, before any attribute is looked up.
			if (configNode == null || configNode.Attributes == null)
				throw new ConfiguratorException("No configuration element");

			CeeConfig config = CeeConfig.Default;
			string state = getAttribute(configNode, CEEMENTManager.STATE_CONFIG_PARAM_NAME);
			// An absent attribute returns the current value, so leaving out maxreqnum keeps the
			// saved MaxReqNum, while "abc" throws before any setting is assigned.
			int scheduleInterval = getInt(configNode, CEEMENTManager.SCHEDULE_INTERVAL_CONFIG_PARAM_NAME, config.ScheduleInterval);
			int expiryDay = getInt(configNode, CEEMENTManager.EXPIRY_PERIOD_CONFIG_PARAM_NAME, config.ExpiryDay);
			int maxFileSize = getInt(configNode, CEEMENTManager.MAX_FILE_SIZE_CONFIG_PARAM_NAME, config.MaxFileSize);
			int maxRepoSize = getInt(configNode, CEEMENTManager.MAX_REPO_SIZE_CONFIG_PARAM_NAME, config.MaxRepoSize);
			int maxReqNum = getInt(configNode, CEEMENTManager.MAX_REQUEST_PARAM_NAME, config.MaxReqNum);
			DateTime timeStamp = config.TimeStamp;
			string value = getAttribute(configNode, CEEMENTManager.CONFIG_TIMESTAMP_PARAM_NAME);
			// Only an exact four-digit year, two-digit month and two-digit day is accepted; a
			// failed parse throws, so the overwritten timeStamp is never used.
			if (value != null && !DateTime.TryParseExact(value, TIMESTAMP_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out timeStamp))
				throw new ConfiguratorException("Invalid " + CEEMENTManager.CONFIG_TIMESTAMP_PARAM_NAME + ": " + value);

			// Mono saves a user setting that was not assigned during the run as empty, so each is assigned.
			foreach (SettingsProperty property in config.Properties)
			{
				if (property.Attributes[typeof(UserScopedSettingAttribute)] != null)
					config[property.Name] = config[property.Name];
			}
			// Unlike the numbers, the state string is not checked, so any value the server sends
			// is stored as it is.
			if (state != null)
				config.CeeState = state;
			config.ScheduleInterval = scheduleInterval;
			config.ExpiryDay = expiryDay;
			config.MaxFileSize = maxFileSize;
			config.MaxRepoSize = maxRepoSize;
			config.MaxReqNum = maxReqNum;
			config.TimeStamp = timeStamp;
			config.Save();
		}

		private static int getInt(XmlNode node, string name, int current)
		{
			string value = getAttribute(node, name);
			int ret = current;
			// With a null value TryParse is skipped and ret keeps current; a failed parse sets ret
			// to 0, but the throw keeps that from being returned.
			if (value != null && !int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out ret))
				throw new ConfiguratorException("Invalid " + name + ": " + value);
			return ret;
		}

		private static string getAttribute(XmlNode node, string name)
		{
			// The name indexer returns null for a missing attribute, so null means the attribute
			// was not sent; an empty attribute gives "" and fails the int parse instead.
			XmlAttribute attribute = node.Attributes[name];
			return (attribute == null) ? null : attribute.Value;
		}
	}
}
