/*
 * Converts one Pascal source file into a C# file for a ProjectConverter, holding the per-file
 * state that every parser stage reads and writes. The constructor registers the unit, picks its
 * library units and tokenizes the whole file. ParseTypes, ParseVars, ToCSharp and GenerateCS then
 * run, each pointing ProjectConverter.ErrorReporter at this unit. While parsing, parsers queue
 * comment and body text with the Append methods, and EmitStatement flushes it into the current
 * scope's writer ahead of each statement. GenerateCS writes usings, extra code and the rendered
 * type writers into one namespace under the output directory.
 */
using System;
using System.Collections;
using System.IO;
using System.Resources;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Threading;

public partial class SourceUnit : IFileConverter
{
/// <summary>
/// IncreaseIndent appends this and DecreaseIndent cuts exactly its length off Indent.
/// </summary>
public const string IndentStep = "    ";
public const string IndentBlock = "    ";
public const string IndentTab = "    ";
public const string LineEnd = "\r\n";
public const string StatementEnd = ";\r\n";
/// <summary>
/// EmitStatement replaces MarkerPrefix with the current Indent; since this constant begins with
/// MarkerPrefix, a queued comment line becomes Indent plus "// " plus the line.
/// </summary>
public const string MarkerPrefix = "P_A_N_X_I_N ";
public const string MarkerCommentPrefix = "P_A_N_X_I_N // ";
public const string DoubleIndent = "        ";
public const string IndentSpacer = "    ";
public const string DeepIndent = "        ";
/// <summary>
/// Searched in list order by ResolveUnit, IsLibraryUnit and the Find methods, so the first unit
/// that knows a name wins.
/// </summary>
public System.Collections.ArrayList LibraryUnits;
public string ProjectKind;
public IParserLexer CurrentLexer;
public string SourcePath;
public string OutputPath;
private System.Collections.ArrayList usedFiles;
public SymbolTable Symbols;
public string UnitName;
/// <summary>
/// -1 until parsing starts, then 0, 1 and 2 as RunTypeParser, ParseVars and ToCSharp begin.
/// </summary>
private int status = -1;
public ExpressionStack Options;
public System.Collections.Stack ScopeStack; //contain namespace's symbol table
public ArgumentChain Resources;
public string Indent = "    ";
/// <summary>
/// When non-null in a program, EndMainEntry emits Application.Run with this text.
/// </summary>
private string mainArgument=null;
public string ExtraCode=null;
/// <summary>
/// Text queued by AppendComments and AppendBody until TakeBody hands it out and resets it to null.
/// </summary>
private string pendingBody=null;
public MessageLog Messages=null; //warning and error queue
private System.Collections.ArrayList scopes=null; //unit or class
/// <summary>
/// Created on the first SetNamedSymbol; storing the same name again replaces the earlier member.
/// </summary>
private System.Collections.Hashtable namedSymbols=null;//store members by record name
public string ResxPath=null; //generate rc2rs file name
public System.Resources.ResXResourceWriter ResxWriter=null;
/// <summary>
/// TypeWriters rendered by GenerateCS; created on the first AddCodeFragment.
/// </summary>
private System.Collections.ArrayList codeFragments=null;
private ProjectConverter project;
private System.Collections.ArrayList usings=null; //record the CS using names to add.
public EntryList ParseOutput=null;
public bool IsVclMode = false;
private string pendingPrologue = null;
/// <summary>
/// Set only by ReportSyntaxError outside a form resource; ParseVars, ToCSharp and GenerateCS then
/// return at once.
/// </summary>
private bool hasFatalError=false;
/// <summary>
/// On return the unit is registered with the converter under the given file name, its library units
/// are chosen, and the file is fully tokenized, with ParseOutput.MaxDepth stored as
/// Messages.LineCount, the value GenerateCS compares against 500.
/// </summary>
public SourceUnit(ProjectConverter converter,string fileName)
{
	project=converter;
    SourcePath=Path.GetFullPath(fileName);
    converter.RegisterUnit(fileName, this);
    Symbols=new SymbolTable(this);
    LibraryUnits=new ArrayList();
    ResxWriter=null;
    // IsVclMode copies LoggingEnabled, so the library set chosen here and the parser classes
    // chosen later follow the same flag.
    IsVclMode = ProjectConverter.LoggingEnabled;
    if(IsVclMode){
    LibraryUnits.Add(NamespaceLoader.GetUnit("System"));//initialize
    LibraryUnits.Add(NamespaceLoader.GetUnit("SysUtils"));
    LibraryUnits.Add(NamespaceLoader.GetUnit("Borland.VCL.System"));
    LibraryUnits.Add(NamespaceLoader.GetUnit("Borland.VCL.Types"));
    }
    else{
    	LibraryUnits.Add(NamespaceLoader.GetUnit("System"));//initialize
    	LibraryUnits.Add(NamespaceLoader.GetUnit("Types"));
    }
    usedFiles=new ArrayList();
    Messages=new MessageLog();
    ResxPath=null;
    InitializeState();
    scopes=new ArrayList();
    SourceTokenizer tokenizer=new SourceTokenizer(fileName);
    ParseOutput=tokenizer.Tokenize();
    Messages.LineCount=ParseOutput.MaxDepth;
    // Every generated file thus starts with using System; AddUsing keeps it once if added again.
    this.AddUsing("System",null);
}

private void InitializeState()
{
	Options=new ExpressionStack();
	Resources=new ArgumentChain();
	ScopeStack=new System.Collections.Stack();
}

/// <summary>
/// Form resources are held by the project, so all units share them.
/// </summary>
public void RegisterSink(FormResource resource)
{
	project.AddFormResource(resource);
}
public FormResource FindSink(string name)
{
	return project.FindFormResource(name);
}
/// <summary>
/// Each raw line is trimmed and given MarkerCommentPrefix so EmitStatement can indent it later; the
/// result joins any pending body. E.g. input lines "  a" and "b " queue two marked lines ending in
/// "a" and "b".
/// </summary>
public void AppendComments(string text)
{
	StringBuilder sb=new StringBuilder();
	SourceScanner scanner=new SourceScanner(text);
	string line=scanner.ReadRawLine();
	while(line!=null){
		sb.Append(MarkerCommentPrefix).Append(line.Trim()).Append("\r\n");
		line=scanner.ReadRawLine();
	}
	if(pendingBody==null){
		pendingBody=sb.ToString();
		return;
	}
	pendingBody+=sb.ToString();
}
public void AppendBody(string text)
{
	if(pendingBody==null){
		pendingBody=text;
		return;
	}
	pendingBody+=text;
}
public void AppendPrologue(string text)
{
	if(pendingPrologue==null){
		pendingPrologue=text;
		return;
	}
	pendingPrologue+=text;
}
/// <summary>
/// Read-and-clear, so a queued prologue is used by at most one caller.
/// </summary>
public string TakePrologue()
{
	string result=pendingPrologue;
	pendingPrologue=null;
	return result;
}
/// <summary>
/// Read-and-clear, so text queued before a statement is written once and the next statement starts
/// with an empty queue.
/// </summary>
public string TakeBody()
{
	string result=pendingBody;
	pendingBody=null;
	return result;
}
public string MainArgument
{
	set{mainArgument=value;}
	get{return mainArgument;}
}
/// <summary>
/// The list is created even for a rejected name; a null or empty name returns before AddAssembly,
/// so its assembly is not recorded. Names are kept once, compared case-sensitively.
/// </summary>
public void AddUsing(string name, Assembly assembly)
{
	if(usings==null)
	{
		usings=new ArrayList();
	}
	if(name==null ||name.Equals(""))
	{
		return;
	}
	if(!usings.Contains(name))
	{
		usings.Add(name);
	}
	this.AddAssembly(assembly);
}
/// <summary>
/// Adds to the project-wide AssemblyRefs shared by every unit, skipping null and already listed
/// assemblies.
/// </summary>
public void AddAssembly(Assembly assembly)
{
	if(assembly!=null && !project.AssemblyRefs.Contains(assembly))
	{
		project.AssemblyRefs.Add(assembly);
	}
}
public void AddCodeFragment(TypeWriter fragment)
{
	if(codeFragments==null){
		codeFragments=new ArrayList();
	}
		codeFragments.Add(fragment);
}
/// <summary>
/// Returns null both before any name is stored and when the name is absent.
/// </summary>
public MemberDefinition FindNamedSymbol(string name)
{
	if(namedSymbols==null){
		return null;
	}
	return (MemberDefinition)namedSymbols[name];
}
public void SetNamedSymbol(string name, MemberDefinition member)
{
	if(namedSymbols==null){
		namedSymbols=new Hashtable();
	}
	namedSymbols[name]=member;
}
/// <summary>
/// Linear search: the first scope whose signatureText equals the signature wins; a null signature
/// throws.
/// </summary>
public MethodWriter FindScope(string signature)
{
	foreach(MethodWriter scope in scopes)
	{
		if(signature.Equals(scope.signatureText))
		{
			return scope;
		}
	}
	return null;
}
public void AddScope(MethodWriter scope)
{
	scopes.Add(scope);
}
/// <summary>
/// Opens the entry method: for a program it is Main and marked STA, otherwise MainEntry; both take
/// one string[] args. Pending body text becomes its attributeText, and in VCL mode a pending
/// prologue overrides it. The writer is pushed onto the root type writer and made current, and
/// Indent becomes DoubleIndent plus one IndentStep, 12 spaces, which EndMainEntry cuts by one step.
/// ProjectKind must be set first.
/// </summary>
public void BeginMainEntry()
{
	MemberDefinition root=Symbols.rootNode;
    MemberDefinition entry=null;
	if(ProjectKind.Equals("program"))
	{
		entry=new MemberDefinition("Main");
	}
	else
	{
		entry=new MemberDefinition("MainEntry");
	}
	entry.parentScope=root;
	entry.scopeDepth=1;
	MemberDefinition args=new MemberDefinition("args");
	entry.parameters=new ArrayList();
	entry.parameters.Add(args); //store method's args
	args.isArray=true;
	args.arrayRank=1;
	args.returnType=CommonTypes.StringType;
	MethodWriter writer=new MethodWriter(entry);
	entry.writer=writer;
    Symbols.EnterScope(entry);
	if(entry.name.Equals("Main"))
	{
		writer.isStaThread=true;
	}
	string body=this.TakeBody();
	if(body!=null)
	{
		entry.attributeText=body;
	}
	if(IsVclMode)
	{
		string prologue=this.TakePrologue();
		if(prologue!=null)
		{
			entry.attributeText=prologue;
		}
	}
	root.typeWriter.PushScope(writer);
	root.typeWriter.CurrentScope=writer;
	this.SetIndent(DoubleIndent);
	this.IncreaseIndent();
}
/// <summary>
/// Must pair with BeginMainEntry; only a program that creates a form appends Application.Run with
/// MainArgument before the scope closes.
/// </summary>
public void EndMainEntry()
{
	if(ProjectKind.Equals("program")&&mainArgument!=null)
	{
	EmitStatement(Indent+"Application.Run("+mainArgument+");");
	}
	// Application.Run is emitted before LeaveScope so it lands in the entry method's writer.
	Symbols.LeaveScope();
	this.DecreaseIndent();
}
public void IncreaseIndent()
{
	Indent+=IndentStep; 
}
public void SetIndent(string indent)
{
	Indent=indent;
}
/// <summary>
/// Precondition: Indent is at least IndentStep long, otherwise Substring throws; calls must match
/// an earlier IncreaseIndent or SetIndent.
/// </summary>
public void DecreaseIndent()
{
	Indent=Indent.Substring(0,Indent.Length-IndentStep.Length);
}
public SymbolTable getSymTab()
{
	return Symbols;
}
public int getStatus()
{
	return status;
}
/// <summary>
/// With no library unit containing the name, a bare TypeReference holding just the name is
/// returned, so callers never get null.
/// </summary>
public TypeReference ResolveUnit(string name)
{
	foreach(NamespaceLoader unit in LibraryUnits)
	{
		if(unit.Contains(name))
		{
			return unit.LoadType(name);
		}
	}
	return new TypeReference(name);
		
}
/// <summary>
/// Looks only in the root scope of used files that already have a converter, in the order they were
/// added; the first hit is returned.
/// </summary>
public MemberDefinition search_uses(string name)
{
	IFileConverter converter=null;
	MemberDefinition member=null;
	foreach(string file in usedFiles)
	{
		converter=project.FindUnit(file);
		if(converter!=null){
			SymbolTable table=converter.getSymTab();
			member=table.FindInRoot(name);
			if(member!=null)
			{
				return member;
			}
		}
	}
	return null;
}
/// <summary>
/// Passes the lower-cased name to Contains, whereas ResolveUnit passes it unchanged.
/// </summary>
public bool IsLibraryUnit(string name)
{
	name=name.ToLower();
    foreach(NamespaceLoader unit in LibraryUnits) {
        if(unit.Contains(name))
        {
            return true;
        }
    }
	return false;
}
/// <summary>
/// Compares unit names, not type names, ignoring case on both sides.
/// </summary>
public bool HasLibraryUnitNamed(string name)
{
	name=name.ToLower();
   foreach(NamespaceLoader unit in LibraryUnits) {
        if(unit.UnitName.ToLower().Equals(name))
        {
            return true;
        }
    }
	return false;
}
/// <summary>
/// Case-insensitive duplicate check, so "A.PAS" and "a.pas" count once and the first spelling is
/// kept.
/// </summary>
private void AddFileOnce(string path)
{
	bool found=false;
	string lowerPath=path.ToLower();
	foreach(string file in usedFiles){
		if(file.ToLower().Equals(lowerPath))
		{
			found=true;
			break;
		}
	}
	if(!found)
	{
		usedFiles.Add(path);
	}
}
/// <summary>
/// A leading quote is taken to mean quotes at both ends, and one character is cut from each. The
/// path is tried as given, then beside the source file; if neither exists the file is ignored.
/// </summary>
public void AddUsedFile(string fileName)
{
	string path=fileName;
	if(path.StartsWith("\"")){
		path=path.Substring(1,path.Length-2);
	}
	if(File.Exists(path))
	{
		path=Path.GetFullPath(path);
		AddFileOnce(path);
		return;
	}
	path=Path.Combine(Path.GetDirectoryName(SourcePath),path);
	if(File.Exists(path))
	{
		path=Path.GetFullPath(path);
		AddFileOnce(path);
		return;
	}
}
/// <summary>
/// A local .pas file wins, tried as given and then beside the source; otherwise the name is treated
/// as a library unit and appended after existing ones, so earlier units still win lookups.
/// </summary>
public void AddUsedUnit(string unitName)
{
	string path=unitName+".pas";
	if(File.Exists(path)){
		path=Path.GetFullPath(path);
		AddFileOnce(path);
		return;
	}
	path=Path.Combine(Path.GetDirectoryName(SourcePath),path);
	if(File.Exists(path))
	{
		path=Path.GetFullPath(path);
		AddFileOnce(path);
		return;
	}
	NamespaceLoader loader=NamespaceLoader.GetUnit(unitName);
	if(loader!=null && loader.IsExternal)
	{
		AddUsing(unitName,null);
	}
	// GetUnit never returns null: an unknown unit gets a loader with no type names.
	LibraryUnits.Add(loader);
}
/// <summary>
/// Parses this unit's types first, then walks usedFiles as they stand; each used file without a
/// converter gets a new SourceUnit, which registers itself in its constructor, and its types are
/// parsed recursively.
/// </summary>
public void ParseTypes()
{
	ProjectConverter.ErrorReporter=this;
	RunTypeParser();
IFileConverter converter=null;
	foreach(string file in usedFiles)
	{
		converter=project.FindUnit(file);
		if(converter==null){
			converter=new SourceUnit(project,file);
			converter.ParseTypes();
		}
	}
}
/// <summary>
/// LoggingEnabled picks TypeParser or Parser; either is only constructed with this unit passed in.
/// </summary>
private void RunTypeParser()
{
	ProjectConverter.ErrorReporter=this;
	status=0;
	ShowLoading();
	Thread.Sleep(1);
	if(ProjectConverter.LoggingEnabled){
	new TypeParser(this);
	} else {
	new Parser(this);
	}
}
/// <summary>
/// LoggingEnabled picks VariableParser or ShiftReduceParser; either is only constructed with this
/// unit.
/// </summary>
public void ParseVars()
{
	if(hasFatalError)
	return;
ProjectConverter.ErrorReporter=this;
	status=1;
	ShowParsing();
	Thread.Sleep(1);
	if(ProjectConverter.LoggingEnabled){
	new VariableParser(this);
	} else {
	new ShiftReduceParser(this);
	}
}
private void ShowLoading()
{
	project.ProgressForm.Apply(delegate{
	project.ProgressForm.Title.Text="Loading: "+SourcePath;
	project.Log((project.ProgressForm.Title).Text);
	project.ProgressForm.outlist.Items.Add(project.ProgressForm.Title.Text);
	});
	// ShowLoading adds 3 to ProgressTotal and SetStatusStep adds 2; the other Show methods advance
	// procBar by one.
	project.ProgressTotal+=3;
}
public void SetStatusText(string text)
{
	project.ProgressForm.Apply(delegate{
	project.ProgressForm.Title.Text=text;
	});
}
public void LogStatus(string text)
{
	project.Log(text);
	project.ProgressForm.Apply(delegate{
	project.ProgressForm.Title.Text=text;
	project.ProgressForm.outlist.Items.Add(text);
	});
}
public void SetStatusStep(string text)
{

	project.ProgressForm.Apply(delegate{
	project.ProgressForm.Title.Text=text;
	});
	project.ProgressTotal+=2;
}
public void AdvanceProgress(string text)
{
	project.ProgressForm.Apply(delegate{
	project.ProgressForm.Title.Text=text;
	project.ProgressForm.procBar.Value=project.ProgressForm.procBar.Value+1;
	});
}
private void ShowParsing()
{
	project.ProgressForm.Apply(delegate{
	project.ProgressForm.Title.Text="Parsing: "+SourcePath;
	project.Log((project.ProgressForm.Title).Text);
	project.ProgressForm.procBar.Value=project.ProgressForm.procBar.Value+1;
	project.ProgressForm.outlist.Items.Add(project.ProgressForm.Title.Text);
	});
}
private void ShowConverting()
{
	project.ProgressForm.Apply(delegate{
	project.ProgressForm.Title.Text="Converting: "+SourcePath;
	project.Log((project.ProgressForm.Title).Text);
	project.ProgressForm.procBar.Value=project.ProgressForm.procBar.Value+1;
	project.ProgressForm.outlist.Items.Add(project.ProgressForm.Title.Text);
	});
}
private void ShowCreating()
{
	project.ProgressForm.Apply(delegate{
	project.ProgressForm.Title.Text="Creating: "+OutputPath;//generated cs file
	project.ProgressForm.procBar.Value=project.ProgressForm.procBar.Value+1;
	project.Log((project.ProgressForm.Title).Text);
	project.ProgressForm.outlist.Items.Add(project.ProgressForm.Title.Text);
	});
}
/// <summary>
/// LoggingEnabled picks CodeParser or Parser2 for the conversion pass.
/// </summary>
public void ToCSharp()
{
	if(hasFatalError)
	return;
	ProjectConverter.ErrorReporter=this;
	status=2;
	ShowConverting();
	Thread.Sleep(1);
	if(ProjectConverter.LoggingEnabled){
	new CodeParser(this);
	} else {
	new Parser2(this);
	}
}
/// <summary>
/// Expects the full directive: after lower-casing and trimming, the first two and the last
/// character are dropped. E.g. "{$R *.res}" becomes "r *.res", the "r " prefix is removed, and
/// "*.res" goes to ConvertResource. Each space-separated part is routed by extension; others are
/// ignored.
/// </summary>
public void ParseCompilerDirective(string directive)
{
	directive=directive.ToLower().Trim();
	directive=directive.Substring(2,directive.Length-3);
	if(directive.StartsWith("resource "))
	{
		directive=directive.Substring("resource ".Length);
	}
	else if(directive.StartsWith("r ")){
		directive=directive.Substring(2);
	}
	string[] parts=directive.Split(' ');
	foreach(string part in parts){
		if(part==null ||part.Length==0)
		{
			continue;
		}
		if(part.EndsWith(".res") || part.EndsWith(".rc")){
			ConvertResource(part);
			continue;
		}
		if(part.EndsWith(".dfm")||part.EndsWith(".nfm"))
		{
			ConvertForm(part);
			continue;
		}
		if(part.EndsWith(".tlb"))
		{
			ImportTypeLibraries(part);
			continue;
		}
	}
}
/// <summary>
/// A "*." pattern resolves to the source file's own path, and a .dpr or .pas path becomes the
/// matching .res, e.g. "*.res" on Main.pas gives Main.res. Missing files are skipped, ResxPath is
/// set by the first converted file only, and failures become warnings.
/// </summary>
private void ConvertResource(string fileName)
{
	string path=SourcePath;
	if(!fileName.StartsWith("*.")){
		path=fileName;
		if(!File.Exists(path)){
			path=Path.Combine(Path.GetDirectoryName(SourcePath),fileName);
		}
	}
	if(path.ToLower().EndsWith(".dpr"))
	{
		path=path.Substring(0,path.Length-4)+".res";
	}
	if(path.ToLower().EndsWith(".pas"))
	{
		path=path.Substring(0,path.Length-4)+".res";
	}
	if(!File.Exists(path))
	{
		return;
	}
	if(path.EndsWith(".res")){
		try{
			string baseName=Path.GetFileNameWithoutExtension(path);
			if(ResxPath==null){
				// OutputDirectory is joined by plain concatenation, so it must end with a
				// separator.
				ResxPath=project.OutputDirectory+baseName+".resx";
			}
			if(File.Exists(path))
			{
				ResourceConverter.ConvertResFile(path,this);
			}
			}
			catch(Exception ex){
			ReportWarning("Unable to convert '"+path+"' : "+ex.Message);
			}
	}
}
/// <summary>
/// The pattern is matched in the source file's folder, and every matching file is imported into the
/// output directory.
/// </summary>
private void ImportTypeLibraries(string pattern)
{
	string directory=Path.GetDirectoryName(SourcePath);
	string[] files=Directory.GetFiles(directory,pattern);
	if(files!=null){
		foreach(string file in files){
			TypeInfoRegistry.ImportTypeLibrary(file,project.OutputDirectory);
		}
	}
}
/// <summary>
/// "*.ext" swaps a .pas extension for ext, e.g. "*.dfm" on Main.pas gives Main.dfm, while Main.dpr
/// gives Main.dpr.dfm; other names are tried as given, then beside the source. Missing files are
/// skipped and only .dfm or .nfm paths convert.
/// </summary>
private void ConvertForm(string fileName)
{
	string path=SourcePath;
	if(fileName.StartsWith("*.")){
		string extension=fileName.Substring(2);
		if(path.ToLower().EndsWith(".pas")){
			path=path.Substring(0,path.Length-4);
		}
		path=path+"."+extension;
	}
	else{
		path=fileName;
		if(!File.Exists(path)){
			path=Path.Combine(Path.GetDirectoryName(SourcePath),fileName);
		}
	}
	if(!File.Exists(path))
	{
		return;
	}
	if(path.EndsWith(".dfm")||path.EndsWith(".nfm"))
	{
		new FormConverter(this,path);
	}
}
/// <summary>
/// Builds the whole file in memory before touching disk: usings, one using per used file with a
/// converter, ExtraCode with MarkerPrefix turned into a space, then the namespace. Any exception
/// goes to ReportError instead of escaping.
/// </summary>
public void GenerateCS()
{
	if(hasFatalError)
	return;
	try{
		ProjectConverter.ErrorReporter=this;
		StringBuilder sb=new StringBuilder();
		if(usings!=null){
			foreach(string usingName in usings)
			{
				sb.Append("using ").Append(usingName).Append(";").Append("\r\n");
			}
		}
		if(usedFiles!=null){
		IFileConverter converter=null;
			foreach(string file in usedFiles){
				converter=project.FindUnit(file);
				if(converter!=null){
					sb.Append("using ").Append(converter.getName()).Append(";").Append("\r\n");
				}
			}
		}
		if(ExtraCode!=null)
		{
			sb.Append(ExtraCode.Replace(MarkerPrefix," "));
		}
		sb.Append("namespace ").Append(UnitName).Append("\r\n{\r\n");
		bool limited=false;
		// When StatusCode is not 100, or LineCount exceeds 500, an error is reported and only
		// notice comments go inside the namespace; no type writer is rendered.
		if(ExpiryChecker.StatusCode!=100)
		{
			ReportError("Delphi2CS has expired.");
			sb.Append("// Delphi2CS has expired, please purchase the final version. \r\n");
			limited=true;
		}
		else if(Messages.LineCount>500)
		{
			ReportError("Delphi2CS trial converts the .pas file that is less than 500 lines.");
			sb.Append(" // Delphi2CS trial converts the .PAS file that is less than 500 lines. \r\n");
			string sourceName=Path.GetFileName(SourcePath);
			sb.Append(" // "+sourceName+" is "+Messages.LineCount+" lines. \r\n");
			sb.Append(" // Please purchse the final version to avoid the limitation.\r\n");
			limited=true;
		}
		if(!limited)
		{
		if(codeFragments!=null && codeFragments.Count>0)
		{		
			// Iterates over a copy so matching fragments can be removed; WinForms-derived types
			// are written first, the rest in the next loop.
			object[] fragments=codeFragments.ToArray();
		      foreach(TypeWriter fragment in fragments)
		      {
		      	if(fragment.IsWinFormsDerived)
		      	{
		      		sb.Append(fragment.Render());
		      		codeFragments.Remove(fragment);
		      	}
		      }
		}
		if(codeFragments!=null && codeFragments.Count>0)
		{
			foreach(TypeWriter fragment in codeFragments)
		      {
		      	sb.Append(fragment.Render());
		      }
		}
		// The root scope's type writer is rendered after all fragments.
		if(Symbols.rootNode.typeWriter!=null)
		{
			sb.Append(Symbols.rootNode.typeWriter.Render());
		}
		}
		sb.Append("}\r\n");
// The file name is the source name with .cs, but the folder comes from the lower-cased SourcePath
// with SourceDirectory replaced by OutputDirectory.
string csName=Path.GetFileNameWithoutExtension(SourcePath)+".cs";
			string csPath=SourcePath.ToLower().Replace(project.SourceDirectory,project.OutputDirectory);
			csPath=Path.GetDirectoryName(csPath);
			csPath=Path.Combine(csPath,csName);
			FileInfo csFile=new FileInfo(csPath);
			OutputPath=csFile.FullName;
			ShowCreating();
			StreamWriter writer=null;
			// An existing file is deleted so OpenWrite leaves no bytes of a longer earlier file;
			// otherwise its folder is created.
			if(csFile.Exists){
				csFile.Delete();
			}
			else{
				csFile.Directory.Create();
			}
			writer=new StreamWriter(csFile.OpenWrite(),Encoding.Default);
			writer.Write(sb.ToString());
			writer.Close();
			project.SourceFiles.Add(Path.GetFileName(csPath));
			// Resx output is finished only when a resource set ResxPath; closing the writer and
			// registering it against this .cs file share a catch that ignores every failure.
			if(ResxPath!=null){
				string resxName=Path.GetFileName(ResxPath);
				LogStatus("Creating: "+ResxPath);//generated rc2rs file
				try{
				ResxWriter.Close();
				project.EmbeddedResources.Add(resxName,Path.GetFileName(csPath));
				}
				catch{}
			}
	}
	catch(Exception ex)
	{
	ReportError(ex.Message);
	}
}
public string GetOutputFolder()
{
return project.OutputDirectory;
}
public MemberMatch FindTypeReference(string name)
{
		MemberMatch match=null;
	foreach(NamespaceLoader unit in LibraryUnits){
		match=unit.FindMember(name);
		if(match!=null)
		{
			return match;
		}
	}
	return null;
}
public MemberMatch FindQualifiedType(string name)
{
	MemberMatch match=null;
	foreach(NamespaceLoader unit in LibraryUnits){
		match=unit.LookupClass(name);
		if(match!=null){
			return match;
		}
	}
	return null;
}
public void LogMessage(string message)
{
	project.Log(message);
}
public void LogTokenMessage(int token,string message)
{
	project.Log(token+": "+message);
}
/// <summary>
/// Outside a form resource this is fatal: earlier messages are cleared so the syntax error is the
/// only entry, and later stages stop through hasFatalError. Inside a form resource the error goes
/// to the form and parsing state is left alone.
/// </summary>
public void ReportSyntaxError()
{
	FormResource resource=project.FindFormResource(CurrentLexer.FileName);
	if(resource!=null){
		resource.AddComponent(new ErrorEntry("Syntax Error, Please see <a href=\"http://www.melrerix.example/delphi2cs/faq.htm\">Delphi2cs FAQ</a>.",true,CurrentLexer.getCurrentLine()));
	}
	else{
		hasFatalError=true;
		Messages.Clear();
		Messages.Add(new ErrorEntry("Syntax Error, Please see <a href=\"http://www.melrerix.example/delphi2cs/faq.htm\">Delphi2cs FAQ</a>.",true,CurrentLexer.getCurrentLine()));
	}
}
/// <summary>
/// CurrentLexer must be set, since its line and file name are logged and attached. Entries go to
/// the form resource registered for the lexer's file when there is one, otherwise to Messages.
/// </summary>
public void ReportError(string message)
{
	project.Log(message+" : "+CurrentLexer.getCurrentLine()+" : "+Path.GetFileName(CurrentLexer.FileName));
	FormResource resource=project.FindFormResource(CurrentLexer.FileName);
	if(resource!=null){
		resource.AddComponent(new ErrorEntry(message,true,CurrentLexer.getCurrentLine()));
	}
	else{
		Messages.Add(new ErrorEntry(message,true,CurrentLexer.getCurrentLine()));
	}
}
/// <summary>
/// Same routing as ReportError, with the entry flagged as a warning.
/// </summary>
public void ReportWarning(string message)
{
	project.Log(message+" : "+CurrentLexer.getCurrentLine()+" : "+Path.GetFileName(CurrentLexer.FileName));
	FormResource resource=project.FindFormResource(CurrentLexer.FileName);
	if(resource!=null){
		resource.AddComponent(new ErrorEntry(message,false,CurrentLexer.getCurrentLine()));
	}
	else{
		Messages.Add(new ErrorEntry(message,false,CurrentLexer.getCurrentLine()));
	}
}
/// <summary>
/// Pending body text goes out first with each MarkerPrefix replaced by the current Indent. A method
/// writer takes precedence over a type writer's header; with neither, the statement is dropped and
/// the body stays queued.
/// </summary>
public void EmitStatement(string statement)
{
	MemberDefinition scope=Symbols.currentScope;
	if(scope.writer!=null)
	{
		string body=TakeBody();
		if(body!=null)
		{
		body=body.Replace(MarkerPrefix,Indent);
		scope.writer.Append(body);
		}
		scope.writer.Append(statement+"\r\n");
	}
	else if(scope.typeWriter!=null){
		string body=TakeBody();
		if(body!=null)
		{
		body=body.Replace(MarkerPrefix,Indent);
		scope.typeWriter.AppendHeader(body);
		}
		scope.typeWriter.AppendHeader(statement+"\r\n");
	}
}
/// <summary>
/// Unlike EmitStatement, leaves pending body text queued and adds no line end.
/// </summary>
public void EmitRaw(string text)
{
	MemberDefinition scope=Symbols.currentScope;
	if(scope.writer!=null)
	{
		scope.writer.Append(text);
	}
	else if(scope.typeWriter!=null){
		scope.typeWriter.AppendHeader(text);
	}
}
public string getType()
{
	return ProjectKind;
}
public string getName()
{
	return UnitName;
}
/// <summary>
/// Chooses how much qualification a reference needs. Top-level members of another unit get
/// "Owner.Unit.Name", or "Owner.Name" for alias and pointer kinds; deeper ones are reported and
/// left bare. Own depth-1 members are bare when they share the current scope's parent, else
/// "Unit.Name", or UnitName plus the name for alias and pointer kinds. E.g. top-level Foo of unit
/// Utils seen elsewhere becomes Utils.Unit.Foo.
/// </summary>
public string GetQualifiedName(MemberDefinition member)
{
	if(member.owner==null){
		return member.name;
	}
	if(!(member.owner == this)){
		if(member.scopeDepth==1){ 
			if(!member.symbolKind.Equals(SymbolTable.KindAlias) && !member.symbolKind.Equals(SymbolTable.KindPointer))
				return member.owner.getName()+".Unit."+member.name;
				else
				return member.owner.getName()+"."+member.name;
		}
		else{
			ReportError("Symbol error: '"+member.name+"'");    
			return member.name;
		}
	}
	// A namespace-kind member with an enum-like type is prefixed by its parent, e.g. parent Color
	// and member Red give Color.Red.
	if(member.returnType != null && member.symbolKind.Equals(SymbolTable.KindNamespace) && member.returnType.IsEnumLike())
	{	
		return member.parentScope.name+"."+member.name;
	}
	if(member.scopeDepth==1){
		if(Symbols.currentScope != null && member.parentScope == Symbols.currentScope.parentScope){
			return member.name;
		}
		else if(!member.symbolKind.Equals(SymbolTable.KindAlias)&&!(member.symbolKind.Equals(SymbolTable.KindPointer))){
			return "Unit."+member.name;
		}
		else{	
			return UnitName+"."+member.name;
		}
	}
	else{
		if(member.symbolKind.Equals(SymbolTable.KindNamespace))
		{
			if(member.parentScope.symbolKind.Equals(SymbolTable.KindAlias)||member.returnType.IsEnumLike())
			{
				return member.parentScope.name+"."+member.name;
			}
		}
		return member.name;
	}
}
/// <summary>
/// Drops parse data and per-unit lists, leaving scopes null, so the unit must not be parsed or
/// emitted into again.
/// </summary>
public void Close()
{
	ParseOutput=null;
	if(LibraryUnits!=null)
	{
		LibraryUnits.Clear();
	}
if(scopes!=null)
{
scopes.Clear();
}
scopes=null;
if(namedSymbols!=null)
{
namedSymbols.Clear();
}
namedSymbols=null;
if(codeFragments!=null)
{
codeFragments.Clear();
}
codeFragments=null;
}
}
