/*
 * Feeds a parser token codes from an already scanned EntryList, handling comments and brace
 * directives on the way. ScanToken copies each entry's value into the parser's TokenValue. Comment
 * entries go to the unit's comment text and are skipped, and {$I} or {$include} pushes a lexer for
 * the included file. In status 2, conditional directives are rewritten as C# preprocessor lines
 * from the directives table. IncludeManager owns a stack of lexers: it reads from whichever is on
 * top and pops back to the including lexer when one returns 0.
 */
using System;
using System.Collections;
using System.IO;

public class SourceLexer : IParserLexer
{
    private SourceUnit unit;
    private string fileName;
    private IncludeManager includeManager;
    private int position = 0;
    private EntryList entries = null;
    private Entry currentEntry = null;
    private ParserBase parser = null;

    public SourceLexer()
    {
    }
    public SourceLexer(EntryList entries, IncludeManager includeManager)
    {
        this.includeManager = includeManager;
        this.entries = entries;
        this.entries.Reset();
        position = 0;
    }
    /// <summary>
    /// Must run before ScanToken, which uses the parser and unit set here; it also makes this lexer
    /// unit.CurrentLexer.
    /// </summary>
    public void setPcyacc(ParserBase parser)
    {
        this.parser = parser;
        unit = parser.Scanner;
        unit.CurrentLexer = this;
    }
    public String FileName
    {
        set { fileName = value; }
        get { return fileName; }
    }
    public String getLineAndFile()
    {
        return  Path.GetFileName(this.FileName) + "__" + getCurrentLine();
    }
    public int NextTokenCode()
    {
        parser.TokenValue.ArgName = null;
        return ScanToken();
    }
    public int ScanToken()
    {
        this.currentEntry = this.entries.Next();
        this.parser.TokenValue.ArgName = this.currentEntry.Spec.ArgName;
        this.parser.TokenValue.Kind = this.currentEntry.Spec.Kind;
        this.parser.TokenValue.IsVariadic = this.currentEntry.Spec.IsVariadic;

        String yytext = null;
        // SymbolCode03 entries are both added to the comments and returned to the parser.
        if (this.currentEntry.Index == ShiftReduceParser.SymbolCode03)
        {
            unit.AppendComments(this.currentEntry.Spec.ArgName);
            return this.currentEntry.Index;
        }
        else if (this.currentEntry.Index == ShiftReduceParser.SymbolCode124)
        {
            yytext = this.currentEntry.Spec.ArgName;
            // Comments not opened by '{' are trimmed, stored as comments and skipped.
            if (!yytext.StartsWith("{"))
            {
                yytext = yytext.Trim();
                unit.AppendComments(yytext);
                return this.NextTokenCode();
            }
            if (yytext.ToLower().StartsWith("{$i ") || yytext.ToLower().StartsWith("{$include "))
            {
                // On success the pushed lexer is current and ScanCurrent returns its first token.
                // A failed include falls through and is dropped, since its text starts with '$'
                // once the braces are removed.
                if (includeManager.TryIncludeDirective(yytext))
                {
                    return includeManager.ScanCurrent();
                }
            }
            if (unit.getStatus() == 2)
            {
                if (yytext.ToLower().StartsWith("{$r"))
                {
                    unit.ParseCompilerDirective(yytext);
                    return this.ScanToken();
                }
                string directive = yytext;
                // Strips only the outer braces, so "{$IFDEF DEBUG}" gives "$IFDEF DEBUG".
                directive = yytext.Substring(1, yytext.Length - 2);
                if (IsDirective(directive))
                {
                    this.EmitDirective(directive);
                    return this.ScanToken();
                }
            }

            yytext = yytext.Trim();
            yytext = yytext.Substring(1, yytext.Length - 2);
            // Any other '$' directive is dropped; plain brace comments are kept without their
            // braces.
            if(!yytext.StartsWith("$"))
                unit.AppendComments(yytext);
            return this.ScanToken();

        }
        return this.currentEntry.Index;
    }

    /// <summary>
    /// Uses the first directives row whose prefix starts the lowercased text, so row order matters:
    /// "$elseif " must come before "$else", which it also starts with. An exact match emits the C#
    /// text alone. Otherwise the rest of the original-case text is appended after a space, unless
    /// the C# text already ends in a space or '!'. For example "$IFNDEF DEBUG" gives "#if !DEBUG"
    /// and "$define X" gives "#define X". Nothing is emitted when no row matches.
    /// </summary>
    private void EmitDirective(String directive)
    {
        // directives.Length counts all 20 cells of the 10 by 2 array, so halving it gives the 10
        // rows.
        int count = directives.Length / 2;
        String lower = directive.ToLower();
        String delphiText = null; // delphi text
        String csText = null; // cs text
        for (int i = 0; i < count; i++)
        {
            delphiText = directives[i, 0];
            if (lower.StartsWith(delphiText))
            {
                csText = directives[i, 1];
                if (lower.Equals(delphiText))
                {
                    unit.EmitStatement(csText);
                    return;
                }
                if (!csText.EndsWith(" ") && !csText.EndsWith("!"))
                {
                    csText += " ";
                }
                csText += directive.Substring(delphiText.Length).Trim();
                unit.EmitStatement(csText);
                return;
            }
        }
    }
    private static bool IsDirective(String text)
    {
        int count = directives.Length / 2;
        text = text.ToLower();
        String delphiText = null; // delphi text
        for (int i = 0; i < count; i++)
        {
            delphiText = directives[i, 0];
            if (text.StartsWith(delphiText))
            {
                return true;
            }
        }
        return false;
    }
    public int getCurrentLine()
    {
        // 0 until the first token is read.
        if (this.currentEntry == null)
        {
            return 0;
        }
        return this.currentEntry.Line;
    }
    /// <summary>
    /// Looks ahead from entries.Position() past SymbolCode124 entries without consuming any, and
    /// returns the first other entry's code.
    /// </summary>
    public int PeekNextReallyWord()
    {
        int index = entries.Position();
        Entry entry = entries.At(index);
        while (entry.Index == ShiftReduceParser.SymbolCode124)
        {
            index++;
            entry = entries.At(index);
        }
        return entry.Index;
    }
    public int PeekCurrentKey()
    {
        if (this.currentEntry != null)
        {
            return this.currentEntry.Index;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Lowercase prefix paired with its C# preprocessor text; a prefix ending in a space matches
    /// only when an argument follows.
    /// </summary>
    static String[,] directives = new String[10, 2] {
		{ "$ifend", "#endif" }, 
		{ "$ifndef ", "#if !" }, 
		{ "$ifdef ", "#if " }, 
		{ "$if ", "#if " }, 
		{ "$elseif ", "#elif " }, 
		{ "$else", "#else " }, 
		{ "$endif", "#endif" }, 
		{ "$define ", "#define" }, 
		{ "$undef ", "#undef" }, 
		{ "$ifopt ", "#if " } 
	};
}

/// <summary>
/// PushLexer and PopLexer keep unit.CurrentLexer pointing at lexer while any lexer remains, so an
/// included file is read to its end before its includer continues.
/// </summary>
public class IncludeManager
{
    System.Collections.Stack lexerStack = null;
    private SourceUnit unit;
    private SourceLexer lexer;
    private ParserBase parser;

    public IncludeManager(ParserBase parser)
    {
        lexer = null;
        this.parser = null;
        this.lexerStack = new Stack();
        this.parser = parser;
        unit = parser.Scanner;
        lexer = new SourceLexer(unit.ParseOutput, this);
        lexer.setPcyacc(this.parser);
        lexer.FileName = unit.SourcePath;
        unit.CurrentLexer = lexer;
    }
    public int NextToken()
    {
        int code = lexer.NextTokenCode();
        // A 0 code ends the current lexer's input, so the includer is popped and reading resumes
        // there; once the main lexer ends, lexer is null and 0 is returned.
        while (code == 0)
        {
            PopLexer();
            if (lexer == null)
            {
                break;
            }
            code = lexer.NextTokenCode();
        }
        return code;
    }
    public int ScanCurrent()
    {
        return lexer.NextTokenCode();
    }
    private void PushLexer(SourceLexer includedLexer)
    {
        this.lexerStack.Push(lexer);
        unit.CurrentLexer = includedLexer;
        lexer = includedLexer;
    }
    public void PopLexer()
    {
        if (lexerStack.Count > 0)
        {
            unit.CurrentLexer = (SourceLexer)lexerStack.Pop();
            lexer = (SourceLexer)unit.CurrentLexer;
        }
        else
        {
            lexer = null;
        }
    }
    public bool TryIncludeDirective(String directive)
    {
        directive = directive.Trim();
        directive = directive.Substring(2, directive.Length - 3);
        if (directive.ToLower().StartsWith("include "))
        {
            directive = directive.Substring("include ".Length);
        }
        else if (directive.ToLower().StartsWith("i "))
        {
            directive = directive.Substring(2);
        }
        else
        {
            return false;
        }
        directive = directive.Trim();
        return this.IncludeFile(directive);
    }
    public bool IncludeFile(String fileName)
    {
        // Names resolve against the folder of the unit's SourcePath, not the folder of an
        // including file, and a missing file returns false without pushing anything.
        String folder = System.IO.Path.GetDirectoryName(unit.SourcePath);
        String path = System.IO.Path.Combine(folder, fileName);
        if (!System.IO.File.Exists(path))
        {
            return false;
        }
        // The full path is looked up lowercased, so repeated includes of one file, in any letter
        // case, share one FormResource.
        String fullPath = System.IO.Path.GetFullPath(path);
        FormResource resource = unit.FindSink(fullPath);
        if (resource == null)
        {
            resource = new FormResource(fullPath);
            unit.RegisterSink(resource);
        }
        // The included lexer reads the resource's Definition entries and becomes current at once,
        // so the next token comes from the included file.
        SourceLexer includedLexer = new SourceLexer(resource.Definition, this);
        unit.LogMessage("Parsing " + resource.Name);
        includedLexer.setPcyacc(parser);
        includedLexer.FileName = resource.Name;
        this.PushLexer(includedLexer);
        return true;
    }
}
