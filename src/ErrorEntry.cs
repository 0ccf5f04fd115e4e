/// <summary>
/// One logged message with its text, source line and error-or-warning flag.
/// </summary>
public class ErrorEntry
{
	public int Line=0;
	public string Text=null;
	public bool IsError=false;
	public ErrorEntry(string text,bool isError,int line)
	{
		this.Line=line;
		Text=text;
		IsError=isError;
	}
}
