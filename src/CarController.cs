/*
 * Turns every trigger the player car enters into game effects: score, combo level, colour change,
 * death, revival and level completion. OnTriggerEnter is the single entry point. It handles the
 * recording and level-1 tags, refreshes the high score and the unlock prompt, and then either
 * finishes the level on a "Final" tag or dispatches on the BarrierID type to HitBall, HitJumper,
 * HitCombo, HitDestory or Death. Run state lives on the PlayerController, DataManager and UI
 * singletons, so each branch writes shared values such as CurPlayerScore, CurPlayerComboLevel and
 * HitBallCount. The two side particle systems show speed: ShowComboDes raises their start speed
 * with the combo level, and StopWindSpeed sets it to zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarController : MonoBehaviour
{
    public ParticleSystem HitRedPar;
    public ParticleSystem HitBluePar;
    public ParticleSystem HitFinishPar;
    public ParticleSystem DeathExpPar;

    public ParticleSystem FasterLeftPar;
    public ParticleSystem FasterRightPar;

    /// <summary>
    /// Module handles cached in Start for the two side systems. Writes to a
    /// ParticleSystem.MainModule go to the owning system, so setting startSpeed here changes the
    /// live particles.
    /// </summary>
    ParticleSystem.MainModule LeftMainModule;
    ParticleSystem.MainModule RightMainModule;

    /// <summary>
    /// The car's last position projected to screen space, used to place the floating score
    /// animation.
    /// </summary>
    private Vector3 ScreenPos;

    MeshRenderer meshRenderer;

    // Use this for initialization
    void Start()
    {
        LeftMainModule = FasterLeftPar.main;
        RightMainModule = FasterRightPar.main;
    }
    /// <summary>
    /// Freezes play for a prompt. It marks the mover with IsGuid, kills and stops its movement,
    /// sets game time to 0 and shows Guid1, whose text OnTriggerEnter has already set.
    /// </summary>
    void GuiState()
    {
        PlayerController.Instance._PlayerMove.IsGuid = true;
        PlayerController.Instance._PlayerMove.KillMove();
        GlobalController.SetGameTime(0f);
        PlayerController.Instance.Guid1.SetActive(true);
        PlayerController.Instance._PlayerMove.Stop();
    }

    public void OnTriggerEnter(Collider other)
    {
        // A "StartRecord" tag switches on GMTools sampling in FixedUpdate only while a GMTools
        // instance exists and IsGenerBarrierPos is set.
        if (GMTools.Instacne && GMTools.Instacne.IsGenerBarrierPos)
        {
            if (other.tag.Equals("StartRecord"))
            {
                GMTools.Instacne.IsStartRecord = true;
            }
        }

        // On level 1, a "Guid" trigger fills Guid1's text for the current colour but pauses only
        // when its GuidBarrier number matches: 2 for a red car, 1 for a blue car.
        if (DataManager.Instance.playerData.CurLevel == 1)
        {
            if (other.tag.Equals("Guid"))
            {
                GuidBarrierID s_Guid = other.GetComponent<GuidBarrierID>();
                if (s_Guid)
                {
                    switch (PlayerController.Instance._PlayerColor)
                    {
                        case PlayerColor.Red:
                            PlayerController.Instance.Guid1.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = DataManager.Instance.GetDiffLanguByID(18);
                            if (s_Guid.GuidBarrier == 2)
                            {
                                GuiState();
                            }
                            break;
                        case PlayerColor.Blue:
                            PlayerController.Instance.Guid1.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = DataManager.Instance.GetDiffLanguByID(17);
                            if (s_Guid.GuidBarrier == 1)
                            {
                                GuiState();
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

        }

        // These checks run for every trigger whatever its tag, so the best score and the
        // achievement list are refreshed before either branch below.
        BreakHightScore();
        DataManager.Instance.CheckIsHaveNewAch();
        // The prompt opens only when the notice list has entries and UnLockItemID is not -1.
        if (DataManager.Instance.PlayNeedNoticeList.Count > 0 && DataManager.Instance.UnLockItemID != -1)
        {
            UIPanelManager.Instance.ShowUI(UiId.ID_PromptDialog, DataManager.Instance.UnLockItemID.ToString());
        }

        // Level finish: pooled barriers are cleared, the car is stopped and hidden, and its
        // particles are set to 1. CurLevel is raised before SavePlayerConfig, so the saved data
        // already holds the next level.
        if (other.tag.Equals("Final"))
        {
            PlayerController.Instance.BarrierPool.DespawnAll();
            PlayerController.Instance._PlayerMove.Stop();
            PlayerController.Instance.PlayerCar.SetActive(false);
            PlayerController.Instance.UpdateCarPar(1);
            UIPanelManager.Instance.HideUI(UiId.UI_MainView, null);
            UIPanelManager.Instance.HideUI(UiId.ID_ProgressDialog, null);
            PlayerController.Instance.FinalStage.SetActive(false);
            DataManager.Instance.playerData.CurLevel++;

            RoadController.Instance.HideRoads();


            HitFinishPar.Play(true);

            StopWindSpeed();

            PlayerController.Instance.ShowWinView();

            DataManager.Instance.SavePlayerConfig();
        }
        else
        {
            // Progress is refreshed for every non-final trigger, including ones with no BarrierID.
            UI_ProgressDialog.Instance.UpdatePlayerProgram();
            var s_Barrier = other.GetComponent<BarrierID>();
            if (s_Barrier != null)
            {
                switch (s_Barrier._BarrierType)
                {
                    case BarrierType.RedBall:
                    case BarrierType.BlueBall:
                        HitBall(other.gameObject, s_Barrier._BarrierType);
                        break;
                    case BarrierType.GrayBall:
                        Death();
                        break;
                    case BarrierType.RedJumper:
                    case BarrierType.BlueJumper:
                        HitJumper(s_Barrier._BarrierType);
                        break;
                    case BarrierType.RedCombo:
                    case BarrierType.BlueCombo:
                        HitCombo(other.gameObject, s_Barrier._BarrierType);
                        break;
                    // Miss gates also go through HitCombo, which tells them apart from combo gates
                    // by their type.
                    case BarrierType.RedMiss:
                    case BarrierType.BlueMiss:
                        HitCombo(other.gameObject, s_Barrier._BarrierType);
                        break;
                    // HitDestory removes the collider's parent, not the collider's own object.
                    case BarrierType.Destory:
                        HitDestory(other.gameObject);
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Copies the run score into PlayerAchieve only when it is strictly higher, so the stored best
    /// never drops.
    /// </summary>
    void BreakHightScore()
    {
        if (PlayerController.Instance.CurPlayerScore > DataManager.Instance.playerData.PlayerAchieve)
        {
            DataManager.Instance.playerData.PlayerAchieve = PlayerController.Instance.CurPlayerScore;
        }
    }

    /// <summary>
    /// A ball of the car's colour adds one to that colour's ball total and to HitBallCount, and
    /// adds the current combo level to the score. It plays a sound at pitch 1 + 0.1 per streak
    /// ball, so the fifth ball plays at 1.5. A ball of the other colour calls Death. In both cases
    /// the ball is hidden and the score UI is refreshed.
    /// </summary>
    void HitBall(GameObject hitGameObject, BarrierType barrierType)
    {
        switch (PlayerController.Instance._PlayerColor)
        {
            case PlayerColor.Red:
                switch (barrierType)
                {
                    case BarrierType.RedBall:
                        DataManager.Instance.playerData.PlayerRedBallScore += 1;
                        PlayerController.Instance.HitBallCount++;
                        // Clearing a burst that is still playing restarts it from empty when balls
                        // are hit in quick succession.
                        if (HitRedPar.isPlaying)
                        {
                            HitRedPar.Clear(true);
                        }
                        HitRedPar.Play(true);
                        PlayerController.Instance.CurPlayerScore += PlayerController.Instance.CurPlayerComboLevel;
                        MusicController.Instance.PlayMusicEff("Ball", 1f + PlayerController.Instance.HitBallCount * 0.1f);
                        break;
                    case BarrierType.BlueBall:
                        Death();
                        break;
                    default:
                        break;
                }
                break;
            case PlayerColor.Blue:
                switch (barrierType)
                {
                    case BarrierType.RedBall:
                        Death();
                        break;
                    case BarrierType.BlueBall:
                        if (HitBluePar.isPlaying)
                        {
                            HitBluePar.Clear(true);
                        }
                        HitBluePar.Play(true);
                        DataManager.Instance.playerData.PlayerBuleBallScore += 1;
                        PlayerController.Instance.HitBallCount++;
                        PlayerController.Instance.CurPlayerScore += PlayerController.Instance.CurPlayerComboLevel;
                        MusicController.Instance.PlayMusicEff("Ball", 1f + PlayerController.Instance.HitBallCount * 0.1f);

                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }
        DestoryBall(hitGameObject);
        UI_MainView.Instance.UpdatePlayerScore(PlayerController.Instance.CurPlayerScore.ToString());
         ScreenPos = Camera.main.WorldToScreenPoint(this.transform.position);
        UI_MainView.Instance.CurScoreAnimation(ScreenPos, PlayerController.Instance.CurPlayerComboLevel);
    }

    /// <summary>
    /// Balls and combo gates are only deactivated here, not destroyed.
    /// </summary>
    void DestoryBall(GameObject ball)
    {
        ball.SetActive(false);
    }

    void DestoryCombo(GameObject combo)
    {
        combo.SetActive(false);
    }

    /// <summary>
    /// Does nothing while IsWuDi is set. Otherwise it plays the explosion, stops and hides the car,
    /// and adds one to PlayerNoReLiveCount before JudgeCanRevive is asked. If revival is allowed,
    /// music pauses and the revive view opens one second later. The other two branches end the run
    /// the same way: speed particles and music stop, the lost view opens, and the car particles and
    /// HitBallCount are reset.
    /// </summary>
    void Death()
    {
        if (PlayerController.Instance.IsWuDi)
        {
            return;
        }
        MusicController.Instance.PlayMusicEff("Exp", 1f);
        Handheld.Vibrate();
        DeathExpPar.Play(true);
        PlayerController.Instance.PlayerCar.SetActive(false);
        PlayerController.Instance.UpdateCarPar(1);
        PlayerController.Instance._PlayerMove.Stop();
        PlayerController.Instance.PlayerNoReLiveCount += 1;
        if (PlayerController.Instance.JudgeCanRevive())
        {
            MusicController.Instance.Pause();
            // Music is only paused here, not stopped, and the revive view waits one second in the
            // coroutine below.
            StartCoroutine(LaterShowReviveView());
        }
        else if (PlayerController.Instance.IsPlayerReLive)
        {
            StopWindSpeed();
            MusicController.Instance.Stop();
            ShowLostView();
            PlayerController.Instance.UpdateCarPar(0);
            PlayerController.Instance.HitBallCount = 0;
        }
        else
        {
            PlayerController.Instance.HitBallCount = 0;
            PlayerController.Instance.UpdateCarPar(0);
            StopWindSpeed();
            MusicController.Instance.Stop();
            ShowLostView();
        }
    }

    void ShowLostView()
    {
        UIPanelManager.Instance.ShowUI(UiId.ID_LostView, null);
    }

    /// <summary>
    /// Sets both side systems' start speed to 0 and stops them with their children. It runs on
    /// level finish and on a final death, and it is public for outside callers.
    /// </summary>
    public void StopWindSpeed()
    {
        RightMainModule.startSpeed = 0;
        LeftMainModule.startSpeed = 0;
        FasterRightPar.Stop(true);
        FasterLeftPar.Stop(true);
    }

    IEnumerator LaterShowReviveView()
    {
        yield return new WaitForSeconds(1f);
        UIPanelManager.Instance.ShowUI(UiId.ID_ReviveView, null);
    }

    /// <summary>
    /// Sets the car colour from the jumper itself, so touching a jumper of either colour never
    /// kills. On level 1 it also sets game time to 0, stops the mover and shows Guid2 for red or
    /// Guid3 for blue. It then flashes the material, repaints the car, makes it jump and matches
    /// the car particles to the combo level.
    /// </summary>
    void HitJumper(BarrierType barrierType)
    {
        switch (barrierType)
        {
            case BarrierType.RedJumper:
                PlayerController.Instance._PlayerColor = PlayerColor.Red;
                if (DataManager.Instance.playerData.CurLevel == 1)
                {
                    GlobalController.SetGameTime(0f);
                    PlayerController.Instance._PlayerMove.Stop();
                    PlayerController.Instance.Guid2.SetActive(true);
                }
                break;
            case BarrierType.BlueJumper:
                PlayerController.Instance._PlayerColor = PlayerColor.Blue;
                if (DataManager.Instance.playerData.CurLevel == 1)
                {
                    GlobalController.SetGameTime(0f);
                    PlayerController.Instance._PlayerMove.Stop();
                    PlayerController.Instance.Guid3.SetActive(true);
                }
                break;
            default:
                break;
        }
        // Reading .material gives the renderer its own material instance, so the flash affects
        // only this car.
        StartCoroutine(HitJumperChangeParma(PlayerController.Instance.PlayerCar.GetComponent<MeshRenderer>()));
        PlayerController.Instance.UpdatePlayerCarColor();

        PlayerController.Instance._PlayerMove.Jump();
        PlayerController.Instance.UpdateCarPar(PlayerController.Instance.CurPlayerComboLevel);
        MusicController.Instance.PlayMusicEff("Jumper", 1f);
    }

    /// <summary>
    /// Sets the shader float "_goif" to 1, then back to 0 after one second.
    /// </summary>
    IEnumerator HitJumperChangeParma(MeshRenderer meshRenderer)
    {
        meshRenderer.material.SetFloat("_goif", 1f);
        yield return new WaitForSeconds(1f);
        meshRenderer.material.SetFloat("_goif", 0f);
    }

    /// <summary>
    /// A combo gate of the car's colour raises CurPlayerComboLevel by one and adds the new level to
    /// the score: level 3 becomes 4 and the score gains 4. A combo gate of the other colour calls
    /// Death. A miss gate of the car's colour resets the combo, HitBallCount and car particles,
    /// vibrates and shows "Miss"; a miss gate of the other colour has no effect. The gate is
    /// deactivated afterwards in every case.
    /// </summary>
    void HitCombo(GameObject hitGameObj, BarrierType barrierType)
    {
        switch (PlayerController.Instance._PlayerColor)
        {
            case PlayerColor.Red:
                switch (barrierType)
                {
                    case BarrierType.RedCombo:
                        PlayerController.Instance.CurPlayerComboLevel += 1;
                        DataManager.Instance.playerData.PlayerComboScore += 1;
                        // ShowComboDes reads the level after it has been raised, so the first
                        // combo from level 1 shows "Good".
                        ShowComboDes(false);
                        PlayerController.Instance.UpdateCarPar(PlayerController.Instance.CurPlayerComboLevel);
                        MusicController.Instance.PlayMusicEff("Combo", 1f);
                        PlayerController.Instance.CurPlayerScore += PlayerController.Instance.CurPlayerComboLevel;
                        UI_MainView.Instance.UpdatePlayerScore(PlayerController.Instance.CurPlayerScore.ToString());
                        ScreenPos = Camera.main.WorldToScreenPoint(this.transform.position);
                        UI_MainView.Instance.CurScoreAnimation(ScreenPos, PlayerController.Instance.CurPlayerComboLevel);
                        break;
                    case BarrierType.BlueCombo:
                        Death();
                        break;
                    case BarrierType.RedMiss:
                        ShowComboDes(true);
                        PlayerController.Instance.UpdateCarPar(0);
                        // Resetting to 1 rather than 0 keeps each ball worth at least one point,
                        // since HitBall adds the combo level.
                        PlayerController.Instance.CurPlayerComboLevel = 1;
                        MusicController.Instance.PlayMusicEff("ComboMiss", 1f);
                        PlayerController.Instance.HitBallCount = 0;
                        Handheld.Vibrate();
                        break;
                    case BarrierType.BlueMiss:
                        break;
                    default:
                        break;
                }
                break;
            case PlayerColor.Blue:
                switch (barrierType)
                {
                    case BarrierType.RedCombo:
                        Death();
                        break;
                    case BarrierType.BlueCombo:
                        DataManager.Instance.playerData.PlayerComboScore += 1;
                        PlayerController.Instance.CurPlayerComboLevel += 1;
                        PlayerController.Instance.UpdateCarPar(PlayerController.Instance.CurPlayerComboLevel);
                        MusicController.Instance.PlayMusicEff("Combo", 1f);
                        PlayerController.Instance.CurPlayerScore += PlayerController.Instance.CurPlayerComboLevel;
                        UI_MainView.Instance.UpdatePlayerScore(PlayerController.Instance.CurPlayerScore.ToString());
                        ScreenPos = Camera.main.WorldToScreenPoint(this.transform.position);
                        UI_MainView.Instance.CurScoreAnimation(ScreenPos,PlayerController.Instance.CurPlayerComboLevel);
                        ShowComboDes(false);
                        break;
                    case BarrierType.RedMiss:
                        break;
                    case BarrierType.BlueMiss:
                        ShowComboDes(true);
                        PlayerController.Instance.UpdateCarPar(0);
                        PlayerController.Instance.CurPlayerComboLevel = 1;
                        MusicController.Instance.PlayMusicEff("ComboMiss", 1f);
                        PlayerController.Instance.HitBallCount = 0;
                        Handheld.Vibrate();
                        break;
                    default:
                        break;
                }

                break;
            default:
                break;
        }
        DestoryCombo(hitGameObj);
    }

    /// <summary>
    /// Hands the collider's parent transform to PlayerController.DeSpawnGO.
    /// </summary>
    void HitDestory(GameObject go)
    {
        PlayerController.Instance.DeSpawnGO(go.transform.parent);
    }

    /// <summary>
    /// Levels 2 to 7 map to a rating word and a side-particle speed of 8, 15, 20, 25, 30 or 40.
    /// Above 7 the word stays "Wow" and the speed is left unchanged. Level 1 or below shows
    /// nothing. A miss shows "Miss" and sets the speed to 0.
    /// </summary>
    void ShowComboDes(bool IsMiss)
    {
        if (IsMiss)
        {
            UI_MainView.Instance.ComboEvaulateAnimation("Miss");
            SetWindSpeed(0);
        }
        else
        {
            if (PlayerController.Instance.CurPlayerComboLevel <= 7)
            {
                switch (PlayerController.Instance.CurPlayerComboLevel)
                {
                    case 2:
                        UI_MainView.Instance.ComboEvaulateAnimation("Good");
                        SetWindSpeed(8);
                        break;
                    case 3:
                        UI_MainView.Instance.ComboEvaulateAnimation("Nice");
                        SetWindSpeed(15);
                        break;
                    case 4:
                        UI_MainView.Instance.ComboEvaulateAnimation("Cool");
                        SetWindSpeed(20);
                        break;
                    case 5:
                        UI_MainView.Instance.ComboEvaulateAnimation("Great");
                        SetWindSpeed(25);
                        break;
                    case 6:
                        UI_MainView.Instance.ComboEvaulateAnimation("Amazing");
                        SetWindSpeed(30);
                        break;
                    case 7:
                        UI_MainView.Instance.ComboEvaulateAnimation("Wow");
                        SetWindSpeed(40);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                UI_MainView.Instance.ComboEvaulateAnimation("Wow");
            }
        }
    }

    /// <summary>
    /// Unlike StopWindSpeed, this calls Play, so a speed of 0 leaves both systems running with
    /// motionless particles.
    /// </summary>
    void SetWindSpeed(int Speed)
    {
        RightMainModule.startSpeed = Speed;
        LeftMainModule.startSpeed = Speed;
        FasterLeftPar.Play();
        FasterRightPar.Play();
    }
}
