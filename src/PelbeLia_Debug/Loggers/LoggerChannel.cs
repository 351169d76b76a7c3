using UnityEngine;

namespace PelbeLia
{
	// A debug logger of DebugSettings_Loggers: its colour, kept as a number (0xRRGGBB) for its messages' rich-text tag
	[System.Serializable]
	public class LoggerChannel
	{
		public Color color = Color.white;
		public int colorNumber;

		public void RefreshColorNumber()
		{
			Color32 c = color;
			// Color32 channels are 0 to 255, e.g. (255, 128, 0) gives 0xFF8000; alpha is dropped.
			// Call again after changing color.
			colorNumber = (c.r << 16) | (c.g << 8) | c.b;
		}
	}
}
