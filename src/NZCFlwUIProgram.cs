using System;
using System.Windows.Forms;

using Melbelor.ZAF.Base.Service.DataClasses;
using Melbelor.ZAF.Text;

namespace Melbelor.ZAF.Flow.UI
{
	/// <summary>
	/// Starts the program on the experiment file named by the first argument, or on an empty experiment
	/// </summary>
	internal static class NZCFlwUIProgram
	{
		[STAThread]
		private static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			NZCBaseSExperiment experiment;
			try
			{
				experiment = args.Length > 0 ? NZCBaseSExperiment.Load(args[0]) : new NZCBaseSExperiment();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, NZCTxtStrings.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			Application.Run(new NZCFlwUIMainForm(experiment));
		}
	}
}
