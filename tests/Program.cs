using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The program's own start-up, done once for the tests that need it.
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
}
