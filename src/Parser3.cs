/// <summary>
/// The type pass of the default mode: class Parser under the name SourceUnit uses.
/// </summary>
public class Parser3 : Parser
{
	public Parser3(SourceUnit source) : base(source)
	{
	}
}
