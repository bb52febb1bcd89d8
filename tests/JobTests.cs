/*
 * End-to-end tests that launch the manager through Machine, each in a fresh temporary home, and
 * check what a run leaves behind: files in the repository, requests in the received folder, job
 * files and the lines added to the log. The assembly attribute makes the tests run one at a time.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace com.hp.btb.cee.tests
{
	public class JobTests
	{
		/// <summary>
		/// Five minutes is far inside the expiry period, so payloads of this age pass the date
		/// check.
		/// </summary>
		private static readonly TimeSpan NEW = TimeSpan.FromMinutes(5);
		/// <summary>
		/// Its suffix matches the username tester that Machine puts in the environment.
		/// </summary>
		private const string SCHEDULE_JOB = "HPCeeScheduleFortester";

		[Fact]
		public void IsEnabledAnswersByTheClientList()
		{
			Machine machine = new Machine();
			string log;
			// The exit code is the answer: 1 for a product in the client list, 0 for an unknown
			// one.
			Assert.Equal(1, machine.Start(out log, null, "", "advisor", "isenabled"));
			Assert.Equal(0, machine.Start(out log, null, "", "nosuchproduct", "isenabled"));
		}

		[Fact]
		public void ClientLaunchSendsPayloadsAndScheduledRelaunchSendsWhatWaits()
		{
			Machine machine = new Machine();
			string log;
			machine.Payload("one.cee", NEW);
			machine.Payload("two.cee", NEW);

			Assert.Equal(0, machine.Start(out log, null, "", "advisor"));
			// The launch empties the repository, and each payload becomes one request file.
			Assert.Empty(Directory.GetFiles(machine.AdvisorRepository));
			string[] requests = Directory.GetFiles(machine.Received);
			Assert.Equal(2, requests.Length);
			foreach (string request in requests)
				Assert.Contains("<client-info ceement-version=", File.ReadAllText(request));
			// Both requests are read together because the directory listing order is not fixed.
			Assert.Contains("id=\"one.cee\"", File.ReadAllText(requests[0]) + File.ReadAllText(requests[1]));
			string job = File.ReadAllText(machine.JobFile("scheduler", SCHEDULE_JOB));
			// The job file holds the command line and then the date thirty days from today, in the
			// same format as the config timestamp.
			Assert.Contains("CEEMENTManager.exe " + SCHEDULE_JOB + "\n" + DateTime.Now.AddDays(30).ToString("yyyy-MM-dd"), job);

			machine.Payload("three.cee", NEW);
			// A relaunch by job name sends what was added since the last run and leaves the job in
			// place.
			Assert.Equal(0, machine.Start(out log, null, "", SCHEDULE_JOB));
			Assert.Empty(Directory.GetFiles(machine.AdvisorRepository));
			Assert.Equal(3, Directory.GetFiles(machine.Received).Length);
			Assert.True(File.Exists(machine.JobFile("scheduler", SCHEDULE_JOB)));
		}

		[Fact]
		public void ProfileIdStaysAndMissingCountryStopsTheLaunch()
		{
			Machine machine = new Machine();
			string first, second;
			machine.Start(out first, null, "", "advisor");
			machine.Start(out second, null, "", "advisor");
			// The profile shows a 36-character id, then the language, the country and telephone
			// country code 1.
			Regex profile = new Regex(@"profile=([0-9a-f-]{36})\|en\|us\|1\|");
			Assert.True(profile.IsMatch(first), first);
			// The id is created on the first run and read back on the second, so both logs show
			// the same value.
			Assert.Equal(profile.Match(first).Groups[1].Value, profile.Match(second).Groups[1].Value);

			Machine unseeded = new Machine();
			string log;
			string payload = unseeded.Payload("one.cee", NEW);
			// This run skips the seeding done by the start stub, so the International key is
			// missing; the launch stops before sending and the payload stays.
			unseeded.Mono(out log, "advisor");
			Assert.Contains("Error getting profile: Missing key HKEY_CURRENT_USER\\Control Panel\\International", log);
			Assert.True(File.Exists(payload));
		}

		[Fact]
		public void ServerConfigIsInForceNextRunAndBadValueChangesNothing()
		{
			Machine machine = new Machine();
			string log;
			machine.Payload("one.cee", NEW);
			machine.Start(out log, null, "state=on nextrunday=7 maxreqnum=5 ceement-config-timestamp=2026-12-01", "advisor");
			Assert.Contains("ScheduleInterval=7", log);

			machine.Payload("two.cee", NEW);
			// A non-number for maxreqnum is rejected, and the next run's log shows that the
			// earlier values are still in force.
			machine.Start(out log, null, "maxreqnum=abc", "advisor");
			Assert.Contains("Error while updating config params: Invalid maxreqnum: abc", log);

			machine.Payload("three.cee", NEW);
			// The settings logged here are the ones saved before this run, with CeeState still on,
			// so state=off takes effect only on the next launch.
			machine.Start(out log, null, "state=off", "advisor");
			Assert.Contains("[CeeState=on|Compress=1|ExpiryDay=100|MaxFileSize=100|MaxRepoSize=1000|MaxReqNum=5|ScheduleInterval=7|TimeStamp=2026-12-01"
				+ "|ServiceURL=http://ceement.example/CeementWA/ceement_request.do|HeartBitURL=http://ceement.example/CeementWA/index.jsp"
				+ "|EasySetup=on|advisor=on|advisor3.3=on|TCS=on|CFASL=on|HealthCheck=on|HealthCheck2=on|HPSupportFramework=on|HPSF=on|advisor3.4=on|HPAUTO=on]", log);

			string payload = machine.Payload("four.cee", NEW);
			machine.Start(out log, null, "", "advisor");
			// With the state off, nothing is sent: the payload stays and the received count
			// remains three.
			Assert.Contains("CEEMENT client not allowed to send data", log);
			Assert.True(File.Exists(payload));
			Assert.Equal(3, Directory.GetFiles(machine.Received).Length);
		}

		[Fact]
		public void HousekeepingDeletesExpiredOversizeAndUnreadableFilesAndOldestOverTheCap()
		{
			Machine machine = new Machine();
			string log;
			machine.Payload("expired.cee", TimeSpan.FromDays(200));
			machine.Payload("oversize.cee", TimeSpan.FromDays(3), 150 * 1024);
			string notXml = Path.Combine(machine.AdvisorRepository, "notxml.cee");
			File.WriteAllText(notXml, "not xml");
			File.SetLastWriteTime(notXml, DateTime.Now.AddDays(-2));
			// Eleven files of 99 KB hold more than the 1000 KB cap: the oldest goes.
			for (int i = 0; i < 11; i++)
				machine.Payload("valid" + i + ".cee", TimeSpan.FromHours(30 - i), 99 * 1024 - 60);

			// A dead proxy means nothing is sent, so only housekeeping changes the repository: 200
			// days exceeds ExpiryDay 100 and 150 KB exceeds MaxFileSize 100 KB.
			machine.Start(out log, Machine.DEAD_PROXY, "", "advisor");
			Assert.Contains("expired.cee: status=EXPIRED", log);
			Assert.Contains("oversize.cee: status=OVERLIMIT", log);
			Assert.Contains("notxml.cee: status=invalid content", log);
			// Fourteen files minus three rejected and the oldest removed over the cap leaves ten,
			// and valid0 at 30 hours is the oldest.
			Assert.Equal(10, Directory.GetFiles(machine.AdvisorRepository).Length);
			Assert.False(File.Exists(Path.Combine(machine.AdvisorRepository, "valid0.cee")));
		}

		[Fact]
		public void UnreachableServerAddsOnConnectJobAndItsRelaunchSends()
		{
			Machine machine = new Machine();
			string log;
			string payload = machine.Payload("one.cee", NEW);
			// Port 9 makes the server unreachable, so the payload stays and a connection job
			// naming the heartbeat address is created.
			machine.Start(out log, Machine.DEAD_PROXY, "", "advisor");
			Assert.True(File.Exists(payload));
			Assert.Contains("HPCeeConnect\nhttp://ceement.example/CeementWA/index.jsp", File.ReadAllText(machine.JobFile("bits", "HPCeeConnect")));

			// Relaunched under the connect job's name, the run sends the payload and removes its
			// own job file.
			machine.Start(out log, null, "", "HPCeeConnect");
			Assert.False(File.Exists(machine.JobFile("bits", "HPCeeConnect")));
			Assert.False(File.Exists(payload));
			Assert.Single(Directory.GetFiles(machine.Received));
		}

		[Fact]
		public void UninstallRemovesBothJobs()
		{
			Machine machine = new Machine();
			string log;
			machine.Payload("one.cee", NEW);
			// One unreachable run leaves both jobs installed.
			machine.Start(out log, Machine.DEAD_PROXY, "", "advisor");
			Assert.True(File.Exists(machine.JobFile("bits", "HPCeeConnect")));
			Assert.True(File.Exists(machine.JobFile("scheduler", SCHEDULE_JOB)));

			machine.Start(out log, null, "", "uninstall");
			Assert.False(File.Exists(machine.JobFile("bits", "HPCeeConnect")));
			Assert.False(File.Exists(machine.JobFile("scheduler", SCHEDULE_JOB)));
		}

		[Fact]
		public void ServerRequestCapKeepsWhatIsOver()
		{
			Machine machine = new Machine();
			string log;
			machine.Payload("one.cee", TimeSpan.FromMinutes(3));
			machine.Payload("two.cee", TimeSpan.FromMinutes(2));
			string third = machine.Payload("three.cee", TimeSpan.FromMinutes(1));
			// maxreqnum=2 caps the requests per run: the two oldest are sent and the newest,
			// three.cee, stays.
			machine.Start(out log, null, "maxreqnum=2", "advisor");
			Assert.Equal(2, Directory.GetFiles(machine.Received).Length);
			Assert.Equal(new[] { third }, Directory.GetFiles(machine.AdvisorRepository));
		}

		[Fact]
		public void BadLaunchesAreLogged()
		{
			Machine machine = new Machine();
			string log;
			// Launching with no arguments gives a usage error, and an unknown client name gives a
			// different one.
			machine.Start(out log, null, "");
			Assert.Contains("Invalid usage", log);
			machine.Start(out log, null, "", "nosuchclient");
			Assert.Contains("Invalid client", log);
		}
	}
}
