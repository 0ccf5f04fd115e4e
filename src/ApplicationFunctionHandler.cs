/*
 * Translates calls to a fixed table of application-level routine names into C# text. getCode with
 * an argument chain pushes that chain onto sd.Options. The Boolean overload then pops the count,
 * detaches the arguments again and builds the output text, which it pushes back with a result type
 * when it has one. Only "application" gets a real translation; every other listed name is copied
 * through and flagged with an emitted comment and a warning.
 */
using System;

public class ApplicationFunctionHandler : TranslatorBase
{
    /// <summary>
    /// Lowercase names in alphabetical order. getCode casts a name's position here straight to
    /// ApplicationMember, so the enum must follow the same order; inserting a name shifts every
    /// later position.
    /// </summary>
    private static String[] functionNames = { "application",
        "appvisible",
        "disabletaskwindows",
        "dodisablewindow",
        "dofindwindow",
        "doneapplication",
        "donestedactivation",
        "enabletaskwindows",
        "finalization",
        "findglobalcomponent",
        "findtopmostwindow",
        "focuscount",
        "focusmessages",
        "foregroundtask",
        "getanimation",
        "gethint",
        "gethintcontrol",
        "getnonclientmetrics",
        "getparentform",
        "hintdoneevent",
        "hintgetmsghook",
        "hinthook",
        "hinthookdelegate",
        "hintmousethread",
        "hintthread",
        "hintthreaddelegate",
        "hintthreadid",
        "hinttimerdelegate",
        "hinttimerproc",
        "hintwindowclass",
        "hookhinthooks",
        "initprocs",
        "isaccel",
        "keyboardstatetoshiftstate",
        "keydatatoshiftstate",
        "keystoshiftstate",
        "monitordefaultflags",
        "restorefocusstate",
        "savefocusstate",
        "screen",
        "sendfocusmessage",
        "setanimation",
        "showmdiclientedge",
        "showwinnoanimate",
        "supportslayeredwindowattributes",
        "taskactivewindow",
        "taskfirsttopmost",
        "taskfirstwindow",
        "taskwindowlist",
        "unhookhinthooks",
        "validparentform",
        "windowclass" };

    public ApplicationFunctionHandler()
        : base()
    {
    }

    /// <summary>
    /// A name is a member when FindSortedIndex returns anything but -1.
    /// </summary>
    public bool isMember(string member)
    {
        int value = TextFormatHelper.FindSortedIndex(functionNames, member);
        return value != -1;
    }

    /// <summary>
    /// The chain goes onto sd.Options before delegating, because the Boolean overload takes its
    /// arguments back from sd.Options, never from args.
    /// </summary>
    public void getCode(String member, SourceUnit sd, ExprNode args)
    {
        ExprNode first = args;
        if (args != null)
        {
            sd.Options.PushChain(args);
        }
        if (first != null)
        {
            getCode(member, sd, true);
        }
        else
        {
            getCode(member, sd, false);
        }
    }

    /// <summary>
    /// Without arguments nothing is popped, so count stays 0 and paramToken stays null.
    /// </summary>
    public void getCode(String member, SourceUnit sd, Boolean hasArgs)
    {
        int index = TextFormatHelper.FindSortedIndex(functionNames, member);

        String memberName = null;
        int count = 0;
        ExprNode paramToken = null;
        if (hasArgs)
        {
            count = sd.Options.PopArgCount();
            paramToken = sd.Options.DetachFromEnd(count);
        }

        ApplicationMember function = (ApplicationMember)index;
        TypeReference rt = null;
        switch (function)
        {
            // Pushed as "Application" typed D2CS.Vcl.Forms.TApplication; any detached arguments
            // are not used.
            case ApplicationMember.Application:
                sd.AddUsing("System.Windows.Forms", null);
                rt = new TypeReference("D2CS.Vcl.Forms.TApplication");
                memberName = "Application";
                break;
            default:
                // Rebuilds the call from source text: "gethint" with x and y becomes "gethint(x,
                // y)", and with no arguments stays "gethint". The emitted comment and the warning
                // both carry the original name.
                memberName = member;
                if (paramToken != null)
                {
                    memberName += "(";
                    while (paramToken != null)
                    {
                        memberName += paramToken.GetText();
                        paramToken = paramToken.GetNext();
                        if (paramToken != null)
                        {
                            memberName += ", ";
                        }
                    }
                    memberName += ")";
                }
                sd.EmitStatement(sd.Indent + "// Unsupported function or procedure: '" + member + "'");
                sd.ReportWarning("Unsupported function or procedure: '" + member + "'");
                break;
        }
        if (rt == null)
        {
            sd.Options.PushName(memberName);
        }
        else
        {
            sd.Options.PushTyped(memberName, rt);
        }
    }

}
