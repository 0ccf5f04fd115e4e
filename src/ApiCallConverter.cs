using System;

/// <summary>
/// Converts calls to known Windows API functions and procedures.
/// </summary>
public class ApiCallConverter : TranslatorBase
{
	/// <summary>
	/// This is the fixed size list of all of the known functions and procedures that are defined
	/// by Delphi's Forms or OS or WinApi units.  This list is presorted,
	/// so that a binary search can be performed instead of linear.
	/// </summary>
	private static string[] UnitFunctionMembersList = new string[]
		{ "abortdoc", "adjustwindowrectex", "animatewindow", "arc", "begindeferwindowpos",
		  "beginpaint", "bitblt", "bringwindowtotop", "callnexthookex", "callwindowproc",
		  "checkmenuitem", "childwindowfrompoint", "chord", "clienttoscreen", "closeclipboard",
		  "closeenhmetafile", "closehandle", "cmyk", "combinergn", "copyenhmetafile",
		  "copyicon", "createacceleratortable", "createbitmap", "createbrushindirect",
		  "createcompatiblebitmap", "createcompatibledc", "createdc", "createdialog",
		  "createdialoga", "createdialogindirect", "createdialogindirecta",
		  "createdialogindirectparam", "createdialogindirectparama",
		  "createdialogindirectparamw", "createdialogindirectw", "createdialogparam",
		  "createdialogparama", "createdialogparamw", "createdialogw",
		  "createevent", "createfontindirect", "createic", "createmenu",
		  "createpalette", "createpen", "createpenindirect", "createpopupmenu", "createrectrgn",
		  "createsolidbrush", "createthread", "createwindow", "createwindowa",
		  "createwindowex", "createwindowexa", "createwindowexw", "createwindoww",
		  "deferwindowpos", "defframeproc", "defhookproc", "definehandletable",
		  "defmdichildproc", "defwindowproc", "deletecriticalsection", "deletedc",
		  "deleteenhmetafile", "deletemenu", "deleteobject", "destroycursor", "destroyicon",
		  "destroymenu", "destroywindow", "dialogbox", "dialogboxa", "dialogboxindirect",
		  "dialogboxindirecta", "dialogboxindirectparam", "dialogboxindirectparama",
		  "dialogboxindirectparamw", "dialogboxindirectw", "dialogboxparam",
		  "dialogboxparama", "dialogboxparamw", "dialogboxw", "dispatchmessage", "drawedge",
		  "drawfocusrect", "drawframecontrol", "drawicon", "drawiconex", "drawmenubar",
		  "drawtext", "ellipse", "emptyclipboard", "enablemenuitem", "enablewindow",
		  "enddeferwindowpos", "enddoc", "endpage", "endpaint", "entercriticalsection",
		  "enumfontfamiliesex", "enumfonts", "enumtaskwindows", "enumthreadwindows",
		  "enumwindows", "excludecliprect", "exitwindows", "exitwindowsex", "extcreatepen",
		  "extfloodfill", "exttextout", "failed", "filetimetodosdatetime", "filetimetolocalfiletime",
		  "fillrect", "findclose", "findfirstfile", "findnextfile", "findwindow", "findwindowex",
		  "formatmessage", "framerect", "freelibrary", "freemodule", "freeprocinstance",
		  "getactivewindow", "getbrushorgex", "getbvalue", "getcapture", "getcaretpos", "getclassinfo",
		  "getclassname", "getclientrect", "getclipboarddata", "getclipbox", "getcliprgn",
		  "getcurrentpositionex", "getcurrentprocessid", "getcurrentthreadid", "getcurrenttime",
		  "getcursor", "getcursorpos", "getcvalue", "getdc", "getdcex", "getdcorgex", "getdesktopwindow",
		  "getdevicecaps", "getdibits", "getdiskfreespaceex", "getdlgitem", "getdoubleclicktime",
		  "getdrivetype", "getenhmetafiledescription", "getfileversioninfo", "getfileversioninfosize",
		  "getfocus", "getforegroundwindow", "getfreespace", "getgvalue", "getkeyboardlayout",
		  "getkeyboardstate", "getkeynametext", "getkeystate", "getkvalue", "getlastactivepopup",
		  "getlasterror", "getlocaleinfo", "getlogicaldrives", "getmenu", "getmenuitemcount",
		  "getmenuitemid", "getmenustate", "getmenustring", "getmessagepos", "getmessagetime",
		  "getmodulefilename", "getmodulehandle", "getmvalue", "getnextwindow", "getobject",
		  "getpaletteentries", "getparent", "getpixel", "getprivateprofilestring", "getprocaddress",
		  "getprofileint", "getprop", "getrgnbox", "getrvalue", "getscrollinfo", "getscrollpos",
		  "getscrollrange", "getshortpathname", "getstartupinfo", "getstockobject", "getsubmenu",
		  "getsyscolor", "getsyscolorbrush", "getsystemmenu", "getsystemmetrics", "gettextextentpoint",
		  "gettextextentpoint32", "gettextmetrics", "gettickcount", "gettopwindow", "getupdaterect",
		  "getversion", "getversionex", "getvolumeinformation", "getwindow", "getwindowdc",
		  "getwindowlong", "getwindoworgex", "getwindowplacement", "getwindowrect", "getwindowtask",
		  "getwindowtext", "getwindowthreadprocessid", "getyvalue", "globaladdatom", "globalalloc",
		  "globaldeleteatom", "globalfindatom", "globalfree", "globallock", "globalsize",
		  "globalunlock", "gradientfill", "hibyte", "hiword", "hresultcode",
		  "hresultfacility", "hresultfromnt", "hresultfromwin32", "hresultseverity", "hwndmswheel",
		  "inflaterect", "initializecriticalsection", "insertmenu", "insertmenuitem",
		  "intersectcliprect", "intersectrect", "invalidaterect", "ischaralpha", "ischaralphanumeric",
		  "ischild", "isclipboardformatavailable", "isdialogmessage", "iserror", "isiconic",
		  "iswindow", "iswindowenabled", "iswindowvisible", "iszoomed", "killtimer", "leavecriticalsection",
		  "limitemspages", "lineto", "loadbitmap", "loadcursor", "loadicon", "loadlibrary",
		  "lockwindowupdate", "makelong", "makelparam", "makelresult", "makeprocinstance",
		  "makeresult", "makerop4", "makeword", "makewparam", "mapvirtualkey", "mapwindowpoints",
		  "maskblt", "messagebeep", "messagebox", "movetoex", "muldiv", "offsetrect", "openclipboard",
		  "paletteindex", "palettergb", "patblt", "peekmessage", "pie", "playenhmetafile",
		  "pointtosmallpoint", "polybezier", "polybezierto", "polygon", "polyline", "polypolyline",
		  "postappmessage", "postappmessagea", "postappmessagew", "postmessage", "postquitmessage",
		  "postthreadmessage", "postthreadmessagea", "postthreadmessagew", "ptinrect", "realizepalette",
		  "rectangle", "rectvisible", "redrawwindow", "regclosekey", "regconnectregistry",
		  "regcreatekeyex", "regdeletekey", "regdeletevalue", "regenumkeyex", "regenumvalue",
		  "regflushkey", "registerclass", "registerwindowmessage", "regloadkey",
		  "regopenkeyex", "regqueryinfokey", "regqueryvalueex", "regreplacekey", "regrestorekey",
		  "regsavekey", "regsetvalueex", "regunloadkey", "releasecapture", "releasedc",
		  "removemenu", "removeprop", "resetevent", "restoredc", "rgb", "roundrect", "savedc",
		  "screentoclient", "scrollwindow", "scrollwindowex", "selectcliprgn", "selectobject",
		  "selectpalette", "senddlgitemmessage", "sendmessage", "setabortproc", "setactivewindow",
		  "setbitmapbits", "setbkcolor", "setbkmode", "setbrushorgex", "setcapture", "setclasslong",
		  "setclipboarddata", "setcursor", "setcursorpos", "seterrormode", "setevent", "setfocus",
		  "setforegroundwindow", "setkeyboardstate", "setlayeredwindowattributes", "setmapmode",
		  "setmenu", "setparent", "setpixel", "setrect", "setrop2", "setscrollinfo", "setscrollpos",
		  "setscrollrange", "setstretchbltmode", "setswapareasize", "settextcolor", "setthreadlocale",
		  "settimer", "setviewportextex", "setviewportorgex", "setwindowextex", "setwindowlong",
		  "setwindoworgex", "setwindowplacement", "setwindowpos", "setwindowshookex", "setwindowtext",
		  "showownedpopups", "showwindow", "smallpointtopoint", "startdoc", "startpage", "stretchblt",
		  "stretchdibits", "succeeded", "systemparametersinfo", "textout", "trackpopupmenu", "translatemdisysaccel",
		  "translatemessage", "unhookwindowshookex", "unlockresource", "unrealizeobject",
		  "unregisterclass", "updatewindow", "validaterect", "verqueryvalue", "waitforsingleobject",
		  "waitmessage", "windowfrompoint", "wnetgetconnection", "wnetgetuniversalname",
		  "writeprivateprofilestring", "yield"
		};
	/// <summary>
	/// Default constructor.
	/// </summary>
	public ApiCallConverter()
	{
	}

	/// <summary>
	/// returns true if the name passed is an item in this list of functions.
	/// </summary>
	/// <param name="name">The function name to search for.</param>
	/// <returns>A boolean value.</returns>
	public bool isMember(string name)
	{
		// FindSortedIndex is a binary search, so UnitFunctionMembersList must stay sorted in the
		// order that search compares by. A name inserted out of place can make other names
		// impossible to find. A name that is not found gives -1.
		int index = TextFormatHelper.FindSortedIndex(UnitFunctionMembersList, name);
		if (index == -1)
			return false;
		else
			return true;
	}
	/// <summary>
	/// This is the main code generator for functions, and for unknown or unidentified functions.
	/// </summary>
	/// <param name="name">The name of the function or procedure being converted.</param>
	/// <param name="conv">The source unit being converted.</param>
	/// <param name="argumentList">The first node of the argument list, or a null value.</param>
	public void getCode(string name, SourceUnit conv, ExprNode argumentList)
	{
		// The list is handed to conv.Options before delegating, because the bool overload finds it
		// again through PopArgCount and DetachFromEnd. These steps must stay in this order.
		ExprNode first = argumentList;
		if(argumentList != null) conv.Options.PushChain(argumentList);
		if(first != null)
		{
			getCode(name, conv, true);
		}
		else getCode(name, conv, false);
	}
	/// <summary>
	/// Writes the C# code for a call to the named function or procedure.
	/// </summary>
	/// <param name="name">The name of the function or procedure being converted.</param>
	/// <param name="conv">The source unit being converted.</param>
	/// <param name="hasArgs">True if the call has an argument list.</param>
	public void getCode(string name, SourceUnit conv, bool hasArgs)
	{
		// The index found here is cast to ApiFunction below, so each case value must equal that
		// name's position in UnitFunctionMembersList. Inserting a name shifts the position of
		// every name after it, and the matching ApiFunction values must move with them.
		int index = TextFormatHelper.FindSortedIndex(UnitFunctionMembersList, name);
		string retVal = name;
		int count = 0;
		ExprNode argList = null;
		if(hasArgs)
		{
			// Without an argument list, argList stays null, and the default case writes the bare
			// name with no parentheses.
			count = conv.Options.PopArgCount();
			argList = conv.Options.DetachFromEnd(count);
		}
		TypeReference retType = null;
		// An index of -1, or a listed name that has no case here, falls to default and is reported
		// as unsupported.
		switch((ApiFunction) index)
		{
			case ApiFunction.MessageBox :
				conv.AddUsing("System.Windows.Forms", null);
				// The first node is never formatted; arg1 is read from the node after it. In the
				// Windows MessageBox signature that first argument is the owner window handle, and
				// MessageBox.Show(text, caption, buttons) has no slot for it.
				retVal = "MessageBox.Show(";
				// get arg1
				argList = argList.GetNext();
				retVal += ScriptTypeMapper.FormatValueByKind(argList, TypeKind.String);
				// get arg2
				argList = argList.GetNext();
				retVal += ", ";
				retVal += ScriptTypeMapper.FormatValueByKind(argList, TypeKind.String);
				argList = argList.GetNext();
				// The style's low four bits are cast to MessageBoxButtons and the next four to
				// MessageBoxIcon, whose values line up with the native ones. For example, a style
				// of 4 | 32 (MB_YESNO or MB_ICONQUESTION) becomes MessageBoxButtons.YesNo and
				// MessageBoxIcon.Question.
				string style = ScriptTypeMapper.FormatValueByKind(argList, TypeKind.Int32);
				retVal += ", (MessageBoxButtons)((" + style + ") & 0xF), (MessageBoxIcon)((" + style + ") & 0xF0)";
				retVal += ")";
				// The native return codes match DialogResult numbers (IDOK 1 is DialogResult.OK),
				// so the call's result is typed as DialogResult.
				retType = new TypeReference("System.Windows.Forms.DialogResult");
				// This function wants both arg1 and arg2 to be string objects,
				// and arg3 needs to be reinterpreted to be a message box buttons enum
				break;
			case ApiFunction.SetBkColor :
				retVal = argList.GetText() + ".BackColor = " + argList.GetNext().GetText();
				break;
			default:
				retVal = name;
				// Unhandled calls are copied through unchanged. For example, foo with nodes a and
				// b gives "foo(a, b)", and foo with no argument list gives just "foo".
				if(argList != null)
				{
					retVal += "(";
					while(argList != null)
					{
						retVal += argList.GetText();
						argList = argList.GetNext();
						if(argList != null)
						{
							retVal += ", ";
						}
					}
					retVal += ")";
				}
				// The marker comment is emitted as a statement of its own, ahead of the appended
				// call text, so the unsupported name is flagged both in the generated code and
				// through ReportWarning.
				conv.EmitStatement(conv.Indent + "// Unsupported function or procedure: '" + name + "'");
				conv.ReportWarning("Unsupported function or procedure: '" + name + "'");
				break;
		}
		// Only the MessageBox case sets retType; every other case appends its text without a
		// result type.
		if(retType == null)
			conv.Options.PushName(retVal);
		else conv.Options.PushTyped(retVal, retType);
	}
	/// <summary>
	/// Builds the same MessageBox.Show text as the MessageBox case in getCode, but reads the
	/// argument list from conv.Options itself, so the list must already be registered there. It
	/// always passes DialogResult as the result type.
	/// </summary>
	private static void opBuildMessageBox(SourceUnit conv)
	{
		conv.AddUsing("System.Windows.Forms", null);

		// Get argument list.  This should do a recursive parse of all expressions in the
		// argument list.
		int count = conv.Options.PopArgCount();
		ExprNode argList = conv.Options.DetachFromEnd(count);
		string msg = "MessageBox.Show(";
		// As in getCode, the first node is skipped and the text is taken from the node after it.
		argList = argList.GetNext();
		msg += ScriptTypeMapper.FormatValueByKind(argList, TypeKind.String);
		argList = argList.GetNext();
		msg += ", ";
		msg += ScriptTypeMapper.FormatValueByKind(argList, TypeKind.String);
		argList = argList.GetNext();
		string style = ScriptTypeMapper.FormatValueByKind(argList, TypeKind.Int32);
		msg += ", (MessageBoxButtons)((" + style + ") & 0xF), (MessageBoxIcon)((" + style + ") & 0xF0)";
		msg += ")";
		conv.Options.PushTyped(msg,
			new TypeReference("System.Windows.Forms.DialogResult"));
		// This function wants both arg1 and arg2 to be string objects,
		// and arg3 needs to be reinterpreted to be a message box buttons enum
	}
}
