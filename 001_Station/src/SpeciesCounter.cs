/*
 * Ticks a displayed species count down: a timer scaled by declineSpeed triggers, after a random
 * delay, a random decrease that is written to the text box.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeciesCounter : MonoBehaviour {

    public Text textBox;
    public int speciesCount;
    public float declineSpeed;
    public int minimumSpeciesNum;
    public int maxDecreaseNum;
    public int minDecreaseNum;
    public float minDecreaseTime;
    public float maxDecreaseTime;

    float timer = 0.0f;
    int decrease = 0;
    float decreaseDelay = 0f;

    // Update is called once per frame
    void Update () {
      timer += Time.deltaTime * declineSpeed;
      // The minimum is only checked before subtracting, so a count of 10 with minimum 8 and a
      // decrease of 5 ends at 5.
      if(timer > decreaseDelay && speciesCount > minimumSpeciesNum)
      {
        decrease = Random.Range(minDecreaseNum, maxDecreaseNum);
        decreaseDelay = Random.Range(minDecreaseTime, maxDecreaseTime);
        timer = 0.0f;
        speciesCount -= decrease;
        textBox.text = speciesCount.ToString();
      }
    }
}
