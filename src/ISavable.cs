/// <summary>
/// A model or controller whose state goes into the save file. The save is loaded before a model's own
/// Awake (a controller has woken by then).
/// </summary>
public interface ISavable
{
	SaveDict GetSaveDict();

	void LoadSaveDict(SaveDict saveDict);
}
