using System;
using System.IO;
using Xunit;

/// <summary>
/// The rules the trial and licence checks rest on, through their own code. The trial file is
/// written where ExpiryChecker.Initialize looks and removed afterwards.
/// </summary>
public class TrialTests
{
	static readonly string TrialFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "delphi2cs.lic");

	/// <summary>
	/// Today's day number, counted the way ExpiryChecker counts days.
	/// </summary>
	static int Today
	{
		get { return DateTime.Today.Year * 365 + DateTime.Today.Month * 31 + DateTime.Today.Day; }
	}

	/// <summary>
	/// The trial file's 8 integers: the 2nd is the first day used, the 5th to 7th the start date
	/// shown, the 8th the last day the program ran.
	/// </summary>
	static void WriteTrial(int firstDay, int lastDay)
	{
		using (BinaryWriter writer = new BinaryWriter(File.Create(TrialFile)))
			foreach (int value in new int[] { 0, firstDay, 0, 0, 2024, 5, 6, lastDay })
				writer.Write(value);
	}

	static bool Check(delphi2cs.gui.GUI gui)
	{
		gui.status.Text = " Ready";
		ExpiryChecker.Initialize();
		return ExpiryChecker.CheckLicense(gui);
	}

	[Fact]
	public void EmptyTrialClockSetBackOrOver30DaysIsExpired()
	{
		delphi2cs.gui.GUI gui = Program.Start();
		try
		{
			foreach (Action write in new Action[] {
				() => File.WriteAllBytes(TrialFile, new byte[0]),
				() => WriteTrial(Today - 2, Today + 1),
				() => WriteTrial(Today - 31, Today - 1) })
			{
				write();
				Assert.False(Check(gui));
				Assert.Equal(1000, ExpiryChecker.StatusCode);
				Assert.Equal(" Expired", gui.status.Text);
			}
		}
		finally
		{
			File.Delete(TrialFile);
			Check(gui);
		}
	}

	[Fact]
	public void TrialWithin30DaysShowsDaysUsedAndRecordsTodayAsLastRun()
	{
		delphi2cs.gui.GUI gui = Program.Start();
		try
		{
			WriteTrial(Today - 5, Today - 1);
			Assert.True(Check(gui));
			Assert.Equal(" Used: 5 days", gui.expiredDay.Text);
			Assert.Equal(" 2024-5-6", gui.startDate.Text);
			using (BinaryReader reader = new BinaryReader(File.OpenRead(TrialFile)))
			{
				reader.BaseStream.Seek(7 * 4, SeekOrigin.Begin);
				Assert.Equal(Today, reader.ReadInt32());
			}
		}
		finally
		{
			File.Delete(TrialFile);
			Check(gui);
		}
	}

	[Fact]
	public void UnitOver500LinesIsWrittenAsTheNoticeOnly()
	{
		// The count compared is every line the file has (big.pas is mostly blank lines), not tokens.
		string output = Program.Convert("trial", "long.dpr");
		string unit = File.ReadAllText(Path.Combine(output, "big.cs"));
		Assert.Contains("big.pas is 501 lines.", unit);
		Assert.DoesNotContain("Twice", unit);
		Assert.Contains("public static void Main", File.ReadAllText(Path.Combine(output, "long.cs")));
		Assert.Contains("Delphi2CS trial converts the .pas file that is less than 500 lines.", File.ReadAllText(Path.Combine(output, "_delphi2cs.htm")));
	}

	[Fact]
	public void LicenceWithAWrongKeyAMissingFieldOrAnUnreadableKeyIsRefused()
	{
		// PLACEHOLDER is the checker's own test user: its machine address is fixed, so a wrong key
		// is refused by the comparison, not by a failed address lookup.
		foreach (string text in new string[] { "PLACEHOLDER ABCDEFGH 01-JAN-2030", "PLACEHOLDER ABCDEFGH", "PLACEHOLDER ABC 01-JAN-2030" })
		{
			LicenseChecker.licenseStatus = 0;
			LicenseChecker.Initialize(text);
			Assert.Equal(1, LicenseChecker.licenseStatus);
		}
	}
}
