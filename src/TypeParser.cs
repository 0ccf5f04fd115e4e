/// <summary>
/// The type pass of the default mode: class Parser under the name SourceUnit uses.
/// </summary>
public class TypeParser : Parser
{
	public TypeParser(SourceUnit source) : base(source)
	{
	}
}
