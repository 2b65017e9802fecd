using System.Runtime.InteropServices;

namespace forUNIVclicker
{
	/// <summary>
	/// ウィンドウ/コントロールの矩形 (Win32 RECT と同じ並び)
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct RECT
	{
		/// <summary>
		/// Keep the field order Left, Top, Right, Bottom so the layout matches Win32 RECT.
		/// </summary>
		public int Left;
		public int Top;
		public int Right;
		public int Bottom;
	}

	/// <summary>
	/// サンプル画面の番号ラベルがクリックされた時に呼ばれる
	/// </summary>
	public delegate void sample_Click(int no);
}
