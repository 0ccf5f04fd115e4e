using System;

/// <summary>
/// Table-driven shift/reduce parser. The static tables and symbol codes must be filled before an
/// instance is built, because the constructor parses at once. StackCapacity sizes both stacks, and
/// ActionTableLength bounds every ActionTargets lookup.
/// </summary>
public class Parser2 : ParserBase {
	public static int[] ExceptionTable;
	public static int[] ActionTargets;
	public static int[] StateBase;
	public static int[] GotoBase;
	public static int[] RuleSymbol;
	public static int[] RuleLength;
	public static int[] ActionCheck;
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
	public static int CurrentTokenCode;
	public static int SymbolCode126;
	public static int ActionTableLength;
	public static int StackCapacity;
	public static int SymbolCode129;
	public static int ShiftThreshold;
	public static int SymbolCode131, SymbolCode132, SymbolCode133, SymbolCode134, SymbolCode135, SymbolCode136;

	/// <summary>
	/// errorFlag counts down from 3 after a syntax error; each shift lowers it by one, and only at
	/// 0 does a new error raise errorCount. A lookahead of -1 means no token has been read yet.
	/// </summary>
	private int errorFlag = 0;
	private int errorCount = 0;
	private int lookahead = -1;

	/// <summary>
	/// F and E must exist before parsing starts, because the first push clones F onto the value
	/// stack and the first shift clones E into F.
	/// </summary>
	public Parser2(SourceUnit source) {
		base.F = new ParameterSpec();
		base.E = new ParameterSpec();
		errorFlag = 0;
		errorCount = 0;
		lookahead = -1;
		Scanner = source;
		dz(source);
		IncludeManager manager = new IncludeManager(this);
		// The whole source is parsed inside the constructor; the result code from Parse is not
		// kept.
		this.Parse(manager);
	}
	/// <summary>
	/// Returns 0 when the tables accept the input, and 1 when the stack overflows or error recovery
	/// cannot find a state that accepts the error token.
	/// </summary>
	private int Parse(IncludeManager lexer) {
		int exceptionIndex = 0;
		int stackTop = -1;
		int valueTop = -1;
		int reduceTop = 0;
		int action;
		int state = 0;
		int[] stateStack = new int[StackCapacity];
		ParameterSpec[] valueStack = new ParameterSpec[StackCapacity];
		while (true) {
			try {
				// The state stack and value stack grow together, so valueTop always equals
				// stackTop. Overflow is checked before writing, so index StackCapacity is never
				// touched.
				if ((stackTop += 1) > StackCapacity - 1) {
					this.ReportError("pcyacc internal stack overflow", "", lexer);
					return 1;
				}
				stateStack[stackTop] = state;
				valueTop++;

				// The value is cloned so that later rule actions that change F, such as setting
				// IsOptional or ArgName, do not change values already on the stack.
				if (base.F == null) {
					valueStack[valueTop] = base.F;
				} else {
					valueStack[valueTop] = (ParameterSpec)base.F.Clone();
				}

				while (true) {
					action = StateBase[state];

					// Only states whose base is above ShiftThreshold have shift entries. Other
					// states go straight to their default action without reading a token.
					if (action > ShiftThreshold) {
						if (lookahead < 0) {
							int token = lexer.NextToken();
							lookahead = token;
							// Any negative token from the lexer is folded into 0, the end-of-input
							// code. The error handler relies on this to stop when errors reach the
							// end of input.
							if (token < 0) {
								lookahead = 0;
							}
						}

						int index = action + lookahead;
						action = index;
						// A packed-table hit needs the slot to be in range and its ActionCheck
						// entry to match the lookahead. Otherwise the slot belongs to another
						// state and the default action applies. For example, a base of 100 and a
						// token of 7 probe slot 107.
						if (index >= 0 && action < ActionTableLength && ActionCheck[(action = ActionTargets[action])] == lookahead) {
							// The token is consumed, and its semantic value from E becomes the new
							// F that is pushed on the next pass of the outer loop.
							lookahead = -1;
							if (base.E == null) {
								base.F = base.E;
							} else {
								base.F = (ParameterSpec)base.E.Clone();
							}
							state = action;
							if (errorFlag > 0) errorFlag--;
							break;
						}
					}
					// -2 marks a state whose action depends on the lookahead but is kept in
					// ExceptionTable rather than in the packed table.
					if ((action = DefaultAction[state]) == -2) {
						if (lookahead < 0) {
							int token = lexer.NextToken();
							lookahead = token;
							if (token < 0) {
								lookahead = 0;
							}
						}
						exceptionIndex = 0;
						// ExceptionTable holds pairs. A block starts with (-1, state), and then
						// (token, action) pairs follow until a pair with a negative token. The
						// scan assumes every state marked -2 has a block; there is no bound on the
						// search.
						for (; ExceptionTable[exceptionIndex] != -1 || ExceptionTable[exceptionIndex + 1] != state; exceptionIndex += 2) { }
						// The search stops at the first matching token or at the closing pair. The
						// action in the closing pair then serves as that state's fallback.
						while (ExceptionTable[exceptionIndex += 2] >= 0) {
							if (ExceptionTable[exceptionIndex] == lookahead) {
								break;
							}
						}
						// A negative action here is accept, so parsing ends with success.
						if ((action = ExceptionTable[exceptionIndex + 1]) < 0) {
							return 0;
						}
					}
					// Action 0 is the error action. Any other value is a rule number to reduce by.
					if (action == 0) { //error
						bool recovered = false;
						switch (errorFlag) {
							case 0:
								errorCount++;
								errorFlag = 3;
								// The stack is popped until a state is found that can shift
								// CurrentTokenCode, which is the error token. If the stack
								// empties, recovery fails.
								while (stackTop >= 0) {
									action = StateBase[stateStack[stackTop]] + CurrentTokenCode;
									if (action >= 0 && action < ActionTableLength && ActionCheck[(action = ActionTargets[action])] == CurrentTokenCode) {
										// The recovered state is set, and the break out of the
										// inner loop pushes it with the current F as its value.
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
							// Cases 1 and 2 are a repeat error before three tokens have shifted.
							// The same recovery runs, but errorCount is not raised again.
							case 1: //continuing after error
							case 2:
								errorFlag = 3;
								while (stackTop >= 0) {
									action = StateBase[stateStack[stackTop]] + CurrentTokenCode;
									if (action >= 0 && action < ActionTableLength && ActionCheck[(action = ActionTargets[action])] == CurrentTokenCode) {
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
							// Errors right after recovery discard one input token at a time.
							// Hitting end of input here gives up, which keeps recovery from
							// looping forever.
							case 3:
								if (lookahead == 0) {
									return 1;
								}
								lookahead = -1;
								break;
						}
						if (recovered) {
							break;
						}
					} else {
						// reduceTop keeps the pre-pop top, so valueStack[reduceTop] is the last
						// symbol of the rule and reduceTop-k is k symbols before it. For a rule of
						// length 3, reduceTop-2 is its first symbol.
						reduceTop = valueTop;
						stackTop -= RuleLength[action];
						valueTop -= RuleLength[action];
						// The default result is a copy of the rule's first symbol value. For an
						// empty rule this is the slot just above the remaining stack.
						if (valueStack[valueTop + 1] == null) {
							base.F = valueStack[valueTop + 1];
						} else {
							base.F = (ParameterSpec)valueStack[valueTop + 1].Clone();
						}
						int rule = action;
						action = RuleSymbol[action];
						// Goto lookup uses the left-hand symbol's base plus the uncovered state
						// plus one. A match is stored in ActionCheck as the negated symbol. If
						// there is no match, the symbol's default goto at GotoBase[lhs] is used.
						int gotoIndex = GotoBase[action] + stateStack[stackTop] + 1;
						if (gotoIndex >= ActionTableLength || (ActionCheck[(state = ActionTargets[gotoIndex])] != -action)) {
							state = ActionTargets[GotoBase[action]];
						}
						// Each case runs the generator or scanner hook for a recognised rule.
						// Rules not listed keep the default result set above.
						switch (rule) {
							case 1:
							this.G.aot();
							break;
							case 7:
							this.G.N(valueStack[reduceTop - 1]);
							break;
							case 14:
							this.G.O(valueStack[reduceTop - 1]);
							break;
							case 15:
							base.J.F();
							break;
							case 34:
							this.G.L(valueStack[reduceTop - 2]);
							break;
							case 35:
							this.G.L(valueStack[reduceTop - 1]);
							break;
							case 38:
							Scanner.Resources.D(0);
							break;
							case 39:
							Scanner.Resources.D(Scanner.Resources.D());
							break;
							case 40:
							this.G.H(valueStack[reduceTop]);
							break;
							case 41:
							base.J.F();
							break;
							case 58:
							this.G.M(valueStack[reduceTop - 1]);
							break;
							case 64:
							this.G.apk();
							break;
							case 65:
							this.G.apk();
							break;
							case 67:
							this.G.api();
							break;
							case 68:
							this.G.apj();
							break;
							case 95:
							this.G.S(valueStack[reduceTop - 2]);
							break;
							case 111:
							this.G.aon();
							break;
							case 112:
							this.G.aon();
							break;
							case 115:
							this.G.S(valueStack[reduceTop - 2]);
							break;
							case 116:
							this.G.R(valueStack[reduceTop - 4]);
							break;
							case 119:
							base.I.H(valueStack[reduceTop - 1]);
							break;
							case 121:
							base.I.H(valueStack[reduceTop - 1]);
							break;
							case 123:
							base.I.H(valueStack[reduceTop - 1]);
							break;
							case 124:
							base.H.I(valueStack[reduceTop]);
							break;
							case 127:
							base.I.D();
							break;
							case 128:
							base.I.D();
							break;
							case 131:
							base.I.F();
							break;
							case 132:
							base.I.G(valueStack[reduceTop - 1]);
							break;
							case 133:
							base.J.asp();
							break;
							case 134:
							// These rules pass the last symbol's value up without cloning, so the
							// same object sits in F and in the released stack slot.
							base.F = valueStack[reduceTop];
							break;
							case 135:
							base.F = valueStack[reduceTop];
							break;
							case 136:
							base.F = base.H.E(valueStack[reduceTop - 1], valueStack[reduceTop]);
							break;
							case 137:
							// Setting IsOptional and IsOut here changes F, which is either the
							// default copy or a value from an earlier case, before F is pushed.
							base.F.IsOptional = true;
							base.F.IsOut = true;
							break;
							case 138:
							base.F = valueStack[reduceTop];
							break;
							case 139:
							base.F = valueStack[reduceTop];
							break;
							case 140:
							base.F.IsOptional = true;
							base.F.IsOut = false;
							break;
							case 141:
							Scanner.Options.D(0);
							break;
							case 142:
							Scanner.Options.D(Scanner.Options.D());
							break;
							case 143:
							Scanner.Options.D(0);
							break;
							case 144:
							Scanner.Options.D(Scanner.Options.D());
							break;
							case 145:
							base.J.D(false);
							break;
							case 146:
							base.J.D(true);
							break;
							case 147:
							Scanner.Options.D(0);
							break;
							case 148:
							Scanner.Options.D(Scanner.Options.D());
							break;
							case 150:
							base.J.R();
							break;
							case 151:
							base.I.E(valueStack[reduceTop]);
							break;
							case 152:
							base.I.D(true);
							break;
							case 153:
							base.I.D(false);
							break;
							case 154:
							// These rules record a one-character tag in ArgName. Later rules read
							// it back through valueStack[reduceTop].ArgName, so each tag must stay
							// distinct and must match what those readers expect.
							base.F.ArgName = "+";
							break;
							case 155:
							base.F.ArgName = "-";
							break;
							case 159:
							base.J.asq();
							break;
							case 160:
							base.J.asr();
							break;
							case 161:
							Scanner.Options.D(0);
							break;
							case 162:
							Scanner.Options.D(Scanner.Options.D());
							break;
							case 163:
							base.J.ass();
							break;
							case 164:
							Scanner.Options.D(0);
							break;
							case 165:
							Scanner.Options.D(Scanner.Options.D());
							break;
							case 169:
							// aob is set to -1 before aov is called, so the call sees the reset
							// value.
							this.G.aob = -1;
							this.G.aov();
							break;
							case 170:
							this.G.Q(valueStack[reduceTop - 1]);
							break;
							case 180:
							base.J.F(2);
							break;
							case 182:
							base.J.F(1);
							break;
							case 189:
							base.J.D(valueStack[reduceTop - 2]);
							break;
							case 202:
							this.G.apm();
							break;
							case 203:
							this.G.apl();
							break;
							case 212:
							this.G.aow();
							break;
							case 213:
							Scanner.Resources.D(0);
							break;
							case 214:
							Scanner.Resources.D(Scanner.Resources.D());
							break;
							case 215:
							this.G.H(valueStack[reduceTop]);
							break;
							case 249:
							this.G.aob = 1;
							break;
							case 261:
							this.G.aow();
							break;
							case 262:
							Scanner.Resources.D(0);
							break;
							case 263:
							Scanner.Resources.D(Scanner.Resources.D());
							break;
							case 264:
							this.G.H(valueStack[reduceTop]);
							break;
							case 265:
							this.G.aon();
							break;
							case 272:
							this.G.G(valueStack[reduceTop], false);
							break;
							case 275:
							this.G.G(valueStack[reduceTop], false);
							break;
							case 284:
							this.G.aob = 1;
							break;
							case 285:
							this.G.aob = 1;
							break;
							case 307:
							this.G.aoh();
							break;
							case 308:
							this.G.aow();
							break;
							case 309:
							Scanner.Resources.D(0);
							break;
							case 310:
							Scanner.Resources.D(Scanner.Resources.D());
							break;
							case 311:
							this.G.H(valueStack[reduceTop]);
							break;
							case 313:
							this.G.aon();
							break;
							case 314:
							this.G.aon();
							break;
							case 315:
							this.G.aon();
							break;
							case 316:
							this.G.aon();
							break;
							case 318:
							this.G.aon();
							break;
							case 319:
							this.G.aon();
							break;
							// H must run before apd, because both act on the generator state that
							// the same rule builds.
							case 351:
							this.G.H(valueStack[reduceTop]);
							this.G.apd();
							break;
							case 357:
							this.G.J(valueStack[reduceTop - 1]);
							break;
							case 380:
							this.G.Z();
							break;
							case 381:
							this.G.ape();
							break;
							case 382:
							this.G.aoe();
							break;
							case 383:
							this.G.aof();
							break;
							case 384:
							this.G.aog();
							break;
							case 386:
							this.G.G(valueStack[reduceTop].ArgName);
							break;
							case 387:
							this.G.I(valueStack[reduceTop].ArgName);
							break;
							case 392:
							this.G.H(valueStack[reduceTop].ArgName);
							break;
							case 400:
							this.G.aob = 2;
							break;
							case 405:
							this.G.aob = 2;
							break;
							case 412:
							this.G.aon();
							break;
							case 413:
							this.G.aon();
							break;
							case 415:
							this.G.aon();
							break;
							case 416:
							this.G.aon();
							break;
							case 419:
							base.J.E(valueStack[reduceTop - 3], valueStack[reduceTop - 1]);
							break;
							case 420:
							base.J.E(valueStack[reduceTop - 3], valueStack[reduceTop - 1]);
							break;
							case 424:
							this.G.aox();
							break;
							case 429:
							Scanner.Resources.D(0);
							break;
							case 430:
							Scanner.Resources.D(Scanner.Resources.D());
							break;
							case 431:
							this.G.H(valueStack[reduceTop]);
							break;
							case 432:
							base.J.ast();
							break;
							case 439:
							this.G.aoy();
							break;
							case 440:
							this.G.aoy();
							break;
							case 447:
							this.G.aoy();
							break;
							case 448:
							this.G.aoy();
							break;
							case 453:
							this.G.G(valueStack[reduceTop], false);
							break;
							case 455:
							this.G.G(valueStack[reduceTop], true);
							break;
							case 482:
							this.G.apa();
							break;
							case 483:
							this.G.apb();
							break;
							case 484:
							this.G.apc();
							break;
							case 495:
							base.J.F();
							break;
							case 501:
							this.G.aph();
							break;
							case 502:
							this.G.apf();
							break;
							case 503:
							this.G.apf();
							break;
							case 504:
							this.G.apg();
							break;
							case 505:
							this.G.apg();
							break;
							case 508:
							this.G.apg();
							break;
							case 509:
							this.G.aph();
							break;
							case 513:
							base.F.IsInput = true;
							break;
							case 514:
							base.F.IsInput = false;
							break;
							case 515:
							Scanner.Resources.D(0);
							break;
							case 516:
							Scanner.Resources.D(Scanner.Resources.D());
							break;
							case 517:
							this.G.H(valueStack[reduceTop]);
							break;
							case 526:
							base.J.G(valueStack[reduceTop - 1]);
							break;
							case 532:
							base.J.K();
							break;
							case 542:
							base.H.J(valueStack[reduceTop - 2]);
							break;
							case 543:
							base.H.I(valueStack[reduceTop]);
							base.J.H();
							break;
							case 544:
							base.J.D(valueStack[reduceTop].ArgName);
							break;
							case 547:
							base.J.E();
							break;
							case 551:
							base.J.I();
							break;
							case 552:
							base.J.J();
							break;
							case 557:
							base.J.E(true);
							break;
							case 558:
							base.J.E(false);
							break;
							case 559:
							base.J.Q();
							break;
							case 563:
							base.J.W();
							break;
							case 564:
							base.J.U();
							break;
							case 565:
							base.J.S();
							break;
							case 566:
							base.J.T();
							break;
							case 568:
							base.J.R();
							break;
							case 569:
							base.J.W();
							break;
							case 570:
							base.J.V();
							break;
							case 571:
							base.J.M();
							break;
							case 572:
							base.J.L();
							break;
							case 573:
							base.J.O();
							break;
							case 574:
							base.J.N();
							break;
							case 575:
							base.J.D(valueStack[reduceTop - 2], valueStack[reduceTop]);
							break;
							case 576:
							base.J.P();
							break;
							case 577:
							base.F.IsOptional = true;
							break;
							case 578:
							base.F.IsOptional = false;
							break;
							case 580:
							base.H.H();
							break;
							case 581:
							base.H.G();
							break;
							case 584:
							base.H.F();
							break;
							case 585:
							base.H.F();
							break;
							case 586:
							base.H.E();
							break;
							case 587:
							base.J.G(false);
							break;
							case 589:
							base.J.X();
							break;
							case 590:
							base.J.asl();
							break;
							case 591:
							base.J.ask();
							break;
							case 592:
							base.J.asm();
							break;
							case 593:
							base.J.Y();
							break;
							case 600:
							base.J.Z();
							break;
							case 601:
							base.J.asj();
							break;
							case 602:
							base.J.Z();
							break;
							case 603:
							base.J.F(valueStack[reduceTop]);
							break;
							case 604:
							base.J.F(valueStack[reduceTop - 2], valueStack[reduceTop]);
							break;
							case 605:
							base.F = valueStack[reduceTop];
							break;
							case 606:
							base.F = valueStack[reduceTop];
							break;
							case 608:
							base.J.F(false);
							break;
							case 609:
							base.J.F(true);
							break;
							case 610:
							base.J.F(true);
							break;
							case 613:
							base.F = valueStack[reduceTop];
							break;
							case 614:
							base.F = valueStack[reduceTop];
							break;
							case 617:
							base.F = valueStack[reduceTop];
							break;
							case 618:
							base.F = valueStack[reduceTop];
							base.J.asn();
							break;
							case 619:
							base.F = valueStack[reduceTop];
							break;
							case 620:
							base.F = base.H.E(valueStack[reduceTop - 1], valueStack[reduceTop]);
							break;
							case 621:
							base.I.I();
							base.F.IsDefault = true;
							break;
							case 622:
							base.F.IsOptional = true;
							base.F.IsOut = true;
							break;
							case 623:
							base.F = valueStack[reduceTop];
							break;
							case 624:
							base.F = valueStack[reduceTop];
							break;
							case 625:
							base.F.IsOptional = true;
							base.F.IsOut = false;
							break;
							case 626:
							base.J.D(false);
							break;
							case 628:
							Scanner.Options.D(0);
							break;
							case 629:
							Scanner.Options.D(Scanner.Options.D());
							break;
							case 631:
							base.I.H(valueStack[reduceTop - 1]);
							break;
							case 634:
							base.F.ArgName = ">";
							break;
							case 635:
							base.F.ArgName = "<";
							break;
							case 636:
							base.F.ArgName = "L";
							break;
							case 637:
							base.F.ArgName = "G";
							break;
							case 638:
							base.F.ArgName = "N";
							break;
							case 639:
							base.F.ArgName = "I";
							break;
							case 640:
							base.F.ArgName = "S";
							break;
							case 641:
							base.F.ArgName = "B";
							break;
							case 642:
							base.F.ArgName = "=";
							break;
							case 643:
							base.F.ArgName = "+";
							break;
							case 644:
							base.F.ArgName = "-";
							break;
							case 645:
							base.F.ArgName = "O";
							break;
							case 646:
							base.F.ArgName = "X";
							break;
							case 647:
							base.F.ArgName = "*";
							break;
							case 648:
							base.F.ArgName = "/";
							break;
							case 649:
							base.F.ArgName = "D";
							break;
							case 650:
							base.F.ArgName = "M";
							break;
							case 651:
							base.F.ArgName = "A";
							break;
							case 652:
							base.F.ArgName = "H";
							break;
							case 653:
							base.F.ArgName = "R";
							break;
							case 655:
							base.I.H(valueStack[reduceTop - 1]);
							break;
							case 657:
							base.I.H(valueStack[reduceTop - 1]);
							break;
							case 658:
							base.H.I(valueStack[reduceTop]);
							break;
							case 661:
							base.J.aso();
							break;
							case 662:
							base.I.D();
							break;
							case 663:
							base.I.D();
							break;
							case 664:
							base.I.F();
							break;
							case 665:
							base.I.G(valueStack[reduceTop - 1]);
							break;
							case 666:
							base.J.D(false);
							break;
							case 668:
							Scanner.Options.D(0);
							break;
							case 669:
							Scanner.Options.D(Scanner.Options.D());
							break;
							case 671:
							base.J.R();
							break;
							case 672:
							base.I.F(valueStack[reduceTop]);
							break;
						}
						// After a reduce, the outer loop pushes the goto state together with F as
						// the rule's value.
						break;
					}
				}
			} catch (Exception ex) {
				Scanner.ReportError(ex.Message);
			}
		}
	}

	/// <summary>
	/// Writes the message followed by the detail text to the console.
	/// </summary>
	public void ReportError(string message, string detail, IncludeManager lexer) {
		string text = message + detail;
		System.Console.WriteLine(text);
	}
}
