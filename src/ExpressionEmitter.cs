/*
 * Turns parsed Pascal literals and operators into C# expression text on the current unit's operand
 * stack. Each Emit method detaches the operands it needs from the end of unit.Options, builds the
 * C# text and pushes one result typed from the operator and operand kinds. Binary operators pass
 * operand texts through Operand, which adds parentheses where C# precedence would otherwise
 * regroup them. The in-operator can also register a using directive on the unit. SetContext points
 * all later calls at another unit's stack.
 */
using System;
using System.Collections;

/// <summary>
/// Rewrites Pascal operands and operators as C# text on the current unit's operand stack
/// (unit.Options), popping operands and pushing one result with its type.
/// </summary>
public class ExpressionEmitter
{
	/// <summary>
	/// Unit whose operand stack every emit reads and writes; it starts as the parser's Scanner and
	/// is replaced by SetContext.
	/// </summary>
	private SourceUnit unit;

	private ParserBase parser=null;

	public ExpressionEmitter(ParserBase parser)
	{
		unit=parser.Scanner;
		this.parser=parser;
	}

	public void SetContext(SourceUnit unit)
	{
		this.unit=unit;
	}

	public void EmitLiteral(ParameterSpec node)
	{
		try
		{
			// The literal text is pushed unchanged, with the parsed number kept beside it; when
			// Double.Parse throws on the text, the catch pushes the same text with value 0, so a
			// node still reaches the stack.
			unit.Options.PushNumber(node.ArgName,Double.Parse(node.ArgName),new TypeReference(node.Kind));
		}
		catch
		{
			unit.Options.PushNumber(node.ArgName,0,new TypeReference(node.Kind));
		}
	}

	public void EmitStringLiteral(ParameterSpec node)
	{
		unit.Options.PushNumber(node.ArgName,0,new TypeReference(node.Kind));
	}

	public void EmitBoolean(bool isTrue)
	{
		if (isTrue) 
		{
			// True is stored with value -1 and false with 0, next to the C# keyword text.
			unit.Options.PushNumber("true",-1,CommonTypes.BoolType);
		} 
		else 
		{
			unit.Options.PushNumber("false",0,CommonTypes.BoolType);
		}
	}

	public void EmitNullLiteral()
	{
		// Same text as EmitNullReference, but typed NullType instead of AnyType.
		unit.Options.PushTyped("null",CommonTypes.NullType);
	}


	public void EmitNullReference()
	{

		unit.Options.PushTyped("null",CommonTypes.AnyType);
	}

	public void EmitNegation()
	{
		// Consumes one operand and picks the operator by its kind. An Object operand is dropped
		// and replaced by a null literal, and Boolean gets '!'. Int32, Int64, Double, Single and
		// DateTime get '~' typed Int32, and any other kind falls back to '!' typed Boolean.
		// Example: a Double x becomes '~x' typed Int32.
		ExprNode stax=unit.Options.DetachFromEnd(1);
		TypeKind typeHolder=stax.GetKind();

		if (typeHolder ==TypeKind.Object)
		{
			this.EmitNullLiteral();
		}
		else if(typeHolder ==TypeKind.Boolean)
		{
			unit.Options.PushTyped("!"+stax.GetText(),CommonTypes.BoolType);
		}
		else
		{
			string newText="";
			TypeReference wt;
			if (typeHolder ==TypeKind.Int32 || typeHolder==TypeKind.Int64 || 
				typeHolder==TypeKind.Double || typeHolder==TypeKind.Single  || typeHolder==TypeKind.DateTime)
			{
				newText="~";
				wt=CommonTypes.Int32Type.Clone();
				
			}
			else
			{
				newText="!";
				wt=CommonTypes.BoolType.Clone();
			}
			newText+=stax.GetText();

			unit.Options.PushTyped(newText,wt);			
		}
	}


	public void EmitUnarySign(ParameterSpec node)
	{
		// Any sign text other than "+" is treated as minus.
		if (node.ArgName.Equals("+"))
		{
			EmitUnaryPlus();
		}
		else
		{
			EmitUnaryMinus();
		}
	}

	public void EmitUnaryPlus()
	{
		ExprNode stax=unit.Options.DetachFromEnd(1);
		// Keeps the operand's type and prefixes a spaced sign, so x becomes ' +x'.
		String newText=" +"+stax.GetText();

		unit.Options.PushTyped(newText,stax.GetTypeInfo());
	}

	public void EmitUnaryMinus()
	{
		ExprNode stax=unit.Options.DetachFromEnd(1);
		String newText=" -"+stax.GetText();

		unit.Options.PushTyped(newText,stax.GetTypeInfo());
	}

	public void EmitCharOperator(ParameterSpec node)
	{
		// Only the first character of the token selects the operation; the letter codes handled in
		// EmitBinaryOperator stand for word operators.
		char ch=node.ArgName[0];

		EmitBinaryOperator(ch);
	}

	private void EmitBinaryOperator(char ch)
	{

		// Detaches the top two operands: the first node supplies the left text and its GetNext()
		// the right, in the order they are joined below.
		ExprNode stax2=unit.Options.DetachFromEnd(2);

		String strNew=null;

		TypeReference typeInfo1=null;
		TypeKind typeHolder1=stax2.GetKind();
		TypeKind typeHolder2=stax2.GetNext().GetKind();

		typeInfo1 =stax2.GetTypeInfo();
		TypeReference typeInfo2=stax2.GetNext().GetTypeInfo();

		// Enum operands count as Int32; typeHolder is then whichever of the two kinds compares
		// greater in TypeKind order.
		if (typeInfo1.IsEnum) 
		{ 
			typeHolder1 = TypeKind.Int32;
		} 
		if (typeInfo2.IsEnum) 
		{ 
			typeHolder2 = TypeKind.Int32; 
		}

		TypeKind typeHolder =(typeHolder1> typeHolder2? typeHolder1:typeHolder2);

		// Operand texts wrapped where C# binds an operator of theirs more loosely than ch.
		bool bits = typeHolder==TypeKind.Int32 || typeHolder==TypeKind.Int64 || typeHolder==TypeKind.Double;
		// rank is the C# precedence of the emitted operator on the csRank scale. It is 13 for
		// multiplicative operators, 12 additive, 11 shifts, 10 relational and 9 equality. 'A' and
		// 'O' get 8 and 6 for bitwise & and | when the kind is Int32, Int64 or Double, and 5 and 4
		// for && and || otherwise. Codes such as 'I', 'S' and 'B' get 0, so their operands are
		// never wrapped.
		int rank = "*/DM".IndexOf(ch)>=0 ? 13 : "+-".IndexOf(ch)>=0 ? 12 : "HR".IndexOf(ch)>=0 ? 11
			: "<>LG".IndexOf(ch)>=0 ? 10 : "=N".IndexOf(ch)>=0 ? 9 : ch=='A' ? (bits ? 8 : 5) : ch=='X' ? 7 : ch=='O' ? (bits ? 6 : 4) : 0;
		// Example: for '*' with left text 'a + b', ' + ' ranks 12, below 13, so the result is '(a
		// + b) * c'.
		string lt = Operand(stax2.GetText(), rank);
		string rt = Operand(stax2.GetNext().GetText(), rank);

		switch (ch)
		{
			case '+':
				strNew =lt + " + "+ rt;
				
				unit.Options.PushTyped(strNew,CommonTypes.ForTypeKind(typeHolder));
				break;
			case '-':
				strNew =lt;
				strNew+=" - ";
				strNew+=rt;
				unit.Options.PushTyped(strNew,CommonTypes.ForTypeKind(typeHolder));
				break;
			case '*':
				// Multiplication is always typed Double, whatever the operand kinds.
				typeHolder =TypeKind.Double;
				strNew =lt;
				strNew+=" * ";
				strNew+=rt;
				unit.Options.PushTyped(strNew,CommonTypes.ForTypeKind(typeHolder));
				break;
			case 'M':
				typeHolder =TypeKind.Int32;
				strNew =lt;
				strNew+=" % ";
				strNew+=rt;
				unit.Options.PushTyped(strNew,CommonTypes.Int32Type.Clone());
				break;
			case 'D':
				strNew =lt;
				strNew+=" / ";
				strNew+=rt;
				// 'D' keeps the combined kind, so two Int32 operands give C# integer division.
				unit.Options.PushTyped(strNew,new TypeReference(typeHolder));
				break;
			case '/':
				// Delphi's '/' is a real division also between integers.
				if (typeHolder==TypeKind.Byte || typeHolder==TypeKind.Int16 || typeHolder==TypeKind.Int32 || typeHolder==TypeKind.Int64)
				{
					// Casting the left operand alone makes C# divide in double: i / j with Int32
					// operands becomes '(double)i / j' typed Double.
					lt = "(double)" + lt;
					typeHolder = TypeKind.Double;
				}
				strNew =lt;
				strNew+=" / ";
				strNew+=rt;
				unit.Options.PushTyped(strNew,CommonTypes.ForTypeKind(typeHolder));
				break;
			case '>':
				strNew =lt;
				strNew+=" > ";
				strNew+=rt;
				unit.Options.PushTyped(strNew,CommonTypes.BoolType);
				break;
			case '<':
				strNew =lt;
				strNew+=" < ";
				strNew+=rt;
				unit.Options.PushTyped(strNew,CommonTypes.BoolType);
				break;
			case '=':
				strNew =lt;
				strNew+=" == ";
				strNew+=rt;
				unit.Options.PushTyped(strNew,CommonTypes.BoolType);
				break;
			case 'N':
				strNew =lt;
				strNew+=" != ";
				strNew+=rt;
				unit.Options.PushTyped(strNew,CommonTypes.BoolType);
				break;
			case 'L':
				strNew =lt;
				strNew+=" <= ";
				strNew+=rt;
				unit.Options.PushTyped(strNew,CommonTypes.BoolType);
				break;
			case 'G':
				strNew =lt;
				strNew+=" >= ";
				strNew+=rt;
				unit.Options.PushTyped(strNew,CommonTypes.BoolType);
				break;
			case 'A':
				// Boolean and non-numeric kinds both map to &&; only Int32, Int64 and Double get
				// bitwise & typed Int32. 'O' below follows the same split with || and |.
				if (typeHolder ==TypeKind.Boolean)
				{
					strNew +=lt;
					strNew+=" && ";
					strNew+=rt;
					unit.Options.PushTyped(strNew,CommonTypes.BoolType);						
				}
				else if (typeHolder ==TypeKind.Int32 || typeHolder==TypeKind.Int64 || typeHolder==TypeKind.Double)
				{
					strNew +=lt;
					strNew+=" & ";
					strNew+=rt;
					unit.Options.PushTyped(strNew,CommonTypes.Int32Type.Clone());	
				}
				else
				{
					strNew +=lt;
					strNew+=" && ";
					strNew+=rt;
					unit.Options.PushTyped(strNew,CommonTypes.BoolType);					
				}
				break;
			case 'O':  //逻辑或
				if (typeHolder ==TypeKind.Boolean)
				{
					strNew +=lt;
					strNew+=" || ";
					strNew+=rt;
					unit.Options.PushTyped(strNew,CommonTypes.BoolType);						
				}
				else if (typeHolder ==TypeKind.Int32 || typeHolder==TypeKind.Int64 || typeHolder==TypeKind.Double)
				{
					strNew +=lt;
					strNew+=" | ";
					strNew+=rt;
					unit.Options.PushTyped(strNew,CommonTypes.Int32Type.Clone());	
				}
				else
				{
					strNew +=lt;
					strNew+=" || ";
					strNew+=rt;
					unit.Options.PushTyped(strNew,CommonTypes.BoolType);					
				}
				break;
			case 'X':
				typeHolder =TypeKind.Int32;
				strNew =lt;
				strNew+=" ^ ";
				strNew+=rt;
				unit.Options.PushTyped(strNew,CommonTypes.ForTypeKind(typeHolder));	
				break;
			case 'S':
				// 'is' and 'as' join the raw texts without Operand wrapping; 'as' takes the right
				// operand's type as its result.
				strNew =stax2.GetText();
				strNew+=" is ";
				strNew+=stax2.GetNext().GetText();
				unit.Options.PushTyped(strNew,CommonTypes.BoolType);					
				break;
			case 'B':
				strNew =stax2.GetText() +" as "+ stax2.GetNext().GetText();
				unit.Options.PushTyped(strNew,stax2.GetNext().GetTypeInfo());					
				break;
			case 'I': //IN

				ExprNode wt=stax2.GetNext();
				// With both bounds on the right node, membership becomes a range test: left 'x'
				// with bounds 1 and 5 gives 'x >= 1 && x<= 5'. The left text appears twice in the
				// output.
				if (wt.leftText!=null && wt.rightText!=null)
				{
					String varExpr= stax2.GetText();
					strNew = varExpr+" >= "+ wt.leftText;
					strNew+= " && ";
					strNew+= varExpr+"<= "+wt.rightText;
					unit.Options.PushTyped(strNew,CommonTypes.BoolType);
				}
				else
				{
					strNew =stax2.GetNext().GetText();
					//寻找using System.Collections;
					unit.AddUsing("System.Collections",null);
					strNew ="new ArrayList("+strNew+")";
					strNew +=".Contains(";
					strNew+=stax2.GetText() +")";
					unit.Options.PushTyped(strNew,CommonTypes.BoolType);					
				}

				break;
			case 'H':
				strNew =lt;
				strNew+=" << ";
				strNew+=rt;
				// Shift results share the CommonTypes.Int32Type instance, while the other Int32
				// results push a Clone().
				unit.Options.PushTyped(strNew,CommonTypes.Int32Type);	
				break;
			case 'R':
				strNew =lt;
				strNew+=" >> ";
				strNew+=rt;
				unit.Options.PushTyped(strNew,CommonTypes.Int32Type);	
				break;
			case 'C':
				break;
			case 'E':
				break;
			case 'F':
				break;
			case 'J':
				break;
			case 'K':
				break;
			case 'P':
				break;
			case 'Q':
				break;
			case 'T':
				break;
			case 'U':
				break;
			case 'V':
				break;
			case 'W':
				break;
			case ',':
				break;
			case '.':
				break;
			case '?':
				break;
			case '@':
				break;
		}
	}


	
	/// <summary>
	/// Parallel arrays: csRank[k] is the C# precedence of csOps[k], where a higher number binds
	/// tighter. Each operator is spaced exactly as the emit methods write it, which is how Operand
	/// finds it.
	/// </summary>
	private static string[] csOps = { " || ", " && ", " | ", " ^ ", " & ", " == ", " != ", " < ", " > ", " <= ", " >= ", " is ", " as ", " << ", " >> ", " + ", " - ", " * ", " / ", " % " };
	private static int[] csRank = { 4, 5, 6, 7, 8, 9, 9, 10, 10, 10, 10, 10, 10, 11, 11, 12, 12, 13, 13, 13 };

	/// <summary>
	/// Puts parentheses around an operand text that has, outside brackets and literals, a C#
	/// operator binding more loosely than rank (Delphi's shl/shr/and/or/xor bind tighter).
	/// </summary>
	private static string Operand(string text, int rank)
	{
		// Scans once, tracking bracket depth and quoted literals, where a backslash skips the next
		// character. Only a space at depth 0 outside quotes starts a comparison against the spaced
		// operators. Example: 'f(a + b)' is returned as is, because its ' + ' lies at depth 1.
		int depth = 0;
		char quote = (char)0;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quote != 0)
			{
				if (c == '\\') i++;
				else if (c == quote) quote = (char)0;
			}
			else if (c == '"' || c == '\'') quote = c;
			else if (c == '(' || c == '[' || c == '{') depth++;
			else if (c == ')' || c == ']' || c == '}') depth--;
			else if (c == ' ' && depth == 0)
			{
				for (int k = 0; k < csOps.Length; k++)
				{
					if (csRank[k] < rank && string.CompareOrdinal(text, i, csOps[k], 0, csOps[k].Length) == 0)
						return "(" + text + ")";
				}
			}
		}
		return text;
	}

	public void EmitGroupedOperand()
	{
		ExprNode stax=unit.Options.DetachFromEnd(1);			
		string strNew=null;
		// Example: 'x' stays 'x', but 'a + b' becomes '(a + b)'.
		if (IsSimpleExpression(stax))
		{
			strNew=stax.GetText() ;
		}
		else
		{
			strNew="("+stax.GetText()+")";
		}
		
		unit.Options.PushTyped(strNew,stax.GetTypeInfo());	
		
	}

	public void EmitVariable(ParameterSpec node)
	{
		string strNew=node.ArgName;
		// we dont have to move to outputbuffer, (outside stuff will take care of it)					
		new TypeReference(strNew);
	}


	// to check Simple expression
	private bool IsSimpleExpression(ExprNode stax)
	{

		// Literals and nodes with a declaration count as simple. Other text, once trimmed, is
		// simple only if it has no space, '(' or '.', so both 'obj.Field' and 'a < b' count as
		// compound.
		if (stax.isLiteral)
		{
			return true;
		}
		if (stax.GetDeclaration()!=null)
		{
			return true;// simple function call such as aa(a,b,c)
		}

		String str=stax.GetText();

		str=str.Trim();

		int pos;
		
		pos=str.IndexOf(" ");

		if (pos !=-1) // a<b<c
		{
			return false;
		}

		pos=str.IndexOf("(");
		if (pos !=-1) //   a()+....   find(a)...
		{
			return false;
		}

		pos=str.IndexOf(".");
		if (pos !=-1) // aa..
		{
			return false;
		}
		
		return true;
	}




	public void SwapTopTwo()
	{
		// Clears the links between the two detached nodes, then appends the second alone with its
		// owner set to the first.
		ExprNode stax=unit.Options.DetachFromEnd(2);			


		ExprNode stax2=stax.GetNext();
		stax.next=null;
		stax.previous=null;
		stax2.previous=null;
		stax2.owner=stax;

		unit.Options.AppendNode(stax2);
	}
}
