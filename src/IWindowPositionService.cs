using Avalonia.Controls;

namespace ZenriVel.AvaloniaControls;

/// <summary>
/// Pass the name Register returns to SavePosition; when no name is given, that return value is the
/// only way to know it.
/// </summary>
public interface IWindowPositionService
{
	/// <summary>
	/// Registers a Window with a name.
	/// </summary>
	/// <param name="window">The window to track.</param>
	/// <param name="name">Optional explicit name.</param>
	/// <returns>The name used for persistence.</returns>
	string Register(Window window, string? name = null);

	/// <summary>
	/// Load saved positions from a file.
	/// </summary>
	void Load(string configFilepath);

	/// <summary>
	/// Manually save a window's position.
	/// </summary>
	void SavePosition(Window window, string name);
}
