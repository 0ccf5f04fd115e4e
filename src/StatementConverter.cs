/*
 * Turns parsed statements into C# source text, one method per source construct. Most methods
 * detach finished expression nodes from the unit's Options stack, prefix the current indent, and
 * write through EmitStatement or EmitRaw. Block openers push an ExpressionSlot tagged with a block
 * kind onto ScopeStack and raise the indent. The matching closers pop it and lower the indent, so
 * every Begin must be paired with its End in source order. Handler variable names are kept on a
 * stack for bare raises, and the awaitingInitializer flag carries an inherited call into the
 * expression statement that follows it.
 */
using System;
using System.Collections;

public class StatementConverter
{
	/// <summary>
	/// Block kinds are stored in ExpressionSlot.StartOffset to tag ScopeStack entries; the case and
	/// exception closers test the tag of the slot on top to decide what to pop and emit.
	/// </summary>
	private const int IfBlock = 1;
	private const int ForBlock = 2;
	private const int WhileBlock = 3;
	private const int RepeatBlock = 4;
	private const int CaseBlock = 5;
	private const int CaseLabelBlock = 6;
	private const int TryBlock = 7;
	private const int TryFinallyBlock = 8;
	private const int TryExceptBlock = 9;
	private const int CatchAllBlock = 10;
	/// <summary>
	/// Compared with the current member writer's generatorKind, not with a slot tag, so sharing the
	/// value 3 with WhileBlock has no effect.
	/// </summary>
	private const int ConstructorKind = 3;

	private SourceUnit unit;
	private ParserBase parser = null;
	/// <summary>
	/// Armed only by MarkInheritedCall and cleared by most other writers, so only the expression
	/// statement right after an inherited call can become a constructor initializer.
	/// </summary>
	private bool awaitingInitializer = false;
	/// <summary>
	/// Never reset, so generated handler variables stay distinct across the whole conversion: ex1,
	/// ex2, and so on.
	/// </summary>
	private int exceptionCount = 0;
	/// <summary>
	/// Holds one entry per open exception handler, with an empty string for a handler that has no
	/// variable; exceptionName is kept equal to the top entry, or null when none is open.
	/// </summary>
	private Stack exceptionNames = new Stack();
	private string exceptionName = null;

	public bool IsAwaitingInitializer
	{
		get
		{
			return awaitingInitializer;
		}
	}

	public StatementConverter(ParserBase parser)
	{
		awaitingInitializer = false;
		this.parser = parser;
		unit = parser.Scanner;
	}

	/// <summary>
	/// Slides spaces in under the last node: it detaches that node, pushes count + 1 single-space
	/// optional nodes, then re-appends it. Count 0 still yields one space, and count 2 yields
	/// three.
	/// </summary>
	public void WriteIndent(int count)
	{
		ExprNode node = unit.Options.DetachFromEnd(1);
		for (int i = 0; i <= count; i++)
		{
			unit.Options.PushTyped(" ", CommonTypes.OptionalType);
		}
		unit.Options.AppendNode(node);
	}

	/// <summary>
	/// Same as WriteIndent but pushes exactly count spaces; for zero it leaves the stack untouched
	/// instead of detaching and re-appending.
	/// </summary>
	public void WriteIndentIfAny(int count)
	{
		if (count == 0)
		{
			return;
		}
		ExprNode node = unit.Options.DetachFromEnd(1);
		for (int i = 0; i < count; i++)
		{
			unit.Options.PushTyped(" ", CommonTypes.OptionalType);
		}
		unit.Options.AppendNode(node);
	}

	/// <summary>
	/// Starts the main entry only when no scope is open or the root scope is current; inside any
	/// other member only the initializer flag changes.
	/// </summary>
	public void EndCurrentBlock()
	{
		awaitingInitializer = false;
		if (unit.Symbols.currentScope == null)
		{
			unit.BeginMainEntry();
		}
		else if (unit.Symbols.currentScope == unit.Symbols.rootNode)
		{
			unit.BeginMainEntry();
		}
	}

	/// <summary>
	/// Acts only while the current scope is named Main or MainEntry. It closes the main entry,
	/// takes the collected body, and emits it again with each marker prefix (the one
	/// WriteAttributeBlock writes) replaced by the current indent.
	/// </summary>
	public void ApplyMainBody()
	{
		awaitingInitializer = false;
		if (unit.Symbols.currentScope != null)
		{
			if (unit.Symbols.currentScope.name.Equals("Main") || unit.Symbols.currentScope.name.Equals("MainEntry"))
			{
				unit.EndMainEntry();
				string t = unit.TakeBody();
				if (t != null)
				{
					unit.EmitStatement(t.Replace("P_A_N_X_I_N ", unit.Indent));
				}
			}
		}
	}

	public void WriteAssignment()
	{
		awaitingInitializer = false;

		// The value node is on top and the target sits below it, so the value must be detached
		// first.
		ExprNode t = unit.Options.DetachFromEnd(1);
		TypeReference cs = t.GetTypeInfo();

		bool isEmpty = false;
		// An empty array literal carries no usable type, so the type named after new is taken from
		// the target instead, giving target = new T[] { }; with T named from the target's type.
		if (cs.IsArray && cs.TypeName != null && cs.TypeName.Equals("EMPTY ARRAY"))
		{
			isEmpty = true;
		}

		ExprNode t2 = unit.Options.DetachFromEnd(1);
		string statement = unit.Indent;

		if (isEmpty)
		{
			cs = t2.GetTypeInfo();

			statement += t2.GetText() + " = ";
			statement += "new " + TextFormatHelper.GetCSharpTypeName(cs) + "[] { }";
		}
		else
		{
			statement += t2.GetText() + " = " + t.GetText();
		}
		statement += ";";

		unit.EmitStatement(statement);
	}

	public void WriteExpressionStatement()
	{
		ExprNode t = unit.Options.DetachFromEnd(1);
		string statement = unit.Indent;
		string text = null;
		text = t.GetText().Trim();
		// A pending inherited call, in a constructor that has a base call, becomes its initializer
		// instead of a statement; matching is case-insensitive on the trimmed text.
		if (awaitingInitializer)
		{
			awaitingInitializer = false;
			MemberDefinition msg = unit.Symbols.currentScope;
			if (msg != null && msg.writer != null && msg.writer.generatorKind == ConstructorKind && msg.writer.hasBaseCall)
			{
				string s = text.ToLower();
				if (s.Equals("create") || s.StartsWith("create("))
				{
					string call = null;
					if (s.Equals("create"))
					{
						call = "base()";
					}
					else
					{
						// Keeps the argument text after the six-letter prefix, so Create(a, b)
						// gives base(a, b).
						call = text.Substring("Create".Length);
						call = "base" + call;
					}
					msg.writer.baseCallTarget = call;
					// Nothing is emitted here; the call survives only in baseCallTarget.
					return;
				}
				if (s.StartsWith("this("))
				{
					msg.writer.baseCallTarget = text;
					return;
				}
			}
		}

		// Uses the untrimmed text, so any surrounding whitespace is kept in the emitted statement.
		statement += t.GetText();
		statement += ";";

		unit.EmitStatement(statement);
		awaitingInitializer = false;
	}

	public void AssignResult(ParameterSpec target)
	{
		// Nothing is emitted. The value text is stored in the named symbol's signature field, and
		// if the name is not in scope the popped node is simply dropped.
		ExprNode t = unit.Options.DetachFromEnd(1);
		MemberDefinition msg = unit.Symbols.FindInScope(target.ArgName);
		if (msg != null)
		{
			msg.signature = t.GetText();
		}
	}

	public void DiscardValues(int count)
	{
		unit.Options.DetachFromEnd(count);
	}

	public void BeginIf()
	{
		awaitingInitializer = false;
		// The slot is pushed first so that EndIf has an entry to pop; BeginElse never touches
		// ScopeStack.
		ExpressionSlot ck = new ExpressionSlot();
		ck.StartOffset = IfBlock;
		unit.ScopeStack.Push(ck);

		ExprNode t = unit.Options.DetachFromEnd(1);
		string statement = unit.Indent;
		statement = statement + "if (" + t.GetText() + ")\r\n";
		statement = statement + unit.Indent + "{\r\n";

		unit.EmitRaw(statement);
		unit.IncreaseIndent();
	}

	public void BeginElse()
	{
		awaitingInitializer = false;
		// Leaves the IfBlock slot in place; it only closes the then-brace and opens an else brace
		// at the same depth.
		unit.DecreaseIndent();
		string e = unit.Indent;
		e += "}\r\n";
		e = e + unit.Indent + "else\r\n";
		e = e + unit.Indent + "{\r\n";
		unit.EmitRaw(e);
		unit.IncreaseIndent();
	}

	public void EndIf()
	{
		unit.ScopeStack.Pop();
		unit.DecreaseIndent();
		string statement = unit.Indent;
		statement += "}\r\n";
		unit.EmitRaw(statement);
	}

	public void BeginRepeat()
	{
		awaitingInitializer = false;
		ExpressionSlot ck = new ExpressionSlot();
		ck.StartOffset = RepeatBlock;
		unit.ScopeStack.Push(ck);
		string statement = unit.Indent;
		statement += "do\r\n";
		statement = statement + unit.Indent + "{\r\n";
		unit.EmitRaw(statement);
		unit.IncreaseIndent();
	}

	public void EndRepeat()
	{
		unit.ScopeStack.Pop();
		unit.DecreaseIndent();
		string statement = unit.Indent;
		// A repeat-until body runs while its condition is false, so the condition is negated: x >
		// 5 gives } while (!(x > 5));. The condition is detached only now, after the body has been
		// written.
		statement += "} while (!(";
		ExprNode annotation = unit.Options.DetachFromEnd(1);
		statement += annotation.GetText();
		statement += "));";
		unit.EmitStatement(statement);
	}

	public void BeginWhile()
	{
		ExpressionSlot ck = new ExpressionSlot();
		ck.StartOffset = WhileBlock;
		unit.ScopeStack.Push(ck);

		string statement = unit.Indent;
		ExprNode annotation = unit.Options.DetachFromEnd(1);
		statement = statement + "while (" + annotation.GetText() + ")\r\n";
		statement = statement + unit.Indent + "{\r\n";
		unit.EmitRaw(statement);
		unit.IncreaseIndent();
	}

	public void EndWhile()
	{
		unit.ScopeStack.Pop();
		unit.DecreaseIndent();
		string statement = unit.Indent;
		statement += "}";
		unit.EmitStatement(statement);
	}

	public void ClearStatementIfFalse(bool hasStatement)
	{
		if (hasStatement)
		{
			return;
		}

		// When no statement is present, an empty node and a zero argument count are pushed in its
		// place; otherwise the stacks are left alone.
		unit.Options.PushEmpty();
		unit.Options.PushArgCount(0);
	}

	public void BeginFor(ParameterSpec variable, ParameterSpec direction)
	{
		ExpressionSlot ck = new ExpressionSlot();
		ck.StartOffset = ForBlock;
		unit.ScopeStack.Push(ck);
		MemberDefinition msg = unit.Symbols.FindInScope(variable.ArgName);

		string statement = unit.Indent;
		string name = null;

		// An undeclared loop variable is reported twice, as a warning and as message text emitted
		// into the output itself, and its raw name is then used.
		if (msg == null)
		{
			unit.EmitStatement("Undeclared identifier: '" + variable.ArgName + "'");
			unit.ReportWarning("Undeclared identifier: '" + variable.ArgName + "'");
			name = variable.ArgName;
		}
		else
		{
			name = unit.GetQualifiedName(msg);
		}

		statement += "for (";
		// Takes the last two nodes as a chain: the first is the start value, and GetNext() is the
		// bound.
		ExprNode t = unit.Options.DetachFromEnd(2);
		bool upward = true;
		// direction.IsOptional selects counting up, otherwise down, and both bounds are inclusive.
		// For example, i from 1 to 10 gives for (i = 1; i <= 10; i ++ ), while 10 down to 1 gives
		// for (i = 10; i >= 1; i-- ).
		if (!direction.IsOptional)
		{
			upward = false;
		}
		statement = statement + name + " = " + t.GetText() + "; ";
		if (upward)
		{
			statement = statement + name + " <= " + t.GetNext().GetText();
			statement += "; ";
			statement = statement + name + " ++ )";
		}
		else
		{
			statement = statement + name + " >= " + t.GetNext().GetText();
			statement += "; ";
			statement = statement + name + "-- )";
		}
		statement += "\r\n";
		statement = statement + unit.Indent + "{\r\n";

		unit.EmitRaw(statement);
		unit.IncreaseIndent();
	}

	public void EndFor()
	{
		unit.ScopeStack.Pop();
		unit.DecreaseIndent();
		string statement = unit.Indent;
		statement += "}";
		unit.EmitStatement(statement);
	}

	public void BeginCase()
	{
		ExpressionSlot ck = new ExpressionSlot();
		ck.StartOffset = CaseBlock;
		unit.ScopeStack.Push(ck);

		ExprNode t = unit.Options.DetachFromEnd(1);
		TypeReference cs = t.GetTypeInfo();
		// Numeric selectors (Double, Int32, Single, Int64, Int16) become a switch with IsResolved
		// false; any other type becomes an if / else-if chain with IsResolved true.
		if (cs.TypeCode == TypeKind.Double ||
				cs.TypeCode == TypeKind.Int32 ||
				cs.TypeCode == TypeKind.Single ||
				cs.TypeCode == TypeKind.Int64 ||
				cs.TypeCode == TypeKind.Int16)
		{
			ck.IsResolved = false;
		}
		else
		{
			ck.IsResolved = true;
		}

		string statement = unit.Indent;
		if (!ck.IsResolved)
		{
			statement = statement + "switch(" + t.GetText() + ")";
			statement += "\r\n";
			statement = statement + unit.Indent + "{\r\n";
			unit.EmitRaw(statement);
			unit.IncreaseIndent();
			return;
		}

		// Nothing is emitted yet for the if chain. The selector node is kept in Owner for every
		// arm's condition, and IsFixed makes the first arm write if rather than else if.
		ck.Owner = t;
		ck.IsFixed = true;
	}

	public void MakeRange()
	{
		// Folds a range into one node: the lower bound keeps its place, and the upper bound is
		// moved into its owner and unlinked. So 1 .. 5 becomes node 1 with owner 5, which the case
		// and array writers read back.
		ExprNode range = unit.Options.DetachFromEnd(2);
		range.owner = range.GetNext();
		range.next = null;
		unit.Options.AppendNode(range);
	}

	public void PushEmpty()
	{
		unit.Options.PushArgCount(0);
	}

	public void DuplicateTop()
	{
		// Pops the top argument count and pushes it back, so the count stack ends as it began.
		unit.Options.PushArgCount(unit.Options.PopArgCount());
	}

	private void WriteCaseCondition(ExpressionSlot ck)
	{
		string value = ck.Owner.GetText();
		// The argument count says how many label nodes to take; each one is a single value or a
		// folded range.
		int count = unit.Options.PopArgCount();
		ExprNode t = unit.Options.DetachFromEnd(count);

		string por = unit.Indent;
		if (ck.IsFixed)
		{
			por += "if( ";
			ck.IsFixed = false;
		}
		else
		{
			por += "else if(";
		}

		// Single labels compare with ==, ranges test both inclusive bounds, and all are joined
		// with ||. Selector c with labels 'a' and 'x' .. 'z' gives if( c == 'a' || (c >= 'x' && c
		// <= 'z')).
		while (t != null)
		{
			if (t.owner != null)
			{
				por = por + "(" + value;
				por = por + " >= " + t.GetText();
				por = por + " && " + value;
				por = por + " <= " + t.owner.GetText();
				por = por + ")";
			}
			else
			{
				por = por + value + " == " + t.GetText();
			}

			t = t.GetNext();
			if (t != null)
			{
				por += " || ";
			}
		}
		por += ")\r\n";
		por = por + unit.Indent + "{\r\n";

		unit.EmitRaw(por);
		unit.IncreaseIndent();
	}

	public void WriteCaseLabel()
	{
		ExpressionSlot ck2 = (ExpressionSlot)unit.ScopeStack.Peek();
		bool easy = false;
		ExpressionSlot ck = null;

		// The first label of an arm pushes a label marker for WriteCaseBreak to pop. When the top
		// slot is not a case slot, easy stays false and the switch form is used.
		if (ck2.StartOffset == CaseBlock)
		{
			easy = ck2.IsResolved;
			ck = new ExpressionSlot();
			ck.StartOffset = CaseLabelBlock;
			unit.ScopeStack.Push(ck);
		}

		if (easy)
		{
			WriteCaseCondition(ck2);
			return;
		}

		int count = unit.Options.PopArgCount();
		ExprNode t2 = unit.Options.DetachFromEnd(count);

		// In the switch form a range contributes only its lower bound as a case label. When any
		// range is present, a comment line listing the full A .. B ranges is emitted before the
		// labels.
		bool flag = false;
		string m1 = unit.Indent + "case ";
		string labels = "";
		string m2 = unit.Indent + "// Modify the A .. B: ";
		string s = null;
		while (t2 != null)
		{
			if (t2.owner != null)
			{
				flag = true;
			}

			// Character literals are requoted with single quotes: double quotes are swapped for
			// single ones, and an unquoted a becomes 'a'.
			if (t2.IsCharLiteral())
			{
				s = t2.GetUnquoted();
				s = s.Replace("\"", "'");
				if (!s.StartsWith("'"))
				{
					s = "'" + s + "'";
				}
			}
			else
			{
				s = t2.GetText();
			}

			labels = labels + m1 + s + ":\r\n";
			m2 += s;
			if (t2.owner != null)
			{
				m2 = m2 + " .. " + t2.owner.GetText();
			}

			t2 = t2.GetNext();

			if (t2 != null)
			{
				m2 += ", ";
			}
		}

		if (flag)
		{
			unit.EmitStatement(m2);
		}

		unit.EmitRaw(labels);
		unit.IncreaseIndent();
	}

	public void WriteCaseDefault()
	{
		// Peeked before the marker is pushed, so ck is the enclosing case slot once the previous
		// arm's marker has been popped.
		ExpressionSlot ck = (ExpressionSlot)unit.ScopeStack.Peek();

		ExpressionSlot at = new ExpressionSlot();
		at.StartOffset = CaseLabelBlock;
		unit.ScopeStack.Push(at);

		string statement = unit.Indent;

		// The if chain ends with an else block, while a switch gets default:.
		if (ck.StartOffset == CaseBlock && ck.IsResolved)
		{
			statement += "else \r\n";
			statement = statement + unit.Indent + "{\r\n";
			unit.EmitRaw(statement);
			unit.IncreaseIndent();
			return;
		}
		statement += "default:\r\n";
		unit.EmitRaw(statement);
		unit.IncreaseIndent();
	}

	public void WriteCaseBreak()
	{
		// Pops this arm's label marker, if present, so the peek below sees the case slot.
		ExpressionSlot ck = (ExpressionSlot)unit.ScopeStack.Peek();
		if (ck.StartOffset == CaseLabelBlock)
		{
			unit.ScopeStack.Pop();
		}
		ExpressionSlot ck2 = (ExpressionSlot)unit.ScopeStack.Peek();

		string statement = null;

		// An if-chain arm is closed with a brace one level out. A switch arm gets break; at the
		// arm's own depth before the indent drops.
		if (ck2.IsResolved)
		{
			unit.DecreaseIndent();
			statement = unit.Indent;
			statement += "}\r\n";
			unit.EmitRaw(statement);
			return;
		}

		statement = unit.Indent;
		statement += "break;\r\n";
		unit.EmitRaw(statement);
		unit.DecreaseIndent();
	}

	public void EndCase(bool hasElse)
	{
		// Pops everything down to and including the case slot, discarding any label markers left
		// above it.
		ExpressionSlot ck = (ExpressionSlot)unit.ScopeStack.Pop();
		while (ck.StartOffset != CaseBlock)
		{
			ck = (ExpressionSlot)unit.ScopeStack.Pop();
		}

		// If-chain arms have already closed themselves, so only a switch needs its closing brace.
		if ((ck != null) && (ck.IsResolved == true))
		{
			return;
		}
		unit.DecreaseIndent();
		string ir = unit.Indent + "}";
		unit.EmitStatement(ir);
	}

	public void BeginTry()
	{
		ExpressionSlot ck = new ExpressionSlot();
		ck.StartOffset = TryBlock;
		unit.ScopeStack.Push(ck);
		unit.EmitStatement(unit.Indent + "try {");
		unit.IncreaseIndent();
	}

	public void BeginFinallyGuard()
	{
		ExpressionSlot ck = new ExpressionSlot();
		ck.StartOffset = TryFinallyBlock;
		unit.ScopeStack.Push(ck);

		unit.DecreaseIndent();

		unit.EmitStatement(unit.Indent + "}");

		// Looks ahead one token. When it is SymbolCode41, no handler is opened and the guard slot
		// stays on ScopeStack without a name entry.
		int next = unit.CurrentLexer.PeekNextReallyWord();
		if (next == ShiftReduceParser.SymbolCode41)
		{
			return;
		}

		// Otherwise a catch-all with an empty handler name is opened, so a bare raise inside it
		// emits throw;.
		exceptionName = "";
		exceptionNames.Push(exceptionName);
		unit.EmitStatement(unit.Indent + "catch {");
		unit.IncreaseIndent();
	}

	public void BeginCatchTyped(ParameterSpec type)
	{
		// Replaces the top slot with a handler slot, so consecutive handlers do not deepen
		// ScopeStack.
		unit.ScopeStack.Pop();
		ExpressionSlot ck = new ExpressionSlot();
		ck.StartOffset = TryExceptBlock;
		unit.ScopeStack.Push(ck);

		TypeReference t = TypeMapper.ResolveType(unit, type.ArgName);

		// The counter gives each typed handler its own variable: the first handler of type E
		// becomes catch(E ex1) {, and ex1 is what a bare raise rethrows inside it.
		exceptionCount++;
		string s;
		s = unit.Indent + "catch(" + t.TypeName + " ex" + exceptionCount + ") {";
		exceptionName = "ex" + exceptionCount;
		exceptionNames.Push(exceptionName);
		unit.EmitStatement(s);
		unit.IncreaseIndent();
	}

	public void EndCatch()
	{
		unit.DecreaseIndent();
		string s = unit.Indent + "}";
		unit.EmitStatement(s);
		// Restores exceptionName to the enclosing handler's name, or to null once no handler is
		// open.
		if (exceptionNames != null && exceptionNames.Count > 0)
		{
			exceptionNames.Pop();
			exceptionName = exceptionNames.Count > 0 ? (string)exceptionNames.Peek() : null;
			return;
		}

		exceptionName = null;
	}

	public void BeginCatchOnVariable(ParameterSpec variable, ParameterSpec type)
	{
		unit.ScopeStack.Pop();
		ExpressionSlot ck = new ExpressionSlot();
		ck.StartOffset = TryExceptBlock;
		unit.ScopeStack.Push(ck);

		MemberDefinition msg = unit.Symbols.FindInScope(variable.ArgName);
		string t = variable.ArgName;

		// A declared variable contributes its symbol name; an undeclared one is used as written.
		if (msg != null)
		{
			t = msg.name;
		}

		TypeReference tl = TypeMapper.ResolveType(unit, type.ArgName);

		string s;
		s = unit.Indent + "catch(" + tl.TypeName + " " + t + ") {";
		exceptionName = t;
		exceptionNames.Push(exceptionName);
		unit.EmitStatement(s);
		unit.IncreaseIndent();
	}

	public void BeginCatchAll()
	{
		unit.ScopeStack.Pop();
		ExpressionSlot ck = new ExpressionSlot();
		ck.StartOffset = CatchAllBlock;
		unit.ScopeStack.Push(ck);

		string s = unit.Indent + "catch {";
		exceptionName = "";
		exceptionNames.Push(exceptionName);
		unit.EmitStatement(s);
		unit.IncreaseIndent();
	}

	public void EndExceptBlock()
	{
		ExpressionSlot ck = (ExpressionSlot)unit.ScopeStack.Pop();

		// Only a guard slot needs work: its name entry and the slot below it are popped and the
		// block is closed. Any other slot is just discarded.
		if (ck.StartOffset == TryFinallyBlock)
		{
			exceptionNames.Pop();
			exceptionName = exceptionNames.Count > 0 ? (string)exceptionNames.Peek() : null;
			unit.ScopeStack.Pop();
			unit.DecreaseIndent();
			unit.EmitStatement(unit.Indent + "}");
		}
	}

	public void EndTryBlock()
	{
		unit.DecreaseIndent();
		unit.ScopeStack.Pop();
		unit.EmitStatement(unit.Indent + "}");
	}

	public void BeginFinally()
	{
		unit.DecreaseIndent();
		// Closes the current block and opens finally on the same line, without touching
		// ScopeStack.
		unit.EmitStatement(unit.Indent + "} finally {");
		unit.IncreaseIndent();
	}

	/// <summary>
	/// A raise without a value rethrows the current handler variable, or the caught exception in a
	/// handler without one, or throws a new Exception outside any handler.
	/// </summary>
	public void WriteThrow(bool hasValue)
	{
		ExprNode t;
		string s;

		if (hasValue)
		{
			t = unit.Options.DetachFromEnd(1);
			s = unit.Indent + "throw " + t.GetText();
			s += ";";
			unit.EmitStatement(s);
			return;
		}

		s = unit.Indent + "throw ";
		// TrimEnd drops the trailing space when the name is empty, so a handler without a variable
		// gives throw;, ex1 gives throw ex1;, and with no handler open the result is throw new
		// Exception();.
		if (exceptionName != null)
		{
			s = (s + exceptionName).TrimEnd();
			s += ";";
		}
		else
		{
			s += "new Exception();";
		}

		unit.EmitStatement(s);
	}

	public void WriteGoto(string label)
	{
		unit.ReportWarning("Unsupported statement: 'Goto'");
		// The goto is still emitted, with a trailing comment, alongside the warning.
		string statement = unit.Indent + "goto " + label + "; // Unsupport goto ";
		unit.EmitStatement(statement);
	}

	public void WriteSimpleAssignment(ParameterSpec target, ParameterSpec value)
	{
		// Uses both names as given, without consulting the Options stack or the symbol table.
		string command = target.ArgName + " = " + value.ArgName + ";";
		unit.EmitStatement(unit.Indent + command);
	}

	public void MarkInheritedCall()
	{
		MemberDefinition msg = unit.Symbols.currentScope;
		// Marks a constructor's writer as having a base call and arms awaitingInitializer for the
		// next expression statement to consume.
		if (msg != null && msg.writer != null && msg.writer.generatorKind == ConstructorKind)
		{
			msg.writer.hasBaseCall = true;
		}

		awaitingInitializer = true;
	}

	/// <summary>
	/// In constructors the inherited call is implied, so any stored initializer is dropped;
	/// otherwise an unsupported comment is emitted.
	/// </summary>
	public void WriteInheritedCall(bool hasCall)
	{
		awaitingInitializer = false;
		MemberDefinition msg = unit.Symbols.currentScope;
		// Constructor detection here uses isConstructor, whereas the other constructor checks
		// compare generatorKind with ConstructorKind.
		if (msg != null && msg.isConstructor)
		{
			msg.writer.hasBaseCall = true;
			msg.writer.baseCallTarget = null;
			return;
		}

		string statement = unit.Indent;
		statement += "// Unsupported statement: 'Inherited' ";
		if (hasCall)
		{
			// Outside a constructor, the called expression, if any, is popped and kept only as
			// text inside the comment.
			ExprNode t = unit.Options.DetachFromEnd(1);
			statement += t.GetText();
		}

		unit.ReportWarning("Unsupported statement: 'Inherited'");
		unit.EmitStatement(statement);
	}

	public void WriteArrayLiteral()
	{
		int n = unit.Options.PopArgCount();

		TypeReference elementType = null;
		string dt = null;
		ExprNode t = null;
		string items;

		// A single element sets the element type. A folded range element becomes its two bounds,
		// so 1 .. 3 yields new T[] {1 , 3}, pushed together with both bounds.
		if (n == 1)
		{
			t = unit.Options.DetachFromEnd(1);
			elementType = t.GetTypeInfo();
			items = t.GetText();
			dt = TextFormatHelper.GetCSharpTypeName(elementType);

			if (t.owner != null)
			{
				items = items + " , " + t.owner.GetText();
				unit.Options.PushNamed("new " + dt + "[] {" + items + "}", t.GetText(), t.owner.GetText());
				return;
			}
			unit.Options.PushName("new " + dt + "[] {" + items + "}");
			return;
		}

		// The element type is read from the last node before CombineArgs(n) reduces the n elements
		// to one node, whose text goes between the braces.
		t = unit.Options.lastNode;
		elementType = t.GetTypeInfo();
		dt = TextFormatHelper.GetCSharpTypeName(elementType);
		unit.Options.CombineArgs(n);
		t = unit.Options.DetachFromEnd(1);

		unit.Options.PushName("new " + dt + "[] {" + t.GetText() + "}");
	}

	public void WriteSetLiteral()
	{
		// Combines the counted elements into one node and wraps its text in braces; the two
		// braced-set writers below do the same, and one of them adds a trailing space.
		int n = unit.Options.PopArgCount();
		unit.Options.CombineArgs(n);
		ExprNode t = unit.Options.DetachFromEnd(1);
		unit.Options.PushName("{" + t.GetText() + "}");
	}

	public void WriteEmptySet()
	{
		unit.Options.PushName("{}");
	}

	public void WriteBracedSet()
	{
		int n = unit.Options.PopArgCount();
		unit.Options.CombineArgs(n);
		ExprNode t = unit.Options.DetachFromEnd(1);
		unit.Options.PushName("{" + t.GetText() + "}");
	}

	public void WriteBracedSetWithSpace()
	{
		int n = unit.Options.PopArgCount();
		unit.Options.CombineArgs(n);
		ExprNode t = unit.Options.DetachFromEnd(1);
		unit.Options.PushName("{" + t.GetText() + "} ");
	}

	public void WriteLabel(ParameterSpec label)
	{
		// Written without any indent.
		unit.EmitStatement(label.ArgName + ":");
	}

	public void DiscardTopValue()
	{
		// Pushes an empty node; nothing is removed from the stack.
		unit.Options.PushEmpty();
	}

	public void EmitNoOp()
	{
		// Takes the unit's pending body text and discards it; EmitNoOpAlternate does the same.
		unit.TakeBody();
	}

	public void EmitNoOpAlternate()
	{
		unit.TakeBody();
	}

	public ParameterSpec BuildAssignmentNode(ParameterSpec target)
	{
		ParameterSpec t = new ParameterSpec();
		// Returns an assignment fragment with no semicolon, built from the target name and the
		// popped value: x and 5 give x = 5.
		t.ArgName = target.ArgName + " = ";
		ExprNode node = unit.Options.DetachFromEnd(1);
		t.ArgName += node.GetText();
		return t;
	}

	public ParameterSpec BuildCommaList(ParameterSpec first, ParameterSpec second)
	{
		ParameterSpec t = new ParameterSpec();
		t.ArgName = first.ArgName + ", ";
		t.ArgName += second.ArgName;
		return t;
	}

	public ParameterSpec BuildArgumentList(ParameterSpec previous)
	{
		ParameterSpec t = new ParameterSpec();
		ExprNode node = unit.Options.DetachFromEnd(1);

		// A null previous starts a new list; otherwise the popped node is appended after a comma,
		// so previous a and node b give a, b.
		if (previous != null)
		{
			t.ArgName = previous.ArgName + ", " + node.GetText();
		}
		else
		{
			t.ArgName = node.GetText();
		}

		return t;
	}

	public ParameterSpec BuildParenthesized(ParameterSpec inner)
	{
		ParameterSpec t = new ParameterSpec();
		t.ArgName = "(" + inner.ArgName + ")";
		return t;
	}

	public ParameterSpec BuildConcatenation(ParameterSpec first, ParameterSpec second)
	{
		ParameterSpec t = new ParameterSpec();
		t.ArgName = first.ArgName;
		// Joins with no separator; a null or nameless second part leaves first unchanged.
		if ((second != null) && (second.ArgName != null))
		{
			t.ArgName += second.ArgName;
		}

		return t;
	}

	public ParameterSpec BuildLabelNode(ParameterSpec label)
	{
		ParameterSpec t = new ParameterSpec();
		t.ArgName = label.ArgName + ":";
		return t;
	}

	public void WriteAttributeBlock(ParameterSpec first, ParameterSpec second, ParameterSpec third)
	{
		string comment = unit.TakeBody();
		// Joins up to three parts with spaces and skips missing ones, so Serializable alone gives
		// [Serializable].
		string mmm = "[" + first.ArgName;

		if ((second != null) && (second.ArgName != null))
		{
			mmm += " " + second.ArgName;
		}

		if ((third != null) && (third.ArgName != null))
		{
			mmm += " " + third.ArgName;
		}

		mmm += "]";
		// The marker prefix is replaced by the real indent when ApplyMainBody re-emits the body;
		// any pending body text is moved ahead of the attribute.
		mmm = "P_A_N_X_I_N " + mmm + "\r\n";
		if (comment != null)
		{
			mmm = comment + mmm;
		}

		MemberDefinition msg = unit.Symbols.currentScope;
		// Goes to the body when the current member has a writer, and to the prologue otherwise;
		// with no current scope the text is dropped.
		if (msg != null)
		{
			if (msg.writer != null)
			{
				unit.AppendBody(mmm);
				return;
			}
			unit.AppendPrologue(mmm);
		}
	}
}
