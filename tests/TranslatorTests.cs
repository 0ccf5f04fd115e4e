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
			"n = \"hello\".IndexOf('l');",
			"s = Char.ToUpper('a');",
			"n = Convert.ToInt64(2.7);",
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
			"MessageBox.Show(\"text\", \"caption\", (MessageBoxButtons)0);",
			"Application.DoEvents();",
			"r = new Rectangle(1, 2, 3, 4);",
			"public static DateTime d = DateTime.FromOADate(0.0);" })
			Assert.Contains(line, code);
	}
}
