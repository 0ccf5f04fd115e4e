/*
 * Translates calls to Pascal runtime-library routines into C# source text for a SourceUnit
 * session. A call enters through the ExprNode overload, which pushes the arguments onto the
 * session's option stack. The bool overload pops them back as a linked chain, picks a case by the
 * routine's index in the alphabetical name table, and builds one C# expression or statement, which
 * it pushes back onto the same stack, typed when a return type is known. Extra statements from
 * multi-argument I/O, and warning lines for unsupported routines, go straight to the session. Two
 * tables kept across calls map each Pascal file variable to the StreamReader or StreamWriter name
 * declared when Reset, Rewrite or Append first opened it, so later Read, Write, Eof, Close and
 * similar calls address that name.
 */
using System;
using System.Collections.Generic;
using System.Collections;

public class PascalCallTranslator : TranslatorBase {
	/// <summary>
	/// Maps the text of a Pascal file variable to the StreamReader name (_R_0, _R_1, ...) declared
	/// by its first Reset; the table lives as long as this translator, nothing in this class
	/// removes entries, and its Count numbers the next new name.
	/// </summary>
	private Hashtable readerNames = new Hashtable();
	/// <summary>
	/// Writer counterpart of readerNames, shared by Append and Rewrite, so a variable opened by
	/// either keeps one _W_n name.
	/// </summary>
	private Hashtable writerNames = new Hashtable();
	public PascalCallTranslator() { }
	/// <summary>
	/// The token must match an entry of RTLList as written there, in lower case; -1 from the lookup
	/// means no match.
	/// </summary>
	public bool isMember(string token) {
		return (TextFormatHelper.FindSortedIndex(RTLList, token) != -1);
	}
	/// <summary>
	/// A null chain means a call without arguments: nothing is pushed, so the bool overload does
	/// not pop, and operand stays null and cnt stays 0.
	/// </summary>
	public void getCode(string token, SourceUnit session, ExprNode operands) {
		// The operands are pushed onto the option stack first so that the bool overload can pop
		// them again through PopArgCount and DetachFromEnd.
		if (operands != null)
			session.Options.PushChain(operands);
		if (operands != null) {
			getCode(token, session, true);
		} else {
			getCode(token, session, false);
		}
	}
	/// <summary>
	/// Kept in alphabetical order for FindSortedIndex, and the bool overload casts an entry's index
	/// to BuiltinFunction, so adding, removing or reordering an entry shifts every later index and
	/// must be matched in that enum.
	/// </summary>
	private static string[] RTLList = new string[] { "abs", "acquireexceptionobject", "addr", "allocmemcount", "allocmemsize", "ansitoutf8",
        "append", "arctan", "assert", "asserterrorproc", "assigned", "assignfile",
        "beginthread", "blockread", "blockwrite", "break", "chdir", "chr",
        "close", "closefile", "cmdline", "cmdshow", "compilerversion", "comptocurrency",
        "comptodouble", "concat", "continue", "copy", "cos", "dec",
        "default8087cw", "defaulttextlinebreakstyle", "delete", "dispose", "doubletocomp", "endthread",
        "enummodules", "enumresourcemodules", "eof", "eoln", "erase", "erroraddr",
        "errorproc", "erroutput", "exceptaddr", "exceptobject", "exceptproc", "exclude",
        "exit", "exitcode", "exitproc", "exitprocessproc", "exp", "fileaccessrights",
        "filemode", "filepos", "filesize", "fillchar", "finalize", "findclasshinstance",
        "findhinstance", "findresourcehinstance", "flush", "frac", "freemem", "get8087cw",
        "getdir", "getlasterror", "getmem", "getmemorymanager", "getmodulefilename", "getvariantmanager",
        "halt", "heapallocflags", "hi", "high", "inc", "include",
        "initialize", "initproc", "input", "insert", "int", "ioresult",
        "isconsole", "islibrary", "ismemorymanagerset", "ismultithread", "isvariantmanagerset", "jitenable",
        "length", "libmodulelist", "ln", "lo", "low", "maininstance",
        "mainthreadid", "maxint", "maxlongint", "mkdir", "move", "new",
        "noerrmsg", "odd", "olestrtostring", "olestrtostrvar", "ord", "output",
        "paramcount", "paramstr", "pi", "pos", "pred", "ptr",
        "pucs4chars", "random", "randomize", "randseed", "read", "readln",
        "reallocmem", "releaseexceptionobject", "rename", "reset", "rewrite", "rmdir",
        "round", "rtlversion", "runerror", "seek", "seekeof", "seekeoln",
        "set8087cw", "setlength", "setlinebreakstyle", "setmemorymanager", "setstring", "settextbuf",
        "setvariantmanager", "sin", "sizeof", "slice", "sqr", "sqrt",
        "str", "stringofchar", "stringtoolestr", "stringtowidechar", "succ", "swap",
        "trunc", "truncate", "typeinfo", "ucs4stringtowidestring", "unicodetoutf8", "uniquestring",
        "upcase", "utf8decode", "utf8encode", "utf8toansi", "utf8tounicode", "val",
        "vararrayredim", "varclear", "widecharlentostring", "widecharlentostrvar", "widechartostring", "widechartostrvar",
        "widestringtoucs4string", "write", "writeln"
    };
	public void getCode(string token, SourceUnit session, bool hasOperands) {
		// The index chooses the case below; a token absent from the table gives -1 and reaches
		// default unless an enum member has that value.
		int pos = TextFormatHelper.FindSortedIndex(RTLList, token);
		BuiltinFunction match = (BuiltinFunction)pos;
		string cs_stmt = null;
		string receiver = null;
		// delphi_IO and cs_IO are scratch strings, usually the file variable's text and its
		// generated stream name, but several cases reuse them for other text.
		string cs_IO = null;
		string delphi_IO = null;
		// cnt holds the argument count for inc and dec, but append, reset and rewrite overwrite it
		// with a table size to number new stream names.
		int cnt = 0;
		ExprNode operand = null;
		// Pops the count pushed with the chain, then detaches that many nodes as one chain linked
		// by GetNext, ending in null.
		if (hasOperands) {
			cnt = session.Options.PopArgCount();
			operand = session.Options.DetachFromEnd(cnt);
		}
		// operands keeps the chain head because operand is advanced: copy and delete reread the
		// string through it, and the catch block rebuilds the whole call from it.
		ExprNode operands = operand;
		TypeReference returnType = null;
		TypeReference typeInfo = null;
		// Cases read arguments without checking them, so a missing argument makes a member call on
		// null throw, and control goes to the catch block.
		try {
			switch (match) {
				case BuiltinFunction.abs:
					returnType = operand.GetTypeInfo();
					cs_stmt = "Math.Abs(" + operand.GetText() + ")";
					break;
				// Append(f) opens the FileInfo held in f for appending; with two writers already
				// registered the first open gives StreamWriter _W_2 = f.AppendText(), and a later
				// open of the same f only reassigns _W_2.
				case BuiltinFunction.append:
					session.AddUsing("System.IO", null);
					cnt = writerNames.Count;
					delphi_IO = operand.GetText();
					if (writerNames[delphi_IO] != null) {
						cs_IO = writerNames[delphi_IO].ToString();
						cs_stmt = cs_IO + " = ";
						cs_stmt = cs_stmt + delphi_IO + ".AppendText()";
					} else {
						cs_IO = "_W_" + cnt;
						cs_stmt = "StreamWriter " + cs_IO + " = ";
						cs_stmt = cs_stmt + delphi_IO + ".AppendText()";
						writerNames[delphi_IO] = cs_IO;
					}
					break;
				case BuiltinFunction.arctan:
					returnType = CommonTypes.DecimalType;
					// FormatValueByKind renders the argument as a Double expression for Math; cos,
					// exp, int, ln, round, sin, sqr and sqrt use the same step.
					delphi_IO = ScriptTypeMapper.FormatValueByKind(operand, TypeKind.Double);
					cs_stmt = "Math.Atan(" + delphi_IO + ")";
					break;
				// Assert(cond) or Assert(cond, msg) maps to Debug.Assert with the optional
				// message; arguments after the second are not read.
				case BuiltinFunction.assert:
					session.AddUsing("System.Diagnostics", null);
					cs_stmt = "Debug.Assert(" + operand.GetText();
					operand = operand.GetNext();
					if (operand != null) {
						cs_stmt += ", ";
						cs_stmt += operand.GetText();
					}
					cs_stmt += ")";
					break;
				case BuiltinFunction.assigned:
					returnType = CommonTypes.BoolType;
					cs_stmt = "(" + operand.GetText() + " != null)";
					break;
				// AssignFile(f, name) stores a FileInfo in f; Reset, Rewrite and Append then call
				// its OpenText, CreateText and AppendText, Erase its Delete and Rename its MoveTo.
				case BuiltinFunction.assignfile:
					session.AddUsing("System.IO", null);
					cs_stmt = operand.GetText() + " = new FileInfo(";
					cs_stmt += operand.GetNext().GetText() + ")";
					break;
				case BuiltinFunction.@break:
					cs_stmt = "break";
					break;
				case BuiltinFunction.chdir:
					// Sets the process-wide current directory, the same property GetDir reads.
					cs_stmt = "Environment.CurrentDirectory = " + operand.GetText();
					break;
				case BuiltinFunction.ord:
					cs_stmt = "(int)(" + operand.GetText() + ")";
					returnType = CommonTypes.Int32Type;
					break;
				case BuiltinFunction.chr:
					cs_stmt = "(char)(" + operand.GetText() + ")";
					returnType = CommonTypes.CharType;
					break;
				case BuiltinFunction.cmdline:
					cs_stmt = "Environment.CommandLine";
					returnType = CommonTypes.StringType;
					break;
				// The generated writer name is preferred when a variable has both kinds. The name
				// stays in its table, so a later Reset or Rewrite of the same variable reassigns
				// it instead of declaring it again.
				case BuiltinFunction.close:
				case BuiltinFunction.closefile:
					delphi_IO = operand.GetText();
					if (writerNames[delphi_IO] != null || readerNames[delphi_IO] != null) {
						if (writerNames[delphi_IO] != null) {
							cs_IO = writerNames[delphi_IO].ToString();
						} else {
							cs_IO = readerNames[delphi_IO].ToString();
						}
						cs_stmt = cs_IO + ".Close()";
					} else {
						// An unregistered file variable gets a warning line above the statement
						// and the call is kept as written, e.g. Close(f).
						session.EmitStatement(session.Indent + "//Warning: unsupport Close");
						cs_stmt = token + "(" + operand.GetText() + ")";
					}
					break;
				case BuiltinFunction.comptocurrency:
					cs_stmt = "Convert.ToDecimal(" + operand.GetText() + ")";
					returnType = CommonTypes.DoubleType;
					break;
				case BuiltinFunction.comptodouble:
					cs_stmt = "Convert.ToDouble(" + operand.GetText() + ")";
					returnType = CommonTypes.DecimalType;
					break;
				case BuiltinFunction.@continue:
					cs_stmt = "continue";
					returnType = null;
					break;
				// Concat(a, b, c) becomes a + b + c; with no arguments the result is an empty
				// string.
				case BuiltinFunction.concat:
					returnType = CommonTypes.StringType;
					cs_stmt = "";
					while (operand != null) {
						cs_stmt += operand.GetText();
						operand = operand.GetNext();
						if (operand != null) {
							cs_stmt += " + ";
						}
					}
					break;
				case BuiltinFunction.copy:
					returnType = operand.GetTypeInfo();
					// Pascal Copy counts from 1 and C# Substring from 0, so one is subtracted from
					// the start index, and the count is cut at the end of the string as Copy does:
					// Copy(s, 3, 2) becomes s.Substring(3 - 1 ,Math.Min(2, s.Length - (3 - 1))).
					if (returnType.TypeCode == TypeKind.String && !returnType.IsArray) {
						cs_stmt = operand.GetText();
						cs_stmt += ".Substring(";
						cs_stmt += operand.GetNext().GetText() + " - 1 ,";
						operand = operand.GetNext();
						cs_stmt += "Math.Min(" + operand.GetNext().GetText() + ", " + operands.GetText() + ".Length - (" + operand.GetText() + " - 1)))";
					} else {
						// Arrays and other non-string types keep a Copy(a, i, n) call with a
						// warning comment; only the first three arguments are written.
						cs_stmt = "Copy(" + operand.GetText() + ", " + operand.GetNext().GetText();
						operand = operand.GetNext();
						cs_stmt += ", " + operand.GetNext().GetText() + ")";
						session.EmitStatement(session.Indent + "// Unsupported function or procedure: '" + token + "'");
						session.ReportWarning("Unsupported function or procedure: '" + token + "'");
					}
					break;
				case BuiltinFunction.cos:
					returnType = CommonTypes.DecimalType;
					delphi_IO = ScriptTypeMapper.FormatValueByKind(operand, TypeKind.Double);
					cs_stmt = "Math.Cos(" + delphi_IO + ")";
					break;
				// Only one or two arguments produce text: Dec(i) gives i -= 1 and Dec(i, 3) gives
				// i -= 3; any other count leaves cs_stmt null.
				case BuiltinFunction.dec:
					if (cnt == 1)
						cs_stmt = operand.GetText() + " -= 1";
					else if (cnt == 2)
						cs_stmt = operand.GetText() + " -= " + operand.GetNext().GetText();
					break;
				case BuiltinFunction.delete:
					// Delete(s, 3, 2) becomes s = s.Remove(3 - 1, Math.Min(2, s.Length - (3 - 1))):
					// 1-based index, and the count cut at the end of the string as Delete does.
					cs_stmt = operand.GetText() + " = " + operand.GetText() + ".Remove(";
					operand = operand.GetNext();
					cs_stmt += operand.GetText() + " - 1";
					operand = operand.GetNext();
					cs_stmt += ", ";
					// Here operands is the string and operands.GetNext() the index, since operand
					// has already moved to the count.
					cs_stmt += "Math.Min(" + operand.GetText() + ", " + operands.GetText() + ".Length - (" + operands.GetNext().GetText() + " - 1))";
					cs_stmt += ")";
					break;
				// The file variable is mapped to its generated writer or reader name when one
				// exists, the writer first; otherwise its own text is used as the stream owner.
				case BuiltinFunction.eof:
					delphi_IO = operand.GetText();
					if ((writerNames[delphi_IO] != null) || (readerNames[delphi_IO] != null)) {
						if (writerNames[delphi_IO] != null) {
							cs_IO = writerNames[delphi_IO].ToString();
						} else {
							cs_IO = readerNames[delphi_IO].ToString();
						}
						receiver = cs_IO + ".BaseStream";
					} else {
						receiver = delphi_IO + ".BaseStream";
					}
					returnType = CommonTypes.BoolType;
					// A reader buffers ahead of its BaseStream, so its own EndOfStream is asked;
					// otherwise end of file is tested as Position >= Length on the stream.
					cs_stmt = readerNames[delphi_IO] != null ? readerNames[delphi_IO] + ".EndOfStream" : "(" + receiver + ".Position >= " + receiver + ".Length)";
					break;
				case BuiltinFunction.erase:
					cs_stmt = operand.GetText() + ".Delete()";
					break;
				// When the first argument's type has a ClassRef and a name ending in Handler, that
				// name is the delegate type: a first argument typed ClickHandler gives x.OnClick
				// -= new ClickHandler(DoIt).
				case BuiltinFunction.exclude:
					typeInfo = operand.GetTypeInfo();
					if (typeInfo.ClassRef != null) {
						if (typeInfo.TypeName.EndsWith("Handler")) {
							cs_stmt = operand.GetText();
							cs_stmt += " -= new ";
							cs_stmt += typeInfo.TypeName;
							cs_stmt += "(";
							cs_stmt += operand.GetNext().GetText();
							cs_stmt += ")";
						} else {
							// If the second argument is declared with symbolKind KindValue or
							// KindVoid, the delegate type is the first argument's last dotted
							// segment plus Handler: Exclude(btn.OnClick, DoIt) gives btn.OnClick
							// -= new OnClickHandler(DoIt); any other second argument gets a plain
							// -=.
							MemberDefinition baseType = operand.GetNext().GetDeclaration();
							if (baseType != null && (baseType.symbolKind == SymbolTable.KindValue || baseType.symbolKind == SymbolTable.KindVoid)) {
								string name = operand.GetText();
								int nPos = name.LastIndexOf(".");
								if (nPos != -1)
									name = name.Substring(nPos + 1);
								cs_stmt = operand.GetText();
								cs_stmt += " -= new ";
								cs_stmt += name;
								cs_stmt += "Handler(";
								cs_stmt += operand.GetNext().GetText();
								cs_stmt += ")";
							}
							else
								cs_stmt = operand.GetText() + " -= " + operand.GetNext().GetText();
						}
					} else {
						// Same rule as above when the first argument's type has no ClassRef.
						MemberDefinition baseType = operand.GetNext().GetDeclaration();
						if (baseType != null && (baseType.symbolKind == SymbolTable.KindValue || baseType.symbolKind == SymbolTable.KindVoid)) {
							string name = operand.GetText();
							int nPos = name.LastIndexOf(".");
							if (nPos != -1)
								name = name.Substring(nPos + 1);
							cs_stmt = operand.GetText();
							cs_stmt += " -= new ";
							cs_stmt += name;
							cs_stmt += "Handler(";
							cs_stmt += operand.GetNext().GetText();
							cs_stmt += ")";
						} else
							cs_stmt = operand.GetText() + " -= " + operand.GetNext().GetText();
					}
					break;
				case BuiltinFunction.exit:
					// Only a current scope with symbolKind KindValue returns a value; no scope, or
					// any other kind, yields a bare return.
					if (session.Symbols.currentScope != null) {
						if (session.Symbols.currentScope.symbolKind == SymbolTable.KindValue) {
							// Exit(value) returns the value.
							cs_stmt = operand != null ? "return " + operand.GetText() : "return result";
						} else {
							cs_stmt = "return";
						}
					} else {
						cs_stmt = "return";
					}
					break;
				case BuiltinFunction.exp:
					returnType = CommonTypes.DecimalType;
					delphi_IO = ScriptTypeMapper.FormatValueByKind(operand, TypeKind.Double);
					cs_stmt = "Math.Exp(" + delphi_IO + ")";
					break;
				case BuiltinFunction.erroutput:
					returnType = new TypeReference("System.IO.TextWriter");
					cs_stmt = "Console.Error";
					break;
				case BuiltinFunction.filepos:
					// FilePos and FileSize read Position and Length of the BaseStream behind the
					// generated name, or behind the variable itself when none is registered.
					delphi_IO = operand.GetText();
					if ((writerNames[delphi_IO] != null) || (readerNames[delphi_IO] != null)) {
						if (writerNames[delphi_IO] != null) {
							cs_IO = writerNames[delphi_IO].ToString();
						} else {
							cs_IO = readerNames[delphi_IO].ToString();
						}
						cs_stmt = cs_IO + ".BaseStream.Position";
					} else {
						cs_stmt = delphi_IO + ".BaseStream.Position";
					}
					returnType = CommonTypes.Int64Type;
					break;
				case BuiltinFunction.filesize:
					delphi_IO = operand.GetText();
					if ((writerNames[delphi_IO] != null) || (readerNames[delphi_IO] != null)) {
						if (writerNames[delphi_IO] != null) {
							cs_IO = writerNames[delphi_IO].ToString();
						} else {
							cs_IO = readerNames[delphi_IO].ToString();
						}
						cs_stmt = cs_IO + ".BaseStream.Length";
					} else {
						cs_stmt = delphi_IO + ".BaseStream.Length";
					}
					returnType = CommonTypes.Int64Type;
					break;
				case BuiltinFunction.flush:
					// Only writer names are looked up here; any other variable is flushed through
					// its own text.
					delphi_IO = operand.GetText();
					if (writerNames[delphi_IO] != null) {
						cs_IO = writerNames[delphi_IO].ToString();
						cs_stmt = cs_IO + ".Flush()";
					} else {
						cs_stmt = delphi_IO + ".Flush()";
					}
					returnType = CommonTypes.Int32Type;
					break;
				case BuiltinFunction.getdir:
					// GetDir(drive, s) ignores the drive argument and assigns the current
					// directory to s.
					cs_stmt = operand.GetNext().GetText() + " = Environment.CurrentDirectory";
					break;
				// For Int32, Int64, Byte and Int16 arguments the result is the argument text plus
				// .MaxValue, typed as a clone of its type; other kinds keep High(...) with a
				// comment line. Low below works the same with MinValue.
				case BuiltinFunction.high:
					returnType = CommonTypes.Int32Type;
					typeInfo = operand.GetTypeInfo();
					if (typeInfo.TypeCode == TypeKind.Int32 || typeInfo.TypeCode == TypeKind.Int64 || typeInfo.TypeCode == TypeKind.Byte || typeInfo.TypeCode == TypeKind.Int16) {
						returnType = typeInfo.Clone();
						cs_stmt = operand.GetText() + ".MaxValue";
					} else {
						session.EmitStatement(session.Indent + "// Unsupported function or method: 'High'");
						cs_stmt = "High(" + operand.GetText() + ")";
					}
					break;
				// Inc(i) becomes i ++ and Inc(i, n) becomes i += n; any other argument count
				// leaves cs_stmt null.
				case BuiltinFunction.inc:
					if (cnt == 1)
						cs_stmt = operand.GetText() + " ++";
					else if (cnt == 2)
						cs_stmt = operand.GetText() + " += " + operand.GetNext().GetText();
					break;
				// Mirrors exclude with +=, except that when the first argument's type has a
				// ClassRef and its name does not end in Handler, the delegate is built from the
				// last dotted segment without checking the second argument's declaration.
				case BuiltinFunction.include:
					typeInfo = operand.GetTypeInfo();
					if (typeInfo.ClassRef != null) {
						if (typeInfo.TypeName.EndsWith("Handler")) {
							cs_stmt = operand.GetText();
							cs_stmt += " += new ";
							cs_stmt += typeInfo.TypeName;
							cs_stmt += "(";
							cs_stmt += operand.GetNext().GetText();
							cs_stmt += ")";
						} else {
							receiver = operand.GetText();
							int nPos = receiver.LastIndexOf(".");
							if (nPos != -1)
								receiver = receiver.Substring(nPos + 1);
							cs_stmt = operand.GetText();
							cs_stmt += " += new ";
							cs_stmt += receiver;
							cs_stmt += "Handler(";
							cs_stmt += operand.GetNext().GetText();
							cs_stmt += ")";
						}
					} else {
						MemberDefinition baseType = operand.GetNext().GetDeclaration();
						if (baseType != null && (baseType.symbolKind == SymbolTable.KindVoid || baseType.symbolKind == SymbolTable.KindValue)) {
							string name = operand.GetText();
							int nPos = name.LastIndexOf(".");
							if (nPos != -1)
								name = name.Substring(nPos + 1);
							cs_stmt = operand.GetText();
							cs_stmt += " += new ";
							cs_stmt += name;
							cs_stmt += "Handler(";
							cs_stmt += operand.GetNext().GetText();
							cs_stmt += ")";
						} else
							cs_stmt = operand.GetText() + " += " + operand.GetNext().GetText();
					}
					break;
				case BuiltinFunction.input:
					returnType = new TypeReference("System.IO.TextReader");
					cs_stmt = "Console.In";
					break;
				// Insert(sub, s, 3) becomes s = s.Insert(3 - 1, sub): the target is the second
				// argument and the 1-based position is made 0-based.
				case BuiltinFunction.insert:
					returnType = CommonTypes.ObjectType;
					delphi_IO = operand.GetText();
					receiver = operand.GetNext().GetText();
					cs_stmt = receiver + " = " + receiver + ".Insert(";
					operand = operand.GetNext();
					operand = operand.GetNext();
					cs_IO = operand.GetText() + " - 1";
					cs_stmt += cs_IO + ", " + delphi_IO + ")";
					break;
				case BuiltinFunction.@int:
					// Int gives the integer part as a real, cut toward zero.
					cs_stmt = "Math.Truncate(" + ScriptTypeMapper.FormatValueByKind(operand, TypeKind.Double) + ")";
					returnType = CommonTypes.DecimalType;
					break;
				case BuiltinFunction.length:
					returnType = CommonTypes.Int32Type;
					cs_stmt = operand.GetText() + ".Length";
					break;
				case BuiltinFunction.ln:
					returnType = CommonTypes.DecimalType;
					delphi_IO = ScriptTypeMapper.FormatValueByKind(operand, TypeKind.Double);
					cs_stmt = "Math.Log(" + delphi_IO + ")";
					break;
				case BuiltinFunction.low:
					returnType = CommonTypes.Int32Type;
					typeInfo = operand.GetTypeInfo();
					if (typeInfo.TypeCode == TypeKind.Int32 || typeInfo.TypeCode == TypeKind.Int64 || typeInfo.TypeCode == TypeKind.Byte || typeInfo.TypeCode == TypeKind.Int16) {
						returnType = typeInfo.Clone();
						cs_stmt = operand.GetText() + ".MinValue";
					} else {
						session.EmitStatement(session.Indent + "// Unsupported : 'Low'");
						cs_stmt = "Low(" + operand.GetText() + ")";
					}
					break;
				case BuiltinFunction.maxint:
					cs_stmt = "Int32.MaxValue";
					returnType = CommonTypes.Int32Type;
					break;
				case BuiltinFunction.maxlongint:
					cs_stmt = "Int64.MaxValue";
					returnType = CommonTypes.Int64Type;
					break;
				case BuiltinFunction.mkdir:
					session.AddUsing("System.IO", null);
					cs_stmt = "Directory.CreateDirectory(" + operand.GetText() + ")";
					break;
				// The string passes through unchanged.
				case BuiltinFunction.olestrtostring:
					cs_stmt = operand.GetText();
					returnType = CommonTypes.StringType;
					break;
				case BuiltinFunction.olestrtostrvar:
					cs_stmt = operand.GetNext().GetText() + " = " + operand.GetText();
					break;
				case BuiltinFunction.output:
					cs_stmt = "Console.Out";
					returnType = new TypeReference("System.IO.TextWriter");
					break;
				case BuiltinFunction.pi:
					cs_stmt = "Math.PI";
					returnType = CommonTypes.DecimalType;
					break;
				case BuiltinFunction.pos:
					// The argument order is swapped and the result made 1-based, 0 when absent:
					// Pos(sub, s) becomes (s.IndexOf(sub) + 1).
					cs_stmt = "(" + operand.GetNext().GetText() + ".IndexOf(" + operand.GetText() + ") + 1)";
					returnType = CommonTypes.Int32Type;
					break;
				case BuiltinFunction.read:
					// A first argument whose type name is known and outside System.IO is a target,
					// so reads come from Console.In; otherwise it is the file, mapped to its
					// reader name if registered, and skipped. A null type name takes the file
					// path.
					typeInfo = operand.GetTypeInfo();
					if (typeInfo.TypeName != null && !typeInfo.TypeName.StartsWith("System.IO")) {
						receiver = "Console.In.Read";
					} else {
						delphi_IO = operand.GetText();
						if (readerNames[delphi_IO] != null) {
							cs_IO = readerNames[delphi_IO].ToString();
							receiver = cs_IO + ".Read";
						} else {
							receiver = delphi_IO + ".Read";
						}
						operand = operand.GetNext();
					}
					while (operand != null) {
						// Each target gets its own assignment; all but the last are emitted right
						// away, and the last is returned as the expression. A Char target takes one
						// character, any other the rest of the line converted to the target's type.
						typeInfo = operand.GetTypeInfo();
						cs_stmt = operand.GetText() + " = " + ScriptTypeMapper.FormatValueByKind(new ExprNode(receiver + (typeInfo.TypeCode == TypeKind.Char ? "()" : "Line()"), CommonTypes.SystemObjectType), typeInfo.TypeCode);
						operand = operand.GetNext();
						if (operand != null) {
							session.EmitStatement(session.Indent + cs_stmt + ";");
							cs_stmt = "";
						}
					}
					break;
				// Same choice of source as read, but each target is assigned a whole ReadLine()
				// with no conversion, so Readln(a, b) reads two lines.
				case BuiltinFunction.readln:
					typeInfo = operand.GetTypeInfo();
					if (typeInfo.TypeName != null && !typeInfo.TypeName.StartsWith("System.IO")) {
						receiver = "Console.In.ReadLine()";
					} else {
						delphi_IO = operand.GetText();
						if (readerNames[delphi_IO] != null) {
							cs_IO = readerNames[delphi_IO].ToString();
							receiver = cs_IO + ".ReadLine()";
						} else {
							receiver = delphi_IO + ".ReadLine()";
						}
						operand = operand.GetNext();
					}
					while (operand != null) {
						cs_stmt = operand.GetText() + " = " + receiver;
						operand = operand.GetNext();
						if (operand != null) {
							session.EmitStatement(session.Indent + cs_stmt + ";");
							cs_stmt = "";
						}
					}
					break;
				case BuiltinFunction.rename:
					cs_stmt = operand.GetText() + ".MoveTo(" + operand.GetNext().GetText() + ")";
					break;
				// Registers reader names as append registers writers, numbered from
				// readerNames.Count: the first Reset(f) gives StreamReader _R_0 = f.OpenText().
				case BuiltinFunction.reset:
					session.AddUsing("System.IO", null);
					cnt = readerNames.Count;
					delphi_IO = operand.GetText();
					if (readerNames[delphi_IO] != null) {
						cs_IO = readerNames[delphi_IO].ToString();
						cs_stmt = cs_IO + " = ";
						cs_stmt = cs_stmt + delphi_IO + ".OpenText()";
					} else {
						cs_IO = "_R_" + cnt;
						cs_stmt = "StreamReader " + cs_IO + " = ";
						cs_stmt = cs_stmt + delphi_IO + ".OpenText()";
						readerNames[delphi_IO] = cs_IO;
					}
					break;
				// CreateText creates the file or overwrites it; the writer name is shared with
				// append through writerNames.
				case BuiltinFunction.rewrite:
					session.AddUsing("System.IO", null);
					cnt = writerNames.Count;
					delphi_IO = operand.GetText();
					if (writerNames[delphi_IO] != null) {
						cs_IO = writerNames[delphi_IO].ToString();
						cs_stmt = cs_IO + " = ";
						cs_stmt = cs_stmt + delphi_IO + ".CreateText()";
					} else {
						cs_IO = "_W_" + cnt;
						cs_stmt = "StreamWriter " + cs_IO + " = ";
						cs_stmt = cs_stmt + delphi_IO + ".CreateText()";
						writerNames[delphi_IO] = cs_IO;
					}
					break;
				case BuiltinFunction.rmdir:
					session.AddUsing("System.IO", null);
					cs_stmt = "Directory.Delete(" + operand.GetText() + ")";
					break;
				case BuiltinFunction.round:
					delphi_IO = ScriptTypeMapper.FormatValueByKind(operand, TypeKind.Double);
					cs_stmt = "Math.Round(" + delphi_IO + ")";
					returnType = CommonTypes.DecimalType;
					break;
				// Only reader names are looked up, and seeking is from the start, so the second
				// argument is an absolute byte offset; System.IO is added for SeekOrigin.
				case BuiltinFunction.seek:
					delphi_IO = operand.GetText();
					if (readerNames[delphi_IO] != null) {
						cs_IO = readerNames[delphi_IO].ToString();
						cs_stmt = cs_IO + ".BaseStream.Seek";
					} else {
						cs_stmt = delphi_IO + ".BaseStream.Seek";
					}
					cs_stmt = cs_stmt + "(" + operand.GetNext().GetText() + ", SeekOrigin.Begin)";
					session.AddUsing("System.IO", null);
					returnType = CommonTypes.Int64Type;
					break;
				case BuiltinFunction.sin:
					returnType = CommonTypes.DecimalType;
					delphi_IO = ScriptTypeMapper.FormatValueByKind(operand, TypeKind.Double);
					cs_stmt = "Math.Sin(" + delphi_IO + ")";
					break;
				// An argument text that already starts with a parenthesis is not wrapped again:
				// (T) gives sizeof(T).
				case BuiltinFunction.@sizeof:
					returnType = CommonTypes.Int32Type;
					cs_stmt = operand.GetText();
					if (cs_stmt.StartsWith("(")) {
						cs_stmt = "sizeof" + cs_stmt;
					} else {
						cs_stmt = "sizeof(" + cs_stmt + ")";
					}
					break;
				case BuiltinFunction.sqr:
					returnType = CommonTypes.DecimalType;
					delphi_IO = ScriptTypeMapper.FormatValueByKind(operand, TypeKind.Double);
					cs_stmt = "Math.Pow(" + delphi_IO + ", 2)";
					break;
				case BuiltinFunction.sqrt:
					returnType = CommonTypes.DecimalType;
					delphi_IO = ScriptTypeMapper.FormatValueByKind(operand, TypeKind.Double);
					cs_stmt = "Math.Sqrt(" + delphi_IO + ")";
					break;
				// Str(x, s) becomes s = x.ToString().
				case BuiltinFunction.str:
					delphi_IO = operand.GetText();
					cs_stmt = operand.GetNext().GetText();
					cs_stmt = cs_stmt + " = " + delphi_IO + ".ToString()";
					break;
				// StringOfChar(c, n) becomes new String(c, n).
				case BuiltinFunction.stringofchar:
					delphi_IO = operand.GetText();
					cs_stmt = "new String(" + delphi_IO + ", ";
					cs_stmt += operand.GetNext().GetText() + ")";
					returnType = CommonTypes.StringType;
					break;
				// Both conversions reduce to the argument rendered as a String expression.
				case BuiltinFunction.stringtoolestr:
				case BuiltinFunction.stringtowidechar:
					delphi_IO = ScriptTypeMapper.FormatValueByKind(operand, TypeKind.String);
					cs_stmt = delphi_IO;
					returnType = CommonTypes.StringType;
					break;
				case BuiltinFunction.trunc:
					// A cast cuts toward zero as Trunc does; Convert.ToInt64 would round.
					cs_stmt = "(long)(";
					cs_stmt = cs_stmt + operand.GetText() + ")";
					returnType = CommonTypes.Int64Type;
					break;
				case BuiltinFunction.upcase:
					returnType = CommonTypes.CharType;
					cs_stmt = "Char.ToUpper(" + operand.GetText() + ")";
					break;
				// Output goes to Console.Out unless the first argument is a registered writer or
				// its type name starts with System.IO; then it is the file and is skipped. Unlike
				// read, a null type name means console output.
				case BuiltinFunction.write:
					typeInfo = operand.GetTypeInfo();
					if (writerNames[operand.GetText()] == null && (typeInfo.TypeName == null || !typeInfo.TypeName.StartsWith("System.IO"))) {
						receiver = "Console.Out.Write";
					} else {
						delphi_IO = operand.GetText();
						if (writerNames[delphi_IO] != null) {
							cs_IO = writerNames[delphi_IO].ToString();
							receiver = cs_IO + ".Write";
						} else {
							receiver = delphi_IO + ".Write";
						}
						operand = operand.GetNext();
					}
					cs_stmt = "";
					while (operand != null) {
						// Each argument gets its own Write call.
						cs_stmt = cs_stmt + receiver + "(" + operand.GetText() + ")";
						operand = operand.GetNext();
						if (operand != null) {
							session.EmitStatement(session.Indent + cs_stmt + ";");
							cs_stmt = "";
						}
					}
					break;
				case BuiltinFunction.writeln:
					// A writeln without arguments only ends the line.
					if (operand == null) {
						cs_stmt = "Console.Out.WriteLine()";
						break;
					}
					typeInfo = operand.GetTypeInfo();
					if (writerNames[operand.GetText()] == null && (typeInfo.TypeName == null || !typeInfo.TypeName.StartsWith("System.IO"))) {
						receiver = "Console.Out.WriteLine";
					} else {
						delphi_IO = operand.GetText();
						if (writerNames[delphi_IO] != null) {
							cs_IO = writerNames[delphi_IO].ToString();
							receiver = cs_IO + ".WriteLine";
						} else {
							receiver = delphi_IO + ".WriteLine";
						}
						operand = operand.GetNext();
					}
					// Writeln(f) with no values only ends the file's line.
					cs_stmt = operand == null ? receiver + "()" : "";
					// Writeln(f, a, b) becomes f.Write(a); f.WriteLine(b): only the last argument ends the line.
					while (operand != null) {
						// Dropping the last four characters turns a WriteLine receiver into Write:
						// _W_0.WriteLine gives _W_0.Write.
						cs_stmt = cs_stmt + (operand.GetNext() != null ? receiver.Substring(0, receiver.Length - 4) : receiver) + "(" + operand.GetText() + ")";
						operand = operand.GetNext();
						if (operand != null) {
							session.EmitStatement(session.Indent + cs_stmt + ";");
							cs_stmt = "";
						}
					}
					break;
				// Table entries with no case, and unknown tokens, are emitted as written, token(a,
				// b) or a bare token, with a comment line and a warning.
				default:
					cs_stmt = token;
					if (operand != null) {
						cs_stmt += "(";
						while (operand != null) {
							cs_stmt += operand.GetText();
							operand = operand.GetNext();
							if (operand != null) {
								cs_stmt += ", ";
							}
						}
						cs_stmt += ")";
					}
					session.EmitStatement(session.Indent + "// Unsupported function or procedure: '" + token + "'");
					session.ReportWarning("Unsupported function or procedure: '" + token + "'");
					break;
			} //end switch
			// The result goes back on the stack the caller reads: untyped for statements such as
			// break or inc, typed when a case set returnType, so enclosing expressions can use the
			// type.
			if (returnType == null)
				session.Options.PushName(cs_stmt);
			else
				session.Options.PushTyped(cs_stmt, returnType);

		} catch {
			// Any exception while building falls back to the call as written; operand is reset to
			// the saved head because the failed case may have moved it, and a returnType set
			// before the failure is still used.
			cs_stmt = token;
			operand = operands;
			if (operand != null) {
				cs_stmt += "(";
				while (operand != null) {
					cs_stmt += operand.GetText();
					operand = operand.GetNext();
					if (operand != null) {
						cs_stmt += ", ";
					}
				}
				cs_stmt += ")";
			}
			session.EmitStatement(session.Indent + "// Unsupported function or procedure: '" + token + "'");
			session.ReportWarning("Unsupported function or procedure: '" + token + "'");
			if (returnType == null)
				session.Options.PushName(cs_stmt);
			else
				session.Options.PushTyped(cs_stmt, returnType);
		}
	}
}
