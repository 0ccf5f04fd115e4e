using System;

/// <summary>
/// Expression Node
/// </summary>
public class ExprNode
{
    private ExprNode()
    {
        ename = "";
        isEmpty = false;
        leftText = null;
        rightText = null;
    }
	public ExprNode(string s) : this()
	{
		ename = s;
		isEmpty = false;
	}
	public ExprNode(string s,TypeReference g):this()
	{
		ename = s;
		typeInfo = g;
		isEmpty = false;
	}

	public string GetText()
	{
		return ename;
	}
	public ExprNode GetNext()
	{
        return next;
	}
	public ExprNode GetPrevious()
	{
        return previous;
	}
	public string GetUnquoted()
	{
		string tempstr=ename;
		if(tempstr.StartsWith("\""))
			tempstr=tempstr.Substring(1,tempstr.Length-1-1);
		return tempstr;
	}
	public double GetNumber()
	{
		// Zero doubles as "not parsed yet", so a real zero value is reparsed on each call. Boolean
		// nodes are never parsed.
		if(0 == numericValue && typeInfo.TypeCode != TypeKind.Boolean)
		{
			try
			{
				string temp = GetUnquoted();
				numericValue = Double.Parse(temp);
			}
			catch
			{
				numericValue = 0;
			}
		}
		return numericValue;
	}

	public TypeKind GetKind()
	{
		if (typeInfo != null)
			return typeInfo.TypeCode;
		else
			return TypeKind.Null;
	}
	public TypeReference GetTypeInfo()
	{
		if (typeInfo == null)
			return CommonTypes.ObjectType;
		else
			return typeInfo;
	}

	public void Detach()
	{
		this.previous = null;
		this.next = null;
		// Clears the text as well as the links, so a detached node returns null from GetText.
		ename = null;
	}
	public void SetNext(ExprNode node_nxt)
	{
		this.next=node_nxt;
	}

	/// <summary>
	/// 方法表达式
	/// </summary>
	public MemberDefinition GetDeclaration()
	{
		return declaration;
	}
	/// <summary>
	/// 添加表达式
	/// </summary>
	/// <param name="e"></param>
	/// <param name="g"></param>
	public void AppendText(string e,TypeReference g)
	{
		this.ename += e;
		this.typeInfo = g;
		declaration = null;
	}
	/// <summary>
	/// 判断是否转型
	/// </summary>
	/// <param name="g"></param>
	public void SetTypeInfo(TypeReference g)
	{
		// The text is reformatted for the new type before typeInfo changes, because the formatter
		// reads the node's current type.
		ename = ScriptTypeMapper.FormatValue(this, g);
		typeInfo = g;
		declaration = g.Origin;
	}

	/// <summary>
	/// 转型
	/// </summary>
	/// <param name="retype"></param>
	public void SetKind(TypeKind retype)
	{
		ename = ScriptTypeMapper.FormatValueByKind(this, retype);
		typeInfo = new TypeReference(retype);
		declaration = null;
	}

	public bool IsCharLiteral()
	{
		if(isLiteral)
		{
			if(this.typeInfo.TypeCode == TypeKind.Char)
			{
				return true;
			}
			if(this.typeInfo.TypeCode == TypeKind.String)
			{
				// A one-character string literal also counts as a char literal.
				if(this.GetUnquoted().Length == 1)
					return true;
			}
		}
		return false;
	}

	public ExprNode Clone()
	{
		ExprNode temp= new ExprNode();
		// Throws when typeInfo is null, e.g. for a node built with the one-argument constructor.
		temp.typeInfo = typeInfo.Clone();
		temp.declaration = declaration;
		temp.isLiteral = isLiteral;
		temp.numericValue = numericValue;
		temp.ename = ename;
		temp.next = null;
		temp.previous = null;
		temp.owner = null;
		temp.isEmpty = isEmpty;
		return temp;
	}
	public double numericValue = 0;
	private TypeReference typeInfo ;  //类型域
	public MemberDefinition declaration;
	private string ename;
	public ExprNode previous = null;
	public ExprNode next = null;
	public ExprNode owner;
	public bool isLiteral = false;
	//是否是常数

	public string leftText = null, rightText = null;
	/// <summary>
	/// 置空标志
	/// </summary>
	public bool isEmpty = false;
}
