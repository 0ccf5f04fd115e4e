/*
 * Keeps a stack of DirectiveLexer instances so that tokens from an include file are read in place
 * of the directive naming it. TryParseIncludeDirective resolves the file relative to the current
 * source, pushes the running lexer and installs one over the included text. NextToken pops back to
 * the including lexer whenever the current one returns token 0. The scanner's CurrentLexer is set
 * to the active lexer on every push and pop.
 */
using System;
using System.IO;

public class DirectiveIncludeManager
{
    private SourceUnit scanner;
    private DirectiveLexer lexer = null;
    private ParserBase parser = null;
    private System.Collections.Stack lexerStack;
    public DirectiveIncludeManager(ParserBase parser)
    {
        this.lexer = null;
        this.parser = null;
        this.lexerStack = new System.Collections.Stack();
        this.parser = parser;
        this.scanner = parser.Scanner;
        this.lexer = new DirectiveLexer(scanner.ParseOutput, this);
        this.lexer.setPcyacc(this.parser);
        this.lexer.FileName = scanner.SourcePath;
        this.scanner.CurrentLexer = this.lexer;
    }
    /// <summary>
    /// Token 0 marks an exhausted lexer. Popping resumes the includer where it stopped, and 0 is
    /// returned only once the stack is empty.
    /// </summary>
    public int NextToken()
    {
        int token = this.lexer.NextTokenCode();
        while (token == 0)
        {
            this.PopLexer();
            if (this.lexer == null)
                break;
            token = this.lexer.NextTokenCode();
        }
        return token;
    }
    /// <summary>
    /// Reads from the lexer just pushed by an include without the pop-on-0 step, so an empty
    /// include file returns 0 directly.
    /// </summary>
    public int NextIncludeToken()
    {
        return this.lexer.NextTokenCode();
    }
    private void setNewInclude(DirectiveLexer newLexer)
    {
        this.lexerStack.Push(this.lexer);
        this.scanner.CurrentLexer = newLexer;
        this.lexer = newLexer;
    }
    public void PopLexer()
    {
        if (this.lexerStack.Count > 0)
        {
            this.scanner.CurrentLexer = (IParserLexer)this.lexerStack.Pop();
            this.lexer = (DirectiveLexer)this.scanner.CurrentLexer;
        }
        else
        {
            this.lexer = null;
        }
    }
    public bool TryParseIncludeDirective(string directive)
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
        return this.TryIncludeFile(directive);
    }
    /// <summary>
    /// Returns false without changing any state when the file is missing. Otherwise a resource for
    /// the full path is registered once and reused by later includes of the same file.
    /// </summary>
    public bool TryIncludeFile(string includeName)
    {
        string folder = Path.GetDirectoryName(scanner.SourcePath);
        string includePath = Path.Combine(folder, includeName);
        if (!File.Exists(includePath))
        {
            return false;
        }
        // The full path is looked up lowered, so differently written paths to the same file reuse
        // one registered resource.
        string fullPath = Path.GetFullPath(includePath);
        FormResource resource = scanner.FindSink(fullPath);
        if (resource == null)
        {
            resource = new FormResource(fullPath);
            scanner.RegisterSink(resource);
        }
        DirectiveLexer includeLexer = new DirectiveLexer(resource.Definition, this);
        scanner.LogMessage("Parsing " + resource.Name);
        includeLexer.setPcyacc(this.parser);
        includeLexer.FileName = resource.Name;
        this.setNewInclude(includeLexer);
        return true;
    }
}
