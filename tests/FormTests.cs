using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Xunit;

public class FormTests
{
	static string Data([CallerFilePath] string here = "")
	{
		return Path.Combine(Path.GetDirectoryName(here), "data");
	}

	// Converts data/forms with the given unit1.dfm bytes and returns the converted unit1.cs.
	static string Convert(string name, byte[] dfm)
	{
		string src = Path.Combine(Path.GetTempPath(), "d2cs_formtests", name);
		string dst = src + "_out";
		if (Directory.Exists(dst))
			Directory.Delete(dst, true);
		Directory.CreateDirectory(src);
		foreach (string file in new[] { "proj.dpr", "unit1.pas" })
			File.Copy(Path.Combine(Data(), "forms", file), Path.Combine(src, file), true);
		File.WriteAllBytes(Path.Combine(src, "unit1.dfm"), dfm);
		new ProjectConverter(Path.Combine(src, "proj.dpr"), dst, new delphi2cs.gui.process(Program.Start())).Convert();
		return File.ReadAllText(Path.Combine(dst, "unit1.cs"));
	}

	[Fact]
	public void TextAndBinaryDfmBecomeTheSameDesignerCode()
	{
		Program.Start();
		ExpiryChecker.StatusCode = 100;
		string cs = Convert("text", File.ReadAllBytes(Path.Combine(Data(), "forms", "unit1.dfm")));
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
		Assert.Contains("<data name=\"$this.icon.data\"><value>000001000100", File.ReadAllText(Path.Combine(Path.GetTempPath(), "d2cs_formtests", "text_out", "unit1.resx")));

		// The same form saved as binary, with the resource header and as a bare TPF0 stream.
		byte[] binary = File.ReadAllBytes(Path.Combine(Data(), "forms-binary", "unit1.dfm"));
		Assert.Equal(cs, Convert("binary", binary));
		Assert.Equal(cs, Convert("bare", binary.Skip(16).ToArray()));
	}
}
