/// <summary>
/// Runs the inherited teaching activation with the File field's value.
/// </summary>
public class GenericGameTeacherManager : TeachingManager
{
	public string File;
	public override void Activate(string filename = "")
	{
		// Any filename argument is ignored; File is always passed instead.
		base.Activate(File);
	}
}
