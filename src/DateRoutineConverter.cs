/*
 * Translates calls to Delphi date and time routines into C# text built on System.DateTime.
 * isMember looks a name up in the sorted funDelphi table. The argList overload pushes the argument
 * chain onto unit.Options and then calls the bool overload. That overload takes the arguments back
 * off, maps the table index to a DateRoutine case and builds the expression. Recognised routines
 * are pushed with a result type. The Decode routines first emit assignment statements and push
 * their last assignment untyped. Unknown routines get a warning and are passed through under their
 * own name.
 */
using System;

/// <summary>
/// Converts calls to Delphi date and time routines into C# expressions.
/// </summary>
public class DateRoutineConverter : TranslatorBase
{
	// Keep this array sorted in ascending order
	//===========================================================
	static string[] funDelphi = { 
            "comparedate", "comparedatetime", "comparetime", "dateof", "datetimetojuliandate", 
            "datetimetomodifiedjuliandate", "datetimetounix", "dayof", "dayofthemonth", "dayoftheweek", 
            "dayoftheyear", "daysbetween", "daysinamonth", "daysinayear", "daysinmonth", "daysinyear", 
            "dayspan", "decodedateday", "decodedatemonthweek", "decodedatetime", "decodedateweek", 
            "decodedayofweekinmonth", "encodedateday", "encodedatemonthweek", "encodedatetime", "encodedateweek", 
            "encodedayofweekinmonth", "endofaday", "endofamonth", "endofaweek", "endofayear", "endoftheday", 
            "endofthemonth", "endoftheweek", "endoftheyear", "hourof", "houroftheday", "hourofthemonth", 
            "houroftheweek", "houroftheyear", "hoursbetween", "hourspan", "incday", "inchour", "incmillisecond", 
            "incminute", "incsecond", "incweek", "incyear", "isinleapyear", "ispm", "issameday", "istoday", 
            "isvaliddate", "isvaliddateday", "isvaliddatemonthweek", "isvaliddatetime", "isvaliddateweek", 
            "isvalidtime", "juliandatetodatetime", "millisecondof", "millisecondoftheday", "millisecondofthehour", 
            "millisecondoftheminute", "millisecondofthemonth", "millisecondofthesecond", "millisecondoftheweek", 
            "millisecondoftheyear", "millisecondsbetween", "millisecondspan", "minuteof", "minuteoftheday", 
            "minuteofthehour", "minuteofthemonth", "minuteoftheweek", "minuteoftheyear", "minutesbetween", 
            "minutespan", "modifiedjuliandatetodatetime", "monthof", "monthoftheyear", "monthsbetween", "monthspan", 
            "nthdayofweek", "onehour", "onemillisecond", "oneminute", "onesecond", "recodedate", "recodedatetime", 
            "recodeday", "recodehour", "recodemillisecond", "recodeminute", "recodemonth", "recodesecond", "recodetime", 
            "recodeyear", "samedate", "samedatetime", "sametime", "secondof", "secondoftheday", "secondofthehour", 
            "secondoftheminute", "secondofthemonth", "secondoftheweek", "secondoftheyear", "secondsbetween", "secondspan", 
            "startofaday", "startofamonth", "startofaweek", "startofayear", "startoftheday", "startofthemonth", 
            "startoftheweek", "startoftheyear", "timeof", "today", "tomorrow", "tryencodedateday", 
            "tryencodedatemonthweek", "tryencodedatetime", "tryencodedateweek", "tryencodedayofweekinmonth", 
            "tryjuliandatetodatetime", "trymodifiedjuliandatetodatetime", "tryrecodedatetime", "unixtodatetime", "weekof", 
            "weekofthemonth", "weekoftheyear", "weeksbetween", "weeksinayear", "weeksinyear", "weekspan", 
            "withinpastdays", "withinpasthours", "withinpastmilliseconds", "withinpastminutes", "withinpastmonths", 
            "withinpastseconds", "withinpastweeks", "withinpastyears", "yearof", "yearsbetween", "yearspan", "yesterday"};







	public DateRoutineConverter() 
	{
	}

	// look for IN funDelphi  
	//==========================
	public bool isMember(string name)
	{
		// FindSortedIndex searches funDelphi, which is why the table has to stay in ascending
		// order; a result of -1 means the name is not in it.
		int index = TextFormatHelper.FindSortedIndex(funDelphi,name);
		return index != -1;
	}

	public void getCode(string name, SourceUnit unit, ExprNode argList )
	{
		// The original reference decides the branch below, independent of what PushChain
		// stores.
		ExprNode first = argList;
		// The bool overload reads the arguments back through PopArgCount and DetachFromEnd, so the
		// chain has to be pushed before that call.
		if ( argList != null )
			unit.Options.PushChain(argList); // list!=null if user passes params

		if (first != null)
			getCode(name, unit, true);
		else
			getCode(name, unit, false);

	} 

	public void getCode(string name, SourceUnit unit, bool hasArgs)
	{
		//return Codeword and Children expression
		int index = TextFormatHelper.FindSortedIndex(funDelphi,name);
		// strtemp2 collects the final expression; strtemp1 holds the text of one argument at a
		// time and is reused.
		string strtemp1 = null;
		string  strtemp2 = null;
		int count = 0;
		ExprNode list = null;
		// Only Today, Tomorrow, Yesterday, EncodeDateTime and the default branch read nothing from
		// list, so every other case needs at least the arguments it walks with GetNext.
		if ( hasArgs )
		{
			count = unit.Options.PopArgCount();
			list = unit.Options.DetachFromEnd(count);
		}

		TypeReference typeTemp = null;

		// The table position becomes the DateRoutine value, so entry n of funDelphi is handled by
		// the case whose value is n; inserting a name in the table moves every later name onto a
		// different case unless the enum moves with it.
		DateRoutine routine =(DateRoutine)index;

		switch(routine)
		{
			case DateRoutine.CompareDate:
			{
				// Arguments are read as text in call order, so for CompareDate(a, b) the result is
				// "a.Date.CompareTo(b.Date)", which is negative, zero or positive.
				strtemp1 = list.GetText();// "first argument"
				strtemp2 = strtemp1+ ".Date.CompareTo("; // first.Date.CompareTo(
				strtemp1 = list.GetNext().GetText(); // "second argument"
				strtemp2 = strtemp2 + strtemp1 + ".Date)";  // first.Date.CompareTo(second.Date)
				typeTemp = CommonTypes.Int32Type;
				break;
			}
			case DateRoutine.CompareDateTime:
			{
				strtemp1 = list.GetText();// "first argument"
				strtemp2 = strtemp1+ ".CompareTo("; // first.CompareTo(
				strtemp1 = list.GetNext().GetText(); // "second argument"
				strtemp2 = strtemp2 + strtemp1 + ")";  // first.CompareTo(second)
				typeTemp = CommonTypes.Int32Type;
				break;
			}
			case DateRoutine.CompareTime:
			{
				strtemp1 = list.GetText();// "first argument"
				strtemp2 = strtemp1+ ".TimeOfDay.CompareTo("; // first.TimeOfDay.CompareTo(
				strtemp1 = list.GetNext().GetText(); // "second argument"
				strtemp2 = strtemp2 + strtemp1 + ".TimeOfDay)";  // first.TimeOfDay.CompareTo(second.TimeOfDay)
				typeTemp = CommonTypes.Int32Type;
				break;
			}
			case DateRoutine.DateOf:
			{
				strtemp1 = list.GetText(); //first argument
				strtemp2 = strtemp1 + ".Date"; //first.Date
				typeTemp = CommonTypes.DateTimeType;
				break;
			}
			case DateRoutine.DayOf:
			case DateRoutine.DayOfTheMonth:
			{
				strtemp1 = list.GetText();
				strtemp2 = strtemp1 + ".Day";
				typeTemp = CommonTypes.Int32Type;
				break;
			}
			case DateRoutine.DayOfTheWeek:
			{
				// For a Sunday, (0 + 6) % 7 + 1 gives 7; for a Monday, (1 + 6) % 7 + 1 gives 1.
				strtemp1 = list.GetText();
				// Monday is 1 and Sunday 7, as in Delphi; DayOfWeek counts from Sunday = 0.
				strtemp2 = "(((int)" + strtemp1 + ".DayOfWeek + 6) % 7 + 1)";
				typeTemp = CommonTypes.Int32Type;
				break;
			}
			case DateRoutine.DayOfTheYear:
			{
				strtemp1 = list.GetText();
				strtemp2 = strtemp1 + ".DayOfYear";
				typeTemp = CommonTypes.Int32Type;
				break;
			}
			case DateRoutine.DaysInAMonth:
			{
				// DateTime.DaysInMonth(year, month)
				typeTemp = CommonTypes.Int32Type;
				// The two arguments are passed on in the order they were given, year first and
				// then month.
				strtemp2 = "DateTime.DaysInMonth(" + list.GetText() + ", " + list.GetNext().GetText() + ")";
				break;
			}
			case DateRoutine.DaysInMonth:
			{
				// DateTime.DaysInMonth(date.Year, date.Month)
				typeTemp = CommonTypes.Int32Type;
				strtemp1 = list.GetText();
				strtemp2 = "DateTime.DaysInMonth(" + strtemp1 + ".Year, " + strtemp1 + ".Month)";
				break;
			}
			case DateRoutine.DecodeDateDay:
			{
				// year = date.Year; day = date.DayOfYear
				strtemp1 = list.GetText();
				// The date is the first argument and the output variables follow it. This line
				// takes the second argument as the year target and emits that assignment as a
				// separate statement.
				strtemp2 = list.GetNext().GetText() + " = " + strtemp1 + ".Year";
				unit.EmitStatement(unit.Indent + strtemp2 + ";");
				// Advancing list by one makes list.GetNext() on the next line return the third
				// argument, the day-of-year target.
				list = list.GetNext();
				strtemp2 = list.GetNext().GetText() + " = " + strtemp1 + ".DayOfYear";
				break;
			}
			case DateRoutine.DecodeDateMonthWeek:
			{
				strtemp1 = list.GetText();
				// The pattern is the same as DecodeDateDay with four targets: year, month and week
				// are emitted as statements, and the day-of-week assignment stays as the pushed
				// expression.
				strtemp2 = list.GetNext().GetText() + " = " + strtemp1 + ".Year";
				unit.EmitStatement(unit.Indent + strtemp2 + ";");
				list = list.GetNext();
				strtemp2 = list.GetNext().GetText() + " = " + strtemp1 + ".Month";
				unit.EmitStatement(unit.Indent + strtemp2 + ";");
				list = list.GetNext();
				strtemp2 = list.GetNext().GetText() + " = " + strtemp1 + ".WeekOfMonth";
				unit.EmitStatement(unit.Indent + strtemp2 + "; // Unsupport ");
				list = list.GetNext();
				// Uses the Monday = 1 … Sunday = 7 mapping from DayOfTheWeek, applied to the last
				// target.
				strtemp2 = list.GetNext().GetText() + " = ((int)" + strtemp1 + ".DayOfWeek + 6) % 7 + 1";
				break;
			}
			case DateRoutine.DecodeDateTime:
			{
				// one assignment per date part, the last one is returned
				strtemp1 = list.GetText();
				// For DecodeDateTime(d, y, m, dd, h, n, s, ms) the loop emits "y = d.Year;"
				// through "s = d.Second;", leaving list on s. The next line then yields "ms =
				// d.Millisecond" as the pushed expression.
				string[] parts = { ".Year", ".Month", ".Day", ".Hour", ".Minute", ".Second" };
				foreach (string part in parts)
				{
					strtemp2 = list.GetNext().GetText() + " = " + strtemp1 + part;
					unit.EmitStatement(unit.Indent + strtemp2 + ";");
					list = list.GetNext();
				}
				strtemp2 = list.GetNext().GetText() + " = " + strtemp1 + ".Millisecond";
				break;
			}
			case DateRoutine.DecodeDateWeek:
			{
				strtemp1 = list.GetText();
				strtemp2 = list.GetNext().GetText() + " = " + strtemp1 + ".Year";
				unit.EmitStatement(unit.Indent + strtemp2 + ";");
				list = list.GetNext();
				strtemp2 = list.GetNext().GetText() + " = " + strtemp1 + ".WeekOfYear";
				unit.EmitStatement(unit.Indent + strtemp2 + "; //Unsupport ");
				list = list.GetNext();
				// The year and week assignments are already emitted; the day-of-week assignment
				// uses the same Monday = 1 mapping and is pushed without a type.
				strtemp2 = list.GetNext().GetText() + " = ((int)" + strtemp1 + ".DayOfWeek + 6) % 7 + 1";
				break;
			}
			case DateRoutine.EncodeDateTime:
			{
				// new DateTime(var1, var2, var3, var4, var5, var6, var7)
				strtemp2 = "new DateTime("; 
				typeTemp = CommonTypes.DateTimeType;

				// Every argument is copied in order. Seven arguments match DateTime(year, month,
				// day, hour, minute, second, millisecond), and a call with no arguments gives "new
				// DateTime()".
				while (list != null)
				{										
					strtemp2 += list.GetText();
					list=list.GetNext();
					if ( list != null )
						strtemp2 += ", ";
				}
				strtemp2+= ")";
				break;
			}
			case DateRoutine.HourOf:
			case DateRoutine.HourOfTheDay:
			{// Var_Date.Hour
				strtemp2 = list.GetText()+ ".Hour";
				typeTemp = CommonTypes.Int32Type;
				break;
			}
			// The increment is formatted as a double because the DateTime Add methods used here
			// take double (AddYears takes an int).
			case DateRoutine.IncDay:
			{
				strtemp2= list.GetText() +".AddDays(";
				// The second argument is the amount and the first the date, so IncDay(d, 3)
				// becomes "d.AddDays(" followed by the formatted 3 and ")".
				strtemp2 += ScriptTypeMapper.FormatValueByKind(list.GetNext(), TypeKind.Double) + ")";
				typeTemp = CommonTypes.DateTimeType;
				break;
			}
			case DateRoutine.IncHour:
			{
				strtemp2= list.GetText() +".AddHours(";
				strtemp2 += ScriptTypeMapper.FormatValueByKind(list.GetNext(), TypeKind.Double) + ")";
				typeTemp = CommonTypes.DateTimeType;
				break;
			}
			case DateRoutine.IncMillisecond:
			{
				strtemp2= list.GetText() +".AddMilliseconds(";
				strtemp2 += ScriptTypeMapper.FormatValueByKind(list.GetNext(), TypeKind.Double) + ")";
				typeTemp = CommonTypes.DateTimeType;
				break;
			}
			case DateRoutine.IncMinute:
			{
				strtemp2= list.GetText() +".AddMinutes(";
				strtemp2 += ScriptTypeMapper.FormatValueByKind(list.GetNext(), TypeKind.Double) + ")";
				typeTemp = CommonTypes.DateTimeType;
				break;
			}
			case DateRoutine.IncSecond:
			{
				strtemp2= list.GetText() +".AddSeconds(";
				strtemp2 += ScriptTypeMapper.FormatValueByKind(list.GetNext(), TypeKind.Double) + ")";
				typeTemp = CommonTypes.DateTimeType;
				break;
			}
			case DateRoutine.IncYear:
			{
				strtemp2= list.GetText() +".AddYears(";
				// AddYears needs an int, so this amount is formatted as Int32 rather than Double.
				strtemp2 += ScriptTypeMapper.FormatValueByKind(list.GetNext(), TypeKind.Int32) + ")";
				typeTemp = CommonTypes.DateTimeType;
				break;
			}
			case DateRoutine.IsInLeapYear:
			{
				strtemp2 = "DateTime.IsLeapYear("+list.GetText() + ".Year)";
				typeTemp = CommonTypes.BoolType;
				break;
			}
			case DateRoutine.IsPM:
			{
				//hour>=12
				strtemp2 = "("+list.GetText()+ ".Hour >= 12 )";
				typeTemp = CommonTypes.BoolType;
				break;
			}
			case DateRoutine.IsSameDay:
			{	// arg1.Date = arg2.Date
				// Comparing the Date parts ignores the time of day, so two values on the same
				// calendar day but at different hours are equal.
				strtemp2 = list.GetText() + ".Date.Equals(";
				strtemp2 = strtemp2 + list.GetNext().GetText() + ".Date)";
				typeTemp = CommonTypes.BoolType;
				break;
			}
			case DateRoutine.IsToday:
			{	//arg1.Date = System Date
				strtemp2 = list.GetText() + ".Date.Equals(";
				// DateTime.Today is read when the generated code runs, not at conversion time.
				strtemp2 += "DateTime.Today)";
				typeTemp = CommonTypes.BoolType;
				break;
			}
			case DateRoutine.MillisecondOf:
			{	//arg1.Millisecond
				strtemp2 = list.GetText() + ".Millisecond";
				typeTemp = CommonTypes.Int32Type;
				break;
			}
			case DateRoutine.MinuteOf:
			{	//arg.Minute
				strtemp2 = list.GetText() + ".Minute";
				typeTemp = CommonTypes.Int32Type;
				break;
			}
			// The whole minutes since midnight, 0–1439.
			case DateRoutine.MinuteOfTheDay:
			{	//(int)arg.TimeOfDay.TotalMinutes
				strtemp2 = "((int)" + list.GetText() + ".TimeOfDay.TotalMinutes)";
				typeTemp = CommonTypes.Int32Type;
				break;
			}
			case DateRoutine.MonthOf:
			case DateRoutine.MonthOfTheYear:
			{	//arg.Month
				strtemp2 = list.GetText() + ".Month";
				typeTemp = CommonTypes.Int32Type;
				break;
			}
			case DateRoutine.SameDate:
			{	// arg1.Date = arg2.Date
				strtemp2 = list.GetText() + ".Date.Equals(";
				strtemp2 = strtemp2 + list.GetNext().GetText() + ".Date)";
				typeTemp = CommonTypes.BoolType;
				break;
			}
			case DateRoutine.SameDateTime:
			{ //DateTime equals DateTime
				// Equals on two DateTime values compares ticks, so both date and time must match.
				strtemp2 = list.GetText() + ".Equals(";
				strtemp2 = strtemp2 + list.GetNext().GetText() + ")";
				typeTemp = CommonTypes.BoolType;
				break;
			}
			case DateRoutine.SameTime:
			{
				// arg.TimeOfDay equals arg2.TimeOfDay
				strtemp2 = list.GetText() + ".TimeOfDay.Equals(";
				strtemp2 = strtemp2 + list.GetNext().GetText() + ".TimeOfDay)";
				typeTemp = CommonTypes.BoolType;
				break;
			}
			case DateRoutine.SecondOf:
			{	//arg.Second
				strtemp2 = list.GetText() + ".Second";
				typeTemp = CommonTypes.Int32Type;
				break;
			}
			// The whole seconds since midnight, 0–86399.
			case DateRoutine.SecondOfTheDay:
			{
				// (int)arg.TimeOfDay.TotalSeconds
				strtemp2 = "((int)" + list.GetText() + ".TimeOfDay.TotalSeconds)";
				typeTemp = CommonTypes.Int32Type;
				break;
			}
			case DateRoutine.TimeOf:
			{
				strtemp1 = list.GetText();
				// The time on Delphi's day 0, 30 December 1899.
				strtemp2 = "new DateTime(1899,12,30," + strtemp1 + ".Hour, " + strtemp1 + ".Minute, " + strtemp1 + ".Second, " + strtemp1 + ".Millisecond)";
				typeTemp = CommonTypes.DateTimeType;
				break;
			}
			case DateRoutine.Today:
			{
				strtemp2= "DateTime.Today";
				typeTemp = CommonTypes.DateTimeType;
				break;
			}
			case DateRoutine.Tomorrow:
			{
				// Today plus or minus one day, always at midnight.
				strtemp2= "DateTime.Today.AddDays(1)";
				typeTemp = CommonTypes.DateTimeType;
				break;
			}
			case DateRoutine.YearOf:
			{
				strtemp2= list.GetText() +".Year";
				typeTemp = CommonTypes.Int32Type;
				break;
			}
			case DateRoutine.Yesterday:
			{
				strtemp2= "DateTime.Today.AddDays(-1)";
				typeTemp = CommonTypes.DateTimeType;
				break;
			}

			default:
				// Unknown names keep their own spelling. A call with arguments becomes "name(a,
				// b)", and one with none stays a bare name. A comment line is also written into
				// the output and a warning is reported.
				strtemp2 = name;
				if (list != null)
				{
					strtemp2 += "(";
					while (list != null)
					{										
						strtemp2 += list.GetText();
						list=list.GetNext();
						if ( list != null )
							strtemp2 += ", ";
					}
					strtemp2 += ")";
				}
				unit.EmitStatement(unit.Indent+"// Unsupported function or procedure: '"+name+ "'");
				unit.ReportWarning("Unsupported function or procedure: '" + name + "'");
				break;
		}
		// Decode routines and unknown names leave typeTemp null, so their text is pushed without a
		// result type.
		if ( typeTemp == null )
			unit.Options.PushName(strtemp2);
		else
			unit.Options.PushTyped(strtemp2, typeTemp);
	}
}
