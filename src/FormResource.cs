/*
 * Tokenizes the named source once in the constructor, keeping the resulting EntryList and its
 * MaxDepth as Size, and collects ErrorEntry values in a table keyed by line number text.
 */
using System.Collections;

/// <summary>
/// SourceStore 源数据
/// </summary>
public class FormResource
{
	public FormResource(string name)
	{
		this.name = name;
		entries = new Hashtable();
		SourceTokenizer tokenizer = new SourceTokenizer(name);
		definition = tokenizer.Tokenize();
		size = definition.MaxDepth;
	}

	public string Name
	{
		get
		{
			return this.name;
		}
		set
		{
			this.name = value;
		}
	}

	public EntryList Definition
	{
		get
		{
			return this.definition;
		}
	}

	public int Size
	{
		get
		{
			return this.size;
		}

		set
		{
			this.size = value;
		}
	}


	/// <summary>
	/// 清空表达式
	/// </summary>
	public void ClearComponents()
	{
		//表达式清空
		if(entries!=null)
			entries.Clear();
	}
	public void AddComponent(ErrorEntry entry)
	{
		// Only the first entry for a line is kept and later ones on the same line are ignored;
		// GetComponents hands out this same table.
		if(entries.ContainsKey(entry.Line.ToString()))
			return;
		entries[entry.Line.ToString()] = entry;
	}

	/// <summary>
	/// return entries
	/// </summary>
	/// <returns></returns>
	public Hashtable GetComponents()
	{
		return entries;
	}

	private string name;
	private EntryList definition;
	private int size;

	//表达式表
	private Hashtable entries;

}
