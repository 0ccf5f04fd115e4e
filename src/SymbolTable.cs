/*
 * Keeps the symbols of one converted file as binary trees of MemberDefinition nodes. The top-level
 * tree starts at rootNode, and each scope's members hang from its memberTree, ordered by
 * lowercased originalName with greater names to the left. EnterScope and LeaveScope move
 * currentScope and nestingLevel and must be called in pairs. FindOrCreate adds to the root tree at
 * level 0 and to the current scope above it. Lookups search from the current scope outward through
 * parentScope to the root, and ResolveName then asks the converter's search_uses.
 */
using System;
using System.Collections;

public class SymbolTable
{
	public MemberDefinition rootNode;

	private Hashtable sharedMembers;
	private Hashtable extraMembers;

	public MemberDefinition currentScope;
	private IFileConverter converter;

	/// <summary>
	/// Static, so it is shared by every table and set back to false by each constructor; InsertNode
	/// and FindInTree read it.
	/// </summary>
	private static bool caseSensitive = false;

	public bool isClassScope = false;

	public static int KindShared = 1;
	public static int KindNone = 0;
	public static int KindDefault = 0;

	public static int KindVoid = 10;// procedure
	public static int KindValue = 11;// function
	public static int KindNamespace = 12;
	public static int KindAlias = 13;
	public static int KindPointer = 14;

	public void Reset()
	{
		converter = null;

		if( rootNode!=null )
			rootNode.Clear();
		rootNode = null;

		currentScope = null;

		if( sharedMembers!=null )
			sharedMembers.Clear();
		sharedMembers = null;

		if( extraMembers!=null )
			extraMembers.Clear();
		extraMembers = null;
	}

	private int nestingLevel=0;

	public SymbolTable( IFileConverter fileConverter )
	{
		nestingLevel = 0;
		converter = fileConverter;

		caseSensitive = false;
		isClassScope = false;
	}

	public void SetFlag( bool flag )
	{
	}

	public void ResetScope()
	{
		nestingLevel = 0;
		currentScope = null;
	}

	/// <summary>
	/// currentScope and its parameters list must both be set.
	/// </summary>
	public void AddChild( MemberDefinition child )
	{
		currentScope.parameters.Add(child);
	}

	public void LeaveScope()
	{
		if( currentScope != null )
			currentScope = currentScope.parentScope;
		// nestingLevel drops even with no current scope, and a negative level makes FindOrCreate
		// return null.
		nestingLevel--;
	}

	public int GetNestingLevel()
	{
		return nestingLevel;
	}

	public void EnterScope( MemberDefinition scope )
	{
		currentScope = scope;
		nestingLevel ++;
	}

	public void SetCurrent( MemberDefinition scope )
	{
		currentScope = scope;
	}

	/// <summary>
	/// Stores kind as accessLevel. KindShared members are also indexed by name, and Hashtable.Add
	/// throws for a second member with the same name.
	/// </summary>
	public void RegisterKind( MemberDefinition member, int kind )
	{
		member.accessLevel = kind;
		if( sharedMembers == null )
			sharedMembers = new Hashtable();
		if( kind == KindShared )
			sharedMembers.Add( member.name, member );
	}

	public MemberDefinition FindOrCreate( string text )
	{
		if( nestingLevel == 0 )
			return GetOrCreateRoot(text);
		else if( nestingLevel > 0 )
			return GetOrAddChild(currentScope, text);
		return null;
	}

	public MemberDefinition GetOrCreateRoot( string text )
	{
		if( rootNode!=null )
			return InsertNode(rootNode, text);

		rootNode = new MemberDefinition(text);
		rootNode.scopeDepth = nestingLevel;
		return rootNode;
	}

	public MemberDefinition GetOrAddChild( MemberDefinition parent, string text )
	{
		if( parent.memberTree==null )
		{
			parent.memberTree = new MemberDefinition(text);
			parent.memberTree.parentScope = parent;
			parent.memberTree.scopeDepth = nestingLevel;
			return parent.memberTree;
		}
		else
			return InsertNode(parent.memberTree, text);
	}

	/// <summary>
	/// Walks down from node comparing names and returns an existing node with an equal name instead
	/// of adding a duplicate. Otherwise the new node hangs left of the last node visited when its
	/// name is greater, and right when smaller, so inserting "bar" under "foo" puts it on the
	/// right. Its parentScope becomes currentScope.
	/// </summary>
	private MemberDefinition InsertNode( MemberDefinition node, string text )
	{
		if( node == null )
		{
			node = new MemberDefinition(text);
			node.scopeDepth = nestingLevel;
			return node;
		}

		MemberDefinition created = new MemberDefinition(text);
		created.scopeDepth = nestingLevel;

		MemberDefinition current = node;
		MemberDefinition last = current;

		int compare = 0;
		string key = created.originalName.ToLower();
		while( current!=null )
		{
			last = current;

			if( !caseSensitive )
				compare = key.CompareTo( current.originalName.ToLower() );
			else
				compare = created.originalName.CompareTo( current.originalName );
			if( compare > 0 )
				current = current.treeLeft;
			else if( compare < 0 )
				current = current.treeRight;
			else
				return current;
		}
		if( current == null )
		{
			if( compare > 0 )
			{
				last.treeLeft = created;
			}
			else
			{
				last.treeRight = created;
			}
		}

		created.parentScope = currentScope;

		return created;
	}

	/// <summary>
	/// Searches node's child tree first, then the tree starting at node itself, so a member of the
	/// scope wins over a same-named sibling.
	/// </summary>
	public static MemberDefinition FindInSubtree( MemberDefinition node, string text )
	{
		if( node == null )
			return null;
		
		MemberDefinition found = FindInTree( node.memberTree, text );
		if( found == null )
			found = FindInTree(node, text);

		if( found != null )
			return found;

		return null;
	}

	public static MemberDefinition FindInTree( MemberDefinition node, string text )
	{
		if( node == null )
			return null;

		MemberDefinition current = node;
		int compare = 0;

		string key = text.ToLower();
		while( current!=null )
		{
			if( !caseSensitive )
				compare = key.CompareTo( current.originalName.ToLower() );
			else
				compare = text.CompareTo( current.originalName );
			if( compare > 0 )
				current = current.treeLeft;
			else if( compare < 0 )
				current = current.treeRight;
			else
				return current;
		}
		return null;
	}

	/// <summary>
	/// Walks outward from currentScope and, after the outermost scope, searches the root tree once.
	/// Any exception is swallowed and gives null.
	/// </summary>
	public MemberDefinition FindInScope( string text )
	{
		MemberDefinition found = null;
		
		try
		{
			MemberDefinition scope = currentScope;
			// With no current scope, the file's top-level names are searched.
			if( scope == null )
				found = FindInRoot(text);
			while( scope!=null )
			{
				found = FindInSubtree(scope, text );
				if( found!=null )
					break;
				scope = scope.parentScope;
				if( scope == null )
				{
					found = FindInTree(rootNode, text);
				}
			}
		}
		catch( Exception )
		{
		}
		return found;
	}

	public MemberDefinition FindInRoot( string text )
	{
		return FindInSubtree( rootNode, text );
	}

	/// <summary>
	/// converter must be set. Reset makes it null, so an unresolved name would then throw here.
	/// </summary>
	public MemberDefinition ResolveName( string text )
	{
		MemberDefinition found = this.FindInScope(text);

		if( found == null )
			found = converter.search_uses(text);
		
		return found;
	}
}
