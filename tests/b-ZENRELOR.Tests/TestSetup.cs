using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace mivoTro.Tests
{
	internal static class TestSetup
	{
		/// <summary>Lets queued Invoke calls and timers run for about ms milliseconds.</summary>
		internal static void Pump(int ms)
		{
			int end = System.Environment.TickCount + ms;
			while (System.Environment.TickCount < end)
			{
				Application.DoEvents();
				// The sleep limits how often the loop polls.
				Thread.Sleep(20);
			}
		}

		/// <summary>Pumps until the condition holds or ms pass; returns the condition.</summary>
		internal static bool PumpUntil(System.Func<bool> done, int ms)
		{
			int end = System.Environment.TickCount + ms;
			while (!done() && System.Environment.TickCount < end)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
			// Checked once more so the result reflects the state at timeout.
			return done();
		}

		/// <summary>Texts of the message boxes answered by Answer.</summary>
		internal static List<string> Messages = new List<string>();
		private static System.Windows.Forms.Timer answerer;
		private static Thread answering;

		/// <summary>
		/// Answers every message box (Mono's MessageBoxForm) shown on this thread with the result.
		/// </summary>
		internal static void Answer(DialogResult result)
		{
			// A later call on the same thread only changes the answer stored in Tag.
			if (answerer == null || answering != Thread.CurrentThread)		// timers tick on the thread that made them
			{
				if (answerer != null) answerer.Dispose();
				answering = Thread.CurrentThread;
				answerer = new System.Windows.Forms.Timer();
				answerer.Interval = 100;
				answerer.Tick += delegate
				{
					// Copied first because setting DialogResult closes the form and changes
					// OpenForms while it is being enumerated.
					foreach (Form f in new List<Form>(OpenForms()))
						if (f.GetType().Name == "MessageBoxForm" && f.Visible)
						{
							Messages.Add(f.Text + "|" + MessageText(f));
							f.DialogResult = (DialogResult)answerer.Tag;
						}
				};
				answerer.Start();
			}
			answerer.Tag = result;
		}

		private static IEnumerable<Form> OpenForms()
		{
			foreach (Form f in Application.OpenForms) yield return f;
		}

		private static string MessageText(Form f)
		{
			// This is a private Mono field; if it is absent the text is recorded as "".
			FieldInfo fi = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
			return fi == null ? "" : (string)fi.GetValue(f);
		}

		/// <summary>Puts a user file back as it was (or removes it) when disposed.</summary>
		internal class Keep : System.IDisposable
		{
			private string path;
			private byte[] before;

			internal Keep(string path)
			{
				this.path = path;
				// before stays null when no file exists, so Dispose removes whatever the test
				// wrote.
				if (System.IO.File.Exists(path)) before = System.IO.File.ReadAllBytes(path);
			}

			public void Dispose()
			{
				if (before != null) System.IO.File.WriteAllBytes(path, before);
				else System.IO.File.Delete(path);
			}
		}

		internal static object Call(object target, string method, params object[] args)
		{
			// Matches public or non-public instance methods by name only; overloaded names throw
			// AmbiguousMatchException.
			return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).Invoke(target, args);
		}

		internal static T Find<T>(Control parent, string name) where T : Control
		{
			// Searches all descendants, and throws IndexOutOfRangeException when no control has
			// that name.
			return (T)parent.Controls.Find(name, true)[0];
		}
	}
}
