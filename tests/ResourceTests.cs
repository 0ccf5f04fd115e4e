using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Resources;
using Xunit;

public class ResourceTests
{
	/// <summary>
	/// The converter runs link.exe, which is stubs/link.exe here.
	/// </summary>
	static void Stubs()
	{
		string dir = AppDomain.CurrentDomain.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "stubs", "link.exe")))
			dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
		Environment.SetEnvironmentVariable("PATH", Path.Combine(dir, "stubs") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
	}

	[Fact]
	public void ResFileBecomesResxWithIconStringsAndBitmap()
	{
		Stubs();
		string output = Program.Convert("resources", "resdemo.dpr");
		Hashtable entries = new Hashtable();
		using (ResXResourceReader reader = new ResXResourceReader(Path.Combine(output, "resdemo.resx")))
			foreach (DictionaryEntry entry in reader)
				entries[entry.Key] = entry.Value;
		Assert.Equal("Hello", entries["str1"]);
		Assert.Equal("Resources", entries["str2"]);
		Icon icon = Assert.IsType<Icon>(entries["icoMAINICON"]);
		Assert.Equal(16, icon.Width);
		Assert.Equal(Color.FromArgb(255, 0, 0), icon.ToBitmap().GetPixel(8, 8));
		Bitmap bitmap = Assert.IsType<Bitmap>(entries["bmpLOGO"]);
		Assert.Equal(new Size(8, 4), bitmap.Size);
		Assert.Equal(Color.FromArgb(0, 255, 0), bitmap.GetPixel(0, 3));
		// An icon and a cursor of two images each (16 and 32 pixels) keep both.
		Icon pair = Assert.IsType<Icon>(entries["icoPAIR"]);
		Assert.Equal(Color.FromArgb(0, 0, 255), new Icon(pair, 16, 16).ToBitmap().GetPixel(8, 8));
		Assert.Equal(Color.FromArgb(255, 0, 0), new Icon(pair, 32, 32).ToBitmap().GetPixel(16, 16));
		Icon cursor = Assert.IsType<Icon>(entries["curPAIR"]);
		Assert.Equal(Color.FromArgb(0, 255, 0), new Icon(cursor, 16, 16).ToBitmap().GetPixel(8, 8));
		Assert.Equal(Color.FromArgb(255, 0, 255), new Icon(cursor, 32, 32).ToBitmap().GetPixel(16, 16));
		Assert.Contains("resdemo.resx", File.ReadAllText(Path.Combine(output, "resdemo.csproj")));
	}
}
