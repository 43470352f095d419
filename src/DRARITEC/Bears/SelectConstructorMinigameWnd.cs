/*
 * Constructor variant of the minigame selection window, with nothing added.
 */
using DRARITEC.Bears.Config;
using DRARITEC.UserInput;
using UnityDI;
using UnityEngine;

namespace DRARITEC.Bears
{
    public class SelectConstructorMinigameWnd : SelectMinigameWnd
    {
    }
}
