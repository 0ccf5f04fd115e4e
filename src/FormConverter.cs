/*
 * Turns one form description file into C# designer code for a Windows Forms class. The constructor
 * first tests the file's header and converts binary files to text. It then reads the text into one
 * string and parses it into a tree of form, controls, menu items and collection items. While
 * parsing, a container stack matches each BEGIN-style object line with its END. The fields
 * currentForm, currentControl and currentContainer mirror the top of that stack, so each property
 * or child line goes to the right owner. After parsing, the Generate methods and BuildInitCode
 * read that tree and emit fields, InitializeComponent, Dispose, the constructor and Main, while
 * MenuItemConverter and StringList handle menus and quoted string lists.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Resources;

public class FormConverter {
    // 公共字段
    public string sourcePath;  // 文件的名称;
    public string designerName;
    public string typeName;
    public string ownerName;
    public int formHeight;      // height of object
    public int formLeft;      // left of object
    public int formTop;      // top of object
    public int formWidth;      // width of object
    /// <summary>
    /// Holds every font.* property of the form; SetProperty creates it on the first such property,
    /// and BuildInitCode emits it only when it is non-null.
    /// </summary>
    public FontInfo fontInfo;      // 对象的字体属性。
    /// <summary>
    /// Keys are stored lowercased and with caption renamed to text; geometry, font.* and hint
    /// values never reach this table unless their number fails to parse.
    /// </summary>
    public Hashtable properties; // 对象的属性（除字体属性）
    /// <summary>
    /// Non-menu children added directly to the form; menu converters go to menuItems instead, so
    /// BuildInitCode can emit the two groups separately.
    /// </summary>
    public ArrayList controls; // 对象的子控件
    private SourceUnit sourceUnit;    // 代码解析器对象
    /// <summary>
    /// Set by the first object line parsed; later object lines see it non-null and become children,
    /// so only one root form exists per file.
    /// </summary>
    public MemberDefinition rootType = null; // include some information of the object to build up. 
    /// <summary>
    /// Set from the form's hint property; emitted as a SetToolTip call only for Windows Forms
    /// roots.
    /// </summary>
    private string toolTipText = null; // toolTip的文本值。
    public int pendingCount = 0;
    public bool isDirty = false;
    public bool isLoaded = false;
    /// <summary>
    /// Shared with the SourceUnit through EnsureResx, so every converter working on the same unit
    /// writes into one .resx file.
    /// </summary>
    public ResXResourceWriter resxWriter = null; // 资源文件的写入器
    public bool resxWritten = false;  // 指示资源文件是否已输出。
    /// <summary>
    /// After readFile this is one more than the count of lines read, because it is incremented
    /// before the end-of-file check; a three-line file leaves 4.
    /// </summary>
    public int lineNumber = 0; // 从输入文件读取的行数。
    public bool hasErrors = false;
    public ArrayList menuItems;  // MenuItem List
    /// <summary>
    /// Every object created during parsing, including tab pages and collection items, in creation
    /// order; GenerateDeclarations emits one new-statement per entry.
    /// </summary>
    public ArrayList allControls; // 对象的全部列表
    /// <summary>
    /// True only when the constructor replaced sourcePath with a converted text copy; readFile uses
    /// it to decide whether to delete that copy.
    /// </summary>
    private bool isConvertedFile = false;  // 指示当前文件是否由二进制文件转换而来
    /// <summary>
    /// Copied from the root type's writer; it switches on layout, location, size, tooltip and
    /// AddRange output.
    /// </summary>
    private bool isWinForm = false;  // 指示当前窗体是否派生自 Windows Forms
    /// <summary>
    /// Counter behind the Unnamed_N names given to object lines that have no "name :" part; the
    /// first one is Unnamed_0.
    /// </summary>
    private int unnamedIndex = 0;  // 无名称对象的索引。
    /// <summary>
    /// Tab index of the next tab page inside one Tabs.Strings list; it resets to 0 at each such
    /// list.
    /// </summary>
    private int tabIndex = 0;  // index for TabPage
    /// <summary>
    /// Never reset, so tab page names stay unique across all Tabs.Strings lists in the file.
    /// </summary>
    private int tabPageCount = 0;  // count for TabPage's name
    private MemberDefinition formClass;
    /// <summary>
    /// After AddChildObject, BeginComplexProperty, EndObject or the root line, at most one of these
    /// three fields is non-null, and it is the stack's top; property and child routing checks them
    /// in the order control, form, container.
    /// </summary>
    public ControlWrapper currentControl = null;   // currently child object
    public FormConverter currentForm = null;  // currently container object
    public IPropertyWriter currentContainer = null;  // currently complex object
    /// <summary>
    /// Each FormConverter has its own stack, so parseFile starts with it empty even when an
    /// earlier file's parse threw midway and left entries behind.
    /// </summary>
    private Stack containerStack = new Stack();  // container stack for "BEGIN" , "END"

    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="parser">代码解析器对象</param>
    /// <param name="fileName">被解析的文件</param>
    public FormConverter(SourceUnit parser, string fileName) {
        // The constructor runs the whole pipeline in order: detect type, convert when binary, read
        // text, parse; results stay in the fields for the Generate methods.
        parser.LogStatus("Converting: " + fileName);
        sourceUnit = parser;
        properties = new Hashtable();
        sourcePath = fileName;
        controls = new ArrayList();
        menuItems = new ArrayList();
        allControls = new ArrayList();
        formClass = null;
        isWinForm = false;
        unnamedIndex = 0;
        isConvertedFile = false;
        // convert binary file to ASCII file
        if (judgeFile(sourcePath) == 1) {
            // A failed conversion is only reported, and readFile then goes on to read the original
            // file with its binary content.
            try {
                DfmToTextConverter textConverter = new DfmToTextConverter(fileName);
                textConverter.ConvertFile();
                sourcePath = textConverter.outputPath;
                isConvertedFile = true;
            } catch (Exception ioe) {
                parser.ReportError("Unable to convert " + fileName + " : " + ioe.Message);
            }
        }
        // read file to string
        StringBuilder fileStrBuild = new StringBuilder();
        // Only judgeFile's result 1 changes anything; results 0 and -1 both read sourcePath as
        // text.
        readFile(fileStrBuild);
        // Parse errors are reported instead of thrown, so the object keeps whatever it collected
        // before the failure.
        try {
            // 解析文本
            parseFile(fileStrBuild.ToString());
        } catch (Exception ioe) {
            parser.ReportError(ioe.Message);
        }
    } // end of constructor

    /// <summary>
    /// judge来源文件的类型
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns>
    /// 来源文件是二进制文件，返回"1"
    /// 来源文件是ASCII格式的文件，返回"0"
    /// 否则，返回"-1"
    /// </returns>
    private int judgeFile(string fileName) {
        // Reads the first four bytes as one little-endian Int32 and classifies the file from it.
        int fileType;
        FileInfo oldFile = new FileInfo(fileName);
        BinaryReader reader = new BinaryReader(oldFile.OpenRead(), Encoding.Default);
        // The (byte) cast keeps the first byte of the file, and the (ushort) cast keeps the first
        // two; the full value is also compared with the header the comment below calls TPF0.
        fileType = reader.ReadInt32();
        reader.Close();
        // 二进制文件头第一个字节为 255，或者文件头为 TPF0
        if (((byte)fileType == 255) || (fileType == 0x30465054)) {
            return 1;
        }
        // 文本文件的开头字符
        if (((ushort)fileType == 0x6F) || ((ushort)fileType == 0x4F) || ((ushort)fileType == 0x69) ||
            ((ushort)fileType == 0x49) || ((ushort)fileType == 0x20) || ((ushort)fileType == 0x0D) ||
            ((ushort)fileType == 0x0B) || ((ushort)fileType == 0x09)) {
            return 0;
        }
        // Any header matching neither test yields -1, which the constructor treats like text.
        return -1;
    }

    /// <summary>
    /// 把文本文件读成字符串
    /// </summary>
    /// <param name="fileStrBuild">用于读取到的字符串</param>
    /// <returns></returns>
    private string readFile(StringBuilder fileStrBuild) {
        // Rebuilds the text with "\n" after every line, so the scanner sees uniform line ends
        // whatever the file used.
        FileInfo fileInfo = new FileInfo(sourcePath);
        StreamReader reader = new StreamReader(fileInfo.OpenRead(), Encoding.Default);
        string line = null;
        lineNumber = 0;
        while (true) {
            line = reader.ReadLine();
            lineNumber++;
            if (line == null) {
                break;
            }
            fileStrBuild.Append(line).Append("\n");
        }
        reader.Close();

        // 如果当前文件是通过转换二进制文件获得的，
        // 则删掉转换得到的临时文件
        if (isConvertedFile && (sourcePath.StartsWith(ScriptTypeMapper.LogsDirectory))) {
            // Removes the temporary text file made by the binary conversion, but only when it lies
            // under the logs directory.
            fileInfo.Delete();
        }
        return fileStrBuild.ToString();
    }

    /// <summary>
    /// 解析目标文本
    /// 解析得到的信息全部保存在FormConverter对象当中。
    /// </summary>
    /// <param name="fileString">输入的字符串</param>
    private void parseFile(string fileString) {
        // Walks the text one statement at a time; each branch consumes its statement and reads the
        // next leading name before looping, and the loop stops when the scanner returns null or
        // the root's END empties the stack.
        SourceScanner scanner = new SourceScanner(fileString);
        string command = null, text = null, temp = null;
        string thisString = scanner.ReadQualifiedName();
        while (thisString != null) {
            thisString = thisString.ToLower();
            if (thisString.Equals("\n")) {
                // 忽略空内容
                thisString = scanner.ReadToken();
            } else if (thisString.Equals("object") || thisString.Equals("inline") || thisString.Equals("inherited")) {
                // 对象定义语句
                thisString = scanner.ReadToken();
                // In the usual "object Name : Type" form, thisString already holds the name and
                // the token after ':' is the type.
                temp = scanner.PeekToken();
                if (temp.Equals(":")) {
                    // 正常格式 BEGIN TYPE : NAEM
                    temp = scanner.ReadToken();
                    text = scanner.ReadToken();
                } else {
                    // 异常格式： 没有使用 BEGIN  NAME TYPE
                    // 无名称对象的索引。
                    text = thisString;
                    // With no colon, the single token is the type, and a generated name such as
                    // Unnamed_0, Unnamed_1 stands in for it.
                    thisString = "Unnamed_" + unnamedIndex;
                    unnamedIndex++;
                }
                // 为整个窗体
                if (rootType == null) {
                    // The first object is the form itself: its symbol is looked up, or created
                    // with a type resolved from the text, and it becomes the base of the stack.
                    currentForm = this;
                    // include some information of the object to build up. 
                    rootType = sourceUnit.Symbols.FindInScope(thisString);
                    // A symbol already known in scope keeps its existing return type; only a new
                    // symbol gets its type resolved from this line.
                    if (rootType == null) {
                        rootType = sourceUnit.Symbols.FindOrCreate(thisString);
                        // 生成对象的类型
                        rootType.returnType = TypeMapper.ResolveType(sourceUnit, text);
                    }
                    // formClass is the resolved class of the root, and later children attach to it
                    // and event bindings look up handler names in it.
                    formClass = rootType.returnType.Origin;
                    formClass.typeWriter.SetCustomSection(this);
                    if (formClass.typeWriter.IsWinFormsDerived) {
                        isWinForm = true;
                    }
                    //增加名称属性
                    this.SetProperty("name", "\"" + thisString + "\"");
                    // Windows Forms roots always get AutoScroll set to True in addition to the
                    // parsed properties.
                    if (isWinForm) {
                        this.SetProperty("AutoScroll", "True");
                    }
                    // 当前控件置空
                    currentControl = null;
                    // The form is pushed so the matching END pops it and empties the stack, which
                    // ends parsing.
                    containerStack.Push(this);
                    currentContainer = null;
                    scanner.ReadToEndOfLine();
                    thisString = scanner.ReadQualifiedName();
                } else {
                    // 对象语句
                    ControlWrapper d = null;
                    // Only these three type names become menu converters; all other types become
                    // ordinary control wrappers.
                    if (text.Equals("TMainMenu") || text.Equals("TPopupMenu") || text.Equals("TMenuItem")) {
                        d = new MenuItemConverter(text, thisString, sourceUnit, this);
                    } else {
                        d = new ControlWrapper(text, thisString, sourceUnit, this);
                    }
                    // The child is attached to the form class before it becomes current, and
                    // AddChildObject then makes it the stack top that receives the following
                    // property lines.
                    d.Attach(formClass);
                    // 添加到对象对象
                    AddChildObject(d);
                    allControls.Add(d);
                    scanner.ReadToEndOfLine();
                    thisString = scanner.ReadQualifiedName();
                }
            } else if (thisString.Equals("end")) {
                // END对象语句
                containerStack.Pop();
                // END and '>' both close the innermost open object, and EndObject restores the
                // routing fields from the new top.
                EndObject();
                // Emptying the stack means the root form closed; any text after it is not read.
                if (containerStack.Count == 0) {
                    break;
                }
                thisString = scanner.ReadQualifiedName();
            } else if (thisString.Equals(">")) {
                // ITEM对象语句
                containerStack.Pop();
                // '>' closes a collection opened by '<', whose collector was pushed by
                // BeginComplexProperty.
                EndObject();
                if (containerStack.Count == 0) {
                    break;
                }
                thisString = scanner.ReadQualifiedName();
            } else {
                // thisString is already lowercased, so this matches item in any case.
                if (thisString.ToLower().Equals("item")) {
                    // item语句
                    string andString = scanner.PeekToken();
                    // An item followed by '=' is an ordinary property called item; without '=', it
                    // starts an unnamed collection entry that is pushed like an object and closed
                    // by a later END.
                    if (!andString.Equals("=")) {
                        ControlWrapper item = new ControlWrapper(sourceUnit, this);
                        AddChildObject(item);
                        allControls.Add(item);
                        item.Attach(formClass);
                        scanner.ReadToEndOfLine();
                        thisString = scanner.ReadQualifiedName();
                        continue;
                    }
                }
                // property语句
                command = scanner.ReadToken();
                // Lines without '=' after the name are skipped whole.
                if (command.Equals("=")) {
                    // The first value token decides the value's form: '(' opens a list, '<' a
                    // collection, a leading quote is a string, '{' is binary data and anything
                    // else is kept as raw text.
                    text = scanner.ReadConcatenatedString();
                    if (text.Trim().Equals("(")) {
                        // 括号括起来的文本
                        StringList stringList = new StringList();
                        // List lines are read until a line that is only ')'; a '+' line marks that
                        // the next line continues the previous value.
                        string line = scanner.ReadConcatenatedString();
                        bool isTabStrings = false;
                        bool concatNext = false;
                        // A Tabs.Strings list creates tab pages instead of being stored; tabIndex
                        // restarts so each list's pages are numbered from 0.
                        if (thisString.ToLower().Equals("tabs.strings")) {
                            // process Tabs.Strings
                            isTabStrings = true;
                            tabIndex = 0;
                        }
                        while (line != null && !line.Trim().Equals(")")) {
                            if (line.Trim().Length > 0) {
                                // Each quoted line in a Tabs.Strings list becomes one tab page
                                // with that text as its caption.
                                if (line.StartsWith("\"")) {
                                    if (isTabStrings) {
                                        AddTabPage(line);
                                    }
                                }
                                // For a list line sequence "ab", +, "cd", the "+" sets concatNext
                                // and the next line is joined, leaving one value "abcd".
                                if (line.Equals("+")) {
                                    concatNext = true;
                                } else if (concatNext) {
                                    stringList.JoinLastValue(line);
                                    concatNext = false;
                                } else {
                                    stringList.AddValue(line);
                                }
                            }
                            line = scanner.ReadQualifiedName();
                        }
                        // The collected list is stored as a StringList, whose ToString later
                        // formats it as a braced, comma-separated list.
                        if (!isTabStrings) {
                            AddPropertyToCurrent(thisString, stringList);
                        }
                    } else if (text.Trim().Equals("<")) {
                        // The collector is added as the property value first and then pushed, so
                        // the items that follow go into it until the closing '>'.
                        PropertyCollector collector = new PropertyCollector(thisString, currentControl);
                        AddPropertyToCurrent(thisString, collector);
                        BeginComplexProperty(collector);
                    } else if (text.StartsWith("\"")) {
                        // A quoted value is kept with its quotes, so later code does not add
                        // another pair.
                        AddPropertyToCurrent(thisString, text);
                    } else if (text.Trim().Equals("{")) {
                        // Binary values need the resource writer, so it is opened on first use
                        // before the data is stored.
                        if (resxWriter == null) {
                            EnsureResx();
                        }
                        // 二进制数据
                        text = scanner.ReadUntilCloseBrace();
                        // Reads everything up to the closing brace, which may span many lines, and
                        // hands it to the current owner as a resource.
                        AddBinaryToCurrent(thisString, text);
                    } else {
                        AddPropertyToCurrent(thisString, text);
                    }
                    // The rest of the property line is discarded before the next statement's name
                    // is read.
                    scanner.ReadToEndOfLine();
                    thisString = scanner.ReadQualifiedName();
                } else {
                    scanner.ReadToEndOfLine();
                    thisString = scanner.ReadQualifiedName();
                }
            } // if else
        } // while thisString is not null
    } // end function

    /// <summary>
    /// 增加TabPages
    /// </summary>
    private void AddTabPage(string text) {
        // Example: with tabPageCount 3 and tabIndex 0, the page is named _tabpage3 and gets
        // tabindex 0; both counters then advance.
        string name = "_tabpage" + tabPageCount;
        // Each page uses the full TabPage type name directly instead of a type name from the file.
        ControlWrapper child = new ControlWrapper("System.Windows.Forms.TabPage", name, sourceUnit, this);
        child.Attach(formClass);
        // The page is always declared through allControls, but it is made a child only when a
        // control is current.
        allControls.Add(child);
        if (currentControl != null) {
            currentControl.AddChild(child);
        }
        // Every page gets the same fixed size and position; only its text and tab index vary.
        child.AddProp("text", text);
        child.AddProp("height", "7");
        child.AddProp("width", "321");
        child.AddProp("left", "4");
        child.AddProp("top", "22");
        child.AddProp("tabindex", tabIndex + "");
        tabIndex++;
        tabPageCount++;
    }

    /// <summary>
    /// add the control as one child
    /// </summary>
    /// <param name="child"> 抽象图控件 </param>
    public void AddControl(ControlWrapper child) {
        // Menu converters are kept apart from ordinary controls, because BuildInitCode emits their
        // properties and AddRange calls after the form's controls.
        if (child is MenuItemConverter) {
            if (menuItems == null) {
                menuItems = new ArrayList();
            }
            menuItems.Add(child);
            return;
        }
        if (controls == null) {
            controls = new ArrayList();
        }
        controls.Add(child);
    }

    /// <summary>
    /// add attribute of object to Hashtable
    /// </summary>
    /// <param name="attributeName"> attribute name </param>
    /// <param name="attributeValue"> attribute value </param>
    public void SetProperty(string attributeName, Object attributeValue) {
        // Names are matched case-insensitively, and caption is stored as text.
        attributeName = attributeName.ToLower();
        if (attributeName.Equals("caption"))
            attributeName = "text";
        // The four geometry names go into the form fields instead of the table; clientheight and
        // height share formHeight, so whichever comes later wins.
        try {
            // If the value is not a base-10 integer, the exception is swallowed and the name falls
            // through to the checks below, ending in the properties table.
            if (attributeName.Equals("height") || attributeName.Equals("clientheight")) {
                formHeight = Convert.ToInt32(attributeValue.ToString(), 10);
                return;
            } else if (attributeName.Equals("top")) {
                formTop = Convert.ToInt32(attributeValue.ToString(), 10);
                return;
            } else if (attributeName.Equals("left")) {
                formLeft = Convert.ToInt32(attributeValue.ToString(), 10);
                return;
            } else if (attributeName.Equals("width") || attributeName.Equals("clientwidth")) {
                formWidth = Convert.ToInt32(attributeValue.ToString(), 10);
                return;
            }
        } catch {
        }
        // 字体属性从属性列表中删除。
        if (attributeName.StartsWith("font.")) {
            // Font properties are collected into one FontInfo, so that BuildInitCode emits a
            // single Font assignment.
            if (fontInfo == null)
                fontInfo = new FontInfo();
            fontInfo.AddProp(attributeName, attributeValue);
            return;
        }
        // hint becomes the tooltip text and is not kept as a property.
        if (attributeName.Equals("hint")) {
            toolTipText = attributeValue.ToString();
            return;
        }
        // A repeated name overwrites the earlier value, so the last occurrence in the file wins.
        if (!properties.ContainsKey(attributeName)) {
            properties.Add(attributeName, attributeValue);
        } else {
            properties[attributeName] = attributeValue;
        }
    }

    /// <summary>
    /// 结束一个对象的定义
    /// </summary>
    private void EndObject() {
        // The closing control gets its class fixups before the routing fields are cleared.
        if (currentControl != null) {
            currentControl.ApplyClassFixups();
        }
        currentForm = null;
        currentControl = null;
        currentContainer = null;
        // The new top decides which single routing field is set; with an empty stack all three
        // stay null and further lines are not routed.
        if (containerStack.Count > 0) {
            object peekObject = containerStack.Peek();
            if (peekObject is FormConverter) {
                currentForm = (FormConverter)peekObject;
            } else if (peekObject is ControlWrapper) {
                currentControl = (ControlWrapper)peekObject;
            } else if (peekObject is IPropertyWriter) {
                currentContainer = (IPropertyWriter)peekObject;
            }
        }
    }

    /// <summary>
    /// 增加一个二进制属性
    /// </summary>
    /// <param name="name">属性名</param>
    /// <param name="obj">属性值</param>
    public virtual void addBinaryProperty(string name, Object obj) {
        // As for a control: the data goes to the resource file and the property reads it back.
        if (resxWriter != null) {
            // The value is written under the key "$this." plus the property name, with "\n" line
            // ends turned into "\r\n", and the property is replaced by code that reads that key
            // back from the resources object. Without a writer, nothing is recorded.
            resxWriter.AddResource("$this." + name, obj.ToString().Replace("\n", "\r\n"));
            SetProperty(name, "resources.GetObject(\"$this." + name + "\")");
        }
    }

    /// <summary>
    /// 增加二进制属性
    /// </summary>
    /// <param name="name">属性名</param>
    /// <param name="obj">属性值</param>
    private void AddBinaryToCurrent(string name, Object obj) {
        // Routes binary data with the same priority as AddPropertyToCurrent: control first, then
        // form, then open collection; with none set, the data is dropped.
        if (currentControl != null) {
            currentControl.addBinaryProperty(name, obj);
        } else {
            if (currentForm != null) {
                currentForm.addBinaryProperty(name, obj);
            } else {
                if (currentContainer != null) {
                    currentContainer.addBinaryProperty(name, obj);
                }
            }
        }
    }


    /// <summary>
    /// 增加属性到当前的容器
    /// </summary>
    /// <param name="name">属性名</param>
    /// <param name="obj">属性值</param>
    private void AddPropertyToCurrent(string name, Object obj) {
        // Only the single current owner receives the property; with all three null, the value is
        // dropped.
        if (currentControl != null) {
            currentControl.AddProp(name, obj);
        } else {
            if (currentForm != null) {
                currentForm.SetProperty(name, obj);
            } else {
                if (currentContainer != null) {
                    currentContainer.AddProp(name, obj);
                }
            }
        }
    }

    /// <summary>
    /// parse complex attribute
    /// </summary>
    /// <param name="complex"></param>
    private void BeginComplexProperty(PropertyCollector complex) {
        // The collector is now the top of the stack, so the form and control fields are cleared
        // and the following properties go to it until '>'.
        containerStack.Push(complex);
        currentContainer = complex;
        currentForm = null;
        currentControl = null;
    }

    /// <summary>
    /// 增加子对象。  每一个对象既是容器，也是别的对象的孩子
    /// </summary>
    /// <param name="child"></param>
    private void AddChildObject(ControlWrapper child) {
        // The new child goes to the current control, else to the form, else into an open
        // collection; it then becomes the current owner itself.
        if (currentControl != null) {
            currentControl.AddChild(child);
        } else {
            if (currentForm != null) {
                currentForm.AddControl(child);
            } else {
                if (currentContainer != null && currentContainer is PropertyCollector)
                    ((PropertyCollector)currentContainer).AddItem(child);
            }
        }
        // Pushing the child makes later property lines apply to it, and its END pops back to
        // whatever held it.
        currentControl = child;
        containerStack.Push(currentControl);
        currentForm = null;
        currentContainer = null;
    }

    /// <summary>
    /// generate codes to construct control tree
    /// </summary>
    /// <returns></returns>
    public string BuildInitCode() {
        // Output order matters: declarations come first so every field exists, then layout
        // suspension, form geometry, font, properties, tooltip, children and menus, and finally
        // layout resumption.
        StringBuilder procedureInit = new StringBuilder();
        string prefix = "            ";
        TypeWriter classRef = formClass.typeWriter;
        // new object
        procedureInit.Append(GenerateDeclarations());
        // Location uses formLeft/formTop and ClientSize uses formWidth/formHeight, so a form of
        // 400 by 300 at 10,20 emits Point(10, 20) and Size(400, 300).
        if (this.isWinForm) {
            procedureInit.Append(prefix).Append("this.SuspendLayout()").Append(";\r\n");
            procedureInit.Append(prefix).Append("this.Location  = ");
            procedureInit.Append("new System.Drawing.Point(").Append(formLeft).Append(", ").Append(formTop).Append(")").Append(";\r\n");
            procedureInit.Append(prefix).Append("this.ClientSize  = ");
            procedureInit.Append("new System.Drawing.Size(").Append(formWidth).Append(", ").Append(formHeight).Append(")").Append(";\r\n");
            // The Size type is resolved so that the System.Drawing using and its assembly are
            // registered for the generated file.
            ReflectedClass sizeClass = TypeInfoRegistry.ResolveTypeInfo("System.Drawing.Size");
            // 添加所引用命名空间的程序集
            sourceUnit.AddUsing("System.Drawing", sizeClass.ClrType.Assembly);
        }
        // The FontInfo collected from font.* properties becomes one Font assignment.
        if (this.fontInfo != null) {
            procedureInit.Append(prefix).Append("this.Font  = ");
            procedureInit.Append(fontInfo.ToFontCode()).Append(";\r\n");
        }
        PropertyInfo property = null;
        TypeKind valueKind;
        string value = null;
        string lowerValue = null;
        EventInfo eventInfo;
        // Hashtable enumeration order is not insertion order, so the order of the emitted
        // assignments does not follow the file.
        if (properties != null && properties.Count > 0) {
            foreach (string key in properties.Keys) {
                // Each key is looked up as a property of the root class, and only writable
                // properties are assigned; anything else is then tried as an event name.
                property = classRef.FindProperty(key);
                if (property != null && property.CanWrite) {
                    // The value kind comes from the property's full type name and decides how
                    // FormatLiteralForKind renders the value.
                    valueKind = new TypeReference(property.PropertyType.FullName).TypeCode;
                    if (property.PropertyType.FullName.Equals("System.Drawing.Color")) {
                        procedureInit.Append(prefix).Append("this." + property.Name + " = ");
                        procedureInit.Append(ColorNameMapper.ToNetColorName(properties[key].ToString()));
                        procedureInit.Append(";\r\n");
                        continue;
                    }
                    if (property.PropertyType.FullName.Equals("System.Windows.Forms.Cursor")) {
                        procedureInit.Append(prefix).Append("this." + property.Name + " = ");
                        procedureInit.Append(TextFormatHelper.MapCursorName(properties[key].ToString()));
                        procedureInit.Append(";\r\n");
                        continue;
                    }
                    // Border style values are rewritten through an alias when the name resolves to
                    // a known qualified type; otherwise the raw value is emitted.
                    if (property.PropertyType.FullName.Equals("System.Windows.Forms.FormBorderStyle")) {
                        string borderStyle = properties[key].ToString();
                        MemberMatch match = sourceUnit.FindQualifiedType(borderStyle);
                        if (match != null) {
                            ReflectedClass matchClass = match.Class;
                            borderStyle = matchClass.ApplyAlias(borderStyle);
                        }
                        procedureInit.Append(prefix).Append("this." + property.Name + " = ");
                        procedureInit.Append(borderStyle);
                        procedureInit.Append(";\r\n");
                        continue;
                    }
                    // Other enum properties have their value name resolved against the actual enum
                    // type.
                    if (property.PropertyType.IsEnum) {
                        procedureInit.Append(prefix).Append("this." + property.Name + " = ");
                        procedureInit.Append(TextFormatHelper.ResolveEnumValueName(properties[key].ToString(), property.PropertyType));
                        procedureInit.Append(";\r\n");
                        continue;
                    }
                    // Remaining values are formatted by kind; string-kind values are quoted first
                    // unless they already start with a quote.
                    value = properties[key].ToString();
                    lowerValue = value.ToLower();
                    procedureInit.Append(prefix).Append("this." + property.Name + " = ");
                    if (valueKind == TypeKind.String) {
                        // 如果是需要引号包围的字符串
                        if (!lowerValue.StartsWith("\"")) {
                            value = "\"" + value + "\"";
                        }
                    }
                    procedureInit.Append(TextFormatHelper.FormatLiteralForKind(value, valueKind));
                    procedureInit.Append(";\r\n");
                    continue;
                }
                // Reached for unwritable or unknown properties; an event name has its handler
                // bound, and anything else emits nothing.
                eventInfo = classRef.FindEvent(key);
                if (eventInfo != null) {
                    procedureInit.Append(this.BuildEventBinding(eventInfo, properties[key].ToString()));
                }
            }
        }
        // The toolTip1 field is declared and created only for Windows Forms roots, which is why
        // this call needs isWinForm too.
        if (this.toolTipText != null && isWinForm) {
            procedureInit.Append(prefix).Append("this.toolTip1.SetToolTip(this,");
            procedureInit.Append(toolTipText).Append(")" ).Append( ";\r\n");
        }
        // add children to current component
        if (this.controls != null && controls.Count > 0) {
            // All children's property code comes before any add code; an exception from one child
            // skips only that child's properties.
            foreach (ControlWrapper child in controls) {
                try {
                    procedureInit.Append(child.getProperties());
                } catch {
                }
            }
            // Each child emits its own add code after all property code, before the form's
            // AddRange.
            foreach (ControlWrapper child in controls) {
                procedureInit.Append(child.getADDCode());
            }
            // Only Windows Forms roots add their children with a single AddRange call.
            if (this.isWinForm) {
                // 对于窗体，使用AddRange增加多个子控件
                procedureInit.Append(prefix);
                procedureInit.Append("this.Controls.AddRange(new System.Windows.Forms.Control[] {" ).Append( "\r\n");
                StringBuilder setStringBuf = new StringBuilder();
                foreach (ControlWrapper child in controls) {
                    if (child.initCode != null) {
                        setStringBuf.Append(child.initCode);
                    }
                    // Children marked noSize are left out of the AddRange list, but their initCode
                    // is still collected.
                    if (!child.noSize) {
                        procedureInit.Append(prefix + "        ");
                        procedureInit.Append(child.node.name).Append(",").Append("\r\n");
                    }
                }
                procedureInit.Append(prefix + "        ");
                procedureInit.Append("})").Append(";\r\n");
                // Children's initCode runs after AddRange, once every child belongs to the form.
                procedureInit.Append(setStringBuf);
            }
        }
        // 增加MenuItem的属性和子菜单
        // 增加MenuItem到列表
        if (menuItems != null && menuItems.Count > 0) {
            // Menu converters follow the same two passes as controls: all properties first, then
            // their add code.
            foreach (MenuItemConverter child in menuItems) {
                try {
                    procedureInit.Append(child.getProperties());
                } catch (Exception) {}
            }
            foreach (MenuItemConverter child in menuItems) {
                procedureInit.Append(child.getADDCode());
            }
        }
        // Pairs with the SuspendLayout emitted above for Windows Forms roots.
        if (isWinForm) {
            procedureInit.Append(prefix).Append("this.ResumeLayout(false)").Append(";\r\n");
        }
        return procedureInit.ToString();
    }

    /// <summary>
    /// 对于窗体。 增加数据变量：toolTip。
    /// </summary>
    public string GenerateFields() {
        // The emitted fields are the ones used by GenerateToolTipInit and GenerateDispose;
        // GenerateDesignerCode adds them only for Windows Forms roots.
        StringBuilder thisString = new StringBuilder();
        thisString.Append("        ").Append("private System.ComponentModel.Container components = null" ).Append( ";\r\n");
        thisString.Append("        ").Append("private System.Windows.Forms.ToolTip toolTip1 = null" ).Append( ";\r\n");
        return thisString.ToString();
    }

    /// <summary>
    /// generate command to bind event with its handler
    /// </summary>
    /// <returns></returns>
    private string BuildEventBinding(EventInfo info, string eventName) {
        StringBuilder createEvent = new StringBuilder();
        // The handler name from the file is looked up in the form class's member tree; an unknown
        // name emits nothing.
        MemberDefinition constructSpec = SymbolTable.FindInTree(this.formClass.memberTree, eventName);
        if (constructSpec == null) {
            return "";
        }
        // Only value or void symbols are bound, and their sourceType is set to the event's handler
        // type, so the symbol now carries that delegate type.
        if (constructSpec.symbolKind == SymbolTable.KindValue || constructSpec.symbolKind == SymbolTable.KindVoid) {
            constructSpec.sourceType = info.EventHandlerType;
            createEvent.Append("            ");
            createEvent.Append("this." + info.Name).Append(" += ");
            createEvent.Append("new " + info.EventHandlerType.FullName);
            createEvent.Append("(").Append("this.").Append(constructSpec.name).Append(")").Append(";\r\n");
        }
        return createEvent.ToString();
    }
    /// <summary>
    /// 对于窗体。构造dispose方法
    /// </summary>
    public string GenerateDispose() {
        // Fixed text: disposes components when disposing is true and then calls the base Dispose.
        StringBuilder thisString = new StringBuilder();
        string padding = "            ";
        thisString.Append("        protected override void Dispose( bool disposing )").Append("\r\n");
        thisString.Append("        ").Append("{").Append("\r\n");
        thisString.Append(padding).Append("if( disposing )").Append("\r\n");
        thisString.Append(padding).Append("{").Append("\r\n");
        thisString.Append(padding).Append("    ").Append("if(components != null)").Append("\r\n");
        thisString.Append(padding).Append("    ").Append("{").Append("\r\n");
        thisString.Append(padding).Append("        ").Append("components.Dispose()" ).Append( ";\r\n");
        thisString.Append(padding).Append("    ").Append("}").Append("\r\n");
        thisString.Append(padding).Append("}").Append("\r\n");
        thisString.Append(padding).Append("base.Dispose( disposing);").Append("\r\n");
        thisString.Append("        ").Append("}");
        return thisString.ToString();
    }
    /// <summary>
    /// 对于窗体。 增初始化toolTip代码
    /// </summary>
    private string GenerateToolTipInit() {
        string prefix = "            ";
        StringBuilder tmpStr = new StringBuilder();
        // Creates resources, components and toolTip1 at the top of InitializeComponent, because
        // later GetObject and SetToolTip lines use them.
        tmpStr.Append(prefix).Append("System.Resources.ResourceManager resources = new System.Resources.ResourceManager(this.GetType());").Append("\r\n");
        tmpStr.Append(prefix).Append("this.components = new System.ComponentModel.Container();").Append("\r\n");
        tmpStr.Append(prefix).Append("this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);").Append("\r\n");
        return tmpStr.ToString();
    }

    /// <summary>
    /// 对于窗体。构造函数
    /// </summary>
    public string GenerateConstructor() {
        string prefix = "            ";
        StringBuilder tmpStr = new StringBuilder();
        // The constructor is named after the resolved form class and calls InitializeComponent.
        tmpStr.Append("        ").Append("public ").Append(formClass.name).Append("()").Append("\r\n");
        tmpStr.Append("        ").Append("{").Append("\r\n");
        tmpStr.Append(prefix).Append("InitializeComponent();").Append("\r\n");
        tmpStr.Append("        ").Append("}").Append("\r\n").Append("\r\n");
        return tmpStr.ToString();
    }
    /// <summary>
    /// 对于窗体。 增加初始化应用组件的InitializeComponent方法
    /// </summary>
    public string GenerateDesignerCode() {
        // Builds the fields and the region-wrapped InitializeComponent; tooltip setup is placed
        // before BuildInitCode so its objects exist when used.
        StringBuilder tmpStr = new StringBuilder();
        if (isWinForm) {
            // 增加数据变量：toolTip
            tmpStr.Append(GenerateFields());
        }
        string prefix = "        ";
        //C#标记
        tmpStr.Append("\r\n#region Windows Form Designer generated code\r\n");
        tmpStr.Append(prefix);
        tmpStr.Append("private void InitializeComponent()" ).Append( "\r\n");
        tmpStr.Append(prefix).Append("{").Append("\r\n");
        //对于窗体。 增加初始化toolTip代码
        if (isWinForm) {
            tmpStr.Append(GenerateToolTipInit());
        }
        tmpStr.Append(BuildInitCode());
        tmpStr.Append(prefix).Append("}").Append("\r\n");
        //C#标记
        tmpStr.Append("#endregion\r\n\r\n");
        return tmpStr.ToString();
    }

    /// <summary>
    /// 生成Main方法
    /// </summary>
    /// <returns/>
    public string GenerateMain() {
        StringBuilder tmpStr = new StringBuilder();
        // The [STAThread] attribute is emitted only outside VCL mode; in VCL mode only the
        // indentation is written.
        if (sourceUnit.IsVclMode) {
            tmpStr.Append("    "   );
        }else{
            tmpStr.Append("    "   ).Append("[STAThread]").Append("\r\n");
        }
        tmpStr.Append("    "   );
        tmpStr.Append("static void Main()" ).Append( "\r\n");
        tmpStr.Append("    "   ).Append("{").Append("\r\n");
        tmpStr.Append("        ").Append("Application.Run(new ");
        // Main runs a new instance named after the root symbol, which is set only after parsing
        // found an object line.
        tmpStr.Append(rootType.name).Append("()" ).Append( ")").Append(";\r\n");
        tmpStr.Append("    "   ).Append("}").Append("\r\n");
        return tmpStr.ToString();
    }

    /// <summary>
    /// process resrouce file
    /// </summary>
    public void EnsureResx() {
        // Reuses the SourceUnit's writer when it exists, so all converters of one unit share one
        // file; otherwise creates it in the output folder.
        if (resxWriter == null) {
            if (sourceUnit.ResxWriter == null) {
                // The file name comes from the source unit's path: a unit at Main.pas gets
                // Main.resx.
                string filename = Path.GetFileNameWithoutExtension(sourceUnit.SourcePath) + ".resx";
                sourceUnit.ResxPath = sourceUnit.GetOutputFolder() + filename;
                sourceUnit.ResxWriter = new ResXResourceWriter(sourceUnit.ResxPath);
                resxWriter = sourceUnit.ResxWriter;
            } else {
                resxWriter = sourceUnit.ResxWriter;
            }
        }
    }

    /// <summary>
    /// 输出资源文件
    /// </summary>
    public void CloseResx() {
        // Closing writes the resource file; resxWritten then records that the output exists.
        if (resxWriter != null) {
            resxWriter.Close();
            sourceUnit.LogStatus(sourceUnit.GetOutputFolder() + rootType.name + ".resx");
            this.resxWritten = true;
        }
    }

    /// <summary>
    /// 生成所有子对象的创建代码
    /// </summary>
    /// <returns></returns>
    public string GenerateDeclarations() {
        // Emits one field creation per entry of allControls, in creation order, so every control,
        // tab page, menu item and collection item is created before any property code uses it.
        StringBuilder tmpStr = new StringBuilder();
        string prefix = "            ";
        foreach (ControlWrapper child in allControls) {
            tmpStr.Append(prefix);
            tmpStr.Append("this." + child.node.name + " = new ").Append(TextFormatHelper.ResolveTypeName(child.node.returnType) + "()").Append(";\r\n");
        }
        return tmpStr.ToString();
    }

    public void Reset() {
    }

} // end of class


/// <summary>
/// converter to handle menu items of the form
/// </summary>
public class MenuItemConverter : ControlWrapper {
    /// <summary>
    /// p_type is the Delphi type and p_name the component name; the name is quoted so it is
    /// emitted as a string literal.
    /// </summary>
    public MenuItemConverter(string p_type, string p_name, SourceUnit p_form, FormConverter p_context) {
        // Sets the base fields directly and gives every menu item its quoted name and a
        // ShowShortcut of true before any parsed property arrives.
        sourceUnit = p_form;
        properties = new Hashtable();
        componentName = p_name;
        typeName = p_type;
        AddProp("name", "\"" + p_name + "\"");
        AddProp("ShowShortcut", true);
        context = p_context;
    }

    /// <summary>
    /// Menu children are kept here so getProperties and getADDCode can walk the menu tree.
    /// </summary>
    public void AddChild(MenuItemConverter item) {
        if (children == null) {
            children = new ArrayList();
        }
        children.Add(item);
    }

    /// <summary>
    /// Names are lowercased and caption is renamed to text; hint also sets the tooltip text but,
    /// unlike the form, is still stored as a property.
    /// </summary>
    public override void AddProp(string p_propName, Object p_value) {
        p_propName = p_propName.ToLower();
        if (p_propName.Equals("hint")) {
            toolTipText = p_value.ToString();
        } else {
            if (p_propName.Equals("caption")) {
                p_propName = "text";
            }
        }
        // A repeated property overwrites the earlier value.
        if (properties.ContainsKey(p_propName)) {
            properties[p_propName] = p_value;
        } else {
            properties.Add(p_propName, p_value);
        }
    }
    /// <summary>
    /// 生成class属性的初始化代码
    /// </summary>
    /// <returns></returns>
    public override string getProperties() {
        // Emits assignments for this item and then recursively for its children, so a whole menu
        // tree's properties come from one call on its root.
        StringBuilder tmpStr = new StringBuilder();
        ReflectedClass objSpec = node.returnType.ClassRef;
        PropertyInfo property = null;
        string prefix = "            ";
        if (font != null) {
            tmpStr.Append(prefix).Append("this." + node.name + ".Font  = ");
            tmpStr.Append(font.ToFontCode()).Append(";\r\n");
        }
        if (properties != null && properties.Count > 0) {
            TypeKind valueKind;
            EventInfo eventInfo;
            foreach (string key in properties.Keys) {
                // Only keys with no property at all are tried as events; a property that exists
                // but cannot be written emits nothing.
                property = objSpec.FindProperty(key);
                if (property != null && property.CanWrite) {
                    tmpStr.Append(prefix).Append("this." + node.name + "." + property.Name + " = ");
                    valueKind = new TypeReference(property.PropertyType.FullName).TypeCode;
                    if (property.PropertyType.FullName.Equals("System.Drawing.Color")) {
                        tmpStr.Append(ColorNameMapper.ToNetColorName(properties[key].ToString()));
                    } else if (property.PropertyType.IsEnum) {
                        // Shortcut values have their own name mapping; other enums resolve against
                        // their type.
                        if (property.PropertyType.FullName.Equals("System.Windows.Forms.Shortcut")) {
                            tmpStr.Append(TextFormatHelper.ToShortcutKeyName(properties[key].ToString()));
                        } else {
                            tmpStr.Append(TextFormatHelper.ResolveEnumValueName(properties[key].ToString(), property.PropertyType));
                        }
                    } else {
                        tmpStr.Append(TextFormatHelper.FormatLiteralForKind(properties[key].ToString(), valueKind));
                    }
                    tmpStr.Append(";\r\n");
                    continue;
                }
                if (property == null) {
                    eventInfo = objSpec.FindEvent(key);
                    if (eventInfo != null) {
                        tmpStr.Append(this.BuildEventBinding(eventInfo, properties[key].ToString()));
                    }
                }
            }
            // Children are visited only inside the non-empty properties check, which always passes
            // because the constructor adds name and ShowShortcut.
            if (children != null) {
                foreach (MenuItemConverter item in children) {
                    tmpStr.Append(item.getProperties());
                }
            }
        }
        // The tooltip call targets this menu item's field and uses the hint text as written in the
        // file.
        if (toolTipText != null) {
            tmpStr.Append(prefix).Append("this.toolTip1.SetToolTip(this." + node.name + ", ");
            tmpStr.Append(toolTipText).Append(");" ).Append( "\r\n");
        }
        return tmpStr.ToString();
    }

    public override string getADDCode() {
        // Works bottom-up: each child that has its own children emits its AddRange first, then
        // this item adds its direct children. For File holding Open and Recent, with Recent
        // holding two items, Recent's AddRange is emitted before File's.
        StringBuilder procedureAdd = new StringBuilder();
        string prefix = "            ";
        // Items without children emit nothing.
        if (children != null) {
            foreach (MenuItemConverter menu in children) {
                if (menu.children != null && menu.children.Count > 0) {
                    procedureAdd.Append(menu.getADDCode());
                }
            }
            procedureAdd.Append(prefix);
            procedureAdd.Append("this." + node.name + ".MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {" ).Append( "\r\n");

            foreach (MenuItemConverter item in children) {
                procedureAdd.Append(prefix);
                procedureAdd.Append(prefix);
                procedureAdd.Append(item.node.name).Append(", ").Append("\r\n");
            }
            procedureAdd.Append(prefix);
            procedureAdd.Append(prefix);
            procedureAdd.Append("})" ).Append( ";\r\n");
        }
        return procedureAdd.ToString();
    }

    /// <summary>
    /// 生成事件绑定代码
    /// </summary>
    /// <param name="info"/>
    /// <param name="eventName"/>
    /// <returns/>
    private string BuildEventBinding(EventInfo info, string eventName) {
        StringBuilder createEvent = new StringBuilder();
        string prefix = "            ";
        // Handler names are looked up in the parent node's member tree; an unknown name or an
        // unsuitable symbol kind yields an empty string.
        MemberDefinition constructSpec = SymbolTable.FindInTree(this.parentNode.memberTree, eventName);
        if (constructSpec == null) {
            return "";
        }
        if (constructSpec.symbolKind == SymbolTable.KindValue || constructSpec.symbolKind == SymbolTable.KindVoid) {
            constructSpec.sourceType = info.EventHandlerType;
            createEvent.Append(prefix);
            createEvent.Append("this." + node.name + "." + info.Name).Append(" += ");
            createEvent.Append("new " + info.EventHandlerType.FullName);
            createEvent.Append("(").Append("this.").Append(constructSpec.name).Append(")" ).Append( ";\r\n");
        }
        return createEvent.ToString();
    }
}

/// <summary>
/// For Tabs.Strings and StringList
/// </summary>
public class StringList {
    /// <summary>
    /// Values are kept as read, quotes included, in file order.
    /// </summary>
    private ArrayList values;
    public StringList() {
        values = new ArrayList();
    }

    public void AddValue(string content) {
        values.Add(content);
    }

    public void JoinLastValue(string item) {

        // Needs at least one earlier value. Both parts lose their outer quotes before joining:
        // "ab" and "cd" become the single value "abcd".
        string peekStr = (string)values[values.Count - 1];
        values.RemoveAt(values.Count - 1);

        if (peekStr.StartsWith("\"")) {
            //remove the first and last "
            peekStr = peekStr.Substring(1, peekStr.Length - 2);
        }
        if (item.StartsWith("\"")) {
            //remove the first and last "
            item = item.Substring(1, item.Length - 2);
        }
        // The joined value replaces the last one, so the count stays the same.
        values.Add("\"" + peekStr + item + "\"");
    }

    //ArrayList: containing strings
    public ArrayList GetValues() {
        return values;
    }

    //get the formatted string
    public override string ToString() {
        // Formats as a braced, comma-separated list, for example {"a", "b"}; an empty list gives
        // null.
        string thisString = null;
        if (values != null && values.Count > 0) {
            thisString = "{";
            for (int i = 0; i < values.Count; i++) {
                thisString = thisString + values[i];
                if (i != values.Count-1) {
                    thisString = thisString + ", ";
                }
            }
            thisString = thisString + "}";
        }
        return thisString;
    }
}
