// STAND-IN: not the real UsbLibrary (the USB HID component) nor the real focuser
// controller. The HID library and the device cannot be had here, so this file
// gives the members Controller calls and a small simulated controller behind
// SpecifiedDevice.SendData: it keeps position, origin, hold, shutter and the
// settings that Controller sends, lets its temperature fall with time, and
// answers through OnDataRecieved from its own thread as a HID reader does
// (45-byte status packet, header 2; 14-byte Setting2 packet, header 3;
// [command, result] for other commands).
// Events go to the window given to RegisterHandle (posted with BeginInvoke, as
// device messages reach the registered window); Mono reports InvokeRequired
// false for a form during its Load, so raising them straight from the device
// thread would run Controller's handlers there.
using System;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace UsbLibrary
{
	public class DataRecievedEventArgs : EventArgs
	{
		public byte[] data;
		public DataRecievedEventArgs(byte[] data) { this.data = data; }
	}

	public class DataSendEventArgs : EventArgs
	{
		public byte[] data;
		public DataSendEventArgs(byte[] data) { this.data = data; }
	}

	public class UsbHidPort : Component
	{
		public const string StandInPath = @"\\?\hid#vid_20e1&pid_0001#stand-in";
		public string DevicePath = "";
		public int ProductId;
		public int VendorId;
		public SpecifiedDevice SpecifiedDevice;
		private Control window;

		public event EventHandler OnDeviceRemoved;
		public event EventHandler OnSpecifiedDeviceRemoved;
		public event EventHandler OnSpecifiedDeviceArrived;
		public event EventHandler OnDeviceArrived;
		public event EventHandler OnDeviceloosed;
		public event DataRecievedEventHandler OnDataRecieved;
		public event DataSendEventHandler OnDataSend;

		public UsbHidPort(IContainer container)
		{
			container.Add(this);
		}

		public void RegisterHandle(IntPtr handle)
		{
			window = Control.FromHandle(handle);
		}

		/// <summary>No Windows device messages here.</summary>
		public bool ParseMessages(ref Message m)
		{
			return false;
		}

		/// <summary>Paths of the devices with VendorId/ProductId: only the stand-in (0x20E1/0x0001).</summary>
		public ArrayList getMatchedDevices()
		{
			ArrayList list = new ArrayList();
			if (VendorId == 0x20E1 && ProductId == 0x0001) list.Add(StandInPath);
			return list;
		}

		public bool CheckMatchedDevicePresent()
		{
			if (DevicePath != StandInPath || VendorId != 0x20E1 || ProductId != 0x0001) return false;
			if (SpecifiedDevice == null)
			{
				SpecifiedDevice = new SpecifiedDevice(this);
				raise(OnDeviceArrived, EventArgs.Empty);
				raise(OnSpecifiedDeviceArrived, EventArgs.Empty);
			}
			return true;
		}

		public void remove_specified_device()
		{
			if (SpecifiedDevice == null) return;
			SpecifiedDevice.Dispose();
			SpecifiedDevice = null;
			raise(OnSpecifiedDeviceRemoved, EventArgs.Empty);
			raise(OnDeviceRemoved, EventArgs.Empty);
		}

		internal void received(byte[] data)
		{
			raise(OnDataRecieved, new DataRecievedEventArgs(data));
		}

		internal void sent(byte[] data)
		{
			raise(OnDataSend, new DataSendEventArgs(data));
		}

		private void raise(Delegate handler, EventArgs args)
		{
			if (handler == null) return;
			if (window != null && window.IsHandleCreated)
				window.BeginInvoke(handler, new object[] { this, args });
			else
				handler.DynamicInvoke(this, args);
		}

		protected override void Dispose(bool disposing)
		{
			if (SpecifiedDevice != null) SpecifiedDevice.Dispose();
			SpecifiedDevice = null;
			base.Dispose(disposing);
		}
	}

	/// <summary>The simulated focuser controller.</summary>
	public class SpecifiedDevice : IDisposable
	{
		public double Temperature = 20.0;		// [deg C] at start, a test may change it
		public const double CoolingPerMinute = 1.5;	// the night cools the sensor from the start on
		private int started = Environment.TickCount;
		public const int StepsPerTick = 100;	// motion per 50 ms
		private static readonly double[] strides = { 0.001, 0.0025, 0.005, 0.01, 0.025, 0.05, 0.1, 0.25, 0.5, 1.0 };

		private UsbHidPort port;
		private Thread worker;
		private volatile bool running = true;
		private Queue commands = new Queue();
		private int position = 5000, target = 5000;
		private bool hold, org, moving, shutter;
		private int shutter_close;
		private byte step_size = 3, byte3, release_time = 1, mirror_up, byte6, temp_offset = 128;
		private int immpp = 1000, backstep = 100, span = 50000;
		private int[] preset = { 0, 10000, 20000, 30000 };
		private byte[] setting2 = { 0x03, 0xE8, 0x00, 0x80, 2, 2, 2, 0, 0, 0, 150, 120, 12 };
		private byte[] last_status;

		internal SpecifiedDevice(UsbHidPort port)
		{
			this.port = port;
			worker = new Thread(run);
			worker.IsBackground = true;
			worker.Start();
		}

		public void SendData(byte[] data)
		{
			lock (commands) commands.Enqueue((byte[])data.Clone());
			port.sent(data);
		}

		public void Dispose()
		{
			running = false;
		}

		private void run()
		{
			while (running)
			{
				byte[] cmd = null;
				lock (commands) if (commands.Count > 0) cmd = (byte[])commands.Dequeue();
				if (cmd != null)
				{
					execute(cmd);
					continue;
				}
				step();
				byte[] st = status();
				if (last_status == null || !equal(st, last_status)) answer(st);
				Thread.Sleep(50);
			}
		}

		private void step()
		{
			if (position != target)
			{
				int d = target - position;
				position += Math.Max(-StepsPerTick, Math.Min(StepsPerTick, d));
			}
			else if (moving)
			{
				moving = false;
				if (!org && position == 0) org = hold = true;
			}
			if (shutter && Environment.TickCount - shutter_close >= 0) shutter = false;
		}

		private void execute(byte[] cmd)
		{
			byte result = 0;
			switch (cmd[0])
			{
				case 1: go(position + 1); break;					// CW
				case 2: go(position - 1); break;					// CCW
				case 3: org = false; go(0); break;					// Zero
				case 4:												// Release
					shutter = true;
					shutter_close = Environment.TickCount + Math.Max(300, release_time * 1000 + (mirror_up > 0 ? 5000 : 0));
					break;
				case 6: hold = false; break;						// Free
				case 9:												// Move
					if (!hold || shutter || cmd.Length < 5) result = 1;
					else go(get32(cmd, 1));
					break;
				case 10: target = position; break;					// Stop
				case 124:											// Setting2
					if (cmd.Length == 1)
					{
						byte[] p = new byte[14];
						p[0] = 3;
						Array.Copy(setting2, 0, p, 1, 13);
						answer(p);
						return;
					}
					Array.Copy(cmd, 1, setting2, 0, Math.Min(13, cmd.Length - 1));
					break;
				case 125:											// Setting
					step_size = cmd[2]; byte3 = cmd[3]; release_time = cmd[4]; mirror_up = cmd[5];
					byte6 = cmd[6]; temp_offset = cmd[7];
					immpp = (cmd[8] << 8) | cmd[9];
					backstep = (cmd[10] << 8) | cmd[11];
					span = get32(cmd, 12);
					for (int i = 0; i < 4; i++) preset[i] = get32(cmd, 16 + i * 4);
					break;
				case 129:											// CW2
				case 130:											// CCW2
					int st = (int)(strides[Math.Min(step_size, (byte)9)] * 1000000 / Math.Max(1, immpp));
					go(position + (cmd[0] == 129 ? st : -st));
					break;
				case 255:											// Dummy
					answer(status());
					return;
			}
			answer(new byte[] { cmd[0], result });
		}

		private void go(int p)
		{
			target = p;
			moving = true;
			if (org) hold = true;
		}

		private byte[] status()
		{
			byte[] s = new byte[45];
			s[0] = 2;
			put32(s, 1, position);
			s[5] = (byte)(shutter ? 1 : 0);
			s[6] = (byte)((hold ? 3 : 0) | (org ? 128 : 0) | (moving ? 64 : 0));
			s[7] = 0x04;									// drive mode: OEM id
			s[8] = step_size; s[9] = byte3; s[10] = release_time; s[11] = mirror_up;
			s[12] = byte6; s[13] = temp_offset;
			s[14] = 0x02; s[15] = 0x00;						// revision 512
			s[16] = (byte)(backstep >> 8); s[17] = (byte)backstep;
			s[18] = (byte)(immpp >> 8); s[19] = (byte)immpp;
			put32(s, 20, (int)Math.Round((Temperature - CoolingPerMinute * (Environment.TickCount - started) / 60000.0) * 10));
			put32(s, 24, span);
			for (int i = 0; i < 4; i++) put32(s, 28 + i * 4, preset[i]);
			return s;
		}

		private void answer(byte[] data)
		{
			if (data[0] == 2) last_status = data;
			if (running) port.received(data);
		}

		private static bool equal(byte[] a, byte[] b)
		{
			for (int i = 0; i < a.Length; i++) if (a[i] != b[i]) return false;
			return true;
		}

		private static int get32(byte[] b, int p)
		{
			return (b[p] << 24) | (b[p + 1] << 16) | (b[p + 2] << 8) | b[p + 3];
		}

		private static void put32(byte[] b, int p, int v)
		{
			b[p] = (byte)(v >> 24); b[p + 1] = (byte)(v >> 16); b[p + 2] = (byte)(v >> 8); b[p + 3] = (byte)v;
		}
	}
}
