/*
 * Keeps the list of playable characters, saves which ones are unlocked, and chooses which model is
 * shown. Unlocks are stored in PlayerPrefs under "CCC" as three-digit saveInfo codes. Init must
 * run first: it loads the unlocks, records each model's starting transform and material, and then
 * picks a character. InitShowcase moves all models into a scrolling row. In showcase mode Update
 * turns drags into a position currentX, and CurrentIndex is the model nearest that position.
 * ResetShowcase puts the models back under ParentObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerCharacter : MonoBehaviour
{
    /// <summary>
    /// Set from outside, then activated and cleared by the next Update.
    /// </summary>
    public GameObject RequestShowCharacter;

    //objects used for parenting...
    public GameObject ParentObject;
    public GameObject ShowcaseObject;

    //array of characters to set active
    public GameObject[] characterGO;
    public Material[] characterMaterials;

    //array of unlocks that connects to the array above
    public bool[] unlockedCharacters;
    
    //store original position and rotations of the gameobjects
    private Vector3[] startPosition;
    private Quaternion[] startRotation;
    private Vector3[] startScale;
    /// <summary>
    /// Per-model size multipliers used by the showcase; the final scale is startScale times this.
    /// </summary>
    private float[] scales;

    public GameObject upArrow;
    public GameObject downArrow;

    public bool DisableInput;
    
    /// <summary>
    /// Stays -1 until a character is set, and GetCurrentType needs it to be a valid index.
    /// </summary>
    [HideInInspector] public int CurrentIndex = -1; //the currently applied index in the characterGO list
    
    public string itoa(int i) //0-999
    {
        // Pads to three characters: 7 gives "007", 42 gives "042", and 123 gives "123".
        if (i < 10)
            return "00" + i;
        if (i < 100)
            return "0" + i;
        return string.Empty + i;
    }

    public int atoi(string a)
    {
        // int.Parse throws FormatException on text that is not a number.
        return int.Parse(a);
    }

    public void LoadSettings()
    {
       int charCount = CharacterState.cInfos.Count;
       unlockedCharacters = new bool[charCount];
       for (int i = 0; i < charCount; i++)
       {
          unlockedCharacters[i] = false;
       }
       
       //load from text "000001"
       string saveString = "000001"; //aka, just base is unlocked
       // The default "000001" reads as the codes 0 and 1. The loop unlocks the first character
       // whose saveInfo matches each code.
       string prefString = PlayerPrefs.GetString("CCC", saveString); // Crossy Character Unlocked

       // Integer division drops any trailing one or two characters. Codes that match no character
       // are ignored.
       int cLen = prefString.Length / 3;
       for (int i = 0; i < cLen; i++) //three digits per entry
       {
          int a = atoi(prefString.Substring(i*3,3));

          for (int j = 0; j < charCount; j++)
          {
             if (CharacterState.cInfos[j].saveInfo == a)
             {
                unlockedCharacters[j] = true;
                break;
             }
          }
       }
    }

    public void SaveSettings()
    {
        // Codes are written in list order, one three-digit block per unlocked character.
        string saveString = string.Empty;
        for (int i = 0; i < unlockedCharacters.Length; i++)
        {
            if (unlockedCharacters[i])
                saveString += itoa(CharacterState.cInfos[i].saveInfo);
        }
        PlayerPrefs.SetString("CCC", saveString);
    }

    public void KillSettings() //for testing
    {
        // Indices 0 and 1 keep their state; only entries from index 2 up are relocked.
        for (int i = 2; i < unlockedCharacters.Length; i++)
        {
            unlockedCharacters[i] = false;
        }
        SaveSettings();
    }

    public void UnlockRandom()
    {
        //create a map of valid indexes
        List<int> validIndexes = new List<int>();
        for (int i = 0; i < unlockedCharacters.Length; i++)
        {
            if (!unlockedCharacters[i])
                validIndexes.Add(i);
        }

        if (validIndexes.Count > 0)
        {
            // Random.Range with ints excludes its upper bound, so every locked index has an equal
            // chance.
            int index = validIndexes[UnityEngine.Random.Range(0,validIndexes.Count)];
            unlockedCharacters[index] = true;
            // CurrentIndex, currentX and targetX all point at the new unlock, so the showcase
            // opens centred on it.
            CurrentIndex = (int)(currentX = targetX = index);
            SaveSettings();
            SettingState.Instance.Save();
        }
        else
        {
            Debug.Log("Already Unlocked Everything");
        }
    }

    public void UnlockAll()
    {
        for (int i = 0; i < unlockedCharacters.Length; i++)
        {
            unlockedCharacters[i] = true;
        }
        SaveSettings();
    }

    public bool UnlockedAll()
    {
        // Both counts skip index 0, so this is true once every entry from index 1 up is unlocked.
        return (UnlockedCount() >= UnlockableCount());
    }
    
    public int UnlockedCount() //excluding base
    {
        int unlocked = 0;
        for (int i = 1; i < unlockedCharacters.Length; i++)
        {
            if (unlockedCharacters[i])
                unlocked++;
        }
        return unlocked;
    }

    public int UnlockableCount() //excluding base
    {
        return unlockedCharacters.Length - 1;
    }

    public void ShowCaseNewUnlock()
    {
        // Shifting left by the index times 1.1, the spacing used in InitShowcase, centres that
        // model in the row.
        ShowcaseObject.transform.localPosition = new Vector3(-CurrentIndex * 1.1f, 0f, 3f);

        int cCount = CharacterState.cInfos.Count;
        for (int i = 0; i < cCount; i++)
        {
            GameObject cGO = CharacterState.cInfos[i].go;

            if (i == CurrentIndex)
            {
                // Left to Update to activate; the other models are hidden straight away.
                RequestShowCharacter = cGO;
                characterMaterials[i].color = Color.white;
                scales[i] = 1.5f;
            }
            else
            {
                cGO.SetActive(false);
            }
        }
    }

    public bool IsCurrentUnlocked()
    {
        // Has a side effect: it also sets CurrentIndex from the showcase position.
        CurrentIndex = Mathf.RoundToInt(currentX);
        return unlockedCharacters[CurrentIndex];
    }

    public void ResetCharacter()
    {
        CurrentIndex = Mathf.RoundToInt(currentX);
        // Index 0 is never kept as a choice. It, or a locked index, leads to a random pick among
        // unlocked characters from index 1 up.
        if (CurrentIndex == 0 || !unlockedCharacters[CurrentIndex])
        {
            SetRandomCharacter();
        }
        else
        {
            SetCharacter(CharacterState.cInfos[CurrentIndex].type);
        }
    }

    public void SetRandomCharacter()
    {
        //create a map of valid indexes
        List<int> validIndexes = new List<int>();
        for (int i = 1; i < unlockedCharacters.Length; i++)
        {
            if (unlockedCharacters[i])
                validIndexes.Add(i);
        }

        int index = validIndexes[UnityEngine.Random.Range(0, validIndexes.Count)];
        SetCharacter(CharacterState.cInfos[index].type);
    }

    public void SetCharacter(CHARACTER _character)
    {
        if (_character == CHARACTER.RANDOM)
        {
            SetRandomCharacter();
        }
        else
        {
            int characterCount = CharacterState.cInfos.Count;
            for (int i = 0; i < characterCount; i++)
            {
                // Shows only the models whose type matches; CurrentIndex ends at the last match.
                bool shouldActivate = CharacterState.cInfos[i].type == _character;
                CharacterState.cInfos[i].go.SetActive(shouldActivate);
                if (shouldActivate)
                    CurrentIndex = i;
            }
        }
    }

    public CHARACTER GetCurrentType()
    {
        return CharacterState.cInfos[CurrentIndex].type;
    }

    public void Init()
    {
        // Unlocks must be loaded before the arrays are filled, because ResetCharacter reads them
        // at the end.
        LoadSettings();

        //obtain the start position of the children and the material colors
        int characterCount = CharacterState.cInfos.Count;
        startPosition = new Vector3[characterCount];
        startRotation = new Quaternion[characterCount];
        startScale = new Vector3[characterCount];
        scales = new float[characterCount];
        startScale = new Vector3[characterCount];
        characterMaterials = new Material[characterCount];
        for (int i = 0; i < characterCount; i++)
        {
            GameObject cGO = CharacterState.cInfos[i].go;

            startPosition[i] = cGO.transform.localPosition;
            startRotation[i] = cGO.transform.localRotation;
            startScale[i] = cGO.transform.localScale;
            // Reading Renderer.material gives each model its own material instance, so the
            // showcase can tint one model without changing the others.
            characterMaterials[i] = cGO.transform.FindChild("Box").GetComponent<Renderer>().material;
        }

        ResetCharacter();
    }

    public void ResetShowcase()
    {
        isShowcase = false;
        int characterCount = CharacterState.cInfos.Count;
        for (int i = 0; i < characterCount; i++)
        {
            GameObject cGO = CharacterState.cInfos[i].go;
            // Reparents each model and restores the transform recorded in Init; only the current
            // character stays visible.
            cGO.transform.parent = ParentObject.transform;
            cGO.transform.localPosition = startPosition[i];
            cGO.transform.localRotation = startRotation[i];
            cGO.transform.localScale = startScale[i];
            cGO.SetActive(i == CurrentIndex);
        }
        upArrow.SetActive(false);
        downArrow.SetActive(false);
    }

    public void InitShowcase(bool _isActive = true, bool _showArrows = true)
    {
        isShowcase = true;

        //set all to false
        int characterCount = CharacterState.cInfos.Count;
        for (int i = 0; i < characterCount; i++)
        {
            GameObject cGO = CharacterState.cInfos[i].go;
            cGO.transform.parent = ShowcaseObject.transform;
            // Lays the models along x, 1.1 units apart, which matches the offset Update applies to
            // ShowcaseObject.
            cGO.transform.localPosition = new Vector3(i * 1.1f, 0f, 0f);
            cGO.transform.localScale = startScale[i];
            cGO.SetActive(_isActive);
            // Locked characters are tinted dark grey (0.3) and unlocked ones are shown in white.
            characterMaterials[i].color = false == unlockedCharacters[i] ? new Color(0.3f, 0.3f, 0.3f, 1f) : Color.white;
            scales[i] = 1f;
        }
        SetArrowPos();

        upArrow.SetActive(_showArrows);
        downArrow.SetActive(_showArrows);
        CurrentIndex = Mathf.RoundToInt(currentX);
    }

    //showcase
    bool isShowcase;
    /// <summary>
    /// Starting at π, cos gives -1, so the arrows open 0.35 units from their mid position.
    /// </summary>
    float arrowLerp = Mathf.PI;

    public float targetX;
    float speedX;
    public float currentX;

    public void Update()
    {
        //shows the current character in the GameState
        if (RequestShowCharacter != null)
        {
            RequestShowCharacter.SetActive(true);
            RequestShowCharacter = null;
        }

        //only update with showcase
        if (isShowcase)
        {
            // Momentum loses 10% each frame and stops below 0.2, so a flick coasts briefly after
            // release.
            speedX *= 0.9f;
            if (Mathf.Abs(speedX) < 0.2f)
            {
                speedX = 0f;
            }

            if (Util.MouseHeld && DisableInput == false)
            {
                float speedAbs = (Util.MousePostionGround - Util.PreviousMousePositionGround).magnitude;
                speedAbs = Mathf.Clamp(speedAbs, -10f, 10f);
                // Screen x movement sets only the direction. A drag to the right gives negative
                // speed and scrolls toward lower indices. Reversing a drag cancels any speed in
                // the other direction first.
                float v = (Util.MousePostion - Util.PreviousMousePosition).x;
                float alpha = 1f;
                if (v > 0f)
                {
                    if (speedX < 0f)
                    {
                        speedX = 0f;
                    }

                    alpha = -1f;
                }
                else if (v < 0f)
                {
                    if (speedX > 0f)
                    {
                        speedX = 0f;
                    }

                    alpha = 1f;
                }
                speedX += alpha * speedAbs * 50f;
            }
            else
            {
                // Once released, the row eases toward the nearest whole index, so it settles on
                // one character.
                targetX = Mathf.Lerp(targetX, Mathf.RoundToInt(targetX), Time.deltaTime * 6f);
            }
            speedX = Mathf.Clamp(speedX, -50f, 50f);

            targetX += speedX * Time.deltaTime;
            // Kept between 0 and the last index, so CurrentIndex below is always a valid index.
            targetX = Mathf.Clamp(targetX, 0, CharacterState.cInfos.Count - 1);
            currentX = targetX;

            //move all to left pos
            ShowcaseObject.transform.localPosition = new Vector3(-currentX * 1.1f, 0f, 3f);

            //lerp arrow
            arrowLerp += Time.deltaTime * 10f;
            if (arrowLerp > Mathf.PI * 2f)
            {
                arrowLerp -= Mathf.PI * 2f;
            }
            SetArrowPos();

            int characterCount = CharacterState.cInfos.Count;
            for (int i = 0; i < characterCount; i++)
            {
                GameObject cGO = CharacterState.cInfos[i].go;

                int roundedIndex = Mathf.RoundToInt(currentX);
                float offset = currentX - i;
                Vector3 v3 = cGO.transform.localPosition;
                // Models sink as they move away from the centre: offset 0 gives y 0, and offset 1
                // gives cos(0.5)·1.5 − 1.5 ≈ −0.18.
                v3.y = Mathf.Cos(offset * 0.5f) * 1.5f - 1.5f;
                cGO.transform.localPosition = v3;

                // The model nearest the centre grows toward 1.4 and the others shrink toward 0.5.
                scales[i] = Mathf.Lerp(scales[i], (i == roundedIndex) ? 1.4f : 0.5f, Time.deltaTime * 10f);

                cGO.transform.Rotate(Vector3.up, 180f * Time.deltaTime);
                cGO.transform.localScale = startScale[i] * scales[i];
            }

            CurrentIndex = Mathf.RoundToInt(currentX);
        }
    }

    public void SetArrowPos()
    {
        float lerpY = Mathf.Cos(arrowLerp) * 0.35f;
        // The two arrows bob in opposite directions by up to 0.35 around ±1.7.
        upArrow.transform.localPosition = new Vector3(0f, -1.7f - lerpY, 0f);
        downArrow.transform.localPosition = new Vector3(0f, 1.7f + lerpY, 0f);
    }
}
