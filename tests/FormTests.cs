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

		// An object line that gives only its type gets a generated name.
		string unnamed = Convert(Encoding.Default.GetBytes(File.ReadAllText(Program.Sample("forms", "unit1.dfm")).Replace("  object Button1: TButton", "  object TButton\n    Caption = 'Go'\n  end\n  object Button1: TButton")));
		Assert.Contains("this.Unnamed_0.Text = \"Go\";", unnamed);

		// clNone is no colour.
		string text = File.ReadAllText(Program.Sample("forms", "unit1.dfm")).Replace("Color = clBtnFace", "Color = clNone");
		Assert.Contains("this.BackColor = System.Drawing.Color.Empty;", Convert(System.Text.Encoding.ASCII.GetBytes(text)));
	}

	/// <summary>
	/// A collection property whose item type has two indexers (by position and by name): the menu's
	/// Items become MenuItems, whose entries are MenuItems.
	/// </summary>
	[Fact]
	public void CollectionItemsTakeTheIndexersType()
	{
		Program.Start();
		ExpiryChecker.StatusCode = 100;
		string dfm = File.ReadAllText(Program.Sample("forms", "unit1.dfm")).Replace("object MainMenu1: TMainMenu\n", "object MainMenu1: TMainMenu\n    Items = <\n      item\n      end>\n");
		string cs = Convert(System.Text.Encoding.UTF8.GetBytes(dfm));
		Assert.Contains("= new System.Windows.Forms.MenuItem();", cs);
		Assert.Contains("this.Exit1.Click += new System.EventHandler(this.Exit1Click);", cs);
	}

	/// <summary>
	/// Cursor names become existing Cursors members and a value with a decimal point stays a
	/// valid double.
	/// </summary>
	[Fact]
	public void CursorAndFloatValuesBecomeNetValues()
	{
		Program.Start();
		ExpiryChecker.StatusCode = 100;
		string dfm = File.ReadAllText(Program.Sample("forms", "unit1.dfm"))
			.Replace("  OldCreateOrder", "  Opacity = 0.5\n  OldCreateOrder")
			.Replace("    Caption = 'OK'", "    Caption = 'OK'\n    Cursor = crSizeNS")
			.Replace("    Text = 'Edit1'", "    Text = 'Edit1'\n    Cursor = crSize");
		string cs = Convert(Encoding.ASCII.GetBytes(dfm));
		Assert.Contains("this.Opacity = 0.5;", cs);
		Assert.Contains("this.Button1.Cursor = Cursors.SizeNS;", cs);
		Assert.Contains("this.Edit1.Cursor = Cursors.SizeAll;", cs);
	}

	[Fact]
	public void BinaryCurrencyValueKeepsItsTextForm()
	{
		Program.Start();
		// A bare TPF0 stream: object Form1: TForm1 with Price = 12.34 as a currency value (kind 16,
		// eight bytes counting ten-thousandths); BinaryWriter prefixes these short strings with
		// their length byte.
		MemoryStream dfm = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(dfm);
		writer.Write(Encoding.ASCII.GetBytes("TPF0"));
		writer.Write("TForm1");
		writer.Write("Form1");
		writer.Write("Price");
		writer.Write((byte)16);
		writer.Write(123400L);
		writer.Write((short)0);
		string path = Path.Combine(Path.GetTempPath(), "d2cs-tests", "price.dfm");
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, dfm.ToArray());
		DfmToTextConverter converter = new DfmToTextConverter(path);
		converter.ConvertFile();
		Assert.Contains("Price = 123400c", File.ReadAllText(converter.outputPath));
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
