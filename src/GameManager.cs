/*
 * Runs one round of a knife-throwing game. The wheel spins at a speed set per level, each click on
 * a collider tagged Aim spends a knife, and after a short delay the knife's recorded hits are
 * scored as good (points) or bad (one hp lost). LoadLevel builds the round from
 * LevelCountHolder.level, which picks the clothes, stopper, hp and wheel speed. A round ends in
 * LevelFail when hp drops below 1, or in LevelWin when the last knife resolves with hp left.
 * OnNextLevel then runs OnStreptise, which shows LevelWin2, and only its next call advances the
 * level.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Collections;

public class GameManager : MonoBehaviour
{
    public static int level;
    int hp;
    public int score;
    bool streptiseShown;
    public GameObject faceCool;
    public GameObject faceScary;
    public GameObject faceHappy;
    public GameObject faceSad;
    public GameObject headdress;
    public GameObject chain;
    public GameObject shoes;
    public GameObject jacket;
    public GameObject blouse;
    public GameObject trousers;
    public GameObject top;
    public GameObject shorts;

    public GameObject wheel;
    public GameObject knifeAndBloodHolder;
    public GameObject flyingKnife;
    public GameObject bloodFontain;

    public GameObject aim1;
    public GameObject aim2;
    public GameObject aim3;
    public GameObject aim4;
    public GameObject GirlAim;

    bool stopWheel;

    /// <summary>
    /// Knives left this round. LoadLevel resets it to 10, each accepted click takes one, and
    /// LevelFail forces it to 0 so no more throws are accepted.
    /// </summary>
    int knifeAmount = 10;
    /// <summary>
    /// Delay in seconds before Hit reads a knife's hits. WaitForSeconds follows Time.timeScale, so
    /// pausing also delays scoring.
    /// </summary>
    float knifeAnimTime = 0.5f;

    public int aim1Score = 500;
    public int aim2Score = 300;
    public int aim3Score = 200;
    public int aim4Score = 100;

    public float wheelSpeed = 50;
    /// <summary>
    /// LoadLevel reads entry level minus one, so level 1 gives 0 (wheel still) and level 3 gives 50
    /// degrees per second. The level must therefore be between 1 and 10.
    /// </summary>
    float[] wheelSpeedArray = new float[] { 0, 25, 50, 100, 200, 300, 400, 600, 800, 1000 };

    public Text knifeAmounText;

    public Text scoreText;
    public Image healthBar;

    public GameObject stopper12;
    public GameObject stopper34;
    public GameObject stopper56;
    public GameObject stopper78;
    public GameObject stopper9;

    /// <summary>
    /// UpdateGUI reads entry healthFillIndex, which starts at 0 and rises by one per bad hit. With
    /// hp 5 it reaches index 5 at the fail screen, so the array needs hp plus one entries.
    /// </summary>
    public float[] healthFillAmount;

    int healthFillIndex;

    public GameObject endPanel;
    public GameObject gamePanel;
	public GameObject pausePanel;

    public Text finalScore;
    public Text finalScoreCount;

    public Text winText;
    public Button menuButton;
    public Button restartButton;
    public Button nextButton;

    public GameObject winTextBack;
    public GameObject scoreWinBack;

    public SoundsManager SoundManager;


    void Start()
    {
        LoadLevel();
    }


    void LevelFail()
    {

        // Knives are zeroed so Update accepts no more throws; the restart and menu buttons are the
        // way out.
        score = 0;
        UpdateGUI();
        knifeAmount = 0;
        endPanel.SetActive(true);
        gamePanel.SetActive(false);
        finalScore.gameObject.SetActive(false);
        finalScoreCount.gameObject.SetActive(false);
        nextButton.gameObject.SetActive(false);
        winText.gameObject.SetActive(true);
        winText.text = "YOU LOSE";
        menuButton.gameObject.SetActive(true);
        restartButton.gameObject.SetActive(true);
        stopWheel = true;
        TurnOnFace(faceSad);
        winTextBack.SetActive(false);
        scoreWinBack.SetActive(false);
    }
    void LevelWin()
    {
        UpdateGUI();
        endPanel.SetActive(true);
        gamePanel.SetActive(false);
        finalScore.gameObject.SetActive(true);
        finalScoreCount.gameObject.SetActive(true);
        finalScoreCount.text = " " + score.ToString();
        winText.gameObject.SetActive(true);
        winText.text = "YOU WIN";
        menuButton.gameObject.SetActive(false);
        restartButton.gameObject.SetActive(false);
        nextButton.gameObject.SetActive(true);

        winTextBack.SetActive(true);
        scoreWinBack.SetActive(true);
    }

    /// <summary>
    /// Shown 2.5 seconds after OnStreptise. It keeps winText as LevelWin left it, and its next
    /// button now advances the level because streptiseShown is set.
    /// </summary>
    void LevelWin2()
    {
        UpdateGUI();
        endPanel.SetActive(true);
        gamePanel.SetActive(false);
        finalScore.gameObject.SetActive(false);
        finalScoreCount.gameObject.SetActive(false);
        finalScoreCount.text = score.ToString();
        winText.gameObject.SetActive(true);

        menuButton.gameObject.SetActive(true);
        restartButton.gameObject.SetActive(true);
        nextButton.gameObject.SetActive(true);

        winTextBack.SetActive(true);
        scoreWinBack.SetActive(false);

        if (AdsManager.Instance != null) {
            AdsManager.Instance.ShowInterstitial();
        }
    }

    /// <summary>
    /// OnReturn runs first to restore Time.timeScale to 1 and the panels, in case restart came from
    /// the pause panel.
    /// </summary>
    public void OnRestart()
    {
        if (AdsManager.Instance != null) {
            AdsManager.Instance.ShowInterstitial();
        }
        OnReturn();
        LoadLevel();
    }

    public void OnMenu()
    {
        //Load Menu scene
        Application.LoadLevel("Menu");
    }

    /// <summary>
    /// The first call after a win plays OnStreptise. The call from the LevelWin2 panel finds
    /// streptiseShown set, raises the level up to a cap of 10 and loads it.
    /// </summary>
    public void OnNextLevel()
    {
        if (!streptiseShown)
        {
            OnStreptise();
        }
        else
        {
            if (LevelCountHolder.level < 10)
            {
                LevelCountHolder.level++;
            }
            LoadLevel();
        }
    }

    void OnStreptise()
    {
        endPanel.SetActive(false);
        gamePanel.SetActive(false);
        stopWheel = true;
        SoundManager.PlayCrowd();
        // Only levels 1 to 8 have an item to animate; at levels 9 and 10 only the crowd sound
        // plays.
        if (LevelCountHolder.level == 1)
        {
            AnimatorControl(headdress);
        }
        if (LevelCountHolder.level == 2)
        {
            AnimatorControl(chain);
        }
        if (LevelCountHolder.level == 3)
        {
            AnimatorControl(shoes);
        }
        if (LevelCountHolder.level == 4)
        {
            AnimatorControl(jacket);
        }
        if (LevelCountHolder.level == 5)
        {
            AnimatorControl(blouse);
        }
        if (LevelCountHolder.level == 6)
        {
            AnimatorControl(trousers);
        }
        if (LevelCountHolder.level == 7)
        {
            AnimatorControl(top);
        }
        if (LevelCountHolder.level == 8)
        {
            AnimatorControl(shorts);
        }
        streptiseShown = true;
        winTextBack.SetActive(false);
        scoreWinBack.SetActive(false);
        // Called by name, so the delay follows Time.timeScale and renaming LevelWin2 stops the
        // call without a compile error.
        Invoke("LevelWin2", 2.5f);
    }

    void AnimatorControl(GameObject dress)
    {
        dress.GetComponent<Animator>().SetBool("Streptise", true);
    }

	public void OnPause(){
		//Zamanı durdur
		Time.timeScale = 0;
		pausePanel.SetActive(true);
		gamePanel.SetActive(false);

        if (AdsManager.Instance != null) {
            AdsManager.Instance.ShowInterstitial();
        }
    }
	public void OnReturn(){
		//Zamanı başlat
		Time.timeScale = 1;
		pausePanel.SetActive(false);
		gamePanel.SetActive(true);
	}
    public void LoadLevel()
    {
        LoadClothes();
        LoadStopper();
        // SetHp leaves hp unchanged for levels outside 1 to 10.
        SetHp();
        healthFillIndex = 0;
        knifeAmount = 10;
        UpdateGUI();
        endPanel.SetActive(false);
        gamePanel.SetActive(true);
        streptiseShown = false;
        stopWheel = false;
        // Removes knives and blood fountains that Hit parented here last round. Destroy takes
        // effect at the end of the frame, so childCount stays fixed while looping.
        if (knifeAndBloodHolder.transform.childCount > 0)
        {
            for (int i = 0; i < knifeAndBloodHolder.transform.childCount; i++)
            {
                Destroy(knifeAndBloodHolder.transform.GetChild(i).gameObject);
            }
        }

        //Hangi level yükleniyorsa o leveldeki wheel hızın çarkın hızı
        wheelSpeed = wheelSpeedArray[LevelCountHolder.level - 1];
        TurnOnFace(faceCool);
    }
    public void UpdateGUI()
    {
        scoreText.text = score.ToString();
        knifeAmounText.text = "x" + knifeAmount.ToString();
        healthBar.fillAmount = healthFillAmount[healthFillIndex];
    }

    /// <summary>
    /// The parameter score hides the field, so this.score is the running total. A bad hit costs one
    /// hp and moves the health bar one step, and the round fails once hp reaches 0.
    /// </summary>
    public void Result(bool isGood, int score)
    {
        if (isGood)
        {
            this.score = this.score + score;
            UpdateGUI();
            TurnOnFace(faceHappy);
            SoundManager.PlayWood();
        }
        else
        {
            TurnOnFace(faceSad);
            hp--;
            healthFillIndex++;
            SoundManager.PlayBody();
            if (hp < 1)
            {
                LevelFail();
            }
        }
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Debug.LogError("lsnvlkflksdv");
        }

        // Clicks count only while the game panel is active, so paused or finished rounds ignore
        // them.
        if (Input.GetMouseButtonDown(0) && knifeAmount > 0 && gamePanel.activeInHierarchy)
        {
            RaycastHit2D[] hits;
            // A zero-direction ray returns every 2D collider under the cursor. The first one
            // tagged Aim takes the knife and the loop stops, so one click spends at most one
            // knife.
            hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            foreach (RaycastHit2D rayHit in hits)
            {
                if (rayHit.transform.tag == "Aim")
                {
                    knifeAmount = knifeAmount - 1;
                    GameObject knife = Instantiate(flyingKnife, rayHit.point, Quaternion.identity);
                    StartCoroutine(Hit(knife));
                    SoundManager.PlayTrow();
                    // Cancels a pending return to the cool face, so the scary face stays until
                    // this knife is scored.
                    CancelInvoke("TurnOnNormalFace");
                    TurnOnFace(faceScary);
                    UpdateGUI();
                    break;
                }
            }
        }
        if (!stopWheel)
        {
            wheel.transform.Rotate(0f, 0f, wheelSpeed * Time.deltaTime);
        }
        else
        {
            // A stopped wheel is reset to its identity local rotation.
            wheel.transform.localRotation = Quaternion.identity;
        }
    }

    public IEnumerator Hit(GameObject knife)
    {
        yield return new WaitForSeconds(knifeAnimTime);
        // Parenting to the holder lets LoadLevel destroy the knife when the next round starts.
        knife.transform.parent = knifeAndBloodHolder.transform;
        List<string> hittenObjects = knife.GetComponent<HitDetection>().hittenObjects;
        // Hitting GirlAim counts as bad even if an aim was also touched. Otherwise aims are
        // checked from aim1 to aim4, so the highest-value aim touched scores: aim2 and aim3
        // together give aim2Score, 300 by default.
        if (hittenObjects.Contains(GirlAim.name))
        {
            Result(false, 0);
            GameObject bloodFontainOBJ = Instantiate(bloodFontain);
            bloodFontainOBJ.transform.parent = knifeAndBloodHolder.transform;
            // If aim4 was touched too, the fountain sits at 0.75 of the knife's local offset,
            // closer to the holder's origin.
            if (hittenObjects.Contains(aim4.name))
                bloodFontainOBJ.transform.localPosition = knife.transform.localPosition*0.75f;
            else bloodFontainOBJ.transform.localPosition = knife.transform.localPosition;
        }
        else if (hittenObjects.Contains(aim1.name))
        {
            Result(true, aim1Score);
        }
        else if (hittenObjects.Contains(aim2.name))
        {
            Result(true, aim2Score);
        }
        else if (hittenObjects.Contains(aim3.name))
        {
            Result(true, aim3Score);
        }
        else if (hittenObjects.Contains(aim4.name) || hittenObjects.Count == 0 || hittenObjects == null)
        {
            Result(true, aim4Score);
        }
        UpdateGUI();
        // Each knife's coroutine checks for the win, so the round ends when the last throw
        // resolves with hp left. Hp of 0 means LevelFail has already run.
        if (knifeAmount < 1 && hp > 0)
        {
            LevelWin();
        }
    }

    void TurnOnFace(GameObject face)
    {
        // At 0 hp any requested face becomes sad and no revert is scheduled, so the sad face stays
        // on the end screen.
        if (hp < 1)
        {
            face = faceSad;
        }
        faceCool.SetActive(FaceCheck(face, faceCool));
        faceScary.SetActive(FaceCheck(face, faceScary));
        faceHappy.SetActive(FaceCheck(face, faceHappy));
        faceSad.SetActive(FaceCheck(face, faceSad));
        if (hp < 1)
        {
            return;
        }
        if (FaceCheck(face, faceHappy) || FaceCheck(face, faceSad))
        {
            // Happy and sad revert to cool after two seconds; Update cancels this when a new knife
            // is thrown.
            Invoke("TurnOnNormalFace", 2f);
        }
    }

    bool FaceCheck(GameObject faceToTurnOn, GameObject faceToCheck)
    {
        return faceToTurnOn == faceToCheck;
    }
    void TurnOnNormalFace()
    {
        TurnOnFace(faceCool);
    }

    /// <summary>
    /// Each item shows only below its threshold level. Level 4 hides headdress, chain and shoes and
    /// shows jacket through shorts; from level 9 on, all items are hidden.
    /// </summary>
    void LoadClothes()
    {
        headdress.SetActive(LevelCountHolder.level < 2);
        chain.SetActive(LevelCountHolder.level < 3);
        shoes.SetActive(LevelCountHolder.level < 4);
        jacket.SetActive(LevelCountHolder.level < 5);
        blouse.SetActive(LevelCountHolder.level < 6);
        trousers.SetActive(LevelCountHolder.level < 7);
        top.SetActive(LevelCountHolder.level < 8);
        shorts.SetActive(LevelCountHolder.level < 9);
    }

    /// <summary>
    /// Level pairs share a stopper, and at level 10 no stopper is active.
    /// </summary>
    void LoadStopper()
    {
        stopper12.SetActive(LevelCountHolder.level == 1 || LevelCountHolder.level == 2);
        stopper34.SetActive(LevelCountHolder.level == 3 || LevelCountHolder.level == 4);
        stopper56.SetActive(LevelCountHolder.level == 5 || LevelCountHolder.level == 6);
        stopper78.SetActive(LevelCountHolder.level == 7 || LevelCountHolder.level == 8);
        stopper9.SetActive(LevelCountHolder.level == 9);
    }

    /// <summary>
    /// Each hp value covers two levels: 5, 4, 3 and 2 for levels 1-2 through 7-8, then 1 for levels
    /// 9 and 10.
    /// </summary>
    void SetHp()
    {
        if (LevelCountHolder.level == 1 || LevelCountHolder.level == 2)
        {
            hp = 5;
        }
        if (LevelCountHolder.level == 3 || LevelCountHolder.level == 4)
        {
            hp = 4;
        }
        if (LevelCountHolder.level == 5 || LevelCountHolder.level == 6)
        {
            hp = 3;
        }
        if (LevelCountHolder.level == 7 || LevelCountHolder.level == 8)
        {
            hp = 2;
        }
        if (LevelCountHolder.level == 9)
        {
            hp = 1;
        }
        else if (LevelCountHolder.level == 10)
        {
            hp = 1;
        }
    }
}
