namespace ObsaDex.ExtensibilityFramework.Plugins.Output
{
	/// <summary>
	/// One item of the menu that ObsaDexOutput.GetMenu gives.
	/// </summary>
	public interface IOutputMenuItem
	{
	}
}
