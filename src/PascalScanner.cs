using System;
using System.Text;

/// <summary>
/// Turns Pascal source into Entry tokens. Identifiers become keyword codes or an identifier code,
/// depending on context.
/// </summary>
public class PascalScanner : SourceScanner, ILexer
{
    private int lastToken;
    private ParameterSpec tokenValue = null;
    private Entry currentEntry = null;
    /// <summary>
    /// Must stay sorted in ordinal order, because FindKeyword does a binary search. Each position
    /// matches the same position in keywordTokens, so any insertion must be made in both arrays.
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
    private int[] keywordTokens = new int[] {
		Parser4.ParseCode69, Parser4.ParseCode70, Parser4.ParseCode01, Parser4.ParseCode04, Parser4.ParseCode02, Parser4.ParseCode03, Parser4.ParseCode71, Parser4.ParseCode72,  
		Parser4.ParseCode73, Parser4.ParseCode05, Parser4.ParseCode06, Parser4.ParseCode74, Parser4.ParseCode07, Parser4.ParseCode08, Parser4.ParseCode09, Parser4.ParseCode75, Parser4.ParseCode76, Parser4.ParseCode13,
		Parser4.ParseCode10, Parser4.ParseCode77, Parser4.ParseCode11, Parser4.ParseCode12, Parser4.ParseCode14, Parser4.ParseCode15, Parser4.ParseCode78, Parser4.ParseCode16, Parser4.ParseCode17, Parser4.ParseCode18, Parser4.ParseCode79, Parser4.ParseCode19, Parser4.ParseCode80, Parser4.ParseCode122, Parser4.ParseCode81, 
		Parser4.ParseCode20, Parser4.ParseCode21, Parser4.ParseCode22, Parser4.ParseCode23, Parser4.ParseCode82, Parser4.ParseCode24, Parser4.ParseCode25, Parser4.ParseCode26, Parser4.ParseCode27, Parser4.ParseCode83, Parser4.ParseCode28, Parser4.ParseCode29, Parser4.ParseCode31, Parser4.ParseCode30, Parser4.ParseCode32, Parser4.ParseCode84, 
		Parser4.ParseCode33, Parser4.ParseCode34, Parser4.ParseCode35, Parser4.ParseCode123, Parser4.ParseCode85, Parser4.ParseCode36, Parser4.ParseCode86, Parser4.ParseCode37, Parser4.ParseCode87, Parser4.ParseCode38, Parser4.ParseCode39, Parser4.ParseCode40, Parser4.ParseCode41, Parser4.ParseCode42, 
		Parser4.ParseCode43, Parser4.ParseCode88, Parser4.ParseCode89, Parser4.ParseCode90, Parser4.ParseCode44, Parser4.ParseCode91, Parser4.ParseCode118, Parser4.ParseCode92, Parser4.ParseCode45, Parser4.ParseCode46, Parser4.ParseCode47, Parser4.ParseCode93, Parser4.ParseCode94, Parser4.ParseCode95, 
		Parser4.ParseCode48, Parser4.ParseCode96, Parser4.ParseCode97, Parser4.ParseCode49, Parser4.ParseCode50, Parser4.ParseCode98, Parser4.ParseCode99, Parser4.ParseCode51, Parser4.ParseCode100, Parser4.ParseCode101, Parser4.ParseCode52, Parser4.ParseCode102, Parser4.ParseCode127, Parser4.ParseCode53, 
		Parser4.ParseCode54, Parser4.ParseCode55, Parser4.ParseCode126, Parser4.ParseCode103, Parser4.ParseCode104, Parser4.ParseCode125, Parser4.ParseCode56, Parser4.ParseCode57, Parser4.ParseCode58, Parser4.ParseCode59, Parser4.ParseCode121, Parser4.ParseCode60, Parser4.ParseCode61, Parser4.ParseCode62, 
		Parser4.ParseCode63, Parser4.ParseCode64, Parser4.ParseCode65, Parser4.ParseCode105, Parser4.ParseCode66, Parser4.ParseCode67, Parser4.ParseCode106, Parser4.ParseCode107, Parser4.ParseCode68
	};

    public PascalScanner()
    {
        this.tokenValue = new ParameterSpec();
    }
    public PascalScanner(String source)
    {
        this.tokenValue = new ParameterSpec();
        this.Load(source);
    }
    public Entry NextToken()
    {
        this.tokenValue.ArgName = null;
        int code = this.ScanNextCode();

        // Only this exact pair of codes in a row makes the second one an identifier: the entry
        // keeps the code, and lastToken records an identifier.
        if (lastToken == Parser4.ParseCode07 && code == Parser4.ParseCode65)
        {
            lastToken = Parser4.ParseCode114;
        }
        else
        {
            code = this.ResolveToken(code);
            lastToken = code;
        }
        this.currentEntry = new Entry(code, this.tokenValue, LineNumber);
        return this.currentEntry;
    }
    /// <summary>
    /// Changes a keyword code into the identifier code when the context shows it is used as a name.
    /// Codes below 256 are single characters and pass through unchanged.
    /// </summary>
    public int ResolveToken(int code)
    {
        if (code == Parser4.ParseCode124)
        {
            return code;
        }
        if (code < 256)
        {
            return code;
        }
        // A word directly after "." is a member name, even when it spells a keyword.
        if (lastToken == Parser4.ParseCode116)
        {
            return Parser4.ParseCode114;
        }
        char next = this.PeekNonBlank();
        // A word followed by ':' is taken as a name (a label or a field) unless it is one of the
        // reserved codes in IsReservedTokenValue.
        if (next == ':' && code > 256 && !this.IsReservedTokenValue(code))
        {
            return Parser4.ParseCode114;
        }
        if (code == Parser4.ParseCode96 || code == Parser4.ParseCode106)
        {
            if (!this.IsIdentStart(next))
            {
                return Parser4.ParseCode114;
            }
        }
        if (this.IsDeclarationKeyword(lastToken) && code > 256)
        {
            return Parser4.ParseCode114;
        }

        // Collects an asm block word by word up to "end" and gives the parser the whole block as
        // one token. If "end" never comes, ArgName holds only "asm ".
        if (code == Parser4.ParseCode03)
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
            return Parser4.ParseCode03;
        }
        return code;
    }
    private bool IsDeclarationKeyword(int code)
    {
        if (code == Parser4.ParseCode61 || code == Parser4.ParseCode62 || code == Parser4.ParseCode90 || code == Parser4.ParseCode46 || code == Parser4.ParseCode08 || code == Parser4.ParseCode65 || code == Parser4.ParseCode43)
        {
            return true;
        }
        return false;
    }
    public int ScanNextCode()
    {
        // Returns 0 at end of input; IncludeManager.NextToken relies on this to pop the include
        // stack.
        this.SkipBlanks();
        if (this.AtEnd())
        {
            return 0;
        }
        char ch = this.Next();
        if (this.IsIdentStart(ch))
        {
            this.StepBack();
            try
            {
                this.tokenValue.ArgName = this.ReadToken();
            }
            catch (System.Exception)
            {

            }
            int code = this.LookupKeyword(this.tokenValue.ArgName);
            // Modifier keywords on this list are left out of the stream completely, and the next
            // token is scanned in their place.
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
            // Inserts a zero after a decimal point that has no fraction digits: "1.e5" becomes
            // "1.0e5".
            int exponentIndex = this.tokenValue.ArgName.ToLower().IndexOf(".e");
            if (exponentIndex != -1)
            {
                string withZero = this.tokenValue.ArgName.Substring(0, exponentIndex + 1);
                withZero += "0";
                withZero += this.tokenValue.ArgName.Substring(exponentIndex + 1);
                this.tokenValue.ArgName = withZero;
            }
            this.tokenValue.ArgName = this.StripTypeSuffix(this.tokenValue.ArgName);

            double number = 0.00;
            try
            {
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
            // A trailing point gets a zero, so "5." becomes "5.0".
            if (this.tokenValue.ArgName.EndsWith("."))
            {
                this.tokenValue.ArgName = this.tokenValue.ArgName + "0";
            }
            return Parser4.ParseCode119;
        }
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
                return Parser4.ParseCode119;
            }
            // ".." is the range token. Both dots are consumed.
            if (nextChar == '.')
            {
                return Parser4.ParseCode109;
            }
            this.StepBack();
            this.tokenValue.ArgName = ".";
            return Parser4.ParseCode116;
        }
        if (ch == '$')
        {

            char hexChar = this.Next();
            if (this.IsHexDigit(hexChar))
            {
                this.StepBack();
                // A Pascal hex literal "$1F" becomes the C# form "0x1F".
                this.tokenValue.ArgName = "0x" + this.ReadHexDigits();

                this.tokenValue.Kind = TypeKind.Int32;
                this.tokenValue.IsVariadic = true;
                return Parser4.ParseCode119;
            }
            this.StepBack();
        }
        else
        {
            if (ch == '/')
            {
                char slash = this.Next();
                if (slash == '/')
                {
                    this.tokenValue.ArgName = this.ReadToEndOfLine();
                    // The newline is consumed by reading to end of line, so the line count is
                    // advanced here.
                    LineNumber++;

                    return Parser4.ParseCode124;
                }
                this.StepBack();
                return '/';
            }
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
                return Parser4.ParseCode120;
            }
            if (ch == '{')
            {

                this.StepBack();
                this.tokenValue.ArgName = this.ReadToken();
                return Parser4.ParseCode124;
            }
            if (ch == '(')
            {
                // After "(" only, looks ahead for "*" to detect a "(* *)" comment. A plain "("
                // drops through and is returned as the character itself.
                char star = this.PeekNonBlank();
                if (star == '*')
                {
                    this.StepBack();
                    this.tokenValue.ArgName = this.ReadToken();
                    return Parser4.ParseCode124;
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
                    return Parser4.ParseCode120;
                }
                else if (ch == '@')
                {
                    // The address-of operator "@" is dropped, and the token after it is returned
                    // in its place.
                    return this.ScanNextCode();
                }
                else if (ch == '[')
                {
                    return '[';
                }
                else if (ch == '<')
                {
                    char first = ch;
                    ch = this.Next();
                    if (ch == '>')
                    {
                        return Parser4.ParseCode112;
                    }
                    if (ch == '=')
                    {
                        return Parser4.ParseCode111;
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
                        return Parser4.ParseCode110;
                    }
                    // "><" and "=<" are taken as "<>" (not equal), and "=>" is taken as ">=".
                    if (ch == '<')
                    {
                        return Parser4.ParseCode112;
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
                        return Parser4.ParseCode110;
                    }
                    if (ch == '<')
                    {
                        return Parser4.ParseCode112;
                    }
                    this.StepBack();
                    return first;
                }
                else if (ch == ':')
                {
                    char assign = this.Next();
                    if (assign == '=')
                    {
                        return Parser4.ParseCode108;
                    }
                    this.StepBack();
                }
                else if (ch == ';')
                {
                    // A run of semicolons is collapsed into one.
                    if (lastToken == ';')
                    {
                        return this.ScanNextCode();
                    }
                }
                else
                {
                    if (this.IsNewline(ch))
                    {
                        LineNumber++;
                        return this.ScanNextCode();
                    }
                }
            }
        }
        this.tokenValue.ArgName = ch.ToString();
        return ch;
    }
    /// <summary>
    /// Maps a trailing type suffix to a C# literal suffix: "1.5!" becomes "1.5F", and "@" or "#"
    /// becomes "D". Throws on an empty string.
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
    private int LookupKeyword(String word)
    {
        int index = this.FindKeyword(word);
        if (index != -1)
        {
            return keywordTokens[index];
        }
        return Parser4.ParseCode114;
    }
    /// <summary>
    /// Case-insensitive binary search over the sorted keywords array. Returns -1 when the word is
    /// not a keyword.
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
        if (code == Parser4.ParseCode74 || code == Parser4.ParseCode91 || code == Parser4.ParseCode102 || code == Parser4.ParseCode103 || code == Parser4.ParseCode13 || code == Parser4.ParseCode88 || code == Parser4.ParseCode71)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Keyword codes that stay keywords even when followed by ':'. Literal codes are included, so
    /// that numbers and strings are not turned into identifiers.
    /// </summary>
    private bool IsReservedTokenValue(int code)
    {
        int[] codes = new int[] {
		    Parser4.ParseCode01, Parser4.ParseCode04, Parser4.ParseCode02, Parser4.ParseCode03, Parser4.ParseCode05, Parser4.ParseCode06, Parser4.ParseCode07, Parser4.ParseCode08, Parser4.ParseCode09, Parser4.ParseCode10, Parser4.ParseCode11, Parser4.ParseCode12, Parser4.ParseCode14, Parser4.ParseCode15, Parser4.ParseCode16, Parser4.ParseCode17, Parser4.ParseCode18, Parser4.ParseCode19, 
		    Parser4.ParseCode20, Parser4.ParseCode21, Parser4.ParseCode22, Parser4.ParseCode23, Parser4.ParseCode24, Parser4.ParseCode25, Parser4.ParseCode26, Parser4.ParseCode27, Parser4.ParseCode28, Parser4.ParseCode29, Parser4.ParseCode31, Parser4.ParseCode30, Parser4.ParseCode32, Parser4.ParseCode33, Parser4.ParseCode34, Parser4.ParseCode35, Parser4.ParseCode36, 
		    Parser4.ParseCode37, Parser4.ParseCode38, Parser4.ParseCode39, Parser4.ParseCode40, Parser4.ParseCode42, Parser4.ParseCode43, Parser4.ParseCode44, Parser4.ParseCode45, Parser4.ParseCode46, Parser4.ParseCode47, Parser4.ParseCode48, Parser4.ParseCode49, Parser4.ParseCode51, Parser4.ParseCode52, 
		    Parser4.ParseCode53, Parser4.ParseCode54, Parser4.ParseCode55, Parser4.ParseCode57, Parser4.ParseCode58, Parser4.ParseCode59, Parser4.ParseCode60, Parser4.ParseCode61, Parser4.ParseCode62, Parser4.ParseCode63, Parser4.ParseCode64, Parser4.ParseCode65, Parser4.ParseCode66, Parser4.ParseCode67, 
		    Parser4.ParseCode68, Parser4.ParseCode120, Parser4.ParseCode119, Parser4.ParseCode121, Parser4.ParseCode122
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
