/// <summary>
/// A model or controller whose state goes into the save file. SaveModel asks each one for its
/// SaveDict when it writes the save and hands it back its SaveDict when the save is loaded, which
/// happens before a model's own Awake (a controller has woken by then).
/// </summary>
public interface ISavable
{
	SaveDict GetSaveDict();

	void LoadSaveDict(SaveDict saveDict);
}
