/*
 * Keeps per-instance install details and static check flags. CheckAgain resets only _checked, so
 * _registered keeps its value.
 */
using System;
using System.Runtime.InteropServices; // DllImport


namespace TORBENIX.Conversion
{
	public class TrueCover
	{
		static Boolean _checked = false;
		private Int32 _trueCoverHWND = 0;
		private String _installDir;
		private String _version;
		private Boolean _installed;
		private String _executeable;
		private String _workingDir;
		private Boolean _fullversion;
		static String _manualPath;
		static Boolean _registered;

		public TrueCover()
		{
		}
		public static void CheckAgain()
		{
			_checked = false;
		}
	}
}
