using System;
using System.Collections;
using System.Text;
using System.Reflection;

/// <summary>
/// Writes a converted type (class, interface, enum or struct) as C# source.
/// </summary>
public class TypeWriter
{
	#region Variables

	// Constant used in Render() to avoid recreating strings
	private const string _indent = "    ";

	// Definition of the type being written
	private MemberDefinition _definition;
	// Ancestors and implemented interfaces
	public ArrayList References;
	// All fields, constants and enum members
	private ArrayList _members;
	// All property writers
	private ArrayList _propertyWriters;
	// All method writers
	private ArrayList _methodWriters;
	// Method writer selected by the last lookup
	public MethodWriter CurrentScope;
	// Kind of declaration: 3 interface, 4 enum, 5 struct, otherwise class
	public int Kind = 1;
	public StringBuilder Output = new StringBuilder();
	// Form designer section, if the type is a form
	private FormConverter _customSection = null;
	// Set when the type derives from Form or UserControl
	private bool _isWinFormsDerived = false;
	// Guards against recursion while checking the ancestors
	private bool _checkingAncestors = false;
	// Text written right after the opening brace
	private StringBuilder _header = new StringBuilder();

	#endregion

	#region Constructor

	public TypeWriter( MemberDefinition Definition )
	{
		_definition = Definition;
		// Links the definition back to this writer, which lets FindType and HasType on other types
		// recurse through it.
		_definition.typeWriter = this;
		References = new ArrayList();
		_members = new ArrayList();
		_propertyWriters = new ArrayList();
		_methodWriters = new ArrayList();
	}

	#endregion

	#region Add methods to class

	public void SetCustomSection( FormConverter Section )
	{
		_customSection = Section;
	}

	// Add property writer to class
	public void AddPropertyWriter( PropertyWriter Writer )
	{
		// Duplicates are ignored, so adding the same writer twice renders it once.
		if( !_propertyWriters.Contains( Writer ) )
		{
			_propertyWriters.Add( Writer );
		}
	}

	// Add field, constant or enum member to class
	public void AddMember( MemberDefinition Member )
	{
		if( !_members.Contains( Member ) )
		{
			_members.Add( Member );
		}
	}

	public void PopScope()
	{
		// Removes the most recently pushed writer and throws when no writer has been pushed.
		_methodWriters.RemoveAt( _methodWriters.Count - 1 );
	}

	public void PushScope( MethodWriter Writer )
	{
		_methodWriters.Add( Writer );
	}

	/// <summary>
	/// Leaves CurrentScope null when no writer matches. The first match in push order wins.
	/// </summary>
	public void SelectScopeByType( MemberDefinition Member )
	{
		this.CurrentScope = null;
		foreach( MethodWriter Writer in _methodWriters )
		{
			if( Writer.member == Member )
			{
				this.CurrentScope = Writer;
				break;
			}
		}
	}

	public void SelectScopeByName( string Signature )
	{
		this.CurrentScope = null;
		foreach( MethodWriter Writer in _methodWriters )
		{
			if( Writer.signatureText.Equals( Signature ) )
			{
				this.CurrentScope = Writer;
				break;
			}
		}
	}

	public bool HasOtherConstructor( MemberDefinition Member )
	{
		if( !Member.isConstructor )
		{
			return false;
		}
		foreach( MethodWriter Writer in _methodWriters )
		{
			// True when some other writer of generator kind 3 is a constructor, but only if Member
			// is a constructor itself.
			if( Writer.member != Member && Writer.generatorKind == 3 && Writer.member.isConstructor )
			{
				return true;
			}
		}
		return false;
	}

	// Add ancestor or interface
	public void AddReference( string Name, TypeReference Reference )
	{
		if( Reference != null )
		{
			References.Add( Reference );
			if( Reference.ClassRef != null && Reference.ClassRef.ClrType != null )
			{
				// Matching is on the exact full name, so types deriving from Form further down the
				// runtime hierarchy are not flagged here.
				if( Reference.ClassRef.ClrType.FullName.Equals( "System.Windows.Forms.Form" ) || Reference.ClassRef.ClrType.FullName.Equals( "System.Windows.Forms.UserControl" ) )
				{
					_isWinFormsDerived = true;
					return;
				}
			}
		}
	}

	public void AppendHeader( string Text )
	{
		this._header.Append( Text );
	}

	#endregion

	#region Properties

	// If true, the type derives from a Windows Forms form or user control.
	public bool IsWinFormsDerived
	{
		// Re-entrant calls made while the ancestor scan is running return the cached flag, which
		// stops the scan from recursing through a cycle of references.
		get
		{
			if( _checkingAncestors )
			{
				return _isWinFormsDerived;
			}
			if( _isWinFormsDerived )
			{
				return true;
			}
			_checkingAncestors = true;
			if( References != null )
			{
				foreach( TypeReference Reference in References )
				{
					// Only references without a runtime class are checked here; runtime Form and
					// UserControl ancestors were already flagged in AddReference.
					if( Reference.ClassRef == null && Reference.Origin != null && Reference.Origin.IsFormType() )
					{
						_isWinFormsDerived = true;
						// The guard must be cleared on every exit path, or later reads would only
						// ever return the cached flag.
						_checkingAncestors = false;
						return true;
					}
				}
			}
			_checkingAncestors = false;
			return false;
		}
	}

	#endregion

	#region Lookup methods

	// Returns the matching overloads from the ancestors.
	public ArrayList FindOverloads( string Name, int ParamsCount )
	{
		// The first ancestor that yields a non-null list wins, and later references are not
		// searched. Exceptions from an ancestor are swallowed, so that reference counts as having
		// no match.
		ArrayList Result = null;
		foreach( TypeReference Reference in References )
		{
			try
			{
				if( Reference.ClassRef != null )
				{
					Result = Reference.ClassRef.FindMethods( Name, ParamsCount );
					if( Result != null )
					{
						return Result;
					}
				}
			}
			catch
			{
			}
		}
		return Result;
	}

	// Returns a matching type declared in this type or in an ancestor.
	public MemberDefinition FindType( string Name )
	{
		// The type's own declarations are searched before any ancestor, so a local name hides an
		// inherited one.
		MemberDefinition Result = SymbolTable.FindInTree( _definition.memberTree, Name );
		if( Result != null )
		{
			return Result;
		}
		foreach( TypeReference Reference in References )
		{
			try
			{
				if( Reference.Origin != null )
				{
					// A referenced type that has its own writer is searched recursively through
					// its ancestors; without one, only its own tree is searched.
					if( Reference.Origin.typeWriter != null )
					{
						Result = Reference.Origin.typeWriter.FindType( Name );
					}
					else
					{
						Result = SymbolTable.FindInTree( Reference.Origin.memberTree, Name );
					}
					if( Result != null )
					{
						return Result;
					}
				}
			}
			catch
			{
			}
		}
		return null;
	}

	// If true, this type or an ancestor declares the name.
	public bool HasType( string Name )
	{
		MemberDefinition Result = SymbolTable.FindInTree( _definition.memberTree, Name );
		if( Result != null )
		{
			return true;
		}
		bool Found = false;
		foreach( TypeReference Reference in References )
		{
			try
			{
				if( Reference.ClassRef != null )
				{
					Found = Reference.ClassRef.HasAnyMember( Name );
					if( Found )
					{
						return true;
					}
				}
				if( Reference.Origin != null )
				{
					if( Reference.Origin.typeWriter != null )
					{
						Found = Reference.Origin.typeWriter.HasType( Name );
					}
					else
					{
						Result = SymbolTable.FindInTree( Reference.Origin.memberTree, Name );
						if( Result != null )
						{
							Found = true;
						}
					}
					if( Found )
					{
						return true;
					}
				}
			}
			catch
			{
			}
		}
		return false;
	}

	// Returns a matching field from the ancestors.
	public FieldInfo FindField( string Name )
	{
		FieldInfo Result = null;
		foreach( TypeReference Reference in References )
		{
			try
			{
				// A reference with no runtime class throws here, and the empty catch turns that
				// into skipping the reference.
				Result = Reference.ClassRef.FindField( Name );
				if( Result != null )
				{
					return Result;
				}
			}
			catch
			{
			}
		}
		return null;
	}

	// Returns a matching event from the ancestors.
	public EventInfo FindEvent( string Name )
	{
		EventInfo Result = null;
		foreach( TypeReference Reference in References )
		{
			try
			{
				Result = Reference.ClassRef.FindEvent( Name );
				if( Result != null )
				{
					return Result;
				}
			}
			catch
			{
			}
		}
		return null;
	}

	// Returns a matching property from the ancestors.
	public PropertyInfo FindProperty( string Name )
	{
		PropertyInfo Result = null;
		foreach( TypeReference Reference in References )
		{
			try
			{
				Result = Reference.ClassRef.FindProperty( Name );
				if( Result != null )
				{
					return Result;
				}
			}
			catch
			{
			}
		}
		return null;
	}

	// Sets the source type of every method with the given name.
	public void BindScopeType( Type SourceType, string MethodName )
	{
		if( _methodWriters.Count > 0 )
		{
			foreach( MethodWriter Writer in _methodWriters )
			{
				// Only the stored name is lowered, so MethodName must already be lower case to
				// match.
				if( Writer.methodName.ToLower().Equals( MethodName ) )
				{
					Writer.member.sourceType = SourceType;
				}
			}
		}
	}

	public PropertyWriter FindPropertyWriter( MemberDefinition Member )
	{
		if( _propertyWriters.Count > 0 )
		{
			foreach( PropertyWriter Writer in _propertyWriters )
			{
				if( Writer.declaration == Member )
				{
					return Writer;
				}
			}
		}
		return null;
	}

	#endregion

	#region Serialization methods

	// Render returns the string representation of the type.
	public string Render()
	{
		StringBuilder Buffer = new StringBuilder();
		string TabSpaces = _indent;
		string MemberIndent = _indent + _indent;

		// Attributes and comments written above the declaration
		if( _definition.attributeText != null )
		{
			// The marker in the stored attribute text is replaced with the indent of the line that
			// follows it.
			Buffer.Append( _definition.attributeText.Replace( "P_A_N_X_I_N ", TabSpaces ) );
		}

		Buffer.Append( TabSpaces );
		Buffer.Append( "public " );
		switch( Kind )
		{
			case 3:
				Buffer.Append( "interface " );
				break;
			case 4:
				Buffer.Append( "enum " );
				break;
			case 5:
				Buffer.Append( "struct " );
				break;
			default:
				Buffer.Append( "class " );
				break;
		}
		// A definition at scope depth 0 is written as the class "Unit" instead of under its own
		// name.
		Buffer.Append( _definition.scopeDepth == 0 ? "Unit " : _definition.name );

		// if there is an ancestor, identify
		if( References != null && References.Count > 0 )
		{
			Buffer.Append( " : " );
			// References are written in insertion order, so the ancestor must be added before any
			// interface for the C# to compile.
			for( int i = 0 ; i < References.Count ; i++ )
			{
				if( i > 0 )
				{
					Buffer.Append( ", " );
				}
				Buffer.Append( ((TypeReference)References[i]).TypeName );
			}
		}
		Buffer.Append( "\r\n" );
		Buffer.Append( TabSpaces ).Append( "{\r\n" );

		if( this._header != null )
		{
			Buffer.Append( this._header.ToString() );
		}

		// Print properties
		foreach( PropertyWriter Writer in _propertyWriters )
		{
			Buffer.Append( Writer.Render( MemberIndent ) );
		}

		// Print fields, constants and enum members
		foreach( MemberDefinition Member in _members )
		{
			// Enum members are written as "Name = value," with a trailing comma, which C# accepts
			// even after the last member.
			if( Kind == 4 )
			{
				Buffer.Append( MemberIndent ).Append( Member.name );
				if( Member.signature != null )
				{
					Buffer.Append( " = " ).Append( Member.signature );
				}
				Buffer.Append( ",\r\n" );
				continue;
			}

			if( Member.attributeText != null )
			{
				Buffer.Append( Member.attributeText.Replace( "P_A_N_X_I_N ", MemberIndent ) );
			}

			bool IsArray = Member.IsArray();
			// Members of this kind become constants, except arrays, which become static fields
			// because C# cannot declare a const array.
			if( Member.symbolKind == SymbolTable.KindNamespace )
			{
				Buffer.Append( MemberIndent ).Append( "public " );
				Buffer.Append( IsArray ? "static " : "const " );
				Buffer.Append( TextFormatHelper.GetCSharpTypeName( Member.returnType ) );
				if( IsArray )
				{
					Buffer.Append( TextFormatHelper.FormatArrayBracketsSpaced( Member.returnType.ArrayRank ) );
				}
				Buffer.Append( " " ).Append( Member.name ).Append( " = " ).Append( Member.signature ).Append( ";\r\n" );
			}
			else
			{
				Buffer.Append( MemberIndent );
				Buffer.Append( ModifierFormatter.FormatModifier( Member.accessLevel ) ).Append( TextFormatHelper.GetCSharpTypeName( Member.returnType ) );
				if( IsArray )
				{
					Buffer.Append( TextFormatHelper.FormatArrayBracketsSpaced( Member.returnType.ArrayRank ) );
				}
				Buffer.Append( " " ).Append( Member.name );
				// An array field with header text is only given an initializer when its element
				// type is not simple. Arrays with header text never use the signature as an
				// initializer.
				if( IsArray && Member.headerText != null )
				{
					if( !Member.returnType.IsSimple )
					{
						Buffer.Append( " = new " ).Append( TextFormatHelper.GetCSharpTypeName( Member.returnType ) ).Append( Member.headerText );
					}
				}
				// A struct (Kind 5) cannot initialize its instance fields.
				else if( Member.signature != null && Kind != 5 )
				{
					Buffer.Append( " = " ).Append( Member.signature );
				}
				Buffer.Append( ";\r\n" );
			}
		}

		// Print the form designer code
		if( _customSection != null )
		{
			// The constructor is emitted before the designer code and before every method.
			Buffer.Append( _customSection.GenerateConstructor() );
			Buffer.Append( _customSection.GenerateDesignerCode() );
		}

		// Print methods
		foreach( MethodWriter Writer in _methodWriters )
		{
			// In an interface (Kind 3) only the declarations are written, without bodies.
			Buffer.Append( Kind == 3 ? Writer.BuildMethodDecl() : Writer.Generate() );
		}

		// Append close bracket for class
		Buffer.Append( TabSpaces ).Append( "} // end " + _definition.name );
		Buffer.Append( "\r\n\r\n" );

		return Buffer.ToString();
	}

	#endregion
}
