using System;

using ICSharpCode.SharpZipLib.Checksum;

namespace com.hp.btb.cee.util
{
	/// <summary>
	/// The standard CRC-32 of zip and gzip, as SharpZipLib computes it.
	/// </summary>
	public class CRC32Util
	{
		public long getCRC32(byte[] buffer)
		{
			Crc32 crc = new Crc32();
			crc.Update(buffer);
			return crc.Value;
		}
	}
}
