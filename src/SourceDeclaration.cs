/*
 * Plain data holder: a name and three untyped ArrayList collections, with no behaviour.
 */
using System.Collections;

public class SourceDeclaration
{

	public string Name;

	public ArrayList ParameterNames;

	public ArrayList UsedUnits;

	public ArrayList ExternalNames;
}
