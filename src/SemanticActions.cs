/*
 * Turns parser events for program, unit, package and library sources into symbol-table entries,
 * type and method writers, and emitted C# declaration text. Type-building actions push
 * TypeReference entries on typeStack, and a later declaration action pops them and binds them to
 * the names gathered in source.Resources, whose counts are opened and closed with PushArgCount and
 * PopArgCount. Scopes are entered and left through source.Symbols in matched pairs, so each Begin
 * action must be followed by its closing action. Routines go onto methodStack: a registration pass
 * creates them in BeginLoad and records them with AddScope. A conversion pass then finds them
 * again by the lexer's line-and-file string in BeginParse or BeginConvert.
 */
using System;
using System.Collections;

public class SemanticActions
{
    /// <summary>
    /// Taken from the parser's scanner. It supplies the symbol table, the pending identifier lists
    /// (Resources), the pending expressions (Options), and the text and indent used for output.
    /// </summary>
    SourceUnit source;
	
	/// <summary>
	/// The property whose parts are being read. BeginProperty, BeginStaticProperty and
	/// BindPropertyFromArgs set it, and ClearProperty clears it. The accessor actions do nothing
	/// while it is null.
	/// </summary>
	PropertyWriter currentProperty;
	/// <summary>
	/// Created on the first push by one of the methods that check for null. PushArrayOfConst,
	/// FinishArrayType, FinishSetType and FinishProcedureType use it without checking.
	/// </summary>
	Stack typeStack;
	/// <summary>
	/// Read only by FinishArrayType, which pops from it the number of dimensions of an array type.
	/// </summary>
	public ArgumentChain argumentCounter;
	/// <summary>
	/// Holds one MethodWriter per open routine. BeginLoad pushes null for a routine whose class is
	/// unknown, so every reader checks entries for null.
	/// </summary>
	Stack methodStack;
	/// <summary>
	/// Access bits applied to declared members. Setting ModifierValue also clears staticMembers, so
	/// EnableStaticMembers must be called after it, not before.
	/// </summary>
	int modifierValue;
	ParserBase	parser = null;

    /// <summary>
    /// One counter shared by generated record and enum names, so no two generated names share a
    /// number. For example, after Record_1 the next enum built for a variable "x" is named Enum_x2.
    /// </summary>
    int anonymousCounter = 0;
    MethodWriter currentMethod = null;
    /// <summary>
    /// Writer Kind for the next class type that BeginClassType creates. BeginClassType and
    /// AddBaseTypes reset it to 0.
    /// </summary>
    public int pendingKind = 0;
    /// <summary>
    /// Starts at -1. The value 2 makes EndBlockEmit emit every routine, not only those marked by
    /// MarkBlockForEmit.
    /// </summary>
    public int parseMode = -1;
    bool staticMembers = false;

	/// <summary>
	/// typeStack is left null here and created by the first action that pushes a type.
	/// </summary>
	public SemanticActions(ParserBase parser)
	{
		this.parser = parser;
		source = parser.Scanner;
		anonymousCounter = 0;
		argumentCounter = new ArgumentChain();
		currentProperty = null;
		parseMode = -1;
		methodStack = new Stack();
		currentMethod = null;
		staticMembers = false;

	}
	
	/// <summary>
	/// Pushes a placeholder marked IsEnum with the TypeName "enum". FinishStatement, FinishSetType,
	/// DeclareMembers and BindEnumOrVars recognise an enum still waiting for its identifiers by
	/// this exact pair.
	/// </summary>
	public TypeReference BeginEnum()
	{
		TypeReference item = new TypeReference();
		item.IsEnum = true;
		item.TypeName = "enum";
		
		if (typeStack == null)
			typeStack = new Stack();
		typeStack.Push(item);
		return item;
	}
	
	/// <summary>
	/// The given name is added to the pending identifier list before the new count is opened. It is
	/// therefore counted with the enclosing list, and only the enum's own identifiers go into the
	/// new count.
	/// </summary>
	public TypeReference BeginEnumAt(ParameterSpec spec)
	{
		this.RegisterScopeName(spec);
		
		// Opens a new argument count so the enum's identifiers are counted apart from any
		// enclosing list. FinishSetType and DeclareEnumType pop this count.
		source.Resources.PushArgCount(0);
		TypeReference item = new TypeReference();
		item.IsEnum = true;
		item.TypeName = "enum";
		
		if (typeStack == null)
			typeStack = new Stack();
		typeStack.Push(item);
		return item;
	}

	/// <summary>
	/// Same as BeginEnumAt, without registering a name first. The caller's action must still pop
	/// the count it opens.
	/// </summary>
	public TypeReference BeginEnumScoped()
	{
		source.Resources.PushArgCount(0);
		TypeReference item = new TypeReference();
		item.IsEnum = true;
		item.TypeName = "enum";
		
		if (typeStack == null)
			typeStack = new Stack();
		typeStack.Push(item);
		return item;
	}

	/// <summary>
	/// Pushes what PushSymbolByName resolves, flagged read-only. When nothing resolves, a null
	/// entry is pushed and the flag is skipped.
	/// </summary>
	public TypeReference BeginHiddenLookup(string name) 
	{
		TypeReference item = PushSymbolByName(name);
		if (item != null)
			item.IsReadOnly = true;
		return item;
	}
	
	/// <summary>
	/// Looks the name up in the symbol table first and falls back to TypeMapper only when that
	/// fails. The result is pushed even when it is null, so the stack depth stays in step with the
	/// grammar.
	/// </summary>
	public TypeReference PushSymbolByName(string name)
	{
	    MemberDefinition type = source.Symbols.ResolveName( name );
		TypeReference item = null;
		if ( type != null )
		{
		    item = new TypeReference( type );
		}
		else
		{
			item = TypeMapper.FindDataTypeInContext( source, name);
		}
		
		if (typeStack == null)
			typeStack = new Stack();
		typeStack.Push(item);
		
		// A resolved type backed by a CLR type also registers its namespace and assembly as a
		// using for the output file.
		if (item != null && item.ClassRef != null && item.ClassRef.ClrType != null)
			source.AddUsing(item.ClassRef.GetNamespace(), item.ClassRef.ClrType.Assembly );
		
		return item;			     
	}
	
	/// <summary>
	/// A stack that was never created is left alone.
	/// </summary>
	public void PopValue()
	{
	    if (typeStack != null)
		{
		    typeStack.Pop();
		}
	}

	public TypeReference PushSymbolWithCount(string name, int rank)
	{
	    // The pop undoes the push made by PushSymbolByName, so the array-marked reference replaces
	    // it and is not added next to it.
	    TypeReference item = this.PushSymbolByName( name );
		
		typeStack.Pop();

		if (item != null)
		{
			item.IsArray = true;
			item.ArrayRank = rank;
		}
		
		if (typeStack == null)
			typeStack = new Stack();
		typeStack.Push(item);
		
		return item;	
	}
	
	/// <summary>
	/// Pushes an array marker with no element type.
	/// </summary>
	public void PushArrayOfConst()
	{
		TypeReference item = new TypeReference();
		item.IsArray  = true;
		typeStack.Push(item);	
	}
	
	public void FinishArrayType(bool withCount)
	{
		// The popped element type is cloned, so the array flag and rank are set on the copy and
		// not on the popped entry.
		TypeReference item	= (TypeReference) typeStack.Pop();
		
		item = item.Clone();
		
		item.IsArray = true;
		
		// With a count, the rank comes from argumentCounter, and that many further entries under
		// the element type are popped. Pops on an emptied stack are swallowed. For example, two
		// dimensions give rank 2 and remove two entries below the element.
		if (withCount)
		{
			int paramCount = argumentCounter.PopArgCount();
			item.ArrayRank = paramCount;
			for (; paramCount > 0; paramCount--)
			{
				try
				{
					typeStack.Pop();
				}
				catch (Exception)
				{					
				}
			}
		}
		
		typeStack.Push(item);
		
			
	}
	
	/// <summary>
	/// Builds a set type from the element type on top of the stack. The result is always pushed as
	/// an array of rank 1 flagged IsSimple. EmitFieldDeclarations writes no initializer for such a
	/// type.
	/// </summary>
	public void FinishSetType()
	{
		TypeReference item	= (TypeReference) typeStack.Pop();
		item = item.Clone();

		TypeReference topType = null;


		// An anonymous enum placeholder from BeginEnumAt or BeginEnumScoped becomes a named enum
		// first. With a scope named "TColors" and a counter of 3, the type is named Enum_TColors4.
		if (item.TypeName != null && item.TypeName.Equals("enum"))
		{
			int identCount = source.Resources.PopArgCount();
			ChainNode identList = source.Resources.TakeFromEnd(identCount);
			
			string enumName = source.Symbols.currentScope.name;
			anonymousCounter++;
			MemberDefinition prev = source.Symbols.currentScope;
			
			// The declaration's scope is left while the identifiers are created, so FindOrCreate
			// puts them in the enclosing scope. EnterScope(prev) restores it afterwards.
			source.Symbols.LeaveScope();
			
			string typeName = "Enum_" + enumName + anonymousCounter;
			MemberDefinition enumType = new MemberDefinition(typeName);
			TypeWriter typeWriter = new TypeWriter(enumType);
			source.AddCodeFragment(typeWriter);
			// Depth 2 and writer Kind 4 match the other enum types built in DeclareMembers and
			// BindEnumOrVars.
			enumType.scopeDepth = 2;
			enumType.symbolKind = SymbolTable.KindAlias;
			typeWriter.Kind = 4;
			
			topType = new TypeReference(enumType);
			topType.IsEnum = true;
			MemberDefinition newType = null;
			while (identList != null)
			{
				newType = source.Symbols.FindOrCreate(identList.item.ArgName);
				if (newType != null)
				{
					newType.owner = source;
					newType.symbolKind = SymbolTable.KindNamespace;
					newType.parentScope = enumType;
					newType.returnType = topType;
				
					typeWriter.AddMember(newType);
				}
				identList = identList.next;				
			}
			source.Symbols.EnterScope(prev);
		}
		
		if (topType != null)
			item = topType.Clone();
		
		item.IsArray = true;
		item.ArrayRank = 1;
		item.IsSimple = true;
		typeStack.Push(item);
	}

	/// <summary>
	/// Pops a type, replaces an unsupported class reference with a symbol of the same class name,
	/// and pushes it back flagged IsByRef. FinishStatement uses that flag to route the declaration
	/// to DeclareAliasType.
	/// </summary>
	public void FinishLookup()
	{
		TypeReference labelType = (TypeReference) typeStack.Pop();
			
		if (labelType != null)
			labelType = labelType.Clone();
		
		if (labelType != null && labelType.ClassRef != null && labelType.ClassRef.IsUnsupported)
		{	
			MemberDefinition type = source.Symbols.FindOrCreate(labelType.ClassRef.ClassName);
			type.owner = source;
			labelType = new TypeReference(type);
		}
		
		typeStack.Push(labelType);
		
		if (labelType != null)
		{
			// Setting the flag after the push still applies, because the stack holds this same
			// reference.
			labelType.IsByRef = true;
			if (labelType.ClassRef != null && labelType.ClassRef.ClrType != null)
				source.AddUsing(labelType.ClassRef.GetNamespace(), labelType.ClassRef.ClrType.Assembly );
		}
	}

	public void DeclareProgramHeader(ParameterSpec spec, bool withIdents)
	{
		// New program
		int identCount;
		// Program parameters, when present, are only removed from the pending list. Their count
		// must still be popped so later lists stay aligned.
		if (withIdents) 
		{
			identCount = source.Resources.PopArgCount();
			source.Resources.TakeFromEnd(identCount);
		}
		
		// The root symbol stays entered as the current scope until EndSymbolScope, EndSymbolTable
		// or a Close action resets it.
		MemberDefinition newType = source.Symbols.GetOrCreateRoot(spec.ArgName);
		newType.owner = source;
		source.Symbols.EnterScope(newType);
				
		// Pending text before the header is kept as ExtraCode for the output.
		string comment = source.TakeBody();
		if (comment != null)
			source.ExtraCode = comment;
		
		TypeWriter typeWriter = new TypeWriter( newType );
		source.UnitName = spec.ArgName;
		source.ProjectKind = "program";
	}

	public void DeclareUnit(ParameterSpec spec)
	{
		// Follows the same steps as the program header, without a parameter list, and records the
		// kind "unit".
		MemberDefinition newType = source.Symbols.GetOrCreateRoot(spec.ArgName);
		newType.owner = source;
		source.Symbols.EnterScope(newType);
		TypeWriter typeWriter = new TypeWriter( newType );
		
		string comment = source.TakeBody();
		if (comment != null)
			source.ExtraCode = comment;
		
		source.UnitName = spec.ArgName;
		source.ProjectKind = "unit";
	}

	public void DeclarePackage(ParameterSpec spec)
	{
		// Same as DeclareUnit, with the kind "package".
		MemberDefinition newType = source.Symbols.GetOrCreateRoot(spec.ArgName);
		newType.owner = source;
		source.Symbols.EnterScope(newType);
		source.UnitName = spec.ArgName;
		
		string comment = source.TakeBody();
		if (comment != null)
			source.ExtraCode = comment;
		
		TypeWriter typeWriter = new TypeWriter( newType );
		
		source.ProjectKind = "package";
	}

	public void DeclareLibrary(ParameterSpec spec)
	{
		// Same as DeclareUnit, with the kind "library".
		MemberDefinition newType = source.Symbols.GetOrCreateRoot(spec.ArgName);
		newType.owner = source;
		source.Symbols.EnterScope(newType);
		
		string comment = source.TakeBody();
		if (comment != null)
			source.ExtraCode = comment;
		
		source.UnitName = spec.ArgName;
		TypeWriter typeWriter = new TypeWriter( newType );
		source.ProjectKind = "library";
	}
	
	public void EndSymbolScope()
	{
		source.Symbols.LeaveScope();
		
		source.Symbols.ResetScope();
	}
	
	/// <summary>
	/// Consumes the counted name list of a uses clause. Entries built by RegisterScopeRange carry a
	/// pair, and the paired item's name is recorded as a used file. Plain entries are recorded as
	/// used units.
	/// </summary>
	public void FlushPendingNames()
	{
		// uses
		int identCount = source.Resources.PopArgCount();
		ChainNode identList = source.Resources.TakeFromEnd(identCount);
		while (identList != null)
		{
			if (identList.pair != null)
			{
				source.AddUsedFile( identList.pair.item.ArgName );			
			}
			else
			{
				source.AddUsedUnit( identList.item.ArgName );
			}
			identList = identList.next;
		}	
	}

	/// <summary>
	/// Drops the last pending identifier without popping a count.
	/// </summary>
	public void AdvanceScope()
	{
		source.Resources.TakeFromEnd(1);
	}
	
	public void RegisterScopeName(ParameterSpec spec)
	{
		source.Resources.AddItem(spec);
	}
	
	public void RegisterScopeRange(ParameterSpec first, ParameterSpec second)
	{
	    source.Resources.AddPair(first, second);
	}


	/// <summary>
	/// Gives a symbol in the current scope the type on top of the stack and marks it as a variable.
	/// </summary>
	public void BindPoppedValue(string name)
	{
		MemberDefinition type = source.Symbols.FindOrCreate(name);
		TypeReference labelType = (TypeReference) typeStack.Pop();
		type.returnType = labelType;
		type.symbolKind = SymbolTable.KindDefault;
	}

	/// <summary>
	/// Starts a type declaration. An existing symbol in scope is reused, and otherwise one is
	/// created. KindPointer marks it as a declaration not yet resolved. BeginRecordType turns such
	/// a symbol into the record itself, and ApplyDocComment skips it.
	/// </summary>
	public void DeclareFresh(ParameterSpec spec)
	{
		if (typeStack != null)
		{
			typeStack.Clear();
		}

		MemberDefinition type = source.Symbols.FindInScope( spec.ArgName );
		if ( type == null)
			type = source.Symbols.FindOrCreate(spec.ArgName);
		type.symbolKind = SymbolTable.KindPointer;
		type.owner = source;
		source.Symbols.EnterScope(type);

		string comment = source.TakeBody();
		if (comment != null) 
		{
			type.attributeText = comment;
		}
	}

	/// <summary>
	/// Called by FinishStatement for an IsByRef entry. The typedef symbol takes the name of its
	/// target: the type name, else the class's full name, else the origin's qualified name. It then
	/// leaves the scope that DeclareFresh entered.
	/// </summary>
	private void DeclareAliasType()
	{
		source.TakeBody();
		
		TypeReference type = (TypeReference) typeStack.Pop();
		MemberDefinition newType = source.Symbols.currentScope; // this is the typedef
		newType.symbolKind = SymbolTable.KindAlias;	// set to "Type" type
		if (type.TypeName != null)
		{
			newType.name = type.TypeName;
		}
		else if ( type.ClassRef != null )
		{
			newType.name = type.ClassRef.GetFullName();
		}
		else if ( type.Origin != null )
		{
			newType.name = source.GetQualifiedName( type.Origin );
		}

		newType.returnType = type;
		// Array shape is copied so the declaration keeps its rank.
		newType.isArray = type.IsArray;
		newType.arrayRank = type.ArrayRank;

		source.Symbols.LeaveScope();
	}
	
	/// <summary>
	/// Called by FinishStatement for an enum placeholder. It needs the count opened by BeginEnumAt
	/// or BeginEnumScoped. The typedef symbol itself becomes the enum type. The placeholder is
	/// renamed after it, so existing references to the placeholder show the typedef name.
	/// </summary>
	private void DeclareEnumType()
	{
	
		source.TakeBody();
		int identCount = source.Resources.PopArgCount();
		
		ChainNode identList = source.Resources.TakeFromEnd(identCount);
		TypeReference labelType = (TypeReference) typeStack.Pop();
		MemberDefinition newType = source.Symbols.currentScope; // this is the typedef
		
		labelType.TypeName = newType.name;	// change to type

		TypeWriter typeWriter = new TypeWriter( newType );
		source.AddCodeFragment( typeWriter );
		
		newType.symbolKind = SymbolTable.KindAlias;	// set to "Type" type
		newType.returnType = labelType;
		typeWriter.Kind = 4;
		
		TypeReference labelTypeElement = new TypeReference(newType);
		// The scope is left before the loop, so the enum identifiers are created in the enclosing
		// scope while pointing back to the typedef as parentScope.
		source.Symbols.LeaveScope();
		
		MemberDefinition newName = null;
		while (identList != null)
		{
			newName = source.Symbols.FindOrCreate(identList.item.ArgName);
			if (newName != null)
			{	
				newName.returnType = labelTypeElement;
				newName.symbolKind = SymbolTable.KindNamespace;
				newName.owner = source;
				newName.parentScope = newType;

				typeWriter.AddMember( newName );
			}
			
			identList = identList.next;			
		}
	  	
	}

	/// <summary>
	/// Binds the popped type to the typedef only when the type carries a name, class or origin.
	/// Otherwise the scope is only left. In both cases the scope entered by DeclareFresh is closed.
	/// </summary>
	public void CommitSimpleValue()
	{
		source.TakeBody();
		
		TypeReference type = (TypeReference) typeStack.Pop();
		if (type.ClassRef != null || type.TypeName != null || type.Origin != null )
		{
			MemberDefinition newType = source.Symbols.currentScope; // this is the typedef
			newType.returnType = type;
			if (type.TypeName != null)
				newType.name = type.TypeName;
			else if (type.ClassRef != null)
				newType.name = type.ClassRef.GetFullName();
			else
				newType.name = source.GetQualifiedName( type.Origin );
			newType.isArray = type.IsArray;
			newType.arrayRank = type.ArrayRank;
		}
		source.Symbols.LeaveScope();
	}
	
	/// <summary>
	/// Abandons the current declaration: discards pending text, leaves its scope and empties the
	/// type stack.
	/// </summary>
	public void ResetStack()
	{
		source.TakeBody();

		source.Symbols.LeaveScope();

		if (typeStack != null)
		{
		    typeStack.Clear();
		}
	}

	/// <summary>
	/// Acts only on records generated by BeginRecordType, recognised by the "Record_" prefix. Its
	/// reference is pushed so the enclosing declaration pops it as its type, and then the record's
	/// scope is left.
	/// </summary>
	public void CloseAnonymousRecord()
	{
		MemberDefinition recordType = source.Symbols.currentScope;

		if (typeStack == null)
			typeStack = new Stack();

		if (recordType != null && recordType.name.StartsWith("Record_")) 
		{
			typeStack.Push( new TypeReference( recordType ) );

			source.Symbols.LeaveScope();
		}
	}

	public void BeginRecordType()
	{
		// A typedef symbol still marked KindPointer by DeclareFresh becomes the record directly.
		// The scope stays the one DeclareFresh entered.
		MemberDefinition theRecord = source.Symbols.currentScope;
		TypeWriter typeWriter;

		if (theRecord.symbolKind == SymbolTable.KindPointer)	// use an already defined type
		{
			typeWriter = new TypeWriter( theRecord );
			source.AddCodeFragment( typeWriter );
			theRecord.symbolKind = SymbolTable.KindAlias;	// Set the record to be a type
			typeWriter.Kind = 5;
			return;
		}

		// An inline record gets a generated name one level below the current scope and is entered
		// as a new scope. With a counter of 2 it becomes Record_3.
		anonymousCounter++;
		string recordName = "Record_" + anonymousCounter;	// the internal name for the record
		
		MemberDefinition anon = new MemberDefinition( recordName );
		anon.parentScope = source.Symbols.currentScope; // set the parent to be the current type
		anon.scopeDepth = anon.parentScope.scopeDepth + 1;
		anon.symbolKind = SymbolTable.KindPointer;
		anon.owner = source; // ptr back to file
		
		anon.typeWriter = new TypeWriter( anon );
		source.AddCodeFragment( anon.typeWriter );
		anon.typeWriter.Kind = 5;

		source.Symbols.EnterScope( anon );
		// The record is remembered under the current source location, so ApplyDocComment can find
		// and re-enter it by the same location.
		source.SetNamedSymbol( source.CurrentLexer.getLineAndFile(), anon);
	}


	public void BeginClassType()
	{
		MemberDefinition newType = source.Symbols.currentScope;

		// A writer is created only once per type, so a type reached again keeps its first Kind.
		if (newType.typeWriter == null)
		{
			TypeWriter typeWriter = new TypeWriter( newType );
			source.AddCodeFragment( typeWriter );
			newType.symbolKind = SymbolTable.KindAlias;	// Set the record to be a type
			// pendingKind supplies the writer kind once and is then reset, so it must be set
			// before this action runs.
			typeWriter.Kind = pendingKind;
		}
		pendingKind = 0;
		if (typeStack == null)
			typeStack = new Stack();
		// An empty reference is pushed as this type's entry. FinishStatement later peeks and pops
		// it to close the declaration.
		typeStack.Push( new TypeReference() );
	}

	/// <summary>
	/// Resolves each listed ancestor name and records it on the current type's writer. The writer
	/// is assumed to exist, as BeginClassType creates it. Each resolved type is popped at once, so
	/// the stack is unchanged.
	/// </summary>
	public void AddBaseTypes()
	{
		int identCount = source.Resources.PopArgCount();
		
		ChainNode identList = source.Resources.TakeFromEnd(identCount);
		MemberDefinition newType = source.Symbols.currentScope;	// Record
		TypeWriter typeWriter = newType.typeWriter;

		pendingKind = 0;
		TypeReference labelType = null;
		while ( identList != null )
		{
			labelType = this.PushSymbolByName( identList.item.ArgName );
			typeStack.Pop();
			
			typeWriter.AddReference( identList.item.ArgName, labelType );

			identList = identList.next;
		}
	}

	/// <summary>
	/// Declares the fields named in the last counted list with the type popped from the stack. The
	/// field's pending text is attached to each member, and leftover text is discarded at the end.
	/// </summary>
	public void DeclareMembers()
	{
		int identCount = 0;

		TypeReference type = (TypeReference) typeStack.Pop();

		MemberDefinition prev = null;
		ChainNode identList = null;
		// For an inline enum, two counts are popped. The enum identifiers were counted last, so
		// they come first, and the field names come second. The enum is named after the first
		// field: a field "color" with a counter of 4 gives Enum_color5.
		if ( type.IsEnum && type.TypeName.Equals( "enum" )) 
		{
			identCount = source.Resources.PopArgCount();
			ChainNode enumIdentList = source.Resources.TakeFromEnd(identCount);

			identCount = source.Resources.PopArgCount();
			identList = source.Resources.TakeFromEnd(identCount);
			
			anonymousCounter++;
			string enumName = "Enum_" + identList.item.ArgName + anonymousCounter;
			MemberDefinition enumType = new MemberDefinition(enumName);
			TypeWriter typeWriter = new TypeWriter(enumType);
			source.AddCodeFragment(typeWriter);
			enumType.scopeDepth = 2;
			enumType.symbolKind = SymbolTable.KindAlias;
			typeWriter.Kind = 4;

			TypeReference topType = new TypeReference(enumType);
			topType.IsEnum = true;
			MemberDefinition newType = null;
			while (enumIdentList != null)
			{
				newType = source.Symbols.FindOrCreate(enumIdentList.item.ArgName);
				if (newType != null)
				{
					newType.owner = source;
					newType.symbolKind = SymbolTable.KindNamespace;
					newType.parentScope = enumType;
					newType.signature = null;
					newType.returnType = topType;

					typeWriter.AddMember(newType);
				}
				enumIdentList = enumIdentList.next;
			}

			// After the enum is built, the variable is reused for the current type, whose writer
			// receives the fields. Fields in this branch receive no access bits.
			enumType = source.Symbols.currentScope;
			TypeWriter scopeWriter = enumType.typeWriter;
			while (identList != null)
			{
				prev = source.Symbols.FindOrCreate(identList.item.ArgName);
				prev.symbolKind = SymbolTable.KindDefault;
				prev.owner = source;
				prev.returnType = topType;

				if (scopeWriter != null)
				{
					string comment = source.TakeBody();
					if (comment != null) 
					{
						prev.attributeText = comment;
					}
					scopeWriter.AddMember( prev );
				}
				identList = identList.next;			
			}			

		} 
		else 
		{
			identCount = source.Resources.PopArgCount();
			identList = source.Resources.TakeFromEnd(identCount);
			
			MemberDefinition scope = source.Symbols.currentScope;
			TypeWriter scopeWriter = scope.typeWriter;
			// Each field gets its own copy of the type. Its access bits are modifierValue, with
			// ModStatic added while staticMembers is on.
			while (identList != null)
			{
				prev = source.Symbols.FindOrCreate(identList.item.ArgName);
				prev.owner = source;
				prev.returnType = type.Clone();
				if (staticMembers)
					prev.accessLevel = ModifierFormatter.ModStatic | modifierValue;
				else
				prev.accessLevel = modifierValue;

				if (scopeWriter != null)
				{
					string comment = source.TakeBody();
					if (comment != null) 
					{
						prev.attributeText = comment;
					}
					scopeWriter.AddMember( prev );
				}


				identList = identList.next;			
			}		
		}

		source.TakeBody();
	}

	/// <summary>
	/// Takes the single pending property name and opens a property with static access plus the
	/// current modifier bits. currentProperty is set even when the scope has no writer, so the
	/// accessor actions that follow still have a target.
	/// </summary>
	public void BeginStaticProperty()
	{
		ChainNode identList = source.Resources.TakeFromEnd(1);

		MemberDefinition prev = source.Symbols.FindOrCreate(identList.item.ArgName);
		prev.accessLevel = ModifierFormatter.ModStatic | modifierValue;
		currentProperty = new PropertyWriter( prev );

		MemberDefinition scope = source.Symbols.currentScope;
		if (scope.typeWriter != null)
			scope.typeWriter.AddPropertyWriter(currentProperty);
	}

	/// <summary>
	/// Same as BeginStaticProperty, with only the current modifier bits.
	/// </summary>
	public void BeginProperty()
	{
		ChainNode identList = source.Resources.TakeFromEnd(1);
		
		MemberDefinition prev = source.Symbols.FindOrCreate(identList.item.ArgName);
		prev.accessLevel = modifierValue;
		currentProperty = new PropertyWriter( prev );

		MemberDefinition scope = source.Symbols.currentScope;
		if (scope.typeWriter != null)
			scope.typeWriter.AddPropertyWriter(currentProperty);
	}
	
	/// <summary>
	/// The property's type is popped only while a property is open. Otherwise it stays on the
	/// stack.
	/// </summary>
	public void EndProperty()
	{
		if (currentProperty != null)
		{
			MemberDefinition property = currentProperty.declaration;	// current property
			
			TypeReference type = (TypeReference) typeStack.Pop();
			
			property.returnType = type;
		}
	}

	/// <summary>
	/// Adds the index parameters of the open property. A missing type becomes ObjectType. Each
	/// parameter sits one scope level below the property. The names are consumed even when no
	/// property is open.
	/// </summary>
	public void AddPropertyParameters()
	{
		TypeReference paramType = (TypeReference) typeStack.Pop();
		
		int identCount = source.Resources.PopArgCount();
		ChainNode identList = source.Resources.TakeFromEnd(identCount);
	
		MemberDefinition  param = null;
		
		if (paramType == null)
		{
			paramType = CommonTypes.ObjectType;
		}
		
		if (currentProperty != null)
		{
			while (identList != null) 
			{
				param = new MemberDefinition(identList.item.ArgName);
				param.isRefParam = true;
				param.returnType = paramType.Clone();
				param.symbolKind = SymbolTable.KindDefault;
				param.owner = source;
				param.scopeDepth = currentProperty.declaration.scopeDepth + 1;
				
				currentProperty.AddNested( param );
				identList = identList.next;
			}
		}
	}

	public void NoOpStep()
	{
	}

	public void NoOpMarker()
	{
	}

	public void NoOpBoundary()
	{
	}

	public void SetGetterName(string name)
	{
		if (currentProperty != null)
		{
			currentProperty.GetterText = name;
		}
	}

	public void IgnoreLabel(string name)
	{
	}

	public void SetSetterName(string name)
	{
		if (currentProperty != null)
		{
			currentProperty.SetterText = name;
		}
	}

	/// <summary>
	/// One expression is always detached, so the expression list stays in step. It is stored as the
	/// index text only when the directive name is "index" in any letter case.
	/// </summary>
	public void SetIndexFlag(ParameterSpec spec)
	{
		ExprNode indexExpr = source.Options.DetachFromEnd(1);
		if (spec.ArgName.ToLower().Equals("index") && currentProperty != null)
		{
			currentProperty.IndexText = indexExpr.GetText();
		}
	}

	/// <summary>
	/// The detached default expression is dropped when no property is open.
	/// </summary>
	public void SetDefaultValue()
	{
		ExprNode defaultValueExpr = source.Options.DetachFromEnd(1);
		
		if (currentProperty != null)
		{
			currentProperty.AnnotationText = defaultValueExpr.GetText();
		}
	}

	public void ClearProperty()
	{
		currentProperty = null;
	}

	public void FinishProcedureType()
	{
		// Leaves the procedure type scope and seeds the stack with System.Object, so a following pop has
		// a type even without an explicit one.
		source.Symbols.LeaveScope();
		
		if (typeStack != null)
		{
			typeStack.Clear();
		}
		
		TypeReference objectType = CommonTypes.SystemObjectType;
		typeStack.Push( objectType.Clone() );
	}

	/// <summary>
	/// Opens a temporary scope for a procedural type, with an empty parameter list ready for
	/// DeclareMemberList. A function gets KindValue and a procedure gets KindVoid.
	/// FinishProcedureType closes the scope.
	/// </summary>
	public void AddAnonymousSymbol(bool isValue)
	{
		MemberDefinition newType = null;
		
		// create a temp type
		newType = new MemberDefinition(" &*%$ ");
		
		MemberDefinition prev = source.Symbols.currentScope;
		newType.owner = source;
		newType.parentScope = prev;
		source.Symbols.EnterScope(newType);
		
		newType.parameters = new ArrayList();
		if (isValue)
		{
			newType.symbolKind = SymbolTable.KindValue;
		}
		else
		{
			newType.symbolKind = SymbolTable.KindVoid;
		}
	}

	/// <summary>
	/// Flags the routine on top of methodStack so it is skipped at emission.
	/// </summary>
	public void MarkForward()
	{
		MethodWriter method = (MethodWriter) methodStack.Peek();
		if (method != null)
			method.skipEmit = true;
	}

	/// <summary>
	/// Registration-pass entry for a routine header. Kinds 1 and 3 give KindValue. Kind 3 also
	/// marks a constructor that returns the enclosing type. The routine's location is stored as
	/// signatureText.
	/// </summary>
	public void BeginLoad(ParameterSpec spec, int kind)
	{
		if (typeStack != null)
		{
			typeStack.Clear();
		}
		
		source.SetStatusStep("Loading: " + spec.ArgName);
		
		MemberDefinition newType = null;
		MemberDefinition prev = source.Symbols.currentScope;
		
		// A plain name becomes an instance routine nested in the current scope, and only its own
		// scope is entered.
		if (spec.ArgName.IndexOf(".") == -1)
		{
			newType = new MemberDefinition(spec.ArgName);
			newType.parentScope = prev;
			newType.owner = source;
			newType.scopeDepth = prev.scopeDepth + 1;
			newType.parameters = new ArrayList();
			
			if ( (kind == 1 || kind == 3) ) 
			{
				newType.symbolKind = SymbolTable.KindValue;
			} 
			else 
			{
				newType.symbolKind = SymbolTable.KindVoid;
			}

			if (kind == 3)
			{
				newType.returnType = new TypeReference( prev );
				newType.isConstructor = true;
			}

			source.Symbols.EnterScope(newType);
			
			MethodWriter method = new MethodWriter( newType );
			method.signatureText = source.CurrentLexer.getLineAndFile();
			method.generatorKind = kind;
			method.isStaticFlag = false;
			methodStack.Push(method);
		}
		else
		{
			// A dotted name is split at its last dot. For "TFoo.Bar", the class "TFoo" is entered
			// first and then the routine "Bar", giving two scopes. isStaticFlag marks that extra
			// class scope, which EndBlockEmit or EmitMethod leave later.
			string space = spec.ArgName.Substring(0, spec.ArgName.LastIndexOf("."));
			string name = spec.ArgName.Substring(spec.ArgName.LastIndexOf(".") + 1);
			
			prev = source.Symbols.FindInScope(space);
			if (prev != null) 
			{
				source.Symbols.EnterScope(prev);
				newType = new MemberDefinition(name);
				newType.parentScope = prev;
				newType.owner = source;
				newType.scopeDepth = prev.scopeDepth + 1;
				newType.parameters = new ArrayList();
						
				MethodWriter method = new MethodWriter( newType );
				method.isStaticFlag = true;
				method.signatureText = source.CurrentLexer.getLineAndFile();
				method.generatorKind = kind;
				
				if ( (kind == 1 || kind == 3) ) 
				{
					newType.symbolKind = SymbolTable.KindValue;
				} 
				else 
				{
					newType.symbolKind = SymbolTable.KindVoid;
				}
				
				if (kind == 3)
				{
					newType.returnType = new TypeReference( prev );
					newType.isConstructor = true;
				}
				
				methodStack.Push(method);
				source.Symbols.EnterScope(newType);
			} 
			else 
			{
				// An unknown class gets a scope of its own and a null MethodWriter, so the closing
				// action leaves that scope and pops the entry but emits nothing.
				source.ReportWarning("Undeclared identifier: '" + spec.ArgName + "'");
				newType = new MemberDefinition(name);
				newType.parentScope = source.Symbols.currentScope;
				methodStack.Push(null);
				source.Symbols.EnterScope(newType);
			}
		}
		
		source.TakeBody();
	}

	/// <summary>
	/// Sets the flag that makes EndBlockEmit emit this routine. Does nothing when no routine is
	/// open.
	/// </summary>
	public void MarkBlockForEmit()
	{
		if (methodStack.Count == 0) 
		{
			return;
		}
		
		MethodWriter method = (MethodWriter) methodStack.Peek();
		if (method != null)
		{
			method.useEventHandler = true;
		}
	}

	/// <summary>
	/// Does nothing when no routine is open. Otherwise flags the top routine as a wrapper.
	/// </summary>
	public void MarkBlockForSkip()
	{
		if (methodStack.Count == 0) 
		{
			return;
		}
		
		MethodWriter method = (MethodWriter) methodStack.Peek();
		if (method != null)
		{
			method.isWrapperFlag = true;
		}
	}

	/// <summary>
	/// Closes a routine from BeginLoad: pops it, leaves its scope and clears the stack. A null
	/// entry stops there.
	/// </summary>
	public void EndBlockEmit()
	{
		MethodWriter stackEntry = (MethodWriter) methodStack.Pop();
		
		source.Symbols.LeaveScope();
		
		if (typeStack != null)
		{
			typeStack.Clear();
		}
		
		if (stackEntry == null)
			return;
		// Only routines marked for emission, or every routine in mode 2, are turned into output
		// members. The rest are only parsed, and leave here the class scope that BeginLoad entered
		// for a "Class.Method" name.
		if (stackEntry.useEventHandler || parseMode == 2) 
		{
			EmitMethod(stackEntry);
		}
		else if (stackEntry.isStaticFlag)
		{
			source.Symbols.LeaveScope();
		}
	}
	
	/// <summary>
	/// Turns a routine into a member of its enclosing scope, then registers it for lookup by
	/// location in the conversion pass.
	/// </summary>
	private void EmitMethod(MethodWriter method)
	{
		MemberDefinition newType = method.member;
		MemberDefinition prev = null;
		MemberDefinition type = null;
		
		// Overloads of the same name are chained through nextOverload. The loop walks to the last one
		// and links the new routine after it.
		prev = SymbolTable.FindInTree( newType.parentScope.memberTree, newType.name );
		if (prev != null) 
		{
			MemberDefinition last = prev;
			while (prev != null)
			{
				last = prev;
				prev = prev.nextOverload;
			}
			
			// The loop always ends with prev null, so last holds the tail of the overload chain.
			if (prev == null)
				prev = last;
			
			prev.nextOverload = newType;
			type = prev;

		} 
		else 
		{
			// The first routine of this name copies its details into the table symbol, and the
			// writer is pointed at that symbol. For a dotted name the class scope is still current
			// here, so the symbol lands in the class and the class scope is left only afterwards.
			prev = source.Symbols.FindOrCreate(newType.name);
			prev.returnType = newType.returnType.Clone();
			prev.memberTree = newType.memberTree;
			prev.owner = source;
			prev.arrayRank = newType.arrayRank;
			prev.scopeDepth = newType.scopeDepth;
			prev.isConstructor = newType.isConstructor;
			
			prev.parameters = new ArrayList();
			
			for ( int i = 0; i < newType.parameters.Count; i++ )
			{
				prev.parameters.Add( newType.parameters[i] );
			}
			
			prev.attributeText = newType.attributeText;
			prev.writer = newType.writer;
			prev.symbolKind = newType.symbolKind;

			type = prev;
			method.SetMember(prev);
		}
		
		if (method.isStaticFlag)
		{
			source.Symbols.LeaveScope();
		}
		
		// The method is added as a scope of the nearest enclosing type that has a writer, if there
		// is one.
		MemberDefinition usedType = FindWriterOwner(type);

		if (usedType != null && usedType.typeWriter != null)
		{
			usedType.typeWriter.PushScope( method );
		}
		source.AddScope( method );
	}

	/// <summary>
	/// Undoes what BeginConvert did for a registered routine: the push, the scope and the indent.
	/// currentMethod tells whether that happened.
	/// </summary>
	public void EndBlockCleanup()
	{
		if (currentMethod != null)
		{
			methodStack.Pop();
			source.Symbols.LeaveScope();
			source.DecreaseIndent();
		}
		
		currentMethod = null;
		if (typeStack != null)
		{
			typeStack.Clear();
		}

	}

	/// <summary>
	/// Closes a routine without emitting it.
	/// </summary>
	public void DiscardBlock()
	{
		methodStack.Pop();
		
		source.Symbols.LeaveScope();
		if (typeStack !=null)
		{
			typeStack.Clear();
		}
	}

	/// <summary>
	/// Unlike EndBlockEmit, this emits the routine without checking any flag or parseMode.
	/// </summary>
	public void EndBlockAndEmit()
	{
		source.Symbols.LeaveScope();
		if (typeStack != null)
		{
			typeStack.Clear();
		}
		
		MethodWriter stackEntry = (MethodWriter) methodStack.Pop();
		if (stackEntry != null)
			EmitMethod( stackEntry );
	}

	/// <summary>
	/// Adds the counted parameter names to the current routine, each with a copy of the popped
	/// type. FindOrCreate also places each parameter in the routine's scope, so the body can
	/// resolve it. The parameter list is created on first use.
	/// </summary>
	public void DeclareMemberList(int token)
	{
		int identCount = source.Resources.PopArgCount();
		ChainNode identList = source.Resources.TakeFromEnd(identCount);
		
		TypeReference paramType = (TypeReference) typeStack.Pop();
		MemberDefinition prev = source.Symbols.currentScope;

		if (prev.parameters == null)
		{
			prev.parameters = new ArrayList();
		}
		
		MemberDefinition newType = null;
		while (identList != null)
		{
			newType = source.Symbols.FindOrCreate(identList.item.ArgName);
			newType.returnType = paramType.Clone();	// type
			newType.isRefParam = true;	// it's a variable
			newType.symbolKind = SymbolTable.KindDefault;   // type is a variable
			// var (SymbolCode65) and out (SymbolCode43) mark a by-reference parameter, and argKind
			// records it as 1.
			if (token == ShiftReduceParser.SymbolCode43 || token == ShiftReduceParser.SymbolCode65)
			{
				newType.argKind = 1;	// it's a reference (&)
			}
			else
			{
				newType.argKind = 0;	// it's not a reference
			}
			prev.parameters.Add( newType );
			
			identList = identList.next;			
		}
	}

	/// <summary>
	/// Same as DeclareMemberList for parameters written without a type. Each gets an empty
	/// TypeReference, and nothing is popped from the stack.
	/// </summary>
	public void DeclareUntypedMemberList(int token)
	{
		int identCount = source.Resources.PopArgCount();
		ChainNode identList = source.Resources.TakeFromEnd(identCount);
		
		TypeReference paramType = new TypeReference();
		MemberDefinition prev = source.Symbols.currentScope;

		if (prev.parameters == null)
		{
			prev.parameters = new ArrayList();
		}
		
		MemberDefinition newType = null;
		while (identList != null)
		{
			newType = source.Symbols.FindOrCreate(identList.item.ArgName);
			newType.returnType = paramType.Clone();	// type
			newType.isRefParam = true;	// it's a variable
			newType.symbolKind = SymbolTable.KindDefault;   // type is a variable
			if (token == ShiftReduceParser.SymbolCode43 || token == ShiftReduceParser.SymbolCode65)
			{
				newType.argKind = 1;	// it's a reference (&)
			}
			else
			{
				newType.argKind = 0;	// it's not a reference
			}

			prev.parameters.Add( newType );
			
			identList = identList.next;			
		}

	}
	
	public void DeclareMembersByKind(int token)
	{
		this.DeclareMemberList(token);
	}

	/// <summary>
	/// The popped type becomes the routine's return type. A "result" symbol with a copy of that
	/// type is created in the routine's scope, so references to it in the body resolve.
	/// </summary>
	public void SetResultValue()
	{
		MemberDefinition prev = source.Symbols.currentScope;
		
		prev.returnType	= (TypeReference) typeStack.Pop();

		MemberDefinition resultVar = source.Symbols.FindOrCreate("result");
		resultVar.symbolKind = SymbolTable.KindDefault;
		resultVar.returnType = prev.returnType.Clone();
		resultVar.owner = source;
	}

	/// <summary>
	/// Declares a named constant with the same kind as enum identifiers. A type is popped only when
	/// the declaration has one. Pending text, which may be null, becomes its attribute text.
	/// </summary>
	public void AssignValue(ParameterSpec spec, bool hasType)	
	{
		TypeReference valueType = null;
		if (hasType)
			valueType = (TypeReference) typeStack.Pop();
		MemberDefinition symbol = source.Symbols.FindOrCreate(spec.ArgName);
		symbol.symbolKind = SymbolTable.KindNamespace;
		String comment = source.TakeBody();
		symbol.attributeText = comment;
		symbol.owner = source;
		if (valueType != null) {
		  symbol.returnType = valueType.Clone();
		} 
	}

	/// <summary>
	/// Binds variable declarations. An inline enum is built and named as in DeclareMembers, but its
	/// members are not given to a scope writer, and the variables receive no access bits.
	/// </summary>
	public void BindEnumOrVars()
	{
		TypeReference valueType = (TypeReference) typeStack.Pop();
		
		int identCount = 0;
		ChainNode identList = null;
		
		
		if (valueType.IsEnum && valueType.TypeName.Equals( "enum" ))
		{
			identCount = source.Resources.PopArgCount();
			ChainNode enumIdents = source.Resources.TakeFromEnd(identCount);
			
			identCount = source.Resources.PopArgCount();
			ChainNode varIdents = source.Resources.TakeFromEnd(identCount);

			anonymousCounter++;
			string enumName = "Enum_" + varIdents.item.ArgName + anonymousCounter;
			MemberDefinition enumType = new MemberDefinition(enumName);
			TypeWriter typeWriter = new TypeWriter(enumType);
			source.AddCodeFragment(typeWriter);
			enumType.scopeDepth = 2;
			enumType.symbolKind = SymbolTable.KindAlias;
			typeWriter.Kind = 4;

			TypeReference topType = new TypeReference(enumType);
			topType.IsEnum = true;
			MemberDefinition entry = null;
			while (enumIdents != null)
			{
				entry = source.Symbols.FindOrCreate(enumIdents.item.ArgName);
				if (entry != null)
				{
					entry.owner = source;
					entry.symbolKind = SymbolTable.KindNamespace;
					entry.parentScope = enumType;
					entry.returnType = topType;
					
					typeWriter.AddMember( entry );			
				}
				enumIdents = enumIdents.next;
			}

			while (varIdents != null)
			{
				entry = source.Symbols.FindOrCreate(varIdents.item.ArgName);
				if (entry != null)
				{
					entry.symbolKind = SymbolTable.KindDefault;
					entry.owner = source;
					entry.returnType = topType;
				}
				varIdents = varIdents.next;
			}
		}
		else
		{
			// Every variable shares the one popped reference, which is not cloned.
			identCount = source.Resources.PopArgCount();
			identList = source.Resources.TakeFromEnd(identCount);
			MemberDefinition variable = null;

			source.TakeBody();

			while (identList != null)
			{
				variable = source.Symbols.FindOrCreate(identList.item.ArgName);
				variable.owner = source;
				variable.returnType = valueType;
				variable.symbolKind = SymbolTable.KindDefault;
				
				identList = identList.next;			
			}
		}
	}
	
	public int ModifierValue
	{
		get
		{
			return modifierValue;
		}
		
		set
		{
			modifierValue = value;
			staticMembers = false;
		}
	}

	/// <summary>
	/// Discards pending text and returns to the file's root scope. The spec is not read.
	/// CloseNamedRegion, CloseNamedUnit and CloseNamedBody do the same.
	/// </summary>
	public void CloseNamedScope( ParameterSpec spec )
	{
		source.TakeBody();
		source.Symbols.ResetScope();
		source.Symbols.EnterScope(source.Symbols.rootNode);
	}
	
	public void CloseNamedRegion( ParameterSpec spec )
	{
		source.TakeBody();
		source.Symbols.ResetScope();
		source.Symbols.EnterScope(source.Symbols.rootNode);
	}
	
	public void CloseNamedUnit( ParameterSpec spec )
	{
		source.TakeBody();
		source.Symbols.ResetScope();
		source.Symbols.EnterScope(source.Symbols.rootNode);
	}

	public void CloseNamedBody( ParameterSpec spec )
	{
		source.TakeBody();
		source.Symbols.ResetScope();
		source.Symbols.EnterScope(source.Symbols.rootNode);
	}

	public void EndSymbolTable()
	{
		source.Symbols.LeaveScope();
		source.Symbols.ResetScope();
	}
	
	/// <summary>
	/// Re-enters an already declared symbol by name and clears the type stack.
	/// </summary>
	public void ClearPendingStack( ParameterSpec spec )
	{
		source.TakeBody();
		
		MemberDefinition newName = source.Symbols.FindInScope( spec.ArgName );
		source.Symbols.EnterScope( newName );
		
		if (typeStack != null)
		{
			typeStack.Clear();
		}
	}

	public void FinishStatement()
	{
		source.TakeBody();

		// Setting the property also clears staticMembers, so each declaration starts private.
		this.ModifierValue = 0;
		// The entry left by the type actions decides how the declaration closes: an enum
		// placeholder, an IsByRef alias, or any other type committed as is.
		if (typeStack != null && typeStack.Count > 0)
		{
			TypeReference top = (TypeReference) typeStack.Peek();
			if (top.IsEnum && top.TypeName != null && top.TypeName.Equals( "enum" ))
			{
				this.DeclareEnumType();
			}
			else if (top.IsByRef)
			{
				this.DeclareAliasType();
			}
			else
			{
				this.CommitSimpleValue();
			}
		}
		else
		{
			// With no type entry, a scope that has a writer is given a return type referring to
			// itself before the scope is left.
			MemberDefinition prev = source.Symbols.currentScope;
			if (prev.typeWriter != null)
			{
				prev.returnType = new TypeReference( prev );
			}
			source.Symbols.LeaveScope();
			
			if (typeStack != null)
			{
				typeStack.Clear();
			}
		}
	}
	
	/// <summary>
	/// Re-enters a type declared earlier, found by name. In VCL mode its prologue text becomes the
	/// type's attribute text.
	/// </summary>
	public void EnterTypeDeclaration( ParameterSpec spec )
	{
		if (typeStack != null)
		{
			typeStack.Clear();
		}
		
		source.TakeBody();
		
		MemberDefinition newType = source.Symbols.FindInScope( spec.ArgName );
		source.Symbols.EnterScope( newType );
		
		if (source.IsVclMode)
		{ 
			string comment = source.TakePrologue();
			if (comment != null)
			{
				newType.attributeText = comment;
			}
		}
	}
	
	/// <summary>
	/// Discards pending text and, in VCL mode, the prologue. Then leaves the type's scope and
	/// clears the stack.
	/// </summary>
	public void EndTypeDeclaration()
	{
		source.TakeBody();
		
		if (source.IsVclMode)
		{
			source.TakePrologue();
		}
		
		source.Symbols.LeaveScope();
		
		if (typeStack != null)
		{
			typeStack.Clear();
		}
	}

	/// <summary>
	/// Stores a default value text as the signature of each listed name. The first name's type
	/// decides the value, and a non-array type takes TextFormatHelper's default literal.
	/// </summary>
	public void SetFieldDefaults()
	{
		int identCount = source.Resources.PopArgCount();
		ChainNode identList = source.Resources.TakeFromEnd(identCount);
		
		MemberDefinition newType = null;
		string constantValue = null;
		bool arrayDefined = false;
		
		if (identList == null)
			return;

		newType = source.Symbols.FindInScope( identList.item.ArgName );
		if (newType != null)
		{
			if (source.IsVclMode)
			{ 
				string comment = source.TakePrologue();
				if (comment != null)
				{
					newType.attributeText = comment;
				}
			}

			// An array with a positive size sets arrayDefined, so no signature is written. An
			// array of size 0, or an unknown first name, leaves the value null and sets every
			// signature to null.
			if (newType.IsArray())
			{
				// it's an array of constant values
				if (newType.GetSize() > 0)
				{
					arrayDefined = true;
					ExprNode item = null;	// exprlist
					constantValue = "[";
					while (item != null)
					{
						if (item.owner != null)
						{
							constantValue += item.owner.GetText();
						}
						else
						{
							constantValue += item.GetText();
						}
						
						item = item.GetNext();

						if (item != null)
						{
							constantValue += ", ";
						}
					}
					
					constantValue += "]";
				}
			}
			else
			{
				constantValue = TextFormatHelper.GetDefaultValueLiteral(newType);
			}
		}
		
		while (identList != null)
		{
			newType = source.Symbols.FindInScope( identList.item.ArgName );
			
			if (!arrayDefined)
				newType.signature = constantValue;
			
			identList = identList.next;
		}
	}

	/// <summary>
	/// Reads a constant's value expression, which is detached even when the name is unknown. An
	/// untyped constant takes the expression's type, and the expression text is kept as its
	/// signature.
	/// </summary>
	public void DeclareConstant( ParameterSpec spec )
	{
		MemberDefinition consName = source.Symbols.FindInScope( spec.ArgName );
		ExprNode constValue = source.Options.DetachFromEnd(1);
		
		if (consName != null) 
		{
			if (consName.IsNoType())
			{
				consName.returnType = constValue.GetTypeInfo().Clone();
			}
			
			consName.signature = constValue.GetText();
		
			if (source.IsVclMode)
			{ 
				string comment = source.TakePrologue();
				if (comment != null)
				{
					consName.attributeText = comment;
				}
			}
		}
		
		if (consName == null)
			return;
		// Inside a type with a writer, the constant becomes a member. Otherwise a statement is
		// emitted at the current indent, built as "const " + type + " " + name + " = " + value +
		// ";". Arrays get no "const" and take brackets for their rank after the type name.
		if (consName.parentScope.typeWriter != null) 
		{
			string comment = source.TakeBody();
			if (comment != null)
			{
				consName.attributeText = comment;
			}

			consName.parentScope.typeWriter.AddMember( consName );		
		} 
		else 
		{
			if (!consName.IsArray()) 
			{
				source.EmitStatement( source.Indent + "const " + TextFormatHelper.GetCSharpTypeName( consName.returnType ) + " " + consName.name + " = " + constValue.GetText() + ";");
			}
			else
			{
				String brackets = TextFormatHelper.FormatArrayBracketsSpaced(consName.returnType.ArrayRank);
				source.EmitStatement( source.Indent + TextFormatHelper.GetCSharpTypeName( consName.returnType ) + brackets + " " + consName.name + " = " + constValue.GetText() + ";");
			}
		}
	}

	/// <summary>
	/// Same as DeclareConstant without the array form. The pending comment is discarded and not
	/// attached to the member.
	/// </summary>
	public void DeclareConstantSimple( ParameterSpec spec )
	{
		MemberDefinition consName = source.Symbols.FindInScope( spec.ArgName );
		ExprNode constValue = source.Options.DetachFromEnd(1);
		
		if (consName != null) 
		{
			if (consName.IsNoType())
			{
				consName.returnType = constValue.GetTypeInfo().Clone();
			}
			
			consName.signature = constValue.GetText();
		
			if (source.IsVclMode)
			{ 
				string comment = source.TakePrologue();
				if (comment != null)
				{
					consName.attributeText = comment;
				}
			}
		}
		
		if (consName == null)
			return;
		if (consName.parentScope.typeWriter != null) 
		{
			source.TakeBody();
			consName.parentScope.typeWriter.AddMember( consName );		
		} 
		else 
		{
			source.EmitStatement( source.Indent + "const " + TextFormatHelper.GetCSharpTypeName( consName.returnType ) + " " + consName.name + " = " + constValue.GetText() + ";");
		}
	}

	/// <summary>
	/// Emits one field statement per listed name, with an optional initializer. The first name's
	/// type decides the array brackets and the default value for all names.
	/// </summary>
	public void EmitFieldDeclarations()
	{
		if (source.IsVclMode) 
		{			
			source.TakePrologue();
		}

		int identCount = source.Resources.PopArgCount();
		ChainNode identList = source.Resources.TakeFromEnd(identCount);

		ExprNode constValue = source.Options.DetachFromEnd(1);
		String value = null;
		if (!constValue.isEmpty)
		{ 
			value = constValue.GetText();
			
			// A leading "new object[]" is cut off, so "new object[]{1, 2}" becomes "{1, 2}".
			if (value.StartsWith( "new object[]" )) 
			{
				value = value.Substring( "new object[]".Length );
			}
		}

		MemberDefinition newType = null;
		String arrayDefine = "";
		String arrayVarPart = null;
		bool arrayDefined = false;
		
		if (identList != null) 
		{
			newType = source.Symbols.FindInScope( identList.item.ArgName );
			if (newType != null)
			{
				if (newType.IsArray())
				{
					arrayVarPart = TextFormatHelper.FormatArrayBracketsSpaced( newType.GetSize() );
					arrayDefined = true;
				}
				else if (value == null)
				{
					value = TextFormatHelper.GetDefaultValueLiteral(newType);
				}
			}
		}			

		while (identList != null) 
		{
			newType = source.Symbols.FindInScope( identList.item.ArgName );
			
			arrayDefine = source.Indent;
			if (newType != null) 
			{
				// Names at scope depth 1 are written with a fixed eight-space indent as "public
				// static". Deeper names use the current indent.
				if (newType.scopeDepth == 1) 
				{
					arrayDefine = "        ";
					arrayDefine += "public static ";
				}
				
				arrayDefine += TextFormatHelper.GetCSharpTypeName( newType.returnType );
				
				if (arrayDefined == true)
				{
					arrayDefine += arrayVarPart;
				}
				
				arrayDefine += " " + newType.name;
				
				// Types flagged IsSimple, such as the sets built by FinishSetType, are declared
				// without an initializer.
				if (!newType.returnType.IsSimple) 
				{
					if (arrayDefined == true && value != null) 
					{
						arrayDefine += " = " + value;
					}
					else if (value != null) 
					{
						arrayDefine += " = " + value;
					}
				}
				
				arrayDefine += ";";
				
				source.EmitStatement( arrayDefine );
			}
			
			identList = identList.next;
		}	
	}

	/// <summary>
	/// Writes the converted body with every occurrence of the placeholder marker followed by a
	/// space replaced by the current indent. It then closes the routine.
	/// </summary>
	public void FinishRoutineBody()
	{
		String body = source.TakeBody();
		if (body != null)
		{
			source.EmitStatement( body.Replace("P_A_N_X_I_N ", source.Indent ));			
		}

		source.DecreaseIndent();
		
		source.SetIndent("        ");
		
		currentMethod = null;
		
		// BeginConvert pushed and entered nothing for a routine that pass 0 did not register.
		MethodWriter method = null;
		if (methodStack.Count > 0)
		{
			method = (MethodWriter) methodStack.Pop();
			source.Symbols.LeaveScope();
		}

		// When an outer routine is still open, its writer scope, the indent saved by BeginConvert
		// and its symbol become current again.
		if (methodStack.Count > 0)
		{
			method = (MethodWriter) methodStack.Peek();
			if (method != null)
			{
				MemberDefinition prev = FindWriterOwner( method.member );
				if (prev != null && prev.typeWriter != null) 
				{
					prev.typeWriter.SelectScopeByType( method.member );
					currentMethod = prev.typeWriter.CurrentScope;
					
					
					source.SetIndent( currentMethod.indent );
					source.Symbols.SetCurrent( method.member );
				}
			}
		}
		else
		{
			// A "Class.Method" routine leaves to its class: back to the file's scope.
			source.Symbols.SetCurrent( source.Symbols.rootNode );
		}
	}

	/// <summary>
	/// Closes a routine like FinishRoutineBody but writes no body and leaves the indent unchanged.
	/// It assumes a routine is on methodStack.
	/// </summary>
	public void ClosePendingBlock()
	{
		source.TakeBody();
		MethodWriter method = (MethodWriter) methodStack.Pop();
		source.Symbols.LeaveScope();

		if (methodStack.Count > 0)
		{
			method = (MethodWriter) methodStack.Peek();
			if (method != null)
			{
				MemberDefinition prev = FindWriterOwner( method.member );
				
				if (prev != null && prev.typeWriter != null) 
				{
					currentMethod = prev.typeWriter.CurrentScope;
					source.Symbols.SetCurrent( method.member );
				}
			}
		}
		else
		{
			source.Symbols.SetCurrent( source.Symbols.rootNode );
		}
	}

	/// <summary>
	/// Clears the stack and static state for a routine header. A routine registered at this
	/// location is reused. Otherwise a new routine is created under the current scope and is not
	/// registered.
	/// </summary>
	public void BeginParse( ParameterSpec spec, bool isValue )
	{
		if (typeStack != null)
		{
			typeStack.Clear();
		}
		
		staticMembers = false;

		source.AdvanceProgress("Parsing: " + spec.ArgName);
		
		string location = source.CurrentLexer.getLineAndFile();
		MethodWriter method = source.FindScope( location );
		if (method != null)
		{
			// already been parsed
			methodStack.Push(method);
			source.Symbols.EnterScope( method.member );
		}
		else
		{
			MemberDefinition routine = new MemberDefinition( spec.ArgName );
			routine.parentScope = source.Symbols.currentScope;
			
			if (isValue)
			{
				routine.symbolKind = SymbolTable.KindValue;
			} 
			else
			{
				routine.symbolKind = SymbolTable.KindVoid;
			}

			method = new MethodWriter( routine );
			methodStack.Push(method);
			source.Symbols.EnterScope( routine );
			
			string comment = source.TakeBody();
			routine.attributeText = comment;
		}
	}

	/// <summary>
	/// Conversion-pass entry for a routine. Only a routine registered at this location is pushed,
	/// entered and indented one level past eight spaces. Translator temporaries are reset in both
	/// cases.
	/// </summary>
	public void BeginConvert( ParameterSpec spec, bool isValue )
	{
		source.TakeBody();
		
		if (typeStack != null)
		{
			typeStack.Clear();
		}

		source.AdvanceProgress("Converting: " + spec.ArgName);
		
		// IF other files were here, save data
		MethodWriter method;
		if (methodStack.Count > 0) 
		{
			method = (MethodWriter) methodStack.Peek();
			
			// The current indent is saved in the outer method so FinishRoutineBody can restore it
			// when this routine ends.
			method.indent = source.Indent;
		}
		
		// When the routine is registered but its owning type has no writer, a warning is given and
		// the routine is still opened.
		string location = source.CurrentLexer.getLineAndFile();
		MethodWriter registered = source.FindScope( location );
		MemberDefinition prev = null;
		if (registered != null) 
		{
			if (source.IsVclMode) 
			{ 
				string comment = source.TakePrologue();
				if (comment != null)
				{
					registered.member.attributeText = comment;
				}
			}

			methodStack.Push( registered );
			prev = FindWriterOwner( registered.member );
			if (prev != null && prev.typeWriter != null)
			{
				prev.typeWriter.SelectScopeByType( registered.member );
			} 
			else 
			{
				source.ReportWarning("Undeclared identifier: '" + spec.ArgName + "'");
			}
			
			source.SetIndent("        ");
			source.IncreaseIndent();

			source.Symbols.EnterScope( registered.member );
			currentMethod = registered;
		} 
		else 
		{
			currentMethod = null;
		}

		parser.Translator.ResetTemps();
	}

	/// <summary>
	/// The InteropServices using is added even when the current routine has no writer.
	/// </summary>
	public void AddInteropReference()
	{
		MemberDefinition newType = source.Symbols.currentScope;
		source.AddUsing( "System.Runtime.InteropServices", null );

		if (newType.writer != null)
		{
			newType.writer.useDllImport = true;
		}
	}

	/// <summary>
	/// The library name expression is detached only when the routine has a writer.
	/// </summary>
	public void AddDllImport()
	{
		MemberDefinition newType = source.Symbols.currentScope;
		source.AddUsing( "System.Runtime.InteropServices", null );
		
		if (newType.writer != null)
		{
			newType.writer.useDllImport = true;
			ExprNode constValue = source.Options.DetachFromEnd(1);
			newType.writer.dllName = constValue.GetText();
		}
	}

	/// <summary>
	/// Two expressions are detached: the library name first and the entry point name second.
	/// </summary>
	public void AddDllImportWithEntry()
	{
		MemberDefinition newType = source.Symbols.currentScope;
		source.AddUsing( "System.Runtime.InteropServices", null );
		
		if (newType.writer != null)
		{
			newType.writer.useDllImport = true;
			
			ExprNode constValue = source.Options.DetachFromEnd(2);
			newType.writer.dllName = constValue.GetText();
			newType.writer.entryPointOverride = constValue.GetNext().GetText();
		}
	}

	/// <summary>
	/// Makes the existing property writer of the named property current in its type's writer, so
	/// the accessor actions that follow can fill it. A scope without a writer clears
	/// currentProperty.
	/// </summary>
	public void BindPropertyFromArgs()
	{
		ChainNode identList = source.Resources.TakeFromEnd(1);

		MemberDefinition newType = source.Symbols.FindInScope(identList.item.ArgName); 
		MemberDefinition prev = source.Symbols.currentScope;
		if (newType != null && source.IsVclMode) 
		{
			string comment = source.TakePrologue();
			if (comment != null)
			{
				newType.attributeText = comment;
			}
		}

		if (prev.typeWriter != null)
		{
			currentProperty = prev.typeWriter.FindPropertyWriter( newType );
		}
		else
		{
			currentProperty = null;
		}
	}

	/// <summary>
	/// The detached expression text becomes the property's backing text.
	/// </summary>
	public void SetPropertyAccessor()
	{
		ExprNode constValue = source.Options.DetachFromEnd(1);
		
		if (currentProperty != null)
		{
			currentProperty.BackingText = constValue.GetText();
		}
	}

	/// <summary>
	/// Drops a counted identifier list, keeping counts and items in step. SkipEntry and
	/// SkipArgumentTail do the same.
	/// </summary>
	public void SkipArgument()
	{
		int identCount = source.Resources.PopArgCount();
		source.Resources.TakeFromEnd(identCount);
	}

	public void SkipEntry()
	{
		int identCount = source.Resources.PopArgCount();
		source.Resources.TakeFromEnd(identCount);	
	}

	public void SkipArgumentTail()
	{
		SkipArgument();
	}

	/// <summary>
	/// Hands the directive to the translator unchanged.
	/// </summary>
	public void ForwardDeclaration( ParameterSpec spec )
	{
		parser.Translator.TranslateCommand( spec );
	}

	public void ForwardOptions( ParameterSpec spec )
	{
		parser.Translator.TranslateCommand( spec );
	}

	/// <summary>
	/// Flags the spec as IsOut before handing it to the translator.
	/// </summary>
	public void ForwardMarkedDeclaration( ParameterSpec spec )
	{
		spec.IsOut = true;
		parser.Translator.TranslateCommand( spec );
	}

	/// <summary>
	/// Opens a routine named "initialization" under the root scope. The root must have a
	/// typeWriter. It is added as a writer scope, not pushed on methodStack, and the indent is set
	/// to one level past eight spaces.
	/// </summary>
	public void BeginInitialization()
	{
		MemberDefinition section = new MemberDefinition( "initialization" );
		section.parentScope = source.Symbols.rootNode;
		section.symbolKind = SymbolTable.KindVoid;
		MethodWriter method = new MethodWriter( section );
		section.parentScope.typeWriter.PushScope( method );
		source.Symbols.EnterScope( section );
		source.SetIndent("        ");
		source.IncreaseIndent();
	}

	/// <summary>
	/// Leaves the scope and indent level that BeginInitialization opened, then opens "finalization"
	/// the same way.
	/// </summary>
	public void BeginFinalization()
	{
		source.Symbols.LeaveScope();
		source.DecreaseIndent();
		MemberDefinition section = new MemberDefinition( "finalization" );
		section.parentScope = source.Symbols.rootNode;
		section.symbolKind = SymbolTable.KindVoid;
		MethodWriter method = new MethodWriter( section );
		section.parentScope.typeWriter.PushScope( method );
		source.Symbols.EnterScope( section );
		source.SetIndent("        ");
		source.IncreaseIndent();
	}
	
	/// <summary>
	/// Closes whichever section scope and indent level are open.
	/// </summary>
	public void FlushAndPop()
	{
		source.DecreaseIndent();
		
		source.Symbols.LeaveScope();
	}

	/// <summary>
	/// Walks up from the given member, itself included, to the first member that has a typeWriter.
	/// Returns null if none does.
	/// </summary>
	private MemberDefinition FindWriterOwner( MemberDefinition member )
	{
		while (member != null && member.typeWriter == null)
		{
			member = member.parentScope;
		}
		return member;
	}

	/// <summary>
	/// Leaves only records generated by BeginRecordType.
	/// </summary>
	public void ExitRecord()
	{
		MemberDefinition recordType = source.Symbols.currentScope;

		if (recordType != null && recordType.name.StartsWith("Record_")) 
		{
			source.Symbols.LeaveScope();
		}

	}

	/// <summary>
	/// Does nothing while the current scope has KindPointer, which DeclareFresh and BeginRecordType
	/// both give. Otherwise it re-enters the record that BeginRecordType stored under the current
	/// location, first attaching the VCL prologue text.
	/// </summary>
	public void ApplyDocComment()
	{
		MemberDefinition anonType = source.Symbols.currentScope;
		
		if (anonType.symbolKind == SymbolTable.KindPointer)
			return;

		MemberDefinition newType = source.FindNamedSymbol( source.CurrentLexer.getLineAndFile() );
		if ( newType == null )
			return;

		if ( source.IsVclMode ) 
		{
			string comment = source.TakePrologue();
			if (comment != null) 
			{
				newType.attributeText = comment;
			}
		}

		source.Symbols.EnterScope(newType);
	}

	public void AliasSymbol( ParameterSpec target, ParameterSpec variable )
	{
		String identName = variable.ArgName;
	
		source.Symbols.FindInScope(identName);	// remove the var decl
	
		// A dotted target name gets a symbol created for it in the current scope.
		if ( target.ArgName.IndexOf(".") != -1) 
		{
			source.Symbols.FindOrCreate(target.ArgName);
		}
	}

	/// <summary>
	/// Stays on until ModifierValue is set again or BeginParse runs.
	/// </summary>
	public void EnableStaticMembers()
	{
		staticMembers = true;
	}
	
	private void DisableStaticMembers()
	{
		staticMembers = false;
	}

	public void MarkRoutineStatic()
	{
		MemberDefinition routine = source.Symbols.currentScope;
		// Applies only to routines, meaning symbols of KindValue or KindVoid.
		if (routine.symbolKind == SymbolTable.KindValue || routine.symbolKind == SymbolTable.KindVoid)
		{
			// ModStatic alone makes it public static. Any other modifier bits on the routine are dropped.
			routine.accessLevel = ModifierFormatter.ModStatic;
		}
	}
}
