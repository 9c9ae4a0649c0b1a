/*
 * Clickable lamp that toggles its light objects on each left click and sets its emission colour to
 * white or black to match. Start normalises the flag, so afterwards LampOff true means the lamp is
 * lit and the next click turns it off.
 */
using UnityEngine;

using Station;
using UnityEngine.SceneManagement;

#pragma warning disable 618

namespace Station.Interaction
{
    public class InteractiveLamp : Interactive 
    {

        public GameObject[] lights;
        public bool LampOff = false;


  #region Updating Border

      public override void ActionKeyDown()
      {
      }

      public override void RightClickDown(RaycastHit hit)
      {
      }

      public override void StartedLookingAt(RaycastHit hit)
      {
      }

      public override void StoppedLookingAt(RaycastHit hit)
      {
      }

      public override void LeftClickUp()
      {
      }

      public void Start()
      {
        // With LampOff set in the inspector the lamp starts dark; otherwise the lights are left as
        // they are and the flag is flipped so the first click darkens them.
        if (LampOff)
        {
          for (int i = 0; i < lights.Length; i++)
          {
            lights[i].SetActive(false);
          }
          // The emission change is skipped for materials without an _EmissionColor property.
          if (gameObject.GetComponent<MeshRenderer>().material.HasProperty("_EmissionColor"))
          {
            gameObject.GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", Color.black);
          }
          LampOff = false;

        }
        else
        {
          LampOff = true;
        }
      }

      public override void LeftClickDown(RaycastHit hit)
      {
        if (LampOff)
        {
          for (int i = 0; i < lights.Length; i++)
          {
            lights[i].SetActive(false);
          }
          if (gameObject.GetComponent<MeshRenderer>().material.HasProperty("_EmissionColor"))
          {
            gameObject.GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", Color.black);
          }
          LampOff = false;

        }
        else
        {
          for (int i = 0; i < lights.Length; i++)
          {
            lights[i].SetActive(true);
          }
          if (gameObject.GetComponent<MeshRenderer>().material.HasProperty("_EmissionColor"))
          {
            gameObject.GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", Color.white);
          }
          LampOff = true;

        }
      }
      #endregion


    }
}
