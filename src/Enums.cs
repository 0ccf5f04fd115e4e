using System;

internal enum ParseMode
{
	/// <summary>
	/// None is 0, so a field left at its default value reads as None. The same holds for ScanState,
	/// RegistrationKind, ResultKind, OperandKind and StatementKind.
	/// </summary>
	None = 0, Mode1 = 1, Mode2 = 2, Mode3 = 3, Mode4 = 4, Mode5 = 5
}

internal enum ScanState
{
	None = 0, State1 = 1, State2 = 2
}

/// <summary>
/// Every value is a single bit, so members can be OR-ed together. The type has no Flags attribute,
/// so ToString on a combination such as 3 prints the number instead of member names.
/// </summary>
internal enum StyleFlags
{
	None = 0, Flag1 = 1, Flag2 = 2, Flag4 = 4, Flag8 = 8, Flag16 = 16, Flag32 = 32,
	Flag64 = 64, Flag128 = 128, Flag4096 = 4096, Flag8192 = 8192, Flag16384 = 16384, Flag32768 = 32768
}

public enum TokenKind
{
	/// <summary>
	/// The numbering has gaps: 13, 15 and 18 have no member, so casting those numbers gives a value
	/// that Enum.IsDefined rejects. There is also no 0 member, so default(TokenKind) is unnamed.
	/// </summary>
	Kind1 = 1, Kind2 = 2, Kind3 = 3, Kind4 = 4, Kind5 = 5, Kind6 = 6, Kind7 = 7, Kind8 = 8,
	Kind9 = 9, Kind10 = 10, Kind11 = 11, Kind12 = 12, Kind14 = 14, Kind16 = 16, Kind17 = 17,
	Kind19 = 19, Kind20 = 20, Kind21 = 21, Kind22 = 22
}

public enum ControlKind
{
	/// <summary>
	/// Numbering starts at 1, so default(ControlKind) is 0 and matches no member.
	/// </summary>
	Kind1 = 1, Kind2 = 2, Kind3 = 3, Kind4 = 4, Kind5 = 5, Kind6 = 6, Kind7 = 7, Kind8 = 8,
	Kind9 = 9, Kind10 = 10
}

internal enum RegistrationKind
{
	None = 0, Kind1 = 1, Kind2 = 2
}

public enum ResultKind
{
	None = 0, Result1 = 1, Result2 = 2
}

public enum OperandKind
{
	None = 0, Operand1 = 1, Operand2 = 2, Operand3 = 3, Operand4 = 4, Operand5 = 5, Operand6 = 6
}

public enum StatementKind
{
	None = 0, Statement1 = 1, Statement2 = 2, Statement3 = 3, Statement4 = 4, Statement5 = 5,
	Statement6 = 6, Statement7 = 7, Statement8 = 8, Statement9 = 9, Statement10 = 10,
	Statement11 = 11, Statement12 = 12, Statement13 = 13, Statement14 = 14, Statement15 = 15,
	Statement16 = 16, Statement17 = 17
}

/// <summary>
/// ApiCallConverter passes String and Int32 to ScriptTypeMapper.FormatValueByKind to choose how an
/// argument is written.
/// </summary>
public enum TypeKind
{
	/// <summary>
	/// Null (0) is the default value of a TypeKind field and is a separate member from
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
	DateTime2 = 10,
	String = 11,
	Custom = 12,
	Object = 13,
	NullReference = 14,
	Kind15 = 15,
	Kind16 = 16,
	/// <summary>
	/// Unspecified sits at 8192, a single bit (0x2000) far above the 0 to 16 run. A range check
	/// over the other kinds therefore leaves it out.
	/// </summary>
	Unspecified = 8192
}

public enum FunctionId
{
	/// <summary>
	/// The explicit value on every tenth member equals what auto-numbering would give, so it acts
	/// as a check. Inserting a member before it pushes the preceding member onto the same number,
	/// and C# accepts the duplicate without error. Removing a member leaves a gap instead. The same
	/// pattern is used in ProcedureId, DialogKind, ApplicationMember, MathFunction, FunctionKind,
	/// BuiltinFunction, SysUtilsFunctionCode and VariantFunctionCode.
	/// </summary>
	Function0 = 0, Function1, Function2, Function3, Function4, Function5, Function6, Function7, Function8, Function9,
	Function10 = 10, Function11, Function12, Function13, Function14, Function15, Function16, Function17, Function18, Function19,
	Function20 = 20, Function21, Function22, Function23, Function24, Function25, Function26, Function27, Function28, Function29,
	Function30 = 30, Function31, Function32, Function33, Function34, Function35, Function36, Function37, Function38, Function39,
	Function40 = 40, Function41, Function42, Function43, Function44, Function45, Function46, Function47
}

public enum ProcedureId
{
	/// <summary>
	/// Procedure148 is the last member, so valid values run from 0 to 148, which is 149 members.
	/// </summary>
	Procedure0 = 0, Procedure1, Procedure2, Procedure3, Procedure4, Procedure5, Procedure6, Procedure7, Procedure8, Procedure9,
	Procedure10 = 10, Procedure11, Procedure12, Procedure13, Procedure14, Procedure15, Procedure16, Procedure17, Procedure18, Procedure19,
	Procedure20 = 20, Procedure21, Procedure22, Procedure23, Procedure24, Procedure25, Procedure26, Procedure27, Procedure28, Procedure29,
	Procedure30 = 30, Procedure31, Procedure32, Procedure33, Procedure34, Procedure35, Procedure36, Procedure37, Procedure38, Procedure39,
	Procedure40 = 40, Procedure41, Procedure42, Procedure43, Procedure44, Procedure45, Procedure46, Procedure47, Procedure48, Procedure49,
	Procedure50 = 50, Procedure51, Procedure52, Procedure53, Procedure54, Procedure55, Procedure56, Procedure57, Procedure58, Procedure59,
	Procedure60 = 60, Procedure61, Procedure62, Procedure63, Procedure64, Procedure65, Procedure66, Procedure67, Procedure68, Procedure69,
	Procedure70 = 70, Procedure71, Procedure72, Procedure73, Procedure74, Procedure75, Procedure76, Procedure77, Procedure78, Procedure79,
	Procedure80 = 80, Procedure81, Procedure82, Procedure83, Procedure84, Procedure85, Procedure86, Procedure87, Procedure88, Procedure89,
	Procedure90 = 90, Procedure91, Procedure92, Procedure93, Procedure94, Procedure95, Procedure96, Procedure97, Procedure98, Procedure99,
	Procedure100 = 100, Procedure101, Procedure102, Procedure103, Procedure104, Procedure105, Procedure106, Procedure107, Procedure108, Procedure109,
	Procedure110 = 110, Procedure111, Procedure112, Procedure113, Procedure114, Procedure115, Procedure116, Procedure117, Procedure118, Procedure119,
	Procedure120 = 120, Procedure121, Procedure122, Procedure123, Procedure124, Procedure125, Procedure126, Procedure127, Procedure128, Procedure129,
	Procedure130 = 130, Procedure131, Procedure132, Procedure133, Procedure134, Procedure135, Procedure136, Procedure137, Procedure138, Procedure139,
	Procedure140 = 140, Procedure141, Procedure142, Procedure143, Procedure144, Procedure145, Procedure146, Procedure147, Procedure148
}

public enum DialogKind
{
	Dialog0 = 0, Dialog1, Dialog2, Dialog3, Dialog4, Dialog5, Dialog6, Dialog7, Dialog8, Dialog9,
	Dialog10 = 10, Dialog11, Dialog12, Dialog13, Dialog14, Dialog15, Dialog16, Dialog17, Dialog18, Dialog19,
	Dialog20 = 20, Dialog21
}

/// <summary>
/// Member51 is the last member, so valid values run from 0 to 51.
/// </summary>
public enum ApplicationMember
{
	Member0 = 0, Member1, Member2, Member3, Member4, Member5, Member6, Member7, Member8, Member9,
	Member10 = 10, Member11, Member12, Member13, Member14, Member15, Member16, Member17, Member18, Member19,
	Member20 = 20, Member21, Member22, Member23, Member24, Member25, Member26, Member27, Member28, Member29,
	Member30 = 30, Member31, Member32, Member33, Member34, Member35, Member36, Member37, Member38, Member39,
	Member40 = 40, Member41, Member42, Member43, Member44, Member45, Member46, Member47, Member48, Member49,
	Member50 = 50, Member51
}

/// <summary>
/// Function111 is the last member, so valid values run from 0 to 111.
/// </summary>
public enum MathFunction
{
	Function0 = 0, Function1, Function2, Function3, Function4, Function5, Function6, Function7, Function8, Function9,
	Function10 = 10, Function11, Function12, Function13, Function14, Function15, Function16, Function17, Function18, Function19,
	Function20 = 20, Function21, Function22, Function23, Function24, Function25, Function26, Function27, Function28, Function29,
	Function30 = 30, Function31, Function32, Function33, Function34, Function35, Function36, Function37, Function38, Function39,
	Function40 = 40, Function41, Function42, Function43, Function44, Function45, Function46, Function47, Function48, Function49,
	Function50 = 50, Function51, Function52, Function53, Function54, Function55, Function56, Function57, Function58, Function59,
	Function60 = 60, Function61, Function62, Function63, Function64, Function65, Function66, Function67, Function68, Function69,
	Function70 = 70, Function71, Function72, Function73, Function74, Function75, Function76, Function77, Function78, Function79,
	Function80 = 80, Function81, Function82, Function83, Function84, Function85, Function86, Function87, Function88, Function89,
	Function90 = 90, Function91, Function92, Function93, Function94, Function95, Function96, Function97, Function98, Function99,
	Function100 = 100, Function101, Function102, Function103, Function104, Function105, Function106, Function107, Function108, Function109,
	Function110 = 110, Function111
}

public enum FunctionKind
{
	Kind0 = 0, Kind1, Kind2, Kind3, Kind4, Kind5, Kind6, Kind7, Kind8, Kind9,
	Kind10 = 10, Kind11, Kind12, Kind13, Kind14, Kind15, Kind16, Kind17, Kind18, Kind19,
	Kind20 = 20, Kind21, Kind22, Kind23, Kind24, Kind25, Kind26, Kind27, Kind28, Kind29,
	Kind30 = 30, Kind31, Kind32, Kind33, Kind34, Kind35, Kind36
}

/// <summary>
/// Function170 carries an explicit value with nothing after it, so valid values run from 0 to 170.
/// </summary>
public enum BuiltinFunction
{
	Function0 = 0, Function1, Function2, Function3, Function4, Function5, Function6, Function7, Function8, Function9,
	Function10 = 10, Function11, Function12, Function13, Function14, Function15, Function16, Function17, Function18, Function19,
	Function20 = 20, Function21, Function22, Function23, Function24, Function25, Function26, Function27, Function28, Function29,
	Function30 = 30, Function31, Function32, Function33, Function34, Function35, Function36, Function37, Function38, Function39,
	Function40 = 40, Function41, Function42, Function43, Function44, Function45, Function46, Function47, Function48, Function49,
	Function50 = 50, Function51, Function52, Function53, Function54, Function55, Function56, Function57, Function58, Function59,
	Function60 = 60, Function61, Function62, Function63, Function64, Function65, Function66, Function67, Function68, Function69,
	Function70 = 70, Function71, Function72, Function73, Function74, Function75, Function76, Function77, Function78, Function79,
	Function80 = 80, Function81, Function82, Function83, Function84, Function85, Function86, Function87, Function88, Function89,
	Function90 = 90, Function91, Function92, Function93, Function94, Function95, Function96, Function97, Function98, Function99,
	Function100 = 100, Function101, Function102, Function103, Function104, Function105, Function106, Function107, Function108, Function109,
	Function110 = 110, Function111, Function112, Function113, Function114, Function115, Function116, Function117, Function118, Function119,
	Function120 = 120, Function121, Function122, Function123, Function124, Function125, Function126, Function127, Function128, Function129,
	Function130 = 130, Function131, Function132, Function133, Function134, Function135, Function136, Function137, Function138, Function139,
	Function140 = 140, Function141, Function142, Function143, Function144, Function145, Function146, Function147, Function148, Function149,
	Function150 = 150, Function151, Function152, Function153, Function154, Function155, Function156, Function157, Function158, Function159,
	Function160 = 160, Function161, Function162, Function163, Function164, Function165, Function166, Function167, Function168, Function169,
	Function170 = 170
}

/// <summary>
/// Code258 is the last member, so values run from 0 to 258. The upper end does not fit in a byte,
/// which holds at most 255.
/// </summary>
public enum SysUtilsFunctionCode
{
	Code0 = 0, Code1, Code2, Code3, Code4, Code5, Code6, Code7, Code8, Code9,
	Code10 = 10, Code11, Code12, Code13, Code14, Code15, Code16, Code17, Code18, Code19,
	Code20 = 20, Code21, Code22, Code23, Code24, Code25, Code26, Code27, Code28, Code29,
	Code30 = 30, Code31, Code32, Code33, Code34, Code35, Code36, Code37, Code38, Code39,
	Code40 = 40, Code41, Code42, Code43, Code44, Code45, Code46, Code47, Code48, Code49,
	Code50 = 50, Code51, Code52, Code53, Code54, Code55, Code56, Code57, Code58, Code59,
	Code60 = 60, Code61, Code62, Code63, Code64, Code65, Code66, Code67, Code68, Code69,
	Code70 = 70, Code71, Code72, Code73, Code74, Code75, Code76, Code77, Code78, Code79,
	Code80 = 80, Code81, Code82, Code83, Code84, Code85, Code86, Code87, Code88, Code89,
	Code90 = 90, Code91, Code92, Code93, Code94, Code95, Code96, Code97, Code98, Code99,
	Code100 = 100, Code101, Code102, Code103, Code104, Code105, Code106, Code107, Code108, Code109,
	Code110 = 110, Code111, Code112, Code113, Code114, Code115, Code116, Code117, Code118, Code119,
	Code120 = 120, Code121, Code122, Code123, Code124, Code125, Code126, Code127, Code128, Code129,
	Code130 = 130, Code131, Code132, Code133, Code134, Code135, Code136, Code137, Code138, Code139,
	Code140 = 140, Code141, Code142, Code143, Code144, Code145, Code146, Code147, Code148, Code149,
	Code150 = 150, Code151, Code152, Code153, Code154, Code155, Code156, Code157, Code158, Code159,
	Code160 = 160, Code161, Code162, Code163, Code164, Code165, Code166, Code167, Code168, Code169,
	Code170 = 170, Code171, Code172, Code173, Code174, Code175, Code176, Code177, Code178, Code179,
	Code180 = 180, Code181, Code182, Code183, Code184, Code185, Code186, Code187, Code188, Code189,
	Code190 = 190, Code191, Code192, Code193, Code194, Code195, Code196, Code197, Code198, Code199,
	Code200 = 200, Code201, Code202, Code203, Code204, Code205, Code206, Code207, Code208, Code209,
	Code210 = 210, Code211, Code212, Code213, Code214, Code215, Code216, Code217, Code218, Code219,
	Code220 = 220, Code221, Code222, Code223, Code224, Code225, Code226, Code227, Code228, Code229,
	Code230 = 230, Code231, Code232, Code233, Code234, Code235, Code236, Code237, Code238, Code239,
	Code240 = 240, Code241, Code242, Code243, Code244, Code245, Code246, Code247, Code248, Code249,
	Code250 = 250, Code251, Code252, Code253, Code254, Code255, Code256, Code257, Code258
}

public enum GeometryFunctionCode
{
	/// <summary>
	/// This enum has no explicit anchors after Code0, so an inserted member silently renumbers
	/// every member after it.
	/// </summary>
	Code0 = 0, Code1, Code2, Code3, Code4, Code5, Code6, Code7, Code8
}

/// <summary>
/// Code56 is the last member, so valid values run from 0 to 56.
/// </summary>
public enum VariantFunctionCode
{
	Code0 = 0, Code1, Code2, Code3, Code4, Code5, Code6, Code7, Code8, Code9,
	Code10 = 10, Code11, Code12, Code13, Code14, Code15, Code16, Code17, Code18, Code19,
	Code20 = 20, Code21, Code22, Code23, Code24, Code25, Code26, Code27, Code28, Code29,
	Code30 = 30, Code31, Code32, Code33, Code34, Code35, Code36, Code37, Code38, Code39,
	Code40 = 40, Code41, Code42, Code43, Code44, Code45, Code46, Code47, Code48, Code49,
	Code50 = 50, Code51, Code52, Code53, Code54, Code55, Code56
}
