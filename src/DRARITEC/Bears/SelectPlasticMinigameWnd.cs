/*
 * Reuses the SelectMinigameWnd picker as it is, adding no behavior of its own.
 */
namespace DRARITEC.Bears
{
    using UnityEngine;

    public class SelectPlasticMinigameWnd : SelectMinigameWnd
    {

    }
}
