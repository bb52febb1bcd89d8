/*
 * Serves XML payloads one at a time from files in a directory, oldest last-write time first, and
 * keeps that directory within a size budget. getNextPayload, reset and deleteCurrFile share a
 * cursor made of a cached sorted file list and an index, so deleteCurrFile belongs right after
 * getNextPayload. A FileReader decides each file's status. Files reported as expired, over limit
 * or with an invalid name are deleted by both scanning methods, and cleanup then removes the
 * oldest readable files until their total fits the maximum.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

using com.hp.btb.cee.util;
using com.hp.btb.cee.builder;

namespace com.hp.btb.cee.manager
{
	public class Repository
	{
		#region properties variables
		private const string PAYLOAD_ELEMENT_NAME = "payload";
		private string mPath = null;
		private DirectoryInfo mDi = null;
		private ArrayList mCurrFileList = null;
		private int mCurrFileListIndex = 0;
		private FileReader mFReader = null;
		private long mMaxSize = 0;
		#endregion

		#region public method
		public Repository(string path, FileReader fReader, int maxSizeKB)
		{
			try
			{
				// Kilobytes to bytes, e.g. 512 gives 524,288; the product is computed in int, so
				// maxSizeKB must stay at or below 2,097,151.
				mMaxSize = maxSizeKB*1024;
				mPath = Environment.ExpandEnvironmentVariables(path);
				mDi = new DirectoryInfo(mPath);
				mFReader = fReader;
			}
			catch (Exception e)
			{
				throw new InvalidRepositoryException("Error creating repository: " + e.Message);
			}
		}

		
		public XmlNode getNextPayload()
		{
			XmlNode payloadNode = null;

			if (mDi.Exists)
			{
				if (mCurrFileList == null)
				{
					mCurrFileList = getSortedFileInfoList();
					mCurrFileListIndex = 0;
				}
				if (mCurrFileListIndex < mCurrFileList.Count)
				{
					FileInfo tempFI = null;
					BufferedStream bs = null;
					// Scans forward until a file yields a payload; the finally step advances the
					// index for every file, so on return it points one past the file that supplied
					// the payload. With three files, the first call returns file 0's payload and
					// leaves the index at 1.
					for (int i = mCurrFileListIndex; i < mCurrFileList.Count && payloadNode == null ; i++)
					{
						try
						{
							payloadNode = null;
							tempFI = (FileInfo) mCurrFileList[i];
							FileReader.FileStatus fs = mFReader.getStream(tempFI, out bs);
							if (fs == FileReader.FileStatus.OK)
							{
								XmlDocument xmlDoc = new XmlDocument();
								xmlDoc.XmlResolver = null;
								xmlDoc.Load(bs);
								XmlNodeList payloadNodes = xmlDoc.GetElementsByTagName(PAYLOAD_ELEMENT_NAME);
								// Indexing past the end returns null, so a well-formed file
								// without a payload element leaves payloadNode null and the loop
								// moves on.
								payloadNode = payloadNodes[0];
								LoggingUtil.writeLineInfo("Retrieving payload for " + tempFI.Name);
							}
							else if (fs == FileReader.FileStatus.EXPIRED ||
								fs == FileReader.FileStatus.OVERLIMIT ||
								fs == FileReader.FileStatus.INVALID_NAME)
							{
								LoggingUtil.writeLineWarning("Deleting a file, " + tempFI.Name + ": status=" + fs);
								deleteFile(tempFI);
							}
							else
							{
								LoggingUtil.writeLineWarning("Invalid file, " + tempFI.Name + ": status=" + fs);
							}
						}
						catch (XmlException)
						{
							LoggingUtil.writeLineWarning("Deleting a file, " + tempFI.Name + ": status=invalid content");
							// The stream is closed first so its open handle does not block the
							// delete of the unparsable file.
							bs.Close();
							deleteFile(tempFI);
						}
						catch (Exception e)
						{
							LoggingUtil.writeLineError("Error while processing a file, " + tempFI.Name + ": " + e.ToString());
						}
						finally
						{
							if (bs != null)
								bs.Close();
							mCurrFileListIndex++;
						}
					}
				}
				else
				{
					// Once every file has been consumed, this call returns null and clears the
					// cursor, and the next call lists the directory again, picking up new files.
					reset();
				}
			}
			else
			{
				LoggingUtil.writeLineError("Directory , " + mDi.FullName + ", doesn't exist");
			}
			return payloadNode;
		}

		public void reset()
		{
			// With the list null, deleteCurrFile's index becomes -2 and it does nothing until
			// getNextPayload runs again.
			mCurrFileListIndex = -1;
			mCurrFileList = null;
		}

		public void deleteCurrFile()
		{
			// One behind the cursor, because getNextPayload advances past the file it read; if
			// that call returned null after skipping files, this targets the last file scanned.
			int index = mCurrFileListIndex - 1;
			if (index >= 0 && index < mCurrFileList.Count)
			{
				FileInfo tempFI = (FileInfo)mCurrFileList[index];
				LoggingUtil.writeLineInfo("Delete current file, " + tempFI.Name);
				deleteFile(tempFI);
			}
		}

		public void cleanup()
		{
			LoggingUtil.writeLineInfo("Clean repository " + mPath);
			if (mDi.Exists)
			{
				reset();
				long size = 0;
				ArrayList validFiles = new ArrayList();
				ArrayList fileInfoList = getSortedFileInfoList();
				if (fileInfoList.Count > 0)
				{
					FileInfo tempFI = null;
					BufferedStream bs = null;
					for (int i = 0 ; i < fileInfoList.Count ; i++)
					{
						try
						{							
							tempFI = (FileInfo) fileInfoList[i];
							FileReader.FileStatus fs = mFReader.getStream(tempFI, out bs);
							if (fs == FileReader.FileStatus.OK)
							{
								bs.Close();
								// Only files with OK status count towards the total and become
								// trimming candidates; other unhandled statuses are neither
								// counted nor deleted.
								size += tempFI.Length;
								validFiles.Add(tempFI);
							}
							else if (fs == FileReader.FileStatus.EXPIRED ||
								fs == FileReader.FileStatus.OVERLIMIT ||
								fs == FileReader.FileStatus.INVALID_NAME)
							{
								LoggingUtil.writeLineInfo("Deleting a file, " + tempFI.Name + ": status=" + fs);
								deleteFile(tempFI);
							}
						}
						catch (Exception e)
						{
							LoggingUtil.writeLineError("Error processing a file, " + tempFI.Name + ": " + e.Message);
						}
						finally
						{
							if (bs != null)
								bs.Close();
						}
					}
					long filesize = 0;
					FileInfo fi1 = null;
					LoggingUtil.writeLineInfo("size=" + size + "|max=" + mMaxSize);
					// Deletes the oldest valid files until the total fits: a 100 KB limit with
					// files of 60, 50 and 30 KB (140 in all) deletes the 60 KB file and stops at
					// 80.
					for (int i = 0 ; i < validFiles.Count && size > mMaxSize; i++)
					{
						fi1 = (FileInfo)validFiles[i];
						filesize = fi1.Length;
						try
						{
							deleteFile(fi1);
							// deleteFile logs its errors instead of throwing them, so the size is
							// lowered only when a refresh confirms the file is gone.
							fi1.Refresh();
							if (!fi1.Exists)
								size -= filesize;
						}
						catch(Exception e)
						{
							LoggingUtil.writeLineError("Error deleting a file, " + tempFI.Name + ": " + e.Message);
						}
					}
				}
			}
			else
			{
				LoggingUtil.writeLineError("Directory , " + mDi.FullName + ", doesn't exist");
			}
		}
		#endregion
        private void deleteFile(FileInfo fi)
		{
			try
			{
				// Only a file whose extension minus the dot equals ValidExt exactly, case
				// included, is deleted; any error here is logged instead of thrown.
				if (mFReader.ValidExt.Equals(fi.Extension.Substring(1)))
				{
					if ((fi.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
					{
						// XOR clears the read-only bit, known to be set here, because a read-only
						// file cannot be deleted.
						fi.Attributes = fi.Attributes ^ FileAttributes.ReadOnly;
					}
					fi.Delete();
				}
				else
				{
					LoggingUtil.writeLineError("Cannot delete invalid file, " + fi.Name);
				}
			}
			catch (Exception e)
			{
				LoggingUtil.writeLineError("Error deleting a file, " + fi.Name + ": " + e.ToString());
			}


		}

		private ArrayList getSortedFileInfoList()
		{
			ArrayList fileInfoList = new ArrayList();
			try
			{
				FileInfo[] fiList = mDi.GetFiles("*." + mFReader.ValidExt);
				if (fiList != null)
				{
					for (int i = 0 ; i < fiList.Length ; i++)
					{
						fileInfoList.Add(fiList[i]);
					}
					// Ascending by last write time, oldest first; files with equal times keep no
					// defined order.
					fileInfoList.Sort(new FileComparer());
				}
			}
			catch (Exception e)
			{
				LoggingUtil.writeLineError("Error sorting files: " + e.ToString());
			}

			// Empty when listing fails, so callers find no files.
			return fileInfoList;
		}

		#region comparer class
		private class FileComparer : IComparer
		{
			public int Compare(Object x, Object y)
			{
				int ret = 0;
				FileInfo f1 = (FileInfo) x;
				FileInfo f2 = (FileInfo) y;
				
				if (f1.LastWriteTime == f2.LastWriteTime)
					ret = 0;
				else if (f1.LastWriteTime > f2.LastWriteTime)
					ret = 1;
				else
					ret = -1;

				return ret;
			}
		}
		#endregion
	}
}
