/// <summary>
/// Converts calls to Delphi class routines into C# expressions.
/// </summary>
public class ClassRoutineConverter : TranslatorBase
{
	// DELPHI function names, sorted in ascending order
	//============================
	static string[] funDelphi = {
        "activateclassgroup","allocatehwnd","bintohex","checksynchronize","collectionsequal",
        "countgenerations","createvclcomobjectproc","currentgroup","deallocatehwnd","equalrect"
        ,"extractstrings","findclass","findglobalcomponent","getclass","groupdescendantswith"
        ,"hextobin","identtoint","initinheritedcomponent","inttoident","invalidpoint"
        ,"isuniqueglobalcomponentname","linestart","objectbinarytotext","objectresourcetotext","objecttexttobinary"
        ,"objecttexttoresource","point","pointsequal","readcomponentres","readcomponentresex"
        ,"readcomponentresfile","rect","registerclass","registerclassalias","registerclasses"
        ,"registercomponents","registerintegerconsts","registernoicon","registernonactivex","smallpoint"
        ,"startclassgroup","teststreamformat","unregisterclass","unregisterclasses","unregisterintegerconsts"
        ,"unregistermoduleclasses","wakemainthread","writecomponentresfile"};



	/// <summary>
	/// No per-instance state; the lookup table is static and shared.
	/// </summary>
	public ClassRoutineConverter() 
	{
	}

	public bool isMember(string name)
	{
		// FindSortedIndex returns -1 when the name is absent, so the table must stay sorted for
		// the lookup to find anything.
		int index = TextFormatHelper.FindSortedIndex(funDelphi,name);
		return index != -1;
	}

	public void getCode(string name, SourceUnit unit, ExprNode argList)
	{
		// The original reference is kept so the branch below still tests what the caller passed,
		// not the stored state.
		ExprNode first = argList;
		if ( argList != null )
			unit.Options.PushChain(argList); // list!=null if user passes params

		if (first != null)
			getCode(name, unit, true);
		else
			getCode(name, unit, false);
	} 

	/// <summary>
	/// Converts a call into C# text and stores it in Options, with a result type when one is known.
	/// When hasArgs is false, list stays null.
	/// </summary>
	public void getCode(string name, SourceUnit unit, bool hasArgs)
	{
		//return Codeword and Children expression
		int index = TextFormatHelper.FindSortedIndex(funDelphi,name);

		// The array index is cast straight to the enum, so ClassRoutine members must be declared
		// in the same order as funDelphi.
		ClassRoutine routine = (ClassRoutine)index;
		string strtemp = name;
 
		int count = 0;
		ExprNode list = null;
		if ( hasArgs )
		{
			// The last stored parameter list is the one set by the caller just before this.
			count = unit.Options.PopArgCount();
			list = unit.Options.DetachFromEnd(count);
 
		}
		TypeReference typeTemp = null;

		switch(routine)
		{
			// Needs at least two arguments; for (a, b) the result is "a == b".
			case ClassRoutine.EqualRect:
			case ClassRoutine.PointsEqual:
				typeTemp = CommonTypes.BoolType;
				// arg1 == arg2
				strtemp = list.GetText() + " == " + list.GetNext().GetText();
				break;

			// Only the first two arguments are used; for (3, 4) the result is "new Point(3, 4)".
			case ClassRoutine.Point:
			case ClassRoutine.SmallPoint:
				// "new Point("
				strtemp=  "new Point(";
				strtemp +=		list.GetText();
				strtemp +=		", ";	
				list=list.GetNext();
				strtemp +=		list.GetText();
				strtemp +=		")";
				typeTemp = new TypeReference("System.Drawing.Point");
				break;

			// Every argument (left, top, right, bottom) is copied in order with ", " between them;
			// for (1, 2, 3, 4) the result is "Rectangle.FromLTRB(1, 2, 3, 4)".
			case ClassRoutine.Rect:
				// "Rectangle.FromLTRB("
				strtemp=  "Rectangle.FromLTRB(";
				while (list != null)
				{										
					strtemp += list.GetText();
					list=list.GetNext();
					if ( list != null )
						strtemp += ", ";
				}
				strtemp=strtemp + ")";
				typeTemp = new TypeReference("System.Drawing.Rectangle");
				break;

			// Unknown or unmapped names are passed through as a call, with a marker comment and a
			// warning so the user can find them.
			default:
				strtemp = name;
				if (list != null)
				{
					strtemp += "(";
					while (list != null)
					{										
						strtemp += list.GetText();
						list=list.GetNext();
						if ( list != null )
							strtemp += ", ";
					}
					strtemp += ")";
				}
				unit.EmitStatement(unit.Indent+"// Unsupported function or procedure: '"+name+ "'");
				unit.ReportWarning("Unsupported function or procedure: '" + name + "'");
			break;
		}

		// With no known type, the code is stored without one.
		if ( typeTemp == null )
			unit.Options.PushName(strtemp);			
		else
			unit.Options.PushTyped(strtemp, typeTemp);			
	}
}
