/*
 * Keeps two stacks of integer counts and a doubly linked list of ChainNode values, appended at the
 * tail and cut off from the tail in runs. Counts are stored one higher than the value passed in,
 * and each pop or peek on an empty stack returns 0.
 */
using System.Text;//Stringbuilder
using System.Collections;//stack

/// <summary>
/// callstack
/// </summary>
public class ArgumentChain
{
	/// <summary>
	/// PushArgCount(2) stores 3 and PopArgCount then returns 3, so callers pass one less than the
	/// value they want back.
	/// </summary>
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

	#region 两栈协同之剩余参数
	//多参数 用逗号分开
	public void AddItem(ParameterSpec decl)
	{
		if (this.lastNode == null)
		{
			this.rootNode = this.lastNode = new ChainNode(decl);
		}
		else
		{
			this.lastNode.next = new ChainNode(decl);
			this.lastNode.next.previous = this.lastNode;
			this.lastNode = this.lastNode.next;
		}
	}
	/// <summary>
	/// The first spec is appended like AddItem; the second hangs on the new tail's pair link,
	/// outside the next/previous chain.
	/// </summary>
	public void AddPair(ParameterSpec vari, ParameterSpec assign)
	{
		if (this.lastNode == null)
		{
			this.rootNode = this.lastNode = new ChainNode(vari);
		}
		else
		{
			this.lastNode.next = new ChainNode(vari);
			this.lastNode.next.previous = this.lastNode;
			this.lastNode = this.lastNode.next;
		}
		this.lastNode.pair = new ChainNode(assign);
	}
	/// <summary>
	///访问前N个栈元素
	/// </summary>
	/// <param name="n"></param>
	/// <returns></returns>
	public ChainNode TakeFromEnd(int n)
	{
		ChainNode stack = null;
		if (n == 0)
			return stack;
		try
		{
			// Walks n-1 steps back to the head of the run to cut, and the node before it becomes
			// the tail; if n exceeds the list length, null comes back and the list is unchanged.
			stack = this.lastNode;
			for (int i = 0; i < n - 1; i++)
			{
				stack = stack.previous;
			}
			if (stack != null)
			{
				lastNode = stack.previous;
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
		return stack;
	}
	public void Clear()
	{
		this.methodParaStack.Clear();
		this.paraChildStack.Clear();
		if (rootNode != null)
		{
			rootNode = null;
			this.lastNode = null;
		}
	}
	#endregion

	ChainNode rootNode = null;
	public ChainNode lastNode = null;
	Stack methodParaStack = new Stack();
	Stack paraChildStack = new Stack();
}
