using System;
using System.Collections;
using System.IO;
using System.Text;

public class DelphiProjectParser
{
	public ArrayList unitAliases = null;
	public ArrayList unitNames = null;

	public string mainBody = null;
	public string programName = null;

	public DelphiProjectParser( string fileName )
	{
		unitAliases = new ArrayList();
		unitNames = new ArrayList();

		LoadFile( fileName );
	}

	private void LoadFile( string fileName )
	{
		FileInfo FI = new FileInfo(fileName);
		StreamReader SR = new StreamReader(FI.OpenRead(), Encoding.Default);

		string S = SR.ReadToEnd();
		SR.Close();

		Parse(S);
	}
		
	private void Parse( string text )
	{
		SourceScanner TZ = new SourceScanner(text);
		string txt = null;
		string s2 = null;
		while((txt=ReadToken(TZ))!=null)
		{
			if (txt.Equals("program")) 
			{
				programName=ReadToken(TZ);
				// Skips everything after the program name up to its ";".
				while((txt=ReadToken(TZ))!=null && txt!=";") {}
				continue;
			}
			// unitAliases[i] is the file of unitNames[i] ("in" clause, quotes removed), or null.
			if (txt.Equals("uses")) 
			{
				while((s2=ReadToken(TZ))!=null && s2!=";") 
				{
					if (s2.Equals(","))
						continue;
					// An "in" names the file of the unit listed just before it; an "in" with no
					// unit before it is added as a unit name.
					if (s2.Equals("in") && unitAliases.Count>0)
					{
						unitAliases[unitAliases.Count-1]=ReadToken(TZ)?.Trim('"');
						continue;
					}
					unitNames.Add(s2);
					unitAliases.Add(null);
				}
				continue;
			}
			// EndsWith also matches a longer token that ends in "begin", and everything after the
			// uses lists is taken as the body.
			if (txt.EndsWith("begin")) 
			{
				// Steps back six characters so the returned body starts at or just before the
				// "begin" token just read, and that keyword is kept in mainBody.
				TZ.Position-=6;
				mainBody = TZ.ReadRemainder();
				break;
			}
		}
	}

	/// <summary>
	/// The next token that is not a line end or a comment (such as a form's {Form1} after its
	/// file); null at the end of the text, also when the scanner stops advancing, as it does on a
	/// "(" that ends the text.
	/// </summary>
	private static string ReadToken( SourceScanner TZ )
	{
		string txt;
		do
		{
			int at = TZ.Position;
			txt = TZ.ReadToken();
			if (txt == null || TZ.Position <= at)
				return null;
		} while (txt.Trim()=="" || txt.StartsWith("{") || txt.StartsWith("(*"));
		return txt;
	}
}
