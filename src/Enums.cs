/*
 * Declares the numeric codes the converter works with: small kind and state enums, TypeKind for
 * the value kinds that ScriptTypeMapper.FormatValueByKind formats to, and long tables of known
 * routine names numbered from 0 upward. ApiFunction connects to ApiCallConverter.getCode. That
 * method takes the index TextFormatHelper.FindSortedIndex returns for a name, casts it to
 * ApiFunction and switches on it. MessageBox and SetBkColor get their own output, and every other
 * index goes to the default branch. Several names recur across these enums with different numbers,
 * so a value means something only together with its enum type.
 */
using System;

/// <summary>
/// ParseMode has six consecutive values, 0 to 5, with Mode1 to Mode5 following None. It is
/// internal, so only this assembly can name it.
/// </summary>
internal enum ParseMode
{
	/// <summary>
	/// None is 0, so a field left at its default value reads as None. The same holds for ScanState,
	/// ResultKind, OperandKind and StatementKind.
	/// </summary>
	None = 0, Mode1 = 1, Mode2 = 2, Mode3 = 3, Mode4 = 4, Mode5 = 5
}

/// <summary>
/// ScanState holds three consecutive values, 0 to 2. Like ParseMode, StyleFlags and
/// RegistrationKind it is internal, while the other enums here are public.
/// </summary>
internal enum ScanState
{
	None = 0, State1 = 1, State2 = 2
}

/// <summary>
/// Each named value other than None is a single bit, so values can be combined with | and tested
/// with &amp;. For example, Flag4 | Flag32 is 36, and 36 &amp; Flag32 is nonzero. The type has no
/// [Flags] attribute, so ToString on 36 gives the number 36 rather than member names.
/// </summary>
internal enum StyleFlags
{
	/// <summary>
	/// The low eight members, Flag1 to Flag128, together make 255 (0xFF).
	/// </summary>
	None = 0, Flag1 = 1, Flag2 = 2, Flag4 = 4, Flag8 = 8, Flag16 = 16, Flag32 = 32,
	/// <summary>
	/// Bits 256 to 2048 have no names. The four high members together make 61440 (0xF000), so all
	/// named flags combined are 61695, which still fits in 16 bits.
	/// </summary>
	Flag64 = 64, Flag128 = 128, Flag4096 = 4096, Flag8192 = 8192, Flag16384 = 16384, Flag32768 = 32768
}

/// <summary>
/// TokenKind has no member for 0. A TokenKind field left at its default therefore holds a value
/// with no name, and Enum.IsDefined returns false for it.
/// </summary>
public enum TokenKind
{
	Kind1 = 1, Kind2 = 2, Kind3 = 3, Kind4 = 4, Kind5 = 5, Kind6 = 6, Kind7 = 7, Kind8 = 8,
	/// <summary>
	/// The numbers 13, 15 and 18 are skipped, so casting one of those integers gives a value with
	/// no name instead of an error.
	/// </summary>
	Kind9 = 9, Kind10 = 10, Kind11 = 11, Kind12 = 12, Kind14 = 14, Kind16 = 16, Kind17 = 17,
	Kind19 = 19, Kind20 = 20, Kind21 = 21, Kind22 = 22
}

/// <summary>
/// ControlKind runs from 1 to 10 without gaps and, as with TokenKind, 0 has no name.
/// </summary>
public enum ControlKind
{
	Kind1 = 1, Kind2 = 2, Kind3 = 3, Kind4 = 4, Kind5 = 5, Kind6 = 6, Kind7 = 7, Kind8 = 8,
	Kind9 = 9, Kind10 = 10
}

/// <summary>
/// Here None is 2 and the zero default is Default. This differs from the enums whose None is 0, so
/// a field never assigned reads as Default, not None.
/// </summary>
internal enum RegistrationKind
{
	Default = 0, Register = 1, None = 2
}

public enum ResultKind
{
	None = 0, Result1 = 1, Result2 = 2
}

public enum OperandKind
{
	/// <summary>
	/// OperandKind has seven consecutive values, 0 to 6.
	/// </summary>
	None = 0, Operand1 = 1, Operand2 = 2, Operand3 = 3, Operand4 = 4, Operand5 = 5, Operand6 = 6
}

public enum StatementKind
{
	/// <summary>
	/// StatementKind runs from 0 to 17 without gaps, which is 18 values.
	/// </summary>
	None = 0, Statement1 = 1, Statement2 = 2, Statement3 = 3, Statement4 = 4, Statement5 = 5,
	Statement6 = 6, Statement7 = 7, Statement8 = 8, Statement9 = 9, Statement10 = 10,
	Statement11 = 11, Statement12 = 12, Statement13 = 13, Statement14 = 14, Statement15 = 15,
	Statement16 = 16, Statement17 = 17
}

/// <summary>
/// TypeKind numbers value kinds from 0 to 17 without gaps, plus Unspecified. For MessageBox,
/// ApiCallConverter.getCode asks ScriptTypeMapper.FormatValueByKind for String (11) for the text
/// and caption arguments and Int32 (5) for the style argument.
/// </summary>
public enum TypeKind
{
	/// <summary>
	/// Null is 0, so a TypeKind left at its default reads as Null. It is a different value from
	/// NullReference (14).
	/// </summary>
	Null = 0,
	Byte = 1,
	Char = 2,
	Boolean = 3,
	Int16 = 4,
	Int32 = 5,
	Int64 = 6,
	Single = 7,
	Double = 8,
	Decimal = 9,
	DateTime = 10,
	String = 11,
	Custom = 12,
	Object = 13,
	NullReference = 14,
	Optional = 15,
	Void = 16,
	/// <summary>
	/// Set is only compared against (TextFormatHelper), never produced by a conversion; it takes the
	/// next free value so it aliases no other kind.
	/// </summary>
	Set = 17,
	/// <summary>
	/// Unspecified sits at 8192, a single bit (0x2000) far above the 0 to 17 run. A range check
	/// over the other kinds therefore leaves it out.
	/// </summary>
	Unspecified = 8192
}

/// <summary>
/// WriteComponentResFile is the last member, so values run from 0 to 47. Point (26), Rect (31) and
/// RegisterClass (32) here do not match GeometryFunctionCode.Point (5), GeometryFunctionCode.Rect
/// (7) or ApiFunction.RegisterClass (314).
/// </summary>
public enum ClassRoutine
{
	/// <summary>
	/// The explicit value on every tenth member equals what auto-numbering would give, so it acts
	/// as a check. Inserting a member before it pushes the preceding member onto the same number,
	/// and C# accepts the duplicate without error. Removing a member leaves a gap instead. The same
	/// pattern is used in DateRoutine, DialogKind, ApplicationMember, MathFunction, FunctionKind,
	/// BuiltinFunction, SysUtilsFunctionCode, VariantFunctionCode and ApiFunction.
	/// </summary>
	ActivateClassGroup = 0, AllocateHWnd, BinToHex, CheckSynchronize, CollectionsEqual, CountGenerations, CreateVCLComObjectProc, CurrentGroup, DeallocateHWnd, EqualRect,
	/// <summary>
	/// Each anchored line holds ten members, so each anchor is ten above the one before. For
	/// example, ExtractStrings is anchored at 10 right after EqualRect, which auto-numbering makes
	/// 9.
	/// </summary>
	ExtractStrings = 10, FindClass, FindGlobalComponent, GetClass, GroupDescendantsWith, HexToBin, IdentToInt, InitInheritedComponent, IntToIdent, InvalidPoint,
	IsUniqueGlobalComponentName = 20, LineStart, ObjectBinaryToText, ObjectResourceToText, ObjectTextToBinary, ObjectTextToResource, Point, PointsEqual, ReadComponentRes, ReadComponentResEx,
	ReadComponentResFile = 30, Rect, RegisterClass, RegisterClassAlias, RegisterClasses, RegisterComponents, RegisterIntegerConsts, RegisterNoIcon, RegisterNonActivex, SmallPoint,
	StartClassGroup = 40, TestStreamFormat, UnregisterClass, UnregisterClasses, UnregisterIntegerConsts, UnregisterModuleClasses, WakeMainThread, WriteComponentResFile
}

public enum DateRoutine
{
	/// <summary>
	/// Yesterday is the last member, so valid values run from 0 to 148, which is 149 members.
	/// </summary>
	CompareDate = 0, CompareDateTime, CompareTime, DateOf, DateTimeToJulianDate, DateTimeToModifiedJulianDate, DateTimeToUnix, DayOf, DayOfTheMonth, DayOfTheWeek,
	DayOfTheYear = 10, DaysBetween, DaysInAMonth, DaysInAYear, DaysInMonth, DaysInYear, DaySpan, DecodeDateDay, DecodeDateMonthWeek, DecodeDateTime,
	DecodeDateWeek = 20, DecodeDayOfWeekInMonth, EncodeDateDay, EncodeDateMonthWeek, EncodeDateTime, EncodeDateWeek, EncodeDayOfWeekInMonth, EndOfADay, EndOfAMonth, EndOfAWeek,
	EndOfAYear = 30, EndOfTheDay, EndOfTheMonth, EndOfTheWeek, EndOfTheYear, HourOf, HourOfTheDay, HourOfTheMonth, HourOfTheWeek, HourOfTheYear,
	HoursBetween = 40, HourSpan, IncDay, IncHour, IncMillisecond, IncMinute, IncSecond, IncWeek, IncYear, IsInLeapYear,
	IsPM = 50, IsSameDay, IsToday, IsValidDate, IsValidDateDay, IsValidDateMonthWeek, IsValidDateTime, IsValidDateWeek, IsValidTime, JulianDateToDateTime,
	MillisecondOf = 60, MillisecondOfTheDay, MillisecondOfTheHour, MillisecondOfTheMinute, MillisecondOfTheMonth, MillisecondOfTheSecond, MillisecondOfTheWeek, MillisecondOfTheYear, MillisecondsBetween, MillisecondSpan,
	MinuteOf = 70, MinuteOfTheDay, MinuteOfTheHour, MinuteOfTheMonth, MinuteOfTheWeek, MinuteOfTheYear, MinutesBetween, MinuteSpan, ModifiedJulianDateToDateTime, MonthOf,
	MonthOfTheYear = 80, MonthsBetween, MonthSpan, NthDayOfWeek, OneHour, OneMillisecond, OneMinute, OneSecond, RecodeDate, RecodeDateTime,
	RecodeDay = 90, RecodeHour, RecodeMillisecond, RecodeMinute, RecodeMonth, RecodeSecond, RecodeTime, RecodeYear, SameDate, SameDateTime,
	SameTime = 100, SecondOf, SecondOfTheDay, SecondOfTheHour, SecondOfTheMinute, SecondOfTheMonth, SecondOfTheWeek, SecondOfTheYear, SecondsBetween, SecondSpan,
	/// <summary>
	/// Today is 119 and Tomorrow is anchored at 120 on the next line, which confirms this line
	/// holds exactly ten members starting at 110.
	/// </summary>
	StartOfADay = 110, StartOfAMonth, StartOfAWeek, StartOfAYear, StartOfTheDay, StartOfTheMonth, StartOfTheWeek, StartOfTheYear, TimeOf, Today,
	Tomorrow = 120, TryEncodeDateDay, TryEncodeDateMonthWeek, TryEncodeDateTime, TryEncodeDateWeek, TryEncodeDayOfWeekInMonth, TryJulianDateToDateTime, TryModifiedJulianDateToDateTime, TryRecodeDateTime, UnixToDateTime,
	WeekOf = 130, WeekOfTheMonth, WeekOfTheYear, WeeksBetween, WeeksInAYear, WeeksInYear, WeekSpan, WithinPastDays, WithinPastHours, WithinPastMilliseconds,
	WithinPastMinutes = 140, WithinPastMonths, WithinPastSeconds, WithinPastWeeks, WithinPastYears, YearOf, YearsBetween, YearSpan, Yesterday
}

/// <summary>
/// UnregisterFilePreviewer is the last member, so values run from 0 to 21, which is 22 members.
/// </summary>
public enum DialogKind
{
	CreateMessageDialog = 0, FileDialogFormClass, ForceCurrentDirectory, InputBox, InputQuery, IsAbortResult, IsNegativeResult, IsPositiveResult, LoginDialog, LoginDialogEx,
	MessageDlg = 10, MessageDlgPos, MessageDlgPosHelp, PromptForFileName, RegisterFilePreviewer, RemoteLoginDialog, SelectDirectory, ShowMessage, ShowMessageFmt, ShowMessagePos,
	StripAllFromResult = 20, UnregisterFilePreviewer
}

/// <summary>
/// WindowClass is the last member, so valid values run from 0 to 51.
/// </summary>
public enum ApplicationMember
{
	/// <summary>
	/// FindGlobalComponent is 9 here but 12 in ClassRoutine, so the same name must not be compared
	/// across the two enums by number.
	/// </summary>
	Application = 0, AppVisible, DisableTaskWindows, DoDisableWindow, DoFindWindow, DoneApplication, DoNestedActivation, EnableTaskWindows, Finalization, FindGlobalComponent,
	FindTopmostWindow = 10, FocusCount, FocusMessages, ForegroundTask, GetAnimation, GetHint, GetHintControl, GetNonClientMetrics, GetParentForm, HintDoneEvent,
	HintGetMsgHook = 20, HintHook, HintHookDelegate, HintMouseThread, HintThread, HintThreadDelegate, HintThreadId, HintTimerDelegate, HintTimerProc, HintWindowClass,
	HookHintHooks = 30, InitProcs, IsAccel, KeyboardStateToShiftState, KeyDataToShiftState, KeysToShiftState, MonitorDefaultFlags, RestoreFocusState, SaveFocusState, Screen,
	SendFocusMessage = 40, SetAnimation, ShowMDIClientEdge, ShowWinNoAnimate, SupportsLayeredWindowAttributes, TaskActiveWindow, TaskFirstTopmost, TaskFirstWindow, TaskWindowList, UnhookHintHooks,
	ValidParentForm = 50, WindowClass
}

/// <summary>
/// Variance is the last member, so valid values run from 0 to 111.
/// </summary>
public enum MathFunction
{
	ArcCos = 0, ArcCosh, ArcCot, ArcCoth, ArcCsc, ArcCsch, ArcSec, ArcSech, ArcSin, ArcSinh,
	ArcTan2 = 10, ArcTanh, ArgError, C1, C2, Ceil, CompareValue, Compound, Cosecant, Cosh,
	Cot = 20, Cotan, Coth, Csc, Csch, CycleToDeg, CycleToGrad, CycleToRad, DegToCycle, DegToGrad,
	DegToRad = 30, DivMod, DoubleDecliningBalance, EnsureRange, Floor, Frexp, FutureValue, GradToCycle, GradToDeg, GradToRad,
	Hypot = 40, IfThen, InRange, InterestPayment, InterestRate, InternalRateOfReturn, IntPower, IsInfinite, IsNan, IsZero,
	/// <summary>
	/// Max is 55 here, and Min on the next line is 64. Ten names apart, both follow from counting
	/// on from the anchors at 50 and 60.
	/// </summary>
	Ldexp = 50, LnXP1, Log10, Log2, LogN, Max, MaxComp, MaxDouble, MaxExtended, MaxIntValue,
	MaxSingle = 60, MaxValue, Mean, MeanAndStdDev, Min, MinComp, MinDouble, MinExtended, MinIntValue, MinSingle,
	MinValue = 70, MomentSkewKurtosis, NetPresentValue, Norm, NumberOfPeriods, Payment, PaymentParts, PeriodPayment, Poly, PolyX,
	PopnStdDev = 80, PopnVariance, Power, PresentValue, RadToCycle, RadToDeg, RadToGrad, RaiseOverflowError, Randg, RandomFrom,
	RandomRange = 90, RelSmall, RoundTo, SameValue, Sec, Secant, Sech, Sign, SimpleRoundTo, SinCos,
	Sinh = 100, SlnDepreciation, StdDev, Sum, SumInt, SumOfSquares, SumsAndSquares, SydDepreciation, Tan, Tanh,
	TotalVariance = 110, Variance
}

/// <summary>
/// StuffString is the last member, so values run from 0 to 36, which is 37 members.
/// </summary>
public enum FunctionKind
{
	AnsiContainsStr = 0, AnsiContainsText, AnsiEndsStr, AnsiEndsText, AnsiIndexStr, AnsiIndexText, AnsiLeftStr, AnsiMatchStr, AnsiMatchText, AnsiMidStr,
	AnsiReplaceStr = 10, AnsiReplaceText, AnsiResemblesProc, AnsiResemblesText, AnsiReverseString, AnsiRightStr, AnsiStartsStr, AnsiStartsText, DecodeSoundexInt, DecodeSoundexWord,
	DupeString = 20, LeftBStr, LeftStr, MidBStr, MidStr, PosEx, ReverseString, RightBStr, RightStr, SearchBuf,
	Soundex = 30, SoundexCompare, SoundexInt, SoundexProc, SoundexSimilar, SoundexWord, StuffString
}

/// <summary>
/// writeln carries an explicit value with nothing after it, so valid values run from 0 to 170.
/// </summary>
public enum BuiltinFunction
{
	abs = 0, acquireexceptionobject, addr, allocmemcount, allocmemsize, ansitoutf8, append, arctan, assert, asserterrorproc,
	assigned = 10, assignfile, beginthread, blockread, blockwrite, @break, chdir, chr, close, closefile,
	cmdline = 20, cmdshow, compilerversion, comptocurrency, comptodouble, concat, @continue, copy, cos, dec,
	default8087cw = 30, defaulttextlinebreakstyle, delete, dispose, doubletocomp, endthread, enummodules, enumresourcemodules, eof, eoln,
	erase = 40, erroraddr, errorproc, erroutput, exceptaddr, exceptobject, exceptproc, exclude, exit, exitcode,
	exitproc = 50, exitprocessproc, exp, fileaccessrights, filemode, filepos, filesize, fillchar, finalize, findclasshinstance,
	/// <summary>
	/// getlasterror is 67 here while ApiFunction.GetLastError is 166. Likewise getmodulefilename on
	/// the next line is 70 here against 176 in ApiFunction.
	/// </summary>
	findhinstance = 60, findresourcehinstance, flush, frac, freemem, get8087cw, getdir, getlasterror, getmem, getmemorymanager,
	getmodulefilename = 70, getvariantmanager, halt, heapallocflags, hi, high, inc, include, initialize, initproc,
	input = 80, insert, @int, ioresult, isconsole, islibrary, ismemorymanagerset, ismultithread, isvariantmanagerset, jitenable,
	length = 90, libmodulelist, ln, lo, low, maininstance, mainthreadid, maxint, maxlongint, mkdir,
	move = 100, @new, noerrmsg, odd, olestrtostring, olestrtostrvar, ord, output, paramcount, paramstr,
	pi = 110, pos, pred, ptr, pucs4chars, random, randomize, randseed, read, readln,
	reallocmem = 120, releaseexceptionobject, rename, reset, rewrite, rmdir, round, rtlversion, runerror, seek,
	seekeof = 130, seekeoln, set8087cw, setlength, setlinebreakstyle, setmemorymanager, setstring, settextbuf, setvariantmanager, sin,
	@sizeof = 140, slice, sqr, sqrt, str, stringofchar, stringtoolestr, stringtowidechar, succ, swap,
	trunc = 150, truncate, typeinfo, ucs4stringtowidestring, unicodetoutf8, uniquestring, upcase, utf8decode, utf8encode, utf8toansi,
	utf8tounicode = 160, val, vararrayredim, varclear, widecharlentostring, widecharlentostrvar, widechartostring, widechartostrvar, widestringtoucs4string, write,
	writeln = 170
}

/// <summary>
/// WrapText is the last member, so values run from 0 to 258. The upper end does not fit in a byte,
/// which holds at most 255.
/// </summary>
public enum SysUtilsFunctionCode
{
	Abort = 0, AddExitProc, AddTerminateProc, AdjustLineBreaks, AllocMem, AnsiCompareFileName, AnsiCompareStr, AnsiCompareText, AnsiDequotedStr, AnsiExtractQuotedStr,
	AnsiLastChar = 10, AnsiLowerCase, AnsiLowerCaseFileName, AnsiPos, AnsiQuotedStr, AnsiSameStr, AnsiSameText, AnsiStrComp, AnsiStrIComp, AnsiStrLastChar,
	AnsiStrLComp = 20, AnsiStrLIComp, AnsiStrLower, AnsiStrPos, AnsiStrRScan, AnsiStrScan, AnsiStrUpper, AnsiUpperCase, AnsiUpperCaseFileName, AppendStr,
	AssignStr = 30, Beep, BoolToStr, ByteToCharIndex, ByteToCharLen, ByteType, CallTerminateProcs, ChangeFileExt, CharLength, CharToByteIndex,
	CharToByteLen = 40, CompareMem, CompareStr, CompareText, CreateDir, CreateGuid, CurrentYear, CurrToStr, CurrToStrF, Date,
	DateDelta = 50, DateTimeToFileDate, DateTimeToStr, DateTimeToString, DateTimeToSystemTime, DateTimeToTimeStamp, DateToStr, DayOfWeek, DecodeDate, DecodeDateFully,
	DecodeTime = 60, DeleteFile, DirectoryExists, DiskFree, DiskSize, DisposeStr, DllProc, EncodeDate, EncodeTime, ExceptionErrorMessage,
	ExcludeTrailingBackslash = 70, ExcludeTrailingPathDelimiter, ExpandFileName, ExpandFileNameCase, ExpandUNCFileName, ExtractFileDir, ExtractFileDrive, ExtractFileExt, ExtractFileName, ExtractFilePath,
	ExtractRelativePath = 80, ExtractShortPathName, FalseBoolStrs, FileAge, FileClose, FileCreate, FileDateToDateTime, FileExists, FileGetAttr, FileGetDate,
	FileIsReadOnly = 90, FileOpen, FileRead, FileSearch, FileSeek, FileSetAttr, FileSetDate, FileSetReadOnly, FileWrite, FinalizePackage,
	/// <summary>
	/// FindClose is 100 here and 115 in ApiFunction.
	/// </summary>
	FindClose = 100, FindCmdLineSwitch, FindFirst, FindNext, FloatToCurr, FloatToDateTime, FloatToDecimal, FloatToStr, FloatToStrF, FloatToText,
	FloatToTextFmt = 110, FmtLoadStr, FmtStr, ForceDirectories, Format, FormatBuf, FormatCurr, FormatDateTime, FormatFloat, FreeAndNil,
	GetCurrentDir = 120, GetEnvironmentVariable, GetFileVersion, GetFormatSettings, GetLocaleFormatSettings, GetModuleName, GetPackageDescription, GetPackageInfo, GetTime, GuidToString,
	HInstance = 130, IncAMonth, IncludeTrailingBackslash, IncludeTrailingPathDelimiter, IncMonth, InitializePackage, InterlockedDecrement, InterlockedExchange, InterlockedExchangeAdd, InterlockedIncrement,
	IntToHex = 140, IntToStr, IsDelimiter, IsEqualGuid, IsLeapYear, IsPathDelimiter, IsValidIdent, Languages, LastDelimiter, LeadBytes,
	LoadPackage = 150, LoadStr, LowerCase, MsecsToTimeStamp, NewStr, NextCharIndex, Now, NullStr, OutOfMemoryError, QuotedStr,
	RaiseLastOSError = 160, RaiseLastWin32Error, RemoveDir, RenameFile, ReplaceDate, ReplaceTime, SafeLoadLibrary, SameFileName, SameText, SetCurrentDir,
	ShowException = 170, Sleep, StrAlloc, StrBufSize, StrByteType, StrCat, StrCharLength, StrComp, StrCopy, StrDispose,
	StrECopy = 180, StrEnd, StrFmt, StrIComp, StringReplace, StringToGuid, StrLCat, StrLComp, StrLCopy, StrLen,
	StrLFmt = 190, StrLIComp, StrLower, StrMove, StrNew, StrNextChar, StrPas, StrPCopy, StrPLCopy, StrPos,
	StrRScan = 200, StrScan, StrToBool, StrToBoolDef, StrToCurr, StrToCurrDef, StrToDate, StrToDateDef, StrToDateTime, StrToDateTimeDef,
	StrToFloat = 210, StrToFloatDef, StrToInt, StrToInt64, StrToInt64Def, StrToIntDef, StrToTime, StrToTimeDef, StrUpper, Supports,
	SysErrorMessage = 220, SystemTimeToDateTime, TextToFloat, Time, TimeStampToDateTime, TimeStampToMsecs, TimeToStr, Trim, TrimLeft, TrimRight,
	Trims = 230, TrueBoolStrs, TryEncodeDate, TryEncodeTime, TryFloatToCurr, TryFloatToDateTime, TryStrToBool, TryStrToCurr, TryStrToDate, TryStrToDateTime,
	TryStrToFloat = 240, TryStrToInt, TryStrToInt64, TryStrToTime, UnixDateDelta, UnloadPackage, UpperCase, WideCompareStr, WideCompareText, WideFmtStr,
	/// <summary>
	/// WideUpperCase is 255, the last value a byte can hold, and Win32Check at 256 is the first
	/// value that does not fit.
	/// </summary>
	WideFormat = 250, WideFormatBuf, WideLowerCase, WideSameStr, WideSameText, WideUpperCase, Win32Check, Win32Platform, WrapText
}

/// <summary>
/// Values run from 0 to 8. IntersectRect (2), OffsetRect (4) and PtInRect (6) share names with
/// ApiFunction members numbered 242, 279 and 301.
/// </summary>
public enum GeometryFunctionCode
{
	/// <summary>
	/// This enum has no explicit anchors after Bounds, so an inserted member silently renumbers
	/// every member after it.
	/// </summary>
	Bounds = 0, CenterPoint, IntersectRect, IsRectEmpty, OffsetRect, Point, PtInRect, Rect, UnionRect
}

/// <summary>
/// VarTypeIsValidElementType is the last member, so valid values run from 0 to 56.
/// </summary>
public enum VariantFunctionCode
{
	/// <summary>
	/// Null is 5 and Unassigned is 6 here, unrelated to TypeKind.Null, which is 0.
	/// </summary>
	DynArrayFromVariant = 0, DynArrayToVariant, FindCustomVariantType, FindVarData, HandleConversionException, Null, Unassigned, VarArrayCreate, VarArrayCreateError, VarArrayDimCount,
	VarArrayGet = 10, VarArrayHighBound, VarArrayLock, VarArrayLowBound, VarArrayOf, VarArrayPut, VarArrayRef, VarArrayUnlock, VarAsError, VarAsType,
	VarCastError = 20, VarCheckEmpty, VarCompareValue, VarCopyNoInd, VarDispProc, VarEnsureRange, VarFromDateTime, VarInRange, VarInvalidNullOp, VarInvalidOp,
	VarIsArray = 30, VarIsByRef, VarIsClear, VarIsCustom, VarIsEmpty, VarIsEmptyParam, VarIsError, VarIsFloat, VarIsNull, VarIsNumeric,
	VarIsOrdinal = 40, VarIsStr, VarIsType, VarOverflowError, VarRangeCheckError, VarResultCheck, VarSameValue, VarSupports, VarToDateTime, VarToStr,
	VarToStrDef = 50, VarToWideStr, VarToWideStrDef, VarType, VarTypeAsText, VarTypeIsValidArrayType, VarTypeIsValidElementType
}

/// <summary>
/// Values are positions in ApiCallConverter.UnitFunctionMembersList, which getCode casts the found
/// index to. Yield is the last member, so valid values run from 0 to 408.
/// </summary>
public enum ApiFunction
{
	/// <summary>
	/// FindSortedIndex returns -1 for a name not in the list, and -1 matches no member here.
	/// getCode's switch then takes its default branch: it writes the name with its arguments
	/// unchanged, emits an unsupported-function comment and reports a warning.
	/// </summary>
	AbortDoc = 0, AdjustWindowRectEx, AnimateWindow, Arc, BeginDeferWindowPos, BeginPaint, BitBlt, BringWindowToTop, CallNextHookEx, CallWindowProc,
	CheckMenuItem = 10, ChildWindowFromPoint, Chord, ClientToScreen, CloseClipboard, CloseEnhMetaFile, CloseHandle, Cmyk, CombineRgn, CopyEnhMetaFile,
	CopyIcon = 20, CreateAcceleratorTable, CreateBitmap, CreateBrushIndirect, CreateCompatibleBitmap, CreateCompatibleDC, CreateDC, CreateDialog, CreateDialogA, CreateDialogIndirect,
	CreateDialogIndirectA = 30, CreateDialogIndirectParam, CreateDialogIndirectParamA, CreateDialogIndirectParamW, CreateDialogIndirectW, CreateDialogParam, CreateDialogParamA, CreateDialogParamW, CreateDialogW, CreateEvent,
	CreateFontIndirect = 40, CreateIC, CreateMenu, CreatePalette, CreatePen, CreatePenIndirect, CreatePopupMenu, CreateRectRgn, CreateSolidBrush, CreateThread,
	CreateWindow = 50, CreateWindowA, CreateWindowEx, CreateWindowExA, CreateWindowExW, CreateWindowW, DeferWindowPos, DefFrameProc, DefHookProc, DefineHandleTable,
	DefMDIChildProc = 60, DefWindowProc, DeleteCriticalSection, DeleteDC, DeleteEnhMetaFile, DeleteMenu, DeleteObject, DestroyCursor, DestroyIcon, DestroyMenu,
	DestroyWindow = 70, DialogBox, DialogBoxA, DialogBoxIndirect, DialogBoxIndirectA, DialogBoxIndirectParam, DialogBoxIndirectParamA, DialogBoxIndirectParamW, DialogBoxIndirectW, DialogBoxParam,
	DialogBoxParamA = 80, DialogBoxParamW, DialogBoxW, DispatchMessage, DrawEdge, DrawFocusRect, DrawFrameControl, DrawIcon, DrawIconEx, DrawMenuBar,
	DrawText = 90, Ellipse, EmptyClipboard, EnableMenuItem, EnableWindow, EndDeferWindowPos, EndDoc, EndPage, EndPaint, EnterCriticalSection,
	EnumFontFamiliesEx = 100, EnumFonts, EnumTaskWindows, EnumThreadWindows, EnumWindows, ExcludeClipRect, ExitWindows, ExitWindowsEx, ExtCreatePen, ExtFloodFill,
	ExtTextOut = 110, Failed, FileTimeToDosDateTime, FileTimeToLocalFileTime, FillRect, FindClose, FindFirstFile, FindNextFile, FindWindow, FindWindowEx,
	FormatMessage = 120, FrameRect, FreeLibrary, FreeModule, FreeProcInstance, GetActiveWindow, GetBrushOrgEx, GetBValue, GetCapture, GetCaretPos,
	GetClassInfo = 130, GetClassName, GetClientRect, GetClipboardData, GetClipBox, GetClipRgn, GetCurrentPositionEx, GetCurrentProcessId, GetCurrentThreadId, GetCurrentTime,
	GetCursor = 140, GetCursorPos, GetCValue, GetDC, GetDCEx, GetDCOrgEx, GetDesktopWindow, GetDeviceCaps, GetDIBits, GetDiskFreeSpaceEx,
	GetDlgItem = 150, GetDoubleClickTime, GetDriveType, GetEnhMetaFileDescription, GetFileVersionInfo, GetFileVersionInfoSize, GetFocus, GetForegroundWindow, GetFreeSpace, GetGValue,
	GetKeyboardLayout = 160, GetKeyboardState, GetKeyNameText, GetKeyState, GetKValue, GetLastActivePopup, GetLastError, GetLocaleInfo, GetLogicalDrives, GetMenu,
	GetMenuItemCount = 170, GetMenuItemId, GetMenuState, GetMenuString, GetMessagePos, GetMessageTime, GetModuleFileName, GetModuleHandle, GetMValue, GetNextWindow,
	GetObject = 180, GetPaletteEntries, GetParent, GetPixel, GetPrivateProfileString, GetProcAddress, GetProfileInt, GetProp, GetRgnBox, GetRValue,
	GetScrollInfo = 190, GetScrollPos, GetScrollRange, GetShortPathName, GetStartupInfo, GetStockObject, GetSubMenu, GetSysColor, GetSysColorBrush, GetSystemMenu,
	GetSystemMetrics = 200, GetTextExtentPoint, GetTextExtentPoint32, GetTextMetrics, GetTickCount, GetTopWindow, GetUpdateRect, GetVersion, GetVersionEx, GetVolumeInformation,
	GetWindow = 210, GetWindowDC, GetWindowLong, GetWindowOrgEx, GetWindowPlacement, GetWindowRect, GetWindowTask, GetWindowText, GetWindowThreadProcessId, GetYValue,
	GlobalAddAtom = 220, GlobalAlloc, GlobalDeleteAtom, GlobalFindAtom, GlobalFree, GlobalLock, GlobalSize, GlobalUnlock, GradientFill, HiByte,
	HiWord = 230, HresultCode, HresultFacility, HresultFromNT, HresultFromWin32, HresultSeverity, HWndMsWheel, InflateRect, InitializeCriticalSection, InsertMenu,
	InsertMenuItem = 240, IntersectClipRect, IntersectRect, InvalidateRect, IsCharAlpha, IsCharAlphaNumeric, IsChild, IsClipboardFormatAvailable, IsDialogMessage, IsError,
	IsIconic = 250, IsWindow, IsWindowEnabled, IsWindowVisible, IsZoomed, KillTimer, LeaveCriticalSection, LimitEMSPages, LineTo, LoadBitmap,
	LoadCursor = 260, LoadIcon, LoadLibrary, LockWindowUpdate, MakeLong, MakeLparam, MakeLresult, MakeProcInstance, MakeResult, MakeRop4,
	/// <summary>
	/// MessageBox is 276. getCode turns it into a MessageBox.Show call typed as DialogResult. It
	/// moves past the first node of the detached argument list before reading the text, caption and
	/// style.
	/// </summary>
	MakeWord = 270, MakeWparam, MapVirtualKey, MapWindowPoints, MaskBlt, MessageBeep, MessageBox, MoveToEx, MulDiv, OffsetRect,
	OpenClipboard = 280, PaletteIndex, PaletteRGB, PatBlt, PeekMessage, Pie, PlayEnhMetaFile, PointToSmallPoint, PolyBezier, PolyBezierTo,
	Polygon = 290, Polyline, PolyPolyline, PostAppMessage, PostAppMessageA, PostAppMessageW, PostMessage, PostQuitMessage, PostThreadMessage, PostThreadMessageA,
	PostThreadMessageW = 300, PtInRect, RealizePalette, Rectangle, RectVisible, RedrawWindow, RegCloseKey, RegConnectRegistry, RegCreateKeyEx, RegDeleteKey,
	RegDeleteValue = 310, RegEnumKeyEx, RegEnumValue, RegFlushKey, RegisterClass, RegisterWindowMessage, RegLoadKey, RegOpenKeyEx, RegQueryInfoKey, RegQueryValueEx,
	RegReplaceKey = 320, RegRestoreKey, RegSaveKey, RegSetValueEx, RegUnloadKey, ReleaseCapture, ReleaseDC, RemoveMenu, RemoveProp, ResetEvent,
	RestoreDC = 330, RGB, RoundRect, SaveDC, ScreenToClient, ScrollWindow, ScrollWindowEx, SelectClipRgn, SelectObject, SelectPalette,
	/// <summary>
	/// SetBkColor is 345. getCode writes it as an assignment to the BackColor of its first
	/// argument's text, with the second argument's text as the value.
	/// </summary>
	SendDlgItemMessage = 340, SendMessage, SetAbortProc, SetActiveWindow, SetBitmapBits, SetBkColor, SetBkMode, SetBrushOrgEx, SetCapture, SetClassLong,
	SetClipboardData = 350, SetCursor, SetCursorPos, SetErrorMode, SetEvent, SetFocus, SetForegroundWindow, SetKeyboardState, SetLayeredWindowAttributes, SetMapMode,
	SetMenu = 360, SetParent, SetPixel, SetRect, SetROP2, SetScrollInfo, SetScrollPos, SetScrollRange, SetStretchBltMode, SetSwapAreaSize,
	SetTextColor = 370, SetThreadLocale, SetTimer, SetViewportExtEx, SetViewportOrgEx, SetWindowExtEx, SetWindowLong, SetWindowOrgEx, SetWindowPlacement, SetWindowPos,
	SetWindowsHookEx = 380, SetWindowText, ShowOwnedPopups, ShowWindow, SmallPointToPoint, StartDoc, StartPage, StretchBlt, StretchDIBits, Succeeded,
	SystemParametersInfo = 390, TextOut, TrackPopupMenu, TranslateMDISysAccel, TranslateMessage, UnhookWindowsHookEx, UnlockResource, UnrealizeObject, UnregisterClass, UpdateWindow,
	/// <summary>
	/// A name added to the sorted list shifts the index of every later name by one, so the matching
	/// member must go in at the same position here. The anchors on the following lines then collide
	/// or leave gaps, as described in the note on ClassRoutine.
	/// </summary>
	ValidateRect = 400, VerQueryValue, WaitForSingleObject, WaitMessage, WindowFromPoint, WNetGetConnection, WNetGetUniversalName, WritePrivateProfileString, Yield
}
