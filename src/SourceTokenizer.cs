/*
 * Reads a whole source file into memory on construction, counting its lines, and turns it into an
 * EntryList of tokens when Tokenize is called. The line count and path become the list's MaxDepth
 * and Title. ProjectConverter.LoggingEnabled decides which lexer class scans the text.
 */
using System;
using System.IO;
using System.Text;

public class SourceTokenizer
{
	private String fileContent;
	private String dirPath =null;
	private int fileLine=0;
	public SourceTokenizer(String FileName)
	{
		fileContent=null;
		dirPath =FileName;
		fileLine=0;
		createSourceFile();
	}

	public EntryList Tokenize()
	{
		EntryList resultWalk = new EntryList();

		resultWalk.MaxDepth         = fileLine;
		resultWalk.Title            = dirPath;

		ILexer lex = null;
		if (ProjectConverter.LoggingEnabled) 
		{
			lex = new PascalScanner(fileContent);
		} 
		else 
		{
			lex = new PascalLexer(fileContent);
		}

		Entry tk = null;
		do 
		{
			tk = lex.NextToken();
			if (tk == null)
			{
				break;
			}
			resultWalk.Add(tk);

		} while (tk.Index != 0);

		fileContent=null;

		return resultWalk;
	}

	// 读入文件
	private void createSourceFile()
	{

		// read the file content into one String
		System.IO.FileInfo tmpFile=new FileInfo(dirPath);


		System.IO.StreamReader tmpReader=new System.IO.StreamReader(tmpFile.OpenRead(),Encoding.Default);

		System.Text.StringBuilder sb= new System.Text.StringBuilder();
		String buffer=null;
		while (true)
		{
			buffer=tmpReader.ReadLine();

			if (buffer==null)
			{
				break;
			}

			fileLine++;
			// Every line is re-ended with '\n', whatever its original line break.
			sb.Append(buffer+"\n");
		}

		fileContent =sb.ToString();

		tmpReader.Close();
	}


}
