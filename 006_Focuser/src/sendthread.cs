using System;
using System.Threading;

namespace mivoTro
{
	/// <summary>
	/// コマンド一つを送り、コントローラの応答 (resarray) を確かめる
	/// </summary>
	internal class sendthread
	{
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

		internal void send()
		{
			USB.SpecifiedDevice.SendData(data);
		}
	}
}
