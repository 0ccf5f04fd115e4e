/// <summary>
/// List node for ArgumentChain holding what ParameterSpec.Clone returns, with next, previous and a
/// pair link that only AddPair sets.
/// </summary>
public class ChainNode
{
    private ChainNode()
    {
        item = null;
    }
	public ChainNode(ParameterSpec spec)
	{
		item =(ParameterSpec)spec.Clone();
	}
	public ChainNode GetNext()
	{
		return next;
	}
	public ChainNode GetPair()
	{
		return this.pair;
	}
	public void SetNext(ChainNode n)
	{
		this.next = n;
	}
	public ParameterSpec item;
	public ChainNode next;		//stack list point
	public ChainNode previous;
	public ChainNode pair;		//marked only
}
