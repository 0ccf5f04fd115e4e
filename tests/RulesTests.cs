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

	/// <summary>
	/// Members that only an interface of the bound type declares: Array's default member is
	/// IList's indexer, and BindingSource's Initialized event belongs to
	/// ISupportInitializeNotification.
	/// </summary>
	[Fact]
	public void DefaultMemberAndEventOfAnInterfaceAreFound()
	{
		Program.Start();
		Assert.Equal("object", TypeInfoRegistry.ResolveTypeInfo("System.Array").GetValueType().TypeName);
		ReflectedClass source = TypeInfoRegistry.ResolveTypeInfo("System.Windows.Forms.BindingSource");
		source.AddNameMap("OnInitialized", "Initialized");
		Assert.Equal("Initialized", source.FindEvent("OnInitialized").Name);
	}

	[Fact]
	public void UnknownClassOfANamespaceIsUnsupportedBeforeAnyConversion()
	{
		Program.Start();
		ProjectConverter.ErrorReporter = null;
		Assert.True(NamespaceLoader.GetUnit("System.Collections").LoadType("TNoSuchClass").ClassRef.IsUnsupported);
	}
}
