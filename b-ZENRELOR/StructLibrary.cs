/*
 * Two value types hold shared data. `settings` keeps the position, drive and temperature values,
 * and its byte-argument constructor fills in the defaults. `response` pairs a one-byte header with
 * a body buffer and stamps the time it was created.
 */
namespace mivoTro
{
	public struct settings
	{
		// 点の増減により以下の２行は書き換え可能
		public const int NOofPoint = 4;			//点数
		public int[] preset;					//停止点

		public int current_position;	//現在位置
		public int terminal_position;	//終端位置
		public int previous_position;	//前回位置
		public double Dcurrent_position;	//現在位置
		public double Dprevious_position;		//前回位置
		public bool is_shutter_open;	//シャッターが開いているかどうか
		public bool is_hold;			// hold フラグ
		public bool is_org;				// isOrigin フラグ
		public byte drive_mode;		//送りモード
		public byte step_size;		//STEP/FULLSTEP
		public byte break_current;	//保持回路電流
		public byte release_time;	//励磁切替時間
		public byte mirror_up;		//ミラーアップ機能
		public byte direction;		//フィルム送り方向
		public byte temp_offset;		//39度の補正
		public int span;			//点と点の距離
		public int backstep;		//所定の送りを終えたあと少し戻るステップ数

		public int pointer;		//point読み取りポインタ
		public double Temp;		//外気温読み取り値
		public int immpp;			//1mmを送るのに要するp数... 外部より変更可能に
		public int backlash;		//backlash
		public int maxpps;			//最大pps
		public int minpps;			//最小pps脱調回避用
		public byte[] TQs;		//トルク
		public byte[] poffsets;		//pointを + だけでなく - 方向にも作れるようにした
		public int getback_rate;	//差動速度
		public double tension_offset; //39度でのオフセット(温度ベース)
		public double tension_offset2; //39度では負荷によってはオフセットを残す必要がある(テンション低時)
		public bool moving;			// 進行中(isMoving)フラグ

		/// <summary>
		/// The byte argument is never read. Call this constructor rather than `default(settings)`,
		/// which leaves `preset`, `TQs` and `poffsets` null.
		/// </summary>
		public settings(byte filler)
		{
			current_position = terminal_position = previous_position = 0;
			Dcurrent_position = Dprevious_position = 0;
			is_shutter_open = is_hold = is_org = false;
			drive_mode = break_current = mirror_up = direction = 0;
			step_size = 1;
			release_time = 10;
			temp_offset = 128;
			span = backstep = 0;
			// The array length follows `NOofPoint`, so changing that constant resizes `preset`.
			preset = new int[NOofPoint];
			// Starts at -1, before any valid index into `preset`.
			pointer = -1;
			Temp = 0;
			immpp = 1;
			backlash = 0;
			maxpps = 1000;
			minpps = 128;
			TQs = new byte[] { 2, 2, 2 };
			poffsets = new byte[3];
			getback_rate = 150;
			tension_offset = 1.2;
			tension_offset2 = 0.12;
			moving = false;
		}
	}

	public struct response
	{
		public long tick;
		public byte header;
		public byte[] body;

		/// <summary>
		/// Counts the header byte plus the body, so a 4-byte body gives 5. The body must be
		/// allocated, because `default(response)` has a null body.
		/// </summary>
		public int Length
		{
			get { return body.Length + 1; }
		}

		public response(byte filler, int length)
		{
			// Milliseconds since system start, from an int widened to long.
			tick = System.Environment.TickCount;
			// Here `filler` becomes the header byte.
			header = filler;
			body = new byte[length];
		}


	}

}
