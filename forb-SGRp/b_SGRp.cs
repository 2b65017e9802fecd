/*
 * Drives a remote server over TCP with ASCII text commands, and shows a dialog for the server
 * address, the port and the IPv6 choice. The constructor loads saved settings and copies them into
 * the controls. Setting connect to true resolves the address in the controls, opens a TcpClient
 * and starts a thread that polls the socket and appends incoming text to Answer. release sends
 * FocusSample or LiveSample and waits for "<command> ACCEPTED.", while a 5000 ms timer sends
 * Heartbeat. abort_receive stops the timer, the thread, the socket and the client.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Net.Sockets;
using System.Text;
using System.Net;
using System.Xml.Serialization;

namespace mivoTro
{
    public partial class b_SGRp : protoRelease
    {
        /// <summary>
        /// Replaced by LoadFromXML in the constructor, and filled from the controls when Accept is
        /// clicked.
        /// </summary>
        protected settings setting = new settings();
        private const string filename = "forb-SGRp.xml";
        /// <summary>
        /// Holds the settings the live link was opened with, and is reset to a new object on each
        /// teardown, so the next connect does not return early.
        /// </summary>
        private settings oldsetting = new settings();

        //	TCP/IP 関係
        private IPEndPoint server = null;
        /// <summary>
        /// Set to client's socket by the receive thread and cleared when that thread ends; send
        /// writes through it.
        /// </summary>
        private Socket sok = null;
        private TcpClient client = null;
        /// <summary>
        /// Tick count of the last data received, checked against the 6000 ms silence limit.
        /// </summary>
        private int timetick = 0;
        private Thread TCPrec = null;
        /// <summary>
        /// 0 means no error, 1 means no usable address, 2 means the connect failed; is_there sets
        /// it and error_check reports it.
        /// </summary>
        private int error_code = 0;

        /// <summary>
        /// dll_folder and inifile are set before LoadFromXML runs, and the loaded values are then
        /// copied into the controls.
        /// </summary>
        public b_SGRp(string xmlpath, bool inst)
        {
            InitializeComponent();
            // Height is the caption height plus three border heights, plus the bottom of Close
            // (85+24=109), plus a 20 pixel margin.
            int hei = SystemInformation.ToolWindowCaptionHeight
                + SystemInformation.BorderSize.Height * 3;
            this.Height = hei + close.Top + close.Height + 20;

            dll_folder = xmlpath;
            make_inst = inst;
            inifile = filename;

            setting = (settings)LoadFromXML(setting.GetType());
            set_settings();
        }

        private void b_SGRp_Load(object sender, EventArgs e)
        {
            // The form starts hidden and setup shows it; the title becomes English when the
            // culture name does not begin with "ja".
            this.Visible = false;
            if (Thread.CurrentThread.CurrentCulture.Name.Substring(0, 2) != "ja")
            {
                this.Text = "b-SGRp expose settings";
            }
        }

        public override void dispose()
        {
            abort_receive();
            Dispose(true);
        }

        /// <summary>
        /// sec is not read; a negative filter sends FocusSample, any other value sends LiveSample,
        /// and false comes back when there is no link.
        /// </summary>
        public override bool release(int sec)
        {
            if (connected)
            {
                if (filter_no < 0) return FocusSample();
                else return LiveSample();
            }
            else return false;
        }

        public override bool connect
        {
            get
            {
                return connected;
            }

            set
            {
                if (value)
                {
                    if (connected)
                    {
                        // Reconnecting with the same settings object does nothing; otherwise the
                        // old link is torn down first.
                        if (oldsetting.Equals(setting)) return;
                        abort_receive();
                    }
                    // Resolving and connecting happen here on the caller's thread, and only the
                    // polling runs on TCPrec.
                    if (is_there())
                    {
                        TCPrec = new Thread(receive);   // 通信・受信用のスレッド
                        TCPrec.Start();

                        oldsetting = setting;
                    }
                }
                else
                {
                    if (connected)
                    {
                        abort_receive();
                    }
                }
            }
        }

        public override int filter
        {
            get
            {
                return filter_no;
            }

            set
            {
                filter_no = value;
            }
        }

        /// <summary>
        /// Blocks the caller: shows the form at the saved location, then pumps messages every 100
        /// ms until Accept or Close hides it, and always returns false.
        /// </summary>
        public override bool setup()
        {
            this.Visible = true;
            if (this.mylocation.Equals(new Point(0, 0)) == false) this.Location = this.mylocation;

            while (Visible)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }

            return false;
        }

        private void test_Click(object sender, EventArgs e)
        {
            // is_there reads the controls rather than setting, so Test uses unsaved input; the 100
            // ms pause lets the receive thread set connected before FocusSample checks it.
            connect = true;
            System.Threading.Thread.Sleep(100);
            FocusSample();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Saves the controls and drops any link opened by Test.
            setting.server = URL.Text;
            setting.port = (int)ListenPort.Value;
            setting.IP_V6 = IP_V6.Checked;
            SaveAsXML(setting, setting.GetType());
            abort_receive();
            this.Visible = false;
        }

        private void button2_Click(object sender, EventArgs e)
        {
            set_settings();     // 保存しない入力は戻す
            abort_receive();
            this.Visible = false;
        }

        private void set_settings()
        {
            URL.Text = setting.server;
            ListenPort.Value = setting.port;
            IP_V6.Checked = setting.IP_V6;
        }

        private bool is_there()
        {
            error_code = 0;
            IPAddress ipaddress = null;
            try
            {
                // Resolution errors are swallowed, so an unknown name and a name with no address
                // of the chosen family both give error 1.
                ipaddress = select_IP(Dns.GetHostAddresses(URL.Text), IP_V6.Checked);
            }
            catch { }
            if (ipaddress == null)
            {
                error_code = 1;
                return false;
            }

            server = new IPEndPoint(ipaddress, (int)ListenPort.Value);

            client = new TcpClient();
            try
            {
                client.Connect(server);
            }
            catch { }

            // Connect failures are also swallowed and detected here, giving error 2.
            if (!client.Connected)
            {
                client.Close();
                error_code = 2;
                return false;
            }
            return true;
        }

        private IPAddress select_IP(IPAddress[] IPs, bool ipv6)
        {
            IPAddress rt = null;
            foreach (IPAddress ips in IPs)
            {
                if (ipv6)
                {
                    if (ips.ToString().IndexOf('.') <= 0)
                    {
                        rt = ips;
                        break;
                    }
                }
                else
                {
                    if (ips.ToString().IndexOf('.') > 0)
                    {
                        rt = ips;
                        break;
                    }
                }
            }
            return rt;
        }

        private void abort_receive()
        {
            // Runs before each reconnect and on Accept, Close and dispose; client may already be
            // null, which is why its Close is wrapped in try.
            connected = false;
            keepalivetimer.Stop();
            oldsetting = new settings();
            if (TCPrec != null && TCPrec.IsAlive) TCPrec.Abort();
            TCPrec = null;

            if (sok != null)
            {
                sok.Shutdown(SocketShutdown.Both);
                sok.Close();
                sok = null;
            }
            try
            {
                client.Close();
            }
            catch { }
            client = null;
        }

        //	パケット受信用スレッド
        private void receive()
        {
            // Polls every 50 ms and reads at most 256 bytes each time. The loop ends when the
            // socket disconnects or when 6000 ms pass without data, so the server must send
            // something at least that often.
            if (client != null && client.Connected)
            {
                byte[] b = new byte[256];
                int av = 0, len = 0;
                connected = true;
                keepalivetimer.Start();
                sok = client.Client;
                timetick = Environment.TickCount;
                while (sok.Connected)
                {
                    av = Math.Min(sok.Available, b.Length);
                    if (av > 0)
                    {
                        len = sok.Receive(b, 0, av, SocketFlags.None);
                        if (len > 0)
                        {
                            data_analyze(b, len);
                        }
                    }
                    Thread.Sleep(50);
                    Application.DoEvents();
                    if ((Environment.TickCount - timetick) > 6000)
                    {
                        try
                        {
                            sok.Shutdown(SocketShutdown.Both);
                            sok.Close();
                        }
                        catch { }
                        break;
                    }
                }
                sok = null;
                client.Close();
                client = null;
                connected = false;
                keepalivetimer.Stop();
            }
        }

        /// <summary>
        /// Collects all text received since send last cleared it.
        /// </summary>
        private String Answer = "";

        //	受信データを数値に直す
        private void data_analyze(byte[] bytes, int len)
        {
            Encoding enc = Encoding.ASCII;
            // Any byte above 127 decodes to '?' under ASCII.
            Answer += enc.GetString(bytes, 0, len);
            timetick = Environment.TickCount;
        }

        //	データ送信用
        private bool send(String text)
        {
            // Returns true only when every byte is written; Answer is cleared first, so a reply to
            // an earlier command cannot match the new one.
            if (sok != null && sok.Connected && text.Length > 0)
            {
                Encoding enc = Encoding.ASCII;
                byte[] sendBytes = enc.GetBytes(text);

                Answer = "";
                // Turns off Nagle's delay so the short command goes out at once.
                sok.NoDelay = true;
                try
                {
                    if (sendBytes.Length == sok.Send(sendBytes, 0, sendBytes.Length, SocketFlags.None))
                        return true;
                }
                catch { }
            }
            return false;
        }
                
        private void keepalive_Tick(object sender, EventArgs e)
        {
            if(connected)
                send("Heartbeat");
        }

        private bool FocusSample()
        {
            // Shows a message for the last connect failure before sending anything.
            if (!error_check()) return false;

            if (!connected) return false;
            return send_and_rec("FocusSample");
        }

        private bool LiveSample()
        {
            if (!error_check()) return false;

            if (!connected) return false;
            return send_and_rec("LiveSample");
        }

        /// <summary>
        /// Checks Answer ten times at 100 ms intervals, so the reply must arrive within about 1 s;
        /// for example, "LiveSample ACCEPTED." arriving at 250 ms is found on the third check.
        /// </summary>
        private bool send_and_rec(String command)
        {
            int time_out;
            if (send(command))
            {
                time_out = 10;
                while (time_out > 0)
                {
                    Thread.Sleep(100);
                    if (Answer.Contains(command + " ACCEPTED."))
                        return true;
                    time_out--;
                }
            }
            return false;
        }

        private bool error_check()
        {
            switch (error_code)
            {
                case 1:
                    MessageBox.Show("サーバを発見出来ません。");
                    return false;
                case 2:
                    MessageBox.Show("サーバに接続出来ませんでした。");
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// port must stay within ListenPort's range of 8000 to 9999, or the assignment to Value in
        /// set_settings throws.
        /// </summary>
        public class settings
        {
            public string server;
            public int port;
            public bool IP_V6;

            public settings()
            {
                server = "localhost";
                port = 8181;
                IP_V6 = false;
            }
        }
    }
}
