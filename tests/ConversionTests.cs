using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class ConversionTests
{
	static string Run(string file, string arguments, string folder)
	{
		ProcessStartInfo info = new ProcessStartInfo(file, arguments);
		info.WorkingDirectory = folder;
		info.UseShellExecute = false;
		info.RedirectStandardOutput = true;
		Process process = Process.Start(info);
		string output = process.StandardOutput.ReadToEnd();
		process.WaitForExit();
		Assert.Equal(0, process.ExitCode);
		return output.Replace("\r\n", "\n");
	}

	[Fact]
	public void ConsoleProjectBecomesClassesMainAndStatements()
	{
		string output = Program.Convert("console", "shapes.dpr");
		string main = File.ReadAllText(Path.Combine(output, "shapes.cs"));
		Assert.Contains("namespace Shapes", main);
		Assert.Contains("public static void Main(string[] args)", main);
		Assert.Contains("for (i = 1; i <= Limit; i ++ )", main);
		Assert.Contains("Bump(ref i, 3);", main);
		Assert.Contains("catch(Exception E) {", main);
		Assert.Contains("b.Corner.X = b.Size;", main);
		Assert.Contains("[ DllImport(\"libc.so.6\", EntryPoint = \"frexp\")]", main);
		Assert.Contains("public static extern double Frexp(double x, ref int exponent);", main);
		string unit = File.ReadAllText(Path.Combine(output, "geometry.cs"));
		Assert.Contains("public class TRect", unit);
		Assert.Contains("public int Area()", unit);
		Assert.Single(Regex.Matches(unit, "Obsolete"));
	}

	[Theory]
	[InlineData("console", "shapes", "Sum of squares: 55\n11\ngreen\nhas blue\nArea: 12\ndone\nnot a number\nHELLO 5\n4\n2 5\n0.5 4\n")]
	[InlineData("calc", "calc", "n=14\nn=20\nn=10\n9 3\ntotal=12\ni=-2\ni=127\nmedium medium small zero \nabcdef 6\ncleanup\ncaught boom\n3 0 3 6 2\nabcd def bcd ababab 2\n2 -2 00FF abc\none\n2\n\none 3\nlog\ncaught again\n3000000 250\na\tb\"\\9\nincluded\nincluded\n")]
	public void ConvertedConsoleProgramPrintsWhatTheDelphiProgramPrints(string folder, string name, string printed)
	{
		string output = Program.Convert(folder, name + ".dpr");
		Run("mcs", "-out:" + name + ".exe " + string.Join(" ", Directory.GetFiles(output, "*.cs")), output);
		Assert.Equal(printed, Run("mono", name + ".exe", output));
	}

	/// <summary>
	/// Every construct of the dialect is read by the three passes: no syntax error is reported and
	/// every unit is written.
	/// </summary>
	[Theory]
	[InlineData("constructs-statements", "stmts.dpr", "stmts")]
	[InlineData("constructs-unit", "shapes2.dpr", "shapes2 animals")]
	[InlineData("constructs-misc", "misc.dpr", "misc helpers")]
	[InlineData("constructs-library", "mylib.dpr", "mylib")]
	[InlineData("constructs-package", "mypkg.dpk", "mypkg pkgunit")]
	[InlineData("constructs-classes", "classes6.dpr", "classes6")]
	[InlineData("constructs-sections", "p.dpr", "p u12")]
	public void EveryConstructIsReadWithoutSyntaxError(string folder, string project, string units)
	{
		string output = Program.Convert(folder, project);
		Assert.DoesNotContain("Syntax Error", File.ReadAllText(Path.Combine(output, "_delphi2cs.htm")));
		foreach (string unit in units.Split(' '))
			Assert.Contains("public ", File.ReadAllText(Path.Combine(output, unit + ".cs")));
	}

	[Fact]
	public void MethodResolutionClauseIsWrittenAsAStatement()
	{
		string output = Program.Convert("constructs-classes", "classes6.dpr");
		Assert.Contains("IShape.Area = GetArea;", File.ReadAllText(Path.Combine(output, "classes6.cs")));
	}

	[Fact]
	public void ReportNamesEachUnitAndTheSyntaxErrorAndTheProjectNamesEachFile()
	{
		string output = Program.Convert("broken", "broken.dpr");
		string report = File.ReadAllText(Path.Combine(output, "_delphi2cs.htm"));
		foreach (string unit in new string[] { "broken.dpr", "good.pas", "bad.pas" })
			Assert.Contains(unit, report);
		Assert.Matches("Error</td>\\s*<td[^>]*>9</td>\\s*<td[^>]*>Syntax Error", report);
		Assert.Contains("Unsupported class 'TStringGrid'.", report);
		string project = File.ReadAllText(Path.Combine(output, "broken.csproj"));
		Assert.Contains("RelPath = \"broken.cs\"", project);
		Assert.Contains("RelPath = \"good.cs\"", project);
	}

	[Fact]
	public void ExpiredTrialWritesEmptyUnitsAndReportsIt()
	{
		string output = Program.Convert("console", "shapes.dpr", false);
		Assert.DoesNotContain("Main", File.ReadAllText(Path.Combine(output, "shapes.cs")));
		Assert.Contains("Delphi2CS has expired.", File.ReadAllText(Path.Combine(output, "_delphi2cs.htm")));
	}
}
