/*
 * Turns calls to a fixed set of legacy string routines into C# expression text. A caller checks a
 * name with isMember, then calls getCode; the ExprNode overload pushes the argument chain onto
 * unit.Options, and the bool overload pops the count, detaches that many arguments and walks them
 * as a linked list. Each handled name builds an expression from its arguments' text and sets a
 * result type, while any other name is rebuilt as a plain call and flagged as unsupported. The
 * finished text goes back onto unit.Options, typed when a result type was set.
 */
using System;

public class FunctionTranslator: TranslatorBase
{
  public FunctionTranslator()
  {
  }
  
  /// <summary>
  /// Must stay in sorted order because lookups use FindSortedIndex, and positions are cast straight
  /// to FunctionKind, so the enum's member order has to match this array. Several names here have
  /// no case below and take the default, unsupported path.
  /// </summary>
  private static string[] FunctionNames = new string[37] {"ansicontainsstr", "ansicontainstext", "ansiendsstr", "ansiendstext", "ansiindexstr", "ansiindextext", "ansileftstr", "ansimatchstr", "ansimatchtext", "ansimidstr", "ansireplacestr", "ansireplacetext", "ansiresemblesproc", "ansiresemblestext", "ansireversestring", "ansirightstr", "ansistartsstr", "ansistartstext", "decodesoundexint", "decodesoundexword", "dupestring", "leftbstr", "leftstr", "midbstr", "midstr", "posex", "reversestring", "rightbstr", "rightstr", "searchbuf", "soundex", "soundexcompare", "soundexint", "soundexproc", "soundexsimilar", "soundexword", "stuffstring"};
  #region Public functions and procedures

  public bool isMember(string name)
  {
    // A result of -1 means the name is absent, so isMember is true only when the name matches an
    // entry in the sorted list.
    int index = TextFormatHelper.FindSortedIndex(FunctionTranslator.FunctionNames, name);
    return index != -1;
  }

  public void getCode(string name, SourceUnit unit, ExprNode args)
  {
    ExprNode first = args;
    if (args != null)
    {
      // The bool overload reads the arguments back with PopArgCount and DetachFromEnd, so they are
      // pushed before it runs; first equals args, so hasArguments is true exactly when args is not
      // null.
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

  public void getCode(string name, SourceUnit unit, bool hasArguments)
  {
    int index = TextFormatHelper.FindSortedIndex(FunctionTranslator.FunctionNames, name);
    string text = "";
    int count = 0;
    ExprNode arg = null;
    if (hasArguments)
    {
      // The count is popped before detaching, and the detached arguments come back as a chain
      // whose head is walked with GetNext.
      count = unit.Options.PopArgCount();
      arg = unit.Options.DetachFromEnd(count);
    }
    string argText = null;
    TypeReference resultType = null;
    // An index of -1 for an unknown name lands in the default case unless FunctionKind defines
    // that value.
    switch ((FunctionKind)index)
    {
    case FunctionKind.AnsiContainsStr:
    case FunctionKind.AnsiContainsText:
      argText = arg.GetText();
      // Parenthesized so the comparison can sit inside a larger expression: ContainsStr(s, t)
      // becomes (s.IndexOf(t) != -1).
      text = "(" + argText + ".IndexOf(" + arg.GetNext().GetText() + ") != -1)";
      resultType = CommonTypes.BoolType;
      break;
    case FunctionKind.AnsiEndsStr:
    case FunctionKind.AnsiEndsText:
      argText = arg.GetText();
      text = argText + ".EndsWith(" + arg.GetNext().GetText() + ") ";
      resultType = CommonTypes.BoolType;
      break;
    case FunctionKind.AnsiIndexStr:
    case FunctionKind.AnsiIndexText:
    case FunctionKind.AnsiMatchStr:
    case FunctionKind.AnsiMatchText:
      argText = arg.GetText();
      // The arguments are swapped because the first is the value sought and the second the array,
      // so IndexStr(x, arr) becomes Array.IndexOf(arr, x).
      text = "Array.IndexOf(" + arg.GetNext().GetText() + ", " + argText + ")";
      resultType = CommonTypes.Int32Type;
      break;
    case FunctionKind.AnsiLeftStr:
      argText = arg.GetText();
      text = argText + ".Substring(0," + arg.GetNext().GetText() + ")";
      resultType = CommonTypes.StringType;
      break;
    case FunctionKind.AnsiMidStr:
      argText = arg.GetText();
      text = argText + ".Substring(";
      arg = arg.GetNext();
      argText = arg.GetText();
      // Subtracting 1 turns the 1-based start into the 0-based index Substring expects: MidStr(s,
      // 3, 2) gives s.Substring(3 - 1, 2).
      text = text + argText + " - 1, ";
      arg = arg.GetNext();
      argText = arg.GetText();
      text = text + argText + ")";
      resultType = CommonTypes.StringType;
      break;
    case FunctionKind.AnsiReplaceStr:
    case FunctionKind.AnsiReplaceText:
      argText = arg.GetText();
      text = argText + ".Replace(";
      arg = arg.GetNext();
      argText = arg.GetText();
      text = text + argText + ", ";
      arg = arg.GetNext();
      argText = arg.GetText();
      text = text + argText + ")";
      resultType = CommonTypes.StringType;
      break;
    case FunctionKind.AnsiResemblesText:
      argText = arg.GetText();
      text = argText + ".Equals(";
      arg = arg.GetNext();
      argText = arg.GetText();
      text = text + argText + ")";
      resultType = CommonTypes.BoolType;
      break;
    case FunctionKind.AnsiRightStr:
      argText = arg.GetText();
      // The first argument's text appears twice, so RightStr(s, 2) becomes s.Substring(s.Length -
      // 2), and that expression is evaluated twice in the output.
      text = argText + ".Substring(" + argText + ".Length - ";
      arg = arg.GetNext();
      argText = arg.GetText();
      text = text + argText + ")";
      resultType = CommonTypes.StringType;
      break;
    case FunctionKind.AnsiStartsStr:
    case FunctionKind.AnsiStartsText:
      argText = arg.GetText();
      text = argText + ".StartsWith(";
      arg = arg.GetNext();
      argText = arg.GetText();
      text = text + argText + ")";
      resultType = CommonTypes.BoolType;
      break;
    case FunctionKind.DupeString:
      argText = arg.GetText();
      // StringBuilder.Insert(0, text, count) puts count copies of the text in.
      unit.AddUsing("System.Text", null);
      text = "new StringBuilder().Insert(0, " + argText + ", ";
      arg = arg.GetNext();
      argText = arg.GetText();
      text = text + argText + ").ToString()";
      resultType = CommonTypes.StringType;
      break;
    case FunctionKind.LeftBStr:
      argText = arg.GetText();
      text = argText + ".Substring(0,";
      arg = arg.GetNext();
      argText = arg.GetText();
      // The count is halved, and the parentheses keep a compound argument whole: a + b becomes (a
      // + b) / 2 rather than a + b / 2.
      text = text + "(" + argText + ") / 2 )";
      resultType = CommonTypes.StringType;
      break;
    case FunctionKind.LeftStr:
      argText = arg.GetText();
      text = argText + ".Substring(0,";
      arg = arg.GetNext();
      argText = arg.GetText();
      text = text + argText + ")";
      resultType = CommonTypes.StringType;
      break;
    case FunctionKind.MidBStr:
      argText = arg.GetText();
      text = argText + ".Substring(";
      arg = arg.GetNext();
      argText = arg.GetText();
      text = text + "(" + argText + ") / 2 ,";
      arg = arg.GetNext();
      argText = arg.GetText();
      // Both start and length are halved here, and the start gets no 1-based shift, unlike MidStr.
      text = text + "(" + argText + ") / 2 )";
      resultType = CommonTypes.StringType;
      break;
    case FunctionKind.MidStr:
      argText = arg.GetText();
      text = argText + ".Substring(";
      arg = arg.GetNext();
      argText = arg.GetText();
      // Same shift from a 1-based start to a 0-based index as in AnsiMidStr.
      text = text + argText + " - 1, ";
      arg = arg.GetNext();
      argText = arg.GetText();
      text = text + argText + ")";
      resultType = CommonTypes.StringType;
      break;
    case FunctionKind.PosEx:
      // The legacy argument order is (sub, source, offset), with an optional 1-based offset and a
      // 1-based result (0 when absent); the output is (source.IndexOf(sub, offset - 1) + 1), so
      // the second argument is read before the first.
      text = "(" + arg.GetNext().GetText() + ".IndexOf(";
      text = text + arg.GetText();
      // Two steps move past the source to the optional offset, which is null when only two
      // arguments were passed.
      arg = arg.GetNext();
      arg = arg.GetNext();
      if (arg != null)
      {
        text = text + ", " + arg.GetText() + " - 1";
      }
      text = text + ") + 1)";
      resultType = CommonTypes.Int32Type;
      break;
    case FunctionKind.RightBStr:
      argText = arg.GetText();
      text = argText + ".Substring(" + argText + ".Length - ";
      arg = arg.GetNext();
      argText = arg.GetText();
      text = text + "(" + argText + ") / 2 )";
      resultType = CommonTypes.StringType;
      break;
    case FunctionKind.RightStr:
      argText = arg.GetText();
      text = argText + ".Substring(" + argText + ".Length - ";
      arg = arg.GetNext();
      argText = arg.GetText();
      text = text + argText + ")";
      resultType = CommonTypes.StringType;
      break;
    default:
      // Unknown names are rebuilt as a call with the original name and comma-separated arguments;
      // with no arguments, the bare name is kept without parentheses.
      text = name;
      if (arg != null)
      {
        text += "(";
        while (arg != null)
        {
          text += arg.GetText();
          arg = arg.GetNext();
          if (arg != null)
          {
            text += ", ";
          }
        }
        text += ")";
      }
      // A comment line goes into the output and a warning is reported, and since resultType stays
      // null, the text is pushed untyped.
      unit.EmitStatement(unit.Indent + "// Unsupported function or procedure: '" + name + "'");
      unit.ReportWarning("Unsupported function or procedure: '" + name + "'");
      break;
    }
    if (resultType != null)
    {
      // A typed push carries the result type on to whatever expression consumes this text.
      unit.Options.PushTyped(text, resultType);
    }
    else
    {
      unit.Options.PushName(text);
    }
  }
  #endregion Public functions and procedures
}
