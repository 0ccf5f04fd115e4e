/*
 * Runs a table-driven LR parse over a SourceUnit and fires semantic actions as grammar rules are
 * reduced. ParserBase holds the source, the token and semantic values, and four helpers that are
 * each built with the parser itself. Parser's constructor creates the values, calls Initialize,
 * wraps itself in an IncludeManager that serves as the lexer, and runs Parse to the end. Parse
 * keeps parallel state and value stacks and reads one lookahead token at a time. It shifts,
 * reduces or consults an exception list using the static tables, and hands stacked values to
 * SemanticActions and Scanner.Resources by rule number. After a syntax error is reported, it
 * recovers by popping to a state that can shift the error token, and it returns 0 on accept and 1
 * on abort.
 */
using System;

/// <summary>
/// Shared state for the parser: the source being read, the current values, and the helper objects
/// that rule actions call into.
/// </summary>
public class ParserBase
{
    /// <summary>
    /// Source being parsed; Parse also reports messages through it and reaches Resources through
    /// it.
    /// </summary>
    public SourceUnit Scanner;
    /// <summary>
    /// Value of the most recently read token; Parse clones it into Value on every shift.
    /// </summary>
    public ParameterSpec TokenValue;
    /// <summary>
    /// Semantic value that the next push places on the value stack; each reduction first sets it to
    /// a clone of the rule's leftmost value.
    /// </summary>
    public ParameterSpec Value;
    public SemanticActions Actions;
    public StatementTranslator Translator;
    public ExpressionEmitter Emitter;
    public StatementConverter Converter;
    /// <summary>
    /// Drops every reference, including the helpers, so Initialize must run again before any of
    /// them can be used.
    /// </summary>
    public void Release()
    {
        Scanner = null;
        this.TokenValue = null;
        this.Value = null;
        this.Actions = null;
        this.Translator = null;
        this.Emitter = null;
        this.Converter = null;
    }
    /// <summary>
    /// Scanner is assigned before the helpers are built, so it is already in place when each helper
    /// receives this.
    /// </summary>
    public void Initialize(SourceUnit source)
    {
        Scanner = source;
        this.Actions = new SemanticActions(this);
        this.Translator = new StatementTranslator(this);
        this.Emitter = new ExpressionEmitter(this);
        this.Converter = new StatementConverter(this);
    }
}

public partial class Parser : ParserBase
{
    /// <summary>
    /// Exception list used when DefaultAction is -2: a -1, state pair opens a state's entries, then
    /// token, action pairs follow, ended by a negative token whose partner is the fallback action.
    /// </summary>
    public static int[] ExceptionTable;
    /// <summary>
    /// Packed action table; a slot holds a target state for a shift or a goto.
    /// </summary>
    public static int[] ActionTable;
    /// <summary>
    /// Per-state base offset into ActionTable; the token code is added to it to find the shift
    /// slot, and values at or below ShiftThreshold mean the state has no shifts.
    /// </summary>
    public static int[] ActionBase;
    /// <summary>
    /// Per-nonterminal base into ActionTable for gotos; the slot at the base itself holds the
    /// default goto.
    /// </summary>
    public static int[] GotoOffset;
    /// <summary>
    /// Nonterminal produced by each rule, indexed by rule number.
    /// </summary>
    public static int[] RuleLhs;
    /// <summary>
    /// Number of right-hand symbols per rule, which is how many entries a reduction pops from both
    /// stacks.
    /// </summary>
    public static int[] RuleLength;
    /// <summary>
    /// Indexed by state: the symbol that enters that state, a token code for shift states and a
    /// negated nonterminal for goto states, which lets a looked-up slot be confirmed.
    /// </summary>
    public static int[] CheckTable;
    /// <summary>
    /// Per-state action when no shift applies: a positive rule number to reduce, 0 for an error, -2
    /// to consult ExceptionTable.
    /// </summary>
    public static int[] DefaultAction;
    public static int TerminalCount;
    public static int NonTerminalCount;
    public static int StateCount;
    public static int RuleCount;
    public static int ShiftCount;
    public static int ReduceCount;
    public static int ErrorTokenCode;
    public static int EofCode;
    public static int StartCode;
    public static int AcceptCode;
    public static int ErrorCode;
    public static int EmptyCode;
    public static int ShiftBase;
    public static int ReduceBase;
    public static int GotoBase;
    public static int FinalState;
    public static int InitialState;
    public static int MaxTokenCode;
    public static int MinTokenCode;
    public static int SyncCode;
    public static int ResyncCode;
    public static int SkipCode;
    public static int PopCode;
    public static int PushCode;
    public static int LookaheadCode;
    public static int ScanCode;
    public static int MarkCode;
    public static int ResetCode;
    public static int CommitCode;
    public static int RollbackCode;
    public static int OpenCode;
    public static int CloseCode;
    public static int ListStartCode;
    public static int ListEndCode;
    public static int ItemCode;
    public static int SeparatorCode;
    public static int OptionalCode;
    public static int RepeatCode;
    public static int GroupCode;
    public static int AlternateCode;
    public static int SequenceCode;
    public static int TerminalTableCode;
    public static int NameTableCode;
    public static int TypeCode;
    public static int ArgumentCode;
    public static int ResultCode;
    public static int ValueCode;
    public static int LabelCode;
    public static int JumpCode;
    public static int BranchCode;
    public static int ConditionCode;
    public static int LoopCode;
    public static int ExitCode;
    public static int EnterCode;
    public static int ScopeCode;
    public static int DeclareCode;
    public static int AssignCode;
    public static int ReturnCode;
    public static int CallCode;
    public static int ArrayCode;
    public static int IndexCode;
    public static int FieldCode;
    public static int MethodCode;
    public static int PropertyCode;
    public static int EventCode;
    public static int EnumCode;
    public static int ClassCode;
    public static int NamespaceCode;
    public static int InterfaceCode;
    public static int StructCode;
    public static int DelegateCode;
    public static int AttributeCode;
    public static int ModifierCode;
    public static int GenericCode;
    public static int ConstraintCode;
    public static int InheritCode;
    public static int ImportCode;
    public static int ExportCode;
    public static int AliasCode;
    public static int LiteralCode;
    public static int NumberCode;
    public static int StringCode;
    public static int CharCode;
    public static int BoolCode;
    public static int NullCode;
    public static int OperatorCode;
    public static int UnaryCode;
    public static int BinaryCode;
    public static int TernaryCode;
    public static int CastCode;
    public static int CheckCode;
    public static int IfCode;
    public static int ElseCode;
    public static int WhileCode;
    public static int ForCode;
    public static int ForeachCode;
    public static int SwitchCode;
    public static int CaseCode;
    public static int DefaultCode;
    public static int BreakCode;
    public static int ContinueCode;
    public static int GotoStatementCode;
    public static int TryCode;
    public static int CatchCode;
    public static int FinallyCode;
    public static int ThrowCode;
    public static int LockCode;
    public static int UsingCode;
    public static int YieldCode;
    public static int AwaitCode;
    public static int BlockCode;
    public static int ExpressionStatementCode;
    public static int EmptyStatementCode;
    public static int LocalCode;
    public static int ParameterCode;
    public static int TypeArgumentCode;
    public static int TypeParameterCode;
    public static int ArrayRankCode;
    public static int NullableCode;
    public static int PointerCode;
    public static int RefCode;
    public static int OutCode;
    public static int InCode;
    public static int ParamsCode;
    /// <summary>
    /// Token code of the error token that recovery shifts.
    /// </summary>
    public static int ErrorToken;
    public static int ErrorRecoveryCode;
    /// <summary>
    /// Length of ActionTable; every computed slot index is checked against it.
    /// </summary>
    public static int TableLength;
    /// <summary>
    /// Capacity of the state and value stacks.
    /// </summary>
    public static int StackSize;
    public static int MarkerCode;
    /// <summary>
    /// ActionBase values above this mark states that have shift entries.
    /// </summary>
    public static int ShiftThreshold;
    public static int PlaceholderCode;
    public static int QualifiedCode;
    public static int DottedCode;
    public static int IndexerCode;
    public static int OverloadCode;
    public static int OverrideCode;
    /// <summary>
    /// -1 means no token is held; a token is read only when a decision needs one.
    /// </summary>
    private int lookahead = -1;
    /// <summary>
    /// Recovery countdown: set to 3 on an error and lowered by each shifted token, so no new error
    /// is reported until three tokens have shifted.
    /// </summary>
    private int errorFlag = 0;
    /// <summary>
    /// Count of reported syntax errors; errors found while errorFlag is 1 or 2 are not counted.
    /// </summary>
    private int errorCount = 0;
    /// <summary>
    /// The whole parse runs inside the constructor; when it returns, parsing has ended by accept,
    /// abort or stack overflow.
    /// </summary>
    public Parser(SourceUnit source)
    {
        base.Value = new ParameterSpec();
        base.TokenValue = new ParameterSpec();
        errorFlag = 0;
        errorCount = 0;
        lookahead = -1;
        Scanner = source;
        Initialize(source);
        // The lexer is built after Initialize so the helpers already exist when it receives this
        // parser.
        IncludeManager lexer = new IncludeManager(this);
        Parse(lexer);
    }
    /// <summary>
    /// Returns 0 when the exception list yields a negative action (accept) and 1 on stack overflow
    /// or an unrecoverable error.
    /// </summary>
    private int Parse(IncludeManager lexer)
    {
        int exceptionIndex = 0;
        // Both tops start at -1, so the first push lands in slot 0 with the initial state 0.
        int stateTop = -1;
        int valueTop = -1;
        // Top of the value stack before a reduction pops it, so rule actions can index the
        // right-hand values from the right.
        int oldValueTop = 0;
        int gotoIndex, rule, action;
        int state = 0;
        int[] stateStack = new int[StackSize];
        ParameterSpec[] valueStack = new ParameterSpec[StackSize];
        while (true)
        {
            try
            {
                // Each outer iteration pushes one state; exceeding StackSize - 1 ends the parse
                // instead of writing past the array.
                if ((stateTop = stateTop + 1) > StackSize - 1)
                {
                    this.ReportError("pcyacc internal stack overflow", "", lexer);
                    return 1;
                }
                stateStack[stateTop] = state;
                // The value stack grows in step with the state stack, so slot n holds the value of
                // the symbol that led to state n.
                valueTop = valueTop + 1;
                if (base.Value == null)
                {
                    valueStack[valueTop] = base.Value;
                }
                else
                {
                    // A clone is pushed so later changes to Value do not alter values already on
                    // the stack.
                    valueStack[valueTop] = (ParameterSpec)base.Value.Clone();
                }
                bool pushState = false;
                while (true)
                {
                    action = ActionBase[state];
                    if (action > ShiftThreshold)
                    {
                        // Token end or a lexer failure shows as a negative code and is folded into
                        // 0, which the tables treat as end of input.
                        if (lookahead < 0)
                        {
                            lookahead = lexer.NextToken();
                            if (lookahead < 0)
                            {
                                lookahead = 0;
                            }
                        }
                        // Example: ActionBase[state] 40 and lookahead 7 give slot 47; if
                        // ActionTable[47] is 12 and CheckTable[12] is 7, the parser shifts into
                        // state 12.
                        int next = action + lookahead;
                        action = next;
                        // The assignment inside the check leaves action holding the target state,
                        // which becomes the new state on success.
                        if (next >= 0 && action < TableLength && CheckTable[action = ActionTable[action]] == lookahead)
                        {
                            // Consuming the token forces the next decision to read a fresh one.
                            lookahead = -1;
                            if (base.TokenValue == null)
                            {
                                base.Value = base.TokenValue;
                            }
                            else
                            {
                                base.Value = (ParameterSpec)base.TokenValue.Clone();
                            }
                            state = action;
                            // Each shifted token brings the parser one step closer to normal error
                            // reporting.
                            if (errorFlag > 0)
                            {
                                errorFlag--;
                            }
                            pushState = true;
                            break;
                        }
                    }
                    // No shift matched, so the state's default decides; -2 means it depends on the
                    // lookahead and is found in ExceptionTable.
                    if ((action = DefaultAction[state]) == -2)
                    {
                        if (lookahead < 0)
                        {
                            lookahead = lexer.NextToken();
                            if (lookahead < 0)
                            {
                                lookahead = 0;
                            }
                        }
                        exceptionIndex = 0;
                        // Skips pairs until the -1, state marker for the current state; this loop
                        // relies on that marker being present.
                        while (ExceptionTable[exceptionIndex] != -1 || ExceptionTable[exceptionIndex + 1] != state)
                        {
                            exceptionIndex += 2;
                        }
                        // Walks the token, action pairs after the marker until the lookahead
                        // matches or a negative token ends the list, leaving its partner as the
                        // action.
                        while (ExceptionTable[exceptionIndex = exceptionIndex + 2] >= 0 && ExceptionTable[exceptionIndex] != lookahead)
                        {
                        }
                        if ((action = ExceptionTable[exceptionIndex + 1]) < 0)
                        {
                            return 0;
                        }
                    }
                    // Any nonzero action is a rule number and leaves the loop to reduce; 0 falls
                    // into error handling.
                    if (action != 0)
                    {
                        break;
                    }
                    bool recovered = false;
                    // errorFlag 0 is a fresh error, 1 or 2 an error soon after recovery that is
                    // handled silently, and 3 means recovery could not shift yet, so a token is
                    // thrown away.
                    switch (errorFlag)
                    {
                        case 0:
                            action = ActionBase[state];
                            if (action > ShiftThreshold && action < TableLength)
                            {
                                // List every token the failed state could have shifted. Each
                                // candidate i - action is a token whose CheckTable entry confirms
                                // a valid shift from this state. ErrorToken is skipped because
                                // recovery uses it as the error token, not something the user can
                                // type.
                                for (int i = ((action > 0) ? action : 0); i < TableLength; i++)
                                {
                                    if (CheckTable[ActionTable[i]] == i - action && i - action != ErrorToken)
                                    {
                                        this.Scanner.LogTokenMessage(i - action, " required");
                                    }
                                }
                                // After the expected tokens are listed, the error itself is
                                // reported, and only for states that have shift entries.
                                this.Scanner.ReportSyntaxError();
                            }
                            errorCount++;
                            errorFlag = 3;
                            // Pop states until one of them can shift the error token
                            // (ErrorToken). That state becomes the new top, and the outer loop
                            // pushes it. The state and value stacks shrink together so that they
                            // stay aligned.
                            while (stateTop >= 0)
                            {
                                action = ActionBase[stateStack[stateTop]] + ErrorToken;
                                if (action >= 0 && action < TableLength && CheckTable[ActionTable[action]] == ErrorToken)
                                {
                                    state = ActionTable[action];
                                    recovered = true;
                                    break;
                                }
                                action = ActionBase[stateStack[stateTop]];
                                stateTop--;
                                valueTop--;
                            }
                            // With the stack emptied and no state able to shift the error token,
                            // the parse aborts.
                            if (!recovered)
                            {
                                return 1;
                            }
                            // The error state found is pushed by the outer loop with the current
                            // Value.
                            pushState = true;
                            break;
                        // Same recovery as case 0, but nothing is reported or counted, since fewer
                        // than three tokens have shifted since the last error.
                        case 1:
                        case 2:
                            errorFlag = 3;
                            while (stateTop >= 0)
                            {
                                action = ActionBase[stateStack[stateTop]] + ErrorToken;
                                if (action >= 0 && action < TableLength && CheckTable[ActionTable[action]] == ErrorToken)
                                {
                                    state = ActionTable[action];
                                    recovered = true;
                                    break;
                                }
                                action = ActionBase[stateStack[stateTop]];
                                stateTop--;
                                valueTop--;
                            }
                            if (!recovered)
                            {
                                return 1;
                            }
                            pushState = true;
                            break;
                        case 3:
                            // At end of input there is no token left to discard, so the parse
                            // stops.
                            if (lookahead == 0)
                            {
                                return 1;
                            }
                            lookahead = -1;
                            // Drops the lookahead and retries the same state with the next token,
                            // without pushing anything.
                            continue;
                    }
                    break;
                }
                // Shifts and error recoveries go back to push the new state; only a reduction
                // falls through.
                if (pushState)
                {
                    continue;
                }
                // Pops one entry per right-hand symbol from both stacks; for a length-0 rule
                // nothing is popped.
                stateTop -= RuleLength[action];
                oldValueTop = valueTop;
                // Example: rule length 3 with valueTop 9 leaves valueTop 6 and oldValueTop 9, so
                // slots 7, 8 and 9 hold the three right-hand values, slot 9 being the rightmost.
                valueTop -= RuleLength[action];
                // The rule's value starts as the leftmost right-hand value, slot valueTop + 1.
                if (valueStack[valueTop + 1] == null)
                {
                    base.Value = valueStack[valueTop + 1];
                }
                else
                {
                    base.Value = (ParameterSpec)valueStack[valueTop + 1].Clone();
                }
                rule = action;
                action = RuleLhs[action];
                // Example: lhs 5, GotoOffset[5] 10 and exposed state 3 give slot 14; if
                // CheckTable[ActionTable[14]] is -5 that state is used, otherwise ActionTable[10]
                // is the default goto.
                gotoIndex = GotoOffset[action] + stateStack[stateTop] + 1;
                if (gotoIndex >= TableLength || CheckTable[state = ActionTable[gotoIndex]] != -action)
                {
                    state = ActionTable[GotoOffset[action]];
                }
                // Rule actions read popped slots above valueTop, which stay intact until the next
                // push overwrites them, so they must run before the loop continues.
                switch (rule)
                {
                    case 1:
                        base.Actions.EndSymbolScope();
                        break;
                    case 7:
                        // oldValueTop - 1 is the second value from the right of the reduced rule.
                        base.Actions.DeclarePackage(valueStack[oldValueTop - 1]);
                        break;
                    case 14:
                        base.Actions.DeclareLibrary(valueStack[oldValueTop - 1]);
                        break;
                    case 34:
                        // The flag separates two forms of the program header whose needed value
                        // sits at different depths.
                        base.Actions.DeclareProgramHeader(valueStack[oldValueTop - 2], true);
                        break;
                    case 35:
                        base.Actions.DeclareProgramHeader(valueStack[oldValueTop - 1], false);
                        break;
                    case 38:
                        // Starts a new argument count for the construct being reduced.
                        this.Scanner.Resources.PushArgCount(0);
                        break;
                    case 39:
                        // Pops the top count and pushes the same value back, leaving the stack
                        // depth unchanged.
                        this.Scanner.Resources.PushArgCount(this.Scanner.Resources.PopArgCount());
                        break;
                    case 40:
                        base.Actions.RegisterScopeName(valueStack[oldValueTop]);
                        break;
                    case 47:
                        base.Actions.FlushPendingNames();
                        break;
                    case 48:
                        this.Scanner.Resources.PushArgCount(this.Scanner.Resources.PopArgCount());
                        break;
                    case 49:
                        this.Scanner.Resources.PushArgCount(0);
                        break;
                    case 50:
                        base.Actions.RegisterScopeName(valueStack[oldValueTop]);
                        break;
                    case 52:
                        base.Actions.FlushPendingNames();
                        break;
                    case 53:
                        this.Scanner.Resources.PushArgCount(this.Scanner.Resources.PopArgCount());
                        break;
                    case 54:
                        this.Scanner.Resources.PushArgCount(0);
                        break;
                    case 55:
                        base.Actions.RegisterScopeName(valueStack[oldValueTop]);
                        break;
                    case 56:
                        // Passes the third-from-right and the rightmost values as the two ends of
                        // the range.
                        base.Actions.RegisterScopeRange(valueStack[oldValueTop - 2], valueStack[oldValueTop]);
                        break;
                    case 58:
                        base.Actions.DeclareUnit(valueStack[oldValueTop - 1]);
                        break;
                    case 111:
                    case 112:
                        base.Actions.EndBlockEmit();
                        break;
                    case 169:
                        // parseMode and pendingKind are set before BeginClassType so that the
                        // call sees the mode for this construct.
                        base.Actions.parseMode = -1;
                        base.Actions.ResetStack();
                        break;
                    case 170:
                        base.Actions.DeclareFresh(valueStack[oldValueTop - 1]);
                        break;
                    case 215:
                        base.Actions.RegisterScopeName(valueStack[oldValueTop]);
                        break;
                    case 249:
                        // parseMode and pendingKind are set on Actions before BeginClassType is
                        // called, so the call runs with these values in place.
                        base.Actions.parseMode = 1;
                        base.Actions.pendingKind = 2;
                        base.Actions.BeginClassType();
                        break;
                    case 265:
                        base.Actions.EndBlockEmit();
                        break;
                    case 272:
                        // The second argument tells BeginLoad which construct is reduced: 3 and 4
                        // here, and 2 and 1 for rules 456 and 458.
                        base.Actions.BeginLoad(valueStack[oldValueTop], 3);
                        break;
                    case 275:
                        base.Actions.BeginLoad(valueStack[oldValueTop], 4);
                        break;
                    case 284:
                        base.Actions.parseMode = 1;
                        base.Actions.pendingKind = 1;
                        base.Actions.BeginClassType();
                        break;
                    case 285:
                        base.Actions.parseMode = 1;
                        base.Actions.pendingKind = 1;
                        base.Actions.BeginClassType();
                        break;
                    case 313:
                        base.Actions.EndBlockEmit();
                        break;
                    case 314:
                        base.Actions.EndBlockEmit();
                        break;
                    case 315:
                        base.Actions.EndBlockEmit();
                        break;
                    case 316:
                        base.Actions.EndBlockEmit();
                        break;
                    case 318:
                        base.Actions.EndBlockEmit();
                        break;
                    case 319:
                        base.Actions.EndBlockEmit();
                        break;
                    case 338:
                        base.Actions.MarkBlockForSkip();
                        break;
                    case 345:
                        base.Actions.MarkBlockForEmit();
                        break;
                    case 403:
                        base.Actions.parseMode = 2;
                        base.Actions.pendingKind = 3;
                        base.Actions.BeginClassType();
                        break;
                    case 408:
                        base.Actions.parseMode = 2;
                        base.Actions.pendingKind = 3;
                        base.Actions.BeginClassType();
                        break;
                    case 415:
                        base.Actions.EndBlockEmit();
                        break;
                    case 416:
                        base.Actions.EndBlockEmit();
                        break;
                    case 418:
                        base.Actions.EndBlockEmit();
                        break;
                    case 419:
                        base.Actions.EndBlockEmit();
                        break;
                    case 442:
                        base.Actions.EndBlockAndEmit();
                        break;
                    case 443:
                        base.Actions.EndBlockAndEmit();
                        break;
                    case 450:
                        base.Actions.EndBlockAndEmit();
                        break;
                    case 451:
                        base.Actions.EndBlockAndEmit();
                        break;
                    case 456:
                        base.Actions.BeginLoad(valueStack[oldValueTop], 2);
                        break;
                    case 458:
                        base.Actions.BeginLoad(valueStack[oldValueTop], 1);
                        break;
                    case 482:
                        base.Actions.MarkForward();
                        break;
                }
            }
            catch (Exception error)
            {
                // An exception only reports its message; the outer loop then goes on and pushes
                // the current state again instead of ending the parse.
                this.Scanner.ReportError(error.Message);
            }
        }
    }
    /// <summary>
    /// Prints the message followed by the detail to the console.
    /// </summary>
    public void ReportError(string message, string detail, IncludeManager lexer)
    {
        Console.WriteLine(message + detail);
    }
}
