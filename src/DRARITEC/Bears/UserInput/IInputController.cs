/*
 * Input source contract, with an enable flag, the current touches, a reset and an update step.
 */
using System.Collections.Generic;

namespace DRARITEC.Bears.UserInput
{
	public interface IInputController
	{
		bool IsEnabled { get; set; }

		IEnumerable<Touch> Touches { get; }

		void ResetTouches();

		void Update();
	}
}
