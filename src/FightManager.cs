/*
 * Runs the cutting round. GameInt loads the board, two scrolling backgrounds, knife models and
 * food prefabs, counting pending loads in loadingCount. The GameStart coroutine waits for that
 * count to reach zero, places two foods along local z under handleObj and enters Execute. Each
 * switch to Ready spawns one food at nextPos and tweens handleObj one slot, after which the oldest
 * food is destroyed and Execute resumes. Effects and sounds are cached per id, and Lua functions
 * from the MainWindow table report combos and reset the chosen-food state.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ShatterToolkit;
using UnityEngine;
using XLua;

public class FightManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other components can reach it from Start onward; a second instance would
    /// overwrite it.
    /// </summary>
    public static FightManager Instance { get; private set; }
    public FightStatus Status { get; private set; }
    public Knife KnifeCtrl { get; private set; }
    public float pushFactor = 500f;
    public Transform handleObj;
    public float FruitLifeTime { get; private set; } = 15f;
    public float speed = 20f;
    public int foodSpace = 20;
    /// <summary>
    /// Sound key that PlaySound reserves for the obstacle clip instead of looking it up in the shop
    /// table.
    /// </summary>
    public readonly int barrierId = -1;
    public bool invincible = false;
    /// <summary>
    /// Length of one background tile along z; GameInt places the two tiles this far apart and Move
    /// leapfrogs them by twice this.
    /// </summary>
    private readonly float bgWidth = 494.79f;

    private float totalDis;           // 总共生成的路程
    /// <summary>
    /// z position of the next food in fruitParent's space. CreateFruit advances it by foodSpace +
    /// 25 (45 with the default 20), and ChangeFood steps it back by the same amount.
    /// </summary>
    private float nextPos;            // 下一个生成的位置
    private float doublePos;          // 双倍的位置
    /// <summary>
    /// Number of loads started by GameInt whose callbacks have not run yet; GameStart waits for
    /// zero.
    /// </summary>
    private int loadingCount;
    private float barrierPos;
    private bool doubleFruit;
    private bool midasTouch;

    /// <summary>
    /// Food prefabs by shop Id, filled in GameInt. These are the loaded assets themselves,
    /// deactivated, and CreateFruit instantiates copies of them.
    /// </summary>
    private Dictionary<int, GameObject> poolModel;
    /// <summary>
    /// Effect instances per id, reused round-robin once more than four exist.
    /// </summary>
    private Dictionary<int, Queue<GameObject>> poolEffect;
    private Dictionary<int, AudioClip> poolSound;
    /// <summary>
    /// Foods in spawn order; index 0 is the oldest and is destroyed when a MoveToNext tween ends.
    /// </summary>
    private List<GameObject> vAllGo = new List<GameObject>();
    /// <summary>
    /// Running index handed to each ShatterTool, raised once per spawned child.
    /// </summary>
    private int fruitCount;
    /// <summary>
    /// Ids of the current run of consecutive hits kept by CheckContinuous.
    /// </summary>
    private List<int> continuFruits;

    private Transform fruitParent;
    private AudioSource audio;
    private Transform bg1;
    private Transform bg2;

    /// <summary>
    /// -1 until the first RandChangDeskTexture call, which then picks texture 0.
    /// </summary>
    private int lastDeskIdx = -1;
    /// <summary>
    /// Most recently spawned food, which ChangeFood replaces.
    /// </summary>
    private GameObject vNextCreateGo;
    public bool isChoose;
    public bool isInitFight;
    /// <summary>
    /// Number of foods spawned with the chosen id since ChangeFood; CreateFruit clears isChoose
    /// once it exceeds 2.
    /// </summary>
    private int number = 0;

    private LuaFunction luaIncentive;
    private LuaFunction luaResetUseState;

    private List<Texture> deskTextures;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// handleObj must be assigned before Start, because the fruit parent and the AudioSource are
    /// found beneath it; the knife must be a child named knife.
    /// </summary>
    private void Start()
    {
        poolModel = new Dictionary<int, GameObject>();
        poolEffect = new Dictionary<int, Queue<GameObject>>();
        poolSound = new Dictionary<int, AudioClip>();
        continuFruits = new List<int>();
        KnifeCtrl = transform.Find("knife").GetComponent<Knife>();
        fruitParent = handleObj.Find("fruit");
        audio = handleObj.Find("Audio Source").GetComponent<AudioSource>();
    }

    private void Update()
    {
        if (Status == FightStatus.Execute)
        {
            // Backgrounds only leapfrog while the knife is moving in Execute.
            Move();
        }
    }

    // 背景图移动计算
    private void Move()
    {
        // 飞行的过程中背景图左右移动。
        if (Vector3.Distance(KnifeCtrl.transform.position, bg1.position) > bgWidth) // 如果当前位置与当前背景图的位置的距离已经超过背景图的宽度，将背景图放到另一边
        {
            // Moving the rear tile by two widths puts it one width past the front tile. Example:
            // bg1 at z 0 and bg2 at 494.79; once the knife is more than 494.79 from bg1, bg1 goes
            // to 989.58, and the swap makes the old bg2 the rear tile that the next check measures
            // against.
            bg1.localPosition = bg1.localPosition + new Vector3(0, 0, 2 * bgWidth);
            // 将两张背景图位置交换
            Transform temp = bg1;
            bg1 = bg2;
            bg2 = temp;
        }
    }

    private void CreateFruit()
    {
        // Midas mode spawns the model with id 1001 if it was pooled, without consuming
        // Player.createLen or touching the chosen-food state; if it is not pooled, nothing spawns.
        GameObject obj = null;
        if (midasTouch)
        {
            if (poolModel.ContainsKey(1001))
            {
                obj = Instantiate(poolModel[1001]);
                obj.name = "1001";
                var tool = obj.GetComponent<ShatterTool>();
                if (tool != null)
                {
                    tool.Index = fruitCount;
                }
                fruitCount++;
            }
        }
        else 
        {
            int id = 0;
            // Trace after ChangeFood: its own spawn takes number from 0 to 1, and the next two
            // spawns take it to 2 and 3. The call after that finds 3, clears isChoose and calls
            // Lua ResetUseState. number stays at 3, so later calls repeat that Lua call until
            // ChangeFood zeroes it. The GameStart spawns run before InitLuaFunc and never reach
            // this branch because number starts at 0.
            if(number>2)
            {
                isChoose = false;
                luaResetUseState.Call();
            }

            if (isChoose)
            {
                id = Player.data.ufoodid;
                number++;
            }
            else
            {
                // Random.Range with int arguments excludes the upper bound, so any index of
                // unLockFoods can be drawn; id 4 is redrawn until another id comes up.
                int index = Random.Range(0, Player.data.unLockFoods.Count);
                id = Player.data.unLockFoods[index];
                while(id == 4)
                {
                    index = Random.Range(0, Player.data.unLockFoods.Count);
                    id = Player.data.unLockFoods[index];
                }
            }
           
            // Decremented only on this non-Midas path.
            Player.createLen -= 1;

            if (poolModel.ContainsKey(id))
            {
                obj = Instantiate(poolModel[id]);
                obj.name = id.ToString();
                // Each child of the food gets its own ShatterTool index; fruitCount rises per
                // child even when a child has no tool.
                for (int i = 0; i < obj.transform.childCount; i++)
                {
                    ShatterTool tool = obj.transform.GetChild(i).GetComponent<ShatterTool>();
                    if (tool != null)
                    {
                        tool.Index = fruitCount;
                        // For id 1002 the ShatterTool is enabled only while invincible is set.
                        if (id == 1002)
                        {
                            if (!invincible)
                                tool.enabled = false;
                            else
                                tool.enabled = true;
                        }
                    }

                    fruitCount++;
                }
            }
        }

        if (obj != null)
        {
            obj.SetActive(true);
            // The local transform is captured before SetParent and reapplied after it, so the
            // prefab's own offsets and scale are kept in fruitParent's space; only z is replaced
            // by the slot position.
            Vector3 pos = obj.transform.localPosition;
            Vector3 rot = obj.transform.localEulerAngles;
            Vector3 scale = obj.transform.localScale;
            obj.transform.SetParent(fruitParent);
            // Slot trace with foodSpace 20: the two GameStart spawns land at z 0 and 45, leaving
            // nextPos at 90.
            float z = nextPos;
            float space = foodSpace + 25;
            nextPos += space;
            obj.transform.localPosition = new Vector3(pos.x, pos.y, z);
            obj.transform.localEulerAngles = rot;
            obj.transform.localScale = scale;
            vNextCreateGo = obj;
            vAllGo.Add(obj);
        }
    }

    public void MoveToNext()
    {
        GameUtility.GC();
        // Finishes any tween still running on handleObj first, so a new move starts from where the
        // previous one ends instead of stacking.
        handleObj.DOKill(true);

        // Shifts the whole food row back by one slot, the same foodSpace + 25 that CreateFruit
        // uses, so the next food reaches the position the previous one held.
        Vector3 target = handleObj.position - new Vector3(0, 0, foodSpace + 25);
        handleObj.DOMove(target, 1.5f).SetEase(Ease.Linear).OnComplete(() =>
        {
            KnifeCtrl.gameObject.SetActive(true);
            // Execute resumes 0.2 s after the slide, and the oldest food is destroyed as soon as
            // the slide ends.
            Invoke("NextFoodStart", 0.2f);
            Destroy(vAllGo[0]);
            vAllGo.RemoveAt(0);
        });
    }

    public void NextFoodStart()
    {
        SetStatus(FightStatus.Execute);
    }

    public void GameInt()
    {
        // Loads nothing until DataManager.InitData and LoadPlayerData have both run.
        if (SingletonCS<DataManager>.Instance.shopData != null && Player.data != null)
        {
            // The counter is raised before each Load and lowered first in its callback, so it
            // balances whether the callback runs at once or later, and failed loads still release
            // it.
            loadingCount++;
            ResourceManager.Load(AssetUtility.GetModelPrefabAsset("choppingboard"), typeof(GameObject), obj =>
            {
                loadingCount--;
                if (obj != null)
                {
                    GameObject go = Instantiate(obj as GameObject);
                    Vector3 pos = go.transform.localPosition;
                    Vector3 rot = go.transform.localEulerAngles;
                    Vector3 scale = go.transform.localScale;
                    go.transform.SetParent(transform);
                    go.transform.localPosition = pos;
                    go.transform.localEulerAngles = rot;
                    go.transform.localScale = scale;
                    go.SetActive(true);
                }
            });

            loadingCount++;

           
            ResourceManager.Load(AssetUtility.GetModelPrefabAsset("bg1"), typeof(GameObject), obj =>
            {
                loadingCount--;
                if (obj != null)
                {
                    // Instantiate the background.
                    GameObject go = Instantiate(obj as GameObject);
                    go.transform.SetParent(handleObj);
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localEulerAngles = Vector3.zero;
                    go.transform.localScale = Vector3.one;
                    go.SetActive(true);
                    // Two copies of the same tile sit bgWidth apart; bg1 starts as the one at the
                    // knife's end, and Move keeps swapping the two.
                    bg1 = go.transform;
                    // Instantiate another background.
                    go = Instantiate(obj as GameObject);
                    go.transform.SetParent(handleObj);
                    go.transform.localPosition = new Vector3(0, 0, bgWidth); 
                    go.transform.localEulerAngles = Vector3.zero;
                    go.transform.localScale = Vector3.one;
                    go.SetActive(true);
                    bg2 = go.transform;
                }
            });

          
            List<Shop> shopDatas = SingletonCS<DataManager>.Instance.shopData;
            for (int i = 0, iMax = shopDatas.Count; i < iMax; i++)
            {
                var shopItem = shopDatas[i];
                if (shopItem != null)
                {
                    loadingCount++;
                    ResourceManager.Load(AssetUtility.GetModelPrefabAsset(shopItem.ModelName), typeof(GameObject), obj =>
                    {
                        loadingCount--;
                        if (obj != null)
                        {
                            // Knife models (Category 2) become children of the knife, and only the
                            // equipped one, Player.data.ucutid, is shown; all other rows go to the
                            // food pool.
                            if (shopItem.Category == 2)
                            {
                                GameObject go = Instantiate(obj as GameObject);
                                go.name = shopItem.Id.ToString();
                                Vector3 pos = go.transform.localPosition;
                                Vector3 rot = go.transform.localEulerAngles;
                                Vector3 scale = go.transform.localScale;
                                go.transform.SetParent(KnifeCtrl.transform);
                                go.transform.localPosition = pos;
                                go.transform.localEulerAngles = rot;
                                go.transform.localScale = scale;
                                if (shopItem.Id == Player.data.ucutid)
                                    go.SetActive(true);
                                else
                                    go.SetActive(false);
                            }
                            else
                            {
                                // The asset itself is renamed and deactivated rather than
                                // instantiated, so the pool holds the loaded prefab; poolModel.Add
                                // throws if two rows share an Id.
                                GameObject go = obj as GameObject;
                                go.name = shopItem.Id.ToString();
                                go.SetActive(false);
                                poolModel.Add(shopItem.Id, go);
                            }
                        }
                    });
                }
            }

            // Slots are filled by an index parsed from each texture name, so the order in which
            // loads finish does not matter.
            deskTextures = new List<Texture>() { null, null, null };

            for (int i = 0; i < 3; i++)
            {
                loadingCount++;
                ResourceManager.Load(AssetUtility.GetTexturePrefabAsset("tablecloth" + i), typeof(Texture), obj =>
                {
                    loadingCount--;
                    if (obj != null)
                    {
                        var texture = obj as Texture;
                        // The prefix tablecloth is 10 characters long, so character 10 is the
                        // digit: tablecloth2 gives index 2. A name without that digit would throw.
                        int index = int.Parse(texture.name.Substring(10, 1));
                        deskTextures[index] = texture;
                    }
                });
            }

            StartCoroutine(GameStart());
        }
    }

    IEnumerator GameStart()
    {
        // Waits frame by frame until every GameInt load callback has run, so poolModel, bg1, bg2
        // and deskTextures are ready.
        while (loadingCount > 0)
        {
            yield return null;
        }

        // Two foods are laid out up front so one waits behind the current target.
        for (int i = 0; i < 2; i++)
        {
            CreateFruit();
        }

        // Needs bg1 and bg2, so it must follow the background load.
        RandChangDeskTexture();


        KnifeCtrl.Init();
        // The Lua functions are bound before Execute starts, so CheckContinuous and the reset in
        // CreateFruit can reach them.
        InitLuaFunc();
        SetStatus(FightStatus.Execute);
        isInitFight = true;
        ResLoading.instance.Close();
    }

    public void RandChangDeskTexture()
    {

        // The first call uses texture 0; later calls pick one of the two other indices, so the
        // cloth changes every time. Example: with last index 1, arr is {0, 2}, and Random.Range(0,
        // 2) picks position 0 or 1 of it, yielding 0 or 2.
        if (lastDeskIdx == -1)
        {
            lastDeskIdx = 0;
        }
        else
        {
            List<int> arr = new List<int>();
            for (int i = 0; i < 3; i++)
            {
                if (i != lastDeskIdx)
                    arr.Add(i);
            }

            int rand = Random.Range(0, 2);
            lastDeskIdx = arr[rand];
        }
        var bgControl = bg1.GetComponent<DeskBgCtr>();
        bgControl.ChangDesk(deskTextures[lastDeskIdx]);
        bg2.GetComponent<DeskBgCtr>().ChangDesk(deskTextures[lastDeskIdx]);
    }

    public void SetStatus(FightStatus status)
    {
        // Side effects fire only on a real change; the field is written either way.
        if (Status != status)
        {
            // Ready hides and resets the knife, spawns the next food at the back and slides the
            // row forward; MoveToNext later sets the status back to Execute.
            if (status == FightStatus.Ready)
            {
                KnifeCtrl.gameObject.SetActive(false);
                KnifeCtrl.ReserPos();
                CreateFruit();
                MoveToNext();
            }
            else if (status == FightStatus.Execute)
            {
                KnifeCtrl.MoveKnifePos_z();
            }
        }

        Status = status;
    }

    public void TryKnife(int id)
    {
        Debug.Log("tryknife:" + id);
        bool isHas = false;
        // Shows the knife child whose name equals the id and hides every other child.
        for (int i = 0; i < KnifeCtrl.transform.childCount; i++)
        {
            var go = KnifeCtrl.transform.GetChild(i).gameObject;
            if (go.name.Equals(id.ToString()))
            {
                isHas = true;
                go.SetActive(true);
            }
            else
            {
                KnifeCtrl.transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        // No such child yet: find the shop row and instantiate its model under the knife, keeping
        // the prefab's local offsets.
        if (!isHas)
        {
            Shop shop = SingletonCS<DataManager>.Instance.shopData.Find(a => a.Id == id);
            if (shop != null)
            {
                ResourceManager.Load(AssetUtility.GetModelPrefabAsset(shop.ModelName), typeof(GameObject), obj =>
                {
                    if (obj != null)
                    {
                        GameObject go = Instantiate(obj as GameObject);
                        go.name = id.ToString();
                        Vector3 pos = go.transform.localPosition;
                        Vector3 rot = go.transform.localEulerAngles;
                        Vector3 scale = go.transform.localScale;
                        go.transform.SetParent(KnifeCtrl.transform);
                        go.transform.localPosition = pos;
                        go.transform.localEulerAngles = rot;
                        go.transform.localScale = scale;
                        go.SetActive(true);
                    }
                });
            }
        }
        // Runs right after the loop, whether or not a model had to be loaded.
        KnifeCtrl.vKLCtrl.Init();
    }

    public void PlayEffect(int id, Vector3 pos)
    {
        GameObject go = null;
        // Reuse starts only once more than four instances exist for the id. The oldest is
        // dequeued, moved, reset and put back at the tail, giving round-robin reuse. Below that
        // count, each call loads and instantiates a new instance.
        if (poolEffect.ContainsKey(id) && poolEffect[id].Count > 4)
        {
            go = poolEffect[id].Dequeue();
            go.transform.position = pos;
            go.SetActive(true);
            go.GetComponent<EffectLife>().Reset();
            poolEffect[id].Enqueue(go);
        }
        else
        {
            Shop shop = SingletonCS<DataManager>.Instance.shopData.Find(a => a.Id == id);
            // Id 10002 needs no shop row and falls back to the eff_baozha effect.
            if (shop != null || id == 10002)
            {
                ResourceManager.Load(AssetUtility.GetEffectPrefabAsset(shop != null ? shop.Effect : "eff_baozha"), typeof(GameObject), obj =>
                {
                    if (obj != null)
                    {
                        go = Instantiate(obj as GameObject);
                        go.AddComponent<EffectLife>();
                        go.transform.SetParent(fruitParent);
                        go.transform.position = pos;
                        go.SetActive(true);
                        if (!poolEffect.ContainsKey(id))
                            poolEffect[id] = new Queue<GameObject>();
                        poolEffect[id].Enqueue(go);
                    }
                });
            }
        }
    }

    public void PlaySound(int id)
    {
        // A volume of about zero skips playback entirely, including first-time loading.
        if (Mathf.Approximately(Player.data.volume, 0))
        {
            return;
        }

        AudioClip audioClip = null;
        if (poolSound.ContainsKey(id))
        {
            audioClip = poolSound[id];
            // One shared AudioSource, so a new sound cuts off the one playing.
            audio.clip = audioClip;
            audio.Play();
        }
        else
        {
            // The obstacle id loads a fixed clip; other ids use the shop row's Sound name, and ids
            // with no row play nothing.
            if (id == barrierId)
            {
                ResourceManager.Load(AssetUtility.GetMusicAsset("obs2.mp3"), typeof(AudioClip), obj =>
                {
                    if (obj != null)
                    {
                        poolSound[id] = obj as AudioClip;
                        audioClip = poolSound[id];
                        audio.clip = audioClip;
                        audio.Play();
                    }
                });
            }
            else
            {
                Shop shop = SingletonCS<DataManager>.Instance.shopData.Find(a => a.Id == id);
                if (shop != null)
                {
                    ResourceManager.Load(AssetUtility.GetMusicAsset(shop.Sound), typeof(AudioClip), obj =>
                    {
                        if (obj != null)
                        {
                            poolSound[id] = obj as AudioClip;
                            audioClip = poolSound[id];
                            audio.clip = audioClip;
                            audio.Play();
                        }
                    });
                }
            }
        }
    }

    public void ChangeFood()
    {
        // Undoes the last CreateFruit: nextPos steps back one slot and that food is destroyed, so
        // the replacement lands in the same place.
        float space = foodSpace + 25;
        nextPos -= space;
        vAllGo.Remove(vNextCreateGo);
        Destroy(vNextCreateGo);
        // isChoose with number 0 makes this spawn and the following ones use Player.data.ufoodid,
        // as traced in CreateFruit.
        isChoose = true;
        number = 0;
        CreateFruit();
    }

    public void AutoCut()
    {
        KnifeCtrl.TopspeedState();
    }

    public void DoubelFruit()
    {
        doubleFruit = true;
        // Calling again restarts the 120 s window instead of adding to it.
        if (IsInvoking("CancelDouble"))
        {
            CancelInvoke("CancelDouble");
        }
        Invoke("CancelDouble", 120);
    }

    private void CancelDouble()
    {
        doubleFruit = false;
    }

    public void MidasTouch()
    {
        midasTouch = true;
        if (IsInvoking("CancelMidas"))
        {
            CancelInvoke("CancelMidas");
        }
        // Sixty-second window, restarted the same way; CreateFruit reads midasTouch.
        Invoke("CancelMidas", 60);
    }

    private void CancelMidas()
    {
        midasTouch = false;
    }

    public void CheckContinuous(int id)
    {
        // The run grows only when id is exactly one above the last entry; otherwise it is cleared
        // and this id is dropped too. Example: 5, 6, 7 fires Incentive(2); for 5, 6, 8 the run is
        // cleared at 8, and 9 then starts a new run.
        if (continuFruits.Count == 0 || continuFruits[continuFruits.Count - 1] + 1 == id)
        {
            continuFruits.Add(id);
        }
        else
        {
            continuFruits.Clear();
        }

        if (continuFruits.Count >= 3)
        {
            continuFruits.Clear();
            if (luaIncentive != null)
                luaIncentive.Call(2);
        }
    }

    private void InitLuaFunc()
    {
        // Looks up the global Lua table MainWindow; if it is missing, both functions stay null.
        LuaTable obj = SingletonCS<XLuaMgr>.Instance.LuaEnv.Global.Get<LuaTable>("MainWindow");
        if (obj == null)
        {
            Debug.LogError("没有找到Lua UI脚本！MainWindow");
            return;
        }

        luaIncentive = obj.Get<LuaFunction>("Incentive");
        luaResetUseState = obj.Get<LuaFunction>("ResetUseState");

    }
}
