/// <summary>
/// A lexer that returns whole token entries.
/// </summary>
public interface ILexer
{
	Entry NextToken();
}

/// <summary>
/// A lexer that feeds token codes to a parser.
/// </summary>
public interface IParserLexer
{
	void setPcyacc(ParserBase parser);
	string getLineAndFile();
	int NextTokenCode();
	int getCurrentLine();
	int PeekNextReallyWord();
	int PeekCurrentKey();
	string FileName { get; }
}

/// <summary>
/// Receives the properties read from a form file.
/// </summary>
public interface IPropertyWriter
{
	void AddProp(string name, object value);
	void addBinaryProperty(string name, object value);
	void AddPropEnd();
}

/// <summary>
/// A source file that can be parsed and converted to C#.
/// </summary>
public interface IFileConverter
{
	MemberDefinition search_uses(string name);
	SymbolTable getSymTab();
	void ParseTypes();
	void ParseVars();
	void ToCSharp();
	void GenerateCS();
	int getStatus();
	string getName();
	string getType();
	void Close();
}

/// <summary>
/// Translates calls to a family of known functions and procedures.
/// </summary>
public interface TranslatorBase
{
	/// <summary>
	/// isMember decides whether this translator handles a name; getCode is then called to write the
	/// C# for it.
	/// </summary>
	bool isMember(string name);
	void getCode(string name, SourceUnit conv, bool isArgList);
	/// <summary>
	/// In ApiCallConverter, this overload registers the argument list with conv.Options and then
	/// forwards to the bool overload.
	/// </summary>
	void getCode(string name, SourceUnit conv, ExprNode argumentList);
}
