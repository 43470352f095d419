/*
 * Internal touch source with the same touch members as IInputController, minus the enable flag.
 */
using System.Collections.Generic;

namespace DRARITEC.Bears.UserInput
{
	internal interface ITouchProvider
	{
		IEnumerable<Touch> Touches { get; }

		void ClearTouches();

		void Update();
	}
}
