/*
 * Turns Pascal source into a stream of parser token codes, one Entry per NextToken call. NextToken
 * asks ScanToken for a raw code read through the SourceScanner cursor. AdjustTokenCode then
 * demotes keywords to SymbolCode114 by context or captures an asm block, and the result is stored
 * in savedToken and wrapped with yylval and LineNumber. yylval is a single ParameterSpec whose
 * ArgName, Kind and IsVariadic are overwritten by each scan. savedToken carries the previous
 * token's code into the next call, so tokens must be requested in source order.
 */
using System;
using System.Text;

public class PascalLexer : SourceScanner, ILexer
{
	/// <summary>
	/// Code of the token NextToken last returned. AdjustTokenCode and the ';' case of ScanToken
	/// read it before it is overwritten, so during a scan it still holds the previous token.
	/// </summary>
	private int savedToken;

	/// <summary>
	/// Value slot for the current token: ArgName holds its text, while Kind and IsVariadic are set
	/// only for number, string and char literals.
	/// </summary>
	private ParameterSpec yylval = null;
	private Entry currentEntry = null;

	/// <summary>
	/// FindKeywordIndex binary-searches this array, so the words must stay lowercase and in
	/// ascending order. Each word's code is the entry at the same index in keywordTokens, so an
	/// insertion must be made at the same place in both arrays.
	/// </summary>
	private string[] keywords = new string[]{"absolute", "abstract", "and", "array", "as", "asm", "assembler", "at", "automated", "begin", "case", "cdecl", "class", "const", "constructor", "contains", "default", "deprecated", "destructor", "dispid", "dispinterface", "div", "do", "downto", "dynamic", "else", "end", "except", "export", "exports", "external", "false", "far", "file", "finalization", "finally", "for", "forward", "function", "goto", "if", "implementation", "implements", "in", "inherited", "initialization", "inline", "interface", "interrupt", "is", "label", "library", "local", "message", "mod", "near", "nil", "nodefault", "not", "object", "of", "on", "or", "out", "overload", "override", "package", "packed", "pascal", "platform", "private", "procedure", "program", "property", "protected", "public", "published", "raise", "read", "readonly", "record", "ref", "register", "reintroduce", "repeat", "requires", "resident", "resourcestring", "safecall", "set", "shl", "shr", "stdcall", "stored", "string", "then", "threadvar", "to", "true", "try", "type", "unit", "until", "uses", "var", "virtual", "while", "with", "write", "writeonly", "xor"};

	/// <summary>
	/// Index-aligned with keywords: for example index 5, "asm", maps to SymbolCode03, and index 78,
	/// "read", maps to SymbolCode96.
	/// </summary>
	private int[] keywordTokens = new int[]{ShiftReduceParser.SymbolCode69, ShiftReduceParser.SymbolCode70, ShiftReduceParser.SymbolCode01, ShiftReduceParser.SymbolCode04, ShiftReduceParser.SymbolCode02, ShiftReduceParser.SymbolCode03, ShiftReduceParser.SymbolCode71, ShiftReduceParser.SymbolCode72, ShiftReduceParser.SymbolCode73, ShiftReduceParser.SymbolCode05, ShiftReduceParser.SymbolCode06, ShiftReduceParser.SymbolCode74, ShiftReduceParser.SymbolCode07, ShiftReduceParser.SymbolCode08, ShiftReduceParser.SymbolCode09, ShiftReduceParser.SymbolCode75, ShiftReduceParser.SymbolCode76, ShiftReduceParser.SymbolCode13, ShiftReduceParser.SymbolCode10, ShiftReduceParser.SymbolCode77, ShiftReduceParser.SymbolCode11, ShiftReduceParser.SymbolCode12, ShiftReduceParser.SymbolCode14, ShiftReduceParser.SymbolCode15, ShiftReduceParser.SymbolCode78, ShiftReduceParser.SymbolCode16, ShiftReduceParser.SymbolCode17, ShiftReduceParser.SymbolCode18, ShiftReduceParser.SymbolCode79, ShiftReduceParser.SymbolCode19, ShiftReduceParser.SymbolCode80, ShiftReduceParser.SymbolCode122, ShiftReduceParser.SymbolCode81, ShiftReduceParser.SymbolCode20, ShiftReduceParser.SymbolCode21, ShiftReduceParser.SymbolCode22, ShiftReduceParser.SymbolCode23, ShiftReduceParser.SymbolCode82, ShiftReduceParser.SymbolCode24, ShiftReduceParser.SymbolCode25, ShiftReduceParser.SymbolCode26, ShiftReduceParser.SymbolCode27, ShiftReduceParser.SymbolCode83, ShiftReduceParser.SymbolCode28, ShiftReduceParser.SymbolCode29, ShiftReduceParser.SymbolCode31, ShiftReduceParser.SymbolCode30, ShiftReduceParser.SymbolCode32, ShiftReduceParser.SymbolCode84, ShiftReduceParser.SymbolCode33, ShiftReduceParser.SymbolCode34, ShiftReduceParser.SymbolCode35, ShiftReduceParser.SymbolCode123, ShiftReduceParser.SymbolCode85, ShiftReduceParser.SymbolCode36, ShiftReduceParser.SymbolCode86, ShiftReduceParser.SymbolCode37, ShiftReduceParser.SymbolCode87, ShiftReduceParser.SymbolCode38, ShiftReduceParser.SymbolCode39, ShiftReduceParser.SymbolCode40, ShiftReduceParser.SymbolCode41, ShiftReduceParser.SymbolCode42, ShiftReduceParser.SymbolCode43, ShiftReduceParser.SymbolCode88, ShiftReduceParser.SymbolCode89, ShiftReduceParser.SymbolCode90, ShiftReduceParser.SymbolCode44, ShiftReduceParser.SymbolCode91, ShiftReduceParser.SymbolCode118, ShiftReduceParser.SymbolCode92, ShiftReduceParser.SymbolCode45, ShiftReduceParser.SymbolCode46, ShiftReduceParser.SymbolCode47, ShiftReduceParser.SymbolCode93, ShiftReduceParser.SymbolCode94, ShiftReduceParser.SymbolCode95, ShiftReduceParser.SymbolCode48, ShiftReduceParser.SymbolCode96, ShiftReduceParser.SymbolCode97, ShiftReduceParser.SymbolCode49, ShiftReduceParser.SymbolCode50, ShiftReduceParser.SymbolCode98, ShiftReduceParser.SymbolCode99, ShiftReduceParser.SymbolCode51, ShiftReduceParser.SymbolCode100, ShiftReduceParser.SymbolCode101, ShiftReduceParser.SymbolCode52, ShiftReduceParser.SymbolCode102, ShiftReduceParser.SymbolCode53, ShiftReduceParser.SymbolCode54, ShiftReduceParser.SymbolCode55, ShiftReduceParser.SymbolCode103, ShiftReduceParser.SymbolCode104, ShiftReduceParser.SymbolCode56, ShiftReduceParser.SymbolCode57, ShiftReduceParser.SymbolCode58, ShiftReduceParser.SymbolCode59, ShiftReduceParser.SymbolCode121, ShiftReduceParser.SymbolCode60, ShiftReduceParser.SymbolCode61, ShiftReduceParser.SymbolCode62, ShiftReduceParser.SymbolCode63, ShiftReduceParser.SymbolCode64, ShiftReduceParser.SymbolCode65, ShiftReduceParser.SymbolCode105, ShiftReduceParser.SymbolCode66, ShiftReduceParser.SymbolCode67, ShiftReduceParser.SymbolCode106, ShiftReduceParser.SymbolCode107, ShiftReduceParser.SymbolCode68};

	public PascalLexer()
	{
		this.yylval = new ParameterSpec();
	}
	
	/// <summary>
	/// Load resets Position and starts LineNumber at 1.
	/// </summary>
	public PascalLexer(System.String buf)
	{
		this.yylval = new ParameterSpec();
		this.Load(buf);
	}

	/// <summary> Lexical scanning</summary>
	public Entry NextToken()
	{
		// Cleared first, so tokens for which ScanToken sets no text, such as '[', carry null
		// rather than the previous token's text.
		yylval.ArgName = null;

		int ntoken;

		ntoken = ScanToken();
		// AdjustTokenCode runs before savedToken is overwritten, so its context checks see the
		// token before this one.
		ntoken = this.AdjustTokenCode(ntoken);
		savedToken = ntoken;
		this.currentEntry = new Entry(savedToken, this.yylval, LineNumber);
		return this.currentEntry;
	}

	public int AdjustTokenCode(int ntoken)
	{
		// SymbolCode124 is what ScanToken returns for comments, and codes below 256 cover
		// characters ScanToken returns as their own value; neither takes part in keyword demotion.
		if (ntoken == ShiftReduceParser.SymbolCode124)
			return ntoken;
		if (ntoken < 256)
			return ntoken;

		// a name that follows a dot is never a keyword
		if (savedToken == ShiftReduceParser.SymbolCode116)
			return ShiftReduceParser.SymbolCode114;

		// PeekNonBlank looks past spaces and tabs only, so a ':' on the next line does not count.
		char next = PeekNonBlank();
		// Example: in "message: string" the word "message" has SymbolCode85, which is not in
		// reservedTokens, so it becomes SymbolCode114; "begin:" keeps SymbolCode05 because that
		// code is listed.
		if (next == ':' && ntoken > 256 && !isReservedTokenValue(ntoken))
			return ShiftReduceParser.SymbolCode114;
		// SymbolCode96 and SymbolCode106 are the table codes of "read" and "write". They stay
		// keywords only when a letter or underscore follows, so "write;" or "read(" becomes
		// SymbolCode114.
		if (ntoken == ShiftReduceParser.SymbolCode96 || ntoken == ShiftReduceParser.SymbolCode106)
		{
			if (!IsIdentStart(next))
				return ShiftReduceParser.SymbolCode114;
		}
		// IsDeclarationKeyword covers "var" and "type" among others, so any keyword directly after
		// one of them is read as a plain name.
		if (IsDeclarationKeyword(savedToken) && ntoken > 256)
			return ShiftReduceParser.SymbolCode114;

		// an assembler block is kept as raw text up to its "end"
		if (ntoken == ShiftReduceParser.SymbolCode03)
		{
			System.Text.StringBuilder txt = new System.Text.StringBuilder();
			txt.Append("asm ");
			// ReadToken consumed "asm" and one following blank, so for "asm nop end" the captured
			// text is "nop end" and ArgName becomes "asm nop end".
			int start = Position;
			// ReadTokenTrackingLines also returns newlines as tokens and counts them, keeping
			// LineNumber right across the block. The loop stops at the first token equal to "end"
			// in any case, or at null when the text runs out.
			System.String tmp = this.ReadTokenTrackingLines();
			while (tmp != null && !tmp.ToLower().Equals("end"))
				tmp = this.ReadTokenTrackingLines();

			// Without an "end", ArgName keeps only the "asm " prefix and the scanner is left at
			// the end of the text.
			if (tmp != null && tmp.ToLower().Equals("end"))
			{
				txt.Append(this.TextSince(start));
			}
			yylval.ArgName = txt.ToString();
			return ShiftReduceParser.SymbolCode03;
		}
		return ntoken;
	}

	/// <summary>
	/// The codes tested are those the keyword table gives "type", "unit", "package", "program",
	/// "const", "var" and "out".
	/// </summary>
	private bool IsDeclarationKeyword(int token)
	{
		if (token == ShiftReduceParser.SymbolCode61 || token == ShiftReduceParser.SymbolCode62 || token == ShiftReduceParser.SymbolCode90 || token == ShiftReduceParser.SymbolCode46 || token == ShiftReduceParser.SymbolCode08 || token == ShiftReduceParser.SymbolCode65 || token == ShiftReduceParser.SymbolCode43)
			return true;
		return false;
	}

	public int ScanToken()
	{
		// Only spaces and tabs are skipped here; newlines reach the branch near the end, which
		// counts them.
		SkipBlanks();
		// Code 0 signals the end of input.
		if (AtEnd())
			return 0;
		char ch = Next();
		if (IsIdentStart(ch))
		{
			// StepBack re-exposes the first letter so ReadToken reads the whole word. The word may
			// include dotted parts such as "a.b", which is not in the table and so gets
			// SymbolCode114.
			StepBack();
			try
			{
				yylval.ArgName = ReadToken();
			}
			catch (Exception)
			{
			}
			int token = LookupKeyword(yylval.ArgName);
			// Codes in IsIgnoredDirective are skipped by scanning again, so those words never
			// reach the parser.
			if (IsIgnoredDirective(token))
				return ScanToken();
			return token;
		}
		if (IsDigit(ch))
		{
			StepBack();
			yylval.ArgName = ReadNumber();
			// A mantissa ending in a dot before the exponent gets a zero inserted: "1.e5" splits
			// at index 1 into "1." and "e5", giving "1.0e5".
			int exponent = yylval.ArgName.ToLower().IndexOf(".e");
			System.String fixedNumber;
			if (exponent != -1)
			{
				fixedNumber = yylval.ArgName.Substring(0, exponent + 1);
				fixedNumber += "0";
				fixedNumber += yylval.ArgName.Substring(exponent + 1);
				yylval.ArgName = fixedNumber;
			}
			yylval.ArgName = StripTypeSuffix(yylval.ArgName);
			double value = 0d;
			try
			{
				// A parse failure leaves value at 0, so such text is typed Int32 unless it has a
				// dot or an 'e'.
				value = double.Parse(yylval.ArgName);
			}
			catch (Exception)
			{
			}
			// A dot or an 'e' makes the literal Double. Otherwise the parsed value gives Int32 up
			// to int.MaxValue and Int64 above it, so "3000000000" is Int64.
			if (yylval.ArgName.IndexOf(".") != -1 || yylval.ArgName.ToLower().IndexOf("e") != -1)
				yylval.Kind = TypeKind.Double;
			else if (!(value > int.MaxValue))
				yylval.Kind = TypeKind.Int32;
			else
				yylval.Kind = TypeKind.Int64;
			yylval.IsVariadic = true;
			// A trailing dot is completed, so "5." before ';' becomes "5.0". ReadNumber already
			// stops short of a ".." range, so "1..5" yields "1" here.
			if (yylval.ArgName.EndsWith("."))
				yylval.ArgName += "0";
			return ShiftReduceParser.SymbolCode119;
		}
		if (ch == '.')
		{
			char next = Next();
			if (IsDigit(next))
			{
				// Both steps back return to the dot, so ReadNumber reads ".5" whole; the text
				// keeps no leading zero.
				StepBack();
				StepBack();
				yylval.ArgName = ReadNumber();
				yylval.Kind = TypeKind.Double;
				yylval.IsVariadic = true;
				return ShiftReduceParser.SymbolCode119;
			}
			if (next == '.')
				return ShiftReduceParser.SymbolCode109;
			// At the end of text Next returned '\0' without advancing, so stepping back there
			// would move onto the dot itself.
			if (next != '\0')
				StepBack();
			yylval.ArgName = ".";
			return ShiftReduceParser.SymbolCode116;
		}
		if (ch == '$')
		{
			char next = Next();
			if (IsHexDigit(next))
			{
				StepBack();
				// Example: "$1F" gives ArgName "0x1F", typed Int32.
				yylval.ArgName = "0x" + ReadHexDigits();
				yylval.Kind = TypeKind.Int32;
				yylval.IsVariadic = true;
				return ShiftReduceParser.SymbolCode119;
			}
			// A '$' without a hex digit falls through and is returned as the character itself.
			StepBack();
		}
		else
		{
			if (ch == '/')
			{
				char next = Next();
				if (next == '/')
				{
					// ReadToEndOfLine also consumes the newline, which is why LineNumber is raised
					// here. The returned comment text includes that newline when there is one.
					yylval.ArgName = ReadToEndOfLine();
					LineNumber++;
					return ShiftReduceParser.SymbolCode124;
				}
				StepBack();
				return '/';
			}
			if (ch == '\'')
			{
				StepBack();
				// ReadToken hands the quote to ReadQuotedText, which joins adjacent quoted and
				// #-code pieces and returns the content in double quotes.
				yylval.ArgName = ReadToken();
				// A result that is one character once escapes are removed is retyped as Char and
				// rewrapped in single quotes. So 'x' ends as 'x' in single quotes, while 'xy'
				// stays double-quoted as a String.
				if (IsCharLiteral(yylval.ArgName))
				{
					yylval.ArgName = WrapInSingleQuotes(yylval.ArgName);
					yylval.Kind = TypeKind.Char;
				}
				else
				{
					yylval.Kind = TypeKind.String;
				}
				yylval.IsVariadic = true;
				return ShiftReduceParser.SymbolCode120;
			}
			if (ch == '{')
			{
				StepBack();
				// ReadToken reads through the closing brace, counting newlines inside, and the
				// whole comment including its braces becomes ArgName.
				yylval.ArgName = ReadToken();
				return ShiftReduceParser.SymbolCode124;
			}
			if (ch == '(')
			{
				char next = PeekNonBlank();
				if (next == '*')
				{
					// PeekNonBlank left Position just after the '(', so StepBack returns to it and
					// ReadToken reads the full comment.
					StepBack();
					yylval.ArgName = ReadToken();
					return ShiftReduceParser.SymbolCode124;
				}
			}
			else if (ch != '?')
			{
				if (ch == '#')
				{
					// #-codes such as #13#10 take the same path as quoted literals.
					StepBack();
					yylval.ArgName = ReadToken();
					if (IsCharLiteral(yylval.ArgName))
					{
						yylval.ArgName = WrapInSingleQuotes(yylval.ArgName);
						yylval.Kind = TypeKind.Char;
					}
					else
					{
						yylval.Kind = TypeKind.String;
					}
					yylval.IsVariadic = true;
					return ShiftReduceParser.SymbolCode120;
				}
				// '@' is dropped and the following token is returned in its place.
				if (ch == '@')
					return ScanToken();
				if (ch == '[')
					return '[';
				// Each two-character operator consumes both characters; otherwise the second
				// character is pushed back and the first is returned as its own code.
				if (ch == '<')
				{
					char first = ch;
					ch = Next();
					if (ch == '>')
						return ShiftReduceParser.SymbolCode112;
					if (ch == '=')
						return ShiftReduceParser.SymbolCode111;
					StepBack();
					return first;
				}
				if (ch == '>')
				{
					char first = ch;
					ch = Next();
					if (ch == '=')
						return ShiftReduceParser.SymbolCode110;
					if (ch == '<')
						return ShiftReduceParser.SymbolCode112;
					StepBack();
					return first;
				}
				if (ch == '=')
				{
					char first = ch;
					ch = Next();
					if (ch == '>')
						return ShiftReduceParser.SymbolCode110;
					if (ch == '<')
						return ShiftReduceParser.SymbolCode112;
					StepBack();
					return first;
				}
				if (ch == ':')
				{
					char next = Next();
					// ":=" yields SymbolCode108; a lone ':' falls through to the end.
					if (next == '=')
						return ShiftReduceParser.SymbolCode108;
					StepBack();
				}
				else if (ch == ';')
				{
					// A ';' directly after another ';' is dropped.
					if (savedToken == ';')
						return ScanToken();
				}
				else
				{
					// Newlines are counted and skipped rather than returned.
					if (IsNewline(ch))
					{
						LineNumber++;
						return ScanToken();
					}
				}
			}
		}
		// Every other character, including '(' without '*', ':' and ';', is returned as its own
		// value with its text in ArgName.
		yylval.ArgName = ch.ToString();
		return ch;
	}

	/// <summary>
	/// A suffix character recognised by ScriptTypeMapper is removed; '!' is replaced by an F suffix
	/// and '@' or '#' by a D suffix, so "2.5!" turns into "2.5F". number must not be empty.
	/// </summary>
	private System.String StripTypeSuffix(System.String number)
	{
		char last = number[number.Length - 1];
		if (ScriptTypeMapper.IsTypeSuffixChar(last))
		{
			number = number.Substring(0, number.Length - 1);
			if (last == '!')
				number += "F";
			if (last == '@')
				number += "D";
			if (last == '#')
				number += "D";
		}
		return number;
	}

	private int LookupKeyword(System.String word)
	{
		int index = this.FindKeywordIndex(word);
		if (index != -1)
			return keywordTokens[index];
		// Words not found in the table get SymbolCode114.
		return ShiftReduceParser.SymbolCode114;
	}

	private int FindKeywordIndex(System.String word)
	{
		int low = 0;
		int high = 0;
		int mid = 0;
		// Lowercasing makes the match case-insensitive, so "Begin" finds "begin" and yields
		// SymbolCode05.
		word = word.ToLower();
		high = keywords.Length - 1;
		while (high >= low)
		{
			// Binary search over the sorted keywords; -1 means not found.
			mid = (high + low) / 2;
			int cmp = word.CompareTo(keywords[mid]);
			if (cmp == 0)
				return mid;
			if (cmp > 0)
				low = mid + 1;
			else if (cmp < 0)
				high = mid - 1;
		}
		return -1;
	}

	/// <summary>
	/// The codes tested belong to "cdecl", "pascal", "safecall", "stdcall", "deprecated",
	/// "overload" and "assembler" in the keyword table.
	/// </summary>
	private bool IsIgnoredDirective(int token)
	{
		if (token == ShiftReduceParser.SymbolCode74 || token == ShiftReduceParser.SymbolCode91 || token == ShiftReduceParser.SymbolCode102 || token == ShiftReduceParser.SymbolCode103 || token == ShiftReduceParser.SymbolCode13 || token == ShiftReduceParser.SymbolCode88 || token == ShiftReduceParser.SymbolCode71)
			return true;
		return false;
	}

	/// <summary>
	/// Linear scan of reservedTokens.
	/// </summary>
	private bool isReservedTokenValue(int id)
	{
		foreach (int j in reservedTokens)
		{
			if (j == id)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Codes that stay keywords even before a ':'. A keyword whose code is missing here, such as
	/// SymbolCode85 for "message", is demoted by AdjustTokenCode.
	/// </summary>
	private static int[] reservedTokens = new int[]{ShiftReduceParser.SymbolCode01, ShiftReduceParser.SymbolCode04, ShiftReduceParser.SymbolCode02, ShiftReduceParser.SymbolCode03, ShiftReduceParser.SymbolCode05, ShiftReduceParser.SymbolCode06, ShiftReduceParser.SymbolCode07, ShiftReduceParser.SymbolCode08, ShiftReduceParser.SymbolCode09, ShiftReduceParser.SymbolCode10, ShiftReduceParser.SymbolCode11, ShiftReduceParser.SymbolCode12, ShiftReduceParser.SymbolCode14, ShiftReduceParser.SymbolCode15, ShiftReduceParser.SymbolCode16, ShiftReduceParser.SymbolCode17, ShiftReduceParser.SymbolCode18, ShiftReduceParser.SymbolCode19, ShiftReduceParser.SymbolCode20, ShiftReduceParser.SymbolCode21, ShiftReduceParser.SymbolCode22, ShiftReduceParser.SymbolCode23, ShiftReduceParser.SymbolCode24, ShiftReduceParser.SymbolCode25, ShiftReduceParser.SymbolCode26, ShiftReduceParser.SymbolCode27, ShiftReduceParser.SymbolCode28, ShiftReduceParser.SymbolCode29, ShiftReduceParser.SymbolCode31, ShiftReduceParser.SymbolCode30, ShiftReduceParser.SymbolCode32, ShiftReduceParser.SymbolCode33, ShiftReduceParser.SymbolCode34, ShiftReduceParser.SymbolCode35, ShiftReduceParser.SymbolCode36, ShiftReduceParser.SymbolCode37, ShiftReduceParser.SymbolCode38, ShiftReduceParser.SymbolCode39, ShiftReduceParser.SymbolCode40, ShiftReduceParser.SymbolCode42, ShiftReduceParser.SymbolCode43, ShiftReduceParser.SymbolCode44, ShiftReduceParser.SymbolCode45, ShiftReduceParser.SymbolCode46, ShiftReduceParser.SymbolCode47, ShiftReduceParser.SymbolCode48, ShiftReduceParser.SymbolCode49, ShiftReduceParser.SymbolCode51, ShiftReduceParser.SymbolCode52, ShiftReduceParser.SymbolCode53, ShiftReduceParser.SymbolCode54, ShiftReduceParser.SymbolCode55, ShiftReduceParser.SymbolCode57, ShiftReduceParser.SymbolCode58, ShiftReduceParser.SymbolCode59, ShiftReduceParser.SymbolCode60, ShiftReduceParser.SymbolCode61, ShiftReduceParser.SymbolCode62, ShiftReduceParser.SymbolCode63, ShiftReduceParser.SymbolCode64, ShiftReduceParser.SymbolCode65, ShiftReduceParser.SymbolCode66, ShiftReduceParser.SymbolCode67, ShiftReduceParser.SymbolCode68, ShiftReduceParser.SymbolCode120, ShiftReduceParser.SymbolCode119, ShiftReduceParser.SymbolCode121, ShiftReduceParser.SymbolCode122};
}
