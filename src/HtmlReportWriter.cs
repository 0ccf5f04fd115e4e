/*
 * Writes an HTML migration report, one table row per converted unit or form file. BeginReport must
 * run first: it resets the counters, records the source root, creates the report file and its
 * asset folder, and writes the page head with its toggle script and the open outer table.
 * WriteUnitReport, WriteFileReport and WriteGlobalWarnings then append rows to that table, each
 * with a collapsed child table of messages that the script expands. EndReport writes the footer
 * with the accumulated file and line counts and closes the writer.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;

public class HtmlReportWriter
{
	private String rootDir=null; 
	private StreamWriter writer =null;
	/// <summary>
	/// Counts rows written since BeginReport; 'file'+Index ties each plus.gif image's child
	/// attribute to the id of its collapsed row, and the footer shows it as the file count.
	/// </summary>
	private int Index=0;
	public int lineTotal=0;

	public int issueTotal=0;
	private int total_Error=0;

	public HtmlReportWriter()
	{

	}

	public void BeginReport(String SourceFile,String destFile)
	{
		Index=0;
		lineTotal=0;
		issueTotal=0;
		writer=null;
		total_Error=0;

		// rootDir, stripped of any trailing backslash, is the prefix getGlobalPath removes from
		// unit source paths.
		rootDir = Path.GetDirectoryName(SourceFile);
		if (rootDir.EndsWith("\\")) 
		{
			rootDir =rootDir.Substring(0,rootDir.Length-1);
		}
	
		// The report is written to destFile+'_delphi2cs.htm' and its assets to the folder
		// destFile+'delphi2cs', matching the relative 'delphi2cs/' links in the page.
		FileInfo file_Info=new FileInfo(destFile+"_delphi2cs.htm");
		if (!Directory.Exists(destFile+"delphi2cs"))
		{
			Directory.CreateDirectory(destFile+"delphi2cs");
		}
		try
		{				
			// A failed copy is ignored; the report is still written, referring to assets that may
			// be missing.
			System.IO.File.Copy(ScriptTypeMapper.RulesDirectory+"style/minus.gif",destFile+"delphi2cs/minus.gif",true);
			System.IO.File.Copy(ScriptTypeMapper.RulesDirectory+"style/plus.gif",destFile+"delphi2cs/plus.gif",true);
			System.IO.File.Copy(ScriptTypeMapper.RulesDirectory+"style/service.css",destFile+"delphi2cs/service.css",true);
		}
		catch
		{
		}
		if (file_Info.Exists)
		{
			// Deleted first because FileInfo.OpenWrite does not truncate, which would leave old
			// bytes after a shorter new report.
			file_Info.Delete();
		}
		writer =new StreamWriter(file_Info.OpenWrite(),Encoding.Default);
		

		writer.WriteLine("<html><head><META HTTP-EQUIV=\"Content-Type\" content=\"text/html;\">");
		writer.WriteLine("<link rel=\"stylesheet\" href=\"delphi2cs\\service.css\">");
		writer.WriteLine("<title>Migrates Information</title>");
		writer.WriteLine("<script language=\"javascript\">");
		// on_off runs on every body click and flips the element named by the clicked element's
		// child attribute between collapsed and expanded; turn swaps the clicked image between
		// plus.gif and minus.gif.
		writer.WriteLine("function on_off () {");
		writer.WriteLine("oMe = window.event.srcElement" );
		writer.WriteLine("var child = document.all[event.srcElement.getAttribute(\"child\",false)];");
		writer.WriteLine("if (null != child)" );
		writer.WriteLine("child.className = child.className == \"collapsed\" ? \"expanded\" : \"collapsed\";");
		writer.WriteLine("}" );
		writer.WriteLine("function turn() {" );
		writer.WriteLine("uMe = window.event.srcElement;" );
		writer.WriteLine("var check = uMe.src.toLowerCase();" );
		writer.WriteLine("if (check.lastIndexOf(\"plus.gif\") != -1)" );
		writer.WriteLine("{" );
		writer.WriteLine("uMe.src = \"delphi2cs/minus.gif\"" );
		writer.WriteLine("}" );
		writer.WriteLine("else" );
		writer.WriteLine("{" );
		writer.WriteLine("\tuMe.src = \"delphi2cs/plus.gif\"" );
		writer.WriteLine("}" );
		writer.WriteLine("}" );
		writer.WriteLine("</script>" );
		writer.WriteLine("</head>");
		writer.WriteLine("<body topmargin=0 leftmargin=0 rightmargin=0 onclick=\"on_off();\">");		

		writer.WriteLine("<h1>Migration Report of "+SourceFile+"</h1>");
		writer.WriteLine("<h2>This report shows you which Delphi files can be converted successfully by delphi2cs. </h2><br>");
		writer.WriteLine("<h2>Time:&nbsp;"+System.DateTime.Now+"</h2>");
		writer.WriteLine("<h2>Converted Issues:</h2>");


		// The outer table stays open for the rows appended by later calls; EndReport closes it.
		writer.WriteLine("<table width=98% border=1 bordercolor=white class=firsttable>");
		writer.WriteLine("<tr>");
		writer.WriteLine("<td nowrap class=tabhd  width=\"30%\">Delphi Files</td>");
		writer.WriteLine("<td nowrap class=tabhd  width=\"30%\">New C# Files</td>");
		writer.WriteLine("<td nowrap class=tabhd width=\"30%\">Issues</td>");
		writer.WriteLine("<td nowrap class=tabhd width=\"5%\">Total lines</td>");
		writer.WriteLine("</tr>");
	}

	public void WriteUnitReport(SourceUnit node)
	{
		ArrayList checkArray = new ArrayList();
		ArrayList issueList =node.Messages.Entries;

		String longFile = getGlobalPath(node.SourcePath);
		String shortName = getDisplayString(node.OutputPath);

		this.lineTotal+=node.Messages.LineCount;
		StringBuilder strHold = new StringBuilder();

		if (issueList.Count>0)
		{
			this.Index++;
			ErrorEntry msg = null ;
			int MsgCount =0;
			for (int i=0; i<issueList.Count;i++)
			{
				msg =(ErrorEntry)issueList[i];
				
				// Messages starting with 'Unsupported ' or 'Undeclared ' are listed once per unit,
				// compared in lower case, while all others are always listed. Example: 'Undeclared
				// X' followed by 'undeclared x' gives one row, and MsgCount is 1. MsgCount numbers
				// the rows and fills the Issues column.
				if (	msg.Text.StartsWith("Unsupported ")
					||	msg.Text.StartsWith("Undeclared "))
				{
					if (checkArray.Contains(msg.Text.ToLower()))
					{
						continue;
					}
					else
					{
						checkArray.Add(msg.Text.ToLower());
					}
				}

				MsgCount++;
				if (msg.IsError)
				{
					strHold.Append("<tr class=errorhd>\r\n");
				}
				else
				{
					strHold.Append("<tr class=inc_con>\r\n");
				}
			
				strHold.Append("<td  width=10>"+MsgCount+"</td>\r\n");
				if (msg.IsError)
				{
					strHold.Append("<td>Error</td>\r\n");
				}
				else
				{
					strHold.Append("<td>Warning</td>\r\n");
				}
				if (msg.Line ==0)
				{
					strHold.Append("<td></td>\r\n");
				}
				else
				{
					strHold.Append("<td>"+msg.Line+"</td>\r\n");
				}
				strHold.Append("<td>"+ msg.Text+"</td>\r\n");
				strHold.Append("</tr>\r\n");	
			}


			// The file row is written after the loop because it needs the deduplicated MsgCount.
			// The detail rows buffered in strHold follow inside a collapsed row whose id matches
			// the image's child attribute.
			this.writer.WriteLine("<tr>");
			this.writer.WriteLine("<td><IMG class=\"expandable\" height=11 onclick=turn() src=\"delphi2cs/plus.gif\" width=9 child=\"file"+this.Index+"\">&nbsp;"+longFile+"</td>");
			this.writer.WriteLine("<td>"+shortName+"</td>");
			this.writer.WriteLine("<td>"+MsgCount+"</td>");
			this.writer.WriteLine("<td>"+node.Messages.LineCount+"</td>");
			this.writer.WriteLine("</tr>");
			this.writer.WriteLine("<tr class=collapsed id=file"+this.Index+"  bgcolor=\"#ffffff\"><td colspan=4>");
		
			this.createSubHead();
			this.writer.Write(strHold.ToString());
			this.writer.WriteLine( "</table>");
			this.writer.WriteLine( "</td>");
			this.writer.WriteLine( "</tr>");
		}
		else // no message.. should be a .dpr
		{
			this.Index++;

			this.writer.WriteLine(" <tr>");
			this.writer.WriteLine( "<td><IMG src=\"delphi2cs/minus.gif\" width=9>&nbsp;"+longFile+"</td>");
			this.writer.WriteLine(" <td>"+shortName+"</td>");
			this.writer.WriteLine(" <td>0</td>");
			this.writer.WriteLine(" <td>"+node.Messages.LineCount+" </td>");
			this.writer.WriteLine("</tr>");
		
		}

		// issueList is the unit's own Entries list, so this empties it; a second call for the same
		// unit would show no issues.
		issueList.Clear();
		issueList=null;
	}

	public void WriteFileReport(FormResource node)
	{
		ArrayList checkArray = new ArrayList();
		// Each value is read as an ErrorEntry; Hashtable key order is unspecified, so rows need
		// not follow insertion order.
		Hashtable issuehash =node.GetComponents();
		string shortName =Path.GetFileName(node.Name);
		// longFile stays empty, so the C# file column is blank for these rows, and the lines
		// column shows node.Size.
		string longFile ="";
		this.lineTotal+=node.Size;
		if (issuehash.Count>0)
		{
			this.Index++;

			int MsgCount =0;
			StringBuilder strHold = new StringBuilder();
			ErrorEntry msg = null ;
			foreach (string strKey in issuehash.Keys)
			{
				msg =(ErrorEntry)issuehash[strKey];


				if (	msg.Text.StartsWith("Unsupported ")
					||	msg.Text.StartsWith("Undeclared "))
				{
					if (checkArray.Contains(msg.Text.ToLower()))
					{
						continue;
					}
					else
					{
						checkArray.Add(msg.Text.ToLower());
					}
				}

				if (msg.IsError)
				{
					strHold.Append("<tr class=errorhd>\r\n");
				}
				else
				{
					strHold.Append("<tr class=inc_con>\r\n");
				}
			
				strHold.Append("<td  width=10>"+(MsgCount+1)+"</td>\r\n");
				MsgCount++;
				if (msg.IsError)
				{
					strHold.Append("<td>Error</td>\r\n");
				}
				else
				{
					strHold.Append("<td>Warning</td>\r\n");
				}
				if (msg.Line ==0)
				{
					strHold.Append("<td></td>");
				}
				else
				{
					strHold.Append("<td>"+msg.Line+"</td>\r\n");
				}
				strHold.Append("<td>"+ msg.Text+"</td>\r\n");
				
				strHold.Append("</tr>\r\n");	
			}


			this.writer.WriteLine("<tr>"); 				
			this.writer.WriteLine("<td><IMG class=\"expandable\" height=11 onclick=turn() src=\"delphi2cs/plus.gif\" width=9 child=\"file"+this.Index+"\">&nbsp;"+shortName+"</td>");
			this.writer.WriteLine("<td>"+longFile+"</td>");
			this.writer.WriteLine("<td>"+MsgCount+"</td>");
			this.writer.WriteLine("<td>"+node.Size+"</td>");			
			this.writer.WriteLine("</tr>");
			this.writer.WriteLine("<tr class=collapsed id=file"+this.Index+"  bgcolor=\"#ffffff\"><td colspan=4>");
			this.createSubHead();
			this.writer.Write(strHold.ToString());
			this.writer.WriteLine( "</table>");
			this.writer.WriteLine( "</td>");
			this.writer.WriteLine( "</tr>");
		}
		else // no message.. should be a .dpr
		{
			this.Index++;
			this.writer.WriteLine(" <tr>");
			this.writer.WriteLine( "<td><IMG src=\"delphi2cs/minus.gif\" width=9>&nbsp;"+shortName+"</td>");
			this.writer.WriteLine(" <td>"+longFile+"</td>");
			this.writer.WriteLine(" <td>0</td>");
			this.writer.WriteLine(" <td>"+node.Size+" </td>");
			this.writer.WriteLine("</tr>");
		}

		// Empties the table returned by GetComponents once its rows are written.
		issuehash.Clear();
		issuehash =null;
	}

	private void createSubHead()
	{
		this.writer.WriteLine("<table width=97% border=1 bordercolor=\"#dcdcdc\" class=tablestyle>");
		this.writer.WriteLine("<tr nowrap class=attrhdr>");			
		this.writer.WriteLine("<td>#</td>");
		this.writer.WriteLine("<td>Type</td>");
		this.writer.WriteLine("<td>Line No.</td>");
		this.writer.WriteLine("<td>Description</td>");
		this.writer.WriteLine("</tr>");
	}

	public void WriteGlobalWarnings(ArrayList checkList)
	{
		// Writes at most one expandable row, with the fixed id global_0, and lists each string as
		// a warning. The caller's list is emptied afterwards either way.
		if (checkList.Count > 0)
		{
			this.writer.WriteLine("<tr>"); 				
			this.writer.WriteLine("<td><IMG class=\"expandable\" height=11 onclick=turn() src=\"delphi2cs/plus.gif\" width=9 child=\"global_0\">&nbsp;<b>Global Warning</b></td>");
			this.writer.WriteLine("<td></td>");
			this.writer.WriteLine("<td>"+checkList.Count+"</td>");
			this.writer.WriteLine("<td></td>");
			this.writer.WriteLine("</tr>");
			this.writer.WriteLine("<tr class=collapsed id=global_0  bgcolor=\"#ffffff\"><td colspan=4>");			
			this.createSubHead();
			int i=0;
			foreach (string a in checkList)
			{
				i++;
				this.writer.WriteLine("<tr class=inc_con>");
				this.writer.WriteLine("<td  width=10>"+i+"</td>");
				this.writer.WriteLine("<td>Warning</td>");
				this.writer.WriteLine("<td></td>");
				this.writer.WriteLine("<td>"+a+"</td>");
				this.writer.WriteLine("</tr>");
			}
			this.writer.WriteLine("</table>");
			this.writer.WriteLine("</td>");
			this.writer.WriteLine("</tr>");
		}
		checkList.Clear();
	}

	private void createSummaryLine()
	{
		this.writer.WriteLine("<tr>"); 				
		this.writer.WriteLine("<td><IMG class=\"expandable\" height=11 onclick=turn() src=\"delphi2cs/plus.gif\" width=9 child=\"summary0\">&nbsp;<b>Summary("+this.Index+"  files)</b></td>");
		this.writer.WriteLine("<td>"+this.lineTotal+"</td>");
		this.writer.WriteLine("<td>"+this.total_Error+"</td>");
		this.writer.WriteLine("<td></td>");
		this.writer.WriteLine("<td></td>");
		this.writer.WriteLine("<td>"+this.issueTotal+"</td>");
		this.writer.WriteLine("</tr>");
	}

	public void EndReport()
	{
		// If any write throws, the writer is still closed and cleared, and errors from that are
		// swallowed too, so EndReport does not raise.
		try 
		{

			this.createEnd();
			this.writer.WriteLine("</table>");
			this.writer.WriteLine("</body>");
			this.writer.WriteLine("</html>");

			this.writer.Close();
			this.writer=null;
		}
		catch
		{
			try
			{
				if (writer!=null)
				{
					this.writer.Close();
				}
				this.writer=null;
			}
			catch
			{}
		}
	}

	private void createEnd()
	{
		this.writer.WriteLine("<tr valign=top class=foot >");
		// Index and lineTotal are the totals accumulated by the write calls since BeginReport.
		this.writer.WriteLine("<td colspan=4>File(s): "+this.Index+"&nbsp;&nbsp;&nbsp;&nbsp; ");
		this.writer.WriteLine(" Total Lines: "+this.lineTotal+" </td>");
		this.writer.WriteLine("</tr>");
	}

	private string getDisplayString(string path)
	{
		// Only the output file's name is shown, so 'out\Unit1.cs' gives 'Unit1.cs'.
		return System.IO.Path.GetFileName(path);
	}

	private string getGlobalPath(string path)
	{
		if (path==null)
		{
			return "";
		}

		// Example with rootDir 'C:\src': 'C:\src\lib\a.pas' loses the prefix, compared in lower
		// case, and then its leading separator, giving 'lib\a.pas'. The root itself is returned
		// unchanged, and null gives an empty string.
		if (path.ToLower().Equals(rootDir.ToLower()))
		{
			return path;
		}
		
		if (path.ToLower().StartsWith(rootDir.ToLower()))
		{
			path= path.Substring(rootDir.Length);
		}
		
		if (path.StartsWith("\\")||path.StartsWith("/"))
		{
			return path.Substring(1);
		}
		
		return path;
	}
}
