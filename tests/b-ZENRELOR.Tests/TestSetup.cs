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
				Thread.Sleep(20);
			}
		}
	}
}
