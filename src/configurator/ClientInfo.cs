using System;

namespace com.hp.btb.cee.configurator
{
	/// <summary>
	/// One client product: its launch id, whether it may send data ("on") and its repository folder.
	/// </summary>
	public class ClientInfo
	{
		public string State;
		public string ID;
		public string RepositoryPath;
	}
}
