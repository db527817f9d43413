// Stand-in for Vuforia's camera device, which can't be had here: it keeps the focus mode asked for.
namespace Vuforia
{
	public class CameraDevice
	{
		public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO }

		public static CameraDevice Instance { get; } = new CameraDevice();
		public FocusMode focusMode;

		public bool SetFocusMode(FocusMode mode)
		{
			focusMode = mode;
			return true;
		}
	}
}
