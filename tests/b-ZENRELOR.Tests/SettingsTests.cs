/*
 * Covers the settings window and the shutter add-in path. get_list must pick out the one add-in
 * DLL. A small TCP listener on the loopback address receives the add-in's commands, so
 * Virtual_shutter, actualrelease and exShutter can be checked against what it records. Keep puts
 * the user's add-in settings file back after each of those tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace mivoTro.Tests
{
	public class SettingsTests
	{
		[Fact]
		public void SettingsWindowWritesWhatItShows()
		{
			using (Focuser f = new Focuser())
			{
				settingform s = new settingform(f);
				s.Show();
				// The window starts from the current settings. The values set below reach
				// PCset.current only when OK is clicked, and OK also hides the window.
				Assert.Equal(f.PCset.current.Hdev, (int)TestSetup.Find<NumericUpDown>(s, "Hdev").Value);
				TestSetup.Find<ComboBox>(s, "slicelevel").SelectedIndex = 2;
				TestSetup.Find<NumericUpDown>(s, "Hdev").Value = 5;
				TestSetup.Find<NumericUpDown>(s, "errorlimit").Value = 7.5M;
				TestSetup.Find<TextBox>(s, "p_ID").Text = "0002";
				TestSetup.Find<Button>(s, "scopecolor").BackColor = System.Drawing.Color.FromArgb(1, 2, 3);
				TestSetup.Find<ComboBox>(s, "releaseAddin").SelectedItem = "none";
				TestSetup.Find<Button>(s, "OK").PerformClick();
				PCsettings cs = f.PCset.current;
				Assert.Equal(2, cs.slicelevel);
				Assert.Equal(5, cs.Hdev);
				Assert.Equal(7.5, cs.errorlimit);
				Assert.Equal("0002", cs.p_ID);
				// The colour is kept as its three components.
				Assert.Equal(new[] { 1, 2, 3 }, cs.scopecolor);
				Assert.Equal("none", cs.releaseAddin);
				Assert.False(s.Visible);
			}
		}

		[Fact]
		public void GetListFindsOnlyTheAddin()
		{
			string bin = Path.GetDirectoryName(typeof(Focuser).Assembly.Location);
			string folder = Path.Combine(Path.GetTempPath(), "addins-" + Guid.NewGuid());
			Directory.CreateDirectory(folder);
			foreach (string dll in new[] { "forb-SGRp.dll", "AddinsWrapper.dll", "System.Memory.dll" })
				File.Copy(Path.Combine(bin, dll), Path.Combine(folder, dll));
			// A four-byte file that cannot be an assembly, which get_list must skip without
			// failing.
			File.WriteAllBytes(Path.Combine(folder, "native.dll"), new byte[] { 0x4D, 0x5A, 0, 0 });	// not loadable
			Assert.Equal(new[] { "forb-SGRp.dll" }, exShutter.get_list(folder, "IRelease"));
			Directory.Delete(folder, true);
		}

		/// <summary>A b-SGRp listener on 127.0.0.1 that records the commands it gets.</summary>
		private class Listener : IDisposable
		{
			internal TcpListener tcp;
			internal List<string> got = new List<string>();
			internal int Port { get { return ((IPEndPoint)tcp.LocalEndpoint).Port; } }

			internal Listener()
			{
				// Each port that is already taken throws SocketException, and the loop tries the
				// next one.
				for (int port = 8181; tcp == null; port++)		// the add-in takes 8000..9999
				{
					try
					{
						tcp = new TcpListener(IPAddress.Loopback, port);
						tcp.Start();
					}
					catch (SocketException)
					{
						tcp = null;
					}
				}
				// A background thread does not keep the test process alive if no client ever
				// connects.
				new Thread(serve) { IsBackground = true }.Start();
			}

			private void serve()
			{
				// Stopping the listener while AcceptTcpClient waits throws, and any such error
				// ends the thread quietly.
				try
				{
					// Only one client is served. Each read of up to 256 bytes is recorded as one
					// command and answered with the same text followed by ACCEPTED.
					using (TcpClient c = tcp.AcceptTcpClient())
					{
						NetworkStream s = c.GetStream();
						byte[] b = new byte[256];
						int n;
						while ((n = s.Read(b, 0, b.Length)) > 0)
						{
							string cmd = Encoding.ASCII.GetString(b, 0, n);
							lock (got) got.Add(cmd);
							byte[] a = Encoding.ASCII.GetBytes(cmd + " ACCEPTED.");
							s.Write(a, 0, a.Length);
						}
					}
				}
				catch { }
			}

			public void Dispose()
			{
				tcp.Stop();
			}
		}

		private static readonly string addinXMLs = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\b-ZENRELOR\addinXMLs";

		/// <summary>Points the add-in at this machine's port (its own settings file).</summary>
		private static void AddinSettings(int port)
		{
			// Writes the add-in's own settings file so that it connects to localhost on the
			// listener's port.
			Directory.CreateDirectory(addinXMLs);
			b_SGRp.settings s = new b_SGRp.settings();
			s.server = "localhost";
			s.port = port;
			using (Stream st = new FileStream(addinXMLs + "\\forb-SGRp.xml", FileMode.Create))
				new System.Xml.Serialization.XmlSerializer(typeof(b_SGRp.settings)).Serialize(st, s);
		}

		[Fact]
		public void VirtualShutterReleasesThroughTheAddin()
		{
			using (new TestSetup.Keep(addinXMLs + "\\forb-SGRp.xml"))
			using (Listener server = new Listener())
			{
				AddinSettings(server.Port);
				object RELCOM = null;
				Assert.True(Dai1math.Virtual_shutter("forb-SGRp.dll", 2, false, ref RELCOM));
				actualrelease rel = Assert.IsType<actualrelease>(RELCOM);
				rel.filter = 0;
				Assert.True(rel.release(2));
				rel.dispose();
				// Apart from heartbeats, the listener must have seen exactly FocusSample and then
				// LiveSample.
				Assert.Equal(new[] { "FocusSample", "LiveSample" }, server.got.FindAll(c => !c.StartsWith("Heartbeat")));
			}
		}

		[Fact]
		public void WrapperStaysConnectedWhenAnotherIsCollected()
		{
			using (new TestSetup.Keep(addinXMLs + "\\forb-SGRp.xml"))
			using (Listener server = new Listener())
			{
				AddinSettings(server.Port);
				// The first wrapper connects within two seconds. A second one is then made,
				// dropped and finalized, and the first must still be able to expose.
				exShutter ex = Wrapper();
				ex.connect = true;
				Assert.True(TestSetup.PumpUntil(() => ex.connect, 2000));
				Wrapper();
				GC.Collect();
				GC.WaitForPendingFinalizers();
				Assert.True(ex.expose(2));
				ex.dispose();
			}
		}

		/// <summary>
		/// NoInlining keeps the local ex inside this method's frame, so a discarded wrapper has no
		/// reference left once the call returns.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static exShutter Wrapper()
		{
			exShutter ex = new exShutter();
			ex.Parent = "b-ZENRELOR";
			ex.path = Path.Combine(Path.GetDirectoryName(typeof(Focuser).Assembly.Location), "forb-SGRp.dll");
			return ex;
		}

		[Fact]
		public void VirtualShutterFailsWhenNothingListens()
		{
			int port;
			// Opening and disposing a listener yields a port that nothing listens on any more.
			using (Listener closed = new Listener()) port = closed.Port;
			using (new TestSetup.Keep(addinXMLs + "\\forb-SGRp.xml"))
			{
				AddinSettings(port);
				object RELCOM = null;
				// Even on failure RELCOM holds an actualrelease, which must still be disposed.
				Assert.False(Dai1math.Virtual_shutter("forb-SGRp.dll", 2, false, ref RELCOM));
				((actualrelease)RELCOM).dispose();
			}
		}
	}
}
