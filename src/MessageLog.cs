/*
 * Keeps a unit's warning and error entries in arrival order; LineCount is stored separately and is
 * unrelated to Count.
 */
using System.Collections;
public class MessageLog
{
	public int LineCount=0;
	ArrayList entries=null;//warning and error message

	public MessageLog()
	{
	entries=new ArrayList();
	}
	public void Add(ErrorEntry entry)
	{
	entries.Add(entry);
	}
	public int Count
	{
		get{return entries.Count;}
	}
	public void Clear()
	{
		if(entries!=null){
			entries.Clear();
		}
	}
	public ArrayList Entries
	{
		get{return entries;}
	}	
}
