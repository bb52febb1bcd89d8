/*
 * Runs as a command-line tool with three modes. It can answer whether a product ID is switched on
 * in the settings client list, reporting the answer as the exit code. It can cancel the scheduled
 * and on-connect jobs on uninstall. For any other launch ID, it uploads queued payloads from each
 * client repository. The normal path is Main, then initialize, then loadConfigParams, then
 * process. Within process, getLatestConfig sends one payload and applies the settings the server
 * returns; processClientRepositories then drains the remaining payloads, cleanRepositories prunes,
 * and the follow-up jobs are registered. The methods share state through instance fields that
 * loadConfigParams rebuilds on every call, and a named mutex stops two uploading runs from
 * overlapping.
 */
using System;
using System.Collections;
using System.Text;
using com.hp.btb.cee.util;
using com.hp.btb.cee.transport;
using com.hp.btb.cee.lanucher;
using com.hp.btb.cee.configurator;
using com.hp.btb.cee.builder;

//for XML parsing
using System.Xml;
using System.Globalization;
using System.Threading;
using System.Diagnostics;

namespace com.hp.btb.cee.manager
{
    /// <summary>
    /// One instance serves one process run; process throws unless initialize has completed first,
    /// and mClients stays null until loadConfigParams runs.
    /// </summary>
    public class CEEMENTManager
    {
        private const string ISENABLED_ID = "isenabled";
        private const string UNINSTALL_LAUNCH_ID = "uninstall";
        private const string ON_CONNECT_LAUNCH_ID = "HPCeeConnect";
        /// <summary>
        /// Built once from the username environment variable, so each user gets a separate
        /// scheduled task name; if the variable is missing, the concatenation leaves just the
        /// prefix.
        /// </summary>
        private static string ON_SCHEDULE_LAUNCH_ID = "HPCeeScheduleFor" + System.Environment.GetEnvironmentVariable("username");

        /// <summary>
        /// Extension handed to the FileReader that all repositories share, to pick which files
        /// count as payloads.
        /// </summary>
        private const string VALID_FILE_EXT = "cee";
        
        //config data
        private const string CEEMENT_ON_STATE = "on";

        internal const string STATE_CONFIG_PARAM_NAME = "state";
        internal const string SCHEDULE_INTERVAL_CONFIG_PARAM_NAME = "nextrunday";
        internal const string EXPIRY_PERIOD_CONFIG_PARAM_NAME = "expiryday";
        internal const string MAX_FILE_SIZE_CONFIG_PARAM_NAME = "maxfilesize";
        internal const string MAX_REPO_SIZE_CONFIG_PARAM_NAME = "maxreposize";
        internal const string MAX_REQUEST_PARAM_NAME = "maxreqnum";
        internal const string CONFIG_TIMESTAMP_PARAM_NAME = "ceement-config-timestamp";

        private const string MUTEX_NAME = "CEEMUTEX";
        /// <summary>
        /// Kept in a static field so the Mutex object stays reachable, and its ownership lasts, for
        /// the rest of the process.
        /// </summary>
        private static Mutex mutex = null;

        /// <summary>
        /// A fixed culture for every case-insensitive comparison here, so matching IDs and states
        /// does not change with the user's regional settings.
        /// </summary>
        private static CultureInfo EN_US_CI = new CultureInfo("en-US");

        /// <summary>
        /// NO_ACCESS skips uploading for this run; any other value lets process decide whether to
        /// probe the heartbeat URL first.
        /// </summary>
        private enum SERVER_ACCESS_STATE : byte { NO_ACCESS = 0, NEED_TO_CHECK, HAS_ACCEESS };

        /// <summary>
        /// Besides guarding process, this decides the request limit in loadConfigParams: with
        /// MaxReqNum 10, the first load gives the Transporter 10, and a reload after initialization
        /// gives it 9.
        /// </summary>
        private bool mIsInitialized = false;
        private String mCeeLang = null;
        private String mCeeCountry = null;
        private String mCeeUUID = null;
        private String mCeeTAPICountryId = null;
        private String mCeeOS = null;

        private LaunchManager mLaunchManager = null;
        private CeeConfigHelper mConfigurator = null;
        private Transporter mTransporter = null;

        /// <summary>
        /// Maps each ClientInfo to its Repository; a client whose Repository constructor threw is
        /// left out entirely.
        /// </summary>
        private Hashtable mClients;

        /// <summary>
        /// Set at load time to now plus ScheduleInterval days, or to now when the interval is zero
        /// or negative; it is used both to decide and to time the next scheduled task.
        /// </summary>
        private DateTime mNextRunDate;
        private bool mHasUpdatedConfig = false;
        private bool mIsAllowedToSend = false;
        /// <summary>
        /// Sent as a short date string with every payload in processClientRepositories.
        /// </summary>
        private DateTime mConfigTimestamp = DateTime.MinValue;
        private string mExeParams = null;
        private bool mCompress = false;
        private string mServiceURL = null;
        private string mHeartBitURL = null;
       
        public CEEMENTManager()
        {
        }

        /// <summary>
        /// The return value becomes the exit code; it is 1 only when an isenabled query finds the
        /// product with state on, and 0 in every other case, errors included.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            //set the return status
            int retStatus = 0;

            try {
                // The query form is "<product ID> isenabled", matched case-insensitively; this
                // branch takes no mutex, so it can run while an upload run is active.
                if (args.Length == 2 && string.Compare(args[1], ISENABLED_ID, true, EN_US_CI) == 0) {
                    string ProdId = args[0];
                    CeeConfig config = CeeConfig.Default;
                    bool foundProd = false;
                    ClientInfo cInfo = null;

                    retStatus = 0;
                    // The foundProd test in the loop condition stops the scan at the first
                    // matching ID; an ID not in the list leaves retStatus at 0.
                    for (int i = 0; i < config.ClientInfoList.Count && foundProd == false; i++) {
                        cInfo = config.ClientInfoList[i];
                        if (string.Compare(cInfo.ID, ProdId, true, EN_US_CI) == 0) {
                            if (string.Compare(cInfo.State, CEEMENT_ON_STATE, true, EN_US_CI) == 0) {
                                retStatus = 1;
                            } else {
                                retStatus = 0;
                            }
                            foundProd = true;
                        }
                    }
                } else if (!(args.Length > 0)) {
                    LoggingUtil.writeLineError("Invalid usage");
                } else if (isRunning()) {
                    LoggingUtil.writeLineError("Another instance is already running.");
                } else {
                    String launchId = args[0];

                    //Instantiate the CEE Manager
                    LoggingUtil.writeLineInfo("Instantiating CEEMENT manager");
                    CEEMENTManager ceeManager = new CEEMENTManager();

                    //if this was not a remove event
                    if (string.Compare(launchId, UNINSTALL_LAUNCH_ID, true, EN_US_CI) != 0) {
                        //Initialize the manager
                        ceeManager.initialize();

                        //Process the event
                        LoggingUtil.writeLineInfo("Processing CEEMENT request for :" + launchId);
                        // Failures in initialize, including wrapped InitExceptions, reach the
                        // catch below, so process is never reached on a failed start.
                        ceeManager.process(launchId);
                    } else {
                        ceeManager.cleanup();
                    }
                }
            } catch (Exception e) {
                // Any exception is only logged; retStatus stays at its current value, which is 0
                // on every non-query path.
                LoggingUtil.writeLineError(e.Message);
            }
            return retStatus;
        }

        /// <summary>
        /// Cancels both job kinds by their IDs; repositories and stored settings are left
        /// untouched.
        /// </summary>
        public void cleanup()
        {
            LoggingUtil.writeLineInfo("start cleaning up");

            LaunchManager lm = new LaunchManager();
            LoggingUtil.writeLineInfo("removing tasks from scheduler and bits");
            lm.cancelAll(ON_CONNECT_LAUNCH_ID, ON_SCHEDULE_LAUNCH_ID);
            LoggingUtil.writeLineInfo("cleaning done");
        }

        /// <summary>
        /// Reads the profile, then loads settings; only ProfileException and ConfiguratorException
        /// are wrapped in InitException, and other exceptions pass through unchanged.
        /// </summary>
        public void initialize()
        {
            CEEMENTProfile profile = new CEEMENTProfile();

            try {
                this.mLaunchManager = new LaunchManager();
                this.mConfigurator = new CeeConfigHelper();

                //Get the CEEMENT Profile
                mCeeUUID = profile.getUUID();
                mCeeTAPICountryId = profile.getTAPICountryId();

                // The code is expected to hold a two-letter language at positions 0-1 and a
                // two-letter country at 3-4: "en-US" gives "en" and "us"; anything shorter than
                // five characters makes Substring throw.
                String langCountryCode = profile.getUserLangCountryCode();
                mCeeLang = langCountryCode.Substring(0, 2).ToLower();
                mCeeCountry = langCountryCode.Substring(3, 2).ToLower();
                
                mCeeOS = CEEMENTProfile.getOperationSystem();

                LoggingUtil.writeLineInfo("profile=" + mCeeUUID + "|" + mCeeLang + "|" + mCeeCountry + "|" + mCeeTAPICountryId + "|" + mCeeOS);

                //Get latest configuration parameters
                loadConfigParams();

                //allow processing events
                this.mIsInitialized = true;
            } catch (ProfileException e) {
                throw new InitException("Error getting profile: " + e.Message);
            } catch (ConfiguratorException e) {
                throw new InitException("Error occured while initialization: " + e.Message );
            }
        }
        
        /// <summary>
        /// Decides from the launch ID and the pending on-connect job whether the server may be
        /// reached. It then fetches fresh settings, uploads, prunes, and schedules the follow-up
        /// jobs.
        /// </summary>
        public void process(string launchId)
        {
            LoggingUtil.writeLineInfo("start processing...launched by " + launchId);
                        
            if (!this.mIsInitialized)
                throw new Exception("CEEMENTManager must be initialized first");
            
            // Goes ahead only if at least one repository was created and the launch ID is an
            // internal job ID or a known client ID.
            if ( mClients.Count > 0 && isValidClient(launchId) == true )
            {
                bool CheckOnSchedule = false;
                bool CheckOnConnect = false;

                // Because loadConfigParams puts mNextRunDate in the future whenever
                // ScheduleInterval is positive, this is normally true then and false for an
                // interval of zero or less.
                if (DateTime.Now < mNextRunDate)
                    CheckOnSchedule = true;

                // Any launch other than the scheduled task drops the existing scheduled task; it
                // is added back near the end if CheckOnSchedule holds.
                if (string.Compare(launchId, ON_SCHEDULE_LAUNCH_ID, true, EN_US_CI) != 0)
                {
                    //remove the schedule task
                    LoggingUtil.writeLineInfo("Remove scheduled task");
                    bool result = mLaunchManager.cancelOnScheduler(ON_SCHEDULE_LAUNCH_ID);
                    LoggingUtil.writeLineInfo("result of removing scheduled task: " + result);
                }

                SERVER_ACCESS_STATE serverAccessState;

                // When the on-connect job itself launched the run, that job is cancelled and not
                // re-added later, and the server is probed before sending.
                if (string.Compare(launchId, ON_CONNECT_LAUNCH_ID, true, EN_US_CI) == 0) {
                    //remove the connect task
                    LoggingUtil.writeLineInfo("Clean up OnConnect task");
                    int errorCode = 0;
                    string errorDescription = null;
                    this.mLaunchManager.cancelOnConnect(ON_CONNECT_LAUNCH_ID, ref errorDescription, ref errorCode);
                    serverAccessState = SERVER_ACCESS_STATE.NEED_TO_CHECK;
                    LoggingUtil.writeLineInfo("Overwriting ServerAccessState : SERVER_ACCESS_STATE.NEED_TO_CHECK");
                    CheckOnConnect = false;
                } else if (this.mLaunchManager.hasOnConnect(ON_CONNECT_LAUNCH_ID) ) {
                    LoggingUtil.writeLineInfo("There's OnConnect job. Removing the job...");
                    int errorCode = 0;
                    string errorDescription = null;

                    serverAccessState = SERVER_ACCESS_STATE.NO_ACCESS;
                    if (this.mLaunchManager.cancelOnConnect(ON_CONNECT_LAUNCH_ID, ref errorDescription, ref errorCode)) {
                        CheckOnConnect = true;
                    } else {
                        CheckOnConnect = false;
                    }
                } else {
                    serverAccessState = SERVER_ACCESS_STATE.NEED_TO_CHECK;  
                }

                if (mIsAllowedToSend == true) {
                    if (serverAccessState != SERVER_ACCESS_STATE.NO_ACCESS) {
                        LoggingUtil.writeLineInfo("start processing repositories...");

                    // Only HAS_ACCEESS skips the heartbeat probe; NEED_TO_CHECK makes
                    // getLatestConfig check reachability first.
                    bool bCheckConn = false;
                        if( serverAccessState == SERVER_ACCESS_STATE.HAS_ACCEESS ) {
                            bCheckConn = false;
                        } else {
                            bCheckConn = true;
                        }

                        //request configuration parameters
                        if (getLatestConfig(bCheckConn, out CheckOnConnect) == true) {
                            //foreach client - get a payload, send it and move to next payload
                            processClientRepositories();
                        } else {
                            LoggingUtil.writeLineInfo("Unable to update the config params");
                        }

                    } else {
                        LoggingUtil.writeLineInfo("Can't access to the server so stop processing repositores");
                    }
                } else {
                    LoggingUtil.writeLineWarning("CEEMENT client not allowed to send data");
                }

                //clean up the repositories
                cleanRepositories();

                // mIsAllowedToSend may have changed here, because getLatestConfig reloads settings
                // received from the server.
                if(mIsAllowedToSend == true) {
                    //Check on Schedule, Create a OnSchedule schedule task
                    if (CheckOnSchedule == true) {
                        LoggingUtil.writeLineInfo("adding OnSchedule job");
                        bool success = mLaunchManager.launchOnScheduler(ON_SCHEDULE_LAUNCH_ID, mNextRunDate, mExeParams);
                        LoggingUtil.writeLineInfo("result of adding OnSchedule job: " + success);
                    }
                    // Not re-added when the on-connect job launched this run, so it cannot
                    // re-register itself.
                    if (CheckOnConnect == true && string.Compare(launchId, ON_CONNECT_LAUNCH_ID, true, EN_US_CI) != 0) {
                        LoggingUtil.writeLineInfo("adding OnConnect job");
                        bool success = mLaunchManager.launchOnConnect(ON_CONNECT_LAUNCH_ID, mHeartBitURL, mExeParams);
                        LoggingUtil.writeLineInfo("result of adding OnConnect job: " + success);
                    }
                }
            } else {
                LoggingUtil.writeLineWarning("Invalid client");
            }
        }        

        /// <summary>
        /// WaitOne with a zero timeout returns at once. Success means this process now owns the
        /// mutex, and it is never released explicitly, so it is held until exit.
        /// </summary>
        private static bool isRunning()
        {
            mutex = new Mutex(false, MUTEX_NAME);
            if (mutex.WaitOne(0, false))
                return false;
            else
                return true;
        }

        /// <summary>
        /// Sends the first pending payload of the first enabled client and treats the server reply
        /// as new settings. It returns true only when those settings were stored and reloaded.
        /// </summary>
        private bool getLatestConfig(bool bCheckConn, out bool bAddOnConnectJob)
        {
            XmlNode node = null;
            Repository repository = null;
            ClientInfo key = null;
            XmlNode payloadNode = null;
            bool bResult = false;
            Transporter.SendStatus sendStatus;

            bAddOnConnectJob = false;

            // Hashtable enumeration order is not defined, so which client supplies this first
            // payload is not fixed.
            foreach (Object tempKey in mClients.Keys) {
                //Get the repository
                key = (ClientInfo)tempKey;
                repository = (Repository)mClients[key];
                
                if (string.Compare(key.State, CEEMENT_ON_STATE, true, EN_US_CI) == 0) {
                    // A client with nothing pending is passed over, and the next enabled client is
                    // tried.
                    payloadNode = repository.getNextPayload();
                    if (payloadNode != null) {
                        LoggingUtil.writeLineInfo("Ceement has data to send for " + key.ID + " so get latest config from the server");

                        if (bCheckConn == true) {
                            //check connection to the server
                            if (Transporter.CanAccessServer(mHeartBitURL) == false) {
                                LoggingUtil.writeLineInfo("Can't access the server at location " + mHeartBitURL
                                    + " Stop processing repositories");
                                bAddOnConnectJob = true;
                                bResult = false;
                                return bResult;
                            }
                        }

                        LoggingUtil.writeLineInfo("Sending a request to get latest configuration parameters");
                        // The timestamp here is today's midnight in ticks, unlike
                        // processClientRepositories, which sends the stored settings date.
                        sendStatus = mTransporter.SendData(payloadNode, ref node, mCompress, getCurrentTimeStamp());
                        switch (sendStatus) {
                            case Transporter.SendStatus.eOK:
                                //delete the file that's sent to the server
                                repository.deleteCurrFile();
                                if (node != null) {
                                    LoggingUtil.writeLineInfo("Recieved latest config from the server: " + node.OuterXml);

                                    //retrieve the configuration params
                                    try {
                                        // Only the first child of the reply node is applied;
                                        // loadConfigParams then rebuilds mClients, mTransporter
                                        // and the flags from the updated settings.
                                        CeeConfigHelper.UpdateCeeConfig(node.ChildNodes[0]);
                                        //Reset the configuration parameters
                                        loadConfigParams();
                                        LoggingUtil.writeLineInfo("Done getting latest configuration parameters");
                                        bResult = true;
                                    } catch (ConfiguratorException ce) {
                                        LoggingUtil.writeLineError("Error while updating config params: " + ce.Message);
                                        bResult = false;
                                    }
                                    return bResult;
                                } else {
                                    LoggingUtil.writeLineInfo("Server didn't return any config parameters");
                                    bResult = false;
                                    return bResult;
                                }
                            // Any of these three failures ends the lookup with false, so
                            // processClientRepositories does not run.
                            case Transporter.SendStatus.eCOMMUNICATION_ERROR:
                            case Transporter.SendStatus.eSERVER_ERROR:
                            case Transporter.SendStatus.eOVERLIMIT_ERROR:
                                LoggingUtil.writeLineWarning("Failed to send data. Stopping processing repositories");
                                bResult = false;
                                return bResult;
                        }
                    }
                } else {
                    LoggingUtil.writeLineWarning("Skipping client, " + key.ID + ": not allowed to send data");
                }
                
                //if we can't send data -- stop sending data
                if (mIsAllowedToSend == false)
                    break;
            }

            // Reached when no enabled client had a payload, or when sending was switched off;
            // returning false also skips the full upload.
            LoggingUtil.writeLineWarning("No data to send");

            bResult = false;
            return bResult;
        }

        /// <summary>
        /// Drains each enabled client's repository one payload at a time. A communication or
        /// over-limit failure aborts the whole run.
        /// </summary>
        private void processClientRepositories()
        {
            XmlNode node = null;
            Repository repository = null;
            ClientInfo key = null;
            XmlNode payloadNode = null;
            Transporter.SendStatus sendStatus;
            // Counted across all clients, not per client.
            int nErrorCount = 0;

            foreach( Object tempKey in mClients.Keys ) {
                key = (ClientInfo)tempKey;
                //Get the repository
                repository = (Repository)mClients[key];
                if (string.Compare(key.State, CEEMENT_ON_STATE, true, EN_US_CI) == 0) {
                    LoggingUtil.writeLineInfo("Start processing data for " + key.ID);
                    payloadNode = repository.getNextPayload();
                    while (payloadNode!=null) {
                        switch (sendStatus = mTransporter.SendData(payloadNode, ref node, mCompress, mConfigTimestamp.ToShortDateString())) {
                            case Transporter.SendStatus.eOK:
                                LoggingUtil.writeLineInfo("Sent payload");
                                repository.deleteCurrFile();
                                payloadNode = repository.getNextPayload();
                                break;
                            case Transporter.SendStatus.eSERVER_ERROR:
                                nErrorCount++;
                                LoggingUtil.writeLineWarning("Server returned ERROR: error count=" + nErrorCount);
                                // Server errors one to three move on to the next payload; the
                                // fourth ends the run. With errors on payloads 1, 2, 3 and 4, the
                                // loop returns on payload 4.
                                if (nErrorCount <= 3) {
                                    payloadNode = repository.getNextPayload();
                                } else {
                                    LoggingUtil.writeLineWarning("Server already returned an error " + 3 + " times: stop sending data.");
                                    return;
                                }
                                break;
                            case Transporter.SendStatus.eCOMMUNICATION_ERROR:
                            case Transporter.SendStatus.eOVERLIMIT_ERROR:
                                LoggingUtil.writeLineWarning("Failed to send data. Stopping processing repositories");
                                return;
                        }
                    }
                } else {
                    LoggingUtil.writeLineWarning("Client, " + key.ID + ", not allowed to send data");
                }

                //if we can't send data -- stop sending data
                if (mIsAllowedToSend == false)
                    break;
            }
        }
        /// <summary>
        /// Calls cleanup on every repository, including clients whose state is not on.
        /// </summary>
        private void cleanRepositories()
        {
            LoggingUtil.writeLineInfo("start cleaning repositories");
            Repository repository = null;
            ClientInfo key = null;

            foreach( Object tempKey in mClients.Keys ) {
                key = (ClientInfo)tempKey;
                repository = (Repository)mClients[key];
                repository.cleanup();
            }
        }

        private void loadConfigParams()
        {
            CeeConfig config = CeeConfig.Default;

            LoggingUtil.writeLineInfo("Loading configuration parameters [" + CeeConfigHelper.getCeeConfigString(config) + "]");

            // With ExpiryDay 100, expiryDate is 100 days before now; it is passed to the
            // FileReader as its date cutoff.
            TimeSpan expiryPeriod = TimeSpan.FromDays(config.ExpiryDay);

            DateTime expiryDate = DateTime.Now.Subtract(expiryPeriod);

            // A zero or negative interval leaves the next run at the load moment, which is already
            // past by the time process compares it.
            if (config.ScheduleInterval > 0)
                mNextRunDate = DateTime.Now.AddDays(config.ScheduleInterval);
            else
                mNextRunDate = DateTime.Now;

            mHeartBitURL = config.HeartBitURL;
            mServiceURL = config.ServiceURL;
            int nMaxReq = 0;
            if (this.mIsInitialized)
                nMaxReq = config.MaxReqNum - 1;
            else
                nMaxReq = config.MaxReqNum;

            // Replaced on every load, so a reload after the server reply also picks up changed
            // URLs and the reduced request limit.
            mTransporter = new Transporter(mCeeUUID, mCeeLang, mCeeCountry, mCeeTAPICountryId, mServiceURL, nMaxReq, mCeeOS);

            // One FileReader instance is shared by all repositories built below.
            FileReader freader = new FileReader(VALID_FILE_EXT, expiryDate, config.MaxFileSize, true);

            ClientInfoList clientList = config.ClientInfoList;
            mClients = new Hashtable();
            Repository rep = null;
            // A failing client is logged and skipped; the loop keeps going, and later
            // isValidClient will not match that client's ID.
            foreach( ClientInfo cp in clientList) {
                try {
                    rep = new Repository(cp.RepositoryPath, freader, config.MaxRepoSize);
                    this.mClients.Add(cp, rep);
                } catch (Exception e) {
                    LoggingUtil.writeLineError("Error occured while creating a repository for " + cp.ID + ": " + e.Message);
                }
            }

            mConfigTimestamp = config.TimeStamp;

            // Sending is allowed only when CeeState equals "on", ignoring case.
            if (string.Compare(config.CeeState, CEEMENT_ON_STATE, true, EN_US_CI) == 0)
                mIsAllowedToSend = true;
            else
                mIsAllowedToSend = false;

            // Any positive Compress turns compression on; zero or a negative value turns it off.
            mCompress = (config.Compress > 0 ) ? true : false;

            LoggingUtil.writeLineInfo("Done loading configuration parameters");
        }

        /// <summary>
        /// The two internal job IDs are always accepted. Any other ID must match, ignoring case, a
        /// client that has a repository in mClients; that client's state is not checked here.
        /// </summary>
        private bool isValidClient(string launchId)
        {
            bool bFoundClient = false;

            if (string.Compare(launchId, ON_CONNECT_LAUNCH_ID, true, EN_US_CI) == 0 || string.Compare(launchId, ON_SCHEDULE_LAUNCH_ID, true, EN_US_CI) == 0)
            {
                bFoundClient = true;
            }
            else
            {
                ClientInfo key = null;

                foreach (Object tempKey in mClients.Keys)
                {
                    key = (ClientInfo)tempKey;
                    if (string.Compare(launchId, key.ID, true, EN_US_CI) == 0)
                        bFoundClient = true;

                    if (bFoundClient == true)
                        break;
                }
            }

            return bFoundClient;
        }

        /// <summary>
        /// Builds a fixed payload asking for a sync and returns its root element; the node stays
        /// owned by the XmlDocument created here.
        /// </summary>
        private XmlNode generateCeeRequest()
        {
            //<session-tracking-info appName="CEE">
            // <attribute name="sync" value="1"/>
            //</session-tracking-info>

            StringBuilder payloadBuffer = new StringBuilder();
            payloadBuffer.Append("<payload>");
            payloadBuffer.Append("<session-tracking-info appName=\"CEE\">").Append("<attribute name=\"sync\" value=\"1\"/>").Append("</session-tracking-info>");
            payloadBuffer.Append("</payload>");

            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(payloadBuffer.ToString());

            XmlNodeList nodeList = xDoc.GetElementsByTagName("payload");
            return nodeList[0];
        }

        /// <summary>
        /// DateTime.Today.Ticks counts 100-nanosecond intervals up to local midnight, so every call
        /// on the same day returns the same string.
        /// </summary>
        private string getCurrentTimeStamp()
        {
            return Convert.ToString(DateTime.Today.Ticks);
        }
    }
}
