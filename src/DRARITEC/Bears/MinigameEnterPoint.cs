/*
 * Map slot that, on Awake, copies its serialized minigame name and playlist into every GoToScene
 * on it or below it, inactive ones included, and names the first AttractiveObject found there
 * after the same minigame.
 */
using UnityEngine;
using DRARITEC.Audio;

namespace DRARITEC.Bears
{
	public class MinigameEnterPoint : MapSlot
	{
		[SerializeField]
		private string _minigameName;

	    [SerializeField]
	    private Playlist _playlist;

		public override void Awake()
		{
			base.Awake();

			var scenesGoTo = GetComponentsInChildren<GoToScene>(true);
			foreach (var sceneGoTo in scenesGoTo)
			{
				sceneGoTo.SceneName = _minigameName;
				sceneGoTo.Playlist = _playlist;
			    sceneGoTo.CheckEnterToMiniGame.EntryName = _minigameName;
			}

            var attr = GetComponentInChildren<AttractiveObject>(true);
            if (attr != null)
            {
                attr.Name = _minigameName;
            }
		}
	}
}
