/*
 * Result window for hidden-object minigames that shows the active hero's completion sprite, such
 * as "CHA_Fox_Hidden_Complete".
 */
using DRARITEC.UI;
using UnityEngine;

namespace DRARITEC.Bears
{
	public class HiddenObjResultWnd : ResultWnd
	{
		[SerializeField]
		private UISprite _heroSprite;

		public override void Start()
		{
			base.Start();

			// select hero
			string spriteName = "{0}_Hidden_Complete";

			// A hero type not listed here leaves "{0}" in the sprite name.
			switch (EndlessLandscape.Instance.ActiveHero.HeroType)
			{
				case HeroTypes.Kesha:
					spriteName = string.Format(spriteName, "CHA_Kesha");
					break;

				case HeroTypes.Clod:
					spriteName = string.Format(spriteName, "CHA_Tucha");
					break;

				case HeroTypes.Fox:
					spriteName = string.Format(spriteName, "CHA_Fox");
					break;
			}

			_heroSprite.spriteName = spriteName;
		}
	}
}
