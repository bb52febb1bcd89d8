using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace com.hp.btb.cee.tests
{
	/// <summary>
	/// A user's machine of its own, in a temporary home: runs CEEMENTManager.exe through stubs/start
	/// as a client product does, and reads what it leaves behind.
	/// </summary>
	public class Machine
	{
		public const string DEAD_PROXY = "http://127.0.0.1:9/";
		public static readonly string Root = findRoot(AppDomain.CurrentDomain.BaseDirectory);
		public readonly string Home = Path.Combine(Path.GetTempPath(), "ceement-" + Guid.NewGuid().ToString("N"));

		public Machine()
		{
			Directory.CreateDirectory(AdvisorRepository);
		}

		public string AdvisorRepository { get { return Path.Combine(Home, "AppData/Roaming/mellador/HPAdvisor/cee"); } }
		public string Received { get { return Path.Combine(Home, "received"); } }
		public string LogFile { get { return Path.Combine(Home, "ProgramData/MellaDor/SDP/ceement.log"); } }

		public string JobFile(string kind, string name)
		{
			return Path.Combine(Home, "jobs", kind, name);
		}

		/// <summary>
		/// A payload file in the advisor's repository, last written the given age ago.
		/// </summary>
		public string Payload(string name, TimeSpan age, int padding = 0)
		{
			string path = Path.Combine(AdvisorRepository, name);
			File.WriteAllText(path, "<data><payload><item id=\"" + name + "\">" + new string('x', padding) + "</item></payload></data>");
			File.SetLastWriteTime(path, DateTime.Now - age);
			return path;
		}

		/// <summary>
		/// stubs/start with the arguments; proxy null lets it start the server stand-in with config.
		/// Returns the exit code; log holds what this run added to ceement.log.
		/// </summary>
		public int Start(out string log, string proxy, string config, params string[] args)
		{
			return Run(out log, "bash", Path.Combine(Root, "stubs/start") + " " + string.Join(" ", args), proxy, config);
		}

		/// <summary>
		/// mono CEEMENTManager.exe directly, without what stubs/start seeds.
		/// </summary>
		public int Mono(out string log, params string[] args)
		{
			string exe = Path.Combine(Root, "src/bin/Release/net48/CEEMENTManager.exe");
			return Run(out log, "mono", exe + " " + string.Join(" ", args), DEAD_PROXY, "", "MONO_IOMAP", "all", "LANG", "en_US.UTF-8");
		}

		private int Run(out string log, string fileName, string arguments, string proxy, string config, params string[] extra)
		{
			ProcessStartInfo info = new ProcessStartInfo(fileName, arguments);
			info.UseShellExecute = false;
			info.Environment["HOME"] = Home;
			info.Environment["USERPROFILE"] = Home;
			info.Environment["PROGRAMDATA"] = Path.Combine(Home, "ProgramData");
			info.Environment["appdata"] = Path.Combine(Home, "AppData/Roaming");
			info.Environment["programdata"] = Path.Combine(Home, "ProgramData");
			info.Environment["username"] = "tester";
			info.Environment["CEEUTIL_JOBS"] = Path.Combine(Home, "jobs");
			info.Environment["CEEMENT_RECEIVED"] = Received;
			info.Environment["CEEMENT_CONFIG"] = config;
			info.Environment["http_proxy"] = proxy ?? "";
			info.Environment.Remove("XDG_DATA_HOME");
			info.Environment.Remove("no_proxy");
			for (int i = 0; i + 1 < extra.Length; i += 2)
				info.Environment[extra[i]] = extra[i + 1];

			long logLength = File.Exists(LogFile) ? new FileInfo(LogFile).Length : 0;
			using (Process process = Process.Start(info))
			{
				if (!process.WaitForExit(120000))
				{
					process.Kill();
					throw new TimeoutException(fileName + " " + arguments);
				}
				log = "";
				if (File.Exists(LogFile))
				{
					byte[] bytes = File.ReadAllBytes(LogFile);
					log = Encoding.UTF8.GetString(bytes, (int)logLength, bytes.Length - (int)logLength);
				}
				return process.ExitCode;
			}
		}

		private static string findRoot(string dir)
		{
			while (!File.Exists(Path.Combine(dir, "stubs/start")))
				dir = Path.GetDirectoryName(dir.TrimEnd('/'));
			return dir;
		}
	}
}
