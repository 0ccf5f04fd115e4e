using Xunit;

public class RulesTests
{
	[Fact]
	public void FormButtonAndIntegerResolveToTheirNetTypes()
	{
		Program.Start();
		Assert.Equal("int", TypeMapper.FindDataType("Integer").TypeName);
		Assert.Equal("System.Windows.Forms.Form", NamespaceLoader.GetUnit("Forms").LoadType("TForm").ClassRef.ClrType.FullName);
		Assert.Equal("System.Windows.Forms.Button", NamespaceLoader.GetUnit("StdCtrls").LoadType("TButton").ClassRef.ClrType.FullName);
	}

	[Fact]
	public void FormCaptionAndOnClickMapToTextAndClick()
	{
		Program.Start();
		ReflectedClass form = NamespaceLoader.GetUnit("Forms").LoadType("TForm").ClassRef;
		Assert.Equal("Text", form.FindProperty("Caption").Name);
		Assert.Equal("Click", form.FindEvent("OnClick").Name);
	}
}
