/*
 * Keeps static check, registration and version flags shared by all instances, along with a lock
 * object and a manual path. CheckAgain clears all three flags.
 */
using System;
using System.Runtime.InteropServices; // DllImport
using System.Xml.Schema;

namespace TORBENIX.Conversion
{
	public class Recode
	{
		static Boolean _checked = false;
		static Boolean _registered = false;
		static Boolean _full = false;
		private String _executable;
		private String _workingDir;

		static String _manualPath;
		static Object _lockObject = new Object();


		public static void CheckAgain()
		{
			_checked = false;
			_registered = false;
			_full = false;
		}

		public Recode()
		{
		}


	}
}
