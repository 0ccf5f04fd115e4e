/*
 * Keeps a registry that links type names from the source being converted to member aliases read
 * from XML rule files and to .NET types found by reflection. Type nodes live in a binary search
 * tree rooted at RootTypeNode. ResolveTypeInfo finds or creates a node and fills its aliases from
 * files under ScriptTypeMapper.RulesDirectory. BindTypeInfo then attaches the matching CLR type,
 * found by scanning loaded modules or by COM ProgID. InitializeEnvironment fills the framework
 * module list from every DLL next to mscorlib, while ImportTypeLibrary and LoadAdoLibrary add
 * modules generated from type libraries or controls and index their public type and enum names.
 * Initialize must run before those imports, because it creates the tables and the imported-module
 * list they write into.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using delphi2cs.gui;


/// <summary>
/// All members are static, so the type tree, module lists and name tables are state shared by the
/// whole process.
/// </summary>
public class TypeInfoRegistry {

    //loaded types
    public static ReflectedClass RootTypeNode = null;
    //loaded modules (dll)
    private static ArrayList frameworkModules = new ArrayList();
    //loaded assembly modules
    private static ArrayList importedModules = null;
    /// <summary>
    /// Maps a lower-cased simple type name to its full name for imported public types; the first
    /// module to register a name keeps it.
    /// </summary>
    private static Hashtable typeNames = null; 
    /// <summary>
    /// Maps a lower-cased full name, with every "Ax" removed, to the full name of the generated
    /// control wrapper type.
    /// </summary>
    private static Hashtable activeXTypes = null;
    //mscorlib.dll
    private static Assembly coreLibrary = null;
    /// <summary>
    /// Holds the lower-cased names of the rule subfolders, except style, and is filled by
    /// InitializeEnvironment.
    /// </summary>
    public static ArrayList NamespaceFolders = null;

    /// <summary>
    /// Maps a lower-cased enum member name to "Namespace.Enum.Member"; the first enum to register a
    /// member name keeps it.
    /// </summary>
    private static Hashtable enumMap = null;

    /// <summary>
    /// Replaces the name tables and the imported-module list with empty ones, so calling it again
    /// drops earlier imports; the framework module list and the type tree are left as they are.
    /// </summary>
    public static void Initialize() {
        ScriptTypeMapper.EnableTracing = false;
        ScriptTypeMapper.StrictMode = false;
        typeNames = new Hashtable();
        importedModules = new ArrayList();
        activeXTypes = new Hashtable();
        enumMap = new Hashtable();
    }

    /// <summary>
    /// Walks a binary search tree ordered by CompareTo on ClassName, with BaseClass as the lower
    /// branch and Owner as the higher one. It returns the node whose name is equal, or hangs a new
    /// node under the last node visited. Example: with root "Form", "Button" compares lower and
    /// goes to BaseClass, while "Label" compares higher and goes to Owner; asking for "Form" again
    /// returns the same node, keeping its loaded state.
    /// </summary>
    public static ReflectedClass FindOrCreateTypeNode(string name) {
        // The search compares the trimmed name, so " TEdit " finds a node whose ClassName is
        // "TEdit".
        string key = name.Trim();
        int compare = 0;
        ReflectedClass node = RootTypeNode;
        if (node == null) {
            RootTypeNode = new ReflectedClass(key);
            return RootTypeNode;
        }
        ReflectedClass parent = null;

        while (node != null) {
            compare = key.CompareTo(node.ClassName);
            parent = node;
            if (compare > 0) {
                node = node.Owner;
            } else if (compare < 0) {
                node = node.BaseClass;
            } else  {
                return node;
            }
        }
        // At this point compare still holds the result against parent, and that result picks the
        // empty branch the new node goes into.
        if (compare > 0) {
            parent.Owner = new ReflectedClass(name);
            return parent.Owner;
        } else  {
            parent.BaseClass = new ReflectedClass(name);
            return parent.BaseClass;
        }
    }

	/// <summary>
	/// Builds a new node named "unit" on every call from
	/// &lt;RulesDirectory&gt;&lt;unit&gt;/unit.xml; a missing file or any error returns the node
	/// with whatever was read so far. RulesDirectory is joined without a separator, so it must end
	/// with one.
	/// </summary>
	public static ReflectedClass LoadUnitInfo(string unitName) {
		ReflectedClass unit = new ReflectedClass("unit");
		unitName = unitName.ToLower();
		int index;
		// A qualified name under this prefix keeps only its last segment, so a name ending in
		// ".vcl.forms" reads the forms folder.
		if (unitName.StartsWith("borland.")) {
		    index = unitName.LastIndexOf(".");
		    unitName = unitName.Substring(index + 1);
		}
	
		string path = ScriptTypeMapper.RulesDirectory + unitName + System.IO.Path.DirectorySeparatorChar + "unit.xml";

		try {
			if(File.Exists(path)) {
				XmlDocument document = new XmlDocument();
				document.Load(path);
				XmlNode root = document.DocumentElement;
				if(root.HasChildNodes) {
					// The XPath begins with //, so p elements under a PROPERTIES element anywhere
					// in the document match. Properties, fields and methods all go into one alias
					// table through AddAlias, with d as the source name and c as the target. An
					// element missing either attribute throws, and the empty catch ends the load
					// at that point.
					XmlNodeList nodes = root.SelectNodes("//PROPERTIES/p");
					if(nodes != null && nodes.Count > 0) {
						foreach(XmlNode node in nodes) {
							XmlNode sourceName = (XmlNode)node.Attributes["d"];
							XmlNode targetName = (XmlNode)node.Attributes["c"];
							unit.AddAlias(sourceName.Value,targetName.Value);
						}
					}

					nodes = root.SelectNodes("//FIELDS/f");
					if(nodes != null && nodes.Count > 0) {
						foreach(XmlNode node in nodes) {
							XmlNode sourceName = (XmlNode)node.Attributes["d"];
							XmlNode targetName = (XmlNode)node.Attributes["c"];
							unit.AddAlias(sourceName.Value,targetName.Value);
						}
					}

					nodes = root.SelectNodes("//METHODS/m");
					if(nodes != null && nodes.Count > 0) {
						foreach(XmlNode node in nodes) {
							XmlNode sourceName = (XmlNode)node.Attributes["d"];
							XmlNode targetName = (XmlNode)node.Attributes["c"];
							unit.AddAlias(sourceName.Value,targetName.Value);
						}
					}

					// Events go through AddNameMap instead of AddAlias, which keeps them apart
					// from the member aliases.
					nodes = root.SelectNodes("//EVENTS/e");
					if(nodes != null && nodes.Count > 0) {
						foreach(XmlNode node in nodes) {
							XmlNode sourceName = (XmlNode)node.Attributes["d"];
							XmlNode targetName = (XmlNode)node.Attributes["c"];
							unit.AddNameMap(sourceName.Value,targetName.Value);
						}
					}

					// Unlike the type loaders, this loader stores EXTENDS entries as plain strings
					// from their i attribute and does not follow them.
					nodes = root.SelectNodes("//EXTENDS/i");
					if(nodes != null && nodes.Count > 0) {
						if(unit.Items == null) {
							unit.Items = new ArrayList();
						}
						foreach(XmlNode node in nodes) {
							XmlNode item = (XmlNode)node.Attributes["i"];
							if(item != null) {
								unit.Items.Add(item.Value);
							}
						}
					}
				}
			}
		} catch {}
		return unit;

	}

	public static bool TypeExists(string typeName) {
		try {
			Type type = Type.GetType(typeName);
			return true;
		} catch {
			return false;
		}
	}
	
	/// <summary>
	/// Example: "D2CS.Forms.StdCtrls.TEdit" reads "&lt;RulesDirectory&gt;stdctrls/TEdit.xml". Names
	/// without the "D2CS." prefix are ignored. Each EXTENDS entry recurses, merging the members of
	/// its base type into the same info.
	/// </summary>
	private static void LoadExtensionInfo(string typeName,ReflectedClass info) {
		string unitName = null;
		string qualifier;
		if(typeName.StartsWith("D2CS.")) {
			int index = typeName.LastIndexOf(".");
			qualifier = typeName.Substring(0,index);
			typeName = typeName.Substring(index + 1);
			index = qualifier.LastIndexOf(".");
			// A name with a single dot, such as the prefix followed by ".TEdit", leaves no dot in
			// the qualifier, so the prefix itself becomes the unit folder.
			if(index != -1) {
				unitName = qualifier.Substring(index + 1);
			} else {
				unitName = qualifier;
			}
		} else {
			return;
		}

		// Only the unit folder is lower-cased; the file name keeps the case given by the EXTENDS
		// entry, which matters on case-sensitive disks.
		string path = ScriptTypeMapper.RulesDirectory + unitName.ToLower() + System.IO.Path.DirectorySeparatorChar + typeName + ".xml";
		
		try {
			if(File.Exists(path)) {
				XmlDocument document = new XmlDocument();
				document.Load(path);
				XmlNode root = document.DocumentElement;
				if(root.HasChildNodes) {
					XmlNodeList nodes = root.SelectNodes("//PROPERTIES/p");
					if(nodes != null && nodes.Count > 0) {
						foreach(XmlNode node in nodes) {
							XmlNode sourceName = (XmlNode)node.Attributes["d"];
							XmlNode targetName = (XmlNode)node.Attributes["c"];
							info.AddAlias(sourceName.Value,targetName.Value);
						}
					}

					nodes = root.SelectNodes("//FIELDS/f");
					if(nodes != null && nodes.Count > 0) {
						foreach(XmlNode node in nodes) {
							XmlNode sourceName = (XmlNode)node.Attributes["d"];
							XmlNode targetName = (XmlNode)node.Attributes["c"];
							info.AddAlias(sourceName.Value,targetName.Value);
						}
					}

					nodes = root.SelectNodes("//METHODS/m");
					if(nodes != null && nodes.Count > 0) {
						foreach(XmlNode node in nodes) {
							XmlNode sourceName = (XmlNode)node.Attributes["d"];
							XmlNode targetName = (XmlNode)node.Attributes["c"];
							info.AddAlias(sourceName.Value,targetName.Value);
						}
					}

					nodes = root.SelectNodes("//EVENTS/e");
					if(nodes != null && nodes.Count > 0) {
						foreach(XmlNode node in nodes) {
							XmlNode sourceName = (XmlNode)node.Attributes["d"];
							XmlNode targetName = (XmlNode)node.Attributes["c"];
							info.AddNameMap(sourceName.Value,targetName.Value);
						}
					}

					// Each n attribute is handed back to this method, so a chain of base types is
					// read depth first, and each file's aliases are added after those of the file
					// that named it.
					nodes = root.SelectNodes("//EXTENDS/i");
					if(nodes != null && nodes.Count > 0) {
						if(info.Items == null) {
							info.Items = new ArrayList();
						}
						foreach(XmlNode node in nodes) {
							XmlNode extendedName = (XmlNode)node.Attributes["n"];
							if(extendedName != null) {
								LoadExtensionInfo(extendedName.Value,info);
							}
						}
					}
				}
			}
		} catch {}
	
	}

	/// <summary>
	/// Fills info from &lt;RulesDirectory&gt;&lt;unit&gt;/&lt;type&gt;.xml. An OBJECT c attribute
	/// becomes SimpleName, members and events become aliases and name maps, and EXTENDS entries
	/// pull in base files through LoadExtensionInfo. Unlike the other loaders, it logs errors
	/// through ProjectConverter.ErrorReporter instead of dropping them.
	/// </summary>
	public static void LoadTypeMembers(string unitName,string typeName,ReflectedClass info) {
		unitName = unitName.ToLower();
		int index;
		if(unitName.StartsWith("borland.")) {
		    index = unitName.LastIndexOf(".");
		    unitName = unitName.Substring(index + 1);
		}
	
		string path = ScriptTypeMapper.RulesDirectory + unitName + System.IO.Path.DirectorySeparatorChar + typeName + ".xml";

		try {
			// The source may spell the type differently ("Tform"); the disk may be case-sensitive.
			if(!File.Exists(path) && Directory.Exists(Path.GetDirectoryName(path))) {
				// If several files differ from the wanted name only by case, the last one listed
				// wins.
				foreach(string file in Directory.GetFiles(Path.GetDirectoryName(path),"*.xml")) {
					if(String.Compare(Path.GetFileName(file),typeName + ".xml",true) == 0) path = file;
				}
			}
			if(File.Exists(path)) {
				XmlDocument document = new XmlDocument();
				document.Load(path);
				XmlNode root = document.DocumentElement;
				if(root.HasChildNodes) {
					XmlNode objectNode = root.SelectSingleNode("//OBJECT");
					// SimpleName changes only when c is present and not blank; BindTypeInfo later
					// uses it as the full CLR type name to look up.
					if(objectNode != null && objectNode.Attributes["c"] != null && ((XmlNode)objectNode.Attributes["c"]).Value.Trim().Length > 0) {
						info.SimpleName = ((XmlNode)objectNode.Attributes["c"]).Value;
					}	
				
					XmlNodeList nodes = root.SelectNodes("//PROPERTIES/p"); 
					if(nodes != null && nodes.Count > 0) {
						foreach(XmlNode node in nodes) {
							XmlNode sourceName = (XmlNode)node.Attributes["d"];
							XmlNode targetName = (XmlNode)node.Attributes["c"];
							info.AddAlias(sourceName.Value,targetName.Value);
						}
					}
				   
					nodes = root.SelectNodes("//FIELDS/f");
					if(nodes != null && nodes.Count > 0) {
						foreach(XmlNode node in nodes) {
							XmlNode sourceName = (XmlNode)node.Attributes["d"];
							XmlNode targetName = (XmlNode)node.Attributes["c"];
							info.AddAlias(sourceName.Value,targetName.Value);
						}
					}
				
					nodes = root.SelectNodes("//METHODS/m");
					if(nodes != null && nodes.Count > 0) {
						foreach(XmlNode node in nodes) {
							XmlNode sourceName = (XmlNode)node.Attributes["d"];
							XmlNode targetName = (XmlNode)node.Attributes["c"];
							info.AddAlias(sourceName.Value,targetName.Value);
						}
					}
				
					nodes = root.SelectNodes("//EVENTS/e");
					if(nodes != null && nodes.Count > 0) {
						foreach(XmlNode node in nodes) {
							XmlNode sourceName = (XmlNode)node.Attributes["d"];
							XmlNode targetName = (XmlNode)node.Attributes["c"];
							info.AddNameMap(sourceName.Value,targetName.Value);
						}
					}
				
					nodes = root.SelectNodes("//EXTENDS/i");
					if(nodes != null && nodes.Count > 0) {
						foreach(XmlNode node in nodes) {
							XmlNode extendedName = (XmlNode)node.Attributes["n"];
							if(extendedName != null) {
							LoadExtensionInfo(extendedName.Value,info);
							}
						}
					}
				}
			}
		} catch(Exception ex) {
			ProjectConverter.ErrorReporter.LogMessage(ex.ToString());
		}
	}

    /// <summary>
    /// Returns the tree node for a name, doing the loading work only while NeedsLoad is set. Names
    /// with the rules prefix read their XML rules before binding and are marked loaded after that
    /// attempt; other names are only bound to a CLR type. Any exception returns null, so callers
    /// must check for it.
    /// </summary>
    public static ReflectedClass ResolveTypeInfo(string typeName) {
		try {
			string name = typeName;
			ReflectedClass info = null;
			info = FindOrCreateTypeNode(name);	
			if(name.StartsWith("D2CS.") && info.NeedsLoad == true) {
				// Example: "D2CS.Forms.StdCtrls.TEdit" gives simpleName "TEdit", qualifier
				// "D2CS.Forms.StdCtrls" and unitName "StdCtrls", which LoadTypeMembers
				// lower-cases.
				int index = typeName.LastIndexOf(".");
				string qualifier = typeName.Substring(0,index);
				string simpleName = typeName.Substring(index + 1);
				index = qualifier.LastIndexOf(".");
				string unitName = null;
				if(index == -1) { 
					unitName = qualifier;
				} else {
					unitName = qualifier.Substring(index + 1);
				}

				if(unitName != null && info.NeedsLoad) {
					LoadTypeMembers(unitName,simpleName,info);
					// Binding runs after the rules are read, so an OBJECT entry that set
					// SimpleName decides which CLR type is matched.
					BindTypeInfo(info);
					info.IsLoaded = true;
					info.NeedsLoad = false;
					return info;
				}
			}
			 
			if(info.NeedsLoad) {
				BindTypeInfo(info);
			}

			// BindTypeInfo sets IsUnsupported when no type matched, and only in that case does
			// NeedsLoad stay true, so a later call tries the binding again against whatever
			// modules are loaded by then.
			if(info.NeedsLoad) {
				if(!info.IsUnsupported) {
					info.NeedsLoad = false;
				} else {
					info.NeedsLoad = true;
				}
			}
			return info;
		} catch {
			return null;
		}	
	}

    /// <summary>
    /// Loads every DLL in the directory that holds mscorlib and appends its modules to
    /// frameworkModules, skipping files that fail to load as managed assemblies; a second call
    /// appends them again. It then records the rule folders as NamespaceFolders and finally passes
    /// the GUI to ExpiryChecker.
    /// </summary>
    public static void InitializeEnvironment(GUI gui) {
        //initialize the .NET Framework types
		coreLibrary = Assembly.Load("mscorlib.dll");
		string frameworkDirectory = Path.GetDirectoryName(coreLibrary.Location);
		ArrayList files = new ArrayList();
		

		if(Directory.Exists(frameworkDirectory) == true) {
			string[] dllFiles = Directory.GetFiles(frameworkDirectory,"*.dll");
			for(int i = 0 ; i < dllFiles.Length ; i++) {
				files.Add(dllFiles[i]);
			}
		}
		Assembly assembly = null;
		Module[] modules = null;
		
		for(int i = 0 ; i < files.Count ; i++) {
			try {
				assembly = Assembly.LoadFrom((string)files[i]);
				modules = assembly.GetModules();
				for(int j = 0 ; j < modules.Length ; j++) {
					frameworkModules.Add(modules[j]);
				}
			} catch {}
		}
		
		// Directory.GetDirectories throws if RulesDirectory does not exist, and nothing here
		// catches that.
		string[] directories = Directory.GetDirectories(ScriptTypeMapper.RulesDirectory);
		string folderName = null;
		NamespaceFolders = new ArrayList();
		foreach(string directory in directories) {
			folderName = Path.GetFileName(directory);
			if(!folderName.ToLower().Equals("style")) {
			    NamespaceFolders.Add(folderName.ToLower());
			}
		}
		
		ExpiryChecker.Initialize();
		ExpiryChecker.CheckLicense(gui);
	}

    /// <summary>
    /// Reads the d attribute of every ENUMS/e element in &lt;unit&gt;/&lt;unit&gt;.xml. A missing
    /// file gives an empty list, while a parse error or an element without d gives null, so callers
    /// can tell the two cases apart.
    /// </summary>
    public static ArrayList ReadEnumNames(string unitName) {
    	ArrayList enumNames = new ArrayList();
		unitName = unitName.ToLower();
		string path = ScriptTypeMapper.RulesDirectory + unitName + System.IO.Path.DirectorySeparatorChar + unitName + ".xml";
		try {
			if(File.Exists(path)) {
				XmlDocument document = new XmlDocument();
				document.Load(path);
				XmlNode root = document.DocumentElement;
				if(root.HasChildNodes) {
					XmlNodeList nodes = root.SelectNodes("//ENUMS/e");
					if(nodes != null && nodes.Count > 0) {
					    foreach(XmlNode node in nodes) {
							    XmlNode enumName = (XmlNode)node.Attributes["d"];
							    enumNames.Add(enumName.Value);
						}
					}
				}
			}
			return enumNames;
		} catch {
			return null;
		}

    }

    /// <summary>
    /// Lists the type names a unit offers, taken from its rule folder or, for a dotted name without
    /// one, from loaded assemblies; isAssemblyNamespace is written only in those cases. Example: a
    /// folder stdctrls holding stdctrls.xml, unit.xml and TEdit.xml yields only "TEdit", in the
    /// file's own case.
    /// </summary>
    public static ArrayList ListTypeNames(string unitName,ref bool isAssemblyNamespace) {
    	ArrayList typeList = new ArrayList();

		int index;
		// The prefix stripping and the special case for system happen only while
		// ProjectConverter.LoggingEnabled is set; otherwise system is looked up as a rule folder
		// like any other unit.
		if(ProjectConverter.LoggingEnabled) {
			if(unitName.ToLower().StartsWith("borland.")) {
			    index = unitName.LastIndexOf(".");
			    unitName = unitName.Substring(index + 1);
			}
			else if(unitName.ToLower().Equals("system")) {
				CollectNamespaceTypes(unitName,typeList,ref isAssemblyNamespace);
			    return typeList;
			}
		}

		unitName = unitName.ToLower();
		string folder = ScriptTypeMapper.RulesDirectory + unitName;
		if(Directory.Exists(folder)) {
			isAssemblyNamespace = false;

			string[] files = Directory.GetFiles(folder,"*.xml");
			string fileName;
			string typeName;
			foreach(string file in files) {
				fileName = Path.GetFileName(file).ToLower();
				// Both fileName and unitName are lower-cased here.
				if(!fileName.Equals(unitName + ".xml") && !fileName.Equals("unit.xml")) {
					typeName = Path.GetFileNameWithoutExtension(file);
					if(!typeList.Contains(typeName)) {
						typeList.Add(typeName);
					}
				}
			}
		} else if(unitName.IndexOf(".") > 0) {
			  CollectNamespaceTypes(unitName,typeList,ref isAssemblyNamespace);
		}
		return typeList;
    }

	/// <summary>
	/// Adds to typeList the upper-cased simple names of types whose full name starts with
	/// namespaceName plus a dot, searching framework modules first and imported ones after.
	/// Example: "System.Xml" gives the prefix "SYSTEM.XML."; System.Xml.XmlNode adds "XMLNODE",
	/// while System.Xml.Schema.XmlSchema is skipped because a dot remains. The list can hold
	/// duplicates when modules share type names.
	/// </summary>
	public static void CollectNamespaceTypes(string namespaceName,ArrayList typeList,ref bool found) {
		try {
		string prefix = namespaceName.ToUpper() + ".";
		Module module = null;
		string fullName = null;
		string typeName = null;
	    for(int i = 0 ; i < frameworkModules.Count ; i++) {
			module = (Module)frameworkModules[i];
			if(module != null) {
				Type[] types = null;
				try{
					// When some types of a module cannot load, the exception still carries the
					// ones that did, with nulls for the rest, and the loop skips those nulls.
					types = module.GetTypes();
				} catch(ReflectionTypeLoadException loadException) {
					types = loadException.Types;
				}

				if(types != null) {
					for(int j = 0 ; j < types.Length ; j++) {
						Type type = types[j];
						if(type == null) {
							continue;
						}
						fullName = type.FullName.ToUpper();
						if(fullName.StartsWith(prefix)) {
							// In framework modules, any type inside the namespace sets found, even
							// one in a deeper namespace; in imported modules, only a type that is
							// added sets it.
							found = true;
							typeName = fullName.Substring(prefix.Length);
							if(typeName.IndexOf(".") == -1) {
								typeList.Add(typeName);
							}
						}
					}
				}
			}
		}

		if(importedModules != null) {
			for(int i = 0 ; i < importedModules.Count ; i++) {
				module = (Module)importedModules[i];
				if(module != null) {
					// GetTypes is not guarded here, so a load failure in an imported module jumps
					// to the outer catch and ends the search with what was collected so far.
					foreach(Type type in module.GetTypes()) {
						fullName = type.FullName.ToUpper();
						if(fullName.StartsWith(prefix)) {
							typeName = fullName.Substring(prefix.Length);
							if(typeName.IndexOf(".") == -1) {
								found = true;
								typeList.Add(typeName);
							}
						}
					}
				}
			}
		}
		} catch {}
	}

	/// <summary>
	/// Attaches a CLR type to info in three stages and stops at the first hit. It checks framework
	/// modules matched on SimpleName, then imported modules matched on ClassName, then a COM class
	/// looked up with ClassName as ProgID. Matching compares upper-cased full names, so case is
	/// ignored. If nothing matches, IsUnsupported is set; an exception, such as one from a null
	/// SimpleName, leaves info as it was up to that point.
	/// </summary>
	public static void BindTypeInfo(ReflectedClass info) {
		try {
		string lookupName = info.SimpleName.ToUpper();
		Module module = null;
		for(int i = 0 ; i < frameworkModules.Count ; i++) {
			module = (Module)frameworkModules[i];
			if(module != null) {
				Type[] types = null;
				try{
					types = module.GetTypes();
				} catch(ReflectionTypeLoadException loadException) {
					types = loadException.Types;
				}

				if(types != null) {
					for(int j = 0 ; j < types.Length ; j++) {
						Type type = types[j];
						if(type == null) {
							continue;
						}
						string fullName = type.FullName.ToUpper();

						if(fullName.Equals(lookupName)) {
							ApplyTypeMembers(type,info);
							return;
						}
					}
				}
			}
		}

		// Modules from type libraries are matched on ClassName rather than on the SimpleName taken
		// from the rules.
		lookupName = info.ClassName.ToUpper();
		if(importedModules != null) {
            for(int i = 0 ; i < importedModules.Count ; i++) {
				module = (Module)importedModules[i];
				if(module != null) {
					foreach(Type type in module.GetTypes())	{
						string fullName = type.FullName.ToUpper();
						if(fullName.Equals(lookupName)) {
							ApplyTypeMembers(type,info);
							return;
						}
					}
				}
			}
		}

		Type comType = null;
		try { comType = Type.GetTypeFromProgID(info.ClassName); } catch {} // throws on Mono
		if(comType != null) {
		    // A COM match clears NeedsLoad here; the two module stages leave that to the caller.
		    if (info.NeedsLoad == true) {
		        info.NeedsLoad = false;
		    }
			ApplyTypeMembers(comType,info); 
			return;
		} else {
			info.IsUnsupported = true;
		}

		} catch(ReflectionTypeLoadException) {
		} catch(FileNotFoundException) {
		} catch {
		}
	}

	/// <summary>
	/// Copies the interfaces and the public fields, properties, methods and events that reflection
	/// reports into info, replacing any earlier arrays, and keeps the type itself in ClrType.
	/// </summary>
	private static void ApplyTypeMembers(Type type,ReflectedClass info) {
		info.Types = type.GetInterfaces();
	
		info.Fields = type.GetFields();
		info.Properties = type.GetProperties();
		info.Methods = type.GetMethods();
		info.Events = type.GetEvents();
		info.ClrType = type;			
	}

	/// <summary>
	/// Indexes the public types of a module in typeNames and, for ActiveX wrappers, in activeXTypes
	/// as well, and registers the members of every enum, public or not. Exceptions from
	/// Module.GetTypes reach the caller.
	/// </summary>
	private static void RegisterModuleTypes(Module module,bool isActiveX) {
		Type[] types = module.GetTypes();
		string key = null;
		if(types != null) {
			foreach(Type type in types) {
				if(type.IsPublic) {
					if(isActiveX) {
						// The first two characters of the lower-cased name are dropped, so "AxFoo"
						// is stored as "foo". The second key removes every "Ax" from the full
						// name, so "AxFooLib.AxFoo" becomes "foolib.foo".
						key = type.Name.ToLower();
						key = key.Substring(2);
						if(!typeNames.Contains(key)) {
							typeNames.Add(key,type.FullName);
						}
						key = type.FullName.Replace("Ax","").ToLower();
						if(activeXTypes == null) {
							activeXTypes = new Hashtable();
						}
						if(!activeXTypes.Contains(key)) {
							activeXTypes.Add(key,type.FullName);
						}
					} else {
						if(!typeNames.Contains(type.Name.ToLower())) {
						    typeNames.Add(type.Name.ToLower(),type.FullName);
						}
					}
				}
				if(type.IsEnum) {
					RegisterEnumNames(type);
				}
			}
		}
	}

	/// <summary>
	/// Tests the enum member table without regard to case; returns false before any table exists.
	/// </summary>
	public static bool HasEnumMapping(string name) {
		if(enumMap == null) {
			return false;
		}
		string key = name.ToLower();
		if(enumMap.Contains(key)) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the qualified member for a bare enum member name, or the name unchanged when none is
	/// known. Example: after an enum Foo.Align with member Left is registered, "LEFT" gives
	/// "Foo.Align.Left".
	/// </summary>
	public static string GetEnumMapping(string name) {
		if(enumMap == null) {
			return name;
		}
		
		string key = name.ToLower();
		if(enumMap.Contains(key)) {
			return enumMap[key].ToString();
		}
		return name;
	}

	/// <summary>
	/// Keys are member names alone, so when two enums share a member name the first enum registered
	/// keeps it.
	/// </summary>
	private static void RegisterEnumNames(Type type) {
		if(enumMap == null) {
			enumMap = new Hashtable();
		}
		if(!type.IsEnum) {
			return;
		}
		string[] names = Enum.GetNames(type);
		foreach(String name in names) {
			if(!enumMap.Contains(name.ToLower())) {
				enumMap.Add(name.ToLower(),type.FullName + "." + name);
			}
		}
	}

    /// <summary>
    /// Binds System.Xml.XmlNode and then overlays the xmldom rule file, doing both only while the
    /// node still needs loading. This file follows different conventions from the other loaders:
    /// the source name comes from v and is lower-cased, events are keyed by the lower-cased c value
    /// and mapped to v, and DEFAULTPROPERTY sets MemberName. Errors are shown in a message box.
    /// </summary>
    private static void LoadXmlNodeInfo() {
    	ReflectedClass info = FindOrCreateTypeNode("System.Xml.XmlNode");
		if(info.NeedsLoad) {
			BindTypeInfo(info);

			string typeName = "System.Xml.XmlNode";
			string path = ScriptTypeMapper.RulesDirectory + System.IO.Path.DirectorySeparatorChar + "xmldom" + System.IO.Path.DirectorySeparatorChar + typeName + ".xml";
			try {
				if(File.Exists(path)) {
					XmlDocument document = new XmlDocument();
					document.Load(path);
					XmlNode root = document.DocumentElement;
					if(root.HasChildNodes) {
						XmlNodeList	nodes = root.SelectNodes("//PROPERTIES/p");
						if(nodes != null && nodes.Count > 0) {
							foreach(XmlNode node in nodes) {
								XmlNode sourceName = (XmlNode)node.Attributes["v"];
								XmlNode targetName = (XmlNode)node.Attributes["c"];
								info.AddAlias(sourceName.Value.ToLower(),targetName.Value);
							}
						}
						nodes = root.SelectNodes("//METHODS/m");
						if(nodes != null && nodes.Count > 0) {
							foreach(XmlNode node in nodes) {
								XmlNode sourceName = (XmlNode)node.Attributes["v"];
								XmlNode targetName = (XmlNode)node.Attributes["c"];
								info.AddAlias(sourceName.Value.ToLower(),targetName.Value);
							}
						}
						nodes = root.SelectNodes("//EVENTS/e");
						if(nodes != null && nodes.Count > 0) {
							foreach(XmlNode node in nodes) {
								XmlNode targetName = (XmlNode)node.Attributes["c"];
								XmlNode sourceName = (XmlNode)node.Attributes["v"];
								info.AddNameMap(targetName.Value.ToLower(),sourceName.Value);
							}
						}
						XmlNode defaultProperty = root.SelectSingleNode("//DEFAULTPROPERTY");
						if(defaultProperty!=null) {
							info.MemberName = defaultProperty.InnerText;
						}
					}
				}
			} catch(Exception ex) {
				MessageBox.Show("Loading '"+path+"' error: "+ex.Message);
			}
		}
    }

    /// <summary>
    /// Copies the library file from BinDirectory into the project's bin folder, overwriting an
    /// older copy, and then loads the copy, adding its modules to importedModules and indexing
    /// their type names. A failed copy is ignored as long as a copy already exists there. The path
    /// is joined with a backslash, so projectDirectory is expected without a trailing separator.
    /// </summary>
    private static void LoadAdoLibrary(string projectDirectory) {
    	string sourceFile = ScriptTypeMapper.BinDirectory + "nceADO.dll";
    	if(!File.Exists(sourceFile)) {
			return;
		}
    	
		string targetFile = projectDirectory + "\\bin\\nceADO.dll";

		try {
			File.Copy(sourceFile,targetFile,true);
		} catch {}

		if(!File.Exists(targetFile)) {
			return;
		}
			
		Assembly assembly = Assembly.LoadFrom(targetFile);
		Module[] modules = assembly.GetModules();
		for(int i = 0 ; i < modules.Length ; i++) {
			importedModules.Add(modules[i]);
			RegisterModuleTypes(modules[i],false);
		}
	}
	
    /// <summary>
    /// Imports a COM type library or an .ocx control and registers the generated assemblies; the
    /// result is true for an .ocx and false otherwise. projectDirectory must end with a separator,
    /// because bin is appended to it directly.
    /// </summary>
    public static bool ImportTypeLibrary(string libraryPath,string projectDirectory) {
		bool isActiveX = false;

    	try {
		string libraryFile = libraryPath;

		string outputDirectory = projectDirectory + "bin" + System.IO.Path.DirectorySeparatorChar;
		if(!Directory.Exists(outputDirectory)) {
			Directory.CreateDirectory(outputDirectory);
		}
		
		// Type-library assemblies go to importedModules, where BindTypeInfo matches them on
		// ClassName; control wrappers go to frameworkModules, where they are matched on SimpleName
		// and also indexed as ActiveX names.
		if(!libraryFile.ToLower().EndsWith(".ocx")) {
			//load from typelib
			try {
			    ConversionOptions options = new ConversionOptions();
				options.InputPath = new FileInfo(libraryFile).FullName;
				options.OutputDirectory = new FileInfo(outputDirectory).FullName;
			    int result = TypeLibImportHelper.ConvertTypeLib(options);
				// A nonzero result from the converter is reported as an error and returns false
				// before anything is loaded.
				if(result != 0) {
		            ProjectConverter.ErrorReporter.ReportError("Unable to load typelib:" + libraryPath);
    				return false;
				}
					
				foreach(string file in options.GeneratedFiles) {

					Assembly assembly = null;
					assembly = Assembly.LoadFrom(file);
					// Logging and assembly registration are skipped when no ErrorReporter exists,
					// but the modules are still indexed.
					if(ProjectConverter.ErrorReporter != null) {
	                	ProjectConverter.ErrorReporter.LogStatus("Importing " + Path.GetFullPath(file));
						ProjectConverter.ErrorReporter.AddAssembly(assembly);
					}

					Module[] modules = assembly.GetModules();
					for(int i = 0 ; i < modules.Length ; i++) {
						importedModules.Add(modules[i]);
						RegisterModuleTypes(modules[i],false);
					}
				}

			} catch {}
		} else {
			//load from ocx
			isActiveX = true;
			// isActiveX is already true at this point, so an .ocx returns true even when a later
			// step throws into the outer empty catch.
			AxImporter.Options importOptions = new AxImporter.Options();
			importOptions.outputDirectory = outputDirectory;
			importOptions.genSources = false;
			importOptions.silentMode = false;
			importOptions.overwriteRCW = false;
			AxImporter importer = new AxImporter(importOptions);
			importer.GenerateFromFile(new FileInfo(libraryFile));
			string[] generatedAssemblies = importer.GeneratedAssemblies;
			string generatedFile = null;

			for(int i = 0 ; i < generatedAssemblies.Length ; i++) { 
				Assembly generatedAssembly = null;
				generatedFile = generatedAssemblies[i];
				generatedAssembly = Assembly.LoadFrom(generatedFile);
				// Of the generated assemblies, only those whose path ends with
				// importOptions.outputName have their modules added; the others are loaded but not
				// indexed.
				if(generatedFile.EndsWith(importOptions.outputName)) 		{
					Module[] modules = generatedAssembly.GetModules();
					for(int j = 0 ; j < modules.Length ; j++) {
						frameworkModules.Add(modules[j]);
						RegisterModuleTypes(modules[j],true);
					}
				}
			}
		}
		} catch {}
		return isActiveX;
	}

}

/// <summary>
/// Receives callbacks during type library conversion: events are ignored, and each referenced type
/// library is converted when it is asked for.
/// </summary>
public class TypeLibNotifySink : ITypeLibImporterNotifySink
{

    public void ReportEvent(ImporterEventKind eventKind, int eventCode, string eventMsg)
    {

    }

    /// <summary>
    /// Converts the referenced library into an in-memory assembly named after the library with a
    /// .dll suffix, passing a new sink so that its own references resolve the same way. The
    /// trailing nulls supply no strong-name key and no explicit namespace or version. Any failure
    /// returns null.
    /// </summary>
    public virtual Assembly ResolveRef(Object Typelib)
    {

        try
        {
            ITypeLibConverter TLBConverter = new TypeLibConverter();
            AssemblyBuilder AsmBldr = TLBConverter.ConvertTypeLibToAssembly(
                Typelib,
                Marshal.GetTypeLibName((UCOMITypeLib)Typelib) + ".dll",
                TypeLibImporterFlags.None,
                new TypeLibNotifySink(),
                null,
                null,
                null,
                null);
            return AsmBldr;
        }
        catch (System.Exception)
        {
            return null;
        }
    }
}
