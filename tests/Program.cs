using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The program's own start-up, done once for the tests that need it, and conversions run the way
/// the main window joins them.
/// </summary>
static class Program
{
	static delphi2cs.gui.GUI gui;

	public static delphi2cs.gui.GUI Start()
	{
		if (gui == null)
			gui = new delphi2cs.gui.GUI();
		return gui;
	}

	/// <summary>
	/// Copies tests/data/folder to a lower-case scratch folder (the converter lower-cases its
	/// folders) and returns the path of the copied file.
	/// </summary>
	public static string Sample(string folder, string file)
	{
		string from = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", folder);
		string to = Path.Combine(Path.GetTempPath(), "d2cs-tests", folder);
		Directory.CreateDirectory(to);
		foreach (string path in Directory.GetFiles(from))
			File.Copy(path, Path.Combine(to, Path.GetFileName(path)), true);
		return Path.Combine(to, file);
	}

	/// <summary>
	/// Converts a sample project behind a valid trial (or an expired one) and returns the output
	/// folder.
	/// </summary>
	public static string Convert(string folder, string project, bool valid = true)
	{
		Start();
		ExpiryChecker.StatusCode = valid ? 100 : 1000;
		string output = Path.Combine(Path.GetTempPath(), "d2cs-tests", folder + "-out");
		if (Directory.Exists(output))
			Directory.Delete(output, true);
		new ProjectConverter(Sample(folder, project), output, new delphi2cs.gui.process(gui)).Convert();
		return output;
	}

	public static ProjectConverter Project(string folder, string project)
	{
		Start();
		return new ProjectConverter(Sample(folder, project), Path.Combine(Path.GetTempPath(), "d2cs-tests", folder + "-out"), new delphi2cs.gui.process(gui));
	}
}
