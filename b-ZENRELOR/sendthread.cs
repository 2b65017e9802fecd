/*
 * Sends one command to the controller over USB HID. For commands that expect a result, it polls
 * the controller's shared resarray for up to 1000 ms, looking for a response with the same header
 * received after sending. The outcome is an empty string on success or an error text, and goes to
 * setLCD through the controller's BeginInvoke. Exceptions are written to the console.
 */
using System;
using System.Threading;

namespace mivoTro
{
	/// <summary>
	/// コマンド一つを送り、コントローラの応答 [コマンド, 結果] を resarray から確かめる
	/// </summary>
	internal class sendthread
	{
		private const int timeout = 1000;		// [ms]
		private Controller ctrl;
		private UsbLibrary.UsbHidPort USB;
		private byte[] data;
		internal event SetText setLCD;

		internal sendthread(Controller ctrl, UsbLibrary.UsbHidPort USB, byte[] data)
		{
			this.ctrl = ctrl;
			this.USB = USB;
			this.data = data;
		}

		/// <summary>
		/// 状態パケットで答えるコマンド (Dummy、Setting2 の要求) と、
		/// 番号が状態パケットのヘッダ(2,3)と重なるコマンド (CCW、Zero) は結果を待たない
		/// </summary>
		private bool answered()
		{
			switch ((Controller.USBcmd)data[0])
			{
				case Controller.USBcmd.Dummy:
				case Controller.USBcmd.CCW:
				case Controller.USBcmd.Zero:
					return false;
				case Controller.USBcmd.Setting2:
					// A Setting2 that carries a payload waits for a result; a bare Setting2
					// request does not.
					return data.Length > 1;
				default:
					return true;
			}
		}

		internal void send()
		{
			try
			{
				// Taken before sending, so a response that arrives during SendData still counts.
				int start = Environment.TickCount;
				USB.SpecifiedDevice.SendData(data);
				string msg = "";
				if (answered())
				{
					byte[] body = wait_answer(start);
					if (body == null)
						msg = ctrl.LC.get_message("コントローラの応答がありません。");
					else if (body.Length == 0 || body[0] != 0)
						msg = ctrl.LC.get_message("コマンドが失敗しました。");
				}
				// 窓のスレッドで (Mono では Load 中のフォームの InvokeRequired が false)
				if (setLCD != null) ctrl.BeginInvoke(setLCD, new object[] { msg });
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		private byte[] wait_answer(int start)
		{
			// Int subtraction keeps the elapsed time correct when TickCount wraps.
			while (Environment.TickCount - start < timeout)
			{
				// The mutex is held only while one scan runs, so other users of resarray can add
				// entries between passes.
				ctrl.resarrayinuse.WaitOne();
				try
				{
					for (int i = 0; i < ctrl.resarray.Count; i++)
					{
						response r = (response)ctrl.resarray[i];
						// Responses older than this send are skipped, so a reply left over from an
						// earlier identical command is not taken.
						if (r.header == data[0] && r.tick - start >= 0)
						{
							// The matched response is removed so no later wait reads it again.
							ctrl.resarray.RemoveAt(i);
							return r.body;
						}
					}
				}
				finally
				{
					ctrl.resarrayinuse.ReleaseMutex();
				}
				// With 20 ms between scans, the wait gives up with null after about 50 passes.
				Thread.Sleep(20);
			}
			return null;
		}
	}
}
