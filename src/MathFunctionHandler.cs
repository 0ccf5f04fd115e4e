/*
 * Translates calls to the math routines named in functionNames into C# expressions built on
 * System.Math and the numeric types' constants. getCode with an argument chain pushes it onto
 * sd.Options, and the Boolean overload pops the count, detaches the arguments, picks a case by the
 * name's position and pushes the result text. Most cases format the first argument with
 * TypeKind.Double and wrap it in a Math call or an inline formula, usually typed as
 * CommonTypes.DecimalType. A few paste argument text as written. Names without a case are copied
 * through with a warning.
 */
using System;

public class MathFunctionHandler : TranslatorBase
{
    /// <summary>
    /// Lowercase and alphabetical; each entry's position is the MathFunction value getCode switches
    /// on, so the enum's order must match. Several listed names, such as c1, c2 and cycletograd,
    /// have no case and reach default.
    /// </summary>
    private static String[] functionNames = { "arccos",
        "arccosh",
        "arccot",
        "arccoth",
        "arccsc",
        "arccsch",
        "arcsec",
        "arcsech",
        "arcsin",
        "arcsinh",
        "arctan2",
        "arctanh",
        "argerror",
        "c1",
        "c2",
        "ceil",
        "comparevalue",
        "compound",
        "cosecant",
        "cosh",
        "cot",
        "cotan",
        "coth",
        "csc",
        "csch",
        "cycletodeg",
        "cycletograd",
        "cycletorad",
        "degtocycle",
        "degtograd",
        "degtorad",
        "divmod",
        "doubledecliningbalance",
        "ensurerange",
        "floor",
        "frexp",
        "futurevalue",
        "gradtocycle",
        "gradtodeg",
        "gradtorad",
        "hypot",
        "ifthen",
        "inrange",
        "interestpayment",
        "interestrate",
        "internalrateofreturn",
        "intpower",
        "isinfinite",
        "isnan",
        "iszero",
        "ldexp",
        "lnxp1",
        "log10",
        "log2",
        "logn",
        "max",
        "maxcomp",
        "maxdouble",
        "maxextended",
        "maxintvalue",
        "maxsingle",
        "maxvalue",
        "mean",
        "meanandstddev",
        "min",
        "mincomp",
        "mindouble",
        "minextended",
        "minintvalue",
        "minsingle",
        "minvalue",
        "momentskewkurtosis",
        "netpresentvalue",
        "norm",
        "numberofperiods",
        "payment",
        "paymentparts",
        "periodpayment",
        "poly",
        "polyx",
        "popnstddev",
        "popnvariance",
        "power",
        "presentvalue",
        "radtocycle",
        "radtodeg",
        "radtograd",
        "raiseoverflowerror",
        "randg",
        "randomfrom",
        "randomrange",
        "relsmall",
        "roundto",
        "samevalue",
        "sec",
        "secant",
        "sech",
        "sign",
        "simpleroundto",
        "sincos",
        "sinh",
        "slndepreciation",
        "stddev",
        "sum",
        "sumint",
        "sumofsquares",
        "sumsandsquares",
        "syddepreciation",
        "tan",
        "tanh",
        "totalvariance",
        "variance"  };

    public MathFunctionHandler()
        : base()
    {
    }

    /// <summary>
    /// True when FindSortedIndex returns anything but -1.
    /// </summary>
    public bool isMember(string member)
    {
        int value = TextFormatHelper.FindSortedIndex(functionNames, member);
        return value != -1;
    }

    /// <summary>
    /// The chain is pushed onto sd.Options first, because the Boolean overload detaches its
    /// arguments from sd.Options, not from args.
    /// </summary>
    public void getCode(String member, SourceUnit sd, ExprNode args)
    {
        ExprNode first = args;
        if (args != null)
        {
            sd.Options.PushChain(args);
        }
        if (first != null)
        {
            getCode(member, sd, true);
        }
        else
        {
            getCode(member, sd, false);
        }
    }

    /// <summary>
    /// paramToken heads the detached argument chain; two-argument cases reach the second node with
    /// GetNext.
    /// </summary>
    public void getCode(String member, SourceUnit sd, Boolean hasArgs)
    {
        int index = TextFormatHelper.FindSortedIndex(functionNames, member);
        MathFunction function = (MathFunction)index;
        // Added on every call, supported or not, so the emitted Math, Double, Int32 and Single
        // names resolve.
        sd.AddUsing("System", null);

        String memberName = member;
        int count = 0;
        ExprNode paramToken = null;
        if (hasArgs)
        {
            count = sd.Options.PopArgCount();
            paramToken = sd.Options.DetachFromEnd(count);
        }

        // Holds the formatted first argument so formulas that use it several times can repeat the
        // same text.
        String paramsStr = null;

        TypeReference rt = null;
        switch (function)
        {
            // The result is typed with a clone of CommonTypes.DecimalType, as in most cases below.
            case MathFunction.ArcCos:
                memberName = "Math.Acos(" + ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double) + ")";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.ArcCosh:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                // Inverse hyperbolic cosine as ln(x + sqrt(x*x - 1)). The argument text appears
                // three times, so it is evaluated three times in the output. x = 2 gives ln(2 +
                // 1.732) ≈ 1.317.
                memberName = "(Math.Log(" + paramsStr + " + Math.Sqrt(" + paramsStr + " * " + paramsStr + " - 1)))";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.ArcCot:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                // 2 * Math.Atan(1) is pi/2, so this is pi/2 - atan(x); x = 1 gives pi/2 - pi/4 =
                // pi/4.
                memberName = "(2  * Math.Atan(1) - Math.Atan(" + paramsStr + "))";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.ArcCoth:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                // ln((x + 1) / (x - 1)) / 2; x = 3 gives ln(2) / 2 ≈ 0.347.
                memberName = "(Math.Log((" + paramsStr + " + 1 ) / (" + paramsStr + " - 1 )) / 2)";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.ArcCsc:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                // atan(sign(x) / sqrt(x*x - 1)); x = 2 gives atan(1 / 1.732) = pi/6, whose sine is
                // 1/2, that is 1/x.
                memberName = "(Math.Atan((Math.Sign(" + paramsStr + ") / Math.Sqrt(" + paramsStr + " * " + paramsStr + " - 1))))";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.ArcCsch:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                // ln((sign(x) * sqrt(x*x + 1) + 1) / x); x = 1 gives ln(2.414) ≈ 0.881.
                memberName = "(Math.Log((Math.Sign(" + paramsStr + ") * Math.Sqrt(" + paramsStr + " * " + paramsStr + " + 1) + 1) / " + paramsStr + "))";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.ArcSec:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                // pi/2 minus the same arctangent as the cosecant formula; x = 2 gives pi/2 - pi/6
                // = pi/3, whose cosine is 1/2.
                memberName = "(2 * Math.Atan(1) - Math.Atan(Math.Sign(" + paramsStr + ") / Math.Sqrt(" + paramsStr + " * " + paramsStr + " -1 )))";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.ArcSech:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                // ln((sqrt(1 - x*x) + 1) / x); x = 0.5 gives ln(1.866 / 0.5) = ln(3.732) ≈ 1.317.
                memberName = "Math.Log((Math.Sqrt( - " + paramsStr + " * " + paramsStr + " + 1 ) + 1) / " + paramsStr + ")";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.ArcSin:
                memberName = "Math.Asin(" + ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double) + ")";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.ArcSinh:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                // ln(x + sqrt(x*x + 1)); x = 0 gives ln(1) = 0.
                memberName = "Math.Log(" + paramsStr + " + Math.Sqrt(" + paramsStr + " * " + paramsStr + " + 1 ))";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.ArcTan2:
                // The two arguments keep their order as Atan2's y and x, both formatted as
                // doubles.
                memberName = "Math.Atan2(" + ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double) + ", " + ScriptTypeMapper.FormatValueByKind(paramToken.GetNext(), TypeKind.Double) + ")";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.ArcTanh:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                // ln((1 + x) / (1 - x)) / 2; x = 0.5 gives ln(3) / 2 ≈ 0.549.
                memberName = "(Math.Log((1 + " + paramsStr + ") / (1 - " + paramsStr + ")) / 2)";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.Ceil:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                memberName = "Math.Ceiling(" + paramsStr + ")";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.Cosecant:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                // Cosecant and Csc emit the same 1 / sin(x); Cot and Cotan share 1 / tan(x).
                memberName = "(1 / Math.Sin(" + paramsStr + "))";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.Cosh:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                memberName = "Math.Cosh(" + paramsStr + ")";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.Cot:
            case MathFunction.Cotan:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                memberName = "( 1  / Math.Tan(" + paramsStr + "))";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.Coth:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                // (e^x + e^-x) / (e^x - e^-x), cosh over sinh written out; the argument text is
                // repeated four times.
                memberName = "((Math.Exp(" + paramsStr + ") + Math.Exp( - " + paramsStr + ")) / (Math.Exp(" + paramsStr + ") - Math.Exp(- " + paramsStr + " )))";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.Csc:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                memberName = "(1 / Math.Sin(" + paramsStr + "))";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.Csch:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                // 2 / (e^x - e^-x), the reciprocal of sinh written out; x = 0 divides by zero,
                // which gives positive infinity in double arithmetic.
                memberName = "(2 / (Math.Exp(" + paramsStr + ") - Math.Exp(-" + paramsStr + ")))";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.CycleToDeg:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                // Cycles to degrees: 0.25 cycle gives 90.
                memberName = "( 360 *  " + paramsStr + ")";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.CycleToRad:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                // Cycles to radians: 0.5 cycle gives pi.
                memberName = "( 2 * Math.PI * " + paramsStr + ")";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.DegToCycle:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                // Degrees to cycles: 90 gives 0.25.
                memberName = "(" + paramsStr + " / 360)";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.DegToRad:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                // Degrees to radians: 180 gives pi.
                memberName = "(" + paramsStr + " * ( Math.PI  / 180 ))";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.Floor:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                memberName = "Math.Floor(" + paramsStr + ")";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.GradToRad:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                // Grads to radians, with 200 grads equal to pi: 100 gives pi/2.
                memberName = "(" + paramsStr + " * ( Math.PI / 200 ))";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.IntPower:
                // Unlike Power, both arguments are pasted as written, without FormatValueByKind;
                // intpower(2, 10) gives Math.Pow(2, 10), which is 1024 as a double.
                memberName = "Math.Pow(" + paramToken.GetText() + ", " + paramToken.GetNext().GetText() + ")";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.IsInfinite:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                // IsInfinite and IsNan push a bool result type.
                memberName = "Double.IsInfinity(" + paramsStr + ")";
                rt = CommonTypes.BoolType.Clone();
                break;
            case MathFunction.IsNan:

                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                memberName = "Double.IsNaN(" + paramsStr + ")";
                rt = CommonTypes.BoolType.Clone();
                break;
            case MathFunction.LnXP1:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                // Log of (1 + x); x = 0 gives 0.
                memberName = "Math.Log(1 + " + paramsStr + ")";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.Log10:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                memberName = "Math.Log10(" + paramsStr + ")";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.Log2:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                // Math.Log with base 2: x = 8 gives 3.
                memberName = "Math.Log(" + paramsStr + ", 2)";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.LogN:
                // The arguments are swapped: the second becomes Math.Log's value and the first its
                // base. So logn(2, 8) emits Math.Log(8, 2), which is 3. Both are pasted as
                // written.
                memberName = "Math.Log(" + paramToken.GetNext().GetText() + "  , " + paramToken.GetText() + ")";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.Max:
                paramsStr = paramToken.GetText();
                // The result type comes from the first argument's type info, so max(3, 5) keeps
                // that argument's type; only the first two arguments are read.
                rt = paramToken.GetTypeInfo().Clone();
                memberName = "Math.Max(" + paramsStr + ", " + paramToken.GetNext().GetText() + ")";
                break;
            case MathFunction.MaxComp:
                rt = CommonTypes.DecimalType.Clone();
                // MaxComp, MaxDouble and MaxExtended all become Double.MaxValue with a decimal
                // result type.
                memberName = "Double.MaxValue";
                break;
            case MathFunction.MaxDouble:
                rt = CommonTypes.DecimalType.Clone();
                memberName = "Double.MaxValue";
                break;
            case MathFunction.MaxExtended:
                rt = CommonTypes.DecimalType.Clone();
                memberName = "Double.MaxValue";
                break;
            case MathFunction.MaxIntValue:
                // The Int32 limits are typed Int32 and the Single limits Single, not decimal.
                rt = CommonTypes.Int32Type.Clone();
                memberName = "Int32.MaxValue";
                break;
            case MathFunction.MaxSingle:
                rt = CommonTypes.SingleType.Clone();
                memberName = "Single.MaxValue";
                break;
            case MathFunction.Min:
                paramsStr = paramToken.GetText();
                // Same shape as Max: type from the first argument, text pasted as written.
                rt = paramToken.GetTypeInfo().Clone();
                memberName = "Math.Min(" + paramsStr + ", " + paramToken.GetNext().GetText() + ")";
                break;
            case MathFunction.MinComp:
            case MathFunction.MinDouble:
            case MathFunction.MinExtended:
                rt = CommonTypes.DecimalType.Clone();
                // MinDouble and MinExtended are the smallest positive values; MinComp is negative.
                memberName = function == MathFunction.MinComp ? "Double.MinValue" : "Double.Epsilon";
                break;
            case MathFunction.MinIntValue:
                rt = CommonTypes.Int32Type.Clone();
                memberName = "Int32.MinValue";
                break;
            case MathFunction.MinSingle:
                rt = CommonTypes.SingleType.Clone();
                // Single.Epsilon is the smallest positive Single, in line with Double.Epsilon for
                // MinDouble.
                memberName = "Single.Epsilon";
                break;
            case MathFunction.Power:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                // Built in two steps, each argument formatted as a double; arguments 2 and 0.5
                // give Math.Pow of those two values, about 1.414.
                memberName = "Math.Pow(" + paramsStr + ", ";

                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken.GetNext(), TypeKind.Double);
                memberName = memberName + paramsStr + ")";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.RadToCycle:
                // RadToCycle, RadToDeg and RadToGrad paste the argument as written; pi radians
                // gives 0.5 cycle, 180 degrees or 200 grads.
                memberName = "(" + paramToken.GetText() + " / ( 2 * Math.PI ))";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.RadToDeg:
                memberName = "(" + paramToken.GetText() + " * ( 180  / Math.PI ))";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.RadToGrad:
                memberName = "(" + paramToken.GetText() + " * (200  / Math.PI))";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.Sec:
            case MathFunction.Secant:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                // Sec and Secant share 1 / cos(x); x = 0 gives 1.
                memberName = "(1 / Math.Cos(" + paramsStr + "))";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.Sech:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                // 2 / (e^x + e^-x), the reciprocal of cosh; x = 0 gives 1.
                memberName = "(2 / (Math.Exp(" + paramsStr + ") + Math.Exp(-" + paramsStr + ")))";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.Sign:
                // Math.Sign returns -1, 0 or 1, hence the Int32 result type; the argument is
                // pasted as written.
                rt = CommonTypes.Int32Type.Clone();
                memberName = "Math.Sign(" + paramToken.GetText() + ")";
                break;
            case MathFunction.Sinh:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                memberName = "Math.Sinh(" + paramsStr + ")";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.Tan:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                memberName = "Math.Tan(" + paramsStr + ")";
                rt = CommonTypes.DecimalType.Clone();
                break;
            case MathFunction.Tanh:
                paramsStr = ScriptTypeMapper.FormatValueByKind(paramToken, TypeKind.Double);
                memberName = "Math.Tanh(" + paramsStr + ")";
                rt = CommonTypes.DecimalType.Clone();
                break;
            default:
                // Every other listed name is copied through as name(args). sumint with a and b
                // becomes "sumint(a, b)", and a call without arguments stays "sumint". The emitted
                // comment and the warning carry the original member text, and PushName pushes it
                // untyped.
                memberName = member;
                if (paramToken != null)
                {
                    memberName += "(";
                    while (paramToken != null)
                    {
                        memberName += paramToken.GetText();
                        paramToken = paramToken.GetNext();
                        if (paramToken != null)
                        {
                            memberName += ", ";
                        }
                    }
                    memberName += ")";
                }

                sd.EmitStatement(sd.Indent + "// Unsupported function or procedure: '" + member + "'");
                sd.ReportWarning("Unsupported function or procedure: '" + member + "'");
                break;
        }
        if (rt == null)
        {
            sd.Options.PushName(memberName);
        }
        else
        {
            sd.Options.PushTyped(memberName, rt);
        }
    }

}
