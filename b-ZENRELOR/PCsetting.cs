using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace mivoTro
{
	/// <summary>
	/// PC側の設定 (データフォルダの XML に保存)
	/// </summary>
	public class PCsetting
	{
		private const string filename = "b-ZENRELOR.xml";
		public PCsettings current;
#if DEBUG
		public bool debug = true;
#else
		public bool debug = false;
#endif

		public PCsetting()
		{
			current = LoadFromXML(Path.Combine(Dai1math.xml_path(), filename));
		}

		private PCsettings LoadFromXML(string path)
		{
			if (File.Exists(path))
			{
				try
				{
					using (Stream s = new FileStream(path, FileMode.Open, FileAccess.Read))
						return (PCsettings)new XmlSerializer(typeof(PCsettings)).Deserialize(s);
				}
				catch (Exception expt)
				{
					Console.WriteLine(expt.Message);
				}
			}
			return new PCsettings();
		}

		/// <summary>
		/// 設定の保存 (path が "" ならデータフォルダ)
		/// </summary>
		public void SaveAsXML(string path)
		{
			if (path == "") path = Path.Combine(Dai1math.xml_path(), filename);
			try
			{
				using (Stream s = new FileStream(path, FileMode.Create))
					new XmlSerializer(typeof(PCsettings)).Serialize(s, current);
			}
			catch (Exception expt)
			{
				MessageBox.Show(expt.Message);
			}
		}
	}

	/// <summary>
	/// 設定項目
	/// </summary>
	public class PCsettings
	{
		public Point windowposition = new Point(50, 50);
		public Size windowsize = new Size(632, 425);
		public int screenNO = 0;
		public FormWindowState windowstate = FormWindowState.Normal;
		public int DEFloupe = 100;				// ルーペ・スコープの大きさ
		public bool Controller_ON = false;
		public bool graph_ON = false;
		public Point Controller_position = new Point(700, 50);
		public Point graph_position = new Point(700, 450);
		public Size graph_size = new Size(320, 240);
		public string target_folder = "";		// "" = まだ画像を読んでいない
		public int expiration = 60;				// 画像待ちの時間 [秒]
		public int filetype = 1;
		public bool autofocus = false;
		public bool automove = false;
		public int Hdev = 3;					// フォーカス解析の分割数
		public int Vdev = 3;
		public bool usecentering = true;
		public bool usebrightest = true;
		public bool darkpoint = false;
		public bool showgraph = false;
		public int sensitization = 50;			// 重心に使う輝度 [最低～最高の%]
		public double errorlimit = 10.0;		// 近似誤差の上限 [%]
		public PointF finder_center = new PointF(0.5f, 0.5f);	// 画像に対する割合
		public double finder_dia_in = 0.0;		// 対角線に対する割合
		public double finder_dia_out = 0.6;
		public int hrevision = 0;
		public string p_ID = "0001";
		public string v_ID = "20E1";
		public double scanwidth = 1.0;			// [mm]
		public double updownstep = 0.1;			// [mm]
		public double TC_factor = 0.01;			// 温度補償 [mm/℃]
		public double TC_threshold = 0.05;		// [mm]
		public double offset = 0.0;				// [mm]
		public bool no_margin = false;
		public string[] comments = new string[] { "", "", "", "" };
		public bool autolevel = false;
		public int slicelevel = 4;				// 0..8 (10%..90%)
		public int evalslicelevel = 4;
		public int[] scopecolor = new int[] { 255, 0, 0 };
		public int[] autocolor = new int[] { 0, 255, 0 };
		public int[] backgroundcolor = new int[] { 0, 0, 0 };
		public string releaseAddin = "none";
		public bool approach = true;
		public int waitting = 300;				// タイムアウト [100ms]
		public int waitting_time = 2;			// 撮影間隔 [秒]
	}
}
