public partial class CodeParser : ParserBase {
    /// <summary>
    /// Holds (token, rule) pairs grouped by state: a group starts with the pair (-1, state), then
    /// lists (token, rule) pairs, and ends with a pair whose token is negative and whose rule is
    /// the fallback; Parse scans it when DefaultAction is -2.
    /// </summary>
    public static int[] ReduceLookup;
    /// <summary>
    /// Target states, reached by ActionBase[state] + token for shifts and by GotoBase[symbol] +
    /// state + 1 for gotos; each target is also used as the index into CheckTable to confirm the
    /// entry.
    /// </summary>
    public static int[] NextState;
    /// <summary>
    /// Per-state base offset for shift lookups; only values above ShiftThreshold mean the state has
    /// shift entries, and RecoverFromError adds ErrorSymbol to it.
    /// </summary>
    public static int[] ActionBase;
    /// <summary>
    /// Per-nonterminal base into NextState; GotoBase[symbol] itself indexes the fallback goto used
    /// when the checked entry does not match.
    /// </summary>
    public static int[] GotoBase;
    /// <summary>
    /// The nonterminal each rule reduces to, used to pick the goto row after a reduction.
    /// </summary>
    public static int[] RuleSymbol;
    /// <summary>
    /// How many state and value stack entries a reduction by each rule pops.
    /// </summary>
    public static int[] RuleLength;
    /// <summary>
    /// Indexed by target state, not by table position: it gives the token that shifts into that
    /// state, or the negated nonterminal number for goto states, which is why gotos compare against
    /// -symbol.
    /// </summary>
    public static int[] CheckTable;
    /// <summary>
    /// Per-state default: 0 means syntax error, -2 means consult ReduceLookup with the lookahead,
    /// and any other value is the rule to reduce by.
    /// </summary>
    public static int[] DefaultAction;
    public static int ShiftCount;
    public static int ReduceCount;
    public static int AcceptState;
    public static int StartState;
    public static int TokenEnd;
    public static int ErrorTokenCount;
    public static int MaxStackDepth;
    public static int ConflictCount;
    public static int FinalState;
    public static int LastTerminal;
    public static int EndOfInput;
    public static int FirstNonterminal;
    public static int StartSymbol;
    public static int ProductionCount;
    public static int TerminalCount;
    public static int NonterminalCount;
    public static int StateCount;
    public static int RuleCount;
    public static int SymbolCount;
    public static int ActionCount;
    public static int GotoCount;
    public static int ErrorState;
    public static int RecoverState;
    public static int ParseSlot001;
    public static int ParseSlot002;
    public static int ParseSlot003;
    public static int ParseSlot004;
    public static int ParseSlot005;
    public static int ParseSlot006;
    public static int ParseSlot007;
    public static int ParseSlot008;
    public static int ParseSlot009;
    public static int ParseSlot010;
    public static int ParseSlot011;
    public static int ParseSlot012;
    public static int ParseSlot013;
    public static int ParseSlot014;
    public static int ParseSlot015;
    public static int ParseSlot016;
    public static int ParseSlot017;
    public static int ParseSlot018;
    public static int ParseSlot019;
    public static int ParseSlot020;
    public static int ParseSlot021;
    public static int ParseSlot022;
    public static int ParseSlot023;
    public static int ParseSlot024;
    public static int ParseSlot025;
    public static int ParseSlot026;
    public static int ParseSlot027;
    public static int ParseSlot028;
    public static int ParseSlot029;
    public static int ParseSlot030;
    public static int ParseSlot031;
    public static int ParseSlot032;
    public static int ParseSlot033;
    public static int ParseSlot034;
    public static int ParseSlot035;
    public static int ParseSlot036;
    public static int ParseSlot037;
    public static int ParseSlot038;
    public static int ParseSlot039;
    public static int ParseSlot040;
    public static int ParseSlot041;
    public static int ParseSlot042;
    public static int ParseSlot043;
    public static int ParseSlot044;
    public static int ParseSlot045;
    public static int ParseSlot046;
    public static int ParseSlot047;
    public static int ParseSlot048;
    public static int ParseSlot049;
    public static int ParseSlot050;
    public static int ParseSlot051;
    public static int ParseSlot052;
    public static int ParseSlot053;
    public static int ParseSlot054;
    public static int ParseSlot055;
    public static int ParseSlot056;
    public static int ParseSlot057;
    public static int ParseSlot058;
    public static int ParseSlot059;
    public static int ParseSlot060;
    public static int ParseSlot061;
    public static int ParseSlot062;
    public static int ParseSlot063;
    public static int ParseSlot064;
    public static int ParseSlot065;
    public static int ParseSlot066;
    public static int ParseSlot067;
    public static int ParseSlot068;
    public static int ParseSlot069;
    public static int ParseSlot070;
    public static int ParseSlot071;
    public static int ParseSlot072;
    public static int ParseSlot073;
    public static int ParseSlot074;
    public static int ParseSlot075;
    public static int ParseSlot076;
    public static int ParseSlot077;
    public static int ParseSlot078;
    public static int ParseSlot079;
    public static int ParseSlot080;
    public static int ParseSlot081;
    public static int ParseSlot082;
    public static int ParseSlot083;
    public static int ParseSlot084;
    public static int ParseSlot085;
    public static int ParseSlot086;
    public static int ParseSlot087;
    public static int ParseSlot088;
    public static int ParseSlot089;
    public static int ParseSlot090;
    public static int ParseSlot091;
    public static int ParseSlot092;
    public static int ParseSlot093;
    public static int ParseSlot094;
    public static int ParseSlot095;
    public static int ParseSlot096;
    public static int ParseSlot097;
    public static int ParseSlot098;
    public static int ParseSlot099;
    public static int ParseSlot100;
    public static int ParseSlot101;
    public static int ParseSlot102;
    public static int ParseSlot103;
    public static int ParseSlot104;
    /// <summary>
    /// Token number that RecoverFromError looks up in each state's action row to find a state that
    /// can shift an error.
    /// </summary>
    public static int ErrorSymbol;
    public static int ParseSlot106;
    /// <summary>
    /// Upper bound checked before reading NextState at a computed shift, recovery or goto index.
    /// </summary>
    public static int TableLength;
    /// <summary>
    /// Capacity of both the state stack and the value stack built in Parse.
    /// </summary>
    public static int StackSize;
    public static int ParseSlot109;
    /// <summary>
    /// States whose ActionBase is at or below this value skip the shift attempt and go straight to
    /// their default action.
    /// </summary>
    public static int ShiftThreshold;
    public static int ParseSlot111;
    public static int ParseSlot112;
    public static int ParseSlot113;
    public static int ParseSlot114;
    public static int ParseSlot115;
    public static int ParseSlot116;
    /// <summary>
    /// -1 means no token is buffered; 0 stands for end of input, because ReadLookahead maps any
    /// negative lexer result to 0.
    /// </summary>
    private int lookahead = -1;
    /// <summary>
    /// Set to 3 on a syntax error and lowered by one on each shift; it decides whether an error is
    /// counted, recovered from again, or handled by dropping the lookahead.
    /// </summary>
    private int errorFlag = 0;
    /// <summary>
    /// Counts only errors found while errorFlag is 0, so errors inside an unfinished recovery are
    /// not counted twice.
    /// </summary>
    private int errorCount = 0;
    /// <summary>
    /// Construction runs the entire parse: the semantic value holders are created, the scanner is
    /// stored and initialized, a lexer bound to this parser is built, and Parse is called, so the
    /// constructor returns only after input is accepted or parsing gives up.
    /// </summary>
    public CodeParser(SourceUnit unit) {
        // Parse clones base.Value on its first push and clones base.TokenValue on every shift, so
        // both start as real objects rather than null.
        base.Value = new ParameterSpec();
        base.TokenValue = new ParameterSpec();
        errorFlag = 0;
        errorCount = 0;
        lookahead = -1;
        Scanner = unit;
        Initialize(unit);
        DirectiveIncludeManager lexer = new DirectiveIncludeManager(this);
        // The 0 or 1 result of Parse is discarded here, so callers cannot read success or failure
        // from the constructor itself.
        this.Parse(lexer);
    }
    /// <summary>
    /// Reads a token only when none is buffered, so the shift check and the ReduceLookup scan in
    /// the same state see the same token.
    /// </summary>
    private void ReadLookahead(DirectiveIncludeManager lexer) {
        if (lookahead < 0) {
            lookahead = lexer.NextToken();
            if (lookahead < 0) {
                lookahead = 0;
            }
        }
    }
    /// <summary>
    /// Pops states until one has a valid action for ErrorSymbol, then puts that action's target in
    /// state while top still points at the found state; Parse pushes the target above it, and false
    /// means the stack emptied first.
    /// </summary>
    private bool RecoverFromError(int[] stateStack, ref int top, ref int valueTop, ref int state) {
        while (top >= 0) {
            // Uses the same offset-plus-check scheme as a normal shift, with ErrorSymbol standing
            // in for the lookahead.
            int index = ActionBase[stateStack[top]] + ErrorSymbol;
            if (index >= 0 && index < TableLength && CheckTable[NextState[index]] == ErrorSymbol) {
                state = NextState[index];
                return true;
            }
            // valueTop is lowered with top so each value stays paired with the state pushed beside
            // it.
            top--;
            valueTop--;
        }
        return false;
    }
    /// <summary>
    /// Table-driven LR loop: each outer pass pushes the current state and a copy of base.Value,
    /// then the inner loop picks shift, reduce, error recovery or accept; it returns 0 on accept
    /// and 1 on stack overflow or an unrecoverable error.
    /// </summary>
    private int Parse(DirectiveIncludeManager lexer) {
        int state = 0;
        // top and valueTop start at -1 so the first push lands at index 0, and every push and pop
        // in this method moves them together.
        int top = -1;
        int valueTop = -1;
        int[] stateStack = new int[StackSize];
        ParameterSpec[] valueStack = new ParameterSpec[StackSize];
        while (true) {
            try {
                // With StackSize 150, pushes fill indexes 0 through 149 and the push that would
                // reach index 150 reports an overflow and returns 1.
                if (++top > StackSize - 1) {
                    this.ReportError("pcyacc internal stack overflow", "", lexer);
                    return 1;
                }
                stateStack[top] = state;
                valueTop++;
                // Each value slot gets its own copy of the current semantic value, so later
                // changes to base.Value by actions do not change values already on the stack.
                valueStack[valueTop] = base.Value == null ? null : (ParameterSpec)base.Value.Clone();
                int rule;
                bool pushState = false;
                // Repeats only when a lookahead is dropped during error handling; every other path
                // leaves with break or return.
                while (true) {
                    rule = ActionBase[state];
                    // States at or below ShiftThreshold never read a token here, so a state that
                    // only reduces by default does not force the lexer to advance.
                    if (rule > ShiftThreshold) {
                        ReadLookahead(lexer);
                        int index = rule + lookahead;
                        // For example, with ActionBase 100 and lookahead 7 the index is 107, and
                        // the shift happens only if CheckTable[NextState[107]] equals 7; otherwise
                        // control falls to the default action.
                        if (index >= 0 && index < TableLength && CheckTable[NextState[index]] == lookahead) {
                            // Marks the token as consumed so the next ReadLookahead asks the lexer
                            // for a new one.
                            lookahead = -1;
                            // The value shifted for a token is a copy of base.TokenValue, which the lexer
                            // side is expected to have filled in for that token.
                            base.Value = base.TokenValue == null ? null : (ParameterSpec)base.TokenValue.Clone();
                            state = NextState[index];
                            // Three shifts after an error bring errorFlag back to 0, when a later
                            // error counts as new again.
                            if (errorFlag > 0) {
                                errorFlag--;
                            }
                            // Tells the code after the inner loop to skip the reduction and push
                            // the new state.
                            pushState = true;
                            break;
                        }
                    }
                    rule = DefaultAction[state];
                    if (rule == -2) {
                        ReadLookahead(lexer);
                        int entry = 0;
                        // Skips whole pairs until it reaches the header (-1, state), so the group
                        // for this state must exist somewhere in ReduceLookup.
                        while (ReduceLookup[entry] != -1 || ReduceLookup[entry + 1] != state) {
                            entry += 2;
                        }
                        // Steps past the header first, then stops at the pair whose token matches
                        // the lookahead or at the negative-token pair that ends the group.
                        do {
                            entry += 2;
                        } while (ReduceLookup[entry] >= 0 && ReduceLookup[entry] != lookahead);
                        // For a group -1,12, 5,40, 9,41, -1,0, lookahead 9 gives rule 41 while
                        // lookahead 3 reaches the closing pair and gives rule 0, which is then
                        // treated as an error.
                        rule = ReduceLookup[entry + 1];
                        // A negative rule from ReduceLookup is the accept signal and ends the
                        // parse with 0.
                        if (rule < 0) {
                            return 0;
                        }
                    }
                    if (rule != 0) {
                        break;
                    }
                    // errorFlag 0 counts a new error; 1 or 2 means an earlier recovery has not
                    // finished three shifts, so recovery runs again uncounted; 3 means nothing was
                    // shifted since recovery, so the lookahead is dropped below instead.
                    if (errorFlag < 3) {
                        if (errorFlag == 0) {
                            errorCount++;
                        }
                        errorFlag = 3;
                        if (!RecoverFromError(stateStack, ref top, ref valueTop, ref state)) {
                            return 1;
                        }
                        // Recovery has put the error-shift target in state, so it takes the same
                        // push path as a normal shift.
                        pushState = true;
                        break;
                    }
                    // Dropping the end-of-input token would not help, so parsing stops with 1.
                    if (lookahead == 0) {
                        return 1;
                    }
                    // The bad token is discarded and the same state is tried again with the next
                    // token.
                    lookahead = -1;
                }
                if (pushState) {
                    continue;
                }
                // After the pop, stateStack[top] is the state exposed under the handle, which
                // selects the goto.
                top -= RuleLength[rule];
                // With rule length 3 and valueTop 10, last is 10 and valueTop becomes 7, so the
                // handle's values sit at 8, 9 and 10 and values[last - 2] is the leftmost.
                int last = valueTop;
                valueTop -= RuleLength[rule];
                // The reduced value defaults to a copy of the handle's leftmost value; for a
                // zero-length rule this reads the slot just above the stack, which holds whatever
                // was last pushed there or null if never used.
                ParameterSpec first = valueStack[valueTop + 1];
                // Cloning keeps action edits to base.Value from changing the stacked value they
                // came from.
                base.Value = first == null ? null : (ParameterSpec)first.Clone();
                int symbol = RuleSymbol[rule];
                // For example, with GotoBase[symbol] 200 and exposed state 4 the index is 205;
                // NextState[205] is used only if its CheckTable entry equals -symbol, else the
                // fallback NextState[200] is taken.
                int gotoIndex = GotoBase[symbol] + stateStack[top] + 1;
                if (gotoIndex < TableLength && CheckTable[NextState[gotoIndex]] == -symbol) {
                    state = NextState[gotoIndex];
                } else {
                    state = NextState[GotoBase[symbol]];
                }
                // The action runs after the goto state is chosen but before the next loop pushes
                // base.Value, so whatever the action puts in base.Value becomes the value of the reduced
                // nonterminal.
                RunAction(rule, valueStack, last);
            } catch (System.Exception ex) {
                // The exception is reported through the scanner and the outer loop starts over by
                // pushing the current state, so parsing goes on rather than ending.
                Scanner.ReportError(ex.Message);
            }
        }
    }
    /// <summary>
    /// Runs the semantic step for a rule: values[last] is the handle's rightmost value and
    /// values[last - k] the one k places to its left; cases that do not assign base.Value keep the
    /// copy of the leftmost value Parse set, and rules with no case do nothing more.
    /// </summary>
    private void RunAction(int rule, ParameterSpec[] values, int last) {
        switch (rule) {
        case 1:
            base.Actions.EndSymbolTable();
            break;
        case 7:
            base.Actions.CloseNamedUnit(values[last - 1]);
            break;
        case 14:
            base.Actions.CloseNamedBody(values[last - 1]);
            break;
        case 15:
        case 41:
        case 518:
            base.Converter.ApplyMainBody();
            break;
        case 34:
            base.Actions.CloseNamedScope(values[last - 2]);
            break;
        case 35:
            base.Actions.CloseNamedScope(values[last - 1]);
            break;
        case 38:
        case 214:
        case 263:
        case 324:
        case 447:
        case 538:
            Scanner.Resources.PushArgCount(0);
            break;
        case 39:
        case 215:
        case 264:
        case 325:
        case 448:
        case 539:
            Scanner.Resources.PushArgCount(Scanner.Resources.PopArgCount());
            break;
        case 40:
        case 216:
        case 265:
        case 326:
        case 449:
        case 540:
            base.Actions.RegisterScopeName(values[last]);
            break;
        case 59:
            base.Actions.CloseNamedRegion(values[last - 1]);
            break;
        case 65:
        case 66:
            base.Actions.FlushAndPop();
            break;
        case 68:
            base.Actions.BeginInitialization();
            break;
        case 69:
            base.Actions.BeginFinalization();
            break;
        case 94:
        case 114:
            base.Actions.DeclareConstantSimple(values[last - 2]);
            break;
        case 110:
        case 111:
        case 266:
        case 328:
        case 329:
        case 331:
        case 332:
        case 429:
        case 430:
        case 432:
        case 433:
            base.Actions.EndBlockCleanup();
            break;
        case 115:
            base.Actions.DeclareConstant(values[last - 4]);
            break;
        case 118:
        case 120:
        case 122:
        case 654:
        case 678:
        case 680:
            base.Emitter.EmitCharOperator(values[last - 1]);
            break;
        case 123:
        case 681:
            base.Translator.TranslateOrSkip(values[last]);
            break;
        case 126:
        case 127:
        case 685:
        case 686:
            base.Emitter.EmitNullLiteral();
            break;
        case 130:
        case 687:
            base.Emitter.EmitNegation();
            break;
        case 131:
        case 688:
            base.Emitter.EmitUnarySign(values[last - 1]);
            break;
        case 132:
            base.Converter.WriteSetLiteral();
            break;
        case 133:
        case 134:
        case 137:
        case 138:
        case 628:
        case 629:
        case 636:
        case 637:
        case 640:
        case 642:
        case 646:
        case 647:
        case 718:
        case 721:
        case 724:
        case 726:
        case 728:
        case 731:
            // Passes the rightmost value up by reference; the next push in Parse stores a clone of
            // it, so the stack does not share the object.
            base.Value = values[last];
            break;
        case 135:
        case 643:
            base.Value = base.Translator.PrepareArgument(values[last - 1], values[last]);
            break;
        case 136:
        case 645:
            // These flags are set on base.Value, which is a copy, so the stacked value of the
            // leftmost symbol stays as it was.
            base.Value.IsOptional = true;
            base.Value.IsOut = true;
            break;
        case 139:
        case 648:
            base.Value.IsOptional = true;
            base.Value.IsOut = false;
            break;
        case 140:
        case 142:
        case 146:
        case 160:
        case 163:
        case 651:
        case 691:
            Scanner.Options.PushArgCount(0);
            break;
        case 141:
        case 143:
        case 147:
        case 161:
        case 164:
        case 652:
        case 692:
            Scanner.Options.PushArgCount(Scanner.Options.PopArgCount());
            break;
        case 144:
        case 649:
        case 689:
            base.Converter.ClearStatementIfFalse(false);
            break;
        case 145:
            base.Converter.ClearStatementIfFalse(true);
            break;
        case 149:
        case 591:
        case 694:
            base.Converter.MakeRange();
            break;
        case 150:
            base.Emitter.EmitLiteral(values[last]);
            break;
        case 151:
            base.Emitter.EmitBoolean(true);
            break;
        case 152:
            base.Emitter.EmitBoolean(false);
            break;
        case 153:
        case 666:
            // ArgName is used here as a marker carried up with the value to whatever later reads
            // it.
            base.Value.ArgName = "+";
            break;
        case 154:
        case 667:
            base.Value.ArgName = "-";
            break;
        case 158:
            base.Converter.WriteEmptySet();
            break;
        case 159:
            base.Converter.WriteBracedSet();
            break;
        case 162:
            base.Converter.WriteBracedSetWithSpace();
            break;
        case 168:
        case 169:
            // Clears parseMode to -1 before EndTypeDeclaration runs; other rules set it to 1 or 2.
            base.Actions.parseMode = -1;
            base.Actions.EndTypeDeclaration();
            break;
        case 170:
            base.Actions.EnterTypeDeclaration(values[last - 1]);
            break;
        case 180:
            base.Converter.DiscardValues(2);
            break;
        case 182:
            base.Converter.DiscardValues(1);
            break;
        case 190:
            base.Converter.AssignResult(values[last - 2]);
            break;
        case 203:
            base.Actions.ApplyDocComment();
            break;
        case 204:
            base.Actions.ExitRecord();
            break;
        case 213:
        case 262:
        case 323:
            base.Actions.SetFieldDefaults();
            break;
        case 250:
        case 285:
        case 286:
            base.Actions.parseMode = 1;
            break;
        case 273:
        case 276:
        case 473:
            base.Actions.BeginConvert(values[last], false);
            break;
        case 322:
            base.Actions.ClearProperty();
            break;
        case 364:
        case 365:
            base.Actions.RegisterScopeName(values[last]);
            base.Actions.BindPropertyFromArgs();
            break;
        case 371:
            base.Actions.SetIndexFlag(values[last - 1]);
            break;
        case 394:
            base.Actions.NoOpStep();
            break;
        case 395:
            base.Actions.SetPropertyAccessor();
            break;
        case 396:
            base.Actions.NoOpMarker();
            break;
        case 397:
            base.Actions.NoOpBoundary();
            break;
        case 398:
            base.Actions.SetDefaultValue();
            break;
        case 400:
            // Reads ArgName from the rightmost value, so that slot must hold an object rather than
            // null.
            base.Actions.SetGetterName(values[last].ArgName);
            break;
        case 401:
            base.Actions.SetSetterName(values[last].ArgName);
            break;
        case 406:
            base.Actions.IgnoreLabel(values[last].ArgName);
            break;
        case 415:
        case 420:
            base.Actions.parseMode = 2;
            break;
        case 436:
        case 437:
            // Uses the fourth and second values from the right of the handle and ignores the
            // others.
            base.Converter.WriteSimpleAssignment(values[last - 3], values[last - 1]);
            break;
        case 442:
            base.Actions.EmitFieldDeclarations();
            break;
        case 450:
            base.Converter.DiscardTopValue();
            break;
        case 457:
        case 458:
        case 465:
        case 466:
            base.Actions.FinishRoutineBody();
            break;
        case 477:
            base.Actions.BeginConvert(values[last], true);
            break;
        case 505:
            base.Actions.AddInteropReference();
            break;
        case 506:
            base.Actions.AddDllImport();
            break;
        case 507:
            base.Actions.AddDllImportWithEntry();
            break;
        case 524:
        case 532:
            base.Actions.SkipArgumentTail();
            break;
        case 525:
        case 526:
            base.Actions.SkipArgument();
            break;
        case 527:
        case 528:
        case 531:
            base.Actions.SkipEntry();
            break;
        case 536:
            base.Value.IsInput = true;
            break;
        case 537:
            base.Value.IsInput = false;
            break;
        case 548:
            base.Converter.WriteLabel(values[last - 1]);
            break;
        case 554:
            base.Converter.EndIf();
            break;
        case 565:
            base.Translator.TranslateAndRelease(values[last - 2]);
            break;
        case 566:
            base.Translator.TranslateOrSkip(values[last]);
            base.Converter.WriteExpressionStatement();
            break;
        case 567:
            base.Converter.WriteGoto(values[last].ArgName);
            break;
        case 570:
            base.Converter.EndCurrentBlock();
            break;
        case 574:
            base.Converter.BeginIf();
            break;
        case 575:
            base.Converter.BeginElse();
            break;
        case 580:
            base.Converter.EndCase(true);
            break;
        case 581:
            base.Converter.EndCase(false);
            break;
        case 582:
            base.Converter.BeginCase();
            break;
        case 586:
        case 592:
            base.Converter.WriteCaseBreak();
            break;
        case 587:
            base.Converter.WriteCaseLabel();
            break;
        case 588:
            base.Converter.PushEmpty();
            break;
        case 589:
            base.Converter.DuplicateTop();
            break;
        case 593:
            base.Converter.WriteCaseDefault();
            break;
        case 594:
            base.Converter.EndRepeat();
            break;
        case 595:
            base.Converter.BeginRepeat();
            break;
        case 596:
            base.Converter.EndWhile();
            break;
        case 597:
            base.Converter.BeginWhile();
            break;
        case 598:
            base.Converter.BeginFor(values[last - 2], values[last]);
            break;
        case 599:
            base.Converter.EndFor();
            break;
        case 600:
            base.Value.IsOptional = true;
            break;
        case 601:
            base.Value.IsOptional = false;
            break;
        case 603:
            base.Translator.EndTemp();
            break;
        case 604:
            base.Translator.NoOpEnd();
            break;
        case 607:
        case 608:
            base.Translator.BeginNestedTemp();
            break;
        case 609:
            base.Translator.BeginTemp();
            break;
        case 610:
            base.Converter.WriteInheritedCall(false);
            break;
        case 612:
            base.Converter.BeginTry();
            break;
        case 613:
            base.Converter.EndTryBlock();
            break;
        case 614:
            base.Converter.EndExceptBlock();
            break;
        case 615:
            base.Converter.BeginFinally();
            break;
        case 616:
            base.Converter.BeginFinallyGuard();
            break;
        case 623:
        case 625:
            base.Converter.EndCatch();
            break;
        case 624:
            base.Converter.BeginCatchAll();
            break;
        case 626:
            base.Converter.BeginCatchTyped(values[last]);
            break;
        case 627:
            base.Converter.BeginCatchOnVariable(values[last - 2], values[last]);
            break;
        case 631:
            base.Converter.WriteThrow(false);
            break;
        case 632:
        case 633:
            base.Converter.WriteThrow(true);
            break;
        case 641:
            base.Value = values[last];
            base.Converter.MarkInheritedCall();
            break;
        case 644:
            base.Emitter.EmitGroupedOperand();
            base.Value.IsDefault = true;
            break;
        case 657:
            base.Value.ArgName = ">";
            break;
        case 658:
            base.Value.ArgName = "<";
            break;
        case 659:
            base.Value.ArgName = "L";
            break;
        case 660:
            base.Value.ArgName = "G";
            break;
        case 661:
            base.Value.ArgName = "N";
            break;
        case 662:
            base.Value.ArgName = "I";
            break;
        case 663:
            base.Value.ArgName = "S";
            break;
        case 664:
            base.Value.ArgName = "B";
            break;
        case 665:
            base.Value.ArgName = "=";
            break;
        case 668:
            base.Value.ArgName = "O";
            break;
        case 669:
            base.Value.ArgName = "X";
            break;
        case 670:
            base.Value.ArgName = "*";
            break;
        case 671:
            base.Value.ArgName = "/";
            break;
        case 672:
            base.Value.ArgName = "D";
            break;
        case 673:
            base.Value.ArgName = "M";
            break;
        case 674:
            base.Value.ArgName = "A";
            break;
        case 675:
            base.Value.ArgName = "H";
            break;
        case 676:
            base.Value.ArgName = "R";
            break;
        case 684:
            base.Converter.WriteArrayLiteral();
            break;
        case 695:
            base.Emitter.EmitStringLiteral(values[last]);
            break;
        case 714:
            base.Converter.WriteAttributeBlock(values[last - 3], values[last - 2], values[last - 1]);
            break;
        case 715:
            // The shorter form passes null in place of the third value that rule 714 supplies.
            base.Converter.WriteAttributeBlock(values[last - 2], values[last - 1], null);
            break;
        case 716:
            base.Value = base.Converter.BuildLabelNode(values[last - 1]);
            break;
        case 719:
        case 725:
        case 732:
            base.Value = base.Converter.BuildCommaList(values[last - 2], values[last]);
            break;
        case 720:
            base.Value = base.Converter.BuildConcatenation(values[last - 1], values[last]);
            break;
        case 722:
        case 727:
        case 734:
            // Starts from a fresh empty value instead of the inherited copy of the leftmost value.
            base.Value = new ParameterSpec();
            break;
        case 723:
            base.Value = base.Converter.BuildParenthesized(values[last - 1]);
            break;
        case 729:
            base.Value = base.Converter.BuildArgumentList(null);
            break;
        case 730:
            base.Value = base.Converter.BuildArgumentList(values[last - 2]);
            break;
        case 733:
            base.Value = base.Converter.BuildAssignmentNode(values[last - 2]);
            break;
        case 735:
            base.Value = values[last];
            // Sets ArgName on the object that base.Value now shares with the rightmost handle
            // slot, a slot that is already above valueTop after the pop.
            base.Value.ArgName = ", ";
            break;
        }
    }
    /// <summary>
    /// Writes message followed directly by detail, with no separator, to standard output; Parse
    /// uses it only for stack overflow, while exceptions during parsing go through
    /// Scanner.ReportError.
    /// </summary>
    public void ReportError(string message, string detail, DirectiveIncludeManager lexer) {
        System.Console.WriteLine(message + detail);
    }
}
