/*
 * Translates calls to the dialog and message routines in functionNames into C# text, mostly
 * MessageBox.Show calls. It follows the same path as the other function handlers. getCode with an
 * argument chain pushes it onto sd.Options, and the Boolean overload pops the count and detaches
 * that many nodes. It then picks a case from the name's position and pushes the built text back.
 * The message routines rebuild MessageBox.Show arguments by walking the chain position by
 * position, in layouts chosen by argument count, and type the result as DialogResult. Names with
 * no case are copied through with a comment and a warning.
 */
using System;

public class DialogFunctionHandler : TranslatorBase
{
    /// <summary>
    /// Lowercase, alphabetical. getCode casts each name's position to DialogKind, so the enum must
    /// list its members in the same order.
    /// </summary>
    private static String[] functionNames = { "createmessagedialog",
        "filedialogformclass",
        "forcecurrentdirectory",
        "inputbox",
        "inputquery",
        "isabortresult",
        "isnegativeresult",
        "ispositiveresult",
        "logindialog",
        "logindialogex",
        "messagedlg",
        "messagedlgpos",
        "messagedlgposhelp",
        "promptforfilename",
        "registerfilepreviewer",
        "remotelogindialog",
        "selectdirectory",
        "showmessage",
        "showmessagefmt",
        "showmessagepos",
        "stripallfromresult",
        "unregisterfilepreviewer" };

    public DialogFunctionHandler()
        : base()
    {
    }

    /// <summary>
    /// A name is a member when FindSortedIndex returns anything other than -1.
    /// </summary>
    public bool isMember(String member)
    {
        int value = TextFormatHelper.FindSortedIndex(functionNames, member);
        return value != -1;
    }

    /// <summary>
    /// Pushes the arguments onto sd.Options first, since the Boolean overload reads them back from
    /// there and never sees args itself.
    /// </summary>
    public void getCode(String member, SourceUnit sd, ExprNode args)
    {
        // args is copied so that the choice of overload depends on whether arguments came in,
        // not on anything PushChain does to the reference.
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
    /// Builds the C# text for one call and pushes it onto sd.Options. When a result type is known
    /// it is pushed alongside the text. When hasArgs is false, paramToken stays null and
    /// count stays 0.
    /// </summary>
    public void getCode(String member, SourceUnit sd, Boolean hasArgs)
    {
        int index = TextFormatHelper.FindSortedIndex(functionNames, member);
        String memberName = null;
        // Without arguments count stays 0, which matches none of the MessageDlg or MessageDlgPos
        // count cases.
        int count = 0;
        ExprNode paramToken = null;
        if (hasArgs)
        {
            // Counting must happen before DetachFromEnd, because the count tells it how many to
            // take.
            count = sd.Options.PopArgCount();
            paramToken = sd.Options.DetachFromEnd(count);
        }

        TypeReference rt = null;
        // The array index becomes the enum value directly; a name missing from functionNames gives
        // -1 here.
        DialogKind function = (DialogKind)index;
        switch (function)
        {
            // All three read only the first argument, formatted with TypeKind.String, and drop any
            // further arguments. One argument m gives "MessageBox.Show(" plus the formatted m plus
            // ")".
            case DialogKind.ShowMessage:
            case DialogKind.ShowMessageFmt:
            case DialogKind.ShowMessagePos:
                sd.AddUsing("System.Windows.Forms", null);
                memberName = "MessageBox.Show(";
                memberName += ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.String);
                memberName += ")";
                rt = new TypeReference("System.Windows.Forms.DialogResult");
                break;
            case DialogKind.MessageDlg:
                {
                    // The result type is set before the count is examined, so it is DialogResult
                    // for every count.
                    rt = new TypeReference("System.Windows.Forms.DialogResult");
                    String buttonsText = null;
                    String titleText = null;
                    String messageText = null;
                    String iconText = null;
                    sd.AddUsing("System.Windows.Forms", null);
                    // Only the opening text is set here; each count case appends its arguments and
                    // closes the parenthesis itself.
                    memberName = "MessageBox.Show(";
                    // Only argument counts of 4, 5, 6, 7 and 9 append arguments. Each count has
                    // its own fixed layout of which positions are read.
                    switch (count)
                    {
                        // Layout: position 1 is the message, formatted as a string, and position 3
                        // is passed through as written. Positions 2 and 4 are stepped over, and a
                        // fifth (the default button) is not read. A call with message m and third
                        // argument b emits "MessageBox.Show(m, Application.ProductName, b)".
                        case 4:
                        case 5:
                            {
                                // The unused GetText calls below only mark positions being stepped
                                // over; GetNext is what moves along the chain.
                                messageText = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.String);
                                paramToken = paramToken.GetNext();
                                paramToken.GetText();
                                paramToken = paramToken.GetNext();
                                buttonsText = paramToken.GetText();
                                paramToken = paramToken.GetNext();
                                paramToken.GetText();
                                // In this layout the caption is always the literal expression
                                // Application.ProductName, never an argument.
                                titleText = "Application.ProductName";
                                memberName = String.Concat(memberName, messageText, ", ", titleText, ", ", buttonsText, ")");
                                break;
                            }
                        // Six arguments: message at 1, buttons at 3, and position 5 as a fourth
                        // MessageBox argument; positions 2, 4 and 6 are stepped over. Message m,
                        // third argument b and fifth argument i give "MessageBox.Show(m,
                        // Application.ProductName, b, i)".
                        case 6:
                            {
                                titleText = "Application.ProductName";
                                messageText = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.String);
                                paramToken = paramToken.GetNext();
                                paramToken.GetText();
                                paramToken = paramToken.GetNext();
                                buttonsText = paramToken.GetText();
                                paramToken = paramToken.GetNext();
                                paramToken.GetText();
                                paramToken = paramToken.GetNext();
                                iconText = paramToken.GetText();
                                paramToken = paramToken.GetNext();
                                paramToken.GetText();
                                memberName = String.Concat(memberName, messageText, ", ", titleText, ", ", buttonsText, ", ", iconText, ")");
                                break;
                            }
                        // Seven arguments take the caption from position 1 and the message from
                        // position 2, both formatted as strings. Buttons come from position 4 and
                        // the fourth MessageBox argument from 6, while 3, 5 and 7 are skipped.
                        // MessageBox.Show takes text before caption, so t, m, x, b, y, i, z gives
                        // "MessageBox.Show(m, t, b, i)".
                        case 7:
                            {
                                titleText = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.String);
                                paramToken = paramToken.GetNext();
                                messageText = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.String);
                                paramToken = paramToken.GetNext();
                                paramToken.GetText();
                                paramToken = paramToken.GetNext();
                                buttonsText = paramToken.GetText();
                                paramToken = paramToken.GetNext();
                                paramToken.GetText();
                                paramToken = paramToken.GetNext();
                                iconText = paramToken.GetText();
                                paramToken = paramToken.GetNext();
                                paramToken.GetText();
                                memberName = String.Concat(memberName, messageText, ", ", titleText, ", ", buttonsText, ", ", iconText, ")");
                                break;
                            }
                        // Positions 4, 5 and 6 are joined with "|". For example, a, b and c become
                        // "a|b|c", which C# reads as a bitwise OR of enum flags. Position 8 is
                        // the fourth MessageBox argument. Positions 3, 7 and 9 are skipped.
                        case 9:
                            {
                                // As with seven arguments, position 1 is the caption and position
                                // 2 the message, and the output writes the message first.
                                titleText = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.String);
                                paramToken = paramToken.GetNext();
                                messageText = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.String);
                                paramToken = paramToken.GetNext();
                                paramToken.GetText();
                                paramToken = paramToken.GetNext();
                                buttonsText = paramToken.GetText();
                                paramToken = paramToken.GetNext();
                                buttonsText += "|" + paramToken.GetText();
                                paramToken = paramToken.GetNext();
                                buttonsText += "|" + paramToken.GetText();
                                paramToken = paramToken.GetNext();
                                paramToken.GetText();
                                paramToken = paramToken.GetNext();
                                iconText = paramToken.GetText();
                                paramToken = paramToken.GetNext();
                                paramToken.GetText();
                                memberName = String.Concat(memberName, messageText, ", ", titleText, ", ", buttonsText, ", ", iconText, ")");
                                break;
                            }
                    }
                    break;
                }
            case DialogKind.MessageDlgPos:
                {
                    rt = new TypeReference("System.Windows.Forms.DialogResult");
                    String buttonsText = null;
                    String titleText = null;
                    String messageText = null;
                    String iconText = null;
                    sd.AddUsing("System.Windows.Forms", null);
                    memberName = "MessageBox.Show(";
                    // Only 6, 7 and 8 arguments are handled. The layouts mirror MessageDlg: the
                    // message comes first and the passed-through value comes third. With 7, the
                    // default button, like the position, is not read.
                    switch (count)
                    {
                        case 6:
                        case 7:
                            {
                                messageText = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.String);
                                paramToken = paramToken.GetNext();
                                paramToken.GetText();
                                paramToken = paramToken.GetNext();
                                buttonsText = paramToken.GetText();
                                paramToken = paramToken.GetNext();
                                paramToken.GetText();
                                // As in MessageDlg, this layout fixes the caption to
                                // Application.ProductName.
                                titleText = "Application.ProductName";
                                memberName = String.Concat(memberName, messageText, ", ", titleText, ", ", buttonsText, ")");
                                break;
                            }
                        // Eight arguments: message at 1, buttons at 3 and the fourth MessageBox
                        // argument at 7; positions 2, 4, 5 and 6 are stepped over and 8 is not
                        // read. m, x, b, y, p, q, i, h gives "MessageBox.Show(m,
                        // Application.ProductName, b, i)".
                        case 8:
                            {
                                titleText = "Application.ProductName";
                                messageText = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.String);
                                paramToken = paramToken.GetNext();
                                paramToken.GetText();
                                paramToken = paramToken.GetNext();
                                buttonsText = paramToken.GetText();
                                paramToken = paramToken.GetNext();
                                paramToken.GetText();
                                paramToken = paramToken.GetNext();
                                paramToken.GetText();
                                paramToken = paramToken.GetNext();
                                paramToken.GetText();
                                paramToken = paramToken.GetNext();
                                iconText = paramToken.GetText();
                                memberName = String.Concat(memberName, messageText, ", ", titleText, ", ", buttonsText, ", ", iconText, ")");
                                break;
                            }
                    }
                    break;
                }
            // There is no count switch here. The first four positions are walked (message at 1,
            // buttons at 3, 2 and 4 stepped over) and later arguments are ignored, so m, x, b, y,
            // ... gives "MessageBox.Show(m, Application.ProductName, b)".
            case DialogKind.MessageDlgPosHelp:
                {
                    rt = new TypeReference("System.Windows.Forms.DialogResult");
                    String buttonsText = null;
                    String titleText = null;
                    String messageText = null;
                    sd.AddUsing("System.Windows.Forms", null);
                    memberName = "MessageBox.Show(";
                    messageText = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.String);
                    paramToken = paramToken.GetNext();
                    paramToken.GetText();
                    paramToken = paramToken.GetNext();
                    buttonsText = paramToken.GetText();
                    paramToken = paramToken.GetNext();
                    paramToken.GetText();
                    titleText = "Application.ProductName";
                    memberName = String.Concat(memberName, messageText, ", ", titleText, ", ", buttonsText, ")");
                    break;
                }
            // Every other listed name, such as inputbox or selectdirectory, is rebuilt from source
            // text: inputbox with a, b, c becomes "inputbox(a, b, c)". A comment line naming the
            // original member is emitted at the current indent and a warning is reported. With no
            // result type, the text goes out through PushName.
            default:
                {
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
                }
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
