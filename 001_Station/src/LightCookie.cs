/*
 * Cycles a light's cookie through cookieBatch at fps frames per second, looping forever from
 * OnEnable.
 */
using UnityEngine;
using System.Collections;

public class LightCookie : MonoBehaviour {

  public Texture[] cookieBatch;
  private int batchNum = 0;
  public Light cookieLight;

  public float fps = 25f;

  void OnEnable()
  {
    cookieLight = GetComponent<Light>();
    StartCoroutine(AnimateTexture());
  }

  public IEnumerator AnimateTexture()
  {
    // One wait object is reused; at 25 fps each frame lasts 0.04 seconds.
    var waitSeconds = new WaitForSeconds(1f / fps);

    while (true)
    {
      if (batchNum >= cookieBatch.Length)
      {
        batchNum = 0;
      }

      cookieLight.cookie = cookieBatch[batchNum];
      batchNum++;
      yield return waitSeconds;
    }
  }
}
