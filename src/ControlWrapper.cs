using System;
using System.Collections;
using System.Text;
using System.Reflection;
using System.Drawing;

/// <summary>
///// This class is used to store info about a visual object.
///// </summary>
public class ControlWrapper {
    /// <summary>
    ///// A field that represents the visual object name (Identifier).
    ///// </summary>
    public string componentName;
    /// <summary>
    ///// A field that represents the visual object Type.
    ///// </summary>
    public string typeName;
    /// <summary>
    ///// A field that represents the visual object height value.
    ///// </summary>
    public int height;
    /// <summary>
    ///// A field that represents the visual object width value.
    ///// </summary>
    public int width;
    /// <summary>
    ///// A field that represents the visual object left value.
    ///// </summary>
    public int left;
    /// <summary>
    ///// A field that represents the visual object top value.
    ///// </summary>
    public int top;

    /// <summary>
    ///// A field that represents the visual object font.
    ///// </summary>
    public FontInfo font;
    /// <summary>
    ///// A field that represents the visual child's of the object.
    ///// </summary>
    public ArrayList children;
    /// <summary>
    ///// A field that represents the form that contains the object.
    ///// </summary>
    public SourceUnit sourceUnit;
    /// <summary>
    /// Scope the control was attached under; GetEventBinding looks up handler methods in this
    /// scope's overload chain, so Attach must run before getProperties.
    /// </summary>
    public MemberDefinition parentNode;
    /// <summary>
    ///// A field that represents the SharpObject of the object.
    ///// </summary>
    public MemberDefinition node = null;
    /// <summary>
    /// Starts at -1; nothing in this class sets or reads it.
    /// </summary>
    public int index = -1;
    /// <summary>
    ///// A field that represents a list of object properties
    ///// </summary>
    public Hashtable properties = null;
    /// <summary>
    ///// A field that represents a hint value of the object.
    ///// </summary>
    public string toolTipText = null;
    /// <summary>
    ///// A field that represents if the object or parent can't 
    ///// manage their size or position (ex: the object parent is a toolbar)
    /// </summary>
    public bool noSize = false;
    /// <summary>
    /// Only the parameterless constructor sets this, and it only sets it to false.
    /// </summary>
    public bool initialized = false;
    /// <summary>
    ///// A field that represents the code that ends the initialization of the object.
    /// </summary>
    public string initCode = null;

    /// <summary>
    ///// A field that represents a project's context.
    ///// </summary>
    public FormConverter context = null;

    /// <summary>
    /// Pairs of button kind constant and caption text, read by GetButtonKindCaption; column 0 is
    /// matched after lower-casing, so its case does not matter.
    /// </summary>
    private static string[,] buttonKindCaptions = {
                    {"bkOK","OK"},
                    {"bkCancel", "Cancel"},
                    {"bkYes","Yes"},
                    {"bkNo", "No"},
                    {"bkHelp","Help"},
                    {"bkClose", "Close"},
                    {"bkAbort","Abort"},
                    {"bkRetry", "Retry"},
                    {"bkIgnore","Ignore"},
                    {"bkAll", "Yes to All"}
                               };

    /// <summary>
    ///// Constructor of the class.
    /// </summary>
    public ControlWrapper() {
        this.initialized = false;
    }

    /// <summary>
    ///// Constructor of the class.
    ///// </summary>
    ///// <param name="p_form">The Form that contains the object.</param>
    ///// <param name="p_context">The Project Context.</param>
    public ControlWrapper(SourceUnit p_form, FormConverter p_context) {
        this.noSize = false;
        this.sourceUnit = p_form;
        this.context = p_context;
        properties = new Hashtable();
    }

    /// <summary>
    ///// Constructor of the class.
    ///// </summary>
    ///// <param name="p_type">The Visual Object type.</param>
    ///// <param name="p_name">The Visual Object Name.</param>
    ///// <param name="p_form">The Form that contains the object.</param>
    ///// <param name="p_context">The Project Context.</param>
    public ControlWrapper(string p_type, string p_name, SourceUnit p_form, FormConverter p_context) {
        this.noSize = false;
        this.sourceUnit = p_form;
        this.context = p_context;
        properties = new Hashtable();

        this.componentName = p_name;
        this.typeName = p_type;
        // The name is stored already quoted so it is emitted as a string literal; a string
        // property value that starts with a quote is not wrapped again.
        AddProp("name", "\"" + p_name + "\"");
        // Goes through AddProp, so a later "enabled" entry from the form overwrites this default
        // instead of raising a duplicate-key error.
        AddProp("enabled", "-1"); /* Always enable whenever possible */
        if (p_type.Equals("TPanel") ||
            p_type.EndsWith("TSpeedButton") ||
            p_type.EndsWith("TButton") ||
            p_type.EndsWith("Btn")) {
            // Button-like types and panels get the system button face colour unless the form
            // description sets its own colour later.
            this.AddProp("color", "clBtnFace");
        }
    }

    /// <summary>
    ///// This method is used to create a sharpObject from the visual object.
    ///// </summary>
    ///// <param name="p_context">The Sharp Paser.</param>
    public void Attach(MemberDefinition p_context) {
        // An existing member with this name is reused, so a field already declared in the unit is
        // not added a second time.
        this.node = SymbolTable.FindInTree(p_context.memberTree, this.componentName);
        if (this.node == null) {
            this.node = new MemberDefinition(this.componentName);
            this.node.returnType = new TypeReference(typeName);
            node.parentScope = p_context;
            if (p_context.typeWriter != null) {
                // Only new members are passed to SetCurrent; a reused member keeps its existing
                // modifiers.
                p_context.typeWriter.AddMember(node);
            }
        }
        // Set on both paths, so event binding always searches the scope passed in here.
        this.parentNode = p_context;
    }

    /// <summary>
    ///// This method is used to add a child to the Visual object
    ///// </summary>
    ///// <param name="p_child">The Visual child object.</param>
    public void AddChild(ControlWrapper p_child) {
        if (children == null) {
            children = new ArrayList();
        }
        children.Add(p_child);
    }

    /// <summary>
    ///// This method is used to change the visual object type
    ///// according to the object main property value.
    ///// </summary>
    public void ApplyClassFixups() {
        if (typeName.Equals("TMemo")) {
            // Uses Hashtable.Add, which throws if the key already exists; call this only once per
            // control.
            properties.Add("Multiline", "true");
            return;
        }
        if (typeName.Equals("TStatusBar")) {
            properties.Add("ShowPanels", "true");
            return;
        }
        if (typeName.Equals("TScrollBar")) {
            if (properties.ContainsKey("kind")) {
                string i = properties["kind"].ToString();
                if (i.Equals("sbVertical")) {
                    // A scroll bar becomes a concrete horizontal or vertical type; any kind other
                    // than sbVertical, or no kind, gives the horizontal one.
                    typeName = "D2CS.Vcl.StdCtrls.TVScrollBar";
                }
                else {
                    typeName = "D2CS.Vcl.StdCtrls.THScrollBar";
                }
            }
            else {
                typeName = "D2CS.Vcl.StdCtrls.THScrollBar";
            }
            // The node's type must be replaced as well, because getProperties reflects on
            // node.returnType, not on typeName.
            node.returnType = new TypeReference(typeName);
            return;
        }
    }

    /// <summary>
    ///// This method is used add a binary object property to the object list of properties.
    ///// The object will be added into a resource (.resx)
    ///// file if the user had created one for the project.
    ///// </summary>
    ///// <param name="p_propName">The binary property Name.</param>
    ///// <param name="p_value">The property value.</param>
    public virtual void addBinaryProperty(string p_propName, object p_value) {
        // With no resource file the property is dropped without a trace; otherwise the text goes
        // to the resource file and the property becomes a lookup under "name.prop".
        if (this.context.resxWriter != null) {
            /*add resource to resource file */
            string i = p_value.ToString().Replace("\n", "\r\n");
            this.context.resxWriter.AddResource(this.componentName + "." + p_propName, i);
            this.AddProp(p_propName, "resources.GetObject(\"" + this.componentName + "." + p_propName + "\")");
        }
    }

    private string GetButtonKindCaption(string p_kind) {
        // Length of a 2-D array counts all elements, so 20 entries divided by 2 gives 10 rows.
        int i = buttonKindCaptions.Length / 2;
        for (int j = 0; j < i; j++) {
            // The caller must pass the kind already lower-cased; a match is case-insensitive only
            // because both sides are lower.
            if (buttonKindCaptions[j, 0].ToLower().Equals(p_kind)) {
                return buttonKindCaptions[j, 1];
            }
        }
        // Null tells AddProp that the kind is not a button kind, so the value is stored as an
        // ordinary property.
        return null;
    }

    /// <summary>
    ///// This method is used add a object property to the object list of properties
    ///// </summary>
    ///// <param name="p_propName">The property Name.</param>
    ///// <param name="p_value">The property value.</param>
    public virtual void AddProp(string p_propName, object p_value) {
        // Keys are lower-case from here on; every later lookup and the "caption" and "font."
        // checks rely on this.
        p_propName = p_propName.ToLower();

        // Size and position go into fields, not the table; a value that is not a decimal integer
        // throws, the exception is swallowed, and the value falls through into the property table.
        try {
            if (p_propName.Equals("height")) {
                this.height = System.Convert.ToInt32(p_value.ToString(), 10);
                return;
            }
            if (p_propName.Equals("top")) {
                this.top = System.Convert.ToInt32(p_value.ToString(), 10);
                return;
            }
            if (p_propName.Equals("left")) {
                this.left = System.Convert.ToInt32(p_value.ToString(), 10);
                return;
            }
            if (p_propName.Equals("width")) {
                this.width = System.Convert.ToInt32(p_value.ToString(), 10);
                return;
            }
            if (p_propName.Equals("kind")) {
                /* convert the constant into a valid string */
                string v_caption = this.GetButtonKindCaption(p_value.ToString().ToLower());
                if (v_caption != null) {
                    // An explicit caption already stored wins over the kind's default caption; if
                    // the caption comes later it overwrites this one.
                    if (properties.Contains("text") == false) properties.Add("text", v_caption);
                    return;
                }
            }
        }
        catch (Exception e) {
        }

        /* treate the hint property */
        if (p_propName.Equals("hint")) {
            // Kept raw and later written as a SetToolTip argument without added quotes, so the
            // value is expected to be a quoted literal already.
            toolTipText = p_value.ToString();
            return;
        }
        if (p_propName.StartsWith("font.")) {
            if (font == null) {
                font = new FontInfo();
            }
            // The full "font.xxx" name is passed on; FontInfo.AddProp strips the prefix itself.
            font.AddProp(p_propName, p_value);
            return;
        }
        if (p_propName.Equals("caption")) {
            // Caption and text share one key, so whichever comes later wins.
            p_propName = "text";
        }
        // Re-adding a key overwrites it instead of throwing.
        if (properties.ContainsKey(p_propName)) {
            properties[p_propName] = p_value;
        }
        else {
            properties.Add(p_propName, p_value);
        }
    }

    /// <summary>
    ///// This method is used to convert all the visual object properties into C# code text
    ///// </summary>
    ///// <returns>The properties into C# code text.</returns>
    public virtual string getProperties() {
        // Emits designer statements for this control and then, recursively, for its children.
        // Attach must have run so that node and its type are set.
        StringBuilder v_propText = new StringBuilder();
        ReflectedClass v_type = this.node.returnType.ClassRef;
        string v_ident = "            ";
        try {
            // Controls that support ISupportInitialize get BeginInit here; the matching EndInit is
            // kept in initCode and written by the parent's getADDCode after the AddRange call.
            Type v_itemInitType = v_type.ClrType.GetInterface("System.ComponentModel.ISupportInitialize", false);
            if (v_itemInitType != null) {
                v_propText.Append(v_ident).Append("((System.ComponentModel.ISupportInitialize)(this.");
                v_propText.Append(this.node.name).Append(")).BeginInit()").Append(";\r\n");

                initCode = v_ident;
                initCode += "((System.ComponentModel.ISupportInitialize)(this.";
                initCode += this.node.name + ")).EndInit();\r\n";
            }
        }
        catch (Exception e) {
        }
        // Types without a Size property get no size or location; noSize records that for later
        // use.
        PropertyInfo v_demselfprop = v_type.FindProperty("Size");
        if (v_demselfprop != null) {
            v_propText.Append(v_ident).Append("this." + this.node.name + ".Size  = ");
            v_propText.Append("new System.Drawing.Size(").Append(this.width).Append(", ").Append(this.height).Append(")").Append(";\r\n");
            v_propText.Append(v_ident).Append("this." + this.node.name + ".Location  = ");
            v_propText.Append("new System.Drawing.Point(").Append(this.left).Append(", ").Append(this.top).Append(")").Append(";\r\n");
        }
        else {
            this.noSize = true;
        }
        if (this.font != null) {
            v_propText.Append(v_ident).Append("this." + this.node.name + ".Font  = ");
            v_propText.Append(this.font.ToFontCode()).Append(";\r\n");
        }
        if (children != null) {
            // Only containers are suspended; getADDCode emits the matching ResumeLayout under the
            // same children check.
            v_propText.Append(v_ident).Append("this." + this.node.name + ".SuspendLayout()").Append(";\r\n");
        }
        if (properties != null && properties.Count > 0) {
            TypeKind v_proptype;
            string v_lowervalue = null;
            string v_value = null;
            foreach (string v_key in properties.Keys) {
                v_demselfprop = v_type.FindProperty(v_key);
                // Writable properties are assigned directly; read-only collections fall to the
                // next branch, and keys with no matching property are tried as events and then as
                // string lists.
                if (v_demselfprop != null && v_demselfprop.CanWrite) {
                    v_proptype = new TypeReference(v_demselfprop.PropertyType.FullName).TypeCode;
                    if (v_demselfprop.PropertyType.FullName.Equals("System.Drawing.Color")) {
                        v_propText.Append(v_ident).Append("this.").Append(this.node.name).Append(".").Append(v_demselfprop.Name).Append(" = ");
                        v_propText.Append(ColorNameMapper.ToNetColorName(properties[v_key].ToString()));
                        v_propText.Append(";\r\n");
                    }
                    else if (v_demselfprop.PropertyType.FullName.Equals("System.Windows.Forms.Cursor")) {
                        v_propText.Append(v_ident).Append("this.").Append(this.node.name).Append(".").Append(v_demselfprop.Name).Append(" = ");
                        v_propText.Append(TextFormatHelper.MapCursorName(properties[v_key].ToString()));
                        v_propText.Append(";\r\n");
                    }
                    else if (v_demselfprop.PropertyType.FullName.Equals("System.Windows.Forms.ImageList")) {
                        /* image lists are not converted */
                    }
                    else if (v_demselfprop.PropertyType.IsEnum) {
                        v_propText.Append(v_ident).Append("this.").Append(this.node.name).Append(".").Append(v_demselfprop.Name).Append(" = ");
                        v_propText.Append(TextFormatHelper.ResolveEnumValueName(properties[v_key].ToString(), v_demselfprop.PropertyType));
                        v_propText.Append(";\r\n");
                    }
                    else {
                        v_value = properties[v_key].ToString();
                        v_lowervalue = v_value.ToLower();

                        v_propText.Append(v_ident).Append("this.").Append(this.node.name).Append(".").Append(v_demselfprop.Name).Append(" = ");
                        // String values that are not already quoted get wrapped, so Hello becomes
                        // "Hello".
                        if (v_proptype == TypeKind.String && (v_lowervalue.StartsWith("\"") == false)) {
                            v_value = "\"" + v_value + "\"";
                        }
                        v_propText.Append(TextFormatHelper.FormatLiteralForKind(v_value, v_proptype));
                        v_propText.Append(";\r\n");
                    }
                }
                else if (v_demselfprop != null && ScriptTypeMapper.IsCollectionName(v_demselfprop.PropertyType.FullName) == true) {
                    MemberInfo[] v_addProps = v_demselfprop.PropertyType.GetMember("AddRange");
                    if (v_addProps == null || v_addProps.Length == 0) v_addProps = v_demselfprop.PropertyType.GetMember("Add");
                    // Items come from a PropertyCollector: its own setup code is emitted first,
                    // then AddRange or Add is called with an array of its item names.
                    if (v_addProps != null && v_addProps.Length > 0 && (properties[v_key] is PropertyCollector)) {
                        PropertyCollector v_item = (PropertyCollector)properties[v_key];
                        v_propText.Append(v_item.GetProperties());
                        v_propText.Append(v_ident).Append("this." + this.node.name + "." + v_demselfprop.Name);
                        v_propText.Append(".").Append(v_addProps[0].Name).Append("(");
                        v_propText.Append("new " + v_item.valueType + "[] { \r\n");
                        v_propText.Append(v_item.GetItemNames(v_ident + v_ident));
                        v_propText.Append(v_ident + v_ident).Append("})");
                        v_propText.Append(";\r\n");
                    }
                    else if (v_addProps != null) {
                        // Any other value for a collection property produces no output.
                        v_value = properties[v_key].ToString();
                        v_lowervalue = v_value.ToLower();
                    }
                }
                else {
                    EventInfo v_demselfEvent = v_type.FindEvent(v_key);
                    if (v_demselfEvent != null) {
                        v_propText.Append(this.GetEventBinding(v_demselfEvent, properties[v_key].ToString()));
                    }
                    else if (properties[v_key] is StringList) {
                        string v_propname = v_key;
                        int v_indexPt = v_key.IndexOf(".");
                        // A key like "items.strings" is looked up as the property "items".
                        if (v_indexPt != -1) {
                            v_propname = v_key.Substring(0, v_indexPt);
                        }

                        v_demselfprop = v_type.FindProperty(v_propname);
                        if (v_demselfprop != null && v_demselfprop.PropertyType.IsArray) {
                            v_propText.Append(v_ident).Append("this.").Append(this.node.name).Append(".").Append(v_demselfprop.Name).Append(" = ");

                            v_propText.Append(" new string[] { ");
                            StringList v_liststring = (StringList)properties[v_key];
                            foreach (string v_current in v_liststring.GetValues()) {
                                v_propText.Append("\r\n" + v_ident + "    ");
                                // List values are copied as they are, so they must already be
                                // valid C# expressions. The trailing comma is legal in a C# array
                                // initializer.
                                v_propText.Append(v_current).Append(",");
                            }
                            v_propText.Append("\r\n" + v_ident + "    ").Append("}");

                            v_propText.Append(";\r\n");
                        }
                        else if (v_demselfprop != null) {
                            MemberInfo[] v_addProps = v_demselfprop.PropertyType.GetMember("AddRange");
                            if (v_addProps == null || v_addProps.Length == 0) v_addProps = v_demselfprop.PropertyType.GetMember("Add");
                            if (v_addProps != null && v_addProps.Length > 0) {
                                v_propText.Append(v_ident).Append("this." + this.node.name);
                                v_propText.Append(".").Append(v_demselfprop.Name).Append(".");
                                v_propText.Append(v_addProps[0].Name).Append("(new object[] { ");

                                StringList v_liststring = (StringList)properties[v_key];
                                foreach (string v_current in v_liststring.GetValues()) {
                                    v_propText.Append("\r\n" + v_ident + "    ");
                                    v_propText.Append(v_current).Append(",");
                                }
                                v_propText.Append("\r\n" + v_ident + "    ").Append("})");

                                v_propText.Append(";\r\n");
                            }
                        }
                    }
                }
            }
        }

        // Child properties are written whether or not this control has entries in its property
        // table; a control made by the two-argument constructor has none.
        if (children != null) {
            foreach (ControlWrapper v_child in children) {
                v_propText.Append(v_child.getProperties());
            }
        }
        if (toolTipText != null) {
            // This assumes the generated form declares a field named toolTip1.
            v_propText.Append(v_ident).Append("this.toolTip1.SetToolTip(this.").Append(this.node.name).Append(", ");
            v_propText.Append(toolTipText).Append(")").Append(";\r\n");
        }
        return v_propText.ToString();
    }

    /// <summary>
    ///// This method is used to convert the visual object "controls" property
    ///// into C# code text
    ///// </summary>
    ///// <returns>Returns the controls into C# code text.</returns>
    public virtual string getADDCode() {
        // Grandchildren are added first, bottom-up, so each container is filled before it is added
        // to its parent.
        StringBuilder v_addProp = new StringBuilder();
        string v_ident = "            ";
        if (children != null) {
            foreach (ControlWrapper v_current in children) {
                if (v_current.children != null && v_current.children.Count > 0) {
                    v_addProp.Append(v_current.getADDCode());
                }
            }

            StringBuilder v_itemsToInit = new StringBuilder();
            v_addProp.Append(v_ident);
            // Toolbars take their children as buttons; every other container takes them as
            // controls.
            if (this.node.returnType.ClassRef != null && this.node.returnType.ClassRef.GetFullName().Equals("System.Windows.Forms.ToolBar")) {
                v_addProp.Append("this." + this.node.name + ".Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {").Append("\r\n");
            }
            else {
                v_addProp.Append("this." + this.node.name + ".Controls.AddRange(new System.Windows.Forms.Control[] {").Append("\r\n");
            }
            foreach (ControlWrapper v_item in children) {
                v_addProp.Append(v_ident);
                v_addProp.Append(v_ident);
                v_addProp.Append(v_item.node.name).Append(",").Append("\r\n");
                // EndInit calls are collected and written after the AddRange, so each child is
                // already parented when its initialisation ends.
                if (v_item.initCode != null) v_itemsToInit.Append(v_item.initCode);
            }
            v_addProp.Append(v_ident);
            v_addProp.Append(v_ident);
            v_addProp.Append("})").Append(";\r\n");
            v_addProp.Append(v_itemsToInit);
        }

        if (children != null) {
            v_addProp.Append(v_ident).Append("this." + this.node.name + ".ResumeLayout(false)").Append(";\r\n");
        }

        return v_addProp.ToString();
    }

    private string GetEventBinding(EventInfo p_event, string p_objName) {
        StringBuilder v_eventBind = new StringBuilder();
        string v_ident = "            ";
        // The handler name is looked up in the parent scope; if no method has that name, no
        // binding is emitted.
        MemberDefinition v_obj = SymbolTable.FindInTree(this.parentNode.memberTree, p_objName);

        if (v_obj == null) return "";

        if (v_obj.symbolKind == SymbolTable.KindValue ||
            v_obj.symbolKind == SymbolTable.KindVoid) {
            // This records the handler's delegate type on the method so it can later be declared
            // with a matching signature.
            v_obj.sourceType = p_event.EventHandlerType;

            v_eventBind.Append(v_ident);
            v_eventBind.Append("this." + this.node.name + "." + p_event.Name).Append(" += ");
            v_eventBind.Append("new " + p_event.EventHandlerType.FullName);
            v_eventBind.Append("(").Append("this.").Append(v_obj.name).Append(")").Append(";\r\n");
        }
        return v_eventBind.ToString();
    }
}
