// Stand-in for the video decoder and player, which are not part of this program: it keeps the player's position and reads an AVI file's main header.
using System;
using System.IO;
using System.Text;

namespace Melbelor.ZAF.Base.Service
{
	public class NZCBaseSVideoFileSource
	{
		/// <summary>
		/// The frame the player stands on
		/// </summary>
		public int CurrentFrame { get; set; }

		/// <summary>
		/// Reads the frame rate and frame count from the AVI main header; a missing or non-AVI file gives NaN and 0
		/// </summary>
		public static void ReadVideoProperties(string strFilePath, out double dFrameRate, out int iFrameCount)
		{
			dFrameRate = double.NaN;
			iFrameCount = 0;
			byte[] header = new byte[52];
			if (!File.Exists(strFilePath))
			{
				return;
			}
			using (FileStream stream = File.OpenRead(strFilePath))
			{
				if (stream.Read(header, 0, header.Length) < header.Length)
				{
					return;
				}
			}
			if (Encoding.ASCII.GetString(header, 0, 4) == "RIFF" && Encoding.ASCII.GetString(header, 8, 4) == "AVI " && Encoding.ASCII.GetString(header, 24, 4) == "avih")
			{
				// The main header starts at byte 32: microseconds per frame, then total frames at byte 48
				dFrameRate = 1000000.0 / BitConverter.ToUInt32(header, 32);
				iFrameCount = (int)BitConverter.ToUInt32(header, 48);
			}
		}
	}
}
