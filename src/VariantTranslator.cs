/// <summary>
/// Translates calls to Variant routines. Only VarToStr is turned into new C#: it becomes the
/// argument's ToString, typed as string. Every other name is copied through with its arguments, and
/// a marker comment and a warning are added. The argument handoff works as in the other
/// translators: the ExprNode overload pushes the chain onto unit.Options, and the bool overload
/// pops the count and detaches the arguments. The result is pushed back onto the same stack.
/// </summary>
public class VariantTranslator : TranslatorBase
{
    public VariantTranslator()
    {
    }
    
    
    
    /// <summary>
    /// Uses the same sorted lookup that getCode uses to pick its case, so a name is a member
    /// exactly when it appears in functionNames.
    /// </summary>
    public bool isMember(string name)
    {
        int index = TextFormatHelper.FindSortedIndex(VariantTranslator.functionNames, name);
        return index != -1;
    }


    /// <summary>
    /// The chain is pushed onto unit.Options before the bool overload runs, because that overload
    /// reads its arguments only from there. A null chain means a call without arguments.
    /// </summary>
    public void getCode(string name, SourceUnit unit, ExprNode args)
    {
        ExprNode first = args;
        if (args != null)
        {
            unit.Options.PushChain(args);
        }

        if (first != null)
        {
            getCode(name, unit, true);
        }
        else
        {
            getCode(name, unit, false);
        }
    }

    /// <summary>
    /// Builds the C# text for one Variant call. Here code starts as null and not as the name, but
    /// both branches below assign it before it is pushed.
    /// </summary>
    public void getCode(string name, SourceUnit unit, bool hasArgs)
    {
        int index = TextFormatHelper.FindSortedIndex(VariantTranslator.functionNames, name);
        string code = null;
        int count = 0;
        ExprNode arg = null;

        if (hasArgs == true)
        {
            // With hasArgs set, this pops the argument count and detaches that many nodes, leaving
            // arg on the first argument. Callers passing true directly must have pushed the
            // arguments first.
            count = unit.Options.PopArgCount();
            arg = unit.Options.DetachFromEnd(count);
        }
        TypeReference resultType = null;

        // The list index is used as the enum value, so VariantFunctionCode must match the order of
        // functionNames.
        VariantFunctionCode function = (VariantFunctionCode)index;
        if (function == VariantFunctionCode.VarToStr)
        {
            // Only the first argument is read; for example, VarToStr(v) gives "v.ToString()". The
            // call needs at least one argument.
            code = arg.GetText() + ".ToString()";
            resultType = CommonTypes.StringType;
        }
        else
        {
            // Rebuilds the call as written, with the comma-joined arguments in parentheses, or the
            // bare name when there are none. For example, VarIsNull(v) gives "VarIsNull(v)".
            code = name;
            if (arg != null)
            {
                code += "(";
                while (arg != null)
                {
                    code += arg.GetText();
                    arg = arg.GetNext();

                    if (arg != null)
                        code += ", ";
                }
                code += ")";
            }
            // The marker comment is emitted at the current indent, ahead of wherever the call text
            // lands.
            unit.EmitStatement(unit.Indent + "// Unsupported function or procedure: '" + name + "'");
            unit.ReportWarning("Unsupported function or procedure: '" + name + "'");
        }
        // Only the VarToStr branch sets a type; every other result is pushed as a bare name.
        if (resultType == null)
        {
            unit.Options.PushName(code);
        }
        else
        {
            unit.Options.PushTyped(code, resultType);
        }
    }

     /// <summary>
     /// Must stay alphabetical for FindSortedIndex and in VariantFunctionCode order. Only vartostr
     /// has its own translation.
     /// </summary>
     private static string[] functionNames = {
        "dynarrayfromvariant", "dynarraytovariant", "findcustomvarianttype", "findvardata", "handleconversionexception", "null", 
        "unassigned", "vararraycreate", "vararraycreateerror", "vararraydimcount", "vararrayget", "vararrayhighbound", "vararraylock", 
        "vararraylowbound", "vararrayof", "vararrayput", "vararrayref", "vararrayunlock", "varaserror", "varastype", "varcasterror", 
        "varcheckempty", "varcomparevalue", "varcopynoind", "vardispproc", "varensurerange", "varfromdatetime", "varinrange", "varinvalidnullop", 
        "varinvalidop", "varisarray", "varisbyref", "varisclear", "variscustom", "varisempty", "varisemptyparam", "variserror", "varisfloat", 
        "varisnull", "varisnumeric", "varisordinal", "varisstr", "varistype", "varoverflowerror", "varrangecheckerror", "varresultcheck", 
        "varsamevalue", "varsupports", "vartodatetime", "vartostr", "vartostrdef", "vartowidestr", "vartowidestrdef", "vartype", "vartypeastext", "vartypeisvalidarraytype","vartypeisvalidelementtype" 
     };

}
