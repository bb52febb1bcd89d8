using System;
using System.Collections.Generic;

namespace com.hp.btb.cee.configurator
{
	/// <summary>
	/// The ClientInfoList setting; the settings system reads and writes it as ArrayOfClientInfo.
	/// </summary>
	public class ClientInfoList : List<ClientInfo>
	{
	}
}
