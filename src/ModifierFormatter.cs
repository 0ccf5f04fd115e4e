/// <summary>
/// Maps an access flag value to C# modifier text. Flag 128 is masked off with 31 and appends
/// "static ", so 130 gives "private static ". 16 gives no modifier, and a value matching no single
/// case, such as 3, gives "public ".
/// </summary>
public class ModifierFormatter
{
	public const int ModPublic = 1;
	public const int ModPrivate = 2;
	public const int ModProtected = 4;
	public const int ModPublicExport = 8;
	public const int ModDefault = 16;
	public const int ModStatic = 128;

	public static string FormatModifier( int modifiers )
	{
	    string text = "";
		bool isStatic = false;

        if ((modifiers & ModStatic) != 0)
		{
			isStatic=true;
			modifiers &= 31;
		}
		switch (modifiers)
		{
			case ModPublic:
				text="public ";
				break;
			case ModPrivate:
				text="private ";
				break;
			case ModProtected:
				text="protected ";
				break;
			case ModPublicExport: 
				text="public ";
				break;
			case ModDefault: 
				text="";
				break;
			default:
				text="public ";
				break;
		}

		if( isStatic )
			text += "static ";

		return text;
	}
}
