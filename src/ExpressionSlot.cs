/// <summary>
/// Holds a start and end offset, an owning ExprNode, a kind, a label and two flags.
/// </summary>
public class ExpressionSlot
{
	public int StartOffset;
	public int EndOffset;
	public ExprNode Owner;
    public int Kind;
	public string Label;
	public bool IsResolved = false;
	public bool IsFixed = false;

	public ExpressionSlot() {

	}


}
