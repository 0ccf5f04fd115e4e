/*
 * Translates calls to SysUtils-style routines into C# expression or statement text. The output
 * uses .NET string, DateTime, File, Directory, Path, Convert, Environment and Thread members. The
 * ExprNode entry point stores the arguments on unit.Options and calls the bool overload. That
 * overload takes them back, selects a case by the name's position in the sorted functionNames list
 * and builds the output by joining each argument's GetText. Some cases also emit finished
 * statements straight into the unit or add a using for System.IO or System.Threading. The final
 * text is pushed back onto unit.Options, with a type where a case sets one, and routines without a
 * case are copied through with a warning.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Collections;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Reflection;

using DateTime = System.DateTime;

public class SysUtilsTranslator : TranslatorBase
{
    private Hashtable table = new Hashtable();


    public SysUtilsTranslator()
    {
    }

    /// <summary>
    /// Reports whether the name is in functionNames, using the same sorted lookup that getCode uses
    /// to pick its case.
    /// </summary>
    public bool isMember(string name)
    {
        int index = TextFormatHelper.FindSortedIndex(functionNames, name);
        return index != -1;
    }


    /// <summary>
    /// Entry point while the arguments are still an ExprNode chain. The chain must be pushed onto
    /// unit.Options before the bool overload runs, because that overload pops its arguments from
    /// there. A null chain means an argument-free call such as Now or Date.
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
    /// Builds the C# text for one call. With hasArgs set, it pops the argument count and detaches
    /// that many nodes, leaving arg on the first argument. Each case reads a fixed number of
    /// arguments through GetNext and does not check count, so a call must supply at least as many
    /// as its case reads. Argument-free cases such as Abort, Date, Now, CurrentYear, DateDelta,
    /// Time and GetTime also work with hasArgs false.
    /// </summary>
    public void getCode(string name, SourceUnit unit, bool hasArgs)
    {
        int index = TextFormatHelper.FindSortedIndex(functionNames, name);
        string code = name;
        string text = null;
        int count = 0;
        ExprNode arg = null;

        if (hasArgs == true)
        {
            count = unit.Options.PopArgCount();
            arg = unit.Options.DetachFromEnd(count);
        }
        TypeReference resultType = null;
        // Holds the text of the variable that a Decode case assigns one date or time part to.
        string target = null;

        // The list index is used directly as the enum value, so SysUtilsFunctionCode must match
        // the order of functionNames position for position.
        SysUtilsFunctionCode function = (SysUtilsFunctionCode)index;
        switch (function)
        {
            // Yields an exception object expression, not a throw statement. No type is set, so it
            // is pushed as a bare name.
            case SysUtilsFunctionCode.Abort:
                code = "new Exception(\"Abort\")";
                break;
            // Case-sensitive ordering with the arguments in call order. For example,
            // AnsiCompareStr(s, t) gives "s.CompareTo(t)"; the sign of the result follows
            // CompareTo.
            case SysUtilsFunctionCode.AnsiCompareFileName:
            case SysUtilsFunctionCode.AnsiCompareStr:
            case SysUtilsFunctionCode.WideCompareStr:
                text = arg.GetText();
                code = text + ".CompareTo(";
                text = arg.GetNext().GetText();
                code += text + ")";
                resultType = CommonTypes.Int32Type;
                break;
            // Lower-casing both sides gives a case-insensitive order. For example,
            // AnsiCompareText(s, t) gives "s.ToLower().CompareTo(t.ToLower())".
            case SysUtilsFunctionCode.AnsiCompareText:
            case SysUtilsFunctionCode.WideCompareText:
                text = arg.GetText();
                code = text + ".ToLower().CompareTo(";
                text = arg.GetNext().GetText();
                code += text + ".ToLower())";
                resultType = CommonTypes.Int32Type;
                break;
            case SysUtilsFunctionCode.AnsiLowerCase:
            case SysUtilsFunctionCode.AnsiLowerCaseFileName:
            case SysUtilsFunctionCode.WideLowerCase:
                text = arg.GetText();
                code = text + ".ToLower()";
                resultType = CommonTypes.StringType;
                break;
            // AnsiPos(sub, s) becomes (s.IndexOf(sub) + 1): 1-based, 0 when absent.
            case SysUtilsFunctionCode.AnsiPos:
                // The outer parentheses keep the added 1 together with IndexOf when the pushed
                // text sits inside a larger expression.
                text = arg.GetNext().GetText();
                code = "(" + text + ".IndexOf(";
                text = arg.GetText();
                code += text + ") + 1)";
                resultType = CommonTypes.Int32Type;
                break;
            // Equals gives exact, case-sensitive equality as a bool.
            case SysUtilsFunctionCode.AnsiSameStr:
            case SysUtilsFunctionCode.WideSameStr:
                text = arg.GetText();
                code = text + ".Equals(";
                text = arg.GetNext().GetText();
                code += text + ")";
                resultType = CommonTypes.BoolType;
                break;
            // Both sides are lower-cased before Equals. For example, "ABC" and "abc" compare
            // equal.
            case SysUtilsFunctionCode.AnsiSameText:
            case SysUtilsFunctionCode.WideSameText:
                text = arg.GetText();
                code = text + ".ToLower().Equals(";
                text = arg.GetNext().GetText() + ".ToLower()";
                code += text + ")";
                resultType = CommonTypes.BoolType;
                break;
            case SysUtilsFunctionCode.AnsiStrComp:
                text = arg.GetText();
                code = text + ".CompareTo(";
                text = arg.GetNext().GetText();
                code += text + ")";
                resultType = CommonTypes.Int32Type;
                break;
            case SysUtilsFunctionCode.AnsiStrIComp:
                text = arg.GetText();
                code = text + ".ToLower().CompareTo(";
                text = arg.GetNext().GetText() + ".ToLower()";
                code += text + ")";
                resultType = CommonTypes.Int32Type;
                break;
            case SysUtilsFunctionCode.AnsiStrLower:
                text = arg.GetText();
                code = text + ".ToLower()";
                resultType = CommonTypes.StringType;
                break;

            // IndexOf gives a zero-based position, or -1 when the text is absent. Unlike AnsiPos,
            // no 1 is added here.
            case SysUtilsFunctionCode.AnsiStrPos:
                text = arg.GetText();
                code = text + ".IndexOf(";
                text = arg.GetNext().GetText();
                code += text + ")";
                resultType = CommonTypes.Int32Type;
                break;

            // LastIndexOf finds the last occurrence: "a.b.c" searched for "." gives 3.
            case SysUtilsFunctionCode.AnsiStrRScan:
                text = arg.GetText();
                code = text + ".LastIndexOf(";
                text = arg.GetNext().GetText();
                code += text + ")";
                resultType = CommonTypes.Int32Type;
                break;

            case SysUtilsFunctionCode.AnsiStrScan:
                text = arg.GetText();
                code = text + ".IndexOf(";
                text = arg.GetNext().GetText();
                code += text + ")";
                resultType = CommonTypes.Int32Type;
                break;

            case SysUtilsFunctionCode.AnsiStrUpper:
            case SysUtilsFunctionCode.AnsiUpperCase:
            case SysUtilsFunctionCode.AnsiUpperCaseFileName:
            case SysUtilsFunctionCode.WideUpperCase:
                text = arg.GetText();
                code = text + ".ToUpper()";
                resultType = CommonTypes.StringType;
                break;
            // Substring from Length - 1 keeps the final character as a one-char string; for
            // example, "abc" gives "c". The argument text appears twice, and on an empty string
            // the generated Substring(-1) throws ArgumentOutOfRangeException.
            case SysUtilsFunctionCode.AnsiLastChar:
                text = arg.GetText();
                code = text + ".Substring(" + text + ".Length - 1 )";
                resultType = CommonTypes.StringType;
                break;
            // Produces assignment text, "s += t" for AppendStr(s, t). With no type set, it is
            // pushed as a bare name.
            case SysUtilsFunctionCode.AppendStr:
                text = arg.GetText();
                code = text + " += ";
                text = arg.GetNext().GetText();
                code += text;
                break;
            // AssignStr(s, t) becomes the plain assignment "s = t".
            case SysUtilsFunctionCode.AssignStr:
                text = arg.GetText();
                code = text + " = ";
                text = arg.GetNext().GetText();
                code += text;
                break;
            // A C# string holds one char per single-byte character, so the byte index is the char
            // index.
            case SysUtilsFunctionCode.ByteToCharIndex:
                // Only the second argument, the index, is read and the string argument is dropped.
                // For example, ByteToCharIndex(s, 5) gives "(5)".
                text = arg.GetNext().GetText();
                code = "(" + text + ")";
                resultType = CommonTypes.Int32Type;
                break;
            case SysUtilsFunctionCode.CompareStr:
                text = arg.GetText();
                code = text + ".CompareTo(";
                text = arg.GetNext().GetText();
                code += text + ")";
                resultType = CommonTypes.Int32Type;
                break;
            // Unlike the Ansi variants, each argument is wrapped in parentheses, so an expression
            // such as a + b is lower-cased as a whole before the comparison.
            case SysUtilsFunctionCode.CompareText:
                text = arg.GetText();
                code = "(" + text + ").ToLower().CompareTo(";
                text = arg.GetNext().GetText();
                code += "(" + text + ").ToLower())";
                resultType = CommonTypes.Int32Type;
                break;

            // CreateDirectory returns a DirectoryInfo, and its Exists property supplies the bool.
            // A failure throws from CreateDirectory instead of giving false.
            case SysUtilsFunctionCode.CreateDir:
                resultType = CommonTypes.BoolType;
                unit.AddUsing("System.IO", null);
                code = "Directory.CreateDirectory(" + arg.GetText() + ").Exists";
                break;
            // Reads no argument, so this case also works for a call without parentheses.
            case SysUtilsFunctionCode.CurrentYear:
                resultType = CommonTypes.Int32Type;
                code = "DateTime.Today.Year";
                break;
            // The parentheses make ToString apply to the whole argument expression and not just
            // its last operand.
            case SysUtilsFunctionCode.CurrToStr:
                resultType = CommonTypes.StringType;
                code = "(" + arg.GetText() + ").ToString()";
                break;
            // Only the first two arguments are read, and they are passed on unchanged to
            // Convert.ToString.
            case SysUtilsFunctionCode.CurrToStrF:
                resultType = CommonTypes.StringType;
                code = "Convert.ToString(" + arg.GetText() + ", " + arg.GetNext().GetText() + ")";
                break;
            case SysUtilsFunctionCode.Date:
                resultType = CommonTypes.DateTimeType;
                code = "DateTime.Today";
                break;
            // Reads no argument; the constant is written as literal text and typed as Int32.
            case SysUtilsFunctionCode.DateDelta:
                resultType = CommonTypes.Int32Type;
                code = "693594";
                break;
            case SysUtilsFunctionCode.DateTimeToStr:
                resultType = CommonTypes.StringType;
                code = "(" + arg.GetText() + ").ToString()";
                break;



            // The first argument is the target and the third is the value. The second is read into
            // text but not written to the output, so DateTimeToString(s, fmt, d) gives "s =
            // d.ToString()".
            case SysUtilsFunctionCode.DateTimeToString:
                code = arg.GetText() + " = ";
                text = arg.GetNext().GetText();
                arg = arg.GetNext().GetNext();
                code += arg.GetText() + ".ToString()";
                break;

            // The arguments are swapped into an assignment with no conversion:
            // DateTimeToSystemTime(d, st) gives "st = d".
            case SysUtilsFunctionCode.DateTimeToSystemTime:
                text = arg.GetNext().GetText();
                code = text + " = " + arg.GetText();

                break;
            // Passes the argument through unchanged and types it as DateTime.
            case SysUtilsFunctionCode.DateTimeToTimeStamp:
                text = arg.GetText();
                code = text;
                resultType = CommonTypes.DateTimeType;
                break;
            case SysUtilsFunctionCode.DateToStr:
                code = "(" + arg.GetText() + ").ToString()";
                resultType = CommonTypes.StringType;
                break;

            // The result is typed as the .NET System.DayOfWeek enum, which DateTime.DayOfWeek
            // returns.
            case SysUtilsFunctionCode.DayOfWeek:
                resultType = new TypeReference("System.DayOfWeek");
                code = arg.GetText() + ".DayOfWeek";
                break;

            // The year and month assignments are emitted straight away as separate statements at
            // the current indent. The day assignment stays in code and is pushed as the result, so
            // DecodeDate(d, y, m, dd) emits "y = d.Year;" and "m = d.Month;" and then pushes "dd =
            // d.Day". Here arg steps one node at a time while target reads the node after it, so
            // the targets are the second, third and fourth arguments.
            case SysUtilsFunctionCode.DecodeDate:
                text = arg.GetText();
                target = arg.GetNext().GetText();
                code = target + " = " + text + ".Year";
                unit.EmitStatement(unit.Indent + code + ";");
                arg = arg.GetNext();
                target = arg.GetNext().GetText();
                code = target + " = " + text + ".Month";
                unit.EmitStatement(unit.Indent + code + ";");
                arg = arg.GetNext();
                target = arg.GetNext().GetText();
                code = target + " = " + text + ".Day";
                break;

            // Follows the DecodeDate pattern with four targets. The hour, minute and second
            // assignments are emitted as statements, and the millisecond assignment is pushed as
            // the result. The time expression's text is repeated in each of the four assignments.
            case SysUtilsFunctionCode.DecodeTime:
                text = arg.GetText();
                target = arg.GetNext().GetText();
                code = target + " = " + text + ".Hour";
                unit.EmitStatement(unit.Indent + code + ";");
                arg = arg.GetNext();
                target = arg.GetNext().GetText();
                code = target + " = " + text + ".Minute";
                unit.EmitStatement(unit.Indent + code + ";");
                arg = arg.GetNext();
                target = arg.GetNext().GetText();
                code = target + " = " + text + ".Second";
                unit.EmitStatement(unit.Indent + code + ";");
                arg = arg.GetNext();
                target = arg.GetNext().GetText();
                code = target + " = " + text + ".Millisecond";

                break;
            // File.Delete returns nothing, so the call is pushed untyped as statement text.
            case SysUtilsFunctionCode.DeleteFile:
                unit.AddUsing("System.IO", null);
                code = "File.Delete(" + arg.GetText() + ")";
                break;
            // Maps straight onto Directory.Exists and is typed bool.
            case SysUtilsFunctionCode.DirectoryExists:
                code = "Directory.Exists(" + arg.GetText() + ")";
                resultType = CommonTypes.BoolType;
                break;
            // The arguments are taken in year, month, day order. For example, EncodeDate(y, m, d)
            // gives "new DateTime(y, m ,d)", and out-of-range parts make the DateTime constructor
            // throw.
            case SysUtilsFunctionCode.EncodeDate:
                resultType = CommonTypes.DateTimeType;
                text = arg.GetText();
                code = "new DateTime(" + text + ", ";
                arg = arg.GetNext();
                text = arg.GetText();
                code += text + " ,";
                arg = arg.GetNext();
                text = arg.GetText();
                code += text + ")";
                break;

            // Hour, minute, second and millisecond are placed after the date of day zero,
            // 30 December 1899, as the time part of a TDateTime has it.
            case SysUtilsFunctionCode.EncodeTime:
                // EncodeTime(h, n, s, ms) gives "new DateTime(1899, 12, 30, h, n ,s ,ms)", using
                // the seven-argument constructor. Values outside the range of the DateTime
                // constructor make it throw.
                resultType = CommonTypes.DateTimeType;
                text = arg.GetText();
                code = "new DateTime(1899, 12, 30, " + text + ", ";
                arg = arg.GetNext();
                text = arg.GetText();
                code += text + " ,";
                arg = arg.GetNext();
                text = arg.GetText();
                code += text + " ,";
                arg = arg.GetNext();
                text = arg.GetText();
                code += text + ")";

                break;

            // Both routines drop a trailing directory separator and keep the path otherwise.
            case SysUtilsFunctionCode.ExcludeTrailingBackslash:
            // TrimEnd strips every trailing copy of the separator, so a path ending in two
            // separators loses both. Only Path.DirectorySeparatorChar is removed.
            case SysUtilsFunctionCode.ExcludeTrailingPathDelimiter:
                unit.AddUsing("System.IO", null);
                code = arg.GetText() + ".TrimEnd(Path.DirectorySeparatorChar)";
                resultType = CommonTypes.StringType;
                break;
            // Path.GetFullPath resolves a relative name against the current directory; for
            // example, "a.txt" becomes that directory plus "a.txt".
            case SysUtilsFunctionCode.ExpandFileName:
            case SysUtilsFunctionCode.ExpandFileNameCase:
                unit.AddUsing("System.IO", null);
                code = "Path.GetFullPath(" + arg.GetText() + ")";
                resultType = CommonTypes.StringType;
                break;
            // Both routines share GetDirectoryName, which returns the directory part without a
            // trailing separator.
            case SysUtilsFunctionCode.ExtractFileDir:
            case SysUtilsFunctionCode.ExtractFilePath:
                unit.AddUsing("System.IO", null);
                code = "Path.GetDirectoryName(" + arg.GetText() + ")";
                resultType = CommonTypes.StringType;
                break;
            // GetPathRoot returns the root part of the path, or an empty string for a relative
            // path.
            case SysUtilsFunctionCode.ExtractFileDrive:
                unit.AddUsing("System.IO", null);
                code = "Path.GetPathRoot(" + arg.GetText() + ")";
                resultType = CommonTypes.StringType;
                break;
            // GetExtension includes the leading dot, so "f.txt" gives ".txt", and a name without
            // an extension gives an empty string.
            case SysUtilsFunctionCode.ExtractFileExt:
                unit.AddUsing("System.IO", null);
                code = "Path.GetExtension(" + arg.GetText() + ")";
                resultType = CommonTypes.StringType;
                break;
            // GetFileName keeps the name and extension after the last separator.
            case SysUtilsFunctionCode.ExtractFileName:
                unit.AddUsing("System.IO", null);
                code = "Path.GetFileName(" + arg.GetText() + ")";
                resultType = CommonTypes.StringType;
                break;
            // Calls Close on the handle expression as untyped statement text.
            case SysUtilsFunctionCode.FileClose:
                code = arg.GetText() + ".Close()";

                break;
            // The result is typed FileStream, so code that reads it later sees a stream rather
            // than an integer handle.
            case SysUtilsFunctionCode.FileCreate:
                unit.AddUsing("System.IO", null);
                resultType = new TypeReference("System.IO.FileStream");
                code = "File.Create(" + arg.GetText() + ")";
                break;

            // With one integer argument, the DateTime constructor reads the value as a tick count.
            case SysUtilsFunctionCode.FileDateToDateTime:
                resultType = CommonTypes.DateTimeType;
                code = "new DateTime(" + arg.GetText() + ")";
                break;
            case SysUtilsFunctionCode.FileExists:
                resultType = CommonTypes.BoolType;
                unit.AddUsing("System.IO", null);
                code = "File.Exists(" + arg.GetText() + ")";
                break;
            // The result is the FileAttributes flag set, which can combine several flags in one
            // value.
            case SysUtilsFunctionCode.FileGetAttr:
                resultType = new TypeReference("System.IO.FileAttributes");
                unit.AddUsing("System.IO", null);
                code = "File.GetAttributes(" + arg.GetText() + ")";
                break;
            // The date is taken from the file's creation time.
            case SysUtilsFunctionCode.FileGetDate:
                resultType = CommonTypes.DateTimeType;
                unit.AddUsing("System.IO", null);
                code = "File.GetCreationTime(" + arg.GetText() + ")";
                break;
            case SysUtilsFunctionCode.FileIsReadOnly:
                resultType = CommonTypes.BoolType;
                // Both File and FileAttributes come from System.IO, hence the using. The whole
                // test is parenthesized so that it stays one operand inside a larger expression.
                unit.AddUsing("System.IO", null);
                // Tests the ReadOnly flag alone, whatever other attribute flags the file has.
                code = "((File.GetAttributes(" + arg.GetText() + ") & FileAttributes.ReadOnly) != 0)";
                break;
            // The mode argument is cast to FileMode, so its numeric value is read as a FileMode
            // member. No FileAccess value is passed.
            case SysUtilsFunctionCode.FileOpen:
                unit.AddUsing("System.IO", null);
                resultType = new TypeReference("System.IO.FileStream");
                code = "File.Open(" + arg.GetText() + ", (FileMode) " + arg.GetNext().GetText() + ")";
                break;
            // The second argument is cast to the FileAttributes flag type.
            case SysUtilsFunctionCode.FileSetAttr:
                unit.AddUsing("System.IO", null);
                code = "File.SetAttributes(" + arg.GetText() + ", (FileAttributes) " + arg.GetNext().GetText() + ")";
                break;
            // Convert.ToDecimal turns the argument into a decimal.
            case SysUtilsFunctionCode.FloatToCurr:
                resultType = CommonTypes.DoubleType;
                code = "Convert.ToDecimal(" + arg.GetText() + ")";
                break;

            case SysUtilsFunctionCode.FloatToDateTime:
                resultType = CommonTypes.DateTimeType;
                code = "Convert.ToDateTime(" + arg.GetText() + ")";
                break;

            // All three routines share a plain Convert.ToString of the first argument. Any format,
            // precision or digit arguments are not read.
            case SysUtilsFunctionCode.FloatToStr:
            case SysUtilsFunctionCode.FloatToStrF:
            case SysUtilsFunctionCode.FloatToText:
                resultType = CommonTypes.StringType;
                unit.AddUsing("System.IO", null);
                code = "Convert.ToString(" + arg.GetText() + ")";
                break;
            // CreateDirectory also creates every missing parent directory, so the same text as
            // CreateDir covers this routine.
            case SysUtilsFunctionCode.ForceDirectories:
                resultType = CommonTypes.BoolType;
                unit.AddUsing("System.IO", null);
                code = "Directory.CreateDirectory(" + arg.GetText() + ").Exists";
                break;
            // Emitted as assignment text, so the argument must be something that can be assigned
            // to.
            case SysUtilsFunctionCode.FreeAndNil:
                code = arg.GetText() + " = null";

                break;
            // Environment.CurrentDirectory is the process-wide working directory.
            case SysUtilsFunctionCode.GetCurrentDir:
                resultType = CommonTypes.StringType;
                code = "Environment.CurrentDirectory";
                break;
            // Environment.GetEnvironmentVariable gives null when the variable is not set.
            case SysUtilsFunctionCode.GetEnvironmentVariable:
                resultType = CommonTypes.StringType;
                code = "Environment.GetEnvironmentVariable(" + arg.GetText() + ")";
                break;
            case SysUtilsFunctionCode.GuidToString:
                resultType = CommonTypes.StringType;
                code = arg.GetText() + ".ToString()";
                break;
            // AddMonths keeps the day where it can and clamps it to the month's end otherwise; for
            // example, day 31 moved into a 30-day month becomes day 30.
            case SysUtilsFunctionCode.IncMonth:
                resultType = CommonTypes.DateTimeType;
                code = arg.GetText() + ".AddMonths(" + arg.GetNext().GetText() + ")";
                break;
            case SysUtilsFunctionCode.IntToHex:
                resultType = CommonTypes.StringType;
                // When MemberFilter.IsFilteredOut is true for the argument, its text is used bare.
                // Otherwise it is wrapped in parentheses so that ToString applies to the whole
                // expression; for example, a + b gives "(a + b).ToString(\"X\")".
                if (MemberFilter.IsFilteredOut(arg))
                {
                    // Format "X" gives upper-case hexadecimal, padded with zeros to the digit count,
                    // for example 255 and 4 become "00FF".
                    code = arg.GetText() + ".ToString(\"X\").PadLeft(" + arg.GetNext().GetText() + ", '0')";
                }
                else
                {
                    code = "(" + arg.GetText() + ").ToString(\"X\").PadLeft(" + arg.GetNext().GetText() + ", '0')";
                }
                break;
            case SysUtilsFunctionCode.IntToStr:
                resultType = CommonTypes.StringType;
                // Uses the same bare-or-parenthesized choice as IntToHex. For example, n gives
                // "n.ToString()", while an expression gets its own parentheses.
                if (MemberFilter.IsFilteredOut(arg))
                {
                    code = arg.GetText() + ".ToString()";
                }
                else
                {
                    code = "(" + arg.GetText() + ").ToString()";
                }
                break;
            // Compares the two argument texts with ==.
            case SysUtilsFunctionCode.IsEqualGuid:
                resultType = CommonTypes.BoolType;
                code = arg.GetText() + " == " + arg.GetNext().GetText();
                break;
            case SysUtilsFunctionCode.IsLeapYear:
                resultType = CommonTypes.BoolType;
                // The argument is a year number, and DateTime.IsLeapYear throws for years outside
                // 1 to 9999.
                code = "DateTime.IsLeapYear(" + arg.GetText() + ")";
                break;
            case SysUtilsFunctionCode.IsPathDelimiter:
                // For example, IsPathDelimiter(s, 3) gives "(s[3 - 1] ==
                // Path.DirectorySeparatorChar)" and tests the third character. An index past the
                // end throws IndexOutOfRangeException.
                resultType = CommonTypes.BoolType;
                unit.AddUsing("System.IO", null);
                // The 1-based index is shifted to the zero-based C# position.
                code = "(" + arg.GetText() + "[" + arg.GetNext().GetText() + " - 1] == Path.DirectorySeparatorChar)";
                break;
            // ToLower uses the current culture's casing rules.
            case SysUtilsFunctionCode.LowerCase:
                resultType = CommonTypes.StringType;
                code = arg.GetText() + ".ToLower()";
                break;
            // DateTime.Now is local time and includes both the date and the time of day.
            case SysUtilsFunctionCode.Now:
                resultType = CommonTypes.DateTimeType;
                code = "DateTime.Now";
                break;
            case SysUtilsFunctionCode.RemoveDir:
                unit.AddUsing("System.IO", null);
                // Directory.Delete without the recursive flag throws if the directory is not
                // empty.
                code = "Directory.Delete(" + arg.GetText() + ")";
                break;
            case SysUtilsFunctionCode.RenameFile:
                unit.AddUsing("System.IO", null);
                // File.Move takes the old name first, then the new one. It throws if the target
                // already exists.
                code = "File.Move(" + arg.GetText() + ", " + arg.GetNext().GetText() + ")";
                break;
            case SysUtilsFunctionCode.SameFileName:
                resultType = CommonTypes.BoolType;
                // Equals here is case-sensitive, so names that differ only in letter case compare
                // unequal.
                code = arg.GetText() + ".Equals(" + arg.GetNext().GetText() + ")";
                break;
            case SysUtilsFunctionCode.SameText:
                resultType = CommonTypes.BoolType;
                // Both names are lower-cased before Equals. For example, "A.TXT" and "a.txt"
                // compare equal.
                code = arg.GetText() + ".ToLower().Equals(" + arg.GetNext().GetText() + ".ToLower())";
                break;
            case SysUtilsFunctionCode.SetCurrentDir:
                // The assignment changes the working directory of the whole process and produces
                // no bool result.
                code = "Environment.CurrentDirectory = " + arg.GetText();
                break;
            case SysUtilsFunctionCode.Sleep:
                unit.AddUsing("System.Threading", null);
                // Thread.Sleep takes milliseconds, hence the System.Threading using.
                code = "Thread.Sleep(" + arg.GetText() + ")";
                break;
            case SysUtilsFunctionCode.StrBufSize:
            // Both routines map to the string's Length, which counts chars.
            case SysUtilsFunctionCode.StrCharLength:
                resultType = CommonTypes.Int32Type;
                code = arg.GetText() + ".Length";
                break;
            case SysUtilsFunctionCode.StrCat:
                resultType = CommonTypes.StringType;
                // Builds a new concatenation expression; the first argument itself is not changed.
                code = arg.GetText() + " + " + arg.GetNext().GetText();
                break;
            case SysUtilsFunctionCode.StrComp:
                resultType = CommonTypes.Int32Type;
                code = arg.GetText() + ".CompareTo(" + arg.GetNext().GetText() + ")";
                break;
            case SysUtilsFunctionCode.StrCopy:
                resultType = CommonTypes.StringType;
                // An assignment expression in C# yields the assigned value, which is why it can be
                // typed as string.
                code = arg.GetText() + " = " + arg.GetNext().GetText();
                break;
            case SysUtilsFunctionCode.StrDispose:
                code = arg.GetText() + " = null ";
                break;
            case SysUtilsFunctionCode.StrIComp:
                resultType = CommonTypes.BoolType;
                // Both sides are lower-cased before CompareTo, which gives a case-insensitive
                // comparison.
                code = arg.GetText() + ".ToLower().CompareTo(" + arg.GetNext().GetText() + ".ToLower())";
                break;
            case SysUtilsFunctionCode.StringReplace:
                resultType = CommonTypes.StringType;
                // Only the first three arguments are read; any flags argument after them is not.
                // For example, StringReplace(s, "a", "b", f) gives "s.Replace("a", "b")", which
                // replaces every occurrence, case-sensitively.
                code = arg.GetText() + ".Replace(";
                arg = arg.GetNext();
                code += arg.GetText() + ", ";
                arg = arg.GetNext();
                code += arg.GetText() + ")";

                break;

            case SysUtilsFunctionCode.StringToGuid:
                resultType = new TypeReference("System.Guid");
                // The Guid constructor throws FormatException for text that is not in a Guid
                // format.
                code = "new Guid(" + arg.GetText() + ")";
                break;
            case SysUtilsFunctionCode.StrLen:
                resultType = CommonTypes.Int32Type;
                code = arg.GetText() + ".Length";
                break;
            case SysUtilsFunctionCode.StrLower:
                resultType = CommonTypes.StringType;
                code = arg.GetText() + ".ToLower()";
                break;
            case SysUtilsFunctionCode.StrPas:
                resultType = CommonTypes.StringType;
                // The argument text passes through unchanged and is typed string.
                code = arg.GetText();
                break;
            case SysUtilsFunctionCode.StrPos:
            case SysUtilsFunctionCode.StrScan:
                // Both routines map to IndexOf, which gives a zero-based position, or -1 when the
                // text is absent.
                resultType = CommonTypes.Int32Type;
                code = arg.GetText() + ".IndexOf(" + arg.GetNext().GetText() + ")";
                break;
            case SysUtilsFunctionCode.StrRScan:
                resultType = CommonTypes.Int32Type;
                code = arg.GetText() + ".LastIndexOf(" + arg.GetNext().GetText() + ")";
                break;
            case SysUtilsFunctionCode.StrToBool:
                resultType = CommonTypes.BoolType;
                // Convert.ToBoolean on a string accepts only "True" or "False", ignoring case and
                // surrounding blanks, and throws FormatException otherwise.
                code = "Convert.ToBoolean(" + arg.GetText() + ")";
                break;
            case SysUtilsFunctionCode.StrToCurr:
                resultType = CommonTypes.DoubleType;
                code = "Convert.ToDecimal(" + arg.GetText() + ")";
                break;
            case SysUtilsFunctionCode.StrToDate:
            case SysUtilsFunctionCode.StrToDateTime:
            case SysUtilsFunctionCode.StrToTime:
                resultType = CommonTypes.DateTimeType;
                // All three routines parse with Convert.ToDateTime, which uses the current
                // culture's formats.
                code = "Convert.ToDateTime(" + arg.GetText() + ")";
                break;
            case SysUtilsFunctionCode.StrToFloat:
                resultType = CommonTypes.SingleType;
                // Convert.ToSingle yields a float, which matches the SingleType set as the result
                // type.
                code = "Convert.ToSingle(" + arg.GetText() + ")";
                break;
            case SysUtilsFunctionCode.StrToInt:
                resultType = CommonTypes.Int32Type;
                // Convert.ToInt32 throws FormatException for non-numeric text and
                // OverflowException for values outside the Int32 range.
                code = "Convert.ToInt32(" + arg.GetText() + ")";
                break;
            case SysUtilsFunctionCode.StrToInt64:
                resultType = CommonTypes.Int64Type;
                code = "Convert.ToInt64(" + arg.GetText() + ")";
                break;
            case SysUtilsFunctionCode.StrUpper:
                resultType = CommonTypes.StringType;
                code = arg.GetText() + ".ToUpper()";
                break;
            case SysUtilsFunctionCode.SystemTimeToDateTime:
                resultType = CommonTypes.DateTimeType;
                // Passes the argument through unchanged, which is the reverse of the
                // DateTimeToSystemTime assignment.
                code = arg.GetText();
                break;
            case SysUtilsFunctionCode.GetTime:
            // Both routines give DateTime.Now, so the result carries the date as well as the time.
            case SysUtilsFunctionCode.Time:
                resultType = CommonTypes.DateTimeType;
                code = "DateTime.Now";
                break;
            case SysUtilsFunctionCode.TimeToStr:
                resultType = CommonTypes.StringType;
                code = arg.GetText() + ".ToString()";
                break;
            case SysUtilsFunctionCode.Trim:
                resultType = CommonTypes.StringType;
                // Trim, TrimStart and TrimEnd without arguments remove whitespace from the start
                // and end, the start only, or the end only.
                code = arg.GetText() + ".Trim()";
                break;
            case SysUtilsFunctionCode.TrimLeft:
                resultType = CommonTypes.StringType;
                code = arg.GetText() + ".TrimStart()";
                break;
            case SysUtilsFunctionCode.TrimRight:
                resultType = CommonTypes.StringType;
                code = arg.GetText() + ".TrimEnd()";
                break;
            case SysUtilsFunctionCode.UpperCase:
                resultType = CommonTypes.StringType;
                code = arg.GetText() + ".ToUpper()";
                break;
            // Rebuilds the call as written: the name, then the comma-joined arguments in
            // parentheses. With no arguments the name stands alone, so Beep gives "Beep". A marker
            // comment is emitted at the current indent ahead of the call, and a warning is
            // reported.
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
        // Untyped results, such as assignment or statement text, go on as a bare name, while
        // expression results carry their type.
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
    /// Must stay alphabetical for FindSortedIndex and match SysUtilsFunctionCode position for
    /// position. Many of these names have no case above and reach the default branch.
    /// </summary>
    private static string[] functionNames = {
        "abort", "addexitproc", "addterminateproc", "adjustlinebreaks", "allocmem", "ansicomparefilename", 
        "ansicomparestr", "ansicomparetext", "ansidequotedstr", "ansiextractquotedstr", "ansilastchar", 
        "ansilowercase", "ansilowercasefilename", "ansipos", "ansiquotedstr", "ansisamestr", "ansisametext", 
        "ansistrcomp", "ansistricomp", "ansistrlastchar", "ansistrlcomp", "ansistrlicomp", "ansistrlower", 
        "ansistrpos", "ansistrrscan", "ansistrscan", "ansistrupper", "ansiuppercase", "ansiuppercasefilename", 
        "appendstr", "assignstr", "beep", "booltostr", "bytetocharindex", "bytetocharlen", "bytetype", 
        "callterminateprocs", "changefileext", "charlength", "chartobyteindex", "chartobytelen", "comparemem", 
        "comparestr", "comparetext", "createdir", "createguid", "currentyear", "currtostr", "currtostrf", 
        "date", "datedelta", "datetimetofiledate", "datetimetostr", "datetimetostring", "datetimetosystemtime", 
        "datetimetotimestamp", "datetostr", "dayofweek", "decodedate", "decodedatefully", "decodetime", 
        "deletefile", "directoryexists", "diskfree", "disksize", "disposestr", "dllproc", "encodedate", 
        "encodetime", "exceptionerrormessage", "excludetrailingbackslash", "excludetrailingpathdelimiter", 
        "expandfilename", "expandfilenamecase", "expanduncfilename", "extractfiledir", "extractfiledrive", 
        "extractfileext", "extractfilename", "extractfilepath", "extractrelativepath", "extractshortpathname", 
        "falseboolstrs", "fileage", "fileclose", "filecreate", "filedatetodatetime", "fileexists", "filegetattr", 
        "filegetdate", "fileisreadonly", "fileopen", "fileread", "filesearch", "fileseek", "filesetattr", 
        "filesetdate", "filesetreadonly", "filewrite", "finalizepackage", "findclose", "findcmdlineswitch", 
        "findfirst", "findnext", "floattocurr", "floattodatetime", "floattodecimal", "floattostr", "floattostrf", 
        "floattotext", "floattotextfmt", "fmtloadstr", "fmtstr", "forcedirectories", "format", "formatbuf", 
        "formatcurr", "formatdatetime", "formatfloat", "freeandnil", "getcurrentdir", "getenvironmentvariable", 
        "getfileversion", "getformatsettings", "getlocaleformatsettings", "getmodulename", "getpackagedescription", 
        "getpackageinfo", "gettime", "guidtostring", "hinstance", "incamonth", "includetrailingbackslash", 
        "includetrailingpathdelimiter", "incmonth", "initializepackage", "interlockeddecrement", "interlockedexchange", 
        "interlockedexchangeadd", "interlockedincrement", "inttohex", "inttostr", "isdelimiter", "isequalguid", 
        "isleapyear", "ispathdelimiter", "isvalidident", "languages", "lastdelimiter", "leadbytes", "loadpackage", 
        "loadstr", "lowercase", "msecstotimestamp", "newstr", "nextcharindex", "now", "nullstr", "outofmemoryerror", 
        "quotedstr", "raiselastoserror", "raiselastwin32error", "removedir", "renamefile", "replacedate", 
        "replacetime", "safeloadlibrary", "samefilename", "sametext", "setcurrentdir", "showexception", 
        "sleep", "stralloc", "strbufsize", "strbytetype", "strcat", "strcharlength", "strcomp", "strcopy", 
        "strdispose", "strecopy", "strend", "strfmt", "stricomp", "stringreplace", "stringtoguid", "strlcat", 
        "strlcomp", "strlcopy", "strlen", "strlfmt", "strlicomp", "strlower", "strmove", "strnew", "strnextchar", 
        "strpas", "strpcopy", "strplcopy", "strpos", "strrscan", "strscan", "strtobool", "strtobooldef", 
        "strtocurr", "strtocurrdef", "strtodate", "strtodatedef", "strtodatetime", "strtodatetimedef", "strtofloat", 
        "strtofloatdef", "strtoint", "strtoint64", "strtoint64def", "strtointdef", "strtotime", "strtotimedef", 
        "strupper", "supports", "syserrormessage", "systemtimetodatetime", "texttofloat", "time", "timestamptodatetime", 
        "timestamptomsecs", "timetostr", "trim", "trimleft", "trimright", "trims", "trueboolstrs", "tryencodedate", 
        "tryencodetime", "tryfloattocurr", "tryfloattodatetime", "trystrtobool", "trystrtocurr", "trystrtodate", 
        "trystrtodatetime", "trystrtofloat", "trystrtoint", "trystrtoint64", "trystrtotime", "unixdatedelta", 
        "unloadpackage", "uppercase", "widecomparestr", "widecomparetext", "widefmtstr", "wideformat", "wideformatbuf", 
        "widelowercase", "widesamestr", "widesametext", "wideuppercase", "win32check", "win32platform", 
        "wraptext"
     };
}
