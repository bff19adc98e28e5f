/*
 * Its enable hook and its win, lose and draw handlers have empty bodies, so calling them changes
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerEndScreen : MonoBehaviour
{
    void OnEnable()
    {
    }

    public void showWin(int total)
    {
       
    }

    public void showLose()
    {
        
    }

    public void showDraw()
    {
       
    }

}
