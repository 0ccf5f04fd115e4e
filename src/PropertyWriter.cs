/*
 * Renders one C# property from a member declaration and the names of its read and write accessors.
 * Render looks up each accessor name in the declaring scope's member tree. A found member with a
 * writer is called as a method, and a found member without one is read or assigned as a field. A
 * name that is not found is written as a method call. Index arguments, when set, are passed as
 * call arguments or as an indexer.
 */
using System.Text;
using System.Collections;

/// <summary>
///    Property
/// </summary>
public class PropertyWriter
{
	public PropertyWriter(MemberDefinition member)
	{
		this.declaration = member;
		this.getterName = null;
		this.setterName = null;
		this.backingName = null;
	    this.indexArgs = null;
		this.annotation = null;
	}

	public string Render(string indent)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		// Accessor lines sit two spaces deeper than indent and their bodies four spaces deeper, so
		// an indent of four spaces gives six and eight.
		string innerIndent = indent + "  ";
		string bodyIndent = indent + "    ";
		MemberDefinition accessor = null;
		sb.Append(indent).Append(ModifierFormatter.FormatModifier(this.declaration.accessLevel)).Append(TextFormatHelper.GetCSharpTypeName(this.declaration.returnType));
		sb.Append(" ").Append(this.declaration.name);
		// With neither accessor name set, the header of modifier, type and name is simply closed
		// by ";".
		if (this.getterName != null || this.setterName != null)
		{
			sb.Append("\r\n");
			sb.Append(indent).Append("{\r\n");
			if (this.getterName != null)
			{
				accessor = SymbolTable.FindInTree(this.declaration.parentScope.memberTree, this.getterName);
				if (accessor != null)
				{
				    // BackingText overwrites the signature on the found getter member itself, so
				    // other code holding that member sees the new value.
				    if (this.backingName != null)
				    {
				        //方法名称
				        accessor.signature = this.backingName;
				    }
					sb.Append(innerIndent).Append("get {\r\n");
					// Example: a getter field FCount with no index yields "return FCount;" and
					// with IndexText "i" yields "return FCount[i];", while a getter method
					// GetCount yields "return GetCount();".
					if (accessor.writer != null)
					{
						sb.Append(bodyIndent).Append("return ").Append(accessor.name);
						if (this.indexArgs != null)
						{
							sb.Append("(").Append(this.indexArgs).Append(");\r\n");
						}
						else
						{
							//无参数
							sb.Append("();\r\n");
						}
					}
					else
					{
						sb.Append(bodyIndent).Append("return ").Append(accessor.name);
						if (this.indexArgs != null)
						{
							sb.Append("[").Append(this.indexArgs).Append("];\r\n");
						}
						else
						{
							sb.Append(";\r\n");
						}
					}
					sb.Append(innerIndent).Append("}\r\n");
				}
				else
				{
					// An unresolved getter name is written as given and always as a call, with the
					// index arguments if they are set.
					sb.Append(innerIndent).Append("get {\r\n");
					sb.Append(bodyIndent).Append("return ").Append(this.getterName);
					if (this.indexArgs != null)
					{
						sb.Append("(").Append(this.indexArgs).Append(");\r\n");
					}
					else
					{
						sb.Append("();\r\n");
					}
					sb.Append(innerIndent).Append("}\r\n");
				}
			}
			if (this.setterName != null)
			{
				accessor = SymbolTable.FindInTree(this.declaration.parentScope.memberTree, this.setterName);
				// For methods the value is passed as the last call argument, e.g. "SetCount(i,
				// value);"; for fields it is assigned, e.g. "FCount[i] = value;".
				if (accessor != null)
				{
					sb.Append(innerIndent).Append("set {\r\n");
					if (accessor.writer != null)
					{
						sb.Append(bodyIndent).Append(accessor.name);
						if (this.indexArgs != null)
						{
							sb.Append("(").Append(this.indexArgs).Append(", value);\r\n");
						}
						else
						{
							sb.Append("(value);\r\n");
						}
					}
					else
					{
						sb.Append(bodyIndent).Append(accessor.name);
						if (this.indexArgs != null)
						{
							sb.Append("[").Append(this.indexArgs).Append("] = value;\r\n");
						}
						else
						{
							sb.Append(" = value;\r\n");
						}
					}
					sb.Append(innerIndent).Append("}\r\n");
				}
				else
				{
					sb.Append(innerIndent).Append("set {\r\n");
					sb.Append(bodyIndent).Append(this.setterName);
					if (this.indexArgs != null)
					{
						sb.Append("(").Append(this.indexArgs).Append(", value);\r\n");
					}
					else
					{
						sb.Append("(value);\r\n");
					}
					sb.Append(innerIndent).Append("}\r\n");
				}
			}
			sb.Append(indent).Append("}\r\n");
		}
		else
		{
			sb.Append(";\r\n");
		}
		return sb.ToString();
	}

	public string GetterText
	{
		get
		{
			return this.getterName;
		}
		set
		{
			this.getterName = value;
		}
	}

	public string SetterText
	{
		get
		{
			return this.setterName;
		}
		set
		{
			this.setterName = value;
		}
	}

	public string IndexText
	{
		get
		{
			return this.indexArgs;
		}

		set
		{
			this.indexArgs = value;
		}
	}

	public string BackingText
	{
		get
		{
			return this.backingName;
		}
		set
		{
			this.backingName = value;
		}
	}

    public string AnnotationText
	{
		get
		{
			return this.annotation;
		}
		set
		{
			this.annotation = value;
		}
	}

	public void AddNested(MemberDefinition member)
	{
		this.nested.Add(member);
	}

	public MemberDefinition declaration;
	private string getterName;
	private string setterName;
	private string indexArgs;
	private string backingName;
	private string annotation;
	private System.Collections.ArrayList nested = new System.Collections.ArrayList();
}
