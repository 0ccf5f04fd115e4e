/*
 * Feeds the parser from a prepared entry list, copying each entry's name, kind and variadic flag
 * into the parser's shared token value. Entries with symbol 124 are filtered out. Comments go to
 * the scanner and include directives switch input through the include manager. When the scanner
 * status is 2, conditional directives become C# preprocessor lines through a static prefix map.
 * Every other entry's symbol code is returned to the parser.
 */
using System;

public class DirectiveLexer : IParserLexer
{
    private SourceUnit scanner;
    private string fileName = null;
    private DirectiveIncludeManager includeManager;
    /// <summary>
    /// Each row pairs a lowered Delphi prefix with its C# replacement. Rows are tried in order, and
    /// the first prefix match wins.
    /// </summary>
    private static string[,] directiveMap;
    public DirectiveLexer()
    {
    }
    private int position = 0;
    private EntryList entries = null;
    private Entry currentEntry = null;
    private ParserBase parser = null;
    /// <summary>
    /// Rewinds the entry list so that reading starts at its first entry.
    /// </summary>
    public DirectiveLexer(EntryList entries, DirectiveIncludeManager includeManager)
    {
        this.includeManager = includeManager;
        this.entries = entries;
        this.entries.Reset();
        position = 0;
    }
    /// <summary>
    /// Also makes this lexer the scanner's current one.
    /// </summary>
    public void setPcyacc(ParserBase parser)
    {
        this.parser = parser;
        this.scanner = parser.Scanner;
        this.scanner.CurrentLexer = this;
    }
    public string FileName
    {
        get
        {
            return fileName;
        }
        set
        {
            fileName = value;
        }
    }
    public string getLineAndFile()
    {
        // Location tag in the form "file.pas__42": file name without folder, then the current
        // entry's line.
        return System.IO.Path.GetFileName(this.FileName) + "__" + getCurrentLine();
    }
    public int NextTokenCode()
    {
        this.parser.TokenValue.ArgName = null;
        return this.ReadNextToken();
    }
    /// <summary>
    /// Symbol 124 never reaches the parser: comment text goes to the scanner and reading
    /// continues. An asm block (03) also goes to the scanner and is still returned, as the grammar
    /// reads it as one token.
    /// </summary>
    public int ReadNextToken()
    {
        this.currentEntry = this.entries.Next();
        this.parser.TokenValue.ArgName = this.currentEntry.Spec.ArgName;
        this.parser.TokenValue.Kind = this.currentEntry.Spec.Kind;
        this.parser.TokenValue.IsVariadic = this.currentEntry.Spec.IsVariadic;
        string text = null;
        if (this.currentEntry.Index == ShiftReduceParser.SymbolCode03)
        {
            this.scanner.AppendComments(this.currentEntry.Spec.ArgName);
            return this.currentEntry.Index;
        }
        if (this.currentEntry.Index == ShiftReduceParser.SymbolCode124)
        {
            text = this.currentEntry.Spec.ArgName;
            if (!text.StartsWith("{"))
            {
                text = text.Trim();
                this.scanner.AppendComments(text);
                return NextTokenCode();
            }
            if (text.ToLower().StartsWith("{$i ") || text.ToLower().StartsWith("{$include "))
            {
                // When the include fails, because the directive form is unknown or the file is
                // missing, the text falls through and is handled like any other brace comment.
                if (this.includeManager.TryParseIncludeDirective(text))
                {
                    return this.includeManager.NextIncludeToken();
                }
            }
            if (this.scanner.getStatus() == 2)
            {
                if (text.ToLower().StartsWith("{$r"))
                {
                    this.scanner.ParseCompilerDirective(text);
                    return this.ReadNextToken();
                }
                string directive = text;
                // Strips the braces before matching, so {$IFDEF DEBUG} is tested as $IFDEF DEBUG.
                directive = text.Substring(1, text.Length - 2);
                if (IsDirective(directive))
                {
                    this.ConvertDirective(directive);
                    return this.ReadNextToken();
                }
            }
            text = text.Trim();
            text = text.Substring(1, text.Length - 2);
            // Remaining directives starting with $ are dropped, and plain brace comments go to the
            // scanner without braces.
            if (!text.StartsWith("$"))
            {
                this.scanner.AppendComments(text);
            }
            return this.ReadNextToken();
        }
        return this.currentEntry.Index;
    }
    /// <summary>
    /// Matches on the lowered text but appends the remainder in its original case. For $IFDEF
    /// DEBUG, the $ifdef row gives "#if ", which already ends in a space, so the output is #if
    /// DEBUG. For $define X the missing space is added, giving #define X. $ifndef X gives #if !X,
    /// because a trailing ! suppresses the space. A bare $endif emits #endif unchanged.
    /// </summary>
    private void ConvertDirective(string directive)
    {
        int count = directiveMap.Length / 2;
        string lowered = directive.ToLower();
        string pascalDirective = null;
        string csharpDirective = null;
        for (int i = 0; i < count; i++)
        {
            pascalDirective = directiveMap[i, 0];
            if (lowered.StartsWith(pascalDirective))
            {
                csharpDirective = directiveMap[i, 1];
                if (lowered.Equals(pascalDirective))
                {
                    this.scanner.EmitStatement(csharpDirective);
                    return;
                }
                if (!csharpDirective.EndsWith(" ") && !csharpDirective.EndsWith("!"))
                {
                    csharpDirective = csharpDirective + " ";
                }
                csharpDirective = csharpDirective + directive.Substring(pascalDirective.Length).Trim();
                this.scanner.EmitStatement(csharpDirective);
                return;
            }
        }
        return;
    }
    private static bool IsDirective(string directive)
    {
        int count = directiveMap.Length / 2;
        directive = directive.ToLower();
        string pascalDirective = null;
        for (int i = 0; i < count; i++)
        {
            pascalDirective = directiveMap[i, 0];
            if (directive.StartsWith(pascalDirective))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns 0 until the first entry has been read.
    /// </summary>
    public int getCurrentLine()
    {
        if (currentEntry == null)
            return 0;
        return currentEntry.Line;
    }
    /// <summary>
    /// Looks from the list's current position past comment entries without moving that position,
    /// and returns the first other symbol code.
    /// </summary>
    public int PeekNextReallyWord()
    {
        int index = this.entries.Position();
        Entry entry = this.entries.At(index);
        while (entry.Index == ShiftReduceParser.SymbolCode124)
        {
            index++;
            entry = this.entries.At(index);
        }
        return entry.Index;
    }
    public int PeekCurrentKey()
    {
        if (currentEntry != null)
            return currentEntry.Index;
        return 0;
    }
    static DirectiveLexer()
    {
        string[,] map = new string[10, 2];
        map[0, 0] = "$ifend";
        map[0, 1] = "#endif";
        map[1, 0] = "$ifndef ";
        map[1, 1] = "#if !";
        map[2, 0] = "$ifdef ";
        map[2, 1] = "#if ";
        map[3, 0] = "$if ";
        map[3, 1] = "#if ";
        // Must stay before the $else row, because $elseif text also starts with $else.
        map[4, 0] = "$elseif ";
        map[4, 1] = "#elif ";
        map[5, 0] = "$else";
        map[5, 1] = "#else ";
        map[6, 0] = "$endif";
        map[6, 1] = "#endif";
        map[7, 0] = "$define ";
        map[7, 1] = "#define";
        map[8, 0] = "$undef ";
        map[8, 1] = "#undef";
        map[9, 0] = "$ifopt ";
        map[9, 1] = "#if ";
        directiveMap = map;
    }
}
