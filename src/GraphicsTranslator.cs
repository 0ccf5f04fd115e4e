/// <summary>
/// Turns calls to geometry routines into C# source text built on System.Drawing's Point and
/// Rectangle. isMember looks a name up in the sorted functionNames list. The ExprNode overload of
/// getCode places the argument chain on unit.Options and then calls the bool overload. That
/// overload takes the arguments back, picks a case by the name's list position and pushes the
/// generated expression onto unit.Options, with a type when one is known. Names without a case are
/// copied through as written, and a marker comment and a warning are added.
/// </summary>
public class GraphicsTranslator : TranslatorBase
{
    public GraphicsTranslator()
    {
    }



    public bool isMember(string name)
    {
        // Uses the same sorted lookup as getCode, so a name is a member exactly when getCode can
        // place it in the list; -1 is the not-found result.
        int index = TextFormatHelper.FindSortedIndex(GraphicsTranslator.functionNames, name);
        return index != -1;
    }


    /// <summary>
    /// Entry point for a call whose arguments are still an ExprNode chain. The bool overload reads
    /// its arguments from unit.Options rather than from a parameter, so the chain is pushed there
    /// first. A null chain stands for a call without arguments.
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
    /// Builds the C# text for one call and leaves it on unit.Options for the caller to pick up.
    /// With hasArgs set, it pops an argument count and detaches that many nodes from the end of the
    /// options stack. This leaves arg on the first argument, and each case walks forward from there
    /// with GetNext.
    /// </summary>
    public void getCode(string name, SourceUnit unit, bool hasArgs)
    {
        int index = TextFormatHelper.FindSortedIndex(GraphicsTranslator.functionNames, name);
        string code = name;
        int count = 0;
        ExprNode arg = null;

        if (hasArgs == true)
        {
            // Callers passing hasArgs true must already have the arguments on unit.Options, as the
            // ExprNode overload arranges. With hasArgs false, arg stays null.
            count = unit.Options.PopArgCount();
            arg = unit.Options.DetachFromEnd(count);
        }
        TypeReference resultType = null;

        // The list position doubles as the enum value, so GeometryFunctionCode has to follow the
        // order of functionNames exactly.
        GeometryFunctionCode function = (GeometryFunctionCode)index;
        switch (function)
        {
            case GeometryFunctionCode.Bounds:
                resultType = new TypeReference("System.Drawing.Rectangle");
                code = "new Rectangle(";
                // Copies every argument in order, separated by ", ". For example, x, y, w, h gives
                // "new Rectangle(x, y, w, h)", and no arguments gives "new Rectangle()".
                while (arg != null)
                {
                    code += arg.GetText();

                    if (arg.GetNext() != null)
                        code += ", ";
                    arg = arg.GetNext();
                }
                code += ")";
                break;
            case GeometryFunctionCode.CenterPoint:
                // Only the first argument is read. Its text is written four times into the result,
                // so the expression is evaluated four times in the generated code.
                resultType = new TypeReference("System.Drawing.Point");
                // As Delphi's (Right - Left) div 2 + Left, and the same from Top down.
                code = "new Point(" + arg.GetText() + ".Left + " + arg.GetText() + ".Width / 2, " + arg.GetText() + ".Top + " + arg.GetText() + ".Height / 2)";
                break;

            // Joins the arguments exactly as the Bounds case does. For example, 3, 4 gives "new
            // Point(3, 4)".
            case GeometryFunctionCode.Point:
                resultType = new TypeReference("System.Drawing.Point");
                code = "new Point(";
                while (arg != null)
                {
                    code += arg.GetText();

                    if (arg.GetNext() != null)
                        code += ", ";
                    arg = arg.GetNext();
                }
                code += ")";
                break;
            // Left, top, right and bottom, as FromLTRB takes them.
            case GeometryFunctionCode.Rect:
                resultType = new TypeReference("System.Drawing.Rectangle");
                code = "Rectangle.FromLTRB(";
                while (arg != null)
                {
                    code += arg.GetText();

                    if (arg.GetNext() != null)
                        code += ", ";
                    arg = arg.GetNext();
                }
                code += ")";
                break;
                                    // Rebuilds the call as written. The name is followed by the
                                    // comma-joined arguments in parentheses, or by nothing when
                                    // there are no arguments, as with "unionrect" itself. A marker
                                    // comment is emitted as a statement at the current indent,
                                    // ahead of wherever the call text lands.
                                    default:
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
                unit.EmitStatement(unit.Indent + @"// Unsupported function or procedure: '" + name + "'");
                unit.ReportWarning("Unsupported function or procedure: '" + name + "'");
                break;
        }
        // Untyped results go on as a bare name, while typed ones carry their TypeReference for
        // whatever reads the options stack next.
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
     /// Must stay in alphabetical order for FindSortedIndex, and in the same order as
     /// GeometryFunctionCode. Only bounds, centerpoint, point and rect have cases; the rest reach
     /// the default branch.
     /// </summary>
     private static string[] functionNames = {
        "bounds", "centerpoint", "intersectrect", "isrectempty", "offsetrect", "point", "ptinrect", "rect", 
        "unionrect"
     };
 }
