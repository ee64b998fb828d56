/*
 * Plays a scripted animation scene split into phases, where each phase is a list of AniSceneData
 * entries. Start waits two seconds, builds the phase list from sceneName and sceneIndex, and
 * starts the PlaySceneObjsAni coroutine. For each entry, that coroutine creates or picks a game
 * object: a UISprite, the main camera or a shared lens-flare ball. Each frame it then starts and
 * removes entries whose start and end times have passed. It moves to the next phase when every
 * entry is removed or, if the next phase dissolves in, shortly before the first entry ends. After
 * the last phase, Init resets the state.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnimationTestManager : MonoBehaviour
{
    /// <summary>
    /// Parsed with Enum.Parse into AniSceneNameType, so it must exactly match a member name or
    /// MakeMatchPhaseList throws.
    /// </summary>
    public string sceneName = "SCENE_ATT_A";
    private GameObject objMainCam;
    public GameObject mPanel;
    public GameObject uiCam;

    public Camera mCam;
    public Transform aniCam;
    public Transform aniPanel;
    public int sceneIndex;

    /// <summary>
    /// The outer list holds phases in play order and each inner list holds one phase's entries;
    /// aniStatusCurrentList is index-aligned with the current inner list.
    /// </summary>
    List<List<AniSceneData>> aniPhaseList;
    int currentPhase;
    bool isResultAni;
    GameObject mBall;
    /// <summary>
    /// Subtracted from sprite z in SetSprite, so the first phase's sprites use 0, the second
    /// phase's use 1, and so on.
    /// </summary>
    int zDepth;
    List<PlayingAniStatus> aniStatusCurrentList;
    /// <summary>
    /// Keeps the previous phase's statuses across a dissolve hand-off so CallBackRemoveBeforeSpr
    /// can destroy those sprites by index.
    /// </summary>
    List<PlayingAniStatus> aniStatusBeforeList;

    private void Awake()
    {
        // Used in SetAni for entries that are neither SPRITE nor OBJECT.
        objMainCam = GameObject.FindGameObjectWithTag("MainCamera");
    }

    IEnumerator Start()
    {
        Init();
        yield return new WaitForSeconds(2.0f);
        CallbackPlayMatch();
    }
   
    #region Init
    private void Init()
    {
        isResultAni = true;
        mPanel.SetActive(false);
        // Turning the UI camera object off and back on runs its OnDisable and OnEnable handlers.
        uiCam.SetActive(false);
        uiCam.SetActive(true);
        currentPhase = 0;
        aniPhaseList = new List<List<AniSceneData>>();
        zDepth = 0;

        aniStatusCurrentList = new List<PlayingAniStatus>();
        aniStatusBeforeList = new List<PlayingAniStatus>();
        ClearCacheAtlas();
        SubInit();
    }

    private void SubInit()
    {
        
    }
    #endregion

    private void ClearCacheAtlas()
    {
        Resources.UnloadUnusedAssets();
    }

    #region Obj, Sprite
    /// <summary>
    /// Each element must be a GameObject with an Animation component and a default clip; objects
    /// whose clip is shorter than time are not sampled and keep their last pose.
    /// </summary>
    private void PlayAniClips(ArrayList aniClipsList, float time)
    {
        foreach (GameObject aniObj in aniClipsList)
        {
            if (time <= aniObj.GetComponent<Animation>().clip.length)
            {
                aniObj.GetComponent<Animation>().clip.SampleAnimation(aniObj, time);
            }
        }
    }

    private void GotoNextPhase()
    {
        // StartCoroutine runs the coroutine up to its first yield before returning, so every
        // SetSprite call for the new phase sees zDepth before this increment.
        StartCoroutine("PlaySceneObjsAni");
        zDepth++;
    }

    /// <summary>
    /// The clip name string "null" means the entry has no clip. Sprites are created inactive, while
    /// objects are activated by SetObj.
    /// </summary>
    private void SetAni(AniSceneData scData,PlayingAniStatus aniSta)
    {
        GameObject aniObj;
        AniSceneObjectType type = scData.GetAniSceneObjType();
        if (type == AniSceneObjectType.SPRITE)
        {
            aniObj = SetSprite(scData);
            aniObj.SetActive(false);
        }
        else if (type == AniSceneObjectType.OBJECT)
        {
            aniObj = SetObj(scData);
        }
        else
        {
            aniObj = objMainCam;
        }

        if (!scData.GetAniClipName().Equals("null"))
        {
            AddAniClip(aniObj, scData);
        }

        aniSta.SetAniObj(aniObj);
    }

    private void RemoveAni(AniSceneData scData, PlayingAniStatus aniCon)
    {
        if (scData.GetAniSceneObjType() == AniSceneObjectType.SPRITE)
        {
            // A sprite SetSprite put in a wrapper parent goes with its wrapper.
            Transform parent = aniCon.GetAniObj().transform.parent;
            // Otherwise the sprite was parented directly to aniCam or aniPanel and is destroyed by
            // itself.
            Destroy(parent != aniCam && parent != aniPanel ? parent.gameObject : aniCon.GetAniObj());
        }
        else if (scData.GetAniSceneObjType() == AniSceneObjectType.OBJECT)
        {
            // The main camera is shared and the ball is reused across phases, so neither is
            // destroyed: the camera only loses this entry's clip, and the ball is hidden.
            if (scData.GetObjType() == ObjectType.CAMERA_MAIN)
            {
                if (!scData.GetAniClipName().Equals("null"))
                {
                    if (aniCon.GetAniObj().GetComponent<Animation>() != null)
                    {
                        Animation aniComp = aniCon.GetAniObj().GetComponent<Animation>();
                        aniComp.RemoveClip(Util.GetAniClipName(scData.GetAniClipName()));
                    }
                }
            }
            else if(scData.GetObjType() == ObjectType.LENS_FLARE)
            {
                aniCon.GetAniObj().SetActive(false);
            }
        }
        aniCon.Remove();
    }

    private void SetCurrentPhase(int idx)
    {
        currentPhase = idx;
    }

    private void RemoveAllSprites()
    {
        foreach (Transform t in aniCam)
        {
            Destroy(t.gameObject);
        }

        foreach (Transform t in aniPanel.transform)
        {
            Destroy(t.gameObject);
        }
    }

    /// <summary>
    /// Removes statuses of OBJECT entries by matching index, so both lists must have the same order
    /// and length; sprites are left for CallBackRemoveBeforeSpr.
    /// </summary>
    private void InitObjAni(List<AniSceneData> aniSceneList, List<PlayingAniStatus> aniStatusList)
    {
        for (int i = 0; i < aniSceneList.Count; i++)
        {
            AniSceneData scData = aniSceneList[i];
            if (scData.GetAniSceneObjType() == AniSceneObjectType.OBJECT)
            {
                aniStatusList[i].Remove();
            }
        }
    }

    private GameObject SetSprite(AniSceneData scData)
    {        
        GameObject aniObj = new GameObject(scData.GetSprName());
        aniObj.AddComponent<UISprite>();

        SprData spriteData = AniDataManager.GetInstance().GetSpriteData(scData.GetSprType(), scData.GetSprName());

        GameObject tAtlasPrefab = Resources.Load(spriteData.GetPrefabName()) as GameObject;
        UIAtlas atlas = tAtlasPrefab.GetComponent<UIAtlas>();

        UISprite sprite = aniObj.GetComponent<UISprite>();
        sprite.atlas = atlas;
        sprite.depth = scData.GetDepth();
        aniObj.AddComponent<UISpriteAnimation>();

        UISpriteAnimation sprAni = aniObj.GetComponent<UISpriteAnimation>();
        sprAni.framesPerSecond = spriteData.GetFps();

        // Loops only when GetLoop returns exactly 1.
        sprAni.loop = (scData.GetLoop()==1 ? true : false);

        string sName = spriteData.GetAniPath();

        // Multi-part sprite sets start at the "_a_01" frame and single-part sets at "_01"; for
        // example, path "run" with two parts gives "run_a_01". Both share the same name prefix.
        if (spriteData.GetPart() > 1)
        {
            sprite.spriteName = sName + "_a_01";
            sprAni.namePrefix = sName;
        }
        else
        {
            sprite.spriteName = sName + "_01";
            sprAni.namePrefix = sName;
        }
        // Dissolve entries fade in from alpha 0 and send tween events to this object.
        if (scData.IsDissolve() == 1)
        {
            aniObj.AddComponent<TweenAlpha>();
            TweenAlpha tweAlpha = aniObj.GetComponent<TweenAlpha>();
            tweAlpha.from = 0;
            tweAlpha.eventReceiver = this.gameObject;
        }

        GameObject parent;
        // Scaled sprites that have more than one frame per second get a wrapper, so the scale,
        // position and rotation below are applied to the wrapper instead of the sprite itself.
        if (scData.GetScale() != Vector3.one && spriteData.GetFps() > 1)
        {
            parent = new GameObject(scData.GetSprName() + "_Parent");
            aniObj.transform.parent = parent.transform;
        }
        else
        {
            parent = aniObj;
        }

        // EFFECT sprites go under aniPanel and all other sprite types go under aniCam.
        if (scData.GetSprType() == SpriteType.EFFECT)
        {
            parent.transform.parent = aniPanel;
        }
        else
        {
            parent.transform.parent = aniCam;
        }

        if (scData.IsDissolve() == 1)
        {
            parent.SetActive(false);
        }

        parent.transform.localScale = scData.GetScale();
        // For example, z 5 in the second phase (zDepth 1) becomes 4.
        parent.transform.localPosition = scData.GetPosition() - new Vector3(0.0f, 0.0f, 1.0f) * zDepth;
        parent.transform.localEulerAngles = scData.GetRotation();

        // Sized from the atlas entry of the first frame name set above.
        sprite.width = atlas.GetSprite(sprite.spriteName).width;
        sprite.height = atlas.GetSprite(sprite.spriteName).height;

        return aniObj;
    }

    private GameObject SetObj(AniSceneData scData)
    {
        GameObject aniObj = null;

        // Only CAMERA_MAIN and LENS_FLARE produce an object; the ball is instantiated on first use
        // and reused after that.
        switch (scData.GetObjType())
        {
            case ObjectType.CAMERA_MAIN:
                aniObj = mCam.gameObject;
                break;
            case ObjectType.LENS_FLARE:
                if (mBall == null)
                {
                    ObjData objData = AniDataManager.GetInstance().GetLensFlareData(scData.GetObjType());
                    mBall = Instantiate(Resources.Load(Util.MakeLoadPrefabPath(objData.GetPrefabName()))) as GameObject;
                    mBall.name = "BALL";
                }
                aniObj = mBall;
                break;
        }

        aniObj.SetActive(true);
        aniObj.transform.localPosition = scData.GetPosition();
        aniObj.transform.localEulerAngles = scData.GetRotation();
        
        return aniObj;
    }

    private void AddAniClip(GameObject obj, AniSceneData scData)
    {
        // Clips accumulate on the component by name; playAutomatically is off so the clip does not
        // play on its own when the object is enabled.
        if (obj.GetComponent<Animation>() == null)
        {
            obj.AddComponent<Animation>();
        }
        AnimationClip clip = Resources.Load(Util.MakeLoadAniClipPath(scData.GetAniClipName())) as AnimationClip;
        obj.GetComponent<Animation>().AddClip(clip,clip.name);
        obj.GetComponent<Animation>().playAutomatically = false;
    }
    #endregion

    IEnumerator PlaySceneObjsAni()
    {
        float playTime = 0;
        List<AniSceneData> aniSceneList = aniPhaseList[currentPhase];
        aniStatusCurrentList = new List<PlayingAniStatus>();

        // Only the first entry of the next phase decides whether that phase dissolves in, and the
        // check is skipped while isResultAni is true.
        bool isNextPhaseDissolve = false;
        if (!isResultAni)
        {
            if (currentPhase + 1 < aniPhaseList.Count)
            {
                List<AniSceneData> nextPhaseList = aniPhaseList[currentPhase + 1];
                AniSceneData nextPhaseData = nextPhaseList[0];
                if (nextPhaseData.IsDissolve() == 1)
                {
                    isNextPhaseDissolve = true;
                }
            }
        }

        // Statuses are created in entry order, so index i refers to the same entry in both lists.
        for (int i = 0; i < aniSceneList.Count; i++)
        {
            AniSceneData scData = aniSceneList[i];
            PlayingAniStatus aniSta = new PlayingAniStatus();
            aniStatusCurrentList.Add(aniSta);
            SetAni(scData,aniStatusCurrentList[i]);
        }

        while (true)
        {
            for (int i = 0; i < aniSceneList.Count; i++)
            {
                AniSceneData scData = aniSceneList[i];

                // Start is checked before removal, so an entry whose end time is not after its
                // start time is started and removed in the same frame.
                if (playTime >= scData.GetStartTime() && !aniStatusCurrentList[i].IsStart())
                {
                    StartAni(scData, aniStatusCurrentList[i]);
                }

                if (playTime >= scData.GetEndTime() && !aniStatusCurrentList[i].IsRemoved())
                {
                    RemoveAni(scData, aniStatusCurrentList[i]);
                }
            }

            // Hands off once less than one second remains before the first entry's end; for
            // example, with end 5.0 at playTime 4.1 the gap is 0.9. At that point the current
            // sprites stay alive in aniStatusBeforeList, objects are removed, the next phase
            // starts, and this coroutine stops without removing the remaining entries.
            if (isNextPhaseDissolve)
            {
                AniSceneData dissoveStartData = aniSceneList[0];
                
                if(dissoveStartData.GetEndTime() - playTime < 1.0f)
                {
                    aniStatusBeforeList = new List<PlayingAniStatus>();
                    foreach (PlayingAniStatus aniStatus in aniStatusCurrentList)
                    {
                        aniStatusBeforeList.Add(aniStatus);
                    }
                    InitObjAni(aniSceneList, aniStatusCurrentList);
                    SubInit();
                    SetCurrentPhase(++currentPhase);
                    GotoNextPhase();
                    break;
                }

            }
            bool isAllRemoved = true;
            foreach (PlayingAniStatus aniStatus in aniStatusCurrentList)
            {
                if (!aniStatus.IsRemoved())
                {
                    isAllRemoved = false;
                }
            }
            
            // currentPhase is advanced before the bounds check, so after the last phase it equals
            // aniPhaseList.Count until Init sets it back to 0.
            if (isAllRemoved)
            {
                SetCurrentPhase(++currentPhase);

                if (currentPhase < aniPhaseList.Count)
                {
                    SubInit();
                    GotoNextPhase();
                }
                else
                {
                    Init();
                }
                break;
            }
            // Waits one frame; playTime grows only after the wait, so the first pass sees 0.
            yield return 1;
            playTime += Time.deltaTime;
        }
    }

    private void StartAni(AniSceneData scData,PlayingAniStatus aniSta)
    {
        aniSta.StartAni(scData);
    }

    private void CallbackPlayMatch()
    {
        mPanel.SetActive(true);
        aniPhaseList = MakeMatchPhaseList();
        GotoNextPhase();
    }

    #region MAKE PHASE MATCH
    /// <summary>
    /// Always builds exactly one phase, so the dissolve look-ahead in PlaySceneObjsAni never finds
    /// a next phase here.
    /// </summary>
    private List<List<AniSceneData>> MakeMatchPhaseList()
    {
        List<List<AniSceneData>> phaseList = new List<List<AniSceneData>>();
        AniSceneNameType type = (AniSceneNameType)Enum.Parse(typeof(AniSceneNameType), sceneName);
        List<AniSceneData> sceneList = AniSceneManager.GetInstance().GetSceneDataList(type, sceneIndex);
        phaseList.Add(sceneList);
        return phaseList;
    }
    #endregion

    /// <summary>
    /// Loads each sprite entry's atlas prefab ahead of use without keeping the result.
    /// </summary>
    private void LoadSprAtlasData(List<AniSceneData> list)
    {
        foreach(AniSceneData data in list)
        {
            if(data.GetAniSceneObjType() == AniSceneObjectType.SPRITE)
            {
                SprData sprData = AniDataManager.GetInstance().GetSpriteData(data.GetSprType(), data.GetSprName());
                Resources.Load(sprData.GetPrefabName());
            }
        }
    }

    #region HAPPEND ANI_SCENE_END
    public void CallBackRemoveBeforeSpr()
    {
        // Reads currentPhase - 1 because the dissolve hand-off has already advanced currentPhase;
        // index i must line up with aniStatusBeforeList.
        List<AniSceneData> scDataList = aniPhaseList[currentPhase - 1];
        for (int i = 0; i < scDataList.Count; i++)
        {
            AniSceneData scData = scDataList[i];
            if (scData.GetAniSceneObjType() == AniSceneObjectType.SPRITE)
            {
                Destroy(aniStatusBeforeList[i].GetAniObj());
                aniStatusBeforeList[i].Remove();
            }
        }
    }
    #endregion
}
