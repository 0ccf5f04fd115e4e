/*
 * Drives the conversion of a source project into a C# project. Convert runs in a fixed order: it
 * reads the options, parses the main unit's types, and snapshots and sorts the registered unit
 * keys. It then runs ParseVars, ToCSharp and GenerateCS across the units, and each phase finishes
 * for every unit before the next one starts. After that it writes the HTML report and the .csproj
 * file, and only then does Cleanup release the units and lists, because both writers read them.
 * Units and form resources are kept in hashtables keyed by lower-cased names, and progress is
 * shown through the ProgressForm given to the constructor.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Collections;
using System.Windows.Forms;

/// <summary>
/// Converts a Delphi project and the units it uses into a C# project.
/// </summary>
public class ProjectConverter
{
	public const string SmallIndent = "    ";
	public const string LargeIndent = "        ";
	public const string ClassIndent = "    ";
	public const string MethodIndent = "        ";
	public const string BodyIndent = "        ";

	/// <summary>
	/// Constructor
	/// </summary>
	public ProjectConverter(string src,string dst, delphi2cs.gui.process view)
	{
		AssemblyRefs = new ArrayList();
		SourceFiles = new ArrayList();
		EmbeddedResources = new Hashtable();

	    PendingName = null;

		// AssemblyRefs has to exist before this call, which adds to it.
		AddXmlAssembly();

		SourcePath = System.IO.Path.GetFullPath(src);
		conditionals = null;
		ProgressForm = view;
		ProgressTotal = 0;
		logWriter = null;
		ProjectName = System.IO.Path.GetFileNameWithoutExtension(src);
	
		// The destination folder is created when missing; both directories then get a trailing
		// separator and are lower-cased, so file names can be appended to them directly.
		if(false == System.IO.Directory.Exists(dst))
			System.IO.Directory.CreateDirectory(dst);

		OutputDirectory = System.IO.Path.GetFullPath(dst) ;
		if(!OutputDirectory.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
			OutputDirectory +=  System.IO.Path.DirectorySeparatorChar;

		// SourceDirectory comes from src as given, not from the full path computed above.
		SourceDirectory = System.IO.Path.GetDirectoryName(src);
		if(!SourceDirectory.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
			SourceDirectory +=  System.IO.Path.DirectorySeparatorChar;

		OutputDirectory = OutputDirectory.ToLower();
		SourceDirectory = SourceDirectory.ToLower();
	}

	#region construction
	/// <summary>
	/// Parsing *.pas file
	/// </summary>
	public void Convert()
	{
		OpenLog();

		// Replaces the last three characters of the source path with "dof", so "proj.dpr" becomes
		// "proj.dof".
		optionsPath = SourcePath.Substring(0,SourcePath.Length-3) + "dof";

		LoadProj();

		mainUnit = new SourceUnit(this,SourcePath);
		try
		{
			mainUnit.ParseTypes();//解析语句 并创建成块 但暂无具体相联语句

			// The progress bar maximum is taken from ProgressTotal after the main unit's types
			// have been parsed.
			ProgressForm.Apply(delegate{ ProgressForm.procBar.Maximum = ProgressTotal; });

			if(null != units)
			{
				// The keys are copied only once, here, so units registered after this point are
				// not visited by the three phases; sorting the lower-cased keys makes the phase
				// order alphabetical.
				sortedUnitKeys = new ArrayList();
				string[] keys = new string[units.Keys.Count];
				units.Keys.CopyTo(keys,0);
				foreach(string item in keys)
				{
					sortedUnitKeys.Add(item.ToLower());
				}
				sortedUnitKeys.Sort();
			}

			this.ParseVariables();//具体化语句块结构
			this.ConvertUnits();
			this.GenerateUnits();
		}
		catch(System.Exception e)
		{
			// An error in any phase stops the remaining phases, but the report, the project file
			// and the cleanup below still run.
			ErrorReporter.ReportError(e.Message);
		}
		try
		{
			this.WriteIndex();

			this.WriteProject();

			this.Cleanup();
		}
		catch (System.Exception e)
		{
			Console.WriteLine(e.ToString());
		}

		// The dialog is switched to its finished state whether or not the phases failed.
		ProgressForm.Apply(delegate{
		ProgressForm.Title.Text = "Done ";
		ProgressForm.bnClose.Text = "Close";
		ProgressForm.procBar.Value = ProgressForm.procBar.Maximum;
		ProgressForm.Cursor = Cursors.Default;
		ProgressForm.bnView.Enabled = true;
		ProgressForm.Refresh();
		});

		EndLog();
	}

	#endregion

	/// <summary>
	/// 加载工程配置文件
	/// 获取条件变量
	/// </summary>
	void LoadProj()
	{
		System.IO.FileInfo file = new System.IO.FileInfo(optionsPath);

		// Without an options file, conditionals stays null and the Debug configuration gets no
		// DefineConstants line.
		if(false == file.Exists)
			return;

        System.IO.StreamReader stream = new System.IO.StreamReader(file.OpenRead(), System.Text.Encoding.Default);
		string line = null;
		// Lines are read in the system default encoding. UnitAliases lines are skipped, and each
		// Conditionals line overwrites the one before, so the last one wins.
		while((line=stream.ReadLine())!=null)
		{
			//ignore [UnitAliases]
			if(line.StartsWith("UnitAliases="))
			{
			}
			else if(line.StartsWith("Conditionals="))
			 {
			     SetConditionals(line);
			 }
		}
		stream.Close();
	}

	/// <summary>
	/// /* 添加条件变量
	/// *  
	/// */
	/// </summary>
	/// <param name="line"></param>
	void SetConditionals(string line)
	{
		line = line.Trim();

		// Example: "Conditionals=DEBUG;TRACE " becomes "DEBUG;TRACE" after trimming and removing
		// the prefix.
		line = line.Substring("Conditionals=".Length);
		
		conditionals = line;
	}

	#region Output
	/// <summary>
	/// Write Project
	/// </summary>
	void WriteProject()
	{
		string filename = OutputDirectory+ System.IO.Path.DirectorySeparatorChar + System.IO.Path.GetFileNameWithoutExtension(SourcePath) + ".csproj";
		string outnamespace =  mainUnit.getName();
        StringBuilder stream = new StringBuilder();
		
		stream.Append("<VisualStudioProject>").Append("\r\n");
		stream.Append("<CSHARP>").Append("\r\n");
		stream.Append("<Build>").Append("\r\n");
		stream.Append("<Settings ").Append("\r\n");
		stream.Append("    ApplicationIcon = \"\" ").Append("\r\n");
		stream.Append("    AssemblyKeyContainerName = \"\" ").Append("\r\n");
		stream.Append("    AssemblyName = \"").Append(outnamespace).Append("\" ").Append("\r\n");
		stream.Append("    AssemblyOriginatorKeyFile = \"\" ").Append("\r\n");
		stream.Append("    DefaultClientScript = \"JScript\" ").Append("\r\n");
		stream.Append("    DefaultHTMLPageLayout = \"Grid\" ").Append("\r\n");
		stream.Append("    DefaultTargetSchema = \"IE50\" ").Append("\r\n");
		stream.Append("    DelaySign = \"false\" ").Append("\r\n");
		stream.Append("    RootNamespace = \"").Append(outnamespace).Append("\" \r\n");
		// A main unit of type "program" becomes a WinExe whose startup object is the Unit class in
		// the output namespace; anything else becomes a Library with no startup object.
		if(mainUnit.getType().Equals("program"))
		{
			stream.Append("    OutputType = \"").Append("WinExe").Append("\" \r\n");
			stream.Append("    StartupObject = \"").Append(outnamespace).Append(".Unit\" \r\n");
		}
		else
		{
			stream.Append("    OutputType = \"").Append("Library").Append("\" \r\n");
			stream.Append("    StartupObject = \"\" \r\n");
		}
		stream.Append(">\r\n");

		stream.Append("    <Config").Append("\r\n");
		stream.Append("        Name = \"Debug\"").Append("\r\n");
		stream.Append("        DebugSymbols =\"true\"").Append("\r\n");
		stream.Append("        DefineDebug = \"true\"").Append("\r\n");
		stream.Append("        DefineTrace = \"true\"").Append("\r\n");
		stream.Append("        OutputPath = \"bin\\\"").Append("\r\n");
		// Only the Debug configuration carries the options-file conditionals; Release always gets
		// the fixed constant below.
		if(conditionals!=null)
			stream.Append("        DefineConstants = \""+conditionals+"\"").Append("\r\n");
		stream.Append("        StartArguments = \"\"").Append("\r\n");
		stream.Append("        />").Append("\r\n");

		stream.Append("    <Config").Append("\r\n");
		stream.Append("        Name = \"Release\"").Append("\r\n");
		stream.Append("        DebugSymbols = \"false\"").Append("\r\n");
		stream.Append("        DefineDebug = \"false\"").Append("\r\n");
		stream.Append("        DefineTrace = \"true\"").Append("\r\n");
		stream.Append("        OutputPath = \"bin\\\"").Append("\r\n");
		stream.Append("        DefineConstants = \"Win32 = true\"").Append("\r\n");
		stream.Append("        StartArguments = \"\"").Append("\r\n");
		stream.Append("        />").Append("\r\n");

		stream.Append("</Settings>").Append("\r\n");

		stream.Append("<References>").Append("\r\n");
		stream.Append("<Reference ").Append("\r\n");
		stream.Append("         Name = \"System\"\r\n");
		stream.Append("         AssemblyName =\"System\"\r\n");
		stream.Append(" />\r\n");

		//other libraries
		string varAssemblyName = null;
		
		// Every collected assembly except mscorlib becomes a reference, and a HintPath with its
		// load location is added only when its name starts with neither "System." nor
		// "Microsoft.".
		foreach(Assembly ass in AssemblyRefs)
		{
			varAssemblyName =ass.GetName(true).Name;
			if(!varAssemblyName.Equals("mscorlib"))
			{
				stream.Append("<Reference ").Append("\r\n");
				stream.Append("         Name = \"").Append(varAssemblyName).Append("\"\r\n");
				stream.Append("         AssemblyName =\"").Append(varAssemblyName).Append("\"\r\n");
				if((!varAssemblyName.StartsWith("System."))&&(!varAssemblyName.StartsWith("Microsoft.")))
				{
					stream.Append("         HintPath=\"").Append(ass.Location).Append("\"\r\n");
				}
				stream.Append(" />\r\n");
			}
		}
		stream.Append("</References>").Append("\r\n");
		
		stream.Append("</Build>").Append("\r\n");

		stream.Append("<Files>").Append("\r\n");
		stream.Append("<Include>").Append("\r\n");

		if(null!= SourceFiles)
		{
			foreach(string UnitName in SourceFiles){
				stream.Append("<File \r\n");
				stream.Append("       RelPath = \"").Append(UnitName).Append("\"\r\n");
				stream.Append("       SubType = \"Code\"\r\n");
				stream.Append("       BuildAction = \"Compile\"\r\n");
				stream.Append("/> ").Append("\r\n");
			}
		}
		if( null!=EmbeddedResources )
        {
            // Each embedded resource is listed with DependentUpon set to the value stored under
            // its key.
            foreach ( string item in EmbeddedResources.Keys )
			{
				stream.Append("<File \r\n");
				stream.Append("       RelPath = \"").Append(item).Append("\"\r\n");
				stream.Append("       DependentUpon = \"" + EmbeddedResources[item].ToString() + "\"\r\n"); 
				stream.Append("       BuildAction = \"EmbeddedResource\"\r\n");
				stream.Append("/> ").Append("\r\n");
			}
		}
		//预览网页
		stream.Append("<File \r\n");
		stream.Append("       RelPath = \"_delphi2cs.htm\"\r\n");
		stream.Append("       BuildAction = \"None\"\r\n");
		stream.Append("       SubType = \"Preview\"\r\n");
		stream.Append("/> ").Append("\r\n");
		stream.Append("</Include>").Append("\r\n");
		stream.Append("</Files>").Append("\r\n");

		stream.Append("</CSHARP>").Append("\r\n");
		stream.Append("</VisualStudioProject>").Append("\r\n");
		
		// An existing project file is deleted and rewritten; any I/O error here is swallowed and
		// no progress line is added.
		try
		{
			filename = System.IO.Path.GetFullPath(filename);
			System.IO.FileInfo scsFile = new System.IO.FileInfo(filename);
		
			if(scsFile.Exists)
				scsFile.Delete();
			System.IO.StreamWriter fp = scsFile.CreateText();
			fp.Write(stream.ToString());
			fp.Close();
			//
			ProgressForm.Apply(delegate{
			ProgressForm.Title.Text = "Creating: " + filename;
			ProgressForm.outlist.Items.Add(ProgressForm.Title.Text);
			});
			stream = null;
		}
		catch(System.Exception)
		{
		}
	}
    #endregion

	public void AddFormResource(FormResource resource)
	{
		if(FormResources == null)
			FormResources = new Hashtable();
		// Hashtable.Add throws on a duplicate name. The key is lower-cased, as lookups are.
		FormResources.Add(resource.Name.ToLower(), resource);
	}

	public FormResource FindFormResource(string name)
	{
		// Returns null both before any resource has been added and when the lower-cased name is
		// absent.
		if(FormResources == null)
			return null;
		return (FormResource)FormResources[name.ToLower()];
	}
	
	#region report
	/// <summary>
	/// write html report
	/// </summary>
	public void WriteIndex()
	{
		HtmlReportWriter report = new HtmlReportWriter();
		try
		{
			report.BeginReport(this.SourceDirectory,this.OutputDirectory);
			if(units!=null)
			{
				IFileConverter unit;
				// Units are reported in the same sorted order as the phases, then form resources
				// in hashtable order. Each unit is cast to SourceUnit; any exception ends the
				// reporting and is swallowed, while finally still calls EndReport.
				foreach (string key in sortedUnitKeys)
				{
					unit = FindUnit(key);
					if(unit!=null)
					{
						report.WriteUnitReport((SourceUnit)unit);
					}
				}
			}
			if(FormResources!=null)
			{
				foreach(FormResource it in FormResources.Values)
				{
					report.WriteFileReport(it);
				}
			}
		}
		catch
		{
			
		}
		finally
		{
			report.EndReport();
		}
	}
	#endregion

	#region log
	/// <summary>
	/// 设置视图窗体标题
	/// </summary>
	/// <param name="title"></param>
    public void SetStatus(string title)
	{
		ProgressForm.Apply(delegate{ ProgressForm.Title.Text = title; });
	}

	/// <summary>
	/// 创建log
	/// 仅作调试之用
	/// </summary>
	void OpenLog()
	{
		// The file name is appended directly to LogsDirectory, so that string has to end with a
		// separator. A failed delete is ignored, and CreateText then overwrites the file.
		System.IO.FileInfo logFile = new System.IO.FileInfo(ScriptTypeMapper.LogsDirectory+"debug.log");
		try
		{
			if(logFile.Exists)
				logFile.Delete();
		}
		catch{}
		logWriter = logFile.CreateText();
	}

	public void Log(string line)
	{
		// Lines are dropped before OpenLog and after EndLog, when no writer exists.
		if(logWriter!=null)
			logWriter.WriteLine(line);
	}

	/// <summary>
	/// 调试完后关闭写入
	/// </summary>
	void EndLog()
	{
		if(logWriter!=null)
			logWriter.Close();
		// Clearing the writer makes a second EndLog or Shutdown do nothing.
		logWriter = null;
	}
	public void Shutdown()
	{
		EndLog();
	}

	#endregion
	/// <summary>
	/// Register unit by name
	/// </summary>
	public void RegisterUnit(string key,IFileConverter unit)
	{
		if(units == null)
			units = new Hashtable();
		key = key.ToLower();
		// The first unit registered under a lower-cased key is kept, and later registrations of
		// the same name are ignored.
		if(false == units.ContainsKey(key))
		{
			units[key] = unit;
		}
	}

	public IFileConverter FindUnit(string key)
	{
		// The table is created here as well when missing, so after Cleanup this returns null
		// rather than throwing.
		if(units == null)
			units = new Hashtable();
		key = key.ToLower();
		if(units.ContainsKey(key))
			return  (IFileConverter)units[key];
		
		return null;
	}

	public void ParseVariables()
	{
		IFileConverter unit ;
		foreach(string key in sortedUnitKeys)
		{
			unit = this.FindUnit(key);
			// Keys that no longer resolve are skipped; ConvertUnits and GenerateUnits walk the
			// same sorted list in the same way.
			if(unit!=null)
			{
				unit.ParseVars();
			}
		}
	}

	public void ConvertUnits()
	{
		IFileConverter unit ;
		foreach(string key in sortedUnitKeys)
		{
			unit = this.FindUnit(key);
			if(unit!=null)
			{
				unit.ToCSharp();
			}
		}
	}

	public void GenerateUnits()
	{
		IFileConverter unit ;
		foreach(string key in sortedUnitKeys)
		{
			unit = this.FindUnit(key);
			if(unit!=null)
			{
				unit.GenerateCS();
			}
		}
	}
	/// <summary>
	/// 释放指针
	/// </summary>
	public void Cleanup()
	{
		// Requires units to be set. Close is called on every registered unit, including any added
		// after the sorted key snapshot, before the tables are released.
		foreach(IFileConverter item in units.Values)
		{
			item.Close();
		}
		units.Clear();
		units = null;
        //引用表
		if(AssemblyRefs!=null)
			AssemblyRefs.Clear();

		AssemblyRefs = null;
		
		if(SourceFiles!=null)
			SourceFiles.Clear();

		SourceFiles = null;

		if(EmbeddedResources!=null)
			EmbeddedResources.Clear();
		EmbeddedResources = null;

		NamespaceLoader.ClearCache();
	}

    /// <summary>
    /// 默认添加 System.Xml 程序集引用
    /// </summary>
    public void AddXmlAssembly()
    {
        TypeReference xmlType = new TypeReference("System.Xml.XmlNode");
        if (xmlType == null)
            return ;
        if (null != xmlType.ClassRef)
        {
            // The assembly is taken from the resolved CLR type only when the lookup found a class,
            // and it is added once.
            Assembly xmlAssembly = xmlType.ClassRef.ClrType.Assembly;
            if(-1 == AssemblyRefs.IndexOf(xmlAssembly))
			AssemblyRefs.Add(xmlAssembly);
        }

	}

	public string SourcePath;
	private string optionsPath;
	public string ProjectName;
	public string OutputDirectory;
	public string SourceDirectory;
	private string conditionals;
	private IFileConverter mainUnit;
	public delphi2cs.gui.process ProgressForm;
	public ArrayList AssemblyRefs;
	public ArrayList SourceFiles;
	public Hashtable EmbeddedResources;
	public string PendingName;
	private Hashtable units;
	private ArrayList sortedUnitKeys;
	public int ProgressTotal = 0;
	public Hashtable FormResources = null;

	public static bool LoggingEnabled = true;
	/// <summary>
	/// log
	/// </summary>
	private StreamWriter logWriter = null;
	/// <summary>
	/// Static and shared by every converter; Convert reports phase errors through it, so it must be
	/// set before Convert runs.
	/// </summary>
	public static SourceUnit ErrorReporter = null;
}
