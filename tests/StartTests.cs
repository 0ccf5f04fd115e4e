using System.IO;
using Xunit;

public class StartTests
{
	[Fact]
	public void WithoutTrialFileTheStatusBarSaysExpired()
	{
		File.Delete(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "delphi2cs.lic"));
		delphi2cs.gui.GUI gui = new delphi2cs.gui.GUI();
		Assert.Equal(" Expired", gui.status.Text);
		Assert.Equal(1000, ExpiryChecker.StatusCode);
	}
}
