using System;
using System.Windows.Forms;

namespace MPCHCtest
{
	static class Program
	{
		/// <summary>
		/// The sample's entry point: runs the main window until it closes.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new MainWindow());
		}
	}
}
