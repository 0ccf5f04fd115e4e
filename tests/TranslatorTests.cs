using System.IO;
using Xunit;

public class TranslatorTests
{
	/// <summary>
	/// Each call goes to the translator of the unit that declares it (System, SysUtils, Math,
	/// StrUtils, DateUtils, Dialogs, Variants, Windows, Forms, Types), which finds it by its
	/// position in its sorted name list.
	/// </summary>
	[Fact]
	public void CallsAreTranslatedByTheirUnitsTranslators()
	{
		string code = File.ReadAllText(Path.Combine(Program.Convert("functions", "funcs.dpr"), "funcs.cs"));
		foreach (string line in new string[] {
			"n = (\"hello\".IndexOf('l') + 1);",
			"s = Char.ToUpper('a');",
			"n = (long)(2.7);",
			"s = \" a \".Trim().ToUpper();",
			"n = Convert.ToInt32(\"12\");",
			"b = File.Exists(\"a.txt\");",
			"x = Math.Pow(2.0, 10.0);",
			"x = Math.Log(1 + 1.0);",
			"n = Math.Ceiling(2.3);",
			"s = \"hello\".Substring(\"hello\".Length - 2);",
			"d = d.AddDays(3.0);",
			"b = DateTime.IsLeapYear(d.Year);",
			"MessageBox.Show(\"hi\");",
			"s = v.ToString();",
			"MessageBox.Show(\"text\", \"caption\", (MessageBoxButtons)((0) & 0xF), (MessageBoxIcon)((0) & 0xF0));",
			"Application.DoEvents();",
			"r = new Rectangle(1, 2, 3, 4);",
			"public static DateTime d = DateTime.FromOADate(0.0);",
			"n = MessageBox.Show(\"Save?\", Application.ProductName, ",
			"n = MessageBox.Show(\"Here?\", Application.ProductName, ",
			"n = MessageBox.Show(\"message\", \"title\", 1|2|4, 5);",
			"n.BackColor = 255;",
			"n = new Point(r.Left + r.Width / 2, r.Top + r.Height / 2).X;",
			"r = Rectangle.FromLTRB(1, 2, 3, 4);",
			"r = Rectangle.FromLTRB(5, 6, 7, 8);",
			"d = new DateTime(1899,12,30,d.Hour, d.Minute, d.Second, d.Millisecond);",
			"n = ((int)d.TimeOfDay.TotalMinutes);",
			"n = ((int)d.TimeOfDay.TotalSeconds);",
			"n = (((int)d.DayOfWeek + 6) % 7 + 1);",
			"d = d.AddYears(2);",
			"d = DateTime.Today.AddDays(1);",
			"d = DateTime.Today.AddDays(-1);",
			"d = new DateTime(1899, 12, 30, 1, 2 ,3 ,4);",
			"x = Double.Epsilon;",
			"x = Single.Epsilon;",
			"b = (s[2 - 1] == Path.DirectorySeparatorChar);",
			"b = ((File.GetAttributes(\"a.txt\") & FileAttributes.ReadOnly) != 0);",
			"b = Directory.CreateDirectory(\"sub\").Exists;" })
			Assert.Contains(line, code);
	}
}
