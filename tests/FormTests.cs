using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

public class FormTests
{
	// Converts data/forms with the given unit1.dfm bytes and returns the converted unit1.cs.
	static string Convert(byte[] dfm)
	{
		ProjectConverter project = Program.Project("forms", "proj.dpr");
		File.WriteAllBytes(Path.Combine(Path.GetDirectoryName(project.SourcePath), "unit1.dfm"), dfm);
		project.Convert();
		return File.ReadAllText(Path.Combine(project.OutputDirectory, "unit1.cs"));
	}

	[Fact]
	public void TextAndBinaryDfmBecomeTheSameDesignerCode()
	{
		Program.Start();
		ExpiryChecker.StatusCode = 100;
		string cs = Convert(File.ReadAllBytes(Program.Sample("forms", "unit1.dfm")));
		Assert.Contains("using System.Windows.Forms;", cs);
		Assert.Contains("public class TForm1 : Form", cs);
		Assert.Contains("public Button Button1 = null;", cs);
		Assert.Contains("public TextBox Edit1 = null;", cs);
		Assert.Contains("public Button Button2 = null;", cs);
		Assert.Contains("private void InitializeComponent()", cs);
		Assert.Contains("this.Button1.Text = \"OK\";", cs);
		Assert.Contains("this.Button1.Location  = new System.Drawing.Point(8, 32);", cs);
		Assert.Contains("this.Button1.Size  = new System.Drawing.Size(75, 25);", cs);
		Assert.Contains("this.Button1.Click += new System.EventHandler(this.Button1Click);", cs);
		Assert.Contains("this.Load += new System.EventHandler(this.FormCreate);", cs);
		// The form's icon data goes to the resource file.
		Assert.Contains("<data name=\"$this.icon.data\"><value>000001000100", File.ReadAllText(Path.Combine(Path.GetTempPath(), "d2cs-tests", "forms-out", "unit1.resx")));

		// The same form saved as binary, with the resource header and as a bare TPF0 stream.
		byte[] binary = File.ReadAllBytes(Program.Sample("forms-binary", "unit1.dfm"));
		Assert.Equal(cs, Convert(binary));
		Assert.Equal(cs, Convert(binary.Skip(16).ToArray()));
	}

	/// <summary>
	/// A form file cut off inside binary data, inside a set or after a property's "=" is read up
	/// to its end without an error, and the conversion goes on to write the form's class.
	/// </summary>
	[Theory]
	[InlineData("  Icon.Data = {\n    0000010001001010")]
	[InlineData("  Font.Style = [fsBold")]
	[InlineData("  Caption =")]
	public void CutOffDfmIsReadToItsEnd(string last)
	{
		Program.Start();
		ExpiryChecker.StatusCode = 100;
		string cs = null;
		Thread thread = new Thread(() => cs = Convert(Encoding.ASCII.GetBytes("object Form1: TForm1\n  Left = 192\n" + last + "\n")));
		thread.IsBackground = true;
		thread.Start();
		Assert.True(thread.Join(60000));
		Assert.Contains("public class TForm1 : Form", cs);
		Assert.DoesNotContain("<td>Error</td>", File.ReadAllText(Path.Combine(Path.GetTempPath(), "d2cs-tests", "forms-out", "_delphi2cs.htm")));
	}
}
