/// <summary>
/// Lazily created singleton holding the name of the module entered last.
/// </summary>
public class ModuleManager
{
	static ModuleManager s_Instance;

	public string currentModule;

	public static ModuleManager Instance
	{
		get
		{
			if (s_Instance == null)
				s_Instance = new ModuleManager();
			return s_Instance;
		}
	}

	public void EnterModule(string moduleName, bool report = true)
	{
		currentModule = moduleName;
	}
}
