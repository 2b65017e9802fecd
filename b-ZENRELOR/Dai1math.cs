using System;
using System.IO;
using System.Threading;

namespace mivoTro
{
	/// <summary>
	/// 計算・共通処理
	/// </summary>
	internal static class Dai1math
	{
		/// <summary>
		/// データフォルダ (マイドキュメント\b-ZENRELOR、無ければ作る)
		/// </summary>
		internal static string xml_path()
		{
			// Personal is the user's documents folder; the subfolder is created on every call if
			// missing, so callers can write to the returned path at once.
			string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "b-ZENRELOR");
			if (!Directory.Exists(path)) Directory.CreateDirectory(path);
			return path;
		}

		/// <summary>
		/// 最小二乗法による放物線 y = a*x^2 + b*x + c (解けない時は全て 0)
		/// </summary>
		internal static void GLS(double[,] data, out double a, out double b, out double c)
		{
			a = b = c = 0;
			int n = data.GetLength(0);
			int distinct = 0;
			// Counts distinct x values, stopping at three; with fewer than three the 3×3 normal
			// equations are singular, so the method leaves a, b and c at 0.
			for (int j = 0; j < n && distinct < 3; j++)
			{
				int k = 0;
				while (k < j && data[k, 0] != data[j, 0]) k++;
				if (k == j) distinct++;
			}
			if (distinct < 3) return;
			double[] s = new double[5];	// Σx^0..Σx^4
			double[] t = new double[3];	// Σy, Σxy, Σx^2y
			for (int j = 0; j < n; j++)
			{
				double x = data[j, 0], y = data[j, 1], xp = 1;
				// xp runs through x^0..x^4; for x = 2 it adds 1, 2, 4, 8, 16 to s and y, 2y, 4y to
				// t.
				for (int k = 0; k < 5; k++)
				{
					s[k] += xp;
					if (k < 3) t[k] += xp * y;
					xp *= x;
				}
			}
			// 正規方程式 (c, b, a の順)
			double[,] m = new double[3, 4];
			for (int r = 0; r < 3; r++)
			{
				for (int k = 0; k < 3; k++) m[r, k] = s[r + k];
				m[r, 3] = t[r];
			}
			// Gauss-Jordan elimination with partial pivoting; afterwards m is diagonal, so each
			// unknown is its right side over its own pivot.
			for (int col = 0; col < 3; col++)
			{
				int piv = col;
				for (int r = col + 1; r < 3; r++)
					if (Math.Abs(m[r, col]) > Math.Abs(m[piv, col])) piv = r;
				// A zero pivot means the system cannot be solved; all three outputs stay 0.
				if (m[piv, col] == 0) return;
				for (int k = 0; k < 4; k++)
				{
					double w = m[col, k]; m[col, k] = m[piv, k]; m[piv, k] = w;
				}
				for (int r = 0; r < 3; r++)
				{
					if (r == col) continue;
					double f = m[r, col] / m[col, col];
					for (int k = col; k < 4; k++) m[r, k] -= f * m[col, k];
				}
			}
			c = m[0, 3] / m[0, 0];
			b = m[1, 3] / m[1, 1];
			a = m[2, 3] / m[2, 2];
			// Overflow from very large x values gives the same all-zero result as an unsolvable
			// system.
			if (double.IsNaN(a + b + c) || double.IsInfinity(a + b + c)) a = b = c = 0;
		}

		/// <summary>
		/// レリーズ・アドインによるシャッター (RELCOM に actualrelease を保持)
		/// </summary>
		internal static bool Virtual_shutter(string addin, int seconds, bool test, ref object RELCOM)
		{
			// The add-in path is taken beside the executable, not from the working directory.
			string path = Path.Combine(Path.GetDirectoryName(typeof(Dai1math).Assembly.Location), addin);
			// RELCOM keeps the actualrelease object between calls, so callers must pass the same
			// variable each time.
			if (RELCOM == null) RELCOM = new actualrelease("b-ZENRELOR");
			actualrelease rel = (actualrelease)RELCOM;
			rel.path = path;
			if (!rel.connect)
			{
				rel.connect = true;
				// Waits at most 20 × 50 ms = 1 s while connect still reads false.
				for (int i = 0; i < 20 && !rel.connect; i++) Thread.Sleep(50);
			}
			// The sound is played only in test mode and before the release.
			if (test) shutter_sound();
			return rel.release(seconds);
		}

		/// <summary>
		/// シャッター音 (テストモード)
		/// </summary>
		internal static void shutter_sound()
		{
			// A failing system sound is ignored.
			try
			{
				System.Media.SystemSounds.Asterisk.Play();
			}
			catch { }
		}
	}
}
