/*
 * Turns Pascal source text into a stream of Entry tokens, one per NextToken call. ScanNextCode
 * reads raw characters through the SourceScanner helpers and returns a code. That code is a
 * keyword code from the parallel keywords and keywordTokens tables, a literal or comment code with
 * its text in tokenValue, or a plain character value. ResolveToken then reclassifies words by
 * context, using lastToken and the next non-blank character, so that keywords used as names come
 * back as the plain-word code. tokenValue and lastToken are shared state that each NextToken call
 * overwrites, so tokens must be read strictly in order.
 */
using System;
using System.Text;

public class PascalScanner : SourceScanner, ILexer
{
    /// <summary>
    /// Code of the previous token as NextToken recorded it, 0 before the first token. ResolveToken
    /// and the ';' rule in ScanNextCode both read it, so it must be updated on every token.
    /// </summary>
    private int lastToken;
    /// <summary>
    /// One ParameterSpec reused for every token: each scan overwrites ArgName, Kind and IsVariadic,
    /// and NextToken passes this same object to each Entry it builds.
    /// </summary>
    private ParameterSpec tokenValue = null;
    private Entry currentEntry = null;
    /// <summary>
    /// Must stay in ascending order under string.CompareTo, because FindKeyword binary-searches it;
    /// all entries are lowercase to match the lowercased word FindKeyword compares.
    /// </summary>
    private string[] keywords = new string[] { 
		"absolute", "abstract", "and", "array", "as", "asm", "assembler", "at",     
		"automated", "begin", "case", "cdecl", "class", "const", "constructor", "contains",
		"default", "deprecated", "destructor", "dispid", "dispinterface", "div", "do", "downto",   
		"dynamic", "else", "end", "except", "export", "exports", "external", "false",
		"far", "file", "finalization", "finally", "for", "forward", "function", "goto",          
		"if", "implementation", "implements", "in", "inherited", "initialization", "inline", "interface",
		"interrupt", "is", "label", "library", "local", "message", "mod", "near", 
		"nil", "nodefault", "not", "object", "of", "on", "or", "out", 
		"overload", "override", "package", "packed", "pascal", "platform", "private", "procedure",
		"program", "property", "protected", "public", "published", "raise", "read", "readonly",
		"record", "ref", "register", "reintroduce", "repeat", "requires", "resident", "resourcestring",
		"safecall", "sealed", "set", "shl", "shr", "static", "stdcall", "stored", "strict",
		"string", "then", "threadvar", "to", "true", "try", "type", "unit", "until", "uses",      
		"var", "virtual", "while", "with", "write", "writeonly", "xor"                 
	};
    /// <summary>
    /// Parallel to keywords: the code at index i is the one returned for keywords[i], so both
    /// arrays hold 114 entries and a new keyword needs its code inserted at the same index. For
    /// example "begin" sits at index 9 and maps to ParseCode05.
    /// </summary>
    private int[] keywordTokens = new int[] {
		VariableParser.ParseCode69, VariableParser.ParseCode70, VariableParser.ParseCode01, VariableParser.ParseCode04, VariableParser.ParseCode02, VariableParser.ParseCode03, VariableParser.ParseCode71, VariableParser.ParseCode72,  
		VariableParser.ParseCode73, VariableParser.ParseCode05, VariableParser.ParseCode06, VariableParser.ParseCode74, VariableParser.ParseCode07, VariableParser.ParseCode08, VariableParser.ParseCode09, VariableParser.ParseCode75, VariableParser.ParseCode76, VariableParser.ParseCode13,
		VariableParser.ParseCode10, VariableParser.ParseCode77, VariableParser.ParseCode11, VariableParser.ParseCode12, VariableParser.ParseCode14, VariableParser.ParseCode15, VariableParser.ParseCode78, VariableParser.ParseCode16, VariableParser.ParseCode17, VariableParser.ParseCode18, VariableParser.ParseCode79, VariableParser.ParseCode19, VariableParser.ParseCode80, VariableParser.ParseCode122, VariableParser.ParseCode81, 
		VariableParser.ParseCode20, VariableParser.ParseCode21, VariableParser.ParseCode22, VariableParser.ParseCode23, VariableParser.ParseCode82, VariableParser.ParseCode24, VariableParser.ParseCode25, VariableParser.ParseCode26, VariableParser.ParseCode27, VariableParser.ParseCode83, VariableParser.ParseCode28, VariableParser.ParseCode29, VariableParser.ParseCode31, VariableParser.ParseCode30, VariableParser.ParseCode32, VariableParser.ParseCode84, 
		VariableParser.ParseCode33, VariableParser.ParseCode34, VariableParser.ParseCode35, VariableParser.ParseCode123, VariableParser.ParseCode85, VariableParser.ParseCode36, VariableParser.ParseCode86, VariableParser.ParseCode37, VariableParser.ParseCode87, VariableParser.ParseCode38, VariableParser.ParseCode39, VariableParser.ParseCode40, VariableParser.ParseCode41, VariableParser.ParseCode42, 
		VariableParser.ParseCode43, VariableParser.ParseCode88, VariableParser.ParseCode89, VariableParser.ParseCode90, VariableParser.ParseCode44, VariableParser.ParseCode91, VariableParser.ParseCode118, VariableParser.ParseCode92, VariableParser.ParseCode45, VariableParser.ParseCode46, VariableParser.ParseCode47, VariableParser.ParseCode93, VariableParser.ParseCode94, VariableParser.ParseCode95, 
		VariableParser.ParseCode48, VariableParser.ParseCode96, VariableParser.ParseCode97, VariableParser.ParseCode49, VariableParser.ParseCode50, VariableParser.ParseCode98, VariableParser.ParseCode99, VariableParser.ParseCode51, VariableParser.ParseCode100, VariableParser.ParseCode101, VariableParser.ParseCode52, VariableParser.ParseCode102, VariableParser.ParseCode127, VariableParser.ParseCode53, 
		VariableParser.ParseCode54, VariableParser.ParseCode55, VariableParser.ParseCode126, VariableParser.ParseCode103, VariableParser.ParseCode104, VariableParser.ParseCode125, VariableParser.ParseCode56, VariableParser.ParseCode57, VariableParser.ParseCode58, VariableParser.ParseCode59, VariableParser.ParseCode121, VariableParser.ParseCode60, VariableParser.ParseCode61, VariableParser.ParseCode62, 
		VariableParser.ParseCode63, VariableParser.ParseCode64, VariableParser.ParseCode65, VariableParser.ParseCode105, VariableParser.ParseCode66, VariableParser.ParseCode67, VariableParser.ParseCode106, VariableParser.ParseCode107, VariableParser.ParseCode68
	};

    public PascalScanner()
    {
        this.tokenValue = new ParameterSpec();
    }
    /// <summary>
    /// Creates tokenValue before Load, since every scanning method writes into it; the
    /// parameterless constructor leaves the text unloaded.
    /// </summary>
    public PascalScanner(String source)
    {
        this.tokenValue = new ParameterSpec();
        this.Load(source);
    }
    /// <summary>
    /// Clears ArgName, scans a raw code, lets ResolveToken reclassify it, and stores the result in
    /// lastToken for the next call's context checks.
    /// </summary>
    public Entry NextToken()
    {
        this.tokenValue.ArgName = null;
        int code = this.ScanNextCode();

        // After ParseCode07, a ParseCode65 is returned without ResolveToken, and lastToken becomes
        // the plain-word code ParseCode114 rather than ParseCode65. Because ParseCode65 is one of
        // the IsDeclarationKeyword codes, this keeps the following word from being forced into a
        // name.
        if (lastToken == VariableParser.ParseCode07 && code == VariableParser.ParseCode65)
        {
            lastToken = VariableParser.ParseCode114;
        }
        else
        {
            code = this.ResolveToken(code);
            lastToken = code;
        }
        // The Entry gets the current line and the shared tokenValue, which the next call rewrites.
        this.currentEntry = new Entry(code, this.tokenValue, LineNumber);
        return this.currentEntry;
    }
    /// <summary>
    /// Reclassifies a scanned code by context. The checks run in order and the first that applies
    /// wins; a word code that gets through all of them keeps its keyword meaning.
    /// </summary>
    public int ResolveToken(int code)
    {
        // Comment codes are returned before any peeking at the input.
        if (code == VariableParser.ParseCode124)
        {
            return code;
        }
        // Single-character codes and the 0 end code fall below 256 and need no context.
        if (code < 256)
        {
            return code;
        }
        // A word right after the lone '.' code ParseCode116 is a plain name even if it spells a
        // keyword, such as a member name after a dot.
        if (lastToken == VariableParser.ParseCode116)
        {
            return VariableParser.ParseCode114;
        }
        char next = this.PeekNonBlank();
        // A word followed by ':' is taken as a name (a label or a field) unless it is one of the
        // reserved codes in IsReservedTokenValue.
        if (next == ':' && code > 256 && !this.IsReservedTokenValue(code))
        {
            return VariableParser.ParseCode114;
        }
        // These two codes count as keywords only when the next non-blank character can start an
        // identifier; otherwise the word is a plain name.
        if (code == VariableParser.ParseCode96 || code == VariableParser.ParseCode106)
        {
            if (!this.IsIdentStart(next))
            {
                return VariableParser.ParseCode114;
            }
        }
        // Any word following one of the IsDeclarationKeyword codes loses its keyword code and is
        // treated as a name.
        if (this.IsDeclarationKeyword(lastToken) && code > 256)
        {
            return VariableParser.ParseCode114;
        }

        // For asm the whole block is consumed here. Tokens are read, counting lines, until one
        // equals "end" ignoring case, and ArgName becomes "asm " plus the source text from start
        // onward. If input ends first, ArgName is just "asm " and ParseCode03 is still returned.
        if (code == VariableParser.ParseCode03)
        {
            StringBuilder asmText = new StringBuilder();
            asmText.Append("asm ");
            int start = Position;
            String token = ReadTokenTrackingLines();
            while (token != null && !token.ToLower().Equals("end"))
            {
                token = ReadTokenTrackingLines();
            }
            if (token != null && token.ToLower().Equals("end"))
            {
                asmText.Append(this.TextSince(start));
            }
            this.tokenValue.ArgName = asmText.ToString();
            return VariableParser.ParseCode03;
        }
        return code;
    }
    /// <summary>
    /// True for the seven codes after which ResolveToken treats the next word as a name.
    /// </summary>
    private bool IsDeclarationKeyword(int code)
    {
        if (code == VariableParser.ParseCode61 || code == VariableParser.ParseCode62 || code == VariableParser.ParseCode90 || code == VariableParser.ParseCode46 || code == VariableParser.ParseCode08 || code == VariableParser.ParseCode65 || code == VariableParser.ParseCode43)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Reads one raw token from the next non-blank character and returns its code, leaving its text
    /// in tokenValue.ArgName for most kinds; returns 0 at end of input. Several cases drop what
    /// they read and call this method again to return the following token instead.
    /// </summary>
    public int ScanNextCode()
    {
        this.SkipBlanks();
        if (this.AtEnd())
        {
            return 0;
        }
        char ch = this.Next();
        // Words are stepped back so ReadToken reads the whole word; a word that is not a keyword
        // gets ParseCode114 from LookupKeyword.
        if (this.IsIdentStart(ch))
        {
            this.StepBack();
            try
            {
                // If ReadToken throws, the exception is ignored and ArgName keeps its earlier
                // value.
                this.tokenValue.ArgName = this.ReadToken();
            }
            catch (System.Exception)
            {

            }
            int code = this.LookupKeyword(this.tokenValue.ArgName);
            // Words with an IsSkippedKeyword code are dropped and the next token is scanned in
            // their place.
            if (this.IsSkippedKeyword(code))
            {
                return ScanNextCode();
            }
            return code;
        }
        if (this.IsDigit(ch))
        {

            this.StepBack();
            this.tokenValue.ArgName = this.ReadNumber();
            // A number such as "1.e5" gets a 0 after its dot: exponentIndex is 1, so "1." + "0" +
            // "e5" gives "1.0e5".
            int exponentIndex = this.tokenValue.ArgName.ToLower().IndexOf(".e");
            if (exponentIndex != -1)
            {
                string withZero = this.tokenValue.ArgName.Substring(0, exponentIndex + 1);
                withZero += "0";
                withZero += this.tokenValue.ArgName.Substring(exponentIndex + 1);
                this.tokenValue.ArgName = withZero;
            }
            // A type-suffix character is replaced next, so "2.5!" becomes "2.5F".
            this.tokenValue.ArgName = this.StripTypeSuffix(this.tokenValue.ArgName);

            double number = 0.00;
            try
            {
                // Parsing fails on the "F" or "D" text that StripTypeSuffix appends, and any
                // failure leaves number at 0.
                number = double.Parse(this.tokenValue.ArgName);
            }
            catch (System.Exception)
            {

            }
            
            // A literal with a '.' or an exponent is typed Double, any other literal Int32, or
            // Int64 when it is above Int32's range.
            if (this.tokenValue.ArgName.IndexOf(".") != -1 || this.tokenValue.ArgName.ToLower().IndexOf("e") != -1)
            {
                this.tokenValue.Kind = TypeKind.Double;
            }
            else if (!(number > int.MaxValue))
            {
                this.tokenValue.Kind = TypeKind.Int32;
            }
            else
            {
                this.tokenValue.Kind = TypeKind.Int64;
            }

            this.tokenValue.IsVariadic = true;
            // A trailing dot gets a 0, so "5." becomes "5.0".
            if (this.tokenValue.ArgName.EndsWith("."))
            {
                this.tokenValue.ArgName = this.tokenValue.ArgName + "0";
            }
            return VariableParser.ParseCode119;
        }
        // A '.' starts a number when a digit follows, as in ".5", so both characters are stepped
        // back and ReadNumber starts at the dot. ".." gives ParseCode109, while a lone dot steps
        // back once and returns ParseCode116, which ResolveToken uses to make the next word a
        // name.
        if (ch == '.')
        {
            char nextChar = this.Next();
            if (this.IsDigit(nextChar))
            {
                this.StepBack();
                this.StepBack();
                this.tokenValue.ArgName = this.ReadNumber();
                this.tokenValue.Kind = TypeKind.Double;
                this.tokenValue.IsVariadic = true;
                return VariableParser.ParseCode119;
            }
            if (nextChar == '.')
            {
                return VariableParser.ParseCode109;
            }
            this.StepBack();
            this.tokenValue.ArgName = ".";
            return VariableParser.ParseCode116;
        }
        // A '$' followed by a hex digit becomes a literal with a 0x prefix, so "$FF" yields "0xFF"
        // typed Int32; otherwise the lookahead is undone and '$' falls through to be returned as a
        // character.
        if (ch == '$')
        {

            char hexChar = this.Next();
            if (this.IsHexDigit(hexChar))
            {
                this.StepBack();
                this.tokenValue.ArgName = "0x" + this.ReadHexDigits();

                this.tokenValue.Kind = TypeKind.Int32;
                this.tokenValue.IsVariadic = true;
                return VariableParser.ParseCode119;
            }
            this.StepBack();
        }
        else
        {
            if (ch == '/')
            {
                char slash = this.Next();
                // "//" takes the rest of the line as a comment code and advances LineNumber; a
                // lone '/' undoes the lookahead and is returned as the character.
                if (slash == '/')
                {
                    this.tokenValue.ArgName = this.ReadToEndOfLine();
                    LineNumber++;

                    return VariableParser.ParseCode124;
                }
                this.StepBack();
                return '/';
            }
            // Quoted text is read whole from the quote. Text that IsCharLiteral accepts is
            // rewrapped by WrapInSingleQuotes and typed Char, anything else String; the '#' branch
            // below applies the same rule.
            if (ch == '\'')
            {
                this.StepBack();
                this.tokenValue.ArgName = this.ReadToken();
                if (this.IsCharLiteral(this.tokenValue.ArgName))
                {

                    this.tokenValue.ArgName = WrapInSingleQuotes(this.tokenValue.ArgName);
                    this.tokenValue.Kind = TypeKind.Char;
                }
                else
                {
                    this.tokenValue.Kind = TypeKind.String;
                }
                this.tokenValue.IsVariadic = true;
                return VariableParser.ParseCode120;
            }
            // Brace comments are read whole by ReadToken after stepping back onto the brace.
            if (ch == '{')
            {

                this.StepBack();
                this.tokenValue.ArgName = this.ReadToken();
                return VariableParser.ParseCode124;
            }
            if (ch == '(')
            {
                // If no '*' follows the '(', it falls through and '(' is returned as a character.
                char star = this.PeekNonBlank();
                if (star == '*')
                {
                    this.StepBack();
                    this.tokenValue.ArgName = this.ReadToken();
                    return VariableParser.ParseCode124;
                }
            }
            else if (ch != '?')
            {
                if (ch == '#')
                {
                    this.StepBack();
                    this.tokenValue.ArgName = this.ReadToken();
                    if (this.IsCharLiteral(this.tokenValue.ArgName))
                    {
                        this.tokenValue.ArgName = WrapInSingleQuotes(this.tokenValue.ArgName);
                        this.tokenValue.Kind = TypeKind.Char;
                    }
                    else
                    {
                        this.tokenValue.Kind = TypeKind.String;
                    }
                    this.tokenValue.IsVariadic = true;
                    return VariableParser.ParseCode120;
                }
                else if (ch == '@')
                {
                    // The '@' itself is dropped and the token after it is returned in its place.
                    return this.ScanNextCode();
                }
                else if (ch == '[')
                {
                    return '[';
                }
                else if (ch == '<')
                {
                    // "<>" and "<=" each give one code; any other following character is stepped
                    // back and '<' returned alone. The '>' and '=' branches work the same way,
                    // with "><" and "=<" giving the same code as "<>", and "=>" the same as ">=".
                    char first = ch;
                    ch = this.Next();
                    if (ch == '>')
                    {
                        return VariableParser.ParseCode112;
                    }
                    if (ch == '=')
                    {
                        return VariableParser.ParseCode111;
                    }
                    this.StepBack();
                    return first;
                }
                else if (ch == '>')
                {
                    char first = ch;
                    ch = this.Next();
                    if (ch == '=')
                    {
                        return VariableParser.ParseCode110;
                    }
                    if (ch == '<')
                    {
                        return VariableParser.ParseCode112;
                    }
                    this.StepBack();
                    return first;
                }
                else if (ch == '=')
                {
                    char first = ch;
                    ch = this.Next();
                    if (ch == '>')
                    {
                        return VariableParser.ParseCode110;
                    }
                    if (ch == '<')
                    {
                        return VariableParser.ParseCode112;
                    }
                    this.StepBack();
                    return first;
                }
                else if (ch == ':')
                {
                    // ":=" is one code; a lone ':' undoes the lookahead and falls through to be
                    // returned as ':'.
                    char assign = this.Next();
                    if (assign == '=')
                    {
                        return VariableParser.ParseCode108;
                    }
                    this.StepBack();
                }
                else if (ch == ';')
                {
                    // Consecutive ';' collapse into one token: lastToken still holds ';' from the
                    // previous call, because ResolveToken passes character codes through
                    // unchanged.
                    if (lastToken == ';')
                    {
                        return this.ScanNextCode();
                    }
                }
                else
                {
                    // Newlines are counted here and never returned as tokens.
                    if (this.IsNewline(ch))
                    {
                        LineNumber++;
                        return this.ScanNextCode();
                    }
                }
            }
        }
        // Any other character is returned as its own char value, with its text in ArgName.
        this.tokenValue.ArgName = ch.ToString();
        return ch;
    }
    /// <summary>
    /// Text must be non-empty, as text[text.Length - 1] requires. A suffix character that
    /// ScriptTypeMapper recognizes is removed and replaced by F for '!' or D for '@' and '#'; any
    /// other suffix character is simply removed.
    /// </summary>
    private String StripTypeSuffix(String text)
    {
        char suffix = text[text.Length - 1];
        if (ScriptTypeMapper.IsTypeSuffixChar(suffix))
        {
            text = text.Substring(0, text.Length - 1);
            if (suffix == '!')
            {
                text = text + "F";
            }
            if (suffix == '@')
            {
                text += "D";
            }
            if (suffix == '#')
            {
                text += "D";
            }
        }
        return text;
    }
    /// <summary>
    /// Gives the keyword's code, or ParseCode114, the plain-word code, when the word is not a
    /// keyword.
    /// </summary>
    private int LookupKeyword(String word)
    {
        int index = this.FindKeyword(word);
        if (index != -1)
        {
            return keywordTokens[index];
        }
        return VariableParser.ParseCode114;
    }
    /// <summary>
    /// Binary search over keywords after lowercasing, so matching ignores case: "Begin" becomes
    /// "begin" and is found at index 9. Returns -1 when the word is absent.
    /// </summary>
    private int FindKeyword(String word)
    {
        int low = 0;
        int high = 0;
        int mid = 0;
        word = word.ToLower();
        high = keywords.Length - 1;
        while (high >= low)
        {
            mid = (high + low) / 2;
            int cmp = word.CompareTo(keywords[mid]);
            if (cmp == 0)
            {
                return mid;
            }
            if (cmp > 0)
            {
                low = mid + 1;
            }
            else if (cmp < 0)
            {
                high = mid - 1;
            }
        }
        return -1;
    }
    private bool IsSkippedKeyword(int code)
    {
        if (code == VariableParser.ParseCode74 || code == VariableParser.ParseCode91 || code == VariableParser.ParseCode102 || code == VariableParser.ParseCode103 || code == VariableParser.ParseCode13 || code == VariableParser.ParseCode88 || code == VariableParser.ParseCode71)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Linear search of a list rebuilt on every call. It holds the codes that keep their meaning
    /// before ':' in ResolveToken, including the literal codes ParseCode119 and ParseCode120.
    /// </summary>
    private bool IsReservedTokenValue(int code)
    {
        int[] codes = new int[] {
		    VariableParser.ParseCode01, VariableParser.ParseCode04, VariableParser.ParseCode02, VariableParser.ParseCode03, VariableParser.ParseCode05, VariableParser.ParseCode06, VariableParser.ParseCode07, VariableParser.ParseCode08, VariableParser.ParseCode09, VariableParser.ParseCode10, VariableParser.ParseCode11, VariableParser.ParseCode12, VariableParser.ParseCode14, VariableParser.ParseCode15, VariableParser.ParseCode16, VariableParser.ParseCode17, VariableParser.ParseCode18, VariableParser.ParseCode19, 
		    VariableParser.ParseCode20, VariableParser.ParseCode21, VariableParser.ParseCode22, VariableParser.ParseCode23, VariableParser.ParseCode24, VariableParser.ParseCode25, VariableParser.ParseCode26, VariableParser.ParseCode27, VariableParser.ParseCode28, VariableParser.ParseCode29, VariableParser.ParseCode31, VariableParser.ParseCode30, VariableParser.ParseCode32, VariableParser.ParseCode33, VariableParser.ParseCode34, VariableParser.ParseCode35, VariableParser.ParseCode36, 
		    VariableParser.ParseCode37, VariableParser.ParseCode38, VariableParser.ParseCode39, VariableParser.ParseCode40, VariableParser.ParseCode42, VariableParser.ParseCode43, VariableParser.ParseCode44, VariableParser.ParseCode45, VariableParser.ParseCode46, VariableParser.ParseCode47, VariableParser.ParseCode48, VariableParser.ParseCode49, VariableParser.ParseCode51, VariableParser.ParseCode52, 
		    VariableParser.ParseCode53, VariableParser.ParseCode54, VariableParser.ParseCode55, VariableParser.ParseCode57, VariableParser.ParseCode58, VariableParser.ParseCode59, VariableParser.ParseCode60, VariableParser.ParseCode61, VariableParser.ParseCode62, VariableParser.ParseCode63, VariableParser.ParseCode64, VariableParser.ParseCode65, VariableParser.ParseCode66, VariableParser.ParseCode67, 
		    VariableParser.ParseCode68, VariableParser.ParseCode120, VariableParser.ParseCode119, VariableParser.ParseCode121, VariableParser.ParseCode122
	    };
        for (int i = 0; i < codes.Length; i++)
        {
            int candidate = codes[i];
            if (candidate == code)
            {
                return true;
            }
        }
        return false;
    }
}
