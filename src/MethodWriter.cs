/*
 * Turns a MemberDefinition and a body collected through Append into C# source text. Generate picks
 * the form by flag: nothing when skipEmit is set, an extern DllImport declaration, a constructor
 * when generatorKind is 3, a stub returning a default value for useEventHandler, or otherwise a
 * full method. Every form writes parameters the same way, with ref for var arguments and brackets
 * for arrays, and places any attribute text above the result. For functions, the full method
 * declares a local result set to the type's default, then the body, then returns result, so a body
 * that assigns result sets the return value.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Reflection;

public class MethodWriter
{
	public void SetMember( MemberDefinition definition )
	{
		member = definition;
	}

	public string methodName;
	public int parameterCount;
	public string returnTypeText;
	public string sourceName;
	public string signatureText;

	public MemberDefinition member;

	public bool isConstructorFlag;
	public bool isEventFlag;

	public bool useDllImport = false;
	public string dllName = "\"User32.dll\"";
	public string entryPointOverride = null;
	public bool isStaticFlag = false;
	public bool isWrapperFlag = false;
	public bool useEventHandler = false;
	public bool skipEmit = false;

	public string indent = "    ";

	public int generatorKind = -1;

	public bool isStaThread = false;
	public bool hasBaseCall = false;

	public string baseCallTarget = null;

	public StringBuilder bodyBuilder = new StringBuilder();

	/// <summary>
	/// Links itself as definition.writer, so the member and its writer refer to each other.
	/// </summary>
	public MethodWriter( MemberDefinition definition )
	{
		member = definition;
		member.writer = this;

		useDllImport = false;
		isStaticFlag = false;
		isWrapperFlag = false;
		isStaThread = false;

		skipEmit = false;
		useEventHandler = false;

		indent = "            ";
	}
	
	public void Append( string text )
	{
		bodyBuilder.Append( text );
	}

	private string BuildDllImport()
	{
		StringBuilder SB = new StringBuilder();
		string margin = "        ";
		// entryPointOverride, when set, is written as it stands, like dllName, which carries its
		// own quotes.
		SB.Append(margin).Append("[ DllImport(").Append(dllName).Append(entryPointOverride == null ? "" : ", EntryPoint = " + entryPointOverride).Append(")]\r\n");
		SB.Append(margin).Append("public static extern ");

		if( member.symbolKind == SymbolTable.KindValue )
			SB.Append(TextFormatHelper.GetCSharpTypeName(member.returnType));
		else
			SB.Append("void");

		SB.Append(" ").Append(member.name);
		SB.Append("(");
		if( member.parameters != null )
		{
			MemberDefinition param = null;
			for( int i = 0; i < member.parameters.Count; i ++ )
			{
				param = (MemberDefinition) member.parameters[i];
				if( param.IsRefArgument() )
					SB.Append("ref ");
				SB.Append(TextFormatHelper.GetCSharpTypeName(param.returnType));
				if( param.IsArray() )
					SB.Append(TextFormatHelper.FormatArrayBracketsSpaced(param.GetSize()));
				SB.Append(" ").Append( param.name );

				if( i != member.parameters.Count-1 )
					SB.Append(", ");
			}
		}
		SB.Append(");\r\n");
		return SB.ToString();
	}

	/// <summary>
	/// Builds a bodiless signature with no access modifier, ending in a semicolon.
	/// </summary>
	public string BuildMethodDecl()
	{
		string margin = "        ";
		string code = margin;

		if ( member.attributeText!=null)
		{
			// Each "P_A_N_X_I_N " marker in the attribute text becomes the eight-space margin,
			// indenting every attribute line.
			string attributes = member.attributeText.Replace("P_A_N_X_I_N ", margin );
			code = attributes + margin;
		}

		if( member.symbolKind == SymbolTable.KindValue ) 
			code += TextFormatHelper.GetCSharpTypeName(member.returnType);
		else
			code += "void";
		code +=" ";

		code += member.name + "(";
		if( member.parameters != null )
		{
			MemberDefinition param = null;
			for( int r = 0; r < member.parameters.Count; r ++ )
			{
				param = (MemberDefinition) member.parameters[r];
				if( param.IsRefArgument() )
					code += "ref ";
				code+=TextFormatHelper.GetCSharpTypeName(param.returnType);
				if( param.IsArray() )
					code += TextFormatHelper.FormatArrayBracketsSpaced(param.GetSize());
				code += " ";
				code +=  param.name ;

				if( r != member.parameters.Count-1 )
					code += ", ";
			}
		}		
		code += ");\r\n";
		return code;
	}

	/// <summary>
	/// Writes a constructor named after the return type, preceded by a comment line repeating the
	/// member name with its argument names. With baseCallTarget "SAME_P_A_RAM", the same arguments
	/// are passed to base, so one parameter x gives " : base( x)". Any other non-null target is
	/// written after " : " as it stands.
	/// </summary>
	public string BuildConstructor()
	{
		string margin = "        ";
		string code = margin;

		code += "public ";
		code += TextFormatHelper.GetCSharpTypeName(member.returnType);
		code += "(";

		string comment = margin;
		comment = comment + "//Constructor  " + member.name + "(";
		string arguments = ""; // method parameter without type
		if( member.parameters != null )
		{
			MemberDefinition param = null;
			for( int r = 0; r < member.parameters.Count; r ++ )
			{
				param = (MemberDefinition) member.parameters[r];
				if( param.IsRefArgument() )
				{
					code+="ref ";
					arguments+="ref ";
				}
				code+=TextFormatHelper.GetCSharpTypeName(param.returnType);
				if( param.IsArray() )
					code += TextFormatHelper.FormatArrayBracketsSpaced(param.GetSize());
				code += " ";
				arguments+=" ";
			
				code +=  param.name;
				arguments+= param.name;
			
				if( r != member.parameters.Count-1 )
				{
					code += ", ";
					arguments += ", ";
				}
			}
		}
		code+=")";
		comment += arguments;
		if( hasBaseCall )
		{
			if( baseCallTarget=="SAME_P_A_RAM")
			{
				if( arguments=="" )
					code+=" : base() ";
				else
					code = code + " : base(" + arguments + ")";
			}
			else if( baseCallTarget!=null )
				code = code + " : " + baseCallTarget;
		}
		comment+=")\r\n";
		code+="\r\n";
		code = code + margin + "{\r\n";
		code += bodyBuilder.ToString();
		code = code + margin + "}\r\n";
		code = comment + code;

		if( member.attributeText!=null)
		{
			string attributes = member.attributeText.Replace("P_A_N_X_I_N ", margin );
			code = attributes + code;
		}

		return code;
	}

	private string BuildStubMethod()
	{
		string margin = "        ";
		string code = margin;

		if( member.attributeText!=null)
		{
			string attributes = member.attributeText.Replace("P_A_N_X_I_N ", margin );
			code = attributes + margin;
		}

		// A member created at nesting level 1 is written as public static; deeper members as
		// public instance methods.
		if (member.scopeDepth == 1)
			code += "public static ";
		else
			code += "public ";

		if( member.symbolKind == SymbolTable.KindValue ) 
			code += TextFormatHelper.GetCSharpTypeName(member.returnType);
		else
			code += "void";
		code +=" ";

		code += member.name + "(";
		if( member.parameters != null )
		{
			MemberDefinition param;
			for( int i = 0; i < member.parameters.Count; i ++ )
			{
				param = (MemberDefinition) member.parameters[i];
				if( param.IsRefArgument() )
					code += "ref ";
				code+=TextFormatHelper.GetCSharpTypeName(param.returnType);
				if( param.IsArray() )
					code += TextFormatHelper.FormatArrayBracketsSpaced(param.GetSize());
				code += " ";
				code +=  param.name ;

				if( i != member.parameters.Count-1 )
					code += ", ";
			}
		}		
		code += ")\r\n";
		code = code + margin + "{\r\n"; 
		string returnLine = null;
		returnLine = "";
		// Only functions get a body line, which returns their type's default literal.
		if( member.symbolKind == SymbolTable.KindValue ) 
		{
			returnLine = "            ";
			String defaultValue = TextFormatHelper.GetDefaultValueLiteral(member);
			returnLine = returnLine + "return " + defaultValue + ";\r\n";
			
			code += returnLine;
		}
		code = code + margin + "}\r\n\r\n"; 

		return code;
	}

	public string Generate()
	{
		if( skipEmit )
			return "";

		if(useDllImport)
			return BuildDllImport();

		if( generatorKind == 3 )
			return BuildConstructor();

		if( useEventHandler )
			return BuildStubMethod();

		string margin = "        ";
		string code = margin;

		// [STAThread] is left out while ProjectConverter.LoggingEnabled is set.
		if( isStaThread && !ProjectConverter.LoggingEnabled )
		{
			code += "[STAThread]\r\n";
			code += margin;
		}

		// Depth 1 is written as public static, as in BuildStubMethod; other depths take their
		// modifiers from accessLevel.
		if (member.scopeDepth == 1)
			code += "public static ";
		else
			code+= ModifierFormatter.FormatModifier( member.accessLevel );

		if( member.symbolKind == SymbolTable.KindValue ) 
			code += TextFormatHelper.GetCSharpTypeName(member.returnType);
		else
			code += "void";
		code +=" ";

		code += member.name + "(";

		TypeReference argsType = null;
		string noteText = margin + "// Note: the original parameters are ";
		bool writeNote = false;

		// With a sourceType, the signature comes from the first constructor of that type instead
		// of the member's parameters. An object parameter becomes Sender, and an IntPtr parameter
		// becomes an args parameter named _e. The args type is derived from the name:
		// System.Windows.Forms.MouseEventHandler gives System.Windows.Forms.MouseEventArgs,
		// falling back to the name without Handler when that type is unsupported. Names not ending
		// in Handler use System.EventArgs.
		if( member.sourceType != null ) 
		{
			ConstructorInfo[] ctors = member.sourceType.GetConstructors();
			if( ctors != null )
			{
				ParameterInfo[] ctorParams = ctors[0].GetParameters();
				string argsName = member.sourceType.FullName;
				if( argsName.EndsWith( "Handler" ) )
				{
					argsName = argsName.Substring( 0, argsName.Length-7);
					argsType = new TypeReference(argsName + "Args");
					if( argsType.ClassRef.IsUnsupported )
						argsType = new TypeReference(argsName);
					else
						argsName = argsName + "Args";
				}
				else
					argsName = "System.EventArgs";
				string paramType = null;

				if( ctorParams!=null ) 
					for( int r = 0; r < ctorParams.Length; r ++ )
					{
						paramType = ctorParams[r].ParameterType.FullName;
						if(paramType.Equals("System.Object")) 
						{
							code = code + paramType + " ";
							if( r == 0)
								code+="Sender";
							else
								code = code + "Sender" + r.ToString();
						}
						else if(paramType.EndsWith("System.IntPtr")) 
						{
							code = code + argsName + " ";
							if( r == 0 )
								code+="_e";
							else
								code = code + "_e" + r.ToString();
						}
						else
						{
							code = code + paramType + " ";
							code+=ctorParams[r].Name;
						}

						if( r != ctorParams.Length-1 )
							code += ", ";
					}
			}
			// The member's own parameters are kept only in a note comment above the method,
			// written when there is more than one.
			if( member.parameters != null )
			{
				MemberDefinition param = null;
				for( int r = 0; r < member.parameters.Count; r ++ )
				{
					param = (MemberDefinition) member.parameters[r];
					if( param.IsRefArgument() )
						noteText = noteText +"ref ";
					noteText += TextFormatHelper.GetCSharpTypeName(param.returnType);
					if( param.IsArray() )
						noteText += TextFormatHelper.FormatArrayBracketsSpaced(param.GetSize());
					noteText += " ";
					noteText +=  param.name ;
					
					if( r != member.parameters.Count-1 )
						noteText += ", ";
				}
				if( member.parameters.Count > 1)
					writeNote = true;
			}
		}
		else if( member.parameters != null )
		{
			MemberDefinition param = null;
			for( int r = 0; r < member.parameters.Count; r ++ )
			{
				param = (MemberDefinition) member.parameters[r];
				if( param.IsRefArgument() )
					code += "ref ";
				code+=TextFormatHelper.GetCSharpTypeName(param.returnType);
				if( param.IsArray() )
					code += TextFormatHelper.FormatArrayBracketsSpaced(param.GetSize());
				code += " ";
				code +=  param.name ;

				if( r != member.parameters.Count-1 )
					code += ", ";
			}
		}
		code += ")\r\n";

		code = code + margin + "{\r\n";

		string line = null;
		// Functions declare a local result, initialised to the type's default literal when one
		// exists, and return it after the body.
		if( member.symbolKind == SymbolTable.KindValue ) 
		{
			line = "            ";
			line += TextFormatHelper.GetCSharpTypeName(member.returnType);
			string defaultValue = TextFormatHelper.GetDefaultValueLiteral(member);
			if( defaultValue==null || defaultValue.Length==0 )
				line += " result;\r\n";
			else
				line = line + " result = " + defaultValue + ";\r\n";
			code += line;
		}

		code += bodyBuilder.ToString();

		line = "";
		if( member.symbolKind == SymbolTable.KindValue ) 
		{
			line = "            ";
			line += "return result;\r\n";
			code += line;
		}
		code = code + margin + "}\r\n\r\n"; 

		if( writeNote )
			code = noteText + "\r\n" + code;

		if( member.attributeText!=null)
		{
			string attributes = member.attributeText.Replace("P_A_N_X_I_N ", margin );
			code = attributes + code;
		}

		return code;
	}
}
