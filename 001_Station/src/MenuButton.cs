/*
 * Sets ranOnce to true the first time MouseHover runs; later calls do nothing.
 */
using UnityEngine;

public class MenuButton : MonoBehaviour
{

   
    

    public bool ranOnce = false;
	

    public void MouseHover()
    {
        if (ranOnce == false)
        {
            


            ranOnce = true;
        }
    }


}
