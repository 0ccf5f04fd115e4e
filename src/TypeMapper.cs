/*
 * Maps source type names to TypeReference values. Lookups lower-case the name and consult a table
 * loaded lazily from DataType.xml in the rules directory, which maps each DT element's d attribute
 * to its c attribute. ResolveType tries the unit's symbol table first, then that table, then the
 * unit's own resolution, and records a using for any resolved CLR type's namespace and assembly.
 * The static constructor also builds parallel name and type arrays that are matched by index.
 */
using System;
using System.Collections;
using System.Xml;

public class TypeMapper
{
	private static Hashtable dataTypes = null;
	private static string[] typeNames;
	private static string[] pointerTypeNames;
	private static TypeReference[] typeMappings;
	private static TypeReference[] pointerTypeMappings;

	private static void LoadDataTypes()
	{
		string path = ScriptTypeMapper.RulesDirectory + "DataType.xml";
		// Any failure, such as a missing attribute or malformed XML, is swallowed, leaving the
		// table null or partly filled. A null table, including when the file is absent, makes
		// every later lookup try loading again.
		try
		{
			if (System.IO.File.Exists(path))
			{
				XmlDocument doc = new XmlDocument();
				// With no resolver set, the document load fetches no external resources.
				doc.XmlResolver = null;
				doc.Load(path);

				XmlNode root = doc.DocumentElement;

				if (root.HasChildNodes)
				{
					XmlNodeList names = root.SelectNodes("//DTS/DT");

					if (names != null && names.Count > 0)
					{
						if (dataTypes == null)
						{
							dataTypes = new Hashtable();
						}
						foreach (XmlNode n in names)
						{
							// Keys are stored as written while lookups lower-case the name, so an
							// entry whose d value has capitals never matches; a repeated d value
							// overwrites the earlier one.
							dataTypes[n.Attributes["d"].Value] = n.Attributes["c"].Value;
						}
					}
				}
			}
		}
		catch
		{
		}
	}

	public static bool IsKnownDataType(string name)
	{
		string key = name.ToLower();
		if (dataTypes == null)
		{
			LoadDataTypes();
		}
		if (dataTypes == null)
		{
			// A table that could not be loaded makes every name unknown.
			return false;
		}
		return dataTypes.ContainsKey(key);
	}

	public static TypeReference FindDataType(string name)
	{
		string key = name.ToLower();
		if (dataTypes == null)
		{
			LoadDataTypes();
		}
		if (dataTypes == null)
		{
			return null;
		}
		if (dataTypes.ContainsKey(key))
		{
			// A new TypeReference is built from the stored type name on each hit.
			return new TypeReference((string)dataTypes[key]);
		}
		return null;
	}

	public static TypeReference FindDataTypeInContext(SourceUnit unit, string name)
	{
		string key = name.ToLower();
		if (dataTypes == null)
		{
			LoadDataTypes();
		}
		if (dataTypes == null)
		{
			// The unit's own resolution is the fallback both when the table is unavailable and
			// when the name is not in it.
			return unit.ResolveUnit(name);
		}
		if (dataTypes.ContainsKey(key))
		{
			return new TypeReference((string)dataTypes[key]);
		}
		return unit.ResolveUnit(name);
	}

	public static TypeReference ResolveType(SourceUnit unit, string name)
	{
		// A declared symbol takes precedence, so it shadows a table entry of the same name.
		MemberDefinition symbol = unit.Symbols.ResolveName(name);

		TypeReference t = null;
		if (symbol != null)
		{
			t = new TypeReference(symbol);
		}
		else
		{
			t = TypeMapper.FindDataTypeInContext(unit, name);
		}

		// A using is recorded only when the result wraps a real CLR type.
		if (t != null && t.ClassRef != null && t.ClassRef.ClrType != null)
		{
			unit.AddUsing(t.ClassRef.GetNamespace(), t.ClassRef.ClrType.Assembly);
		}

		return t;
	}

	static TypeMapper()
	{
		dataTypes = null;
		// Index i of typeNames pairs with index i of typeMappings; both hold 30 entries, so for
		// example integer at index 9 maps to Int32Type.
		typeNames = new string[] {
		"ansistring",
		"boolean",
		"byte",
		"char",
		"comp",
		"currency",
		"double",
		"extended",
		"int64",
		"integer",
		"longint",
		"longword",
		"olevariant",
		"pchar",
		"real",
		"real48",
		"shortint",
		"single",
		"smallint",
		"string",
		"variant",
		"widechar",
		"widestring",
		"word",
		"textfile",
		"tdate",
		"tdatetime",
		"hresult",
		"pointer",
		"file"
		};

		// Pairs by index with the 32-slot pointerTypeMappings array filled below, so for example
		// pinteger at index 1 maps to Int32Type.
		pointerTypeNames = new string[] {
		"plongint",
		"pinteger",
		"pcardinal",
		"pword",
		"psmallint",
		"pbyte",
		"pshortint",
		"pint64",
		"plongword",
		"psingle",
		"pdouble",
		"pdate",
		"pdispatch",
		"ppdispatch",
		"perror",
		"pwordbool",
		"punknown",
		"ppunknown",
		"ppwidechar",
		"ppchar",
		"ppansichar",
		"pextended",
		"pcomp",
		"pcurrency",
		"pvariant",
		"polevariant",
		"ppointer",
		"pboolean",
		"tdatetime",
		"pdatetime",
		"thandle",
		"tresult"
		};

		TypeReference[] bll = {
		CommonTypes.StringType,
		CommonTypes.BoolType,
		CommonTypes.ByteType,
		CommonTypes.CharType,
		CommonTypes.DecimalType,
		CommonTypes.DoubleType,
		CommonTypes.DecimalType,
		CommonTypes.DecimalType,
		CommonTypes.Int64Type,
		CommonTypes.Int32Type,
		CommonTypes.Int64Type,
		CommonTypes.Int32Type,
		CommonTypes.VariantType,
		CommonTypes.StringType,
		CommonTypes.DecimalType,
		CommonTypes.DecimalType,
		CommonTypes.Int16Type,
		CommonTypes.SingleType,
		CommonTypes.Int32Type,
		CommonTypes.StringType,
		CommonTypes.VariantType,
		CommonTypes.StringType,
		CommonTypes.StringType,
		CommonTypes.Int16Type,
		new TypeReference("System.IO.FileInfo"),
		CommonTypes.DateTimeType,
		CommonTypes.DateTimeType,
		CommonTypes.Int64Type,
		CommonTypes.SystemObjectType,
		new TypeReference("System.IO.File")
		};
		typeMappings = bll;

		bll = new TypeReference[32];
		bll[0] = CommonTypes.Int64Type;
		bll[1] = CommonTypes.Int32Type;
		bll[2] = CommonTypes.DecimalType;
		bll[3] = CommonTypes.DecimalType;
		bll[4] = CommonTypes.Int16Type;
		bll[5] = CommonTypes.ByteType;
		bll[6] = CommonTypes.Int16Type;
		bll[7] = CommonTypes.Int64Type;
		bll[8] = CommonTypes.Int64Type;
		bll[9] = CommonTypes.SingleType;
		bll[10] = CommonTypes.DecimalType;
		bll[11] = CommonTypes.DateTimeType;
		bll[12] = CommonTypes.VariantType;
		bll[13] = CommonTypes.VariantType;
		bll[14] = CommonTypes.VariantType;
		bll[15] = CommonTypes.BoolType;
		bll[16] = CommonTypes.VariantType;
		bll[17] = CommonTypes.VariantType;
		bll[18] = CommonTypes.StringType;
		bll[19] = CommonTypes.StringType;
		bll[20] = CommonTypes.StringType;
		bll[21] = CommonTypes.DecimalType;
		bll[22] = CommonTypes.DecimalType;
		bll[23] = CommonTypes.DoubleType;
		bll[24] = CommonTypes.VariantType;
		bll[25] = CommonTypes.VariantType;
		bll[26] = CommonTypes.VariantType;
		bll[27] = CommonTypes.BoolType;
		bll[28] = CommonTypes.DateTimeType;
		bll[29] = CommonTypes.DateTimeType;
		bll[30] = CommonTypes.Int64Type;
		bll[31] = CommonTypes.Int64Type;
		pointerTypeMappings = bll;
	}
}
