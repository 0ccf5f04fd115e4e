/*
 * Builds a set of HTML pages from XML rule files that map Delphi units, classes and members to C#,
 * plus one page mapping Delphi data types to C# types. GenerateAll walks each unit folder under
 * the rules directory, and LoadRuleFile turns each XML file into a DocEntry whose HtmlBody holds
 * that class's table, stored in the static unitEntries table under the lowercased unit name. Only
 * after every file is loaded does it write each unit index and each entry page, because WritePage
 * resolves the ancestor chain through FindEntry over that shared table. The top-level units index
 * comes after the unit indexes, since it links only units whose index page exists, and the data
 * type page comes last. The constructor must run before GenerateAll or FindEntry, because it
 * creates the static tables. MemberFilter stands apart and decides, from an expression node alone,
 * whether that node is filtered out.
 */
using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using System.Text;

/// <summary>
/// The state lives in static fields, so FindEntry can be called from DocEntry without an instance.
/// Creating a second builder wipes every entry already loaded.
/// </summary>
public  class RuleDocBuilder
{
	/// <summary>
	/// Rule XML files are read from here, one subfolder per unit, with DataType.xml at the top
	/// level. Paths are joined by plain concatenation, so this value is expected to end with a
	/// directory separator.
	/// </summary>
	public static readonly string RulesRootDirectory=ScriptTypeMapper.RulesDirectory;
	// The pages are written beside the rules folder: htmldoc/datatype.htm and htmldoc/rules/.
	public static readonly string HtmlRootDirectory=ScriptTypeMapper.BinDirectory+"htmldoc"+Path.DirectorySeparatorChar;
	/// <summary>
	/// Maps the lowercased unit name to an ArrayList of DocEntry. Entries stay in load order until
	/// WriteUnitIndex sorts them.
	/// </summary>
	private static Hashtable unitEntries;
	/// <summary>
	/// Unit folder names in their original case, used only for the top-level units index.
	/// </summary>
	private static ArrayList  unitNames;
	
	public RuleDocBuilder()
	{
		
		unitEntries=new Hashtable();
		unitNames=new ArrayList();
	}
	
	/// <summary>
	/// Only the immediate subfolders of the rules directory are units, and only *.xml files
	/// directly inside each one are read. A unit folder with no XML files still gets an empty list,
	/// so it later gets no index page.
	/// </summary>
	public void GenerateAll()
	{
		string path=RulesRootDirectory;
		string[] unitDirs=Directory.GetDirectories(path, "*");
		string unitName=null;
		string[] ruleFiles=null;
		foreach (string unitDir in unitDirs)
		{
			ruleFiles=Directory.GetFiles(unitDir,"*.xml");
			unitName=Path.GetFileName(unitDir);
			unitNames.Add(unitName);
			// If two folders differ only by case, the second replaces the first one's list under
			// the same key, while both names stay in unitNames.
			unitEntries[unitName.ToLower()]=new  ArrayList();
			foreach(string file in ruleFiles)
			{
			
				LoadRuleFile(unitName,Path.GetFileNameWithoutExtension(file));
			}
		}
		// The Hashtable key order is not defined, but nothing here depends on it because loading
		// is already complete. The key is lowercase, so each unit index folder and title use the
		// lowercased name.
		foreach(string unit in unitEntries.Keys)
		{
			
			this.WriteUnitIndex(unit);
			ArrayList entries=(ArrayList)unitEntries[unit];
			foreach(DocEntry entry in entries)
			{
				entry.WritePage();
			}
		}

		// This must follow the per-unit indexes, because a unit is listed only if its index.htm
		// already exists.
		this.WriteUnitsIndex();
		WriteDataTypePage();
		// This is shown even when some files failed, since those errors were reported or swallowed
		// earlier.
		MessageBox.Show("Over");
	}

	/// <summary>
	/// Writes rules/index.htm after deleting any old copy. An exception during writing is swallowed
	/// and can leave a partly written file.
	/// </summary>
	private void WriteUnitsIndex()
	{
		string url=DocEntry.RulesRootDirectory+"index.htm";
		FileInfo s=new FileInfo(url);
		if (s.Exists) s.Delete();
		try
		{
			StreamWriter f=s.CreateText();
			f.WriteLine("<html>"); 
			f.WriteLine(" <head>");
			f.WriteLine(" <meta http-equiv=\"Content-Type\" content=\"text/html;\">");  
			f.WriteLine(" <link rel=\"stylesheet\" href=\"../style.css\"> ");
			f.WriteLine(" <title> Units</title>");
			f.WriteLine(" </head> ");
			f.WriteLine(" <body> ");
			f.WriteLine(" <script language=javascript src=\"../js/header.js\"></script>" );
			f.WriteLine(" <h1> Units list </h1><BR>");

			f.WriteLine("<P>Delphi2CS does not guarantee that the generated C# codes work fine, because many of the VCL components and objects do not have the corresponding components in .NET. ");

			f.WriteLine("<div><TABLE class=\"firsttable\" CELLSPACING=0 border=1>");
			f.WriteLine("<TR class=\"attrhdr\" > <TD nowrap>Unit </TD><TD nowrap> comments </TD></TR>");
			// Sorts with the default string comparer on the original-case folder names.
			unitNames.Sort();
			foreach(string unit in unitNames)
			{
				// A unit gets a row only when WriteUnitIndex produced its page, which means the
				// unit had at least one entry. Links are relative to the rules folder.
				if (File.Exists(DocEntry.RulesRootDirectory+unit+Path.DirectorySeparatorChar+"index.htm") )
				{
					f.WriteLine("<tr class=\"inc_con\"><td nowrap>");
					f.Write("<A HREF="+unit+"/index.htm>"+unit+"</A>");
					f.WriteLine("</td><td>&nbsp;</td></tr>");
				}
			}
			f.WriteLine("</TABLE></DIV>");
			f.WriteLine("<script language=javascript src=\"../js/footer.js\"></script>");
			f.WriteLine(" </body>");
			f.WriteLine(" </html> ");
			f.Close();
		}
		catch
		{}
		
	}
	/// <summary>
	/// The unit argument is the lowercased key from unitEntries. If the unit has no entries, the
	/// method returns before anything is written.
	/// </summary>
	private void WriteUnitIndex(string unit)
	{
		ArrayList alist=(ArrayList)unitEntries[unit];
		if (alist!=null && alist.Count>0)
		{
			try
			{
				// Sorting uses DocEntry.CompareTo, so entries are ordered by name without regard
				// to case. If a comparison throws, the error is swallowed and the list is written
				// in whatever order it was left.
				alist.Sort();
			}
			catch (Exception )
			{
				
			}
		}
		else
		{
			return;
		}
		string path=DocEntry.RulesRootDirectory+unit ;
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		string url=path+Path.DirectorySeparatorChar+"index.htm";
		FileInfo s=new FileInfo(url);
		if (s.Exists) s.Delete();
		try
		{
			StreamWriter f=s.CreateText();
			f.WriteLine("<html>"); 
			f.WriteLine(" <head>");
			f.WriteLine(" <meta http-equiv=\"Content-Type\" content=\"text/html;\">");  
			f.WriteLine(" <link rel=\"stylesheet\" href=\"../../style.css\"> ");
			f.WriteLine(" <title> Unit: "+unit+"</title>");
			f.WriteLine(" </head> ");
			f.WriteLine(" <body> ");
			f.WriteLine(" <script language=javascript src=\"../../js/header.js\"></script>" );
			f.WriteLine(" <h1> Unit "+unit+" </h1><BR><BR>");
			f.WriteLine("<div><TABLE class=\"firsttable\" CELLSPACING=0 border=1>");
			f.WriteLine("<TR class=\"attrhdr\" > <TD nowrap>VCL Object and Component</TD>");
			f.WriteLine("<TD nowrap>.NET</TD></TR>");
			foreach(DocEntry d2cs in alist)
			{
				// An entry named after its own unit is left out of this table, although
				// GenerateAll still writes its page.
				if (!d2cs.EntryName.ToLower().Equals(d2cs.UnitName.ToLower()))
				{
		
					f.WriteLine("<tr class=\"inc_con\"><td nowrap>");
					// The entry named "unit" holds the unit's routines, so its link text is
					// "Routines" rather than the file name.
					if (d2cs.EntryName.ToLower().Equals("unit"))
					{
						f.Write("<A HREF="+d2cs.EntryName+".htm>Routines</A>");
		
					}
					else
					{
						f.Write("<A HREF="+d2cs.EntryName+".htm>"+d2cs.EntryName+"</A>");
					}
					f.WriteLine("</td> <td nowrap>");
		
					// Entries whose class has no C# name get an empty cell.
					if (d2cs.CSharpName!=null)
					{
						f.Write(d2cs.CSharpName);
					}
					else
					{
						f.Write("");
					}
					f.WriteLine("</td></tr>");
				}
			}
			f.WriteLine("</TABLE></DIV>");
			f.WriteLine("<script language=javascript src=\"../../js/footer.js\"></script>");
			f.WriteLine(" </body>");
			f.WriteLine(" </html> ");
			f.Close();
		}
		catch
		{}
	}

	/// <summary>
	/// Reads DataType.xml and writes htmldoc/datatype.htm as a two-column table of Delphi and C#
	/// type names.
	/// </summary>
	private static void WriteDataTypePage()
	{
		string path=RulesRootDirectory+"DataType.xml";
		try
		{
			if (File.Exists(path)) 
			{ 
				XmlDocument doc=new XmlDocument();
				// With no resolver, external DTDs and entities referenced by the file are not
				// fetched.
				doc.XmlResolver=null;
				doc.Load(path);
				XmlNode root=doc.DocumentElement;
				StringBuilder output=new StringBuilder();
				// The whole page, including the file write, depends on this check. A root with no
				// children leaves any existing datatype.htm untouched.
				if (root.HasChildNodes)
				{
					output.Append("<BR><div><TABLE class=\"firsttable\" CELLSPACING=0 border=1>\r\n");
					output.Append("<TR class=\"attrhdr\" > <TD nowrap>Delphi DataType </TD>\r\n");
					output.Append("<TD nowrap>C# datatype</TD></TR>\r\n");
					// The "//" path searches the whole document, not just below the root. Each DT
					// needs both d and c attributes; a missing one throws before the old page is
					// deleted, so the previous file survives.
					XmlNodeList dataTypes=root.SelectNodes("//DTS/DT");
					if (dataTypes!=null && dataTypes.Count>0)
					{
						foreach(XmlNode dataType in dataTypes)
						{
							output.Append("<tr class=\"inc_con\"><td nowrap>\r\n");
							output.Append(dataType.Attributes["d"].Value);
							output.Append("</td> <td>\r\n");
							output.Append(dataType.Attributes["c"].Value);
							output.Append("</td></tr>\r\n");
						}
					}
					

				output.Append("</TABLE></div>");
				
				// This page sits directly in htmldoc, so its stylesheet and script paths have no
				// "../" prefix.
				FileInfo s=new FileInfo(HtmlRootDirectory+"datatype.htm");
				if (s.Exists) s.Delete();
				StreamWriter sw=s.CreateText();
				sw.WriteLine("<html>"); 
				sw.WriteLine(" <head>");
				sw.WriteLine(" <meta http-equiv=\"Content-Type\" content=\"text/html;\">");  
				sw.WriteLine(" <link rel=\"stylesheet\" href=\"style.css\"> ");
				sw.WriteLine(" <title>Delphi Data Type to C# Data Type </title> ");
				sw.WriteLine(" </head>");
				sw.WriteLine("<script language=javascript src=\"js/header.js\"></script>" );
				sw.WriteLine(" <h1>Delphi Data Type to C# Data Type </h1> ");
				sw.WriteLine(output.ToString());
				sw.WriteLine("<script language=javascript src=\"js/footer.js\"></script>");
				sw.WriteLine(" </body>");
				sw.WriteLine(" </html> ");
				sw.Close();

				}
			}
		}
		catch(Exception ex)
		{
			// Errors here go to the console, unlike LoadRuleFile, which shows a message box.
			Console.WriteLine(ex.ToString());
		}
	}

	/// <summary>
	/// The class name is the file name without its extension. Errors are shown in a message box for
	/// that file, and GenerateAll then goes on to the next file.
	/// </summary>
	private static void LoadRuleFile(string unit,string className)
	{
		string url=RulesRootDirectory+unit+Path.DirectorySeparatorChar+className+".xml";
		try
		{
			ReflectedClass typeInfo=null;
			if (File.Exists(url)) 
			{
				XmlDocument doc=new XmlDocument();
				doc.XmlResolver=null;
				doc.Load(url);
				XmlNode root=doc.DocumentElement;
				// The entry is registered before any content is read. A file with an empty root
				// still gets a page with an empty body, and an exception partway through leaves
				// the entry with a partial HtmlBody.
				DocEntry d2cs=new DocEntry(unit,className);
				((ArrayList)unitEntries[unit.ToLower()]).Add(d2cs);
				if (root.HasChildNodes)
				{
					// Both lookups search the whole document and take the first match.
					XmlNode classNode=root.SelectSingleNode("//OBJECT");
					XmlNode d=root.SelectSingleNode("//DESC");
					if (d!=null)
					{
						d2cs.Summary=d.InnerText;
					}
					// Opens a three-column table (Delphi, C#, Supported). The sections below add
					// rows to it, and it is closed after the events.
					d2cs.HtmlBody.Append("<BR><div><TABLE class=\"firsttable\" CELLSPACING=0 border=1>\r\n");
					d2cs.HtmlBody.Append("<TR class=\"attrhdr\" > <TD nowrap>Delphi </TD>\r\n");
					d2cs.HtmlBody.Append("<TD nowrap>C#.NET</TD> <TD> Supported </td></TR>\r\n");
					// The "unit" file gets no class row, and typeInfo stays null for it, so its
					// members count as supported only through their own "c".
					if (!className.ToLower().Equals("unit"))
					{
						d2cs.HtmlBody.Append("<TR class=\"inc_con\" > <TD nowrap>\r\n");
						d2cs.HtmlBody.Append(className).Append("</TD><TD nowrap>\r\n");
						if (classNode!=null)
						{
							
							// An empty "c" attribute counts the same as a missing one and marks
							// the class unsupported. In that case no type info is resolved, so typeInfo
							// stays null and members can only be supported through their own "c".
							if (classNode.Attributes["c"]!=null && classNode.Attributes["c"].Value!="")
							{
								d2cs.CSharpName=classNode.Attributes["c"].Value;
								if (d2cs.CSharpName!=null)
								{
									// typeInfo lets members with no "c" of their own be marked
									// supported when the resolved C# type has a member with the
									// same Delphi name.
									typeInfo=TypeInfoRegistry.ResolveTypeInfo(d2cs.CSharpName);
								}
								
								d2cs.HtmlBody.Append(d2cs.CSharpName).Append("</TD> <TD> Yes </td> </TR>\r\n");
							}
							else
							{
								d2cs.HtmlBody.Append("</TD> <TD> No </td> </TR>\r\n");
							}
							if (classNode.Attributes["d"]!=null)
							{
								d2cs.DelphiDescription=classNode.Attributes["d"].Value;
							}
						}
					}
				

					//Properties

					XmlNodeList ps=root.SelectNodes("//PROPERTIES/p");
					// The section header is written only when at least one p exists. For each row,
					// a non-empty "c" gives "Yes" with that name; otherwise it is "Yes" with the
					// Delphi name if typeInfo has that member, and "No" with an empty cell if not.
					if (ps!=null && ps.Count>0)
					{
						d2cs.HtmlBody.Append("<tr class=\"inc_hd\"><TD colspan=3  nowrap>Properties </TD></TR>");
						foreach(XmlNode p in ps)
						{
							// Every p must carry a "d" attribute. A missing one throws, and the
							// catch below reports it for the whole file.
							if (p.Attributes["c"]!=null && p.Attributes["c"].Value!="")
							{
								d2cs.HtmlBody.Append("<tr class=\"inc_con\"><td nowrap>\r\n");
								d2cs.HtmlBody.Append(p.Attributes["d"].Value);
								d2cs.HtmlBody.Append("</td> <td>\r\n");
								d2cs.HtmlBody.Append(p.Attributes["c"].Value);
								d2cs.HtmlBody.Append("</td><td>Yes</td> </tr>\r\n");
							}
							else
							{
								d2cs.HtmlBody.Append("<tr class=\"inc_con\"><td nowrap>\r\n");
								d2cs.HtmlBody.Append(p.Attributes["d"].Value);
								d2cs.HtmlBody.Append("</td> <td>\r\n");
								// For example, d="Caption" with no "c", on a class whose type info
								// has a member Caption, yields the row Caption | Caption | Yes.
								if (typeInfo!=null && typeInfo.HasMember(p.Attributes["d"].Value))
								{
									d2cs.HtmlBody.Append(p.Attributes["d"].Value);
									d2cs.HtmlBody.Append("</td><td>Yes</td> </tr>\r\n");
								}
								else
								{
									d2cs.HtmlBody.Append(""); 
									d2cs.HtmlBody.Append("</td><td>No</td> </tr>\r\n");
								}
							}
						}
					}
					//Fields

					ps=root.SelectNodes("//FIELDS/f");
					// Fields follow the same three-way rule as properties.
					if (ps!=null && ps.Count>0)
					{
						d2cs.HtmlBody.Append("<tr class=\"inc_hd\"><TD colspan=3  nowrap>Fields </TD></TR>");
						foreach(XmlNode p in ps)
						{
							if (p.Attributes["c"]!=null && p.Attributes["c"].Value!="")
							{
								d2cs.HtmlBody.Append("<tr class=\"inc_con\"><td nowrap>\r\n");
								d2cs.HtmlBody.Append(p.Attributes["d"].Value);
								d2cs.HtmlBody.Append("</td> <td>");
								d2cs.HtmlBody.Append(p.Attributes["c"].Value);
								d2cs.HtmlBody.Append("</td><td>Yes</td> </tr>\r\n");
							}
							else
							{
								d2cs.HtmlBody.Append("<tr class=\"inc_con\"><td nowrap>\r\n");
								d2cs.HtmlBody.Append(p.Attributes["d"].Value);
								d2cs.HtmlBody.Append("</td> <td>");
								if (typeInfo!=null && typeInfo.HasMember(p.Attributes["d"].Value))
								{
									d2cs.HtmlBody.Append(p.Attributes["d"].Value);
									d2cs.HtmlBody.Append("</td><td>Yes</td> </tr>\r\n");
								}
								else
								{
									d2cs.HtmlBody.Append(""); 
									d2cs.HtmlBody.Append("</td><td>No</td> </tr>\r\n");
								}
							}
						}
					}
					//Methods
					ps=root.SelectNodes("//METHODS/m");
					// Methods follow the same three-way rule as properties.
					if (ps!=null && ps.Count>0)
					{
						d2cs.HtmlBody.Append("<tr class=\"inc_hd\"><TD colspan=3  nowrap>Methods </TD></TR>");
						foreach(XmlNode p in ps)
						{
							if (p.Attributes["c"]!=null && p.Attributes["c"].Value!="")
							{
								d2cs.HtmlBody.Append("<tr class=\"inc_con\"><td nowrap>\r\n");
								d2cs.HtmlBody.Append(p.Attributes["d"].Value);
								d2cs.HtmlBody.Append("</td> <td>");
								d2cs.HtmlBody.Append(p.Attributes["c"].Value);
								d2cs.HtmlBody.Append("</td><td>Yes</td> </tr>\r\n");
							}
							else
							{
								d2cs.HtmlBody.Append("<tr class=\"inc_con\"><td nowrap>\r\n");
								d2cs.HtmlBody.Append(p.Attributes["d"].Value);
								d2cs.HtmlBody.Append("</td> <td>");
								if (typeInfo!=null && typeInfo.HasMember(p.Attributes["d"].Value))
								{
									d2cs.HtmlBody.Append(p.Attributes["d"].Value);
									d2cs.HtmlBody.Append("</td><td>Yes</td> </tr>\r\n");
								}
								else
								{
									d2cs.HtmlBody.Append(""); 
									d2cs.HtmlBody.Append("</td><td>No</td> </tr>\r\n");
								}
							}
						}
					}
					//Events
					ps=root.SelectNodes("//EVENTS/e");
					// Events follow the same three-way rule as properties.
					if (ps!=null && ps.Count>0)
					{
						d2cs.HtmlBody.Append("<tr class=\"inc_hd\"><TD colspan=3  nowrap>Events </TD></TR>");
						foreach(XmlNode p in ps)
						{
							if (p.Attributes["c"]!=null && p.Attributes["c"].Value!="")
							{
								d2cs.HtmlBody.Append("<tr class=\"inc_con\"><td nowrap>\r\n");
								d2cs.HtmlBody.Append(p.Attributes["d"].Value);
								d2cs.HtmlBody.Append("</td> <td>");
								d2cs.HtmlBody.Append(p.Attributes["c"].Value);
								d2cs.HtmlBody.Append("</td><td>Yes</td> </tr>\r\n");
							}
							else
							{
								d2cs.HtmlBody.Append("<tr class=\"inc_con\"><td nowrap>\r\n");
								d2cs.HtmlBody.Append(p.Attributes["d"].Value);
								d2cs.HtmlBody.Append("</td> <td>");
								if (typeInfo!=null && typeInfo.HasMember(p.Attributes["d"].Value))
								{
									d2cs.HtmlBody.Append(p.Attributes["d"].Value);
									d2cs.HtmlBody.Append("</td><td>Yes</td> </tr>\r\n");
								}
								else
								{
									d2cs.HtmlBody.Append(""); 
									d2cs.HtmlBody.Append("</td><td>No</td> </tr>\r\n");
								}
							}
						}
					}
		

					// The table ends here. EXTENDS is parsed afterward and adds no HTML; it only
					// fills Ancestors.
					d2cs.HtmlBody.Append("</TABLE></div>");
					//extends
					ps=root.SelectNodes("//EXTENDS/i");
					if (ps!=null && ps.Count>0)
					{
						foreach(XmlNode p in ps)
						{
							if (p.Attributes["n"]!=null)
							{
								d2cs.Ancestors.Add(p.Attributes["n"].Value);
							}
						}
					}
				}
			}
		}
		catch(Exception ex)
		{
			MessageBox.Show(ex.ToString());
		}
	}


	/// <summary>
	/// Matching ignores case on both unit and entry name and returns the first match in list order.
	/// A null argument throws on ToLower.
	/// </summary>
	public static DocEntry FindEntry(string unit,string delphiClassName)
	{
		unit=unit.ToLower();
		delphiClassName=delphiClassName.ToLower();
		ArrayList alist=(ArrayList)unitEntries[unit];
		// A unit that was never loaded yields null rather than an error.
		if (alist==null) return null;
		
		foreach (DocEntry d2cs in alist)
		{
			if (d2cs.EntryName.ToLower().Equals(delphiClassName))
			{
				return d2cs;
			}
		}
		return null;
	}

}

/// <summary>
/// Represents one rule file's page. Instances sort by EntryName without regard to case.
/// </summary>
public class DocEntry:IComparable
{
	/// <summary>
	/// Resolves to htmldoc/rules/; every unit folder and entry page is written below it.
	/// </summary>
	public static readonly string RulesRootDirectory=RuleDocBuilder.HtmlRootDirectory+"rules"+Path.DirectorySeparatorChar;

	public string RelativePath;
	public string DelphiDescription;
	public string CSharpName; 
	public string Tag;
	public string UnitName;
	public string EntryName;
	public ArrayList Ancestors;
	public string Summary;
	/// <summary>
	/// Filled by LoadRuleFile and written verbatim by WritePage.
	/// </summary>
	public StringBuilder HtmlBody;
	/// <summary>
	/// Called by ArrayList.Sort in WriteUnitIndex. Passing anything other than a DocEntry throws
	/// InvalidCastException.
	/// </summary>
	public int CompareTo(object obj)
	{
		DocEntry other=(DocEntry)obj;
		return this.EntryName.ToLower().CompareTo(other.EntryName.ToLower());
	}
	

	public DocEntry(string unit,string name)
	{
		// Uses a forward slash because this is a link, relative to the rules folder. Pages inside
		// rules/<unit>/ therefore prefix it with "../".
		this.RelativePath=unit+"/"+name+".htm";
		this.UnitName=unit;
		this.EntryName=name;
		this.DelphiDescription=null;
		this.CSharpName=null;
		this.Summary=null;
		
		Ancestors=new ArrayList();
		HtmlBody=new StringBuilder();
	}
	
	/// <summary>
	/// Prepends ancestors to list by following the first Ancestors name from entry to entry, so the
	/// list ends with the root ancestor first and the direct parent last. For example, if TC
	/// extends TB and TB extends TA, the list becomes [TA, TB].
	/// </summary>
	public void ResolveAncestors(ArrayList  list)
	{
		string ancestorClass=null;
		string ancestorUnit=null;
		if (Ancestors.Count>0)
		{
			ancestorClass=Ancestors[0].ToString();
			ancestorUnit=null;
			// Only names starting with "D2CS." are followed; any other name ends the chain.
			if (ancestorClass.StartsWith("D2CS."))
			{
				// For example, "D2CS.X.Y.TFoo" gives class TFoo in unit Y. "D2CS.TFoo" gives unit
				// "D2CS", because LastIndexOf returns -1 and Substring(0) keeps the whole string.
				int pos=ancestorClass.LastIndexOf(".");
				string packageName=ancestorClass.Substring(0,pos);
				ancestorClass=ancestorClass.Substring(pos+1);
				pos=packageName.LastIndexOf(".");
				ancestorUnit=packageName.Substring(pos+1);
				if (ancestorUnit==null) 
				{
					MessageBox.Show("Error "+Ancestors[0].ToString());
					return ; 
				}
				
				DocEntry ancestor=RuleDocBuilder.FindEntry(ancestorUnit,ancestorClass.ToLower());
				// An entry that names itself as its ancestor ends the chain here instead of
				// recursing.
				if (ancestor!=null && ancestor!=this)
				{
					list.Insert(0,ancestor);
					ancestor.ResolveAncestors(list);
					return;
				}
				return ;
			}
			
			return;
		}
	}
	/// <summary>
	/// Writes rules/&lt;UnitName&gt;/&lt;EntryName&gt;.htm using the unit name as loaded, and
	/// creates the folder if needed. Any old copy is deleted first, and write errors are swallowed.
	/// </summary>
	public void WritePage()
	{
		string path=DocEntry.RulesRootDirectory+this.UnitName;
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		string  url=path+Path.DirectorySeparatorChar+this.EntryName+".htm";
		FileInfo s=new FileInfo(url);
		if (s.Exists) s.Delete();
		try
		{
			StreamWriter f=s.CreateText();
			f.WriteLine("<html>"); 
			f.WriteLine(" <head>");
			f.WriteLine(" <meta http-equiv=\"Content-Type\" content=\"text/html;\">");  
			f.WriteLine(" <link rel=\"stylesheet\" href=\"../../style.css\"> ");
			// The "unit" entry is titled as the unit's routines and later gets no bold line for
			// its own name.
			if (this.EntryName.ToLower().Equals("unit"))
			{
				f.WriteLine(" <title> "+this.UnitName+" Routines</title>");
				
			}
			else
			{
				f.WriteLine(" <title> "+this.EntryName+"</title>");
			
			}
			f.WriteLine(" </head> ");
			f.WriteLine(" <body> ");
			f.WriteLine(" <script language=javascript src=\"../../js/header.js\"></script>" );
			if (this.EntryName.ToLower().Equals("unit"))
			{
				f.WriteLine(" <h1> "+this.UnitName+" Routines </h1><BR>");
			}
			else
			{
				f.WriteLine(" <h1> "+this.EntryName+" supported list</h1><BR>");
			}
			if (this.Summary!=null)
			{
				// Summary comes from the DESC text unescaped, so any markup in it renders as HTML.
				f.WriteLine("<p>"+this.Summary+"</p>");
			}
			ArrayList list=new  ArrayList();
			// The chain is resolved at write time, which is why every rule file must be loaded
			// before any page is written.
			this.ResolveAncestors(list);
			int i=0;
			f.WriteLine("<P>");
			foreach(DocEntry ancestor in list)
			{
				// Each ancestor level is indented three more &nbsp; than the one before. The
				// current class is indented one level past the last ancestor. For example, with
				// two ancestors it gets 6 &nbsp;.
				f.WriteLine(this.Indent(i)+"<A HREF=\"../"+ancestor.RelativePath+"\">"+ancestor.EntryName+"</A><BR>");
				i++;
			}
			if (!this.EntryName.ToLower().Equals("unit"))
			{
				f.WriteLine(this.Indent(i)+"<B>"+this.EntryName+"</B><BR><BR>");
			}
			f.WriteLine("</P>");
			f.WriteLine(HtmlBody.ToString());
			f.WriteLine("<script language=javascript src=\"../../js/footer.js\"></script>");
			f.WriteLine(" </body>");
			f.WriteLine(" </html> ");
			f.Close();
		}
		catch
		{}
	}
	/// <summary>
	/// A count of zero or less returns an empty string.
	/// </summary>
	private string Indent(int times)
	{
		// times=2 gives 6 repetitions of "&nbsp;".
		int spaces=times*3;
		string  output="";
		for(int i=0;i<spaces;i++)
		{
			output+="&nbsp;";
		}
		return output;
	}

}

/// <summary>
/// Nothing in the page builder refers to this class.
/// </summary>
public class MemberFilter
{
	public MemberFilter()
	{
	}
	/// <summary>
	/// Literals and nodes that have a declaration are filtered out. Otherwise a node is filtered
	/// out only when its whole text is one parenthesized group.
	/// </summary>
	public static bool IsFilteredOut(ExprNode node)
	{
		if (node.isLiteral)	return true;
		if (node.GetDeclaration()!=null) return true;

		string value=node.GetText();
		// For example, "(a)" has its first ")" at index 2, which is the last index, so it returns
		// true. "(a)+(b)" has its first ")" at index 2 of 7 characters, so it returns false.
		if (value.StartsWith("(") && value.EndsWith(")"))
		{
			int firstBracketPos=value.IndexOf(")");
			if (firstBracketPos!=-1 && firstBracketPos!=value.Length-1)
			{
				return false;
			}
			return true;
		}
		return false;
	}
}
