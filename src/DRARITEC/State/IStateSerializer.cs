/*
 * Saves and loads a GameState and minigame progress; progress is saved as MinigameItem objects but
 * loaded back as strings.
 */
using System.Collections.Generic;
using DRARITEC.Bears;

namespace DRARITEC.State
{
	public interface IStateSerializer
	{
		void Init(List<string> allScenes);

		void Save(GameState state);

		GameState Load();

		void SaveMinigamesProgress(MinigameItem[] minigames);

		string[] LoadMinigamesProgress();

		void Reset();
	}
}
