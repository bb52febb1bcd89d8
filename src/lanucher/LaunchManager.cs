/*
 * Asks the native CeeUtil library to register, cancel or query two kinds of jobs that name the
 * current executable and a parameter string: one tied to a network URL and one tied to a date and
 * time. Each method is a thin wrapper that resolves paths or splits values and returns the native
 * boolean. cancelAll cancels one job of each kind.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

using com.hp.btb.cee.configurator;
using com.hp.btb.cee.util;

namespace com.hp.btb.cee.lanucher
{
	public class LaunchManager
	{
    #region DLL Properties
    /// <summary>
    /// Capacity of the buffer that receives the native error description in cancelOnConnect.
    /// </summary>
    private const int MDL_STR  = 256;
    private const int MAX_STR  = 1024;
    [DllImport("CeeUtil.dll")] private static extern bool   _startBitsJob (string _path_url, string _path_remote_file, string _path_exe, string _job_name, string _param_exe );
    [DllImport("CeeUtil.dll")] private static extern bool   _startSchedulerJob (string _path_exe, string _job_name, string _param_exe , int _year, int _month, int _day, int _hour, int _minute);
    [DllImport("CeeUtil.dll")] private static extern bool   _cleanBitsJob      (string job_name_id, StringBuilder objSBDescription, ref int _error_code);
    [DllImport("CeeUtil.dll")] private static extern bool   _cleanSchedulerJob (string job_name_id);
    [DllImport("CeeUtil.dll")] private static extern bool   _isBitsJobRun      (string _job_name_id);
    [DllImport("CeeUtil.dll")] private static extern bool   _isSchedulerJobRun (string _job_name_id);
    #endregion
    
 		public LaunchManager() {}
		
		/* Scheduled job on connecting to a network
		   resource for the given url with the same job name.
		   http://msdn.microsoft.com/library/default.asp?url=/library/en-us/bits/bits/startbitsjob.asp
        */
		public bool launchOnConnect( string job_name_id, string _http_url, string _param_exe ) {
  		// BaseDirectory plus the domain's friendly name, which for a default domain is the
  		// executable's file name, gives the running executable's full path.
  		string _path_exe        = AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.FriendlyName;
			// If USERPROFILE is unset, the null concatenates as empty and the path lands at the
			// root of the current drive.
			string _path_local_file = Environment.GetEnvironmentVariable("USERPROFILE") + "\\hpTemp.txt";
       
			return _startBitsJob( _http_url, _path_local_file, _path_exe,  job_name_id,  _param_exe );
	    	    
    }
    
    
    /* Scheduled job at the given time.
       */
		public bool launchOnScheduler(string job_name_id, DateTime objDT, string _param_exe) {
  		string _path_exe        = AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.FriendlyName;
       
        // Only year through minute are passed, so seconds are dropped: 14:30:59 is scheduled as
        // 14:30.
        return _startSchedulerJob(_path_exe, job_name_id, _param_exe , objDT.Year, objDT.Month, objDT.Day, objDT.Hour, objDT.Minute);
		}
    
		public bool cancelOnConnect(string job_name_id, ref string _error_description, ref int _error_code) {
      bool ret = false; 
      StringBuilder objSBDescription = new StringBuilder(LaunchManager.MDL_STR);
      
      // The native result is kept in ret; the description and log line are produced only on
      // failure, so on success _error_description keeps the caller's value.
      if (! (ret = _cleanBitsJob (job_name_id, objSBDescription, ref _error_code)) ) {
          _error_description = objSBDescription.ToString();
          LoggingUtil.writeLineError( " ERROR ! Description : " + _error_description + " Code : " + _error_code );
      }

      return ret;
		}
		
		/* 
		* @return true if job was stopped, false otherwise
    */
		public bool cancelOnScheduler(string job_name_id) {
			  return _cleanSchedulerJob(job_name_id);
		}
		
		public bool hasOnConnect( string _job_name_id ) {
       return _isBitsJobRun(_job_name_id);
		}

		public bool hasOnScheduler( string _job_name_id ) {
       return _isSchedulerJobRun(_job_name_id);		  
		}
		
		/// <summary>
		/// Both cancellations run in order whatever the first returns, and all results and error
		/// details are discarded.
		/// </summary>
		public void cancelAll(string _job_name_bits_id, string _job_name_scheduler_id ) {
       int _error_code = 0;
       string _error_description = null;
       
       cancelOnConnect( _job_name_bits_id, ref _error_description, ref _error_code );
       cancelOnScheduler(_job_name_scheduler_id);
		}
	}
}
