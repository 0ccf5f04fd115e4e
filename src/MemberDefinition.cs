/*
 * Holds one symbol of the converted program: its name, type, kind, access and parameters, plus the
 * links that place it in SymbolTable's trees and scopes. The constructor prepares the name and
 * defaults the type to the object type. The query methods derive array size, type name and
 * form-ness from these fields, and Clear tears down the linked trees recursively.
 */
using System;
using System.Collections;

public class MemberDefinition
{
	public string name;
	public TypeReference returnType;
	public int symbolKind;
	public int accessLevel;
	public int scopeDepth;
	public bool isArray;
	public bool isFlagged;
	public int arrayRank;
	public bool isRefParam;
	public MemberDefinition memberTree;
	public IFileConverter owner;
	public int argKind;
	public MemberDefinition nextOverload;
	public MemberDefinition treeLeft;
	public MemberDefinition treeRight;
	public MemberDefinition parentScope;

	public ArrayList parameters;
	public TypeWriter typeWriter;

	public MethodWriter writer;

	public string originalName = null;
	public Type sourceType = null;

	public int ordinal = 0;
	public string summaryText = null;

	public string signature = null;
	public string attributeText = null;

	public string headerText = null;

	public bool isConstructor = false;

	/// <summary>
	/// A name that ScriptTypeMapper flags as a C# keyword gets a "__" prefix. originalName keeps
	/// the text unchanged, and SymbolTable compares that.
	/// </summary>
	public MemberDefinition( string text )
	{
		if( ScriptTypeMapper.IsCSharpKeyword(text) )
			name = "__" + text;
		else
			name = text;

		argKind = 0;
		scopeDepth = 0;

		originalName = text;
		isConstructor = false;

        returnType = CommonTypes.ObjectType;		
	}
	
	public bool IsNoType()
	{
		if( returnType == null )
			return true;

		return returnType.Equals(CommonTypes.ObjectType);
	}

	/// <summary>
	/// The member's own arrayRank wins over the type's; 0 means not an array.
	/// </summary>
	public int GetSize()
	{
		if( arrayRank > 0 )
			return arrayRank;
		
		if( returnType!=null && returnType.ArrayRank > 0 )
			return returnType.ArrayRank;

		return 0;
	}

	/// <summary>
	/// Clears the child tree, the overload chain and both tree branches recursively, so clearing a
	/// root empties everything below it.
	/// </summary>
	public void Clear()
	{
		name = null;
		returnType = null;

		if( memberTree!=null )
			memberTree.Clear();
		memberTree = null;
		owner = null;

		if( nextOverload!=null )
			nextOverload.Clear();
		nextOverload = null;

		if( treeLeft!=null )
			treeLeft.Clear();
		treeLeft = null;

		if( treeRight!=null )
			treeRight.Clear();
		treeRight = null;

		parentScope = null;

		if (parameters != null)
			parameters.Clear();
		parameters = null;

		originalName = null;
	}

	private static string Capitalize( string text )
	{
		string result = text.Substring(0,1).ToUpper();
		result += text.Substring(1);
		return result;
	}

	public bool IsRefArgument() // var parameter
	{
		if( argKind == 1 && isRefParam )
			return true;
		return false;
	}

	public string GetTypeName()
	{
		if (symbolKind == SymbolTable.KindVoid)
			return "void";

		if (returnType == null)
		{
			if (symbolKind == SymbolTable.KindVoid)
				return "void";
			return "";
		}

		return returnType.TypeName;
	}

	public bool IsArray()
	{
		if (isArray)
			return true;

		if (returnType!=null && returnType.IsArray)
			return true;
		return false;
	}

	public bool IsFormType()
	{
		if( returnType!=null )
		{
			if( returnType.ClassRef!=null )
			{
				// Only a direct Form or UserControl CLR type counts. Without a class reference,
				// the check follows the type's Origin unless Origin is this member.
				if( returnType.ClassRef.ClrType!=null && ( returnType.ClassRef.ClrType.FullName.Equals("System.Windows.Forms.Form") || returnType.ClassRef.ClrType.FullName.Equals("System.Windows.Forms.UserControl") ) )
					return true;
			}
			else if( returnType.Origin!=null && returnType.Origin != this )
				return returnType.Origin.IsFormType();
		}
		return false;
	}
}
