// Stand-in for the screenshot plug-in that saves a photo to the phone's gallery: here the gallery is
// the folder Photos under the current directory.
using System;
using System.Collections;
using System.IO;

public static class ScreenshotManager
{
	public static IEnumerator SaveExisting(byte[] bytes, string fileName, bool option)
	{
		Directory.CreateDirectory("Photos");
		string path = Path.GetFullPath(Path.Combine("Photos", fileName + ".png"));
		File.WriteAllBytes(path, bytes);
		Console.WriteLine("Saved " + path);
		yield break;
	}
}
