// Stand-in for the phone's share sheet (StuckPixel.SPAndroidShare): it writes the bytes to a
// file in the temp folder and logs its path with the title and the text.
using System.IO;
using UnityEngine;

namespace StuckPixel {

	public static class SPAndroidShare {

		public static void ShareByteArray (byte[] bytes, string title, string text, bool option) {
			string path = Path.Combine (Path.GetTempPath (), "share.png");
			File.WriteAllBytes (path, bytes);
			Debug.Log ("[share] " + path + " \"" + title + "\" \"" + text + "\"");
		}
	}
}
