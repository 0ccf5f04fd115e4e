/*
 * Provides a character cursor over one source string and the token readers that PascalLexer builds
 * on. Characters and sourceText hold the same text, and Position indexes the next unread
 * character. Every reader advances Position, while the Peek methods save and restore it. Next
 * returns '\0' without moving once the text is exhausted, so readers step back over a terminator
 * only when it is not '\0'; most readers also keep a blank terminator consumed. LineNumber is
 * raised only by the readers that step over newlines or comments, not by Next itself.
 */
using System;
using System.Globalization;
using System.Text;

public class SourceScanner
{
	public char[] Characters;
	private System.String sourceText;
	/// <summary>
	/// Index of the next character Next will return; it equals bufLen once the text is used up.
	/// </summary>
	public int Position;
	private int bufLen;
	public int Marker;
	/// <summary>
	/// Load starts it at 1 and the string constructor at 0.
	/// </summary>
	public int LineNumber;

	public SourceScanner()
	{
	}
	
	public void Load(System.String buf)
	{
		Position = 0;
		LineNumber = 1;
		Characters = buf.ToCharArray();
		this.sourceText = buf;
		bufLen = Characters.Length;
	}
	
	public SourceScanner(System.String buf)
	{
		Position = 0;
		LineNumber = 0;
		Characters = buf.ToCharArray();
		this.sourceText = buf;
		bufLen = Characters.Length;
	}

	public char CharAt(int index)
	{
		// A negative index reads as a blank.
		if (index < 0)
			return ' ';
		return Characters[index];
	}

	public char Next()
	{
		// At the end Position is left unchanged, so a following StepBack would land on the last
		// real character; callers test for '\0' before stepping back.
		if (Position >= bufLen)
			return ((char) 0);
		char c = Characters[Position];
		Position++;
		return c;
	}

	public void StepBack()
	{
		// Has no bound check, so the caller must have consumed at least one character since the
		// last step back.
		Position--;
	}

	public bool AtEnd()
	{
		return Position >= bufLen;
	}
	
	public bool IsIdentStart(char ch)
	{
		// Accepts ASCII letters and underscore only; digits are accepted by the callers'
		// continuation tests.
		if ((ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z'))
			return true;
		if (ch == '_')
			return true;
		return false;
	}

	public bool IsDigit(char ch)
	{
		return ch >= '0' && ch <= '9';
	}
	
	public bool IsBlank(char ch)
	{
		return ch == ' ' || ch == '\t';
	}

	public char PeekNonBlank()
	{
		// Position is restored, so only the returned character tells what comes next; '\0' means
		// only blanks remain.
		int save = Position;
		char tmp;
		SkipBlanks();
		tmp = Next();
		Position = save;
		return tmp;
	}

	public System.String PeekToken()
	{
		int save = Position;
		System.String tmp;
		tmp = ReadToken();
		Position = save;
		return tmp;
	}

	public bool IsNewline(char ch)
	{
		return ch == '\r' || ch == '\n';
	}
	
	public bool IsHexDigit(char ch)
	{
		if (IsDigit(ch))
			return true;
		if (ch >= 'a' && ch <= 'f')
			return true;
		if (ch >= 'A' && ch <= 'F')
			return true;
		return false;
	}

	/// <summary>
	/// The range is 0 to 8, not 0 to 9.
	/// </summary>
	public bool IsDigitUpToEight(char ch)
	{
		return ch >= '0' && ch <= '8';
	}
    
	/// <summary>
	/// Reads the rest of the current line, escaped for a single-quoted literal.
	/// Returns null at the end of the text.
	/// </summary>
	public System.String ReadToLineEnd()
	{
		int start = Position;
		if (AtEnd())
			return null;
		char currentChar = Next();
		while (!IsNewline(currentChar) && !AtEnd())
		{
			currentChar = Next();
		}
		// The newline, if any, is consumed but left out: with "ab\ncd" at Position 0 the result is
		// "ab" and Position ends at 3.
		if (IsNewline(currentChar))
			return EscapeString(sourceText.Substring(start, (Position - 1) - (start)));
		return EscapeString(sourceText.Substring(start));
	}

	/// <summary>
	/// Reads a line the same way as ReadToLineEnd but without EscapeString.
	/// </summary>
	public System.String ReadRawLine()
	{
		int start = Position;
		if (AtEnd())
			return null;
		char currentChar = Next();
		while (!IsNewline(currentChar) && !AtEnd())
		{
			currentChar = Next();
		}
		if (IsNewline(currentChar))
			return sourceText.Substring(start, (Position - 1) - (start));
		return sourceText.Substring(start);
	}

	public System.String PeekAfterBlanks()
	{
		// Looks past blanks and newlines at the next token; Position is restored afterwards.
		int save = Position;
		char ch = Next();
		while (IsBlank(ch) || IsNewline(ch))
		{
			ch = Next();
		}
		if (!IsBlank(ch) && ch != 0 && !IsNewline(ch))
			StepBack();
		System.String tmp = ReadToken();
		Position = save;
		return tmp;
	}

	private static String EscapeString(String s)
	{
		String retString = "";
		int last = -1;
		int i = 0;

		// Prepares text for a single-quoted literal: newlines become spaces, "%>" is split as "%
		// >", and each backslash and each single quote is doubled, so a\b'c becomes a\\b''c.
		s = s.Replace('\n', ' ');
		s = s.Replace("%>", "% >");
		for (i = 0; i < s.Length; i++)
		{
			if (s[i] == '\\')
			{
				// last holds the index of the previous backslash, so each step copies the run
				// between two backslashes and then the doubled one.
				retString += s.Substring(last + 1, i - last - 1) + "\\\\";
				last = i;
			}
		}
		// With no backslash the pass built nothing and the input is taken whole; otherwise the
		// tail after the last backslash is added.
		if (retString.Equals(""))
			retString += s;
		else
			retString += s.Substring(last + 1);
		s = retString;
		retString = "";
		i = s.IndexOf("'");
		last = 0;
		while (i != -1)
		{
			retString += s.Substring(last, i - last);
			retString += "''";
			last = i + 1;
			i = s.IndexOf("'", last);
		}
		if (retString.Equals(""))
			retString += s;
		else
			retString += s.Substring(last);
		return retString;
	}

	public void SkipBlanks()
	{
		// Skips only spaces and tabs; the first other character is pushed back unless it is the
		// end marker.
		char ch = Next();
		while (IsBlank(ch))
		{
			ch = Next();
		}
		if (!IsBlank(ch) && ch != 0)
			StepBack();
	}

	public void SkipWhitespace()
	{
		// Also skips newlines, without counting them in LineNumber.
		char ch = Next();
		while (IsBlank(ch) || IsNewline(ch))
		{
			ch = Next();
		}
		if (!IsBlank(ch) && ch != 0 && !IsNewline(ch))
			StepBack();
	}

	public System.String TextSince(int start)
	{
		// start must be a Position saved earlier and not past the current one.
		return sourceText.Substring(start, Position - start);
	}

	public System.String ReadDigits()
	{
		int start = 0;
		char ch = '\0';
		SkipBlanks();
		start = Position;
		ch = Next();
		while (IsDigit(ch))
		{
			ch = Next();
		}
		// A blank terminator stays consumed and is removed by Trim; any other terminator is pushed
		// back for the next reader.
		if (!IsBlank(ch) && ch != 0)
			StepBack();
		return sourceText.Substring(start, Position - start).Trim();
	}

	public System.String ReadHexDigits()
	{
		int start = 0;
		char ch = '\0';
		SkipBlanks();
		start = Position;
		ch = Next();
		while (IsHexDigit(ch))
		{
			ch = Next();
		}
		// Example: "1F;" yields "1F" with the ';' left unread.
		if (!IsBlank(ch) && ch != 0)
			StepBack();
		return sourceText.Substring(start, Position - start).Trim();
	}

	public System.String ReadRemainder()
	{
		return (sourceText.Substring(Position));
	}

	/// <summary>
	/// Returns the text up to the closing brace, which is consumed but not included. Without one,
	/// the rest of the text is returned.
	/// </summary>
	public System.String ReadUntilCloseBrace()
	{
		int start = 0;
		char ch = '\0';
		start = Position;
		ch = Next();
		while (ch != '}' && ch != 0)
		{
			ch = Next();
		}
		return sourceText.Substring(start, Position - start - (ch == '}' ? 1 : 0)).Trim();
	}

	/// <summary>
	/// Returns the bracketed text including both brackets, or null if the next character is not
	/// '['. An unclosed '[' gives the rest of the text.
	/// </summary>
	public System.String ReadBracketed()
	{
		int start = 0;
		char ch = '\0';
		SkipBlanks();
		start = Position;
		ch = Next();
		if (ch == '[')
		{
			while (ch != ']' && ch != 0)
			{
				ch = Next();
			}
			return sourceText.Substring(start, Position - start).Trim();
		}
		return null;
	}

	public System.String ReadConcatenatedString()
	{
		int start = 0;
		char ch = '\0';
		System.String text = null;
		System.String next = null;
		SkipWhitespace();
		start = Position;
		ch = Next();
		// A quoted or #-coded start reads pieces joined by '+'. For 'ab' + #65, ReadQuotedText
		// gives "ab" and then "A", which are unwrapped and joined into one double-quoted "abA".
		if (ch == '\'')
		{
			StepBack();
			text = "";
			System.String part = null;
			while (true)
			{
				part = ReadQuotedText();
				// ReadQuotedText always wraps its result in double quotes, so the outer pair is
				// cut off before joining.
				if (part.StartsWith("\""))
					part = part.Substring(1, part.Length - 2);
				text += part;
				// PeekToken checks for '+' without consuming it; only when one is found is it read
				// and the whitespace after it skipped.
				next = PeekToken();
				if (!"+".Equals(next))
					break;
				ReadToken();
				SkipWhitespace();
			}
			return "\"" + text + "\"";
		}
		if (ch == '#')
		{
			StepBack();
			text = "";
			System.String part = null;
			while (true)
			{
				part = ReadQuotedText();
				if (part.StartsWith("\""))
					part = part.Substring(1, part.Length - 2);
				text += part;
				next = PeekToken();
				if (!"+".Equals(next))
					break;
				ReadToken();
				SkipWhitespace();
			}
			return "\"" + text + "\"";
		}
		// A '[' start returns the bracketed text including both brackets.
		if (ch == '[')
		{
			while (ch != ']' && ch != 0)
			{
				ch = Next();
			}
			return sourceText.Substring(start, Position - start).Trim();
		}
		// Anything else runs to the next blank, newline or end of text.
		while (!IsNewline(ch) && !IsBlank(ch) && ch != 0)
		{
			ch = Next();
		}
		if (!IsBlank(ch) && ch != 0)
			StepBack();
		return sourceText.Substring(start, Position - start).Trim();
	}

	public System.String ReadNumber()
	{
		int start = 0;
		char ch = '\0';
		SkipBlanks();
		start = Position;
		ch = Next();
		// A first character that is neither a digit nor a dot is consumed and returned alone.
		if (!IsDigit(ch) && ch != '.')
			return new System.String(ch, 1);
		while (ch == '.' || IsDigit(ch) || ch == 'E' || ch == 'e')
		{
			// a second dot starts a range, so the number ends here
			if (ch == '.' && PeekNonBlank() == '.')
				break;
			// An 'e' may be followed by a sign, which is kept, so "1e+5" reads whole; any other
			// character after the 'e' is pushed back and re-read by the loop test.
			if (ch == 'e' || ch == 'E')
			{
				ch = Next();
				if (ch != '+' && ch != '-' && !IsDigit(ch))
					StepBack();
			}
			ch = Next();
		}
		if (!IsBlank(ch) && ch != 0)
			StepBack();
		return sourceText.Substring(start, Position - start).Trim();
	}

	public System.String ReadQualifiedName()
	{
		int start = 0;
		char ch = '\0';
		SkipBlanks();
		start = Position;
		ch = Next();
		if (IsIdentStart(ch) || ch == '_')
		{
			// Unlike ReadToken, every dot is accepted, so "a.b." is read with its trailing dot.
			while (IsIdentStart(ch) || IsDigit(ch) || ch == '_' || ch == '.')
			{
				ch = Next();
			}
			if (!IsBlank(ch) && ch != 0)
				StepBack();
			return sourceText.Substring(start, Position - start).Trim();
		}
		if (ch == '\'')
		{
			StepBack();
			return ReadQuotedText();
		}
		if (ch == '#')
		{
			StepBack();
			return ReadQuotedText();
		}
		if (IsDigit(ch))
		{
			StepBack();
			return ReadNumber();
		}
		// null marks the end of text.
		if (ch == 0)
			return null;
		return new System.String(ch, 1);
	}

	public System.String ReadQuotedText()
	{
		StringBuilder sb = new StringBuilder();
		char ch = PeekNonBlank();
		System.String part = null;
		// Pieces may follow each other with only blanks between, as in 'it''s'#13. The loop ends
		// at the first other character, so with a ';' after it the result is "it\'s\r" in double
		// quotes.
		while (ch == '\'' || ch == '#')
		{
			if (ch == '\'')
			{
				part = ReadStringLiteral();
				sb.Append(part);
			}
			else if (ch == '#')
			{
				sb.Append(ReadCharCodes());
			}
			ch = PeekNonBlank();
		}
		return "\"" + sb.ToString() + "\"";
	}

	public bool IsCharLiteral(System.String text)
	{
		if (text.StartsWith("\""))
			text = text.Replace("\"", "");
		int slash = text.IndexOf("\\");
		text = text.Replace("\\u000", "");
		text = text.Replace("\\0", "");
		text = text.Replace("\\", "");
		if (text.Length == 1)
			return true;
		if (text.Length == 0 && slash != -1)
			return true;
		return false;
	}

	public System.String WrapInSingleQuotes(System.String text)
	{
		// A leading double quote is taken to pair with a trailing one, and both are cut, so "A"
		// becomes 'A'.
		System.String result = text;
		if (result.StartsWith("\""))
			result = result.Substring(1, result.Length - 2);
		result = "'" + result + "'";
		return result;
	}

	private System.String ReadStringLiteral()
	{
		StringBuilder sb = new StringBuilder();
		char ch = '\0';
		SkipBlanks();
		ch = Next();
		if (ch == '\'')
		{
			ch = Next();
			while (true)
			{
				while (ch != '\'' && !AtEnd() && !IsNewline(ch))
				{
					// A double quote is escaped with a backslash so the text can sit inside double
					// quotes.
					if (ch == '"')
						sb.Append('\\').Append('"');
					else
					{
						sb.Append(ch);
						if (ch == '\\')
							sb.Append('\\');  // since Delphi doesn't require escapes and we do.  "\" => "\\".
					}
					ch = Next();
				}
				// A newline or the end of text was reached without a closing quote, so the
				// character is pushed back and the text so far returned.
				if (ch != '\'')
				{
					StepBack();
					return sb.ToString();
				}
				ch = Next();
				// Anything but a second quote ends the literal; that character is pushed back
				// after the loop unless the text is exhausted.
				if (ch != '\'')
					break;
				// a doubled quote stands for one quote
				sb.Append("\\");
				// The stored form is a backslash followed by the quote, giving \' for ''.
				sb.Append(ch);
				ch = Next();
			}
			if (!AtEnd())
				StepBack();
			return sb.ToString();
		}
		// Returns null at the end of text; a non-quote character is returned alone.
		if (ch == 0)
			return null;
		return new System.String(ch, 1);
	}

	public System.String ReadToken()
	{
		int start = 0;
		char ch = '\0';
		SkipBlanks();
		start = Position;
		ch = Next();
		// A braced comment is returned whole with its braces, and the newlines inside are counted;
		// an unclosed one runs to the end of the text.
		if (ch == '{')
		{
			ch = Next();
			while (ch != '}' && ch != '\0')
			{
				if (ch == '\n')
					LineNumber++;
				ch = Next();
			}
			if (ch != '}' && ch != '\0')
				StepBack();
			return sourceText.Substring(start, Position - start).Trim();
		}
		if (ch == '(')
		{
			char next = Next();
			// For a (* comment the scan stops at "*)" or at the end of text, counting the newlines
			// inside.
			if (next == '*')
			{
				while (true)
				{
					if (next == '\n')
						LineNumber++;
					next = Next();
					if (AtEnd())
						break;
					if (next == '*')
					{
						next = Next();
						if (next == ')')
							break;
						// A '*' not followed by ')' pushes that character back, so an ending such
						// as "**)" is still found.
						StepBack();
						next = '*';
					}
				}
				return sourceText.Substring(start, Position - start).Trim();
			}
			// StepBack undoes the character read after '(', so only "(" is consumed.
			StepBack();
			return "(";
		}
		if (IsIdentStart(ch) || ch == '_')
		{
			while (IsIdentStart(ch) || IsDigit(ch) || ch == '_' || ch == '.')
			{
				// A dot is kept only when a letter or underscore follows after blanks. So "a.b" is
				// one token, "x.5" stops at "x", and "a." before ';' stops at "a".
				if (ch == '.' && !IsIdentStart(PeekNonBlank()))
					break;
				ch = Next();
			}
			if (!IsBlank(ch) && ch != 0)
				StepBack();
			return sourceText.Substring(start, Position - start).Trim();
		}
		if (ch == '\'')
		{
			StepBack();
			return ReadQuotedText();
		}
		if (ch == '#')
		{
			StepBack();
			return ReadQuotedText();
		}
		if (ch == 0)
			return null;
		return new System.String(ch, 1);
	}

	public System.String ReadTokenTrackingLines()
	{
		int start = 0;
		char ch = '\0';
		SkipBlanks();
		start = Position;
		ch = Next();
		if (ch == '{')
		{
			ch = Next();
			while (ch != '}' && ch != '\0')
			{
				if (ch == '\n')
					LineNumber++;
				ch = Next();
			}
			if (ch != '}' && ch != '\0')
				StepBack();
			return sourceText.Substring(start, Position - start).Trim();
		}
		if (ch == '(')
		{
			char next = Next();
			if (next == '*')
			{
				while (true)
				{
					if (next == '\n')
						LineNumber++;
					next = Next();
					if (AtEnd())
						break;
					if (next == '*')
					{
						next = Next();
						if (next == ')')
							break;
						StepBack();
					}
				}
				return sourceText.Substring(start, Position - start).Trim();
			}
			StepBack();
			return "(";
		}
		if (IsIdentStart(ch) || ch == '_')
		{
			while (IsIdentStart(ch) || IsDigit(ch) || ch == '_' || ch == '.')
			{
				if (ch == '.' && !IsIdentStart(PeekNonBlank()))
					break;
				ch = Next();
			}
			if (!IsBlank(ch) && ch != 0)
				StepBack();
			return sourceText.Substring(start, Position - start).Trim();
		}
		if (ch == '\'')
		{
			StepBack();
			return ReadQuotedText();
		}
		if (ch == '#')
		{
			StepBack();
			return ReadQuotedText();
		}
		if (ch == 0)
			return null;
		// Unlike ReadToken, a bare newline returned as a token raises LineNumber, which keeps the
		// count right while AdjustTokenCode walks an asm block.
		if (IsNewline(ch))
			LineNumber++;
		return new System.String(ch, 1);
	}

	public System.String ReadEscapedIdentifier()
	{
		char ch = '\0';
		SkipBlanks();
		ch = Next();
		// Any run of leading '@' characters is dropped before the token is read.
		while (ch == '@')
		{
			ch = Next();
		}
		if (ch != '@')
			StepBack();
		return ReadToken();
	}

	private int ReadCharCode()
	{
		SkipBlanks();
		char ch = PeekNonBlank();
		int value = 0;
		System.String text = null;
		// Reads a decimal or '$'-prefixed hex code, so #65 and #$41 both give 65. Unparsable text
		// yields 0, and any other next character yields 0 without consuming a code.
		if (IsDigit(ch))
		{
			text = ReadNumber();
			try
			{
				value = int.Parse(text);
			}
			catch
			{
			}
			return value;
		}
		if (ch == '$')
		{
			Next();
			text = ReadHexDigits();
			try
			{
				value = int.Parse(text, NumberStyles.HexNumber);
			}
			catch
			{
			}
			return value;
		}
		return value;
	}

	private System.String ReadCharCodes()
	{
		StringBuilder sb = new StringBuilder();
		// The first '#' is consumed here and each later one by the loop test, so #72#105 gives Hi;
		// the character after the last code is pushed back.
		char ch = Next();
		char code = '\0';
		int value = 0;
		while (ch == '#')
		{
			value = ReadCharCode();
			// Codes 10 and 13 become \n and \r, and codes 1 to 9 become \u0001 to \u0009. A double
			// quote or a backslash is escaped; any other code is appended as the character itself.
			code = (char) value;
			if (value == 10)
				sb.Append('\\').Append('n');
			else if (value == 13)
				sb.Append('\\').Append('r');
			else if (value < 10 && value > 0)
				sb.Append('\\').Append("u000").Append(value);
			else if (value == 0)
				sb.Append('\\').Append(0);
			else if (code == '"' || code == '\\')
				sb.Append('\\').Append(code);
			else
				sb.Append(code);
			ch = Next();
			if (ch != '#')
			{
				StepBack();
				break;
			}
		}
		return sb.ToString();
	}

	public System.String ReadToEndOfLine()
	{
		// The newline that ends the line is consumed and included in the result; on the last line
		// the result runs to the end of the text.
		int start = Position;
		for (char ch = Next(); !IsNewline(ch) && !AtEnd(); ch = Next())
		{
		}
		return sourceText.Substring(start, Position - start);
	}

	public System.String ReadNone()
	{
		return null;
	}

	public System.String ReadFileName()
	{
		int start = 0;
		char ch = '\0';
		SkipBlanks();
		start = Position;
		ch = Next();
		// A quoted name is returned with both quotes, or up to the line end or text end if
		// unclosed.
		if (ch == '"')
		{
			ch = Next();
			while (ch != '"' && !AtEnd() && !IsNewline(ch))
			{
				ch = Next();
			}
			return sourceText.Substring(start, Position - start).Trim();
		}
		while (IsIdentStart(ch) || IsDigit(ch) || ch == '.' || ch == '\\' || ch == '/')
		{
			ch = Next();
		}
		if (AtEnd())
			return sourceText.Substring(start, Position - start);
		return sourceText.Substring(start, Position - 1 - start);
	}

	public int GetNestingLevel()
	{
		return 0;
	}
}
