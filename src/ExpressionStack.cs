/*
 * Turns parsed expression terms into C# argument text. Terms are appended as ExprNode values to a
 * doubly linked chain. One stack records how many nodes each argument list owns and another
 * records how many lists a call has; the Build and Combine methods pop these counts, detach that
 * many tail nodes and join their texts. Counts are stored one higher than the value passed, and
 * pops on an empty stack return 0.
 */
using System;
using System.Text;//Stringbuilder
using System.Collections;//stack

/// <summary>
/// callstack
/// </summary>
public class ExpressionStack
{
	public void PushArgCount(int n)
	{
		this.paraChildStack.Push(n + 1);
	}

	public int PopArgCount()
	{
		if (this.paraChildStack.Count == 0)
			return 0;
		return (int)this.paraChildStack.Pop();
	}

	public bool HasPending()
	{
		if (this.methodParaStack.Count > 0)
			return true;
		return false;
	}

	public int PeekArgCount()
	{
		if (this.paraChildStack.Count == 0)
			return 0;
		return (int)this.paraChildStack.Peek();
	}


	public void PushDepth(int n)
	{
		this.methodParaStack.Push(n + 1);
	}

	public int PopDepth()
	{
		if (this.methodParaStack.Count == 0)
			return 0;
		return (int)this.methodParaStack.Pop();
	}


	/// <summary>
	/// 从表达式到方法参数列表一顺书写
	/// </summary>
	/// <param name="method"></param>
	/// <param name="indexed"></param>
	public string BuildParameterList(MemberDefinition method, bool indexed)
	{

		if (indexed)
		{
			return this.BuildAccessor(true);
		}

		// The popped count is the number of tail nodes that form this call's arguments; a count of
		// 0, or more than the chain holds, gives null.
		int count = PopArgCount();
		ExprNode node = DetachFromEnd(count);
		if (node == null)
			return null;

		ExprNode nodeBak = node;
		string kstr = "";
		try
		{
			// Pairs parameters with nodes in order and prefixes "ref " for by-reference ones;
			// nodes beyond the parameter count are added by the loop after the catch. Example:
			// nodes a, b, c and two parameters, the second by reference, give "(a, ref b, c)".
			foreach (MemberDefinition p in method.parameters)
			{
				if (node == null)
				{
					break;
				}

				if (p.IsRefArgument())
					kstr += "ref " + node.GetText();
				else
					kstr += node.GetText();
				if (node.next != null)
					kstr += ", ";
				node = node.GetNext();

			}
		}
		catch
		{
			// If the pairing throws, the text is rebuilt from the first detached node as a plain
			// comma list with no ref markers, which leaves node null so the trailing loop adds
			// nothing.
			kstr = "";
			node = nodeBak;
			while (node != null)
			{
				kstr += node.GetText();
				if (node.next != null)
					kstr += ", ";
				node = node.GetNext();
			}
		}
		for (; (node != null); node = node.GetNext())
		{
			kstr += node.GetText();
			if (node.next != null)
				kstr += ", ";
		}
        return "(" + kstr + ")";
	}

	/// <summary>
	/// 从后往前书写
	/// </summary>
	/// <returns></returns>
	public string BuildAccessor(bool dot)
	{
		//计数 
		int n = PopArgCount();
		if (0 == n)
			return null;
		// The n tail nodes are merged into one node "x, y", which is detached and wrapped: dot
		// true gives "[x, y]", false gives "(x, y)".
		CombineArgs(n);
		ExprNode node = null;
		string kstr = "";
		node = DetachFromEnd(1);
		if (false == dot)
		{
			kstr += "(" + node.GetText() + ")";
		}
		else
		{
			kstr += "[" + node.GetText() + "]";
		}
		return kstr;
	}

	public string BuildArrayIndices()
	{
		int n = PopArgCount();
		ExprNode node = null;
		string kstr = "";
		int i = 0;
		//计数
		node = DetachFromEnd(n);
		//节点
		ExprNode tNode = null;
		kstr += "[";
		// Each of the n detached nodes is converted to Int32 text, offset by one and unlinked; the
		// chain must hold at least n nodes, and n = 0 gives "[]".
		for (i = 0; i < n; i++)
		{
			tNode = node.next;
			kstr += ScriptTypeMapper.FormatValueByKind(node, TypeKind.Int32) + " + 1";
			if (i != n - 1)
				kstr += ", ";
			node.Detach();
			node = tNode;
		}
		return kstr += "]";
	}

	public ExprNode PopNodeChain()
	{
		// Peek throws if no depth was pushed. The argument counts under the current call are
		// popped, summed and pushed back in order, and count - 1 restores each stored value.
		// Counts 2 and 1 give NodeAt(2), the first of those three nodes, which stays attached.
		int n = (int)this.methodParaStack.Peek();
		int count = 0;
		int nCount = 0;
		ExprNode node = null;
		Stack s = new Stack();
		while (n > 0)
		{
			n--;
			count = PopArgCount();
			nCount += count;
			s.Push(count);
		}
		while (s.Count != 0)
		{
			PushArgCount(((int)s.Pop()) - 1);
		}
		if (nCount >= 1)
		{
			node = this.NodeAt(nCount - 1);
		}
		return node;
	}

	//推出整个栈顶
	public string BuildNestedCalls()
	{
		int n = PopDepth();
		int cou = 0;
		ExprNode node = null;
		string kstr = null;
		Stack s = new Stack();
		// The top count belongs to the last appended list, so pieces are stacked and then popped
		// to restore source order: count 2 (x, y) below count 1 (b) yields "(x, y)(b)". A level
		// with count 0 writes "()", and depth 0 returns "".
		while (n > 0)
		{
			kstr = "";
			n--;
			cou = PopArgCount();
			if (cou > 0)
			{
				CombineArgs(cou);
				node = DetachFromEnd(1);
				//参数
				kstr += "(" + node.GetText() + ")";
			}
			else
			{
				kstr += "()";
			}
			s.Push(kstr);
		}
		kstr = "";
		while (s.Count > 0)
		{
			kstr += (string)s.Pop();
		}
		return kstr;
	}

	//多参数 用逗号分开
	public void PushName(string ename)
	{
		if (this.lastNode == null)
		{
			this.rootNode = this.lastNode = new ExprNode(ename,new TypeReference());
		}
		else
		{
			this.lastNode.next = new ExprNode(ename,new TypeReference());
			this.lastNode.next.previous = this.lastNode;
			this.lastNode = this.lastNode.next;
		}
	}
	
	public void PushNamed(string ename,string sym,string decl)
	{
		PushName(ename);
		lastNode.leftText = sym;
		lastNode.rightText = decl;
	}
	public void AppendNode(ExprNode node)
	{
		if (this.lastNode == null)
		{
			this.rootNode = this.lastNode = node;
		}
		else
		{
			// node.next is left as it was, which lets PushChain keep walking the chain it appends.
			this.lastNode.next =node;
			node.previous = this.lastNode;
			this.lastNode = this.lastNode.next;
		}
	}

	public void PushNumber(string ename, double n, TypeReference grp)
	{
		if (this.lastNode == null)
		{
			this.rootNode = this.lastNode = new ExprNode(ename, grp);
		}
		else
		{
			this.lastNode.next = new ExprNode(ename, grp);
			this.lastNode.next.previous = this.lastNode;
			this.lastNode = this.lastNode.next;
		}
		this.lastNode.isLiteral = true;
		this.lastNode.numericValue = (n);
	}

	
	public void PushParameter(MemberDefinition member)
	{
	    if (member.returnType == null)
	    {
            // The member itself is given the object type, so later readers of it see that type as
            // well.
            member.returnType = CommonTypes.ObjectType;
	    }
	    this.PushTyped(member.name, member.returnType);
		this.lastNode.declaration = member;
	}


	public void PushEmpty()
	{
		if (this.lastNode == null)
		{
			this.rootNode = this.lastNode = new ExprNode("",CommonTypes.ObjectType.Clone());
		}
		else
		{
			this.lastNode.next = new ExprNode("",CommonTypes.ObjectType.Clone());
			this.lastNode.next.previous  = this.lastNode;
			this.lastNode = this.lastNode.next;
		}
		this.lastNode.isEmpty = true;
	}

	public void PushTyped(string ename, TypeReference grp)
	{
		if (this.lastNode == null)
		{
			this.rootNode = this.lastNode = new ExprNode(ename, grp);
		}
		else
		{
			this.lastNode.next = new ExprNode(ename, grp);
			this.lastNode.next.previous = this.lastNode;
			this.lastNode = this.lastNode.next;
		}
	}

	public ExprNode NodeAt(int n)
	{
		ExprNode node = this.lastNode;
		int i = 0;
	    try
		{
			for (i = 0; i < n; i++)
			{
				node = node.previous;
			}
		}
		catch (System.Exception)
		{
			return null;
		}
		return node;
	}

	public ExprNode DetachFromEnd(int n)
	{
		ExprNode node = null;
		if (n == 0)
			return node;
		try
		{
			node = this.lastNode;
			for (int i = 0; i < n - 1; i++)
			{
				node = node.previous;
			}
			if (node != null)
			{
				lastNode = node.previous;
				if (lastNode != null)
				{
					lastNode.next = null;
				}
			}
		}
		catch
		{
		}
		//return back
		if (lastNode != null)
			lastNode.next = null;
		return node;
	}

	//剩余参数反入栈中 类似学会 slice[1][2]
	public Stack CollectArgs()
	{
		Stack s = new Stack();
		int n = PopDepth();
		int count = 0;
		ExprNode node = null;
		// Each level's detached run, or null for a level with no arguments, is pushed in pop
		// order, so the first level's run ends up on top of the returned stack.
		while (n > 0)
		{
			n--;
			count = PopArgCount();
			if (count > 0)
			{
				node = DetachFromEnd(count);
				s.Push(node);
			}
			else
			{
				s.Push(null);
			}
		}
		return s;
	}

	public void CombineArgs(int child)
	{
		ExprNode node = null;
		StringBuilder ks = new StringBuilder();
		int i = 0;
		// The tail nodes are replaced by one node whose text joins theirs with ", " and whose type
		// is a fresh default TypeReference; each source node is unlinked. With child 0, a node
		// with empty text is pushed.
		node = DetachFromEnd(child);
		ExprNode nodeBak = null;
		for (i = 0; i < child; i++)
		{
			nodeBak = node.next;
			ks.Append(node.GetText());
			if (i != child - 1)
			{
				ks.Append(", ");
			}
			node.Detach();
			node = nodeBak;
		}
		this.PushName(ks.ToString());
	}

	public void PushChain(ExprNode node)
	{
		int i = 0;
		for (ExprNode nodeBak = node; (nodeBak != null); nodeBak = nodeBak.next)
		{
			AppendNode(nodeBak);
			i++;
		}
		// With i nodes appended, passing i - 1 stores i; an empty chain stores 0.
		PushArgCount(i - 1);
	}
	
	public void Reset()
	{
		this.methodParaStack.Clear();
		this.paraChildStack.Clear();
		// rootNode is the node that started the current chain; dropping it and lastNode empties
		// the chain.
		if (rootNode != null)
		{
			rootNode.Detach();
			rootNode = null;
			lastNode = null;
		}
	}

	ExprNode rootNode = null;
	public ExprNode lastNode = null;
	Stack methodParaStack = new Stack();
	Stack paraChildStack = new Stack();
}
