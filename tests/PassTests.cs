using Xunit;

public class PassTests
{
	static SourceUnit Parse(bool variables)
	{
		ProjectConverter project = Program.Project("units", "sample.pas");
		SourceUnit unit = new SourceUnit(project, Program.Sample("units", "sample.pas"));
		unit.ParseTypes();
		if (variables)
			unit.ParseVars();
		return unit;
	}

	[Fact]
	public void TypePassRegistersClassesRecordsEnumsAndRoutines()
	{
		SourceUnit unit = Parse(false);
		foreach (string name in new string[] { "TShade", "TPair", "TCounter", "Twice" })
			Assert.NotNull(unit.Symbols.FindInRoot(name));
	}

	[Fact]
	public void VariablePassRecordsTypesAndParameterModifiers()
	{
		SourceUnit unit = Parse(true);
		Assert.Equal("TCounter", unit.Symbols.FindInRoot("Counter").GetTypeName());
		Assert.Equal("double", unit.Symbols.FindInRoot("Ratio").GetTypeName());
		Assert.NotNull(unit.Symbols.FindInRoot("MaxCount"));
		Assert.Equal("int", unit.Symbols.FindInRoot("Step").GetTypeName());
		MemberDefinition counter = unit.Symbols.FindInRoot("TCounter");
		Assert.Equal("int", SymbolTable.FindInSubtree(counter, "FCount").GetTypeName());
		Assert.Equal("string", SymbolTable.FindInSubtree(counter, "FName").GetTypeName());
		Assert.Equal("int", SymbolTable.FindInSubtree(counter, "Count").GetTypeName());
		MemberDefinition add = SymbolTable.FindInSubtree(counter, "Add");
		Assert.Equal(3, add.parameters.Count);
		Assert.True(((MemberDefinition)add.parameters[0]).IsRefArgument());
		Assert.False(((MemberDefinition)add.parameters[1]).IsRefArgument());
		Assert.True(((MemberDefinition)add.parameters[2]).IsRefArgument());
		Assert.Equal("bool", ((MemberDefinition)add.parameters[2]).GetTypeName());
	}

	[Fact]
	public void MethodOfAnUnknownClassIsOnlyWarnedAbout()
	{
		SourceUnit unit = Parse(true);
		unit.ToCSharp();
		ErrorEntry entry = (ErrorEntry)Assert.Single(unit.Messages.Entries);
		Assert.Equal("Undeclared identifier: 'TMissing.Go'", entry.Text);
		Assert.False(entry.IsError);
	}

	[Fact]
	public void SyntaxErrorIsReportedWithItsLineAndStopsTheLaterPasses()
	{
		ProjectConverter project = Program.Project("broken", "broken.dpr");
		SourceUnit unit = new SourceUnit(project, Program.Sample("broken", "bad.pas"));
		unit.ParseTypes();
		ErrorEntry entry = (ErrorEntry)Assert.Single(unit.Messages.Entries);
		Assert.StartsWith("Syntax Error", entry.Text);
		Assert.Equal(9, entry.Line);
		unit.ParseVars();
		unit.ToCSharp();
		Assert.Single(unit.Messages.Entries);
	}
}
