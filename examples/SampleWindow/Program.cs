// Example: the Sample window (forUNIVclicker.dll) for a made-up target window.
// It shows the target's controls at half scale, marks one, removes one and
// prints the number of a label when it is clicked.
using System;
using System.Windows.Forms;
using forUNIVclicker;

class Program
{
	static RECT Rect(int left, int top, int width, int height)
	{
		return new RECT { Left = left, Top = top, Right = left + width, Bottom = top + height };
	}

	[STAThread]
	static void Main()
	{
		mivoTro.Sample sample = new mivoTro.Sample();
		sample.sampleClick = no => Console.WriteLine("clicked " + no);
		sample.chage_size(Rect(0, 0, 640, 480), "made-up target");
		sample.add_control(Rect(40, 60, 160, 40), 1);
		sample.add_control(Rect(40, 140, 160, 40), 2);
		sample.add_control(Rect(40, 220, 160, 40), 3);
		sample.add_control(Rect(300, 60, 280, 300), 4);
		sample.chage_point(Rect(300, 400, 120, 40), 5);
		sample.remove_control(3);
		Application.Run(sample);
	}
}
