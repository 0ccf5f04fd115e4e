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
		while((txt=TZ.ReadToken())!=null)
		{
			// ignore empty lines
			if (txt.Equals("\r\n")||txt.Equals("\n")||txt.Trim()=="") 
				continue;

			if (txt.Equals("program")) 
			{
				programName=TZ.ReadToken();
				while( TZ.ReadToken()!=";" ) {}
				continue;
			}
			if (txt.Equals("uses")) 
			{
				while((s2=TZ.ReadToken())!=";") 
				{
					// ignore empty lines
					if (s2.Equals("\r\n")||s2.Equals("\n")||s2.Trim()=="") 
						continue;

					unitNames.Add(s2);
					txt = TZ.ReadToken();
					if (txt.Equals("in"))
					{
						s2 = TZ.ReadToken();
						unitAliases.Add(s2);
					}
					txt = TZ.PeekToken();
					if (txt.Equals(",")) 
						TZ.ReadToken();
				}
				continue;
			}
			if (txt.EndsWith("begin")) 
			{
				TZ.Position-=6;
				mainBody = TZ.ReadRemainder();
				break;
			}
		}
	}
}
