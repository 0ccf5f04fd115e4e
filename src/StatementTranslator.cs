/*
 * Translates parsed statement and expression nodes into C# text by building expression strings and
 * pushing them, with a type, onto the expression stack held by the source unit's Options. A dotted
 * name is split on its dots. The first part is resolved by TranslateIdentifier against the symbol
 * table, pending temporary targets, known data types, library units or reflected classes. Each
 * later part takes the node on top of the stack and replaces it with a member access or call,
 * through TranslateMemberAccess or TranslateMemberCall. Call arguments must already be on the
 * stack with their count recorded, because the translators pop the count and detach that many
 * nodes before pushing the target. BeginTemp, BeginNestedTemp and EndTemp keep a separate stack of
 * temporary targets that bare names can resolve against, and names that cannot be resolved are
 * reported as warnings and emitted as comment lines.
 */
using System;
using System.Text;
using System.Reflection;
using System.Collections;

public class StatementTranslator
{
    /// <summary>
    /// Source unit taken from the parser's Scanner. It supplies the expression stack (Options), the
    /// symbol table, the indentation, the output statements and the warnings, and every translation
    /// method reads or writes through it.
    /// </summary>
    SourceUnit unit;
    private ParserBase parser = null;
    /// <summary>
    /// Separate stack of temporary targets, each entry paired with depth and argument-count
    /// markers. FindTempForMember scans it so that a bare member name can resolve to a member of a
    /// pending target.
    /// </summary>
    private ExpressionStack tempStack = null;
    /// <summary>
    /// Suffix for generated local names. It only grows until ResetTemps, so nested temps get
    /// distinct names: the first is "_wvar1", the next "_wvar2", and so on.
    /// </summary>
    private int tempCounter = 0;

    /// <summary>
    /// Takes both the parser and its scanner, which serves as the source unit, and creates an empty
    /// temp stack. All three are needed before any translation method runs.
    /// </summary>
    public StatementTranslator(ParserBase converter)
    {
        this.parser = converter;
        this.unit = converter.Scanner;
        this.tempStack = new ExpressionStack();
    }

    /// <summary>
    /// Leaves the parser, the unit and the temp stack unset, while the translation methods all
    /// dereference them.
    /// </summary>
    public StatementTranslator()
    {
    }

    /// <summary>
    /// Public entry point for a full statement node, where the first part of the name is a root
    /// identifier rather than a value already on the stack.
    /// </summary>
    public void TranslateCommand(ParameterSpec node)
    {
        this.TranslateStatement(node);
    }

    /// <summary>
    /// Three application calls are matched by their whole name, ignoring case. Initialize and Run
    /// are kept only as comment text pushed as a name, and CreateForm becomes an assignment. Any
    /// other name is split into its dotted parts and translated one part after another.
    /// </summary>
    private void TranslateStatement(ParameterSpec node)
    {
        if (node.ArgName.ToLower().Equals("application.initialize"))
        {
            this.unit.Options.PushName("// " + node.ArgName);
            return;
        }
        if (node.ArgName.ToLower().Equals("application.run"))
        {
            this.unit.Options.PushName("// " + node.ArgName);
            return;
        }
        else if (node.ArgName.ToLower().Equals("application.createform"))
        {
            this.TranslateCreateForm();
            return;
        }
        // For example, "Form1.Edit1.Text" splits into "Form1", "Edit1" and "Text".
        ArrayList parts = this.SplitIdentifier(node.ArgName);

        string part = (string)parts[0];

        // A single-part name is handled entirely by TranslateIdentifier, which detaches its own
        // arguments when IsOptional is set.
        if (parts.Count == 1)
        {
            this.TranslateIdentifier(part, node.IsOut, node.IsOptional);
            return;
        }

        int currentID = 0;
        ExprNode inst = null;

        // IsOptional marks a call that has arguments. The count is popped and that many nodes are
        // detached from the end as one linked chain before the root part is pushed. In the other
        // order, the detach would take the freshly pushed target instead of the arguments.
        if (node.IsOptional)
        {
            currentID = this.unit.Options.PopArgCount();
            inst = this.unit.Options.DetachFromEnd(currentID);
        }

        // For a name such as "TList.Create", the whole name goes to TranslateConstructor and the
        // split parts are not used. The check is on the lower-cased name, so "Create" in any case
        // matches.
        if (node.ArgName.ToLower().EndsWith(".create"))
        {
            this.TranslateConstructor(node, inst);
            return;

        }

        // The first part pushes the root expression. Each middle part then replaces the stack top
        // with a member access on it, so after the loop the top holds, for example, "Form1.Edit1".
        this.TranslateIdentifier(part, false, false);

        for (int i = 1; i < parts.Count - 1; i++)
        {
            part = (string)parts[i];
            this.TranslateMemberAccess(part);
        }

        part = (string)parts[parts.Count - 1];

        // Only the last part receives the detached arguments. IsOut is passed on as the flag that
        // selects square brackets, as for an indexer, instead of parentheses.
        if (node.IsOptional)
        {
            this.TranslateMemberCall(part, inst, node.IsOut);
        }
        else
        {
            this.TranslateMemberAccess(part);
        }

    }

    /// <summary>
    /// Expects the form type and then the instance variable as the last two stack nodes, with the
    /// second reached through next from the first. Pushes "instance = new Type()" with the void
    /// type and adds the System.Windows.Forms using.
    /// </summary>
    private void TranslateCreateForm()
    {
        this.unit.AddUsing("System.Windows.Forms", null);

        // DetachFromEnd(2) returns the earlier of the two trailing nodes, which is the type. The
        // instance follows it through next.
        ExprNode currentInstance = this.unit.Options.DetachFromEnd(2);

        // The argument count recorded for the call is discarded here, because its two arguments
        // have already been detached by hand.
        this.unit.Options.PopArgCount();

        StringBuilder code = new StringBuilder();

        ExprNode ccFormInstance = currentInstance.next;

        // With the type TForm1 and the instance Form1, this produces "Form1 = new TForm1()".
        code.Append(ccFormInstance.GetText()).Append(" = new ").Append(currentInstance.GetText());

        code.Append("()");

        this.unit.Options.PushTyped(code.ToString(), CommonTypes.VoidType);

        // Only the first CreateForm that is translated sets MainArgument. Later forms leave it
        // unchanged.
        if (this.unit.MainArgument == null)
        {
            this.unit.MainArgument = ccFormInstance.GetText();
        }

    }

    /// <summary>
    /// Cuts the ".create" suffix, seven characters, off the trimmed name. For "TList.Create" of
    /// length 12 the index is 5, giving "TList". The type mapper resolves that name, and its C#
    /// name is written after "new", except for the COM object type, where the source name is kept.
    /// </summary>
    private void TranslateConstructor(ParameterSpec node, ExprNode arguments)
    {
        int keyWordIndex = node.ArgName.Trim().Length - ".create".Length;

        string typeName = node.ArgName.Trim().Substring(0, keyWordIndex);

        StringBuilder code = new StringBuilder();

        code.Append("new ");

        TypeReference type = TypeMapper.ResolveType(this.unit, typeName);

        if (type.TypeName.Equals("System.__ComObject"))
        {
            code.Append(typeName);
        }
        else
        {
            code.Append(type.TypeName);
        }

        // The arguments are the chain detached in TranslateStatement. FormatArguments joins them
        // inside parentheses and detaches each node as it goes.
        if (arguments != null)
        {
            code.Append(this.FormatArguments(arguments, false));
        }
        else
        {
            code.Append("()");
        }

        // The pushed node is typed by a second call to the mapper with the same name.
        this.unit.Options.PushTyped(code.ToString(), TypeMapper.ResolveType(this.unit, typeName));
    }

    /// <summary>
    /// Replaces the stack top with a call or access of member on it. The lookup order is: a variant
    /// target goes to EmitPropertyCall; a member declared in the source type (Origin) goes to
    /// EmitMethodCall; then a field, property or first method overload of the reflected class; and
    /// finally the name is written as it stands, typed as object.
    /// </summary>
    private void TranslateMemberCall(string member, ExprNode arguments, bool useBrackets)
    {
        ExprNode target = this.unit.Options.DetachFromEnd(1);

        TypeReference targetType = target.GetTypeInfo();

        if (targetType.IsVariant)
        {
            this.EmitPropertyCall(target, member, arguments);
            return;
        }

        MemberDefinition decl = null;

        string params_ = null;

        // The arguments are formatted before any lookup because FormatArguments detaches their
        // nodes. When there are none, params_ stays null and the member is written without any
        // parentheses.
        if (arguments != null)
        {
            params_ = this.FormatArguments(arguments, useBrackets);
        }

        if (targetType.Origin != null)
        {
            decl = this.ResolveMember(targetType.Origin, member);

            // A member declared in translated source is written by EmitMethodCall, which receives
            // the already formatted argument text.
            if (decl != null)
            {
                this.EmitMethodCall(target, member, targetType.Origin, params_);
                return;
            }
        }

        ReflectedClass reflectedClass = targetType.ClassRef;

        StringBuilder inst = new StringBuilder();

        inst.Append(target.GetText());

        // Without reflected type information, a warning comment line is emitted ahead of the
        // current statement, and the text is pushed with an empty TypeReference so later parts
        // still have a node to work on.
        if (reflectedClass == null)
        {
            this.unit.EmitStatement(this.unit.Indent + "// Unsupported property or method: '" + member + "'");

            this.unit.ReportWarning("Unsupported property or method: '" + member + "'");

            inst.Append(".").Append(member).Append(params_);

            this.unit.Options.PushTyped(inst.ToString(), new TypeReference());

            return;
        }


        FieldInfo field = reflectedClass.FindField(member);
        PropertyInfo prop = reflectedClass.FindProperty(member);

        // The field is checked before the property, so a class that has both under the member name
        // is written through the field.
        if (field != null)
        {
            inst.Append(".").Append(field.Name);

            if (params_ != null)
            {
                inst.Append(params_);
            }

            this.unit.Options.PushTyped(inst.ToString(), new TypeReference(field.FieldType.FullName));

            return;
        }

        if (prop != null)
        {
            // An "Item" property called with brackets becomes a direct indexer with no ".Item":
            // target "list" with the arguments "[0]" gives "list[0]".
            if (prop.Name.ToLower().Equals("item") && useBrackets != false)
            {
                inst.Append(params_);
            }
            else
            {
                inst.Append(".").Append(prop.Name);

                if (params_ != null)
                {
                    inst.Append(params_);
                }
            }

            this.unit.Options.PushTyped(inst.ToString(), new TypeReference(prop.PropertyType.FullName));

            return;
        }
        // Only the first overload found is used. Its return type types the result, and the
        // argument count is not matched against its parameters.
        ArrayList methodList = reflectedClass.FindMethods(member, 0);

        if (methodList != null && methodList.Count > 0)
        {
            MethodInfo method = (MethodInfo)methodList[0];

            inst.Append(".").Append(method.Name);
            inst.Append(params_);

            this.unit.Options.PushTyped(inst.ToString(), new TypeReference(method.ReturnType.FullName));
            return;
        }

        // When the class knows an alias for the member, a warning is emitted, but the original
        // member name is still what gets written below.
        if (reflectedClass.HasAlias(member))
        {
            this.unit.EmitStatement(this.unit.Indent + "// Unsupported property or method: '" + member + "'");

            this.unit.ReportWarning("Unsupported property or method: '" + member + "'");
        }

        inst.Append("." + member);
        if (params_ != null)
        {
            inst.Append(params_);
        }

        this.unit.Options.PushTyped(inst.ToString(), CommonTypes.SystemObjectType);
    }

    /// <summary>
    /// Replaces the stack top with a member access that has no arguments. A method found by lookup
    /// gets "()" appended, so a parameterless method is still called. Every case that stays
    /// unresolved still pushes "target.member" typed as object, then emits a warning and a comment
    /// line.
    /// </summary>
    private void TranslateMemberAccess(string member)
    {
        ExprNode target = this.unit.Options.DetachFromEnd(1);
        TypeReference targetType = target.GetTypeInfo();

        if (targetType.IsVariant)
        {
            this.EmitPropertyCall(target, member, null);
            return;
        }

        MemberDefinition decl = null;

        StringBuilder inst = new StringBuilder();

        FieldInfo field = null;
        PropertyInfo prop = null;
        EventInfo evnt = null;

        // Origin is set when the target's type was declared in the translated source. Its
        // declarations are searched first through ResolveMember, and only then its TypeWriter's
        // reflected members.
        if (targetType.Origin != null)
        {
            decl = this.ResolveMember(targetType.Origin, member);

            if (decl != null)
            {
                this.EmitMethodCall(target, member, targetType.Origin, null);
                return;
            }
            else if (targetType.Origin.typeWriter != null)
            {
                // Members of a source type are looked up in the order field, property, event,
                // method, and the first match decides the result type.
                TypeWriter writer = targetType.Origin.typeWriter;

                inst.Append(target.GetText());

                field = writer.FindField(member);
                prop = writer.FindProperty(member);
                evnt = writer.FindEvent(member);
            
                if (field != null)
                {
                    inst.Append(".").Append(field.Name);
                    this.unit.Options.PushTyped(inst.ToString(), new TypeReference(field.FieldType.FullName));
                    return;
                }
                if (prop != null)
                {
                    inst.Append(".").Append(prop.Name);
                    this.unit.Options.PushTyped(inst.ToString(), new TypeReference(prop.PropertyType.FullName));
                    return;
                }
                if (evnt != null)
                {
                    // An event is typed by its handler delegate type, so a later part applied to
                    // it resolves against the delegate.
                    inst.Append(".").Append(evnt.Name);
                    this.unit.Options.PushTyped(inst.ToString(), new TypeReference(evnt.EventHandlerType.FullName));
                    return;
                }

                // Takes the first overload and writes it as a call with no arguments, as in
                // "Form1.Show()".
                ArrayList methodList = writer.FindOverloads(member, 0);

                if (methodList != null && methodList.Count > 0)
                {
                    MethodInfo method = (MethodInfo)methodList[0];

                    inst.Append(".").Append(method.Name);
                    inst.Append("()");

                    this.unit.Options.PushTyped(inst.ToString(), new TypeReference(method.ReturnType.FullName));
                    return;
                }

                inst.Append(".").Append(member);
                this.unit.Options.PushTyped(inst.ToString(), CommonTypes.SystemObjectType);
                this.unit.EmitStatement(this.unit.Indent + "// Unsupported property or method: '" + member + "'");
                this.unit.ReportWarning("Unsupported property or method: '" + member + "'");
            
                return;
            
            }
            // Reached when the source type has no TypeWriter and the member is not declared in it.
            // The access is still written, typed as object.
            inst.Append(target.GetText());

            inst.Append(".").Append(member);

            this.unit.Options.PushTyped(inst.ToString(), CommonTypes.SystemObjectType);
            this.unit.EmitStatement(this.unit.Indent + "// Unsupported property or method: '" + member + "'");
            this.unit.ReportWarning("Unsupported property or method: '" + member + "'");

            return;
        }

        ReflectedClass reflectedClass = targetType.ClassRef;

        // No reflected type information is available for the target, so the access is written
        // unchecked, typed as object, and reported.
        if (reflectedClass == null)
        {
            inst.Append(target.GetText());

            inst.Append(".").Append(member);

            this.unit.Options.PushTyped(inst.ToString(), CommonTypes.SystemObjectType);
            this.unit.EmitStatement(this.unit.Indent + "// Unsupported property or method: '" + member + "'");
            this.unit.ReportWarning("Unsupported property or method: '" + member + "'");

            return;
        }

        inst.Append(target.GetText());

        field = reflectedClass.FindField(member);
        prop = reflectedClass.FindProperty(member);


        if (field != null)
        {
            inst.Append(".").Append(field.Name);
            this.unit.Options.PushTyped(inst.ToString(), new TypeReference(field.FieldType.FullName));
            return;
        }
        if (prop != null)
        {
            inst.Append(".").Append(prop.Name);
            this.unit.Options.PushTyped(inst.ToString(), new TypeReference(prop.PropertyType.FullName));
            return;
        }

        ArrayList methodList_ = reflectedClass.FindMethods(member, 0);

        if (methodList_ != null && methodList_.Count > 0)
        {
            MethodInfo method = (MethodInfo)methodList_[0];

            inst.Append(".").Append(method.Name);
            inst.Append("()");

            this.unit.Options.PushTyped(inst.ToString(), new TypeReference(method.ReturnType.FullName));
            return;
        }

        // Unlike TranslateMemberCall, an alias replaces the member name here, both in the written
        // access and in the warning text.
        if (reflectedClass.HasAlias(member))
        {
            member = reflectedClass.ApplyAlias(member);
        }

        inst.Append(".").Append(member);
        this.unit.Options.PushTyped(inst.ToString(), CommonTypes.SystemObjectType);
        this.unit.EmitStatement(this.unit.Indent + "// Unsupported property or method: '" + member + "'");
        this.unit.ReportWarning("Unsupported property or method: '" + member + "'");
    }

    /// <summary>
    /// Resolves a bare name and pushes one expression for it. The order is: self; members of
    /// pending temp targets; the symbol table; members of the enclosing class; external type
    /// references; known data types; library units; and finally an undeclared-name warning.
    /// hasArguments means the arguments and their count are on the stack, and isIndexer selects
    /// brackets.
    /// </summary>
    public void TranslateIdentifier(string name, bool isIndexer, bool hasArguments)
    {
        // "self" becomes "this", typed by the nearest enclosing scope of the alias kind, found by
        // walking parentScope. When no such scope exists, it is typed as the common object type.
        if (name.ToLower().Equals("self"))
        {
            MemberDefinition owner = this.unit.Symbols.currentScope;
            for (; owner != null && owner.symbolKind != SymbolTable.KindAlias; owner = owner.parentScope)
            {
            }

            if (owner != null)
            {
                this.unit.Options.PushTyped("this", new TypeReference(owner));
                return;
            }

            this.unit.Options.PushTyped("this", CommonTypes.ObjectType);
            return;
        }

        // While a temp target is open, a name that is a member of that target's class is written
        // on it. For example, with the target "_wvar1" of a type that has Text, "Text" becomes
        // "_wvar1.Text".
        if (this.tempStack.HasPending())
        {
            ExprNode temp = this.FindTempForMember(name);
            if (temp != null)
            {
                TypeReference tempType = temp.GetTypeInfo();
                if (tempType.ClassRef != null && tempType.ClassRef.HasAnyMember(name))
                {
                    ExprNode arguments = null;
                    if (hasArguments)
                    {
                        // The arguments are detached before the temp is appended so that the temp
                        // ends up on top of the stack, where TranslateMemberCall expects its
                        // target.
                        int count = this.unit.Options.PopArgCount();
                        arguments = this.unit.Options.DetachFromEnd(count);
                    }

                    // The node appended is the clone returned by FindTempForMember, so the entry
                    // in the temp stack stays in place for later names.
                    this.unit.Options.AppendNode(temp);
                    if (arguments != null)
                    {
                        this.TranslateMemberCall(name, arguments, isIndexer);
                    }
                    else
                    {
                        this.TranslateMemberAccess(name);
                    }


                    return;
                }
                else if (tempType.Origin != null && tempType.Origin.typeWriter != null)
                {
                    // For a target declared in source, the TypeWriter decides whether the name is
                    // one of its members.
                    if (tempType.Origin.typeWriter.HasType(name))
                    {
                        ExprNode arguments = null;
                        if (hasArguments)
                        {
                            arguments = this.unit.Options.DetachFromEnd(this.unit.Options.PopArgCount());
                        }

                        this.unit.Options.AppendNode(temp);

                        if (arguments != null)
                        {
                            this.TranslateMemberCall(name, arguments, isIndexer);
                        }
                        else
                        {
                            this.TranslateMemberAccess(name);
                        }

                        return;
                    }
                }

            }
        }

        string paramString = null;
        // The symbol table is tried only after the temp targets, so a member of an open temp
        // target takes priority over a symbol with the same name.
        MemberDefinition content = this.unit.Symbols.ResolveName(name);

        if (content != null)
        {
            if (hasArguments == false)
            {
                // The name is the routine being translated, used without arguments. If a "result"
                // symbol is in scope, it is read through that symbol; otherwise the routine is
                // written as a call to itself.
                if (content == this.unit.Symbols.currentScope)
                {
                    MemberDefinition retVal = this.unit.Symbols.FindInScope("result");
                    if (retVal == null)
                    {
                        if (content.isConstructor)
                        {
                            TypeWriter classInfo = content.parentScope.typeWriter;
                            if (classInfo != null)
                            {
                                // A constructor of a class with another constructor is called
                                // through "this()". Otherwise the fully qualified name is used.
                                if (classInfo.HasOtherConstructor(content))
                                {
                                    this.unit.Options.PushTyped("this()", content.returnType);
                                }
                                else
                                {
                                    this.unit.Options.PushTyped(this.unit.GetQualifiedName(content) + "()", content.returnType);
                                }
                            }
                            else
                            {
                                this.unit.Options.PushTyped("this()", content.returnType);
                            }
                        }
                        else
                        {
                            this.unit.Options.PushTyped(this.unit.GetQualifiedName(content) + "()", content.returnType);
                        }
                    }
                    else
                    {
                        this.unit.Options.PushTyped(this.unit.GetQualifiedName(retVal), retVal.returnType);
                    }

                    return;
                }
                else if (content.symbolKind == SymbolTable.KindValue || content.symbolKind == SymbolTable.KindVoid)
                {
                    // A value or void routine named without arguments is written as a call. "Foo"
                    // becomes "Foo()" only when its definition lists no parameters; otherwise it
                    // is written without parentheses.
                    string contentString = this.unit.GetQualifiedName(content);

                    if (content.parameters == null || content.parameters.Count <= 0)
                    {
                        contentString += "()";
                    }

                    this.unit.Options.PushTyped(contentString, content.returnType);
                    return;
                }
                else if (content.typeWriter != null)
                {
                    // A symbol that carries a TypeWriter names a type declared in source, so the
                    // name is pushed unchanged and typed by its definition.
                    this.unit.Options.PushTyped(name, new TypeReference(content));
                    return;
                }
                else
                {
                    this.unit.Options.PushTyped(this.unit.GetQualifiedName(content), content.returnType);
                    return;
                }
            }
            else
            {
                if (content.symbolKind == SymbolTable.KindAlias || content.symbolKind == SymbolTable.KindPointer)
                {
                    // For alias or pointer symbols, the argument text is wrapped in a cast to the
                    // symbol's type. If BuildAccessor gives "(p)" and the type is TPoint, the
                    // result is "((TPoint)(p))". Array symbols get rank brackets added to the type
                    // name inside the cast.
                    paramString = this.unit.Options.BuildAccessor(isIndexer);
                    string typeName = content.returnType.TypeName;

                    if (content.IsArray())
                    {                        
                        string arrayInstTypes = TextFormatHelper.FormatArrayBracketsSpaced(content.returnType.ArrayRank);

                        this.unit.Options.PushTyped("((" + typeName + arrayInstTypes + ")" + paramString + ")", new TypeReference(content));
                    }
                    else
                    {
                        this.unit.Options.PushTyped("((" + typeName + ")" + paramString + ")", new TypeReference(content));
                    }

                    return;
                }
                else
                {
                    // Other kinds are calls, with the parameter list built against the definition.
                    // Inside its own constructor, a constructor is written as "this(...)" when the
                    // class has another constructor, and otherwise under its qualified name.
                    paramString = this.unit.Options.BuildParameterList(content, isIndexer);
                    if (content == this.unit.Symbols.currentScope)
                    {
                        if (content.isConstructor)
                        {
                            TypeWriter classInfo = content.parentScope.typeWriter;
                            if (classInfo != null)
                            {
                                if (classInfo.HasOtherConstructor(content))
                                {
                                    this.unit.Options.PushTyped("this" + paramString, content.returnType);
                                }
                                else
                                {
                                    this.unit.Options.PushTyped(this.unit.GetQualifiedName(content) + paramString, content.returnType);
                                }
                            }
                            else
                            {
                                this.unit.Options.PushTyped(this.unit.GetQualifiedName(content) + paramString, content.returnType);
                            }
                        }
                        else
                        {
                            this.unit.Options.PushTyped(this.unit.GetQualifiedName(content) + paramString, content.returnType);
                        }
                    }
                    else
                    {
                        this.unit.Options.PushTyped(this.unit.GetQualifiedName(content) + paramString, content.returnType);
                    }

                    return;
                }
            }
        }
        else
        {
            // The name is not in the symbol table. The nearest enclosing class scope is found, and
            // if its TypeWriter declares the name, "this" is pushed and the name is translated as
            // a member of it, giving for example "this.Caption".
            MemberDefinition owner = this.unit.Symbols.currentScope;
            for (; owner != null && owner.symbolKind != SymbolTable.KindAlias; owner = owner.parentScope)
            {
            }

            if (owner != null && owner.typeWriter != null && owner.typeWriter.HasType(name))
            {
                ExprNode arguments = null;
                if (hasArguments)
                {
                    arguments = this.unit.Options.DetachFromEnd(this.unit.Options.PopArgCount());
                }

                this.unit.Options.PushTyped("this", new TypeReference(owner));

                if (arguments != null)
                {
                    this.TranslateMemberCall(name, arguments, isIndexer);
                }
                else
                {
                    this.TranslateMemberAccess(name);
                }

                return;
            }

            // An external type reference may come with its own code loader, or with a reflected
            // class whose static members are searched below.
            MemberMatch match = this.unit.FindTypeReference(name);
            if (match == null)
            {

                // A known data type name is written as the mapped type. With arguments it becomes
                // a cast around the argument text, in the same "((Type)args)" form used for alias
                // symbols.
                if (TypeMapper.IsKnownDataType(name))
                {
                    TypeReference dataType = TypeMapper.FindDataType(name);
                    if (dataType != null)
                    {
                        if (hasArguments)
                        {
                            paramString = this.unit.Options.BuildAccessor(isIndexer);
                        }

                        if (hasArguments)
                        {
                            this.unit.Options.PushTyped("((" + dataType.TypeName + ")" + paramString + ")", dataType);
                        }
                        else
                        {
                            this.unit.Options.PushTyped(dataType.TypeName, dataType);
                        }

                        return;
                    }
                }


                // A library unit name resolves to the unit's type and is written the same way:
                // either the type name alone or a cast around the arguments.
                if (this.unit.IsLibraryUnit(name))
                {
                    TypeReference unitType = this.unit.ResolveUnit(name);
                    if (unitType != null)
                    {
                        if (hasArguments)
                        {
                            paramString = this.unit.Options.BuildAccessor(isIndexer);
                        }

                        if (hasArguments)
                        {
                            this.unit.Options.PushTyped("((" + unitType.TypeName + ")" + paramString + ")", unitType);
                        }
                        else
                        {
                            this.unit.Options.PushTyped(unitType.TypeName, unitType);
                        }

                        return;
                    }
                }
                
                // A library unit name that cannot be resolved is pushed with a variant type. Later
                // parts applied to it then go through EmitPropertyCall, because both member
                // translators check IsVariant first.
                if (this.unit.HasLibraryUnitNamed(name))
                {
                    TypeReference variantType = new TypeReference();
                    variantType.TypeName = name;
                    variantType.IsVariant = true;
                    this.unit.Options.PushTyped(name, variantType);
                    return;
                }

                // The name could not be resolved. A warning and a comment line are emitted, and
                // the bare name, with its argument text if any, is still pushed typed as object so
                // the expression stays complete.
                this.unit.ReportWarning("Undeclared identifier: '" + name + "'");

                this.unit.EmitStatement(this.unit.Indent + "// Undeclared identifier: '" + name + "'");

                if (hasArguments == false)
                {
                    this.unit.Options.PushTyped(name, CommonTypes.SystemObjectType);
                }
                else
                {
                    paramString = this.unit.Options.BuildAccessor(isIndexer);
                    this.unit.Options.PushTyped(name + paramString, CommonTypes.SystemObjectType);
                }

                return;
            }
            else
            {
                // A custom loader writes its own code for the name, and nothing more is pushed
                // here.
                TranslatorBase customExpression = match.Loader;
                if (customExpression != null)
                {
                    customExpression.getCode(name, this.unit, hasArguments);
                    return;
                }

                if (hasArguments)
                {
                    paramString = this.unit.Options.BuildAccessor(isIndexer);
                }

                ReflectedClass reflectedClass = match.Class;

                StringBuilder inst = new StringBuilder();

                // Members found on the matched class are qualified by its class name, so a field F
                // of class C is written "C.F".
                string reference = reflectedClass.ClassName;

                inst.Append(reference);

                FieldInfo field = reflectedClass.FindField(name);
                PropertyInfo prop = reflectedClass.FindProperty(name);


                if (field != null)
                {
                    inst.Append(".").Append(field.Name);

                    if (hasArguments)
                    {
                       inst.Append(paramString);
                    }

                    this.unit.Options.PushTyped(inst.ToString(), new TypeReference(field.FieldType.FullName));

                    return;
                }

                if (prop != null)
                {
                    // A bracketed "Item" is written as an indexer directly on the class name, with
                    // no ".Item".
                    if (prop.Name.ToLower().Equals("item") && isIndexer != false)
                    {
                        inst.Append(paramString);
                    }
                    else
                    {
                        inst.Append(".").Append(prop.Name);

                        if (hasArguments)
                        {
                            inst.Append(paramString);
                        }
                    }

                    this.unit.Options.PushTyped(inst.ToString(), new TypeReference(prop.PropertyType.FullName));

                    return;
                }

                ArrayList methodList = reflectedClass.FindMethods(name, 0);

                if (methodList != null && methodList.Count > 0)
                {
                    MethodInfo method = (MethodInfo)methodList[0];

                    inst.Append(".").Append(method.Name);
                    if (hasArguments)
                    {
                        inst.Append(paramString);
                    }
                    else
                    {
                        inst.Append("()");
                    }

                    this.unit.Options.PushTyped(inst.ToString(), new TypeReference(method.ReturnType.FullName));

                    return;
                }

                // The fallback discards the class-qualified text and pushes the name alone, after
                // applying any alias the class defines for it.
                if (reflectedClass.HasAlias(name))
                {
                    name = reflectedClass.ApplyAlias(name);
                }

                if (hasArguments)
                {
                    this.unit.Options.PushTyped(name + paramString, CommonTypes.SystemObjectType);
                }
                else
                {
                    this.unit.Options.PushTyped(name, CommonTypes.SystemObjectType);
                }

                return;
            }
        }
    }

    /// <summary>
    /// Splits on every dot and keeps empty segments. "a.b.c" gives [a, b, c], "a..b" gives [a, "",
    /// b], and a name without a dot gives a one-element list. The remainder after the last dot is
    /// always added, because the loop ends only when IndexOf returns -1.
    /// </summary>
    private ArrayList SplitIdentifier(string text)
    {
        int currentIndexOfDot = -1;

        string dotComponentsString = text;

        string currentIdentifier = null;

        ArrayList identifierList = new ArrayList();

        while ((currentIndexOfDot = dotComponentsString.IndexOf(".")) != -1)
        {
            currentIdentifier = dotComponentsString.Substring(0, currentIndexOfDot);

            identifierList.Add(currentIdentifier);

            dotComponentsString = dotComponentsString.Substring(currentIndexOfDot + 1);

        }

        if (currentIndexOfDot == -1 && dotComponentsString != null)
        {
            identifierList.Add(dotComponentsString);
        }

        return identifierList;
    }

    /// <summary>
    /// Unlike TranslateStatement, every part, the first included, goes through
    /// TranslateMemberAccess, so the expression the chain applies to must already be on top of the
    /// stack. With IsOptional, the arguments are applied only to the last part.
    /// </summary>
    public void TranslateSequence(ParameterSpec node)
    {
        ArrayList parts = this.SplitIdentifier(node.ArgName);
        string part = null;

        if (node.IsOptional)
        {

            // The arguments are detached before the member loop because each access replaces the
            // stack top, and an argument left on the stack would be taken as the target.
            int count = this.unit.Options.PopArgCount();

            ExprNode arguments = this.unit.Options.DetachFromEnd(count);
            int i;
            for (i = 0; i < parts.Count - 1; i++)
            {
                part = (string)parts[i];
                this.TranslateMemberAccess(part);
            }

            string last = (string)parts[parts.Count - 1];

            this.TranslateMemberCall(last, arguments, node.IsOut);
        }
        else
        {
            for (int i = 0; i < parts.Count; i++)
            {
                part = (string)parts[i];
                this.TranslateMemberAccess(part);
            }
        }

    }

    /// <summary>
    /// Same translation as TranslateSequence: a dotted chain applied to the current stack top.
    /// </summary>
    public void TranslateChainedCall(ParameterSpec node)
    {
        this.TranslateSequence(node);
    }

    /// <summary>
    /// Same translation as TranslateSequence; reading a value and calling a chain produce the same
    /// text here.
    /// </summary>
    public void TranslateGetter(ParameterSpec node)
    {
        this.TranslateSequence(node);
    }

    /// <summary>
    /// Handles targets with a variant type by finding a NamespaceLoader from the target's text. A
    /// member the loader contains is written directly. Otherwise its member match supplies custom
    /// code or a reflected class whose field, property or first method is used. When no loader
    /// matches the target text, nothing is pushed.
    /// </summary>
    public void EmitPropertyCall(ExprNode target, string member, ExprNode arguments)
    {
        NamespaceLoader loader = NamespaceLoader.GetUnit(target.GetText());

        string parameters = null;

        StringBuilder inst = new StringBuilder();

        if (loader != null)
        {
            if (loader.Contains(member))
            {
                inst.Append(target.GetText()).Append(".").Append(member);

                // The result is typed by the loader's unit name joined to the member, as in
                // "Unit.Member".
                this.unit.Options.PushTyped(inst.ToString(), new TypeReference(loader.UnitName + "." + member));

                return;
            }
            else
            {
                MemberMatch match = loader.FindMember(member);
                if (match != null)
                {
                    TranslatorBase customCode = match.Loader;
                    if (customCode != null)
                    {
                        customCode.getCode(member, this.unit, arguments);
                        return;
                    }

                    if (arguments != null)
                    {
                        parameters = this.FormatArguments(arguments, false);
                    }

                    ReflectedClass reflectedClass = match.Class;

                    string reference = reflectedClass.ClassName;

                    inst.Append(reference);

                    FieldInfo field = reflectedClass.FindField(member);
                    PropertyInfo prop = reflectedClass.FindProperty(member);

                    if (field != null)
                    {
                        inst.Append(".").Append(field.Name);

                        if (parameters != null)
                        {
                            inst.Append(parameters);
                        }

                        this.unit.Options.PushTyped(inst.ToString(), new TypeReference(field.FieldType.FullName));

                        return;
                    }

                    if (prop != null)
                    {
                        // "Item" with parentheses is rewritten as an indexer. "(0)" is trimmed,
                        // the first and last characters are removed to leave "0", and then "[0]"
                        // is written. If there is no closing parenthesis, only the opening one is
                        // removed.
                        if (prop.Name.ToLower().Equals("item") && parameters != null)
                        {
                            if (parameters.StartsWith("("))
                            {
                                parameters = parameters.Trim();
                                parameters = parameters.Substring(1, parameters.Length - (parameters.EndsWith(")") ? 2 : 1));
                                parameters = "[" + parameters + "]";
                            }

                            inst.Append(parameters);
                        }
                        else
                        {
                            inst.Append(".").Append(prop.Name);

                            if (parameters != null)
                            {
                                inst.Append(parameters);
                            }
                        }

                        this.unit.Options.PushTyped(inst.ToString(), new TypeReference(prop.PropertyType.FullName));

                        return;
                    }


                    ArrayList methodList = reflectedClass.FindMethods(member, 0);

                    if (methodList != null && methodList.Count > 0)
                    {
                        MethodInfo method = (MethodInfo)methodList[0];

                        inst.Append(".").Append(method.Name);

                        if (parameters != null)
                        {
                            inst.Append(parameters);
                        }
                        else
                        {
                            inst.Append("()");
                        }

                        this.unit.Options.PushTyped(inst.ToString(), new TypeReference(method.ReturnType.FullName));

                        return;
                    }

                    // No matching member on the class, so the text falls back to the target's own
                    // text rather than the class name.
                    if (parameters != null)
                    {
                        this.unit.Options.PushTyped(target.GetText() + "." + member + parameters, CommonTypes.SystemObjectType);
                    }
                    else
                    {
                        this.unit.Options.PushTyped(target.GetText() + "." + member, CommonTypes.SystemObjectType);
                    }

                    return;
                }
                else
                {
                    if (arguments != null)
                    {
                        parameters = this.FormatArguments(arguments, false);
                    }

                    inst.Append(target.GetText());
                    inst.Append(".").Append(member);

                    if (parameters != null)
                    {
                        inst.Append(parameters);
                    }

                    this.unit.Options.PushTyped(inst.ToString(), CommonTypes.SystemObjectType);
                }
            }
        }
    }

    /// <summary>
    /// Resolves member within scope and writes it according to its symbol kind, typed by the
    /// symbol's return type. Any exception is reported as a warning, and in that case no node is
    /// pushed for the call.
    /// </summary>
    public void EmitMethodCall(ExprNode target, string member, MemberDefinition scope, string arguments)
    {
        try
        {
            MemberDefinition found = this.ResolveMember(scope, member);

            if (found == null)
            {
                this.unit.ReportWarning("Undeclared identifier: '" + member + "'");

                this.unit.EmitStatement(this.unit.Indent + "// Undeclared identifier: '" + member + "'");

                // An undeclared member is pushed as a plain name, with a space after the dot, and
                // without type information.
                this.unit.Options.PushName(target.GetText() + ". " + member);

                return;
            }

            string paramString = null;

            // Every kind starts from "target.". Constructors are the exception, because their text
            // replaces this prefix entirely.
            paramString = target.GetText() + ".";

            // Default and namespace kinds get their argument text only when arguments were given;
            // no empty parentheses are added.
            if (found.symbolKind == SymbolTable.KindDefault || found.symbolKind == SymbolTable.KindNamespace)
            {
                paramString += found.name;

                if (arguments != null)
                {
                    paramString += arguments;
                }
            }
            else if (found.symbolKind == SymbolTable.KindValue || found.symbolKind == SymbolTable.KindVoid)
            {
                MemberDefinition nestedSelf = this.unit.Symbols.currentScope;
                // A constructor becomes "create(...)" when the parser flag is set and the current
                // scope is a constructor. Otherwise it becomes "new Type(...)".
                if (nestedSelf.isConstructor && this.parser.Converter.IsAwaitingInitializer)
                {
                    if (found.isConstructor)
                    {
                        // Inside a constructor, while the converter is awaiting an initializer, a
                        // constructor call drops its target and is written as "create(...)".
                        paramString = "create";

                        if (arguments != null)
                        {
                            paramString += arguments;
                        }
                        else
                        {
                            paramString += "()";
                        }
                    }
                    else
                    {
                        paramString += found.name;
                        if (arguments != null)
                        {
                            paramString += arguments;
                        }
                        else
                        {
                            paramString += "()";
                        }
                    }

                }
                else
                {

                    if (found.isConstructor)
                    {
                        // A constructor called elsewhere becomes "new" plus the target's type
                        // name. With a target of type TFoo and no arguments, that gives "new
                        // TFoo()".
                        paramString = "new " + target.GetTypeInfo().TypeName;

                        if (arguments != null)
                        {
                            paramString += arguments;
                        }
                        else
                        {
                            paramString += "()";
                        }
                    }
                    else
                    {
                        paramString += found.name;
                        if (arguments != null)
                        {
                            paramString += arguments;
                        }
                        else
                        {
                            paramString += "()";
                        }
                    }


                }
            }
            else if (found.symbolKind == SymbolTable.KindAlias || found.symbolKind == SymbolTable.KindPointer)
            {

                // Alias and pointer kinds, like the default case below, never get empty
                // parentheses added.
                paramString += found.name;

                if (arguments != null)
                {
                    paramString += arguments;
                }

            }
            else
            {

                paramString += found.name;

                if (arguments != null)
                {
                    paramString += arguments;
                }
            }

            this.unit.Options.PushTyped(paramString, found.returnType);

        }
        catch (Exception ex)
        {
            this.unit.ReportWarning(ex.Message);
        }

    }

    /// <summary>
    /// Opens a temp scope: it pushes a zero depth marker, re-pushes the argument count it pops, and
    /// takes the current stack top as the new target. Names translated until EndTemp can then
    /// resolve against this target.
    /// </summary>
    public void BeginTemp()
    {
        this.tempStack.PushDepth(0);
        this.tempStack.PushArgCount(this.tempStack.PopArgCount());

        ExprNode current = this.unit.Options.DetachFromEnd(1);

        string text = current.GetText();

        // Only a target whose text contains a call or a member access is stored in a local, so it
        // is evaluated once. For example, "Form1.Edit1" emits "TEdit _wvar1 = Form1.Edit1;". A
        // plain name, or a record (a struct, which a local would copy) without a call, is reused
        // as written.
        TypeReference info = current.GetTypeInfo();
        if (text.IndexOf("(") != -1 || (text.IndexOf(".") != -1 && !(info.Origin != null && info.Origin.typeWriter != null && info.Origin.typeWriter.Kind == 5)))
        {
            this.tempCounter++;
            string tempName = "_wvar" + this.tempCounter;
            string typeName = current.GetTypeInfo().TypeName;

            string statement = this.unit.Indent + typeName + " " + tempName + " = " + text + ";";

            this.unit.EmitStatement(statement);

            // The temp entry carries the target's type, so FindTempForMember can check its class
            // or TypeWriter for members.
            this.tempStack.PushTyped(tempName, current.GetTypeInfo().Clone());
        }
        else
        {
            this.tempStack.PushTyped(text, current.GetTypeInfo().Clone());
        }
    }

    /// <summary>
    /// Identical to BeginTemp except for the depth marker: it pops the current depth and pushes it
    /// back, instead of starting a new one at zero.
    /// </summary>
    public void BeginNestedTemp()
    {
        this.tempStack.PushDepth(this.tempStack.PopDepth());
        this.tempStack.PushArgCount(this.tempStack.PopArgCount());

        ExprNode current = this.unit.Options.DetachFromEnd(1);

        string text = current.GetText();

        TypeReference info = current.GetTypeInfo();
        if (text.IndexOf("(") != -1 || (text.IndexOf(".") != -1 && !(info.Origin != null && info.Origin.typeWriter != null && info.Origin.typeWriter.Kind == 5)))
        {
            this.tempCounter++;
            string tempName = "_wvar" + this.tempCounter;
            string typeName = current.GetTypeInfo().TypeName;

            string statement = this.unit.Indent + typeName + " " + tempName + " = " + text + ";";

            this.unit.EmitStatement(statement);

            this.tempStack.PushTyped(tempName, current.GetTypeInfo().Clone());
        }
        else
        {
            this.tempStack.PushTyped(text, current.GetTypeInfo().Clone());
        }
    }

    /// <summary>
    /// Empty end handler; it touches neither stack.
    /// </summary>
    public void NoOpEnd()
    {

    }

    /// <summary>
    /// Closes a temp scope. It pops the depth and count markers, detaches depth entries from the
    /// temp stack, and re-pushes the remaining count less one when any remain. With depth 0 and
    /// count 3, nothing is detached and 2 is pushed.
    /// </summary>
    public void EndTemp()
    {
        int depth = this.tempStack.PopDepth();
        int count = this.tempStack.PopArgCount();
        this.tempStack.DetachFromEnd(depth);
        count = count - depth;
        if (count > 0)
        {
            this.tempStack.PushArgCount(count - 1);
        }
    }

    /// <summary>
    /// Restarts the name counter, so the next temp is named "_wvar1" again, and clears the temp
    /// stack.
    /// </summary>
    public void ResetTemps()
    {
        this.tempCounter = 0;
        this.tempStack.Reset();
    }

    /// <summary>
    /// Scans the first PeekArgCount entries of the temp stack, starting at NodeAt(0), and returns a
    /// clone of the first target whose reflected class or source TypeWriter has the member. Returns
    /// null when the count is zero or when no entry matches.
    /// </summary>
    private ExprNode FindTempForMember(string member)
    {
        int count = this.tempStack.PeekArgCount();

        ExprNode node = null;
        TypeReference nodeType = null;

        for (int i = 0; i < count; i++)
        {
            node = this.tempStack.NodeAt(i);
            nodeType = node.GetTypeInfo();
            if (nodeType.ClassRef != null && nodeType.ClassRef.HasAnyMember(member))
            {
                return node.Clone();
            }
            else if (nodeType.Origin != null && nodeType.Origin.typeWriter != null)
            {
                if (nodeType.Origin.typeWriter.HasType(member))
                {
                    return node.Clone();
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Joins the linked argument chain with ", " and detaches every node from the stack as it goes.
    /// The next node is saved before Detach so the walk continues. The nodes "a" and "b" give "(a,
    /// b)", or "[a, b]" with brackets; a null chain gives "()" or "[]".
    /// </summary>
    private string FormatArguments(ExprNode first, bool useBrackets)
    {
        ExprNode following = null;

        ExprNode current = first;

        string text = "";

        while (current != null)
        {
            following = current.next;
            text += current.GetText();

            if (current.next != null)
            {
                text += ", ";
            }

            current.Detach();
            current = following;
        }

        if (useBrackets)
        {
            return "[" + text + "]";
        }

        return "(" + text + ")";
    }

    /// <summary>
    /// Default nodes produce nothing. Flagged nodes are translated as full statements with their
    /// own root identifier, and all others as a chain on the current stack top.
    /// </summary>
    public void TranslateOrSkip(ParameterSpec node)
    {
        if (node.IsDefault)
        {
            return;
        }

        if (node.IsFlagged)
        {
            this.TranslateCommand(node);
            return;
        }


        this.TranslateSequence(node);
    }

    /// <summary>
    /// Sets the stack top aside while the node is translated, puts it back on top afterwards, and
    /// then has the converter write the assignment. The translated expression thus sits directly
    /// below the set-aside node.
    /// </summary>
    public void TranslateAndRelease(ParameterSpec node)
    {

        ExprNode top = this.unit.Options.DetachFromEnd(1);
        this.TranslateOrSkip(node);
        this.unit.Options.AppendNode(top);
        this.parser.Converter.WriteAssignment();
    }

    /// <summary>
    /// Decides how current is translated from the spec that follows it. When next is "^", current
    /// is returned untranslated. Otherwise a copy of current, carrying next's IsOptional and IsOut
    /// flags, is translated. If next has no arguments, a copy of it with its default and flagged
    /// marks cleared is returned; otherwise a new default spec is returned.
    /// </summary>
    public ParameterSpec PrepareArgument(ParameterSpec current, ParameterSpec next)
    {
        bool isDereference = false;
        bool passThrough = false;
        if (next.IsOptional)
        {
        }
        else if (next.ArgName != null && next.ArgName.Equals("^"))
        {
            isDereference = true;
        }
        else
        {
            passThrough = true;
        }

        ParameterSpec copy = (ParameterSpec)current.Clone();

        // The argument flags of next are set on the copy, so the spec passed in as current is left
        // unchanged.
        copy.IsOptional = next.IsOptional;
        copy.IsOut = next.IsOut;

        if (isDereference == false)
        {
            if (!copy.IsDefault)
            {
                if (copy.IsFlagged)
                {
                    this.TranslateCommand(copy);
                }
                else
                {
                    this.TranslateSequence(copy);
                }
            }
            else if (copy.IsDefault && next.IsOptional)
            {
                // A default spec followed by arguments applies them to the value already on top of
                // the stack through EmitCurrentValue.
                this.EmitCurrentValue(copy);
            }
        }
        else
        {
            return current;
        }

        ParameterSpec result = null;
        if (passThrough)
        {
            result = (ParameterSpec)next.Clone();
            result.IsDefault = false;
            result.IsFlagged = false;
        }
        else
        {
            result = new ParameterSpec();
            result.IsDefault = true;
        }

        return result;
    }

    /// <summary>
    /// Builds the accessor text from the stacked arguments, then detaches the top node and pushes
    /// its text with the accessor appended, as a name without a type. If the top is "arr" and the
    /// accessor is "[i]", the result is "arr[i]".
    /// </summary>
    public void EmitCurrentValue(ParameterSpec node)
    {
        string accessor = this.unit.Options.BuildAccessor(node.IsOut);
        ExprNode top = this.unit.Options.DetachFromEnd(1);

        this.unit.Options.PushName(top.GetText() + accessor);
    }

    /// <summary>
    /// Searches three places in order: the scope's symbol subtree, the scope's TypeWriter, and the
    /// subtree of the scope's return-type origin. The last is skipped when that origin is the scope
    /// itself, which was already searched. Returns null when none of them has the member.
    /// </summary>
    public MemberDefinition ResolveMember(MemberDefinition scope, string member)
    {
        MemberDefinition found = null;
        found = SymbolTable.FindInSubtree(scope, member);

        if (found != null)
        {
            return found;
        }


        if (scope.typeWriter != null)
        {
            found = scope.typeWriter.FindType(member);
        }

        if (found != null)
        {
            return found;
        }

        if (scope.returnType != null && scope.returnType.Origin != null && scope.returnType.Origin != scope)
        {
            found = SymbolTable.FindInSubtree(scope.returnType.Origin, member);
        }

        return found;
    }
}
