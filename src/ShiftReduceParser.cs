/*
 * Runs a table-driven shift-reduce parser whose tables and symbol codes sit in static arrays and
 * fields, and calls semantic actions on each reduction. The constructor resets the error state,
 * hands the source unit to Initialize, wraps itself in an IncludeManager that supplies tokens, and
 * runs Parse to the end before returning. Parse keeps parallel state and value stacks and reads
 * one lookahead token at a time through ReadLookahead. It shifts or reduces from the tables, and
 * after a syntax error it pops to a state that can shift the error token. Each reduction passes
 * the rule number and value stack to PerformAction, which dispatches to Actions and
 * Scanner.Resources.
 */
using System;
using System.IO;
using System.Windows.Forms;

public partial class ShiftReduceParser : ParserBase
{
  /// <summary>
  /// Flat list of pairs. A pair (-1, state) opens the block for that state, and the pairs that
  /// follow map a lookahead token to an action until a pair with a negative token ends the block.
  /// </summary>
  public static int[] ExceptionActions;
  /// <summary>
  /// Indexed by ShiftIndex[state] plus the token, or by GotoIndex[lhs] plus a state; the entry is a
  /// new state, and is accepted only when CheckTable confirms it.
  /// </summary>
  public static int[] ParseTable;
  /// <summary>
  /// Per-state base offset into ParseTable for shifts; a value at or below ReduceThreshold means
  /// the state has no shift entries and goes straight to its default action.
  /// </summary>
  public static int[] ShiftIndex;
  public static int[] GotoIndex;
  /// <summary>
  /// Rule number to the left-hand-side symbol; used in PerformAction's caller to pick the goto row.
  /// </summary>
  public static int[] RuleLhs;
  /// <summary>
  /// Number of right-hand-side symbols per rule, popped from both stacks on reduction.
  /// </summary>
  public static int[] RuleLength;
  /// <summary>
  /// Indexed by a state taken from ParseTable: holds the token that shifts into that state, or the
  /// negated left-hand symbol for goto entries.
  /// </summary>
  public static int[] CheckTable;
  /// <summary>
  /// Per-state action used when no shift matches: 0 means syntax error, -2 means look the state up
  /// in ExceptionActions, and any other value is the rule to reduce.
  /// </summary>
  public static int[] DefaultActions;
  /// <summary>
  /// Of these codes, the actions below read only SymbolCode08, 28, 43 and 65, as arguments to the
  /// member-declaration actions.
  /// </summary>
  public static int SymbolCode01;
  public static int SymbolCode02;
  public static int SymbolCode03;
  public static int SymbolCode04;
  public static int SymbolCode05;
  public static int SymbolCode06;
  public static int SymbolCode07;
  public static int SymbolCode08;
  public static int SymbolCode09;
  public static int SymbolCode10;
  public static int SymbolCode11;
  public static int SymbolCode12;
  public static int SymbolCode13;
  public static int SymbolCode14;
  public static int SymbolCode15;
  public static int SymbolCode16;
  public static int SymbolCode17;
  public static int SymbolCode18;
  public static int SymbolCode19;
  public static int SymbolCode20;
  public static int SymbolCode21;
  public static int SymbolCode22;
  public static int SymbolCode23;
  public static int SymbolCode24;
  public static int SymbolCode25;
  public static int SymbolCode26;
  public static int SymbolCode27;
  public static int SymbolCode28;
  public static int SymbolCode29;
  public static int SymbolCode30;
  public static int SymbolCode31;
  public static int SymbolCode32;
  public static int SymbolCode33;
  public static int SymbolCode34;
  public static int SymbolCode35;
  public static int SymbolCode36;
  public static int SymbolCode37;
  public static int SymbolCode38;
  public static int SymbolCode39;
  public static int SymbolCode40;
  public static int SymbolCode41;
  public static int SymbolCode42;
  public static int SymbolCode43;
  public static int SymbolCode44;
  public static int SymbolCode45;
  public static int SymbolCode46;
  public static int SymbolCode47;
  public static int SymbolCode48;
  public static int SymbolCode49;
  public static int SymbolCode50;
  public static int SymbolCode51;
  public static int SymbolCode52;
  public static int SymbolCode53;
  public static int SymbolCode54;
  public static int SymbolCode55;
  public static int SymbolCode56;
  public static int SymbolCode57;
  public static int SymbolCode58;
  public static int SymbolCode59;
  public static int SymbolCode60;
  public static int SymbolCode61;
  public static int SymbolCode62;
  public static int SymbolCode63;
  public static int SymbolCode64;
  public static int SymbolCode65;
  public static int SymbolCode66;
  public static int SymbolCode67;
  public static int SymbolCode68;
  public static int SymbolCode69;
  public static int SymbolCode70;
  public static int SymbolCode71;
  public static int SymbolCode72;
  public static int SymbolCode73;
  public static int SymbolCode74;
  public static int SymbolCode75;
  public static int SymbolCode76;
  public static int SymbolCode77;
  public static int SymbolCode78;
  public static int SymbolCode79;
  public static int SymbolCode80;
  public static int SymbolCode81;
  public static int SymbolCode82;
  public static int SymbolCode83;
  public static int SymbolCode84;
  public static int SymbolCode85;
  public static int SymbolCode86;
  public static int SymbolCode87;
  public static int SymbolCode88;
  public static int SymbolCode89;
  public static int SymbolCode90;
  public static int SymbolCode91;
  public static int SymbolCode92;
  public static int SymbolCode93;
  public static int SymbolCode94;
  public static int SymbolCode95;
  public static int SymbolCode96;
  public static int SymbolCode97;
  public static int SymbolCode98;
  public static int SymbolCode99;
  public static int SymbolCode100;
  public static int SymbolCode101;
  public static int SymbolCode102;
  public static int SymbolCode103;
  public static int SymbolCode104;
  public static int SymbolCode105;
  public static int SymbolCode106;
  public static int SymbolCode107;
  public static int SymbolCode108;
  public static int SymbolCode109;
  public static int SymbolCode110;
  public static int SymbolCode111;
  public static int SymbolCode112;
  public static int SymbolCode113;
  public static int SymbolCode114;
  public static int SymbolCode115;
  public static int SymbolCode116;
  public static int SymbolCode117;
  public static int SymbolCode118;
  public static int SymbolCode119;
  public static int SymbolCode120;
  public static int SymbolCode121;
  public static int SymbolCode122;
  public static int SymbolCode123;
  public static int SymbolCode124;
  /// <summary>
  /// Token code shifted during error recovery; CheckTable is compared against it directly.
  /// </summary>
  public static int ErrorToken;
  public static int SymbolCode126;
  /// <summary>
  /// Upper bound on indexes into ParseTable; computed indexes at or beyond it are treated as a
  /// miss.
  /// </summary>
  public static int TableSize;
  /// <summary>
  /// Capacity of both the state stack and the value stack.
  /// </summary>
  public static int StackDepth;
  public static int SymbolCode129;
  public static int ReduceThreshold;
  public static int SymbolCode131;
  public static int SymbolCode132;
  public static int SymbolCode133;
  public static int SymbolCode134;
  public static int SymbolCode135;
  public static int SymbolCode136;

  /// <summary>
  /// -1 means no token is held; ReadLookahead fills it and a shift sets it back to -1.
  /// </summary>
  private int lookahead = -1;
  /// <summary>
  /// Set to 3 on a syntax error and decremented on each shift; while it is above zero, further
  /// errors are not counted and tokens are discarded instead.
  /// </summary>
  private int errorFlag = 0;
  /// <summary>
  /// Counts distinct syntax errors, raised only when errorFlag was 0.
  /// </summary>
  private int errorCount = 0;

  public ShiftReduceParser(SourceUnit unit) : base()
  {
    // Value is the value pushed with each new state, so it must exist before the first push.
    this.Value = new ParameterSpec();
    base.TokenValue = new ParameterSpec();

    errorFlag = 0;
    errorCount = 0;
    lookahead = -1;
    Scanner = unit;
    this.Initialize(unit);

    // Parsing runs entirely inside the constructor; the result code from Parse is not kept.
    IncludeManager lexer = new IncludeManager(this);
    this.Parse(lexer);
  }

  private void ReadLookahead(IncludeManager lexer)
  {
    // Fetches a token only when none is held, so repeated calls between shifts return the same
    // lookahead.
    if (lookahead < 0)
    {
      lookahead = lexer.NextToken();
      if (lookahead < 0)
      {
        // A negative token from the lexer becomes 0, which Parse treats as end of input during
        // error recovery.
        lookahead = 0;
      }
    }
  }

  /// <summary>
  /// Returns 0 when an ExceptionActions entry accepts and 1 on stack overflow or an error that
  /// cannot be recovered; otherwise it loops.
  /// </summary>
  private int Parse(IncludeManager lexer)
  {
    int index = 0;
    int stateTop = -1;
    int valueTop = -1;
    // Value-stack index of the last right-hand-side symbol, saved before popping so PerformAction
    // can still read the popped values.
    int reduceTop = 0;
    int action;
    int rule;
    int gotoIndex;
    int state = 0;

    int[] stateStack = new int[StackDepth];

    ParameterSpec[] valueStack = new ParameterSpec[StackDepth];

    while (true)
    {
      try
      {
        // stateTop is raised before the check, so with StackDepth 200 the push at index 200 fails.
        if ((stateTop = stateTop + 1) > StackDepth - 1)
        {
          this.ReportError("pcyacc internal stack overflow", "", lexer);
          return 1;
        }
        stateStack[stateTop] = state;
        valueTop++;
        // Clone is only called on a non-null Value; null is pushed as it is.
        if (this.Value == null)
        {
          valueStack[valueTop] = this.Value;
        }
        else
        {
          valueStack[valueTop] = (ParameterSpec)this.Value.Clone();
        }

        bool shifted = false;
        while (true)
        {
          // Try a shift first: the state's base plus the token indexes ParseTable.
          action = ShiftIndex[state];
          if (action > ReduceThreshold)
          {
            ReadLookahead(lexer);
            // For example, a base of 40 and lookahead 7 give index 47, which must fall within
            // 0..TableSize-1 before it is used.
            action = action + lookahead;
            if (action >= 0 && action < TableSize)
            {
              action = ParseTable[action];
              // The candidate state is used only if it is entered on this very token; otherwise
              // control falls through to the default action.
              if (CheckTable[action] == lookahead)
              {
                // Consuming the token here makes the next ReadLookahead fetch a new one.
                lookahead = -1;
                if (base.TokenValue == null)
                {
                  this.Value = base.TokenValue;
                }
                else
                {
                  this.Value = (ParameterSpec)base.TokenValue.Clone();
                }
                // shifted makes the outer loop push this state and the token's value on the next
                // pass.
                state = action;
                if (errorFlag > 0)
                {
                  errorFlag--;
                }
                shifted = true;
                break;
              }
            }
          }
          if ((action = DefaultActions[state]) == -2)
          {
            ReadLookahead(lexer);
            index = 0;
            // Skips pairs until it reaches the (-1, state) header for the current state; the table
            // is expected to have one for every state whose default is -2.
            while (ExceptionActions[index] != -1 || ExceptionActions[index + 1] != state)
            {
              index += 2;
            }
            // Index moves forward before each test, so the header pair is never itself read as a
            // token entry; the scan stops at a matching token or at the block's negative
            // terminator.
            while (ExceptionActions[index = index + 2] >= 0)
            {
              if (ExceptionActions[index] == lookahead)
              {
                break;
              }
            }
            // A negative action in the matched or terminating pair accepts the input.
            if ((action = ExceptionActions[index + 1]) < 0)
            {
              return 0;
            }
          }
          if (action != 0)
          {
            break;
          }
          // A fresh error (errorFlag 0, 1 or 2) triggers recovery; at 3 the parser instead drops
          // the lookahead and tries again.
          if (errorFlag < 3)
          {
            if (errorFlag == 0)
            {
              errorCount++;
            }
            errorFlag = 3;
            while (stateTop >= 0)
            {
              // Walks down the state stack looking for a state with a shift on ErrorToken, popping
              // both stacks in step for each state that has none.
              action = ShiftIndex[stateStack[stateTop]] + ErrorToken;
              if (action >= 0 && action < TableSize && CheckTable[ParseTable[action]] == ErrorToken)
              {
                state = ParseTable[action];
                shifted = true;
                break;
              }
              stateTop--;
              valueTop--;
            }
            // An empty stack with no error shift ends the parse with failure.
            if (!shifted)
            {
              return 1;
            }
            break;
          }
          // Already in recovery and at end of input, so no token remains to discard.
          if (lookahead == 0)
          {
            return 1;
          }
          lookahead = -1;
        }
        if (shifted)
        {
          continue;
        }

        // For a three-symbol rule with stateTop 10 and valueTop 10, both drop to 7, and reduceTop
        // keeps 10 for the action.
        stateTop -= RuleLength[action];
        reduceTop = valueTop;
        valueTop -= RuleLength[action];
        // The reduced symbol's value defaults to the first right-hand-side value, at valueTop + 1
        // after popping.
        if (valueStack[valueTop + 1] == null)
        {
          this.Value = valueStack[valueTop + 1];
        }
        else
        {
          this.Value = (ParameterSpec)valueStack[valueTop + 1].Clone();
        }
        rule = action;
        action = RuleLhs[action];
        // Goto lookup: the left symbol's base plus the state now on top, plus one.
        gotoIndex = GotoIndex[action] + stateStack[stateTop] + 1;
        // When the index is out of range or CheckTable does not hold the negated left symbol, the
        // row's default goto at GotoIndex[lhs] is used.
        if (gotoIndex >= TableSize || CheckTable[state = ParseTable[gotoIndex]] != -action)
        {
          state = ParseTable[GotoIndex[action]];
        }
        // Runs after the goto state is chosen but before it is pushed, so any change an action
        // makes to this.Value is what gets pushed.
        PerformAction(rule, valueStack, reduceTop);
      }
      catch (System.Exception ex)
      {
        // The message goes to the scanner, and the outer loop carries on from its push step with
        // whatever state and stack tops were set when the exception was thrown.
        Scanner.ReportError(ex.Message);
      }
    }
  }

  /// <summary>
  /// values[top] is the last right-hand-side value of the rule and values[top - k] the one k places
  /// before it; rules with no case do nothing beyond the default value and goto.
  /// </summary>
  private void PerformAction(int rule, ParameterSpec[] values, int top)
  {
    // Pass 1 (variable pass). Each case is annotated S=N on its production in tools/delphi.y.
    // Identifier lists: PushArgCount(0) starts a list (stores a count of 1), and
    // PushArgCount(PopArgCount()) counts one more item.
    switch (rule)
    {
      case 1:
        base.Actions.EndSymbolTable(); break;
      // File headers: each returns to the root scope that pass 0 created.
      case 7:
        base.Actions.CloseNamedUnit(values[top - 1]); break;
      case 14:
        base.Actions.CloseNamedBody(values[top - 1]); break;
      case 34:
        base.Actions.CloseNamedScope(values[top - 2]); break;
      case 35:
        base.Actions.CloseNamedScope(values[top - 1]); break;
      case 58:
        base.Actions.CloseNamedRegion(values[top - 1]); break;
      // Constants: IDENT = value (no type) and IDENT : type = value (pops the type).
      case 95:
        base.Actions.AssignValue(values[top - 2], false); break;
      case 111:
        base.Actions.DiscardBlock(); break;
      case 112:
        base.Actions.DiscardBlock(); break;
      case 115:
        base.Actions.AssignValue(values[top - 2], false); break;
      case 116:
        // In the five-symbol form the identifier sits at top - 4, two places further back than in
        // the three-symbol form handled by 115.
        base.Actions.AssignValue(values[top - 4], true); break;
      case 134:
        // Passes on the last value rather than the first-symbol default set before the action ran.
        this.Value = values[top];
        break;
      case 135:
        this.Value = values[top];
        break;
      case 169:
        // parseMode is set to -1 before the type declaration is finished.
        base.Actions.parseMode = -1;
        base.Actions.FinishStatement(); break;
      case 170:
        base.Actions.ClearPendingStack(values[top - 1]); break;
      case 178:
        base.Actions.FinishLookup(); break;
      case 179:
        base.Actions.PushSymbolByName(values[top].ArgName); break;
      case 180:
        base.Actions.PushSymbolByName("Integer"); break;
      case 181:
        base.Actions.BeginEnum(); break;
      case 182:
        base.Actions.BeginEnumAt(values[top - 1]); break;
      case 183:
        base.Actions.FinishSetType(); break;
      case 185:
        Scanner.Resources.PushArgCount(0); break;
      case 186:
        Scanner.Resources.PushArgCount(Scanner.Resources.PopArgCount()); break;
      case 187:
        base.Actions.RegisterScopeName(values[top]); break;
      case 189:
        base.Actions.RegisterScopeName(values[top - 2]); break;
      case 190:
        base.Actions.MarkRoutineStatic(); break;
      case 197:
        base.Actions.FinishArrayType(true); break;
      case 198:
        base.Actions.FinishArrayType(false); break;
      // Array index types are counted on argumentCounter, which FinishArrayType(true) pops.
      case 200:
        base.Actions.argumentCounter.PushArgCount(0); break;
      case 201:
        base.Actions.argumentCounter.PushArgCount(base.Actions.argumentCounter.PopArgCount()); break;
      case 202:
        base.Actions.BeginRecordType(); break;
      case 203:
        base.Actions.CloseAnonymousRecord(); break;
      case 212:
        base.Actions.DeclareMembers(); break;
      case 213:
        Scanner.Resources.PushArgCount(0); break;
      case 214:
        Scanner.Resources.PushArgCount(Scanner.Resources.PopArgCount()); break;
      case 215:
        base.Actions.RegisterScopeName(values[top]); break;
      case 229:
        base.Actions.FinishProcedureType(); break;
      case 230:
        base.Actions.PushSymbolByName("file"); break;
      case 231:
        base.Actions.PushSymbolByName("File"); break;
      case 232:
        base.Actions.PushSymbolWithCount("string", 1); break;
      case 242:
        base.Actions.AddAnonymousSymbol(false); break;
      case 243:
        base.Actions.AddAnonymousSymbol(true); break;
      case 249:
        base.Actions.parseMode = 1; break;
      case 259:
        base.Actions.AddBaseTypes(); break;
      case 260:
        // A single identifier is registered and counted as a one-item list.
        base.Actions.RegisterScopeName(values[top]);
        Scanner.Resources.PushArgCount(0); break;
      case 261:
        base.Actions.DeclareMembers(); break;
      case 262:
        Scanner.Resources.PushArgCount(0); break;
      case 263:
        Scanner.Resources.PushArgCount(Scanner.Resources.PopArgCount()); break;
      case 264:
        base.Actions.RegisterScopeName(values[top]); break;
      case 265:
        base.Actions.DiscardBlock(); break;
      case 272:
        base.Actions.BeginParse(values[top], false); break;
      case 275:
        base.Actions.BeginParse(values[top], false); break;
      case 284:
        base.Actions.parseMode = 1; break;
      case 285:
        base.Actions.parseMode = 1; break;
      case 288:
        base.Actions.AddBaseTypes(); break;
      case 290:
        Scanner.Resources.PushArgCount(0); break;
      case 291:
        Scanner.Resources.PushArgCount(Scanner.Resources.PopArgCount()); break;
      case 307:
        base.Actions.EnableStaticMembers(); break;
      case 308:
        base.Actions.DeclareMembers(); break;
      case 309:
        Scanner.Resources.PushArgCount(0); break;
      case 310:
        Scanner.Resources.PushArgCount(Scanner.Resources.PopArgCount()); break;
      case 311:
        base.Actions.RegisterScopeName(values[top]); break;
      case 313:
        base.Actions.DiscardBlock(); break;
      case 314:
        base.Actions.DiscardBlock(); break;
      case 315:
        base.Actions.DiscardBlock(); break;
      case 316:
        base.Actions.DiscardBlock(); break;
      case 318:
        base.Actions.DiscardBlock(); break;
      case 319:
        base.Actions.DiscardBlock(); break;
      case 354:
        // BeginProperty takes back the one identifier registered just before it.
        base.Actions.RegisterScopeName(values[top]);
        base.Actions.BeginProperty(); break;
      case 357:
        base.Actions.EndProperty(); break;
      case 358:
        base.Actions.EndProperty(); break;
      case 366:
        base.Actions.AddPropertyParameters(); break;
      case 370:
        Scanner.Resources.PushArgCount(0); break;
      case 371:
        Scanner.Resources.PushArgCount(Scanner.Resources.PopArgCount()); break;
      case 372:
        base.Actions.RegisterScopeName(values[top]); break;
      case 403:
        base.Actions.parseMode = 2; break;
      case 405:
        // The parent registered by 409 is counted as a one-item list, then bound.
        Scanner.Resources.PushArgCount(0);
        base.Actions.AddBaseTypes(); break;
      case 408:
        base.Actions.parseMode = 2; break;
      case 409:
        base.Actions.RegisterScopeName(values[top]); break;
      case 415:
        base.Actions.DiscardBlock(); break;
      case 416:
        base.Actions.DiscardBlock(); break;
      case 418:
        base.Actions.DiscardBlock(); break;
      case 419:
        base.Actions.DiscardBlock(); break;
      case 422:
        // Same call as rule 198, with false.
        base.Actions.AliasSymbol(values[top - 3], values[top - 1]); break;
      case 423:
        base.Actions.AliasSymbol(values[top - 3], values[top - 1]); break;
      case 430:
        base.Actions.BindEnumOrVars(); break;
      case 432:
        Scanner.Resources.PushArgCount(0); break;
      case 433:
        Scanner.Resources.PushArgCount(Scanner.Resources.PopArgCount()); break;
      case 434:
        base.Actions.RegisterScopeName(values[top]); break;
      case 442:
        base.Actions.ClosePendingBlock(); break;
      case 443:
        base.Actions.ClosePendingBlock(); break;
      case 450:
        base.Actions.ClosePendingBlock(); break;
      case 451:
        base.Actions.ClosePendingBlock(); break;
      case 456:
        base.Actions.BeginParse(values[top], false); break;
      case 458:
        base.Actions.BeginParse(values[top], true); break;
      case 459:
        base.Actions.SetResultValue(); break;
      case 460:
        base.Actions.SetResultValue(); break;
      // Parameter groups: typed (pops the type), untyped (empty type); var and out give
      // argKind 1.
      case 505:
        base.Actions.DeclareMembersByKind(SymbolCode28); break;
      case 506:
        base.Actions.DeclareMemberList(SymbolCode65); break;
      case 507:
        base.Actions.DeclareMemberList(SymbolCode43); break;
      case 508:
        base.Actions.DeclareUntypedMemberList(SymbolCode65); break;
      case 509:
        base.Actions.DeclareUntypedMemberList(SymbolCode43); break;
      case 512:
        base.Actions.DeclareUntypedMemberList(SymbolCode08); break;
      case 513:
        base.Actions.DeclareMembersByKind(SymbolCode08); break;
      case 517:
        // this.Value already holds the default result, so the flag is set on the entry pushed for
        // this rule's left side.
        this.Value.IsInput = true; break;
      case 518:
        this.Value.IsInput = false; break;
      case 519:
        Scanner.Resources.PushArgCount(0); break;
      case 520:
        Scanner.Resources.PushArgCount(Scanner.Resources.PopArgCount()); break;
      case 521:
        base.Actions.RegisterScopeName(values[top]); break;
      case 522:
        base.Actions.PushSymbolByName(values[top].ArgName); break;
      case 525:
        base.Actions.FinishArrayType(false); break;
      case 526:
        base.Actions.PushArrayOfConst(); break;
      case 587:
        base.Actions.PopValue(); break;
      case 588:
        base.Actions.BindEnumOrVars(); break;
      case 589:
        base.Actions.PushSymbolByName(values[top].ArgName); break;
      case 590:
        // Like rule 260, registers the identifier and starts a list count of 1.
        base.Actions.RegisterScopeName(values[top]);
        Scanner.Resources.PushArgCount(0);
        break;
    }
  }

  /// <summary>
  /// Prints message and detail joined with no separator; the lexer argument is not read.
  /// </summary>
  public void ReportError(string message, string detail, IncludeManager lexer)
  {
    Console.WriteLine(message + detail);
  }

}
