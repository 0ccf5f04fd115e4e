using System.Collections;

/// <summary>
/// SourceStore 源数据
/// </summary>
public class FormResource
{
	public FormResource(string name)
	{
		this.aliasName = name;
		exprMap = new Hashtable();
		// Tokenises the name given here; the token list's MaxDepth becomes the initial Size.
		SourceTokenizer tokenizer = new SourceTokenizer(aliasName);
		defines = tokenizer.Tokenize();
		exprLen = defines.MaxDepth;
	}

	public string Name
	{
		get
		{
			return this.aliasName;
		}
		set
		{
			this.aliasName = value;
		}
	}

	public EntryList Definition
	{
		get
		{
			return this.defines;
		}
	}

	public int Size
	{
		get
		{
			return this.exprLen;
		}

		set
		{
			this.exprLen = value;
		}
	}


	/// <summary>
	/// 清空表达式
	/// </summary>
	public void ClearComponents()
	{
		//表达式清空
		if(exprMap!=null)
			exprMap.Clear();
	}
	public void AddComponent(ErrorEntry entry)
	{
		// Entries are keyed by their line number as text; only the first entry per line is kept.
		if(exprMap.ContainsKey(entry.Line.ToString()))
			return;
		exprMap[entry.Line.ToString()] = entry;
	}

	/// <summary>
	/// return exprMap
	/// </summary>
	/// <returns></returns>
	public Hashtable GetComponents()
	{
		return exprMap;
	}

	private string aliasName;
	private EntryList defines;
	private int exprLen;

	//表达式表
	private Hashtable exprMap;

}
