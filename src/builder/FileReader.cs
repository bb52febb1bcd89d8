using System;
using System.IO;

namespace com.hp.btb.cee.builder
{
	/// <summary>
	/// Checks a payload file against the extension, expiry date and size limit before it is read.
	/// </summary>
	public class FileReader
	{
		public enum FileStatus { OK, EXPIRED, OVERLIMIT, INVALID_NAME }

		private string mValidExt = null;
		private DateTime mExpiryDate;
		private long mMaxFileSize = 0;
		private bool mCheckName = false;

		public FileReader(string validExt, DateTime expiryDate, int maxFileSizeKB, bool checkName)
		{
			mValidExt = validExt;
			mExpiryDate = expiryDate;
			mMaxFileSize = (long)maxFileSizeKB*1024;
			mCheckName = checkName;
		}

		/// <summary>
		/// The extension without its dot, for example "cee".
		/// </summary>
		public string ValidExt
		{
			get { return mValidExt; }
		}

		/// <summary>
		/// Opens the file for reading only when its status is OK; the caller closes the stream.
		/// </summary>
		public FileStatus getStream(FileInfo fi, out BufferedStream bs)
		{
			bs = null;
			if (mCheckName && !fi.Extension.Equals("." + mValidExt))
				return FileStatus.INVALID_NAME;
			if (fi.LastWriteTime < mExpiryDate)
				return FileStatus.EXPIRED;
			if (fi.Length > mMaxFileSize)
				return FileStatus.OVERLIMIT;

			bs = new BufferedStream(fi.OpenRead());
			return FileStatus.OK;
		}
	}
}
