using System.Collections;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

public class RuleDocTests
{
	[Fact]
	public void RulesBecomeAUnitIndexAndAPagePerClassWithItsMembers()
	{
		Program.Start();
		if (Directory.Exists(RuleDocBuilder.HtmlRootDirectory))
			Directory.Delete(RuleDocBuilder.HtmlRootDirectory, true);
		// GenerateAll ends with a modal message box (and shows one for each rule file it cannot
		// read); a timer on this thread closes each one from inside the box's message loop.
		int boxes = 0;
		System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
		timer.Interval = 100;
		timer.Tick += delegate
		{
			foreach (Form form in new ArrayList(Application.OpenForms))
				if (form.Modal)
				{
					form.Close();
					boxes++;
				}
		};
		timer.Start();
		new RuleDocBuilder().GenerateAll();
		timer.Dispose();
		Assert.Equal(1, boxes);

		string rules = DocEntry.RulesRootDirectory;
		Assert.Contains("<A HREF=stdctrls/index.htm>stdctrls</A>", File.ReadAllText(Path.Combine(rules, "index.htm")));
		Assert.Contains("<A HREF=TButton.htm>TButton</A>", File.ReadAllText(Path.Combine(rules, "stdctrls", "index.htm")));
		string button = File.ReadAllText(Path.Combine(rules, "stdctrls", "TButton.htm"));
		Assert.Contains("<A HREF=\"../controls/TControl.htm\">TControl</A>", button);
		Assert.Matches("ModalResult</td> <td>\\s*DialogResult</td><td>Yes", button);
		string control = File.ReadAllText(Path.Combine(rules, "controls", "TControl.htm"));
		Assert.Matches("Caption</td> <td>\\s*Text</td><td>Yes", control);
		Assert.Contains("SetFocus</td> <td>Focus</td><td>Yes", control);
		Assert.Contains("OnClick</td> <td>Click</td><td>Yes", control);
		Assert.Matches("integer</td> <td>\\s*int</td>", File.ReadAllText(Path.Combine(RuleDocBuilder.HtmlRootDirectory, "datatype.htm")));
	}

	[Fact]
	public void ProjectFileGivesItsProgramUnitsWithTheirFilesAndMainBlock()
	{
		DelphiProjectParser parser = new DelphiProjectParser(Program.Sample("forms", "proj.dpr"));
		Assert.Equal("proj", parser.programName);
		Assert.Equal(new object[] { "Forms", "unit1" }, parser.unitNames.ToArray());
		Assert.Equal(new object[] { null, "unit1.pas" }, parser.unitAliases.ToArray());
		Assert.StartsWith("begin", parser.mainBody.Trim());
		Assert.Contains("Application.CreateForm(TForm1, Form1);", parser.mainBody);

		// A uses clause whose last unit has no file ends at its semicolon.
		string plain = Path.Combine(Path.GetTempPath(), "d2cs-tests", "plain.dpr");
		File.WriteAllText(plain, "program plain;\nuses Forms, unit1;\nbegin\n  Application.Run;\nend.\n");
		parser = new DelphiProjectParser(plain);
		Assert.Equal(new object[] { "Forms", "unit1" }, parser.unitNames.ToArray());
		Assert.StartsWith("begin", parser.mainBody.Trim());
	}

	[Fact]
	public void ProjectFileEndingInsideItsProgramOrUsesClauseIsReadToItsEnd()
	{
		string text = File.ReadAllText(Program.Sample("forms", "proj.dpr"));
		string truncated = Path.Combine(Path.GetTempPath(), "d2cs-tests", "truncated.dpr");
		// Cut after "program proj", after "program proj(" (where the scanner stops advancing) and
		// after "unit1 in ".
		string program = text.Substring(0, text.IndexOf(";"));
		string[] cuts = { program, program + "(", text.Substring(0, text.IndexOf("'unit1.pas'")) };
		int[] units = { 0, 0, 2 };
		for (int i = 0; i < cuts.Length; i++)
		{
			File.WriteAllText(truncated, cuts[i]);
			DelphiProjectParser parser = null;
			Thread parse = new Thread(() => parser = new DelphiProjectParser(truncated));
			parse.IsBackground = true;
			parse.Start();
			Assert.True(parse.Join(5000), cuts[i]);
			Assert.Equal("proj", parser.programName);
			Assert.Equal(units[i], parser.unitNames.Count);
			Assert.Null(parser.mainBody);
		}
	}
}
