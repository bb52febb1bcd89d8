/*
 * Sends one XML payload node to a server by HTTP POST and returns the payload node of the reply.
 * SendData wraps the node in a request document whose client-info header comes from the
 * constructor's values and prefixes it as a form field. It optionally gzips the bytes and adds a
 * Handshake header derived from their CRC32. CheckHttpResponse accepts the reply only if its
 * ceement-response status is ok. Each instance counts its send attempts and refuses sends once the
 * maximum is reached, and CanAccessServer is a separate static reachability check.
 */
using System;
using System.IO;
using System.Reflection;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;

using ICSharpCode.SharpZipLib.GZip;

using com.hp.btb.cee.util;

using com.hp.btb.cee.configurator;

namespace com.hp.btb.cee.transport
{
	public class Transporter 
	{
		#region member variables

		private string urlRqst_;
		private string uuidRqst_;
		private string languageRqst_;
		private string countryRqst_;
		private string tapiCodRqst_;
		private int maxCountRqst_;
        private int numberRequest_;
        private string operationSys_;         

        private static string LOG_ROOT = Environment.ExpandEnvironmentVariables(CeeConfig.Default.LogRoot);

    	#endregion
    	#region constructor
		public Transporter(string _system_uuid,string _language,string _country, string _country_tapi_cod, string _server_url, int _max_request,string _os)
		{
			urlRqst_		= _server_url;
			uuidRqst_		= _system_uuid;
			languageRqst_	= _language;
			countryRqst_	= _country;
			tapiCodRqst_	= _country_tapi_cod;
			maxCountRqst_	= _max_request;
			numberRequest_	= 0;
            operationSys_   = _os;
		}
		#endregion
		#region public method
		public SendStatus SendData(XmlNode _request_value, ref XmlNode _response_value, bool _compress_status, string _config_timestamp)
		{
			SendStatus ret = SendStatus.eOK;
			// Checked before any work, and the counter rises in the finally on every attempt,
			// failed ones included: with a maximum of 3 the fourth call returns eOVERLIMIT_ERROR
			// without touching the network, and a maximum of 0 refuses every call.
			if (numberRequest_ >= maxCountRqst_)
			{
				LoggingUtil.writeLineInfo("numberRequest_ = " + numberRequest_.ToString());
				return SendStatus.eOVERLIMIT_ERROR;
			}

			// Runs outside the try, so a null payload node throws to the caller and the counter is
			// not incremented.
			string str_buffer = CreateRequestBody(_request_value, _config_timestamp);
			byte[] http_rqst = MakeZipBuffer(_compress_status, str_buffer);
			CRC32Util crcUtil = new CRC32Util();
			long crc32 = crcUtil.getCRC32(http_rqst);
			// Hashes a fixed prefix joined with the decimal CRC32 of the exact bytes sent,
			// compressed or not, so the header changes whenever the body does.
			int handShake = GetHashValue(string.Format("MellaDor{0}", crc32));
			string str_http_response = null;
			Stream body_http_rspn = null;
			HttpWebResponse webRespn = null;
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new System.Uri(urlRqst_));
				request.Method = "POST";
				request.Timeout = 40000;
				request.ContentLength = http_rqst.Length;
				if (_compress_status)
					request.ContentType = "application/gzip";
				else
					request.ContentType = "application/x-www-form-urlencoded";

				request.Headers.Add("Handshake", handShake.ToString());
                
				Stream body_http_request = request.GetRequestStream();
				body_http_request.Write(http_rqst, 0, http_rqst.Length);
				body_http_request.Close();

				// A non-success HTTP status surfaces here as a WebException and becomes
				// eCOMMUNICATION_ERROR, while a reply that parses but is not ok becomes
				// eSERVER_ERROR.
				webRespn = (HttpWebResponse)request.GetResponse();
				body_http_rspn = webRespn.GetResponseStream();
				if (!CheckHttpResponse(body_http_rspn, ref _response_value, ref str_http_response))
				{
					ret = SendStatus.eSERVER_ERROR;
				}
			}
			catch (WebException ie)
			{
				ret = SendStatus.eCOMMUNICATION_ERROR;
				LoggingUtil.writeLineError(ie.Message);
			}
			catch (Exception e)
			{
				ret = SendStatus.eCOMMUNICATION_ERROR;
				LoggingUtil.writeLineError(e.Message);
			}
			finally
			{
				numberRequest_++;
				LoggingUtil.writeLineInfo("Sending request, status: " + string.Format("{0}", ret));
				if (body_http_rspn != null)
					body_http_rspn.Close();

				if (webRespn != null)
					webRespn.Close();
			}
			return ret;
		}
		#endregion

        #region dll use
		[DllImport("wininet.dll")]
		private extern static bool InternetGetConnectedState(ref uint dwFlags, uint dwReserved);    
        #endregion
        
		public enum SendStatus : byte
		{
			eOK = 0,
			eCOMMUNICATION_ERROR = 1,
			eSERVER_ERROR = 2,
			eOVERLIMIT_ERROR = 3
		}

        static public bool CanAccessServer(string _server_url) 
        {
			uint dwFlags = new uint();      

			// When wininet reports no connection, this returns false without any network request.
			if (!InternetGetConnectedState(ref dwFlags, 0)) 
            { return false; }

            HttpWebResponse webRespn = null;
            try {
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new System.Uri(_server_url));
				// A GET with a 120-second timeout; any exception, an error HTTP status included,
				// yields false.
				request.Timeout = 120000;
				webRespn = (HttpWebResponse)request.GetResponse();
				webRespn.Close();
			}
			catch (Exception e) {
				LoggingUtil.writeLineError(e.Message);
				return false;
			}
		
           return true;
        }


        #region Private Method
        private bool CheckHttpResponse(Stream _body_http_rspn, ref XmlNode _obj_xml_value, ref string _response_value)
		{
            try
            {
	            XmlDocument xmlDoc = new XmlDocument();
	            xmlDoc.XmlResolver = null;
	            xmlDoc.Load(_body_http_rspn);
	            // Captured before any check, so the reply text is set even when the status check
	            // then fails.
	            _response_value = xmlDoc.OuterXml;

	            XmlNodeList status_list = xmlDoc.GetElementsByTagName("ceement-response");
	            if ( status_list.Count == 0 ) 
                { return false; }
            
	            // Every ceement-response element must carry status_code ok, compared
	            // case-insensitively; a missing attribute throws and is caught below, also giving
	            // false.
	            foreach(XmlNode status in status_list)
	            { if (string.Compare(status.Attributes["status_code"].InnerText, "ok", true) != 0) return false; }

	            XmlNodeList obj_xml_list = xmlDoc.GetElementsByTagName("payload");
	            // An ok reply without a payload element sets the output to null and still returns
	            // true.
	            _obj_xml_value = obj_xml_list[0];
            }
			catch (Exception e1)
			{
				LoggingUtil.writeLineError(e1.Message);
                // A failure while logging the raw reply is caught separately, so the method
                // returns false instead of throwing.
                try
                {
                    byte[] log_arry = new byte[_body_http_rspn.Length];
                    int arry_length = (int) _body_http_rspn.Length; 
                    //Beware the following Read() method will remove all urrent content from the stream, thie will not effect the outer logic
                    _body_http_rspn.Read(log_arry, 0, arry_length); 
                    LoggingUtil.writeLineError(log_arry.ToString());
                }
                catch 
                {
                    LoggingUtil.writeLineError("Transporter(): could not write HTTP response to log");
                }
				return false;
			}

			return true;
		}

        /**
        ** get the number of hash-code
        **/
		private int GetHashValue(string _buffer)
		{
			int hash = 0;
			char[] ch = _buffer.ToCharArray();
			for (int i = 0; i < ch.Length; i++)
			{
				// Polynomial hash in base 67 whose int arithmetic wraps on overflow in the default
				// unchecked context; for "ab": 97, then 67×97+98 = 6597.
				hash = 67 * hash + ch[i];
			}

			return hash;
		}

		private string CreateRequestBody(XmlNode _payload_node, string _config_timestamp)
		{
			string body_buffer = null;

			string[] xml_header = new String[] {
													  "<?xml version=\"1.0\" encoding=\"UTF-8\"?>",
													  "<ceement-request xmlns=\"http://hp.com/psgit/elements/ceement\" version=\"1.0.0\">",
													  "<header>"
											      };
			foreach(String s in xml_header)
			{
				body_buffer += s;
			}

			Assembly assem = Assembly.GetEntryAssembly();
			Version version = assem.GetName().Version;

			String version_ = version.Major + "." + version.Minor;
            
			body_buffer += string.Format("<client-info ceement-version=\"{6}\" ceement-config-timestamp=\"{0}\" uuid=\"{1}\" lang=\"{2}\" country=\"{3}\" TAPI=\"{4}\" OS=\"{5}\"/>",
			                              _config_timestamp, uuidRqst_,languageRqst_,countryRqst_,tapiCodRqst_,operationSys_,version_);
			body_buffer += " </header>";
			body_buffer += _payload_node.OuterXml;

			body_buffer += "</ceement-request>";

			// The whole document becomes the value of a form field named message.
			body_buffer = "message=" + body_buffer;



			return body_buffer;
		}

		private byte[] MakeZipBuffer(bool _compress_status, string _body_http_request)
		{
			byte[] ret;
			if (_compress_status)
			{
				byte[] buffer = Encoding.UTF8.GetBytes(_body_http_request);
				using (MemoryStream ms = new MemoryStream())
				{
					using (Stream zipStream = new GZipOutputStream(ms))
					{
						zipStream.Write(buffer, 0, buffer.Length);
					}
					ret = ms.ToArray();
				}
			}
			else
				ret = Encoding.UTF8.GetBytes(_body_http_request);
            
            LoggingUtil.writeLineInfo("request size = " + ret.Length + "bytes" );

			return ret;
		}
        #endregion
	}
}
