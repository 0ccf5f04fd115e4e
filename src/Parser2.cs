using System;

public class Parser2 : ParserBase {
	/// <summary>
	/// Holds groups of integer pairs read when DefaultAction gives -2: a group starts with the pair
	/// (-1, state), continues with (token, action) pairs, and ends with a pair whose first entry is
	/// negative and whose second entry is the action used when no listed token matches.
	/// </summary>
	public static int[] ExceptionTable;
	/// <summary>
	/// Packed target states shared by shifts and gotos; an index built from StateBase plus a token,
	/// or from GotoBase plus a state plus one, selects an entry here, which becomes the next state
	/// only when ActionCheck confirms it.
	/// </summary>
	public static int[] ActionTargets;
	/// <summary>
	/// Per state, the offset that is added to the lookahead to find a shift entry; a value at or
	/// below ShiftThreshold makes the state skip the shift lookup and go straight to DefaultAction
	/// without reading a token.
	/// </summary>
	public static int[] StateBase;
	/// <summary>
	/// Per nonterminal, the offset for goto lookups, indexed as GotoBase[symbol] + state + 1; the
	/// entry at GotoBase[symbol] itself is used as the goto state when that lookup fails its check.
	/// </summary>
	public static int[] GotoBase;
	/// <summary>
	/// The nonterminal each rule produces, used after a reduce both as an index into GotoBase and,
	/// negated, as the value expected in ActionCheck.
	/// </summary>
	public static int[] RuleSymbol;
	/// <summary>
	/// Number of symbols each rule removes from both stacks on a reduce; a zero-length rule removes
	/// nothing.
	/// </summary>
	public static int[] RuleLength;
	/// <summary>
	/// Indexed by a candidate target state, this holds the symbol that must lead into that state:
	/// the token code for a shift, and the negated nonterminal for a goto. A mismatch means the
	/// packed entry belongs to some other state.
	/// </summary>
	public static int[] ActionCheck;
	/// <summary>
	/// Per state, the action taken when no shift applies: 0 is an error, -2 sends the lookup to
	/// ExceptionTable, and any other value is the rule number to reduce.
	/// </summary>
	public static int[] DefaultAction;
	public static int SymbolCode001, SymbolCode002, SymbolCode003, SymbolCode004, SymbolCode005, SymbolCode006, SymbolCode007, SymbolCode008;
	public static int SymbolCode009, SymbolCode010, SymbolCode011, SymbolCode012, SymbolCode013, SymbolCode014, SymbolCode015, SymbolCode016;
	public static int SymbolCode017, SymbolCode018, SymbolCode019, SymbolCode020, SymbolCode021, SymbolCode022, SymbolCode023;
	public static int SymbolCode024, SymbolCode025, SymbolCode026, SymbolCode027, SymbolCode028, SymbolCode029, SymbolCode030, SymbolCode031;
	public static int SymbolCode032, SymbolCode033, SymbolCode034, SymbolCode035, SymbolCode036, SymbolCode037, SymbolCode038, SymbolCode039;
	public static int SymbolCode040, SymbolCode041, SymbolCode042, SymbolCode043, SymbolCode044, SymbolCode045, SymbolCode046, SymbolCode047;
	public static int SymbolCode048, SymbolCode049, SymbolCode050, SymbolCode051, SymbolCode052, SymbolCode053, SymbolCode054, SymbolCode055;
	public static int SymbolCode056, SymbolCode057, SymbolCode058, SymbolCode059, SymbolCode060, SymbolCode061, SymbolCode062, SymbolCode063;
	public static int SymbolCode064, SymbolCode065, SymbolCode066, SymbolCode067, SymbolCode068, SymbolCode069, SymbolCode070, SymbolCode071;
	public static int SymbolCode072, SymbolCode073, SymbolCode074, SymbolCode075, SymbolCode076, SymbolCode077, SymbolCode078, SymbolCode079;
	public static int SymbolCode080, SymbolCode081, SymbolCode082, SymbolCode083, SymbolCode084, SymbolCode085, SymbolCode086, SymbolCode087;
	public static int SymbolCode088, SymbolCode089, SymbolCode090, SymbolCode091, SymbolCode092, SymbolCode093, SymbolCode094, SymbolCode095;
	public static int SymbolCode096, SymbolCode097, SymbolCode098, SymbolCode099, SymbolCode100, SymbolCode101, SymbolCode102, SymbolCode103;
	public static int SymbolCode104, SymbolCode105, SymbolCode106, SymbolCode107, SymbolCode108, SymbolCode109, SymbolCode110, SymbolCode111;
	public static int SymbolCode112, SymbolCode113, SymbolCode114, SymbolCode115, SymbolCode116, SymbolCode117, SymbolCode118, SymbolCode119;
	public static int SymbolCode120, SymbolCode121, SymbolCode122, SymbolCode123, SymbolCode124;
	/// <summary>
	/// Token code shifted during error recovery; it is checked against ActionCheck in the same way
	/// as a real token.
	/// </summary>
	public static int ErrorToken;
	public static int SymbolCode126;
	/// <summary>
	/// Upper bound for indexes into ActionTargets; both shift and goto lookups compare against it
	/// before indexing.
	/// </summary>
	public static int ActionTableLength;
	/// <summary>
	/// Size of both the state stack and the value stack; the parse stops with 1 when a push would
	/// go past it.
	/// </summary>
	public static int StackCapacity;
	public static int SymbolCode129;
	/// <summary>
	/// States whose StateBase is above this value try a shift on the lookahead before their default
	/// action.
	/// </summary>
	public static int ShiftThreshold;
	public static int SymbolCode131, SymbolCode132, SymbolCode133, SymbolCode134, SymbolCode135, SymbolCode136;

	/// <summary>
	/// Set to 3 when an error is detected and decremented on each real token shift, so it returns
	/// to 0 only after three tokens shift. While it is nonzero, errors do not add to errorCount,
	/// and at 3 a failing token is discarded instead of recovery starting again.
	/// </summary>
	private int errorFlag = 0;
	/// <summary>
	/// Counts only the errors found while errorFlag is 0, so a cascade of errors inside one
	/// recovery counts once.
	/// </summary>
	private int errorCount = 0;
	/// <summary>
	/// -1 means no token is held, and 0 means end of input; any other value is the token still
	/// waiting to be shifted.
	/// </summary>
	private int lookahead = -1;

	/// <summary>
	/// Value and TokenValue must exist before parsing starts, because the first push clones Value
	/// onto the value stack and the first shift clones TokenValue into Value.
	/// </summary>
	public Parser2(SourceUnit source) {
		base.Value = new ParameterSpec();
		base.TokenValue = new ParameterSpec();
		errorFlag = 0;
		errorCount = 0;
		lookahead = -1;
		Scanner = source;
		Initialize(source);
		// The whole parse runs inside the constructor with the IncludeManager as the token source;
		// the 0 or 1 that Parse returns is not kept, so failure is visible only through errorCount
		// and the reported messages.
		IncludeManager manager = new IncludeManager(this);
		this.Parse(manager);
	}
	/// <summary>
	/// Drives a table-based shift-reduce parse, returning 0 when the accept action is reached and 1
	/// on stack overflow, on failed recovery, or on an error at end of input. Each pass of the
	/// outer loop pushes the current state and Value, and the inner loop runs until a shift, a
	/// reduce, or a recovery chooses the next state.
	/// </summary>
	private int Parse(IncludeManager lexer) {
		int exceptionIndex = 0;
		// stackTop and valueTop start at -1 and always move together, so the value of the symbol
		// whose state is in stateStack[i] sits in valueStack[i].
		int stackTop = -1;
		int valueTop = -1;
		// Set on each reduce to the value index of the rule's last symbol, so the semantic actions
		// can read valueStack[reduceTop - k] as the symbol k places before the last.
		int reduceTop = 0;
		int action;
		int state = 0;
		int[] stateStack = new int[StackCapacity];
		ParameterSpec[] valueStack = new ParameterSpec[StackCapacity];
		while (true) {
			try {
				// The index is raised before the check, so with a capacity of 200 index 199 is
				// still accepted and the push that would use 200 stops the parse.
				if ((stackTop += 1) > StackCapacity - 1) {
					this.ReportError("pcyacc internal stack overflow", "", lexer);
					return 1;
				}
				stateStack[stackTop] = state;
				valueTop++;

				// The value is cloned so that later rule actions that change Value, such as setting
				// IsOptional or ArgName, do not change values already on the stack.
				if (base.Value == null) {
					valueStack[valueTop] = base.Value;
				} else {
					valueStack[valueTop] = (ParameterSpec)base.Value.Clone();
				}

				while (true) {
					// StateBase is read on every inner pass because a reduce or recovery may have
					// changed state without leaving the inner loop.
					action = StateBase[state];

					if (action > ShiftThreshold) {
						// A token is read only when none is held, so a token that did not shift
						// stays in lookahead for the default action and for the states reached
						// after each reduce.
						if (lookahead < 0) {
							int token = lexer.NextToken();
							lookahead = token;
							if (token < 0) {
								// Any negative code from the lexer is treated as end of input,
								// token 0.
								lookahead = 0;
							}
						}

						int index = action + lookahead;
						action = index;
						// With StateBase[state] = 30 and lookahead 7, index is 37; if
						// ActionTargets[37] is 12, the token shifts only when ActionCheck[12]
						// equals 7. When the test fails, action holds a leftover value that the
						// next line replaces.
						if (index >= 0 && action < ActionTableLength && ActionCheck[(action = ActionTargets[action])] == lookahead) {
							// The token is consumed, and its semantic value from TokenValue becomes the new
							// Value that is pushed on the next pass of the outer loop.
							lookahead = -1;
							if (base.TokenValue == null) {
								base.Value = base.TokenValue;
							} else {
								base.Value = (ParameterSpec)base.TokenValue.Clone();
							}
							state = action;
							// Each real shift brings the parser one step closer to leaving
							// recovery mode.
							if (errorFlag > 0) errorFlag--;
							break;
						}
					}
					// Reached when the state has no shift lookup or its shift check failed; -2
					// needs the lookahead, so a token is read here if none is held.
					if ((action = DefaultAction[state]) == -2) {
						if (lookahead < 0) {
							int token = lexer.NextToken();
							lookahead = token;
							if (token < 0) {
								lookahead = 0;
							}
						}
						exceptionIndex = 0;
						// The scan first finds the (-1, state) header, then steps through token
						// pairs. With pairs (-1,5),(12,0),(3,7),(-2,40), state 5 with lookahead 3
						// stops at (3,7) and gives 7, while lookahead 9 runs to (-2,40) and gives
						// 40.
						for (; ExceptionTable[exceptionIndex] != -1 || ExceptionTable[exceptionIndex + 1] != state; exceptionIndex += 2) { }
						while (ExceptionTable[exceptionIndex += 2] >= 0) {
							if (ExceptionTable[exceptionIndex] == lookahead) {
								break;
							}
						}
						// A negative action taken from the exception table is the accept action,
						// and it ends the parse with 0.
						if ((action = ExceptionTable[exceptionIndex + 1]) < 0) {
							return 0;
						}
					}
					// Action 0 is a syntax error; what is done depends on how recently the last
					// error occurred.
					if (action == 0) { //error
						bool recovered = false;
						switch (errorFlag) {
							case 0:
								errorCount++;
								errorFlag = 3;
								// The stack is popped until a state is found that can shift
								// ErrorToken, which is the error token. If the stack
								// empties, recovery fails.
								while (stackTop >= 0) {
									// Each state from the top down is tested for a shift of
									// ErrorToken using the same base-plus-token lookup as a normal
									// shift. For example, a base of 50 and an ErrorToken of 256
									// probe ActionTargets[306].
									action = StateBase[stateStack[stackTop]] + ErrorToken;
									if (action >= 0 && action < ActionTableLength && ActionCheck[(action = ActionTargets[action])] == ErrorToken) {
										// The recovered state is set, and the break out of the
										// inner loop pushes it with the current Value as its value.
										state = action;
										recovered = true;
										break;
									}
									// A state that cannot shift the error token is popped together
									// with its value before the next one is tested.
									stackTop--;
									valueTop--;
								}
								// The loop exits without recovery only once every state, including
								// the start state, has been popped.
								if (!recovered) {
									return 1;
								}
								break;
							case 1: //continuing after error
							case 2:
								// An error within the three-shift window restarts the window but
								// is not counted again.
								errorFlag = 3;
								while (stackTop >= 0) {
									action = StateBase[stateStack[stackTop]] + ErrorToken;
									if (action >= 0 && action < ActionTableLength && ActionCheck[(action = ActionTargets[action])] == ErrorToken) {
										state = action;
										recovered = true;
										break;
									}
									stackTop--;
									valueTop--;
								}
								if (!recovered) {
									return 1;
								}
								break;
							case 3:
								// At errorFlag 3 no token has shifted since recovery began, so the
								// token is dropped; end of input cannot be dropped, and the parse
								// fails.
								if (lookahead == 0) {
									return 1;
								}
								// The inner loop continues in the same state and reads a fresh
								// token on its next pass.
								lookahead = -1;
								break;
						}
						// A recovered state leaves the inner loop so that it is pushed; after a
						// discarded token, the inner loop retries the same state.
						if (recovered) {
							break;
						}
					} else {
						// With valueTop 10 and a rule of length 3, reduceTop is 10 and valueTop
						// becomes 7, so the rule's symbols sit in slots 8, 9 and 10, which are
						// reduceTop-2, reduceTop-1 and reduceTop.
						reduceTop = valueTop;
						stackTop -= RuleLength[action];
						valueTop -= RuleLength[action];
						// The default result of a rule is a copy of its first symbol's value; for
						// an empty rule the slot read is the one just above the new top.
						if (valueStack[valueTop + 1] == null) {
							base.Value = valueStack[valueTop + 1];
						} else {
							base.Value = (ParameterSpec)valueStack[valueTop + 1].Clone();
						}
						int rule = action;
						action = RuleSymbol[action];
						// The goto lookup uses the state left on top after the pop, and that
						// state's number is added to the nonterminal's base.
						int gotoIndex = GotoBase[action] + stateStack[stackTop] + 1;
						// The condition assigns state as a side effect; when the index is out of
						// range or the check does not match the negated nonterminal, the default
						// goto replaces it.
						if (gotoIndex >= ActionTableLength || (ActionCheck[(state = ActionTargets[gotoIndex])] != -action)) {
							state = ActionTargets[GotoBase[action]];
						}
						// Actions are chosen by rule number after the goto state is already known,
						// so they may replace or change Value but do not affect which state comes
						// next.
						switch (rule) {
							case 1:
							this.Actions.EndSymbolTable();
							break;
							case 7:
							// reduceTop - 1 is the second-to-last symbol of the rule being
							// reduced.
							this.Actions.CloseNamedUnit(valueStack[reduceTop - 1]);
							break;
							case 14:
							this.Actions.CloseNamedBody(valueStack[reduceTop - 1]);
							break;
							case 15:
							base.Converter.ApplyMainBody();
							break;
							case 34:
							this.Actions.CloseNamedScope(valueStack[reduceTop - 2]);
							break;
							case 35:
							this.Actions.CloseNamedScope(valueStack[reduceTop - 1]);
							break;
							case 38:
							// Rules that push 0 start a fresh count; the paired rules pop the top
							// count and push that same value back.
							Scanner.Resources.PushArgCount(0);
							break;
							case 39:
							Scanner.Resources.PushArgCount(Scanner.Resources.PopArgCount());
							break;
							case 40:
							this.Actions.RegisterScopeName(valueStack[reduceTop]);
							break;
							case 41:
							base.Converter.ApplyMainBody();
							break;
							case 58:
							this.Actions.CloseNamedRegion(valueStack[reduceTop - 1]);
							break;
							case 64:
							this.Actions.FlushAndPop();
							break;
							case 65:
							this.Actions.FlushAndPop();
							break;
							case 67:
							this.Actions.BeginInitialization();
							break;
							case 68:
							this.Actions.BeginFinalization();
							break;
							case 95:
							this.Actions.DeclareConstantSimple(valueStack[reduceTop - 2]);
							break;
							case 111:
							this.Actions.EndBlockCleanup();
							break;
							case 112:
							this.Actions.EndBlockCleanup();
							break;
							case 115:
							this.Actions.DeclareConstantSimple(valueStack[reduceTop - 2]);
							break;
							case 116:
							this.Actions.DeclareConstant(valueStack[reduceTop - 4]);
							break;
							case 119:
							base.Emitter.EmitCharOperator(valueStack[reduceTop - 1]);
							break;
							case 121:
							base.Emitter.EmitCharOperator(valueStack[reduceTop - 1]);
							break;
							case 123:
							base.Emitter.EmitCharOperator(valueStack[reduceTop - 1]);
							break;
							case 124:
							// The last symbol's value is handed to the translator directly, not a
							// copy.
							base.Translator.TranslateOrSkip(valueStack[reduceTop]);
							break;
							case 127:
							base.Emitter.EmitNullLiteral();
							break;
							case 128:
							base.Emitter.EmitNullLiteral();
							break;
							case 131:
							base.Emitter.EmitNegation();
							break;
							case 132:
							base.Emitter.EmitUnarySign(valueStack[reduceTop - 1]);
							break;
							case 133:
							base.Converter.WriteSetLiteral();
							break;
							case 134:
							// These rules pass the last symbol's value up without cloning, so the
							// same object sits in Value and in the released stack slot.
							base.Value = valueStack[reduceTop];
							break;
							case 135:
							base.Value = valueStack[reduceTop];
							break;
							case 136:
							// The result of PrepareArgument replaces the copied first-symbol
							// value, built from the last two symbols of the rule.
							base.Value = base.Translator.PrepareArgument(valueStack[reduceTop - 1], valueStack[reduceTop]);
							break;
							case 137:
							// Setting IsOptional and IsOut here changes Value, which is either the
							// default copy or a value from an earlier case, before Value is pushed.
							base.Value.IsOptional = true;
							base.Value.IsOut = true;
							break;
							case 138:
							base.Value = valueStack[reduceTop];
							break;
							case 139:
							base.Value = valueStack[reduceTop];
							break;
							case 140:
							base.Value.IsOptional = true;
							base.Value.IsOut = false;
							break;
							case 141:
							Scanner.Options.PushArgCount(0);
							break;
							case 142:
							Scanner.Options.PushArgCount(Scanner.Options.PopArgCount());
							break;
							case 143:
							Scanner.Options.PushArgCount(0);
							break;
							case 144:
							Scanner.Options.PushArgCount(Scanner.Options.PopArgCount());
							break;
							case 145:
							base.Converter.ClearStatementIfFalse(false);
							break;
							case 146:
							base.Converter.ClearStatementIfFalse(true);
							break;
							case 147:
							Scanner.Options.PushArgCount(0);
							break;
							case 148:
							Scanner.Options.PushArgCount(Scanner.Options.PopArgCount());
							break;
							case 150:
							base.Converter.MakeRange();
							break;
							case 151:
							base.Emitter.EmitLiteral(valueStack[reduceTop]);
							break;
							case 152:
							base.Emitter.EmitBoolean(true);
							break;
							case 153:
							base.Emitter.EmitBoolean(false);
							break;
							case 154:
							// The operator code is stored on the copy of the first symbol's value,
							// so only the rule's result carries it.
							base.Value.ArgName = "+";
							break;
							case 155:
							base.Value.ArgName = "-";
							break;
							case 159:
							base.Converter.WriteEmptySet();
							break;
							case 160:
							base.Converter.WriteBracedSet();
							break;
							case 161:
							Scanner.Options.PushArgCount(0);
							break;
							case 162:
							Scanner.Options.PushArgCount(Scanner.Options.PopArgCount());
							break;
							case 163:
							base.Converter.WriteBracedSetWithSpace();
							break;
							case 164:
							Scanner.Options.PushArgCount(0);
							break;
							case 165:
							Scanner.Options.PushArgCount(Scanner.Options.PopArgCount());
							break;
							case 169:
							// parseMode is set to -1 before EndTypeDeclaration is called, so the call sees the reset
							// value.
							this.Actions.parseMode = -1;
							this.Actions.EndTypeDeclaration();
							break;
							case 170:
							this.Actions.EnterTypeDeclaration(valueStack[reduceTop - 1]);
							break;
							case 180:
							// The count passed to DiscardValues differs between rules 180 and 182.
							base.Converter.DiscardValues(2);
							break;
							case 182:
							base.Converter.DiscardValues(1);
							break;
							case 189:
							base.Converter.AssignResult(valueStack[reduceTop - 2]);
							break;
							case 202:
							this.Actions.ApplyDocComment();
							break;
							case 203:
							this.Actions.ExitRecord();
							break;
							case 212:
							this.Actions.SetFieldDefaults();
							break;
							case 213:
							Scanner.Resources.PushArgCount(0);
							break;
							case 214:
							Scanner.Resources.PushArgCount(Scanner.Resources.PopArgCount());
							break;
							case 215:
							this.Actions.RegisterScopeName(valueStack[reduceTop]);
							break;
							case 249:
							this.Actions.parseMode = 1;
							break;
							case 261:
							this.Actions.SetFieldDefaults();
							break;
							case 262:
							Scanner.Resources.PushArgCount(0);
							break;
							case 263:
							Scanner.Resources.PushArgCount(Scanner.Resources.PopArgCount());
							break;
							case 264:
							this.Actions.RegisterScopeName(valueStack[reduceTop]);
							break;
							case 265:
							this.Actions.EndBlockCleanup();
							break;
							case 272:
							this.Actions.BeginConvert(valueStack[reduceTop], false);
							break;
							case 275:
							this.Actions.BeginConvert(valueStack[reduceTop], false);
							break;
							case 284:
							this.Actions.parseMode = 1;
							break;
							case 285:
							this.Actions.parseMode = 1;
							break;
							case 307:
							this.Actions.ClearProperty();
							break;
							case 308:
							this.Actions.SetFieldDefaults();
							break;
							case 309:
							Scanner.Resources.PushArgCount(0);
							break;
							case 310:
							Scanner.Resources.PushArgCount(Scanner.Resources.PopArgCount());
							break;
							case 311:
							this.Actions.RegisterScopeName(valueStack[reduceTop]);
							break;
							case 313:
							this.Actions.EndBlockCleanup();
							break;
							case 314:
							this.Actions.EndBlockCleanup();
							break;
							case 315:
							this.Actions.EndBlockCleanup();
							break;
							case 316:
							this.Actions.EndBlockCleanup();
							break;
							case 318:
							this.Actions.EndBlockCleanup();
							break;
							case 319:
							this.Actions.EndBlockCleanup();
							break;
							// RegisterScopeName must run before BindPropertyFromArgs, because both act on the generator state that
							// the same rule builds.
							case 351:
							this.Actions.RegisterScopeName(valueStack[reduceTop]);
							this.Actions.BindPropertyFromArgs();
							break;
							case 357:
							this.Actions.SetIndexFlag(valueStack[reduceTop - 1]);
							break;
							case 380:
							this.Actions.NoOpStep();
							break;
							case 381:
							this.Actions.SetPropertyAccessor();
							break;
							case 382:
							this.Actions.NoOpMarker();
							break;
							case 383:
							this.Actions.NoOpBoundary();
							break;
							case 384:
							this.Actions.SetDefaultValue();
							break;
							case 386:
							// Only the name is passed, taken from the rule's last symbol.
							this.Actions.SetGetterName(valueStack[reduceTop].ArgName);
							break;
							case 387:
							this.Actions.SetSetterName(valueStack[reduceTop].ArgName);
							break;
							case 392:
							this.Actions.IgnoreLabel(valueStack[reduceTop].ArgName);
							break;
							case 400:
							this.Actions.parseMode = 2;
							break;
							case 405:
							this.Actions.parseMode = 2;
							break;
							case 412:
							this.Actions.EndBlockCleanup();
							break;
							case 413:
							this.Actions.EndBlockCleanup();
							break;
							case 415:
							this.Actions.EndBlockCleanup();
							break;
							case 416:
							this.Actions.EndBlockCleanup();
							break;
							case 419:
							// The fourth-to-last and second-to-last symbols are passed, which
							// skips the symbols between them.
							base.Converter.WriteSimpleAssignment(valueStack[reduceTop - 3], valueStack[reduceTop - 1]);
							break;
							case 420:
							base.Converter.WriteSimpleAssignment(valueStack[reduceTop - 3], valueStack[reduceTop - 1]);
							break;
							case 424:
							this.Actions.EmitFieldDeclarations();
							break;
							case 429:
							Scanner.Resources.PushArgCount(0);
							break;
							case 430:
							Scanner.Resources.PushArgCount(Scanner.Resources.PopArgCount());
							break;
							case 431:
							this.Actions.RegisterScopeName(valueStack[reduceTop]);
							break;
							case 432:
							base.Converter.DiscardTopValue();
							break;
							case 439:
							this.Actions.FinishRoutineBody();
							break;
							case 440:
							this.Actions.FinishRoutineBody();
							break;
							case 447:
							this.Actions.FinishRoutineBody();
							break;
							case 448:
							this.Actions.FinishRoutineBody();
							break;
							case 453:
							this.Actions.BeginConvert(valueStack[reduceTop], false);
							break;
							case 455:
							this.Actions.BeginConvert(valueStack[reduceTop], true);
							break;
							case 482:
							this.Actions.AddInteropReference();
							break;
							case 483:
							this.Actions.AddDllImport();
							break;
							case 484:
							this.Actions.AddDllImportWithEntry();
							break;
							case 495:
							base.Converter.ApplyMainBody();
							break;
							case 501:
							this.Actions.SkipArgumentTail();
							break;
							case 502:
							this.Actions.SkipArgument();
							break;
							case 503:
							this.Actions.SkipArgument();
							break;
							case 504:
							this.Actions.SkipEntry();
							break;
							case 505:
							this.Actions.SkipEntry();
							break;
							case 508:
							this.Actions.SkipEntry();
							break;
							case 509:
							this.Actions.SkipArgumentTail();
							break;
							case 513:
							base.Value.IsInput = true;
							break;
							case 514:
							base.Value.IsInput = false;
							break;
							case 515:
							Scanner.Resources.PushArgCount(0);
							break;
							case 516:
							Scanner.Resources.PushArgCount(Scanner.Resources.PopArgCount());
							break;
							case 517:
							this.Actions.RegisterScopeName(valueStack[reduceTop]);
							break;
							case 526:
							base.Converter.WriteLabel(valueStack[reduceTop - 1]);
							break;
							case 532:
							base.Converter.EndIf();
							break;
							case 542:
							base.Translator.TranslateAndRelease(valueStack[reduceTop - 2]);
							break;
							case 543:
							base.Translator.TranslateOrSkip(valueStack[reduceTop]);
							base.Converter.WriteExpressionStatement();
							break;
							case 544:
							base.Converter.WriteGoto(valueStack[reduceTop].ArgName);
							break;
							case 547:
							base.Converter.EndCurrentBlock();
							break;
							case 551:
							base.Converter.BeginIf();
							break;
							case 552:
							// These rules each tag Value with a one-character code stored in
							// ArgName; a later rule can read it from the stack, as the
							// EmitCharOperator cases do with reduceTop - 1.
							base.Converter.BeginElse();
							break;
							case 557:
							base.Converter.EndCase(true);
							break;
							case 558:
							base.Converter.EndCase(false);
							break;
							case 559:
							base.Converter.BeginCase();
							break;
							case 563:
							base.Converter.WriteCaseBreak();
							break;
							case 564:
							base.Converter.WriteCaseLabel();
							break;
							case 565:
							base.Converter.PushEmpty();
							break;
							case 566:
							base.Converter.DuplicateTop();
							break;
							case 568:
							base.Converter.MakeRange();
							break;
							case 569:
							base.Converter.WriteCaseBreak();
							break;
							case 570:
							base.Converter.WriteCaseDefault();
							break;
							case 571:
							base.Converter.EndRepeat();
							break;
							case 572:
							base.Converter.BeginRepeat();
							break;
							case 573:
							base.Converter.EndWhile();
							break;
							case 574:
							base.Converter.BeginWhile();
							break;
							case 575:
							// BeginFor takes the third-to-last and the last symbol of the rule.
							base.Converter.BeginFor(valueStack[reduceTop - 2], valueStack[reduceTop]);
							break;
							case 576:
							base.Converter.EndFor();
							break;
							case 577:
							base.Value.IsOptional = true;
							break;
							case 578:
							base.Value.IsOptional = false;
							break;
							case 580:
							base.Translator.EndTemp();
							break;
							case 581:
							base.Translator.NoOpEnd();
							break;
							case 584:
							base.Translator.BeginNestedTemp();
							break;
							case 585:
							base.Translator.BeginNestedTemp();
							break;
							case 586:
							base.Translator.BeginTemp();
							break;
							case 587:
							base.Converter.WriteInheritedCall(false);
							break;
							case 589:
							base.Converter.BeginTry();
							break;
							case 590:
							base.Converter.EndTryBlock();
							break;
							case 591:
							base.Converter.EndExceptBlock();
							break;
							case 592:
							base.Converter.BeginFinally();
							break;
							case 593:
							base.Converter.BeginFinallyGuard();
							break;
							case 600:
							base.Converter.EndCatch();
							break;
							case 601:
							base.Converter.BeginCatchAll();
							break;
							case 602:
							base.Converter.EndCatch();
							break;
							case 603:
							base.Converter.BeginCatchTyped(valueStack[reduceTop]);
							break;
							case 604:
							// BeginCatchOnVariable gets the third-to-last and the last symbol of
							// the rule.
							base.Converter.BeginCatchOnVariable(valueStack[reduceTop - 2], valueStack[reduceTop]);
							break;
							case 605:
							base.Value = valueStack[reduceTop];
							break;
							case 606:
							base.Value = valueStack[reduceTop];
							break;
							case 608:
							base.Converter.WriteThrow(false);
							break;
							case 609:
							base.Converter.WriteThrow(true);
							break;
							case 610:
							base.Converter.WriteThrow(true);
							break;
							case 613:
							base.Value = valueStack[reduceTop];
							break;
							case 614:
							base.Value = valueStack[reduceTop];
							break;
							case 617:
							base.Value = valueStack[reduceTop];
							break;
							case 618:
							base.Value = valueStack[reduceTop];
							// The last symbol's value becomes the result before the converter is
							// told about the call.
							base.Converter.MarkInheritedCall();
							break;
							case 619:
							base.Value = valueStack[reduceTop];
							break;
							case 620:
							base.Value = base.Translator.PrepareArgument(valueStack[reduceTop - 1], valueStack[reduceTop]);
							break;
							case 621:
							base.Emitter.EmitGroupedOperand();
							// IsDefault is set on Value after the operand is emitted, so it marks
							// the result that the outer loop pushes next.
							base.Value.IsDefault = true;
							break;
							case 622:
							base.Value.IsOptional = true;
							base.Value.IsOut = true;
							break;
							case 623:
							base.Value = valueStack[reduceTop];
							break;
							case 624:
							base.Value = valueStack[reduceTop];
							break;
							case 625:
							base.Value.IsOptional = true;
							base.Value.IsOut = false;
							break;
							case 626:
							base.Converter.ClearStatementIfFalse(false);
							break;
							case 628:
							Scanner.Options.PushArgCount(0);
							break;
							case 629:
							Scanner.Options.PushArgCount(Scanner.Options.PopArgCount());
							break;
							case 631:
							base.Emitter.EmitCharOperator(valueStack[reduceTop - 1]);
							break;
							case 634:
							base.Value.ArgName = ">";
							break;
							case 635:
							base.Value.ArgName = "<";
							break;
							case 636:
							base.Value.ArgName = "L";
							break;
							case 637:
							base.Value.ArgName = "G";
							break;
							case 638:
							base.Value.ArgName = "N";
							break;
							case 639:
							base.Value.ArgName = "I";
							break;
							case 640:
							base.Value.ArgName = "S";
							break;
							case 641:
							base.Value.ArgName = "B";
							break;
							case 642:
							base.Value.ArgName = "=";
							break;
							case 643:
							base.Value.ArgName = "+";
							break;
							case 644:
							base.Value.ArgName = "-";
							break;
							case 645:
							base.Value.ArgName = "O";
							break;
							case 646:
							base.Value.ArgName = "X";
							break;
							case 647:
							base.Value.ArgName = "*";
							break;
							case 648:
							base.Value.ArgName = "/";
							break;
							case 649:
							base.Value.ArgName = "D";
							break;
							case 650:
							base.Value.ArgName = "M";
							break;
							case 651:
							base.Value.ArgName = "A";
							break;
							case 652:
							base.Value.ArgName = "H";
							break;
							case 653:
							base.Value.ArgName = "R";
							break;
							case 655:
							base.Emitter.EmitCharOperator(valueStack[reduceTop - 1]);
							break;
							case 657:
							base.Emitter.EmitCharOperator(valueStack[reduceTop - 1]);
							break;
							case 658:
							base.Translator.TranslateOrSkip(valueStack[reduceTop]);
							break;
							case 661:
							base.Converter.WriteArrayLiteral();
							break;
							case 662:
							base.Emitter.EmitNullLiteral();
							break;
							case 663:
							base.Emitter.EmitNullLiteral();
							break;
							case 664:
							base.Emitter.EmitNegation();
							break;
							case 665:
							base.Emitter.EmitUnarySign(valueStack[reduceTop - 1]);
							break;
							case 666:
							base.Converter.ClearStatementIfFalse(false);
							break;
							case 668:
							Scanner.Options.PushArgCount(0);
							break;
							case 669:
							Scanner.Options.PushArgCount(Scanner.Options.PopArgCount());
							break;
							case 671:
							base.Converter.MakeRange();
							break;
							case 672:
							// Like the other literal rules, this passes the stack value itself,
							// while Value keeps the copy of the first symbol.
							base.Emitter.EmitStringLiteral(valueStack[reduceTop]);
							break;
						}
						// After a reduce, the outer loop pushes the goto state together with Value as
						// the rule's value.
						break;
					}
				}
			} catch (Exception ex) {
				// Any exception in a step is reported, and parsing goes on; the outer loop then
				// starts again from its top, so the current state is pushed again with the current
				// Value.
				Scanner.ReportError(ex.Message);
			}
		}
	}

	/// <summary>
	/// Writes message and detail to the console joined with no separator.
	/// </summary>
	public void ReportError(string message, string detail, IncludeManager lexer) {
		System.Console.WriteLine(message + detail);
	}
}
