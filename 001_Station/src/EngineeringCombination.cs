/*
 * Runs the frequency console for the engineering canisters. Button presses pick one symbol for
 * each of three slots in order. CheckFrequency compares the picked triple with six stored
 * combinations. A match stores the combination's index as the current canister's priming value and
 * turns the canister good. A miss marks it bad and writes 10, and the good or bad indicator set is
 * then shown. Reset and ResetPuzzle clear the picks and restore the middle indicators.
 */
using Station.Audio;
using UnityEngine;
using UnityEngine.UI;

public class EngineeringCombination : MonoBehaviour
{
    public Button[] consoleButtons;
    public GameObject[] alienSymbols1;
    public GameObject[] alienSymbols2;
    public GameObject[] alienSymbols3;
    public int[] combination1;
    public int[] combination2;
    public int[] combination3;
    public int[] combination4;
    public int[] combination5;
    public int[] combination6;
    public int[] userCombination;
    /// <summary>
    /// Shows which of the three slots the next pick fills. It keeps counting past 3, and extra
    /// picks are ignored until Reset sets it back to 0.
    /// </summary>
    public int slotIndex;
    public int[] symbolIndex;
    public bool changeSymbol;
    /// <summary>
    /// Stays at 0 between checks. It is reset after each combination is compared.
    /// </summary>
    public int correctCounter;
    public bool unlocked;
    public GameObject[] goodIndicators;
    public GameObject[] badIndicators;
    public GameObject[] middleIndicators;
    /// <summary>
    /// Holds the symbol objects as [slot, symbol]: 3 slots with 10 symbols each.
    /// </summary>
    GameObject[,] alienSymbols;
    /// <summary>
    /// Holds the six combinations as rows, each with three symbol indices.
    /// </summary>
    int[,] allCombinations;
    public EngineeringPuzzle engine;
    public GameObject currentCanister;
    public bool canister1Set;
    public bool canister2Set;

    [ColorUsage(true, true, 0, 20, 0, 20)]
    public Color emissiveColorGood;
    [ColorUsage(true, true, 0, 20, 0, 20)]
    public Color emissiveColorBad;

    [Space(25), SerializeField] AudioSource as_frequencySet;
    [SerializeField] SoundCue sc_frequencyIncorrect;
    [SerializeField] SoundCue sc_frequencyCorrect;


    void Start()
    {

        allCombinations = new int[6, 3];
        int[] combination = new int[3];
        alienSymbols = new GameObject[3, 10];
        userCombination = new int[3];
        symbolIndex = new int[3];

        // Spans all 30 cells. For example, i = 14 fills slot 1, symbol 4 from alienSymbols2[4], so
        // each source array needs at least 10 entries.
        for (int i = 0; i < alienSymbols.Length; i++)
        {
            if (i < 10)
            {
                alienSymbols[0, i] = alienSymbols1[i];

            }
            else if (i < 20)
            {
                alienSymbols[1, i - 10] = alienSymbols2[i - 10];

            }
            else
            {
                alienSymbols[2, i - 20] = alienSymbols3[i - 20];
            }
        }

        // Copies the first three values of combination1 to combination6 into rows 0 to 5. Each
        // array needs at least three entries.
        for (int i = 0; i < 6; i++)
        {
            if (i == 0)
            {

                combination = combination1;
            }

            if (i == 1)
            {

                combination = combination2;
            }

            if (i == 2)
            {

                combination = combination3;
            }

            if (i == 3)
            {

                combination = combination4;
            }
            if (i == 4)
            {

                combination = combination5;
            }
            if (i == 5)
            {

                combination = combination6;
            }


            for (int j = 0; j < 3; j++)
            {
                allCombinations[i, j] = combination[j];
            }
        }
    }

    /// <summary>
    /// The value passed in is a symbol index from 0 to 9 for the current slot, not a slot number.
    /// </summary>
    public void SetSymbol(int slot)
    {
        if (slotIndex < 3)
        {
            symbolIndex[slotIndex] = slot;
            // Runs before slotIndex is incremented, so ChangeSymbol sees the slot being filled.
            ChangeSymbol();
        }
        slotIndex++;
    }

    /// <summary>
    /// Shows the chosen symbol and records it. slotIndex must be below 3 here, and SetSymbol
    /// guarantees that.
    /// </summary>
    public void ChangeSymbol()
    {
        alienSymbols[slotIndex, symbolIndex[slotIndex]].SetActive(true);
        userCombination[slotIndex] = symbolIndex[slotIndex];
    }

	public void ActivateButtons() {
        for(int i = 0; i < consoleButtons.Length; i++) {
            consoleButtons[i].gameObject.SetActive(true);
        }
    }

    public void DeactivateButtons()
    {
        for (int i = 0; i < consoleButtons.Length; i++)
        {
            consoleButtons[i].gameObject.SetActive(false);
        }
    }

    public void CheckFrequency() {
        bool correctFrequency = false;

        // Tries the rows in order and stops at the first full three-position match. Each earlier
        // row marks the canister bad first, and the match then overwrites that.
        for (int i = 0; i < 6; i++)
        {
            for (int j = 0; j < 3; j++)
            {

                // This compares position by position. For example, a pick of 2,5,7 matches only a
                // row holding 2,5,7 in that order.
                if (allCombinations[i, j] == userCombination[j])
                {
                    correctCounter++;
                }

            }
            if (correctCounter == 3)
            {
                unlocked = true;
                // The priming value is the matching row index from 0 to 5, and it goes to
                // whichever canister is currently in the console.
                if (currentCanister == engine.canister1)
                {
                    engine.canister1Priming = i;
                    canister1Set = true;
                    currentCanister.GetComponent<Renderer>().material.SetColor("_EmissionColor", emissiveColorGood);
                    sc_frequencyCorrect.PlayRandomClip(as_frequencySet);
                    correctFrequency = true;
                }
                if (currentCanister == engine.canister2)
                {
                    engine.canister2Priming = i;
                    canister2Set = true;
                    currentCanister.GetComponent<Renderer>().material.SetColor("_EmissionColor", emissiveColorGood);
                    sc_frequencyCorrect.PlayRandomClip(as_frequencySet);
                    correctFrequency = true;
                }
                correctCounter = 0;
                // The loop stops here, so later rows cannot undo a match.
                break;
            }
            else
            {
                unlocked = false;
                correctCounter = 0;
                if (currentCanister == engine.canister1)
                {
                    // 10 lies outside the row range 0 to 5 that a match writes.
                    engine.canister1Priming = 10;
                    canister1Set = false;
                    currentCanister.GetComponent<Renderer>().material.SetColor("_EmissionColor", emissiveColorBad);
                }
                if (currentCanister == engine.canister2)
                {
                    engine.canister2Priming = 10;
                    canister2Set = false;
                    currentCanister.GetComponent<Renderer>().material.SetColor("_EmissionColor", emissiveColorBad);
                }

            }
        }

        // correctFrequency is set only when the current canister is canister1 or canister2. With
        // any other canister, a match still sets unlocked but plays the incorrect cue.
        if (!correctFrequency) {
            sc_frequencyIncorrect.PlayRandomClip(as_frequencySet);
        }


        if (unlocked)
        {
            GoodIndicators();
        }
        else
        {

            BadIndicators();

        }
    
    }

    public void GoodIndicators()
    {
        for(int i = 0; i < goodIndicators.Length; i++) {
            goodIndicators[i].SetActive(true);
        }

        for(int i = 0; i < middleIndicators.Length; i++) {
            middleIndicators[i].SetActive(false);
        }

        for (int i = 0; i < badIndicators.Length; i++)
        {
            badIndicators[i].SetActive(false);
        }
    }

    public void BadIndicators()
    {
        for (int i = 0; i < goodIndicators.Length; i++)
        {
            goodIndicators[i].SetActive(false);
        }

        for (int i = 0; i < middleIndicators.Length; i++)
        {
            middleIndicators[i].SetActive(false);
        }

        for (int i = 0; i < badIndicators.Length; i++)
        {
            badIndicators[i].SetActive(true);
        }
    }

    /// <summary>
    /// Hides all 30 symbols and clears the picks to 0, which is also the index of each slot's first
    /// symbol. The next pick then goes to slot 0, and only the middle indicators are shown.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < alienSymbols.Length; i++)
        {
            if (i < 10)
            {
                alienSymbols[0, i].SetActive(false);
            }
            else if (i < 20)
            {
                alienSymbols[1, i - 10].SetActive(false);
            }
            else
            {
                alienSymbols[2, i - 20].SetActive(false);
            }
        }
        for (int i = 0; i < userCombination.Length; i++)
        {
            userCombination[i] = 0;
        }

        slotIndex = 0;

        for (int i = 0; i < goodIndicators.Length; i++)
        {
            goodIndicators[i].SetActive(false);
        }
        for (int i = 0; i < badIndicators.Length; i++)
        {
            badIndicators[i].SetActive(false);
        }
        for (int i = 0; i < middleIndicators.Length; i++)
        {
            middleIndicators[i].SetActive(true);
        }
    }
    public void ResetPuzzle()
    {
        // The two-second delay leaves the result indicators visible before the console clears.
        Invoke("Reset", 2.0f);
    }
}
