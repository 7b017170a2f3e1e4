/*
 * Keeps the player's item lists and drives the item window in two settings. During a dungeon run
 * it handles the carried bag, item identification, equipping, the sub-weapon slot and item
 * effects. In town it serves the carried list, the warehouse, the appraiser, the smith and the
 * tool shop. Every screen works on the single itemList that the window draws: the town screens
 * copy posItemList, houseItemList or shop stock into it, copy edits back, and ES3 keys persist the
 * result. UpdateDetailWindow must run before OpenConfirmWindow, CheckUseItem or the equip methods,
 * since it sets the selected index and item reference they act on. Cover names for unidentified
 * items live in arrays indexed by database ID, where null means the real name shows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using System.Linq;

public class Inventory : MonoBehaviour
{
    //シングルトン
    private static Inventory m_I;
    /// <summary>
    /// Wrapper that lets JsonUtility store a whole list under one ES3 key, since JsonUtility
    /// serializes objects with fields rather than a bare list at the top level. The "posItem" and
    /// "houseItem" records both use this shape, and every load of them rebuilds new ItemStatus
    /// objects.
    /// </summary>
    [System.Serializable]
    public class ItemListWrapper
    {
        public List<ItemStatus> itemStatusList;
    }
    /// <summary>
    /// Resolves the instance lazily by finding the scene object named "Inventory". If no object has
    /// that name, Find yields null and the GetComponent call throws, so the object's name in the
    /// scene has to stay as it is.
    /// </summary>
    public static Inventory I
    {
        get
        {
            // Unity's object truthiness treats a destroyed instance as missing too, so the getter
            // looks the object up again instead of returning a dead reference.
            if (!m_I)
            {
                m_I = GameObject.Find("Inventory").GetComponent<Inventory>();
            }
            return m_I;
        }
    }

    /// <summary>
    /// Source of a DropItem roll. Shop rolls skip the stage filter and return plain, identified,
    /// limited items. Enemy rolls take the enemy's fixed drop type and may take its fixed item.
    /// Enemy and Stage rolls are the only ones that can come out cursed.
    /// </summary>
    public enum DropItemType
    {
        Shop,
        Enemy,
        Stage,
    }

    /// <summary>
    /// The list the window draws and every action edits. In a run it is the carried bag itself. In
    /// town the Open methods fill it with a copy of posItemList, houseItemList, a fresh load of the
    /// carried save or the shop's stock, depending on the screen.
    /// </summary>
    public List<ItemStatus> itemList = new List<ItemStatus>();
    /// <summary>
    /// Carried items between runs, mirrored to the "posItem" key by SavePosItem and AddSavePosItem.
    /// Init starts a new run from the saved copy of this list.
    /// </summary>
    public List<ItemStatus> posItemList = new List<ItemStatus>();
    /// <summary>
    /// Warehouse items, mirrored to the "houseItem" key by SaveHouseItem. Its capacity is
    /// houseSize, which ChangeDisplay recomputes on every redraw.
    /// </summary>
    public List<ItemStatus> houseItemList = new List<ItemStatus>();
    /// <summary>
    /// Dirty flags for the town screens: index 0 for the carried list, 1 for the warehouse. Moves,
    /// dumps and sorts set them, the Open methods clear them, and ToggleInventory reads them on
    /// close to decide which lists to write to ES3.
    /// </summary>
    private bool[] isSaveitemList = new bool[2];

    /// <summary>
    /// Bag capacity during a run. Init and ChangeInventorySize cap it at 99, but ChangeDisplay
    /// overwrites it from Player.I.status.InventorySize whenever the list is redrawn, so the
    /// player's status value is what counts once the window opens.
    /// </summary>
    public int inventorySize;
    /// <summary>
    /// Warehouse capacity. ChangeDisplay recomputes it as the saved warehouse level times 10, so
    /// the initial 100 only holds until the first redraw.
    /// </summary>
    public int houseSize = 100;
    /// <summary>
    /// Money on hand. A loaded run reads it from "gameMoney"; the appraiser, smith and tool shop
    /// reload it from "money" in ChangeDisplay. UpdateMoney caps it at 999999999999 and draws it in
    /// full-width digits.
    /// </summary>
    public long money;

    /// <summary>
    /// Index into itemList of the highlighted row. UpdateDetailWindow sets it, and every removal
    /// steps it back by one with a floor of 0, so the highlight stays on a nearby row.
    /// </summary>
    public int m_selectItemNum;
    /// <summary>
    /// Reference to itemList[m_selectItemNum], taken by UpdateDetailWindow. The confirm prompt and
    /// the equip methods edit the item through this reference, so it must be refreshed with
    /// UpdateDetailWindow whenever the list changes under it.
    /// </summary>
    private ItemStatus m_selectItemStatus;

    /// <summary>
    /// Money text, always written by UpdateMoney through the full-width converter.
    /// </summary>
    [SerializeField] private TextMeshProUGUI m_moneyText;

    /// <summary>
    /// Root of the item list window; ToggleInventory and UpdateList show and hide it.
    /// </summary>
    public GameObject m_itemListWindow;
    /// <summary>
    /// Pool of row widgets. AddListText grows it to the longest list seen so far and it never
    /// shrinks; UpdateListText hides rows past the current list length.
    /// </summary>
    public List<InventoryListText> m_InventoryListText = new List<InventoryListText>();
    /// <summary>
    /// Count label on the bag button, written by UpdateItemNumText against the capacity of the
    /// current setting.
    /// </summary>
    [SerializeField] private TextMeshProUGUI m_inventoryButtonSizeText;
    [SerializeField] private TextMeshProUGUI m_inventorySizeText;
    [SerializeField] private TextMeshProUGUI m_inventorySizeMaxText;

    //未鑑定名
    public string[] m_unknownItemName = new string[200];
    /// <summary>
    /// Player-given names for unidentified items, indexed by database ID like the cover-name table
    /// above it, with null meaning none given. Both arrays are 200 long, so every database ID has
    /// to stay below 200 for these lookups to work.
    /// </summary>
    public string[] m_unknownItemTempName = new string[200];
    /// <summary>
    /// Cover-name localization keys for unidentified herbs. InitUnknownItemName shuffles this table
    /// and hands entries out in order, so its 20 keys bound how many herb entries can be
    /// unidentified in one run.
    /// </summary>
    private string[] m_unknownHarbName = new string[]
    { "Drug0", "Drug1", "Drug2", "Drug3", "Drug4", "Drug5", "Drug6", "Drug7", "Drug8", "Drug9"
, "Drug10", "Drug11", "Drug12", "Drug13", "Drug14", "Drug15", "Drug16", "Drug17", "Drug18"
, "Drug19"};
    /// <summary>
    /// Cover-name keys for scrolls; 31 entries, so at most 31 scroll entries can carry a cover name
    /// in one run.
    /// </summary>
    private string[] m_unknownScrollName = new string[]
    { "Scroll0", "Scroll1", "Scroll2", "Scroll3", "Scroll4", "Scroll5", "Scroll6", "Scroll7", "Scroll8", "Scroll9"
, "Scroll10", "Scroll11", "Scroll12", "Scroll13", "Scroll14", "Scroll15", "Scroll16", "Scroll17", "Scroll18"
, "Scroll19", "Scroll20", "Scroll21", "Scroll22", "Scroll23", "Scroll24", "Scroll25", "Scroll26", "Scroll27"
, "Scroll28", "Scroll29", "Scroll30" };
    /// <summary>
    /// Cover-name keys for sticks; 16 entries, which bounds the stick entries that can be
    /// unidentified.
    /// </summary>
    private string[] m_unknownStickName = new string[]
    { "Stick0", "Stick1", "Stick2", "Stick3", "Stick4", "Stick5", "Stick6", "Stick7", "Stick8", "Stick9"
, "Stick10", "Stick11", "Stick12", "Stick13", "Stick14", "Stick15"  };
    /// <summary>
    /// Cover-name keys for food; 28 entries, which bounds the food entries that can be
    /// unidentified.
    /// </summary>
    private string[] m_unknownFoodName = new string[]
    { "Food0", "Food1", "Food2", "Food3", "Food4", "Food5", "Food6", "Food7", "Food8", "Food9"
, "Food10", "Food11", "Food12", "Food13", "Food14", "Food15", "Food16", "Food17", "Food18"
, "Food19", "Food20", "Food21", "Food22", "Food23", "Food24", "Food25", "Food26", "Food27" };
    /// <summary>
    /// Cover-name keys for accessories; 46 entries, which bounds the accessory entries that can be
    /// unidentified.
    /// </summary>
    private string[] m_unknownAccesoryName = new string[]
    { "Soul0", "Soul1", "Soul2", "Soul3", "Soul4", "Soul5", "Soul6", "Soul7", "Soul8", "Soul9", "Soul10"
, "Soul11", "Soul12", "Soul13", "Soul14", "Soul15", "Soul16", "Soul17", "Soul18", "Soul19", "Soul20"
, "Soul21", "Soul22", "Soul23", "Soul24", "Soul25", "Soul26", "Soul27", "Soul28", "Soul29", "Soul30"
, "Soul31", "Soul32", "Soul33", "Soul34", "Soul35", "Soul36", "Soul37", "Soul38", "Soul39", "Soul40"
, "Soul41", "Soul42", "Soul43", "Soul44", "Soul45" };

    /// <summary>
    /// Two states of the bag button: [0] is shown while the window is closed and [1] while it is
    /// open. Init, ToggleInventory and UpdateList flip them together.
    /// </summary>
    public GameObject[] m_inventoryIcon;
    /// <summary>
    /// Run HUD root; Awake hides it, Init and the town screens show it.
    /// </summary>
    public GameObject mainGameUI;
    /// <summary>
    /// Text of the sub-slot window, rebuilt by FindEquipSubweponID and after each throw so the
    /// remaining count stays current.
    /// </summary>
    [SerializeField] private TextMeshProUGUI m_subWeponText;
    public GameObject m_subWeponWindow;
    /// <summary>
    /// Sub-slot icons, indexed by each item's subWeponIconNum. FindEquipSubweponID also uses 0, 1
    /// and 2 for unidentified scrolls, herbs and food, 480 for the sound wave and 481 for the
    /// flamethrower, so the array must reach index 481.
    /// </summary>
    public Sprite[] m_subWeponIconSprite;
    [SerializeField] private Image m_subWeponIcon;
    /// <summary>
    /// Money window; CheckSubweponMoneyWindow moves it depending on whether the sub-slot window is
    /// showing.
    /// </summary>
    public GameObject m_moneyWindow;
    [SerializeField] private Text m_ListTitle;
    /// <summary>
    /// Scroll view of the list; SortList resets it to the top.
    /// </summary>
    [SerializeField] private ScrollRect m_scrollRect;

    //インベントリリスト
    public RectTransform m_InventoryListTextParent;
    /// <summary>
    /// Row highlight. UpdateDetailWindow places it at the same y as the row it marks, -20 - 30 ×
    /// index, matching AddListText.
    /// </summary>
    public RectTransform m_InventoryListCursor;
    /// <summary>
    /// Template row copied by AddListText; the template itself is never shown as a row.
    /// </summary>
    [SerializeField] private InventoryListText m_InventoryListTextOriginal;
    /// <summary>
    /// Label shown instead of the detail pane when the list is empty.
    /// </summary>
    [SerializeField] private GameObject m_noHaveText;
    /// <summary>
    /// Sort button, hidden when the list is empty and always in the tool shop.
    /// </summary>
    public GameObject m_sortButton;
    //確認ウィンドウ
    public GameObject m_confirmWindow;
    [SerializeField] private TextMeshProUGUI m_confirmWindowText;
    [SerializeField] private TextMeshProUGUI m_confirmWindowButtonText;
    /// <summary>
    /// No button of the prompt.
    /// </summary>
    public Button m_confirmNoButton;
    //詳細ウィンドウ
    public GameObject m_detailWindow;
    /// <summary>
    /// Description labels; [1] is a copy shown only in the tool shop.
    /// </summary>
    [SerializeField] private TextMeshProUGUI[] m_itemExText;
    /// <summary>
    /// Left action button of the detail pane: equip, remove or use depending on the item.
    /// </summary>
    public GameObject m_leftButton;
    [SerializeField] private TextMeshProUGUI m_leftButtonText;
    /// <summary>
    /// Town action buttons, as ChangeDisplay sets them up: [0] take out, enhance or buy, [1]
    /// appraise one, [2] appraise all, [3] send one to the warehouse, [4] send all. The Text, Num,
    /// Disable and Icon arrays below use the same indices.
    /// </summary>
    public GameObject[] m_sendButton;
    [SerializeField] private TextMeshProUGUI[] m_sendButtonText;
    [SerializeField] private TextMeshProUGUI[] m_sendButtonNum;
    /// <summary>
    /// Overlays that mark a town action as unavailable; UpdateSendNum clears them all and turns on
    /// only the ones that apply.
    /// </summary>
    [SerializeField] private GameObject[] m_sendButtonDisable;
    [SerializeField] private Image[] m_sendButtonIcon;
    /// <summary>
    /// Icons for the town buttons: [0] money, [1] bag capacity, [2] warehouse capacity, as
    /// UpdateSendNum assigns them.
    /// </summary>
    [SerializeField] private Sprite[] m_sendButtonIconSprite;
    /// <summary>
    /// Center button, used for the sub slot and shown only in a run.
    /// </summary>
    public GameObject m_centerBotton;
    [SerializeField] private TextMeshProUGUI m_centerButtonText;
    [SerializeField] private GameObject m_dumpButton;
    [SerializeField] private GameObject m_cancelButton;
    /// <summary>
    /// Naming button, shown only for items that still carry a cover name.
    /// </summary>
    [SerializeField] private GameObject m_nameButton;
    [SerializeField] private TextMeshProUGUI m_detailWindowItemName;
    /// <summary>
    /// Layout groups. ChangeDisplay turns all of them off, then turns on [0] for the run, carried
    /// list and warehouse, or [1] for the appraiser, smith and tool shop.
    /// </summary>
    [SerializeField] private GameObject[] m_nullObj;
    /// <summary>
    /// Shop speech text, typed out by the Serif coroutine.
    /// </summary>
    [SerializeField] private TextMeshProUGUI m_serif;
    /// <summary>
    /// Detail icons: [0] is the main one, [1] a copy shown only in the tool shop.
    /// </summary>
    [SerializeField] private Image[] m_itemImage;
    /// <summary>
    /// Item icons indexed by each entry's iconNum. The low indices double as generic icons indexed
    /// by the type enum value, used for unidentified non-equipment in UpdateDetailWindow.
    /// </summary>
    [SerializeField] private Sprite[] m_itemSprite;
    //ステ比較表示用テキスト
    [SerializeField] private TextMeshProUGUI m_originalNum0;
    [SerializeField] private TextMeshProUGUI m_originalNum1;
    [SerializeField] private TextMeshProUGUI m_originalNum2;
    [SerializeField] private TextMeshProUGUI m_originalNum3;
    [SerializeField] private TextMeshProUGUI m_changeNum0;
    [SerializeField] private TextMeshProUGUI m_changeNum1;
    [SerializeField] private TextMeshProUGUI m_changeNum2;
    [SerializeField] private TextMeshProUGUI m_changeNum3;
    //アウトゲーム用表示
    [SerializeField] private GameObject m_maingameNull;
    [SerializeField] private GameObject m_outgameNull;
    /// <summary>
    /// Out of a run: the highlighted item's own stats scaled by its level, in the same order as the
    /// run comparison.
    /// </summary>
    [SerializeField] private TextMeshProUGUI m_outgameNum0;
    [SerializeField] private TextMeshProUGUI m_outgameNum1;
    [SerializeField] private TextMeshProUGUI m_outgameNum2;
    [SerializeField] private TextMeshProUGUI m_outgameNum3;
    /// <summary>
    /// Skill panels, one per ItemStatus.skill slot. UpdateDetailWindow indexes them by slot number,
    /// so there must be at least as many panels as skill slots.
    /// </summary>
    [SerializeField] private GameObject[] m_skillObj;
    /// <summary>
    /// Enhancement effect played over the enhanced row by SetReinforceEffect; UpdateList hides it.
    /// </summary>
    [SerializeField] private Animator m_reinforceEffect;

    //名付けウィンドウ
    public GameObject m_nameWindow;
    [SerializeField] private TMP_InputField m_nameField;
    public Button m_nameWindowOkButton;

    /// <summary>
    /// Pending confirm action: 0 use or equip, 1 dump, 2 put in the sub slot. OpenConfirmWindow
    /// sets it and CheckUseItem reads it, so the two must be called in that order.
    /// </summary>
    private int m_isUse;

    /// <summary>
    /// Index into itemList of the item in the sub slot, or a marker: -1 for none, 9999 for the
    /// sound wave granted by the AlwaysSubWepon skill, 10000 for the flamethrower while
    /// Player.I.isCar. Tests of the form &gt; 1000 or &lt; 1000 separate the markers from real
    /// indices.
    /// </summary>
    public int equipSubweponID;
    /// <summary>
    /// Which screen the window is drawing. It decides the button set, the capacity text, the stat
    /// comparison and what PushSendButton does. UpdateList forces Maingame whenever GameManager
    /// reports the main game.
    /// </summary>
    public StateEnum state;
    public enum StateEnum
    {
        Pos,
        House,
        Maingame,
        Judgement,
        ReinForce,
        ToolShop,
    }

    /// <summary>
    /// Database ID of the item chosen as the base for enhancement at the smith, or -1 when none is
    /// chosen. InitSelectedItem and PushCancelButton reset it, and a completed enhancement sets it
    /// back to -1.
    /// </summary>
    public int isSelectedNum;

    /// <summary>
    /// Flags for collected village items, indexed by ItemStatus.itemNumber. Init rebuilds it as 128
    /// false entries, so itemNumber has to stay below 128 and Init has to run before any village
    /// item is picked up.
    /// </summary>
    public bool[] isVillageItem;
    /// <summary>
    /// Level of the town shop currently open. It chooses the tool shop's stock, which types the
    /// appraiser offers in UpdateSendNum, and the smith's level cap of shopLv × 10 - 1.
    /// </summary>
    public int shopLv;

    /// <summary>
    /// Handle of the running enhancement effect, kept so a new effect can stop the old one before
    /// starting.
    /// </summary>
    private IEnumerator m_setreinforceEffectIEnumerator;
    /// <summary>
    /// Handle of the speech typing coroutine, stopped when a new line starts so two lines never
    /// type into the same label at once.
    /// </summary>
    private IEnumerator m_serifIEnumerator;
    /// <summary>
    /// Handle of the running sub-weapon use. The coroutine nulls it when done, and UseSubWepon
    /// reads a non-null handle as busy.
    /// </summary>
    private IEnumerator m_UseSubweponIEnumerator;
    /// <summary>
    /// Handle of a pending item effect. WaitItemEffect nulls it after its delay, and UseSubWepon
    /// also refuses to start while it is set.
    /// </summary>
    private IEnumerator m_WaitItemEffectIEnumerator;

    private void Awake()
    {
        if(!m_I)
        {
            m_I = this;
        }
        m_itemListWindow.SetActive(false);
        mainGameUI.SetActive(false);
    }

    //ゲーム開始時に呼び出す初期化
    public void Init(int _inventorySize, bool _isLoad)
    {
        // Requests above 99 are clamped, so Init(120, …) leaves inventorySize at 99;
        // ChangeInventorySize uses the same cap.
        if (_inventorySize > 99)
        {
            _inventorySize = 99;
        }
        inventorySize = _inventorySize;
        // Starts the run with the bag button in its closed state and the HUD and money window
        // showing.
        m_inventoryIcon[0].SetActive(true);
        m_inventoryIcon[1].SetActive(false);
        mainGameUI.SetActive(true);
        m_moneyWindow.SetActive(true);
        //ロード
        if (_isLoad)
        {
            // Rebuilds the bag from the keys gameItem0, gameItem1 and so on, stopping at the first
            // missing number, so a gap in the numbering ends the load there. Each entry goes
            // through GetItem with the capacity check on, so saved items past inventorySize are
            // refused, and GetItem also re-evaluates identification when GameManager reports the
            // main game.
            itemList = new List<ItemStatus>();
            // Redraws the count while the bag is still empty; each GetItem call redraws it again
            // as items arrive.
            UpdateItemNumText();
            bool isItem = true;
            int itemNum = 0;
            while (isItem)
            {
                if (ES3.KeyExists("gameItem" + itemNum.ToString()))
                {
                    ItemStatus itemStatus = JsonUtility.FromJson<ItemStatus>(ES3.Load<string>("gameItem" + itemNum.ToString()));
                    GetItem(itemStatus, false);
                }
                else
                {
                    isItem = false;
                }
                itemNum++;
            }
            // A missing "gameMoney" key loads as 0.
            money = ES3.Load<long>("gameMoney", 0);
        }
        //初期化
        else
        {
            // A new run starts from the carried items saved under "posItem". LoadPosItem returns
            // an empty list when that key has never been saved.
            itemList = new List<ItemStatus>(LoadPosItem());
            UpdateItemNumText();
            // Debug runs throw away the carried items and add a fixed test set instead. Each entry
            // still goes through GetItem, so entries beyond inventorySize are refused and repeated
            // sub-weapons stack.
            if (Maingame.I.isDebug)
            {
                itemList = new List<ItemStatus>();

                //忍者刀
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("忍者刀"), false, 0, false, false, 0, ItemData.Skill.ThrowUp, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                //打刀
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("打刀"), false, 0, false, false, 0, ItemData.Skill.HungerSpeedDown, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                //死神の鎌
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("死神の鎌"), true, 3, false, false, 0, ItemData.Skill.PowerUp, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                //伝説の剣
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("伝説の剣"), false, 9, false, false, 0, ItemData.Skill.PowerUp, ItemData.Skill.ExpUp, ItemData.Skill.HungerSpeedDown, ItemData.Skill.Null, ItemData.Skill.Null), false);

                // Arguments follow the order GetItem copies them in: database ID, equipped, level,
                // cursed, identified, use count, then five skills. This entry starts at level -1,
                // which CheckItemName shows as a minus tag once the item is identified.
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("血呑"), false, -1, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);

                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("三味線"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("鼓"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("紫檀の三味線"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("琵琶"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                // Items passed with the second argument true start equipped. For weapons and armor
                // that makes them main gear, since GetItem only marks sub-weapons, food and
                // scrolls for the sub slot.
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("伝説の三味線"), true, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("槍"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("大薙刀"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("大金槌"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("戦斧"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("伝説の薙刀"), true, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("赤い襟巻"), true, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("青い襟巻"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);

                // Throwing weapons start with 30 uses. GetItem stacks later copies of the same
                // sub-weapon onto the first entry instead of adding rows.
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("苦無"), false, 0, false, false, 30, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("長苦無"), false, 0, false, false, 30, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("手裏剣"), false, 0, false, false, 30, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("巨大手裏剣"), false, 0, false, false, 30, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("兵糧丸"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("腐った握り飯"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("寿司"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("高麗人参"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("てんぷら"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("飴"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("握り飯"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);

                // The first copy of this scroll is added equipped. GetItem marks an equipped
                // scroll as a sub-slot item, so it starts in the sub slot while the two copies
                // after it stay in the bag.
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("火遁の巻物"), true, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("火遁の巻物"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("火遁の巻物"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);

                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("雷遁の巻物"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("雷遁の巻物"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("雷遁の巻物"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);

                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("金縛りの巻物"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("金縛りの巻物"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("金縛りの巻物"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);

                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("変わり身の巻物"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("変わり身の巻物"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("変わり身の巻物"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("導きの巻物"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("自縛の巻物"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("鑑定の巻物"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("鷹見の巻物"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("厄祓いの巻物"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);

                // Accessories passed as equipped all start worn, since equipping an accessory
                // never takes others off.
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("剛力の魂"), true, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("非力の魂"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("弓兵の魂"), true, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("忍耐の魂"), true, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("忍びの魂"), true, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("達人の魂"), true, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("天女の魂"), true, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("盗賊の魂"), true, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("死霊の魂"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("悪徳僧侶の魂"), true, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("飛脚の魂"), true, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("剣聖の魂"), true, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("商人の魂"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("武闘家の魂"), true, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("努力家の魂"), true, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("大丈夫の魂"), true, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("薬問屋の魂"), true, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("医者の魂"), true, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("修行僧の魂"), true, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("大食漢の魂"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("山伏の魂"), true, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("新米剣士の魂"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("剣豪の魂"), true, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("小心者の魂"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("韋駄天の魂"), true, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("強運の魂"), true, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("罠師の魂"), true, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("斥候の魂"), true, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("天狗の魂"), true, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
            }
            else
            {
                // Normal runs add the chosen character's starter items on top of the carried ones.
                // They are created identified, with the fifth argument true, and the 20-use
                // throwing item starts equipped, so GetItem places it in the sub slot.
                switch (GameManager.I.useChara)
                {
                    case Player.CharaEnum.Ninja:
                        GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("苦無"), true, 0, false, true, 20, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                        GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("兵糧丸"), false, 0, false, true, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                        break;
                    case Player.CharaEnum.Geisya:
                        GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("兵糧丸"), false, 0, false, true, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                        GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("兵糧丸"), false, 0, false, true, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                        break;
                    case Player.CharaEnum.Musya:
                        GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("兵糧丸"), false, 0, false, true, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                        GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("兵糧丸"), false, 0, false, true, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                        break;
                    case Player.CharaEnum.Magician:
                        GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("式札"), true, 0, false, true, 20, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                        GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("兵糧丸"), false, 0, false, true, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                        break;
                    case Player.CharaEnum.Master:
                        GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("苦無"), true, 0, false, true, 20, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                        GetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("兵糧丸"), false, 0, false, true, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null), false);
                        break;
                }
                // A fresh run starts with no money; a loaded run keeps what "gameMoney" held.
                money = 0;
            }
            
        }
        //未鑑定名を設定
        for (int i = 0; i < itemList.Count; i++)
        {
            // Everything the player starts with shows its real name: clearing the cover name of
            // each held database ID identifies that kind of item for the whole run. A later
            // InitUnknownItemName(false) call would clear the arrays and hand cover names out
            // again, undoing this.
            m_unknownItemName[itemList[i].itemDataBaseID] = null;
        }

        //インベントリウィンドウを閉じる
        m_itemListWindow.SetActive(false);

        // Adding 0 only redraws the money text.
        UpdateMoney(0);

        // Finds the sub-slot item among the loaded or starter items and sets up the slot window
        // and icon.
        FindEquipSubweponID();

        // A new array of 128 false flags, so village items from an earlier run never carry over.
        isVillageItem = new bool[128];
        for (int i = 0;i < isVillageItem.Length;i++)
        {
            isVillageItem[i] = false;
        }
    }

    //倉庫を変えたときに倉庫の所持限界数を変更
    public void ChangeInventorySize(int _inventorySize)
    {
        // Same 99 cap as Init. Only the count text is refreshed; the list itself is not trimmed
        // when the size shrinks below its length.
        if (_inventorySize > 99)
        {
            _inventorySize = 99;
        }
        inventorySize = _inventorySize;

        UpdateItemNumText();
    }

    //未鑑定のランダム名を設定
    public void InitUnknownItemName(bool _isLoad)
    {
        //既存データのロード
        if(_isLoad)
        {
            // Restores the cover names and player names saved for a resumed run. Both keys must
            // exist, since ES3.Load without a default value throws when the key is missing.
            m_unknownItemName = ES3.Load<string[]>("gameUnknownItemName");
            m_unknownItemTempName = ES3.Load<string[]>("gameUnknownItemTempName");
        }
        //ランダム化
        else
        {
            int r1, r2;
            // Shuffles each name table by random pair swaps. Every table gets three times the herb
            // table's length in passes, 60 swaps each, so the cover names differ between runs. A
            // swap may draw the same slot twice, which leaves that slot unchanged.
            for (int i = 0; i < m_unknownHarbName.Length * 3; i++)
            {
                r1 = Random.Range(0, m_unknownHarbName.Length);
                r2 = Random.Range(0, m_unknownHarbName.Length);
                string temp = m_unknownHarbName[r1];
                m_unknownHarbName[r1] = m_unknownHarbName[r2];
                m_unknownHarbName[r2] = temp;

                // Scroll table, shuffled in the same pass as the herbs.
                r1 = Random.Range(0, m_unknownScrollName.Length);
                r2 = Random.Range(0, m_unknownScrollName.Length);
                temp = m_unknownScrollName[r1];
                m_unknownScrollName[r1] = m_unknownScrollName[r2];
                m_unknownScrollName[r2] = temp;

                r1 = Random.Range(0, m_unknownStickName.Length);
                r2 = Random.Range(0, m_unknownStickName.Length);
                temp = m_unknownStickName[r1];
                m_unknownStickName[r1] = m_unknownStickName[r2];
                m_unknownStickName[r2] = temp;

                r1 = Random.Range(0, m_unknownFoodName.Length);
                r2 = Random.Range(0, m_unknownFoodName.Length);
                temp = m_unknownFoodName[r1];
                m_unknownFoodName[r1] = m_unknownFoodName[r2];
                m_unknownFoodName[r2] = temp;

                // Accessory table; with 46 keys and only 60 swaps, some keys may keep their
                // original position.
                r1 = Random.Range(0, m_unknownAccesoryName.Length);
                r2 = Random.Range(0, m_unknownAccesoryName.Length);
                temp = m_unknownAccesoryName[r1];
                m_unknownAccesoryName[r1] = m_unknownAccesoryName[r2];
                m_unknownAccesoryName[r2] = temp;
            }

            //初期化
            for(int i = 0;i < m_unknownItemName.Length; i++)
            {
                // Clears every cover name and player name before new ones are handed out, so names
                // from an earlier run never survive into this one.
                m_unknownItemName[i] = null;
                m_unknownItemTempName[i] = null;
            }

            // Next unused entry in each shuffled table; a type's cover names are taken in database
            // order.
            int harbNum = 0;
            int scrollNum = 0;
            int stickNum = 0;
            int foodNum = 0;
            int accesoryNum = 0;
            for(int i = 0;i < ItemDataBase.data.Count;i++)
            {
                // Per-type identification rule from Maingame. Judge means that type shows its real
                // name. Random gives each database entry of the type its own one-in-three chance,
                // since Random.Range(0, 3) returns 0, 1 or 2. Any other setting leaves the entry
                // hidden.
                bool isIdentification = (Maingame.I.isJudge[((int)ItemDataBase.data[i].type)] == Maingame.JudgeEnum.Judge);
                if (Maingame.I.isJudge[((int)ItemDataBase.data[i].type)] == Maingame.JudgeEnum.Random)
                {
                    isIdentification = Random.Range(0, 3) == 0;
                }

                // Only herbs, scrolls, sticks, food and accessories get cover names here. Weapons,
                // armor and the other types keep null, so their hidden state comes from the
                // ItemStatus flags instead.
                switch (ItemDataBase.data[i].type)
                {
                    case ItemData.TypeEnum.herb:
                        if (isIdentification)
                        {
                            // continue inside a switch that sits in a for loop skips the rest of
                            // the loop body and moves on to the next database entry.
                            continue;
                        }
                        // The array index is the database ID i, so GetItem, SortList,
                        // UpdateDetailWindow and CheckItemName can look the cover name up straight
                        // from itemDataBaseID.
                        m_unknownItemName[i] = m_unknownHarbName[harbNum];
                        harbNum++;
                        continue;

                    case ItemData.TypeEnum.scroll:
                        if  (isIdentification)
                        {
                            continue;
                        }
                        m_unknownItemName[i] = m_unknownScrollName[scrollNum];
                        scrollNum++;
                        continue;

                    case ItemData.TypeEnum.stick:
                        if (isIdentification)
                        {
                            continue;
                        }
                        m_unknownItemName[i] = m_unknownStickName[stickNum];
                        stickNum++;
                        continue;

                    case ItemData.TypeEnum.food:
                        if (isIdentification)
                        {
                            continue;
                        }
                        m_unknownItemName[i] = m_unknownFoodName[foodNum];
                        foodNum++;
                        continue;

                    case ItemData.TypeEnum.accessorie:
                        if (isIdentification)
                        {
                            continue;
                        }
                        m_unknownItemName[i] = m_unknownAccesoryName[accesoryNum];
                        accesoryNum++;
                        continue;
                }
            }

        }
    }
    //アイテムを獲得する
    public bool GetItem(ItemStatus _itemStatus, bool _isMessage, bool _isAddForce = false)
    {
        // Works on a fresh ItemStatus built from the argument's fields, so the caller's object is
        // never the one stored in itemList; Init and the drop code can pass temporary objects
        // without sharing them with the bag.
        ItemStatus itemStatus = new ItemStatus(_itemStatus.itemDataBaseID, _itemStatus.isEquip, _itemStatus.lv, 
            _itemStatus.isCurse, _itemStatus.isJudgement, _itemStatus.useNum, _itemStatus.skill[0], _itemStatus.skill[1], 
            _itemStatus.skill[2], _itemStatus.skill[3], _itemStatus.skill[4], _itemStatus.isLimited, _itemStatus.itemNumber);

        //鑑定判定
        if (GameManager.I.CheckMainGame())
        {
            // Inside a run, identification is decided on pickup. Weapons and armor follow the
            // per-type rule, with Random giving an even chance since Random.Range(0, 2) is 0 or 1.
            // Every other type counts as identified exactly when its database ID has no cover
            // name.
            bool isJudge = Maingame.I.isJudge[((int)ItemDataBase.data[itemStatus.itemDataBaseID].type)] == Maingame.JudgeEnum.Judge;
            if (Maingame.I.isJudge[((int)ItemDataBase.data[itemStatus.itemDataBaseID].type)] == Maingame.JudgeEnum.Random)
            {
                isJudge = Random.Range(0, 2) == 0;
            }

            switch (ItemDataBase.data[itemStatus.itemDataBaseID].type)
            {
                case ItemData.TypeEnum.wepon:
                case ItemData.TypeEnum.armor:
                    // The light and full identification flags are set to the same value on pickup;
                    // other code raises isEasyJudgement on its own, for example when an item is
                    // worn or the bag is opened.
                    itemStatus.isEasyJudgement = isJudge;
                    itemStatus.isJudgement = isJudge;
                    break;

                default:
                    isJudge = m_unknownItemName[itemStatus.itemDataBaseID] == null;
                    itemStatus.isEasyJudgement = isJudge;
                    itemStatus.isJudgement = isJudge;
                    break;
            }
        }

        //即座に使用するもの
        if (ItemDataBase.data[itemStatus.itemDataBaseID].type == ItemData.TypeEnum.Key || ItemDataBase.data[itemStatus.itemDataBaseID].type == ItemData.TypeEnum.BoxKey || ItemDataBase.data[itemStatus.itemDataBaseID].type == ItemData.TypeEnum.Light || ItemDataBase.data[itemStatus.itemDataBaseID].type == ItemData.TypeEnum.Village)
        {
            // Keys, box keys, lights and village items take effect at once and never enter
            // itemList. The method reports success even though nothing was stored, and the bag's
            // capacity does not matter for them.
            string itemName = CheckItemName(0, true, itemStatus);

            if(ItemDataBase.data[itemStatus.itemDataBaseID].type == ItemData.TypeEnum.Village)
            {
                Message.I.StartMessage(string.Format(LocalizationManager.I.GetLocalizedString("GetVillage"), itemName), false, false, false);
            }
            else
            {
                Message.I.StartMessage(string.Format(LocalizationManager.I.GetLocalizedString("GetItem"), itemName), false, false, false);
            }

            switch (ItemDataBase.data[itemStatus.itemDataBaseID].type)
            {
                case ItemData.TypeEnum.Key:
                    // A door key raises the player's key count and refreshes the target text and
                    // the key display.
                    Player.I.status.doorKeyNum++;
                    SoundManager.I.PlaySE(SELabel.getKey, 1.0f);
                    Maingame.I.UpdateTargetText(true);
                    Player.I.UpdateKey();
                    break;

                case ItemData.TypeEnum.BoxKey:
                    Player.I.status.boxKeyNum++;
                    SoundManager.I.PlaySE(SELabel.getItem, 1.0f);
                    Player.I.UpdateKey();
                    break;

                case ItemData.TypeEnum.Light:
                    // A light item acts on the run's darkness directly instead of being stored.
                    Maingame.I.m_dark.GetLight();
                    SoundManager.I.PlaySE(SELabel.getItem, 1.0f);
                    break;
                case ItemData.TypeEnum.Village:
                    // Records the village item by its itemNumber; the flag array must already
                    // exist, which Init arranges.
                    isVillageItem[itemStatus.itemNumber] = true;
                    SoundManager.I.PlaySE(SELabel.getItem, 1.0f);
                    break;
            }
            return true;
        }
        //補助武器
        if (ItemDataBase.data[itemStatus.itemDataBaseID].type == ItemData.TypeEnum.subWepon)
        {
            // A sub-weapon whose database ID is already in the bag is merged: its uses are added
            // to the existing entry and no new row is made, so this path succeeds even when the
            // bag is full.
            for (int i = 0; i < itemList.Count; i++)
            {
                if (itemStatus.itemDataBaseID == itemList[i].itemDataBaseID)
                {
                    itemList[i].useNum += itemStatus.useNum;

                    //装備している側なら補助武器欄も更新する
                    if (equipSubweponID >= 0 && equipSubweponID < 1000)
                    {
                        if (itemList[i].isEquip == true)
                        {
                            m_subWeponText.text = CheckItemName(equipSubweponID, true);
                        }
                    }

                    if (_isMessage)
                    {
                        GetItemMessage.I.Get(itemStatus);
                        SoundManager.I.PlaySE(SELabel.getItem, 1.0f);
                    }
                    return true;
                }
            }
        }

        // _isAddForce skips the capacity check, so the list can grow past inventorySize when a
        // caller asks for it.
        if (itemList.Count < inventorySize || _isAddForce)
        {
            if (ItemDataBase.data[itemStatus.itemDataBaseID].type == ItemData.TypeEnum.subWepon ||
                ItemDataBase.data[itemStatus.itemDataBaseID].type == ItemData.TypeEnum.food ||
                ItemDataBase.data[itemStatus.itemDataBaseID].type == ItemData.TypeEnum.scroll)
            {
                // Equipped sub-weapons, food and scrolls arrive as sub-slot items. Equipped
                // weapons, armor and accessories keep isEquipSubwepon false and stay main
                // equipment.
                if (itemStatus.isEquip)
                {
                    itemStatus.isEquipSubwepon = true;
                }
            }

            itemList.Add(itemStatus);
            if (_isMessage)
            {
                GetItemMessage.I.Get(itemStatus);
                SoundManager.I.PlaySE(SELabel.getItem, 1.0f);
            }
            UpdateItemNumText();
            // In a run the list is redrawn only if the window is already open, because UpdateList
            // moves Maingame into its Inventory state. Out of a run it always redraws.
            if (GameManager.I.CheckMainGame())
            {
                if (Maingame.I.state == Maingame.StateEnum.Inventory)
                {
                    UpdateList();
                }
            }
            else
            {
                UpdateList();
            }
            // The new item may be an equipped sub-slot item, so the slot is searched again.
            FindEquipSubweponID();
            return true;
        }
        else
        {
            // A full bag returns false and leaves the item with the caller. The message call gets
            // false as its second argument for that case.
            if (_isMessage)
            {
                GetItemMessage.I.Get(itemStatus, false);
            }
            return false;
        }
    }

    //並び替え
    public void SortList()
    {
        // Drops the EventSystem selection before the rows are rebuilt under it.
        EventSystem.current.SetSelectedGameObject(null);
        

        // Bubble sort, repeated until a full pass makes no swap. Neighbours of the same type are
        // ordered with identified entries by database ID first and unidentified ones after them,
        // ordered by cover-name key. Neighbours of different types are ordered by database ID.
        bool isAnarize = true;
        //ID順に並び変え
        while (isAnarize)
        {
            isAnarize = false;
            for (int i = 0; i < itemList.Count - 1; i++)
            {
                bool isSort = false;
                //アイテムの種類が一致
                if (ItemDataBase.data[itemList[i].itemDataBaseID].type == ItemDataBase.data[itemList[i + 1].itemDataBaseID].type)
                {
                    //IDが大きいなら並び替え
                    if (m_unknownItemName[itemList[i].itemDataBaseID] == null && m_unknownItemName[itemList[i + 1].itemDataBaseID] == null
                        && itemList[i].itemDataBaseID > itemList[i + 1].itemDataBaseID)
                    {
                        // Two identified neighbours of one type swap when the first has the larger
                        // database ID, so IDs 12 and 7 end as 7, 12.
                        isSort = true;
                    }
                    //後者が未鑑定なら並び替え
                    if(m_unknownItemName[itemList[i].itemDataBaseID] != null && m_unknownItemName[itemList[i + 1].itemDataBaseID] == null)
                    {
                        // An unidentified entry followed by an identified one of the same type
                        // swaps, which moves the identified entries ahead.
                        isSort = true;
                    }
                    //前者のほうが辞書順で後ろなら並び変え
                    if (m_unknownItemName[itemList[i].itemDataBaseID] != null && m_unknownItemName[itemList[i + 1].itemDataBaseID] != null
                        && string.Compare(m_unknownItemName[itemList[i].itemDataBaseID],m_unknownItemName[itemList[i + 1].itemDataBaseID]) > 0)
                    {
                        // Cover names compare as strings, so "Scroll12" sorts before "Scroll3".
                        isSort = true;
                    }
                }
                else
                {
                    // Different types fall back to database ID order.
                    if (itemList[i].itemDataBaseID > itemList[i + 1].itemDataBaseID)
                    {
                        isSort = true;
                    }
                }
                
                //入れ替え処理
                if (isSort)
                {
                    ItemStatus temp = itemList[i + 1];
                    itemList[i + 1] = itemList[i];
                    itemList[i] = temp;
                    // Any swap forces another full pass.
                    isAnarize = true;
                }

                //補助武器だった場合所持数をまとめる & まとめた側を削除
                if(ItemDataBase.data[itemList[i].itemDataBaseID].type == ItemData.TypeEnum.subWepon)
                {
                    // Two adjacent entries of the same sub-weapon are merged into the first one.
                    // The for loop stops because removal shifts the later indices, and isAnarize
                    // forces another pass over the shortened list.
                    if(itemList[i].itemDataBaseID == itemList[i +1].itemDataBaseID)
                    {
                        itemList[i].useNum += itemList[i + 1].useNum;
                        itemList.Remove(itemList[i + 1]);
                        isAnarize = true;
                        break;
                    }    
                }
            }

            // Marks the list being sorted as dirty on every pass, so ToggleInventory saves it on
            // close; in a run neither flag is touched.
            switch (state)
            {
                case StateEnum.Pos:
                    isSaveitemList[0] = true;
                    break;

                case StateEnum.House:
                    isSaveitemList[1] = true;
                    break;
            }
        }

        //装備中のものは最初に持ってくる
        isAnarize = true;
        // Second bubble pass that moves equipped items to the front. Only an
        // unequipped-then-equipped pair is swapped, so the order from the first pass is kept
        // within each group.
        while (isAnarize)
        {
            isAnarize = false;
            for (int i = 0; i < itemList.Count - 1; i++)
            {
                //とりあえず前者が装備中後者が装備でないなら入れ替え
                if(!itemList[i].isEquip && itemList[i+1].isEquip)
                {
                    ItemStatus temp = itemList[i+1];
                    itemList[i+1] = itemList[i];
                    itemList[i] = temp;
                    isAnarize = true;
                }
            }
        }

        // Redraws, selects row 0, scrolls to the top and searches the sub slot again, since its
        // index may have moved.
        UpdateList();
        UpdateDetailWindow(0);
        m_scrollRect.verticalNormalizedPosition = 1;
        FindEquipSubweponID();
        SoundManager.I.PlaySE(SELabel.push, 1.0f);

        // The sorted order is copied back to the list it came from; without it, reopening from
        // posItemList or houseItemList would show the old order.
        switch (state)
        {
            case StateEnum.Pos:
                posItemList = new List<ItemStatus>(itemList);
                break;

            case StateEnum.House:
                houseItemList = new List<ItemStatus>(itemList);
                break;
        }
    }
    //お金を更新
    public void UpdateMoney(long _money)
    {
        // Adds a signed amount and caps the upper end at 999999999999; a call with 0 only redraws
        // the text.
        money += _money;

        if (money > 999999999999)
        {
            money = 999999999999;
        }
        m_moneyText.text = StringWidthConverter.ConvertToFullWidth(money.ToString());
    }

    //インベントリの開閉
    public void ToggleInventory()
    {
        //倉庫
        if(!GameManager.I.CheckMainGame())
        {
            // Out of a run the button toggles the carried-list screen with a sound every time.
            SoundManager.I.PlaySE(SELabel.push, 1.0f);
            if (m_itemListWindow.activeSelf)
            {
                // 倉庫是清單視圖就關閉倉庫並返回主目錄
                m_itemListWindow.SetActive(false);
                m_inventoryIcon[0].SetActive(true);
                m_inventoryIcon[1].SetActive(false);

                // Closing the carried list or the warehouse writes back only the lists flagged
                // dirty since they were opened. The appraiser, smith and shop save at each action,
                // so nothing is written here for them.
                switch (state)
                {
                    case StateEnum.Pos:
                    case StateEnum.House:
                        if (isSaveitemList[0])
                        {
                            SavePosItem(posItemList);
                        }
                        if (isSaveitemList[1])
                        {
                            SaveHouseItem(houseItemList);
                        }
                        break;
                }

                // The bag button count is redrawn from the save once the window is closed.
                UpdateItemNumText();

                // Returns control to the town main menu and resets its facility buttons.
                MainMenu.I.state = MainMenu.StateEnum.MainMenu;
                MainMenuFacilittyButton.I.Init(MainMenuFacility.TypeEnum.Null, Vector3.zero);

            }
            else
            {
                //倉庫がウィンドウ非表示なら開く
                OpenPos();
            }
        }

        //ゲーム
        else
        {
            // Inside a run the bag only toggles from normal play or from the open bag; in any
            // other Maingame state the button is ignored without a sound.
            if (Maingame.I.state != Maingame.StateEnum.Game && Maingame.I.state != Maingame.StateEnum.Inventory)
            {
                return;
            }
            SoundManager.I.PlaySE(SELabel.push, 1.0f);

            //インベントリの状態ならゲームに戻る
            if (Maingame.I.state == Maingame.StateEnum.Inventory)
            {
                // Closing hides the window, returns Maingame to Game and hides the money window.
                m_itemListWindow.SetActive(false);
                Maingame.I.ChangeState(Maingame.StateEnum.Game);
                m_inventoryIcon[0].SetActive(true);
                m_inventoryIcon[1].SetActive(false);
                m_moneyWindow.SetActive(false);
            }
            //無ければインベントリを表示する
            else
            {
                
                // While the NoInventory condition's timer is above 0, the bag refuses to open and
                // a message says so.
                if (Player.I.status.abnormalConditionTimer[(int)AttackStatus.AbnormalEnum.NoInventory] > 0)
                {
                    Message.I.StartMessage(LocalizationManager.I.GetLocalizedString("NoToolbag"), false, false);
                    return;
                }

                //鑑定済み状態
                for (int i = 0; i < itemList.Count; i++)
                {
                    // Opening the bag lightly identifies equipped and fully identified items and
                    // fully identifies sub-weapons, which updates their names and colours in
                    // CheckItemName.
                    if (itemList[i].isEquip)
                    {
                        itemList[i].isEasyJudgement = true;
                    }
                    if (itemList[i].isJudgement)
                    {
                        itemList[i].isEasyJudgement = true;
                    }

                    if (ItemDataBase.data[itemList[i].itemDataBaseID].type == ItemData.TypeEnum.subWepon)
                    {
                        itemList[i].isEasyJudgement = true;
                        itemList[i].isJudgement = true;
                    }

                }

                // Besides redrawing, UpdateList moves Maingame into its Inventory state.
                UpdateList();

                m_moneyWindow.SetActive(true);
                //とりあえず異常値なら0
                if (m_selectItemNum < 0)
                {
                    m_selectItemNum = 0;
                }
                if (m_selectItemNum >= itemList.Count)
                {
                    m_selectItemNum = itemList.Count - 1;
                }

                UpdateDetailWindow(m_selectItemNum);

                // With controller input the EventSystem selection is cleared and the detail view
                // refreshed for the same row.
                if (!GameManager.ISMOUSEINPUT)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                    I.UpdateDetailWindow(m_selectItemNum);
                }
            }
        }
}

    //リスト更新
    private void UpdateList()
    {
        // In a run the state is forced to Maingame, which makes ChangeDisplay switch Maingame into
        // its Inventory state.
        if(GameManager.I.CheckMainGame())
        {
            state = StateEnum.Maingame;
        }

        // Order matters: ChangeDisplay reloads inventorySize and houseSize before the count text
        // reads them, and AddListText grows the row pool before UpdateListText indexes it.
        ChangeDisplay();
        m_confirmWindow.SetActive(false);
        m_nameWindow.SetActive(false);
        AddListText();
        m_itemListWindow.SetActive(true);
        UpdateListText();
        
        // The description stays blank until a row is selected.
        m_itemExText[0].text = null;
        m_itemExText[1].text = null;

        m_inventoryIcon[0].SetActive(false);
        m_inventoryIcon[1].SetActive(true);

        // An empty list hides the cursor and detail pane, shows the empty label and resets the
        // selection to row 0.
        if (itemList.Count == 0)
        {
            m_InventoryListCursor.gameObject.SetActive(false);
            m_detailWindow.SetActive(false);
            m_noHaveText.SetActive(true);
            m_selectItemNum = 0;
        }
        else
        {
            m_noHaveText.SetActive(false);
        }

        UpdateItemNumText();

        // Any enhancement effect still showing is hidden by the redraw.
        m_reinforceEffect.gameObject.SetActive(false);
    }

    //リスト更新
    private void UpdateListText()
    {
        // Hides every pooled row, then shows and refills one per item, so rows left over from a
        // longer list stay hidden.
        for (int i = 0; i < m_InventoryListText.Count; i++)
        {
            m_InventoryListText[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < itemList.Count; i++)
        {
            m_InventoryListText[i].gameObject.SetActive(true);

            //アイテムの名前を再セット
            m_InventoryListText[i].Init(itemList[i]);
        }
        // Content height is 40 plus 30 for each row after the first: 5 items give 40 + 4 × 30 =
        // 160, and an empty list gives 10.
        m_InventoryListTextParent.sizeDelta = new Vector2(0, 40 + (itemList.Count - 1) * 30);
    }

    //ListTextを必要数追加
    private void AddListText()
    {
        // Creates missing rows only. Each new row gets its index as id and sits at y = -20 - 30 ×
        // id, so row 3 is at -110, matching the cursor formula in UpdateDetailWindow.
        int anchorY = -20;
        int distance = -30;
        int listMaxNum = itemList.Count;
        while (listMaxNum > m_InventoryListText.Count)
        {
            m_InventoryListText.Add(Instantiate(m_InventoryListTextOriginal));
            m_InventoryListText[m_InventoryListText.Count - 1].id = m_InventoryListText.Count - 1;
            // Setting transform.parent keeps the world transform, so the local scale picked up
            // under the new parent is reset to one right after.
            m_InventoryListText[m_InventoryListText.Count - 1].transform.parent = m_InventoryListTextParent.transform;
            m_InventoryListText[m_InventoryListText.Count - 1].GetComponent<RectTransform>().anchoredPosition = new Vector3(-2, anchorY + distance * (m_InventoryListText.Count - 1));
            m_InventoryListText[m_InventoryListText.Count - 1].GetComponent<RectTransform>().localScale = Vector3.one;
        }
    }

    //持ち物の数のテキストを更新
    public void UpdateItemNumText()
    {
        int itemListNum = 0;
        int inventorySizeMax = 0;

        // The bag button shows the run's bag during a run, and out of a run the carried list as
        // saved in ES3, read by CheckPosNum, against the player's bag size.
        if (GameManager.I.CheckMainGame())
        {
            itemListNum = itemList.Count;
            inventorySizeMax = inventorySize;
        }
        else
        {
            itemListNum = I.CheckPosNum();
            inventorySizeMax = Player.I.status.InventorySize;
        }

        // At or over capacity the count is drawn in FF0548 before a FFFF80 slash; 20 of 20 shows a
        // coloured ２０ then ／２０. Digits are full-width either way.
        if (itemListNum >= inventorySizeMax)
        {
            m_inventoryButtonSizeText.text = "<color=#"
                + "FF0548" + "FF"
                + ">"
                + StringWidthConverter.ConvertToFullWidth(itemListNum.ToString())
                + "</color>"
                + "<color=#"
                + "FFFF80" + "FF"
                + ">／</color>" + StringWidthConverter.ConvertToFullWidth(inventorySizeMax.ToString());
        }
        else
        {
            m_inventoryButtonSizeText.text = StringWidthConverter.ConvertToFullWidth(itemListNum.ToString())
                + "<color=#"
                + "FFFF80" + "FF"
                + ">／</color>" + StringWidthConverter.ConvertToFullWidth(inventorySizeMax.ToString());
        }

        // The window's own counter follows the screen: bag capacity for the carried list and the
        // run, houseSize for the warehouse, and blank text for the shops.
        switch(state)
        {
            case StateEnum.Pos:
            case StateEnum.Maingame:
                m_inventorySizeMaxText.text = "/" + inventorySize;
                if (itemList.Count >= inventorySize)
                {
                    m_inventorySizeText.text = "<color=#" +
                "FF0548" + "FF"
                + ">"
                + itemList.Count.ToString()
                + "</color>";
                }
                else
                {
                    m_inventorySizeText.text = itemList.Count.ToString();
                }
                break;

            case StateEnum.House:
                m_inventorySizeMaxText.text = "/" + houseSize;
                if (itemList.Count >= houseSize)
                {
                    m_inventorySizeText.text = "<color=#" +
                "FF0548" + "FF"
                + ">"
                + itemList.Count.ToString()
                + "</color>";
                }
                else
                {
                    m_inventorySizeText.text = itemList.Count.ToString();
                }
                break;

            default:
                m_inventorySizeMaxText.text = "";
                m_inventorySizeText.text = "";
                break;
        }
    }
    // 持ち物ウィンドウを開く
    public void OpenConfirmWindow(int _isUse)
    {
        // Remembers the chosen action in m_isUse for CheckUseItem and words the prompt and button
        // for it. It reads m_selectItemStatus, so a row must already be selected.
        SoundManager.I.PlaySE(SELabel.push, 1.0f);
        m_isUse = _isUse;
        m_confirmWindow.SetActive(true);

        string itemName = CheckItemName(m_selectItemNum,false);

        switch(m_isUse)
        {
            //使用
            case 0:
                // Action 0 on equipment: an item sitting in the sub slot is offered as main
                // equipment, a worn one is offered for removal, and an unequipped one is offered
                // to equip, except sub-weapons, which are offered for the sub slot.
                if(ItemDataBase.data[m_selectItemStatus.itemDataBaseID].type == ItemData.TypeEnum.wepon||
                    ItemDataBase.data[m_selectItemStatus.itemDataBaseID].type == ItemData.TypeEnum.armor||
                    ItemDataBase.data[m_selectItemStatus.itemDataBaseID].type == ItemData.TypeEnum.accessorie||
                    ItemDataBase.data[m_selectItemStatus.itemDataBaseID].type == ItemData.TypeEnum.subWepon)
                {
                    if (m_selectItemStatus.isEquip)
                    {
                        if (m_selectItemStatus.isEquipSubwepon)
                        {
                            m_confirmWindowText.text = string.Format(LocalizationManager.I.GetLocalizedString("ConfumeEquip"), itemName);
                            m_confirmWindowButtonText.text = LocalizationManager.I.GetLocalizedString("Equip");
                        }
                        else
                        {
                            m_confirmWindowText.text = string.Format(LocalizationManager.I.GetLocalizedString("ConfumeRemove"), itemName);
                            m_confirmWindowButtonText.text = LocalizationManager.I.GetLocalizedString("Remove");
                        }
                    }
                    else
                    {
                        if (ItemDataBase.data[m_selectItemStatus.itemDataBaseID].type == ItemData.TypeEnum.subWepon)
                        {
                            m_confirmWindowText.text = string.Format(LocalizationManager.I.GetLocalizedString("ConfumeCarry"), itemName);
                            m_confirmWindowButtonText.text = LocalizationManager.I.GetLocalizedString("EquipSubwepon");
                        }
                        else
                        {
                            m_confirmWindowText.text = string.Format(LocalizationManager.I.GetLocalizedString("ConfumeEquip"), itemName);
                            m_confirmWindowButtonText.text = LocalizationManager.I.GetLocalizedString("Equip");
                        }
                    }
                }
                else
                {
                    // Every other type is offered for use.
                    m_confirmWindowText.text = string.Format(LocalizationManager.I.GetLocalizedString("ConfumeUse"), itemName);
                    m_confirmWindowButtonText.text = LocalizationManager.I.GetLocalizedString("Use");
                }
                break;

            //捨てる
            case 1:
                // Action 1 is always worded as a dump; DumpItem checks keys and curses only after
                // confirmation.
                m_confirmWindowText.text = string.Format(LocalizationManager.I.GetLocalizedString("ConfumeDump"), itemName);
                m_confirmWindowButtonText.text = LocalizationManager.I.GetLocalizedString("Dump");
                break;

            //補助武器
            case 2:
                // Action 2 toggles the sub slot: removal if the item is already there, otherwise
                // carrying it there.
                if (m_selectItemStatus.isEquip && m_selectItemStatus.isEquipSubwepon)
                {
                    m_confirmWindowText.text = string.Format(LocalizationManager.I.GetLocalizedString("ConfumeRemove"), itemName);
                    m_confirmWindowButtonText.text = LocalizationManager.I.GetLocalizedString("Remove");
                }
                else
                {
                    m_confirmWindowText.text = string.Format(LocalizationManager.I.GetLocalizedString("ConfumeCarry"), itemName);
                    m_confirmWindowButtonText.text = LocalizationManager.I.GetLocalizedString("EquipSubwepon");
                }
                break;
        }      
    }



    //キャンセルボタン押したとき、ウィンドウを閉じる
    public void CloseConfirmWindow(bool _isSE = false)
    {
        // The sound is optional so CheckUseItem can close the prompt silently after its own sound.
        if (_isSE)
        {
            SoundManager.I.PlaySE(SELabel.push, 1.0f);
        }
        m_confirmWindow.SetActive(false);
    }

    //持ち物の詳細表示を更新
    public void UpdateDetailWindow(int _itemListIndex)
    {
        // Out-of-range and empty cases return without touching the current selection.
        if (itemList.Count <= _itemListIndex || itemList.Count == 0)
        {
            return;
        }

        // Stores both the index and the item reference; later confirm and equip calls use the
        // reference.
        m_selectItemNum = _itemListIndex;
        m_selectItemStatus = itemList[m_selectItemNum];


        // Center and naming buttons start hidden and are turned back on per type below.
        m_centerBotton.SetActive(false);

        m_nameButton.SetActive(false);

        //アイテム説明
        string itemEx = LocalizationManager.I.GetLocalizedString(ItemDataBase.data[itemList[m_selectItemNum].itemDataBaseID].itemKey + "ex");
        //詳細の使用ボタン
        switch (ItemDataBase.data[m_selectItemStatus.itemDataBaseID].type)
        {
            // Weapons and armor: the left button equips or removes main gear and the center button
            // moves the item to or from the sub slot, shown only in a run. Notes for unidentified
            // and known-cursed items are appended to the description.
            case ItemData.TypeEnum.wepon:
            case ItemData.TypeEnum.armor:
                if (state == StateEnum.Maingame)
                {
                    m_centerBotton.SetActive(true);
                }
                if (m_selectItemStatus.isEquip)
                {
                    if (m_selectItemStatus.isEquipSubwepon)
                    {
                        m_leftButtonText.text = LocalizationManager.I.GetLocalizedString("Equip");
                        m_centerButtonText.text = LocalizationManager.I.GetLocalizedString("Remove");
                    }
                    else
                    {
                        m_leftButtonText.text = LocalizationManager.I.GetLocalizedString("Remove");
                        m_centerButtonText.text = LocalizationManager.I.GetLocalizedString("EquipSubwepon");
                    }

                }
                else
                {
                    m_leftButtonText.text = LocalizationManager.I.GetLocalizedString("Equip");
                    m_centerButtonText.text = LocalizationManager.I.GetLocalizedString("EquipSubwepon");
                }
                if (!m_selectItemStatus.isJudgement)
                {
                    itemEx += LocalizationManager.I.GetLocalizedString("ExNoJudge");
                }
                // The curse note needs only light identification, the same condition CheckItemName
                // uses for the purple name.
                if(m_selectItemStatus.isCurse && m_selectItemStatus.isEasyJudgement)
                {
                    itemEx += LocalizationManager.I.GetLocalizedString("ExCurse");
                }
                break;

            // Accessories: same button wording as weapons. While a cover name exists, the generic
            // soul text replaces the real description and the naming button appears.
            case ItemData.TypeEnum.accessorie:
                if (state == StateEnum.Maingame)
                {
                    m_centerBotton.SetActive(true);
                }
                if (m_selectItemStatus.isEquip)
                {
                    if (m_selectItemStatus.isEquipSubwepon)
                    {
                        m_leftButtonText.text = LocalizationManager.I.GetLocalizedString("Equip");
                        m_centerButtonText.text = LocalizationManager.I.GetLocalizedString("Remove");
                    }
                    else
                    {
                        m_leftButtonText.text = LocalizationManager.I.GetLocalizedString("Remove");
                        m_centerButtonText.text = LocalizationManager.I.GetLocalizedString("EquipSubwepon");
                    }
                }
                else
                {
                    m_leftButtonText.text = LocalizationManager.I.GetLocalizedString("Equip");
                    m_centerButtonText.text = LocalizationManager.I.GetLocalizedString("EquipSubwepon");
                }

                if(m_unknownItemName[m_selectItemStatus.itemDataBaseID] != null)
                {
                    itemEx = LocalizationManager.I.GetLocalizedString("ExSoul");
                    m_nameButton.SetActive(true);
                }
                break;

            // Sub-weapons only use the left button, for the sub slot; the center button stays
            // hidden.
            case ItemData.TypeEnum.subWepon:
                if (m_selectItemStatus.isEquip)
                {
                    m_leftButtonText.text = LocalizationManager.I.GetLocalizedString("Remove");
                }
                else
                {
                    m_leftButtonText.text = LocalizationManager.I.GetLocalizedString("EquipSubwepon");
                }
                break;

            // All other types: Use on the left, the sub slot on the center button. While a cover
            // name exists, the real description is replaced by the generic herb, food or scroll
            // text, or by ExItem for other types.
            default:
                if (state == StateEnum.Maingame)
                {
                    m_centerBotton.SetActive(true);
                }
                m_leftButtonText.text = LocalizationManager.I.GetLocalizedString("Use");
                if (m_selectItemStatus.isEquip)
                {
                    m_centerButtonText.text = LocalizationManager.I.GetLocalizedString("Remove");
                }
                else
                {
                    m_centerButtonText.text = LocalizationManager.I.GetLocalizedString("EquipSubwepon");
                }

                if (m_unknownItemName[m_selectItemStatus.itemDataBaseID] != null)
                {
                    m_nameButton.SetActive(true);

                    itemEx = LocalizationManager.I.GetLocalizedString("ExItem");

                    switch (ItemDataBase.data[m_selectItemStatus.itemDataBaseID].type)
                    {
                        case ItemData.TypeEnum.herb:
                            itemEx = LocalizationManager.I.GetLocalizedString("ExHerb");
                            break;
                        case ItemData.TypeEnum.food:
                            itemEx = LocalizationManager.I.GetLocalizedString("ExFood");
                            break;
                        case ItemData.TypeEnum.scroll:
                            itemEx = LocalizationManager.I.GetLocalizedString("ExScroll");
                            break;
                    }
                }
                break;
        }

        // Both description labels get the same text; the second is only visible in the tool shop.
        m_itemExText[0].text = itemEx;
        m_itemExText[1].text = itemEx;

        int anchorY = -20;
        int distance = -30;
        // Cursor y is -20 - 30 × index, the same as the row positions from AddListText; index 2
        // gives -80.
        m_InventoryListCursor.gameObject.SetActive(true);
        m_InventoryListCursor.anchoredPosition = new Vector3(-2, anchorY + distance * m_selectItemNum);
        m_detailWindow.SetActive(true);
        // Fills the stat comparison for the row just selected.
        UpdateIfStatus(_itemListIndex);

        // The pane title uses the name without the sub-weapon count.
        m_detailWindowItemName.text = CheckItemName(_itemListIndex,false);

        // Hides every skill panel and the popup, then shows panels only for non-zero skill slots
        // of a fully identified item, so unidentified gear hides its skills.
        for (int i = 0; i < m_skillObj.Length; i++)
        {
            m_skillObj[i].SetActive(false);
        }
        m_skillObj[0].GetComponent<SkillPanel>().m_skillExWindow.SetActive(false);
        for (int i = 0; i < itemList[_itemListIndex].skill.Length; i++)
        {
            if (itemList[_itemListIndex].skill[i] != 0 && itemList[_itemListIndex].isJudgement)
            {
                m_skillObj[i].GetComponent<SkillPanel>().Init(itemList[_itemListIndex].skill[i]);
            }
        }



        // For the icon, scrolls, herbs and food count as identified whenever their cover name is
        // null or empty, whatever isJudgement says.
        bool isJudge = m_selectItemStatus.isJudgement;
        switch (ItemDataBase.data[m_selectItemStatus.itemDataBaseID].type)
        {
            case ItemData.TypeEnum.scroll:
            case ItemData.TypeEnum.herb:
            case ItemData.TypeEnum.food:
                if (m_unknownItemName[m_selectItemStatus.itemDataBaseID] == null
                    ||m_unknownItemName[m_selectItemStatus.itemDataBaseID] == "")
                {
                    isJudge = true;
                }
                break;
        }

        // Identified items show their own icon. Unidentified weapons and armor still do, while
        // other unidentified items show the generic icon at the index of their type value.
        if (isJudge)
        {
            m_itemImage[0].sprite = m_itemSprite[ItemDataBase.data[itemList[m_selectItemNum].itemDataBaseID].iconNum];
            m_itemImage[1].sprite = m_itemSprite[ItemDataBase.data[itemList[m_selectItemNum].itemDataBaseID].iconNum];
        }
        else
        {
            switch (ItemDataBase.data[m_selectItemStatus.itemDataBaseID].type)
            {
                case ItemData.TypeEnum.wepon:
                case ItemData.TypeEnum.armor:
                    m_itemImage[0].sprite = m_itemSprite[ItemDataBase.data[itemList[m_selectItemNum].itemDataBaseID].iconNum];
                    m_itemImage[1].sprite = m_itemSprite[ItemDataBase.data[itemList[m_selectItemNum].itemDataBaseID].iconNum];
                    break;
                default:
                    m_itemImage[0].sprite = m_itemSprite[(int)ItemDataBase.data[m_selectItemStatus.itemDataBaseID].type];
                    m_itemImage[1].sprite = m_itemSprite[(int)ItemDataBase.data[m_selectItemStatus.itemDataBaseID].type];
                    break;
            }
        }

        // Restarts the icon animation from time 0 on every selection.
        m_itemImage[0].GetComponent<Animator>().Play("itemImage", 0, 0);
        m_itemImage[1].GetComponent<Animator>().Play("itemImage", 0, 0);

        // Refreshes prices, counts and the enabled state of the town buttons for the new row.
        UpdateSendNum();
    }



    //ステータス比較表示を更新
    private void UpdateIfStatus(int _itemListIndex)
    {
        switch (state)
        {
            // In a run the left column always shows the current stats.
            case StateEnum.Maingame:
                m_originalNum0.text = StringWidthConverter.ConvertToFullWidth(Player.I.status.attack.ToString("F0"));
                m_originalNum1.text = StringWidthConverter.ConvertToFullWidth(Player.I.status.deffence.ToString("F0"));
                m_originalNum2.text = StringWidthConverter.ConvertToFullWidth(Player.I.status.subAttack.ToString("F0"));
                m_originalNum3.text = StringWidthConverter.ConvertToFullWidth(Player.I.status.magicAttack.ToString("F0"));
                // No preview for an empty selection, an item already equipped, an item not yet
                // lightly identified, or one the current character cannot use; all four numbers
                // show "-".
                if (_itemListIndex < 0 || itemList[_itemListIndex].isEquip || !itemList[_itemListIndex].isEasyJudgement 
                    || !ItemDataBase.data[itemList[_itemListIndex].itemDataBaseID].isUse[(int)GameManager.I.useChara])
                {
                    m_changeNum0.text = "-";
                    m_changeNum1.text = "-";
                    m_changeNum2.text = "-";
                    m_changeNum3.text = "-";
                }
                else
                {
                    // The preview recomputes the player's stats as if this item were equipped,
                    // reads them, then recomputes with -1 to restore the real stats. The restoring
                    // call must stay, or the previewed values would remain in Player.I.status.
                    float beforeAtt = Player.I.status.attack;
                    float beforeDef = Player.I.status.deffence;
                    float beforeSubAttack = Player.I.status.subAttack;
                    float beforeMagic = Player.I.status.magicAttack;

                    ItemData.TypeEnum type = ItemDataBase.data[itemList[_itemListIndex].itemDataBaseID].type;
                    if (type == ItemData.TypeEnum.wepon || type == ItemData.TypeEnum.armor
                        || type == ItemData.TypeEnum.subWepon || type == ItemData.TypeEnum.accessorie)
                    {
                        Player.I.UpdateStatus(_itemListIndex);
                        // A lower value is drawn in FF0548, a higher one in 00FFA0, an equal one
                        // plainly. For example, attack 40 before and 35 after shows a coloured ３５.
                        if (beforeAtt > Player.I.status.attack)
                        {
                            m_changeNum0.text = "<color=#" + "FF0548" + "FF" + ">"
                                + StringWidthConverter.ConvertToFullWidth(Player.I.status.attack.ToString("F0"))
                                + "</color>";
                        }
                        else if (beforeAtt < Player.I.status.attack)
                        {
                            m_changeNum0.text = "<color=#" + "00FFA0" + "FF" + ">"
                                + StringWidthConverter.ConvertToFullWidth(Player.I.status.attack.ToString("F0"))
                                + "</color>";
                        }
                        else
                        {
                            m_changeNum0.text = StringWidthConverter.ConvertToFullWidth(Player.I.status.attack.ToString("F0"));
                        }

                        if (beforeDef > Player.I.status.deffence)
                        {
                            m_changeNum1.text = "<color=#" + "FF0548" + "FF" + ">"
                                + StringWidthConverter.ConvertToFullWidth(Player.I.status.deffence.ToString("F0"))
                                + "</color>";
                        }
                        else if (beforeDef < Player.I.status.deffence)
                        {
                            m_changeNum1.text = "<color=#" + "00FFA0" + "FF" + ">"
                                + StringWidthConverter.ConvertToFullWidth(Player.I.status.deffence.ToString("F0"))
                                + "</color>";
                        }
                        else
                        {
                            m_changeNum1.text = StringWidthConverter.ConvertToFullWidth(Player.I.status.deffence.ToString("F0"));
                        }

                        if (beforeSubAttack > Player.I.status.subAttack)
                        {
                            m_changeNum2.text = "<color=#" + "FF0548" + "FF" + ">"
                                + StringWidthConverter.ConvertToFullWidth(Player.I.status.subAttack.ToString("F0"))
                                + "</color>";
                        }
                        else if (beforeSubAttack < Player.I.status.subAttack)
                        {
                            m_changeNum2.text = "<color=#" + "00FFA0" + "FF" + ">"
                                + StringWidthConverter.ConvertToFullWidth(Player.I.status.subAttack.ToString("F0"))
                                + "</color>";
                        }
                        else
                        {
                            m_changeNum2.text = StringWidthConverter.ConvertToFullWidth(Player.I.status.subAttack.ToString("F0"));
                        }

                        if (beforeMagic > Player.I.status.magicAttack)
                        {
                            m_changeNum3.text = "<color=#" + "FF0548" + "FF" + ">"
                                + StringWidthConverter.ConvertToFullWidth(Player.I.status.magicAttack.ToString("F0"))
                                + "</color>";
                        }
                        else if (beforeMagic < Player.I.status.magicAttack)
                        {
                            m_changeNum3.text = "<color=#" + "00FFA0" + "FF" + ">"
                                + StringWidthConverter.ConvertToFullWidth(Player.I.status.magicAttack.ToString("F0"))
                                + "</color>";
                        }
                        else
                        {
                            m_changeNum3.text = StringWidthConverter.ConvertToFullWidth(Player.I.status.magicAttack.ToString("F0"));
                        }
                        // Restores the stats from the actual equipment after the four previews.
                        Player.I.UpdateStatus(-1);
                    }
                    else
                    {
                        // Consumables and other types have no stat preview.
                        m_changeNum0.text = "-";
                        m_changeNum1.text = "-";
                        m_changeNum2.text = "-";
                        m_changeNum3.text = "-";
                    }
                }

                break;


            // Town screens show the item's own stats scaled by level: base × (1 + lv / 10). Attack
            // 20 at +3 gives 20 × 1.3 = 26, and at -2 it gives 16.
            case StateEnum.Pos:
            case StateEnum.House:
            case StateEnum.Judgement:
            case StateEnum.ReinForce:
            case StateEnum.ToolShop:
                if (ItemDataBase.data[itemList[_itemListIndex].itemDataBaseID].type == ItemData.TypeEnum.wepon ||
                    ItemDataBase.data[itemList[_itemListIndex].itemDataBaseID].type == ItemData.TypeEnum.armor||
                    ItemDataBase.data[itemList[_itemListIndex].itemDataBaseID].type == ItemData.TypeEnum.subWepon)
                {
                    m_outgameNum0.text = StringWidthConverter.ConvertToFullWidth((ItemDataBase.data[itemList[_itemListIndex].itemDataBaseID].attack * (itemList[_itemListIndex].lv / 10f + 1)).ToString("F0"));
                    m_outgameNum1.text = StringWidthConverter.ConvertToFullWidth((ItemDataBase.data[itemList[_itemListIndex].itemDataBaseID].defense * (itemList[_itemListIndex].lv / 10f + 1)).ToString("F0"));
                    m_outgameNum2.text = StringWidthConverter.ConvertToFullWidth((ItemDataBase.data[itemList[_itemListIndex].itemDataBaseID].subAttack * (itemList[_itemListIndex].lv / 10f + 1)).ToString("F0"));
                    m_outgameNum3.text = StringWidthConverter.ConvertToFullWidth((ItemDataBase.data[itemList[_itemListIndex].itemDataBaseID].magic * (itemList[_itemListIndex].lv / 10f + 1)).ToString("F0"));
                }
                else
                {
                    m_outgameNum0.text = "-";
                    m_outgameNum1.text = "-";
                    m_outgameNum2.text = "-";
                    m_outgameNum3.text = "-";
                }
                break;
        }
    }

    //家にアイテムを追加して保存する
    public void AddSaveHouseItem()
    {
        Debug.LogError("未使用関数チェック");
        bool isItem = true;
        int itemNum = 0;

        //空いているところを探す
        while(isItem)
        {
            if(!ES3.KeyExists("houseItem" + itemNum.ToString()))
            {
                isItem = false;
            }
            else
            {
                itemNum++;
            }
        }

        //装備品を削除
        isItem = true;
        while(isItem)
        {
            isItem = false;
            for(int i =0;i < Inventory.I.itemList.Count;i++)
            {
                if(ItemDataBase.data[ Inventory.I.itemList[i].itemDataBaseID].type == ItemData.TypeEnum.accessorie)
                {
                    itemList.Remove(Inventory.I.itemList[i]);
                    isItem = true;
                    break;
                }
            }
        }

        for (int i = 0; i < Inventory.I.itemList.Count; i++)
        {
            string savedata = JsonUtility.ToJson(Inventory.I.itemList[i]);
            ES3.Save<string>("houseItem" + itemNum.ToString(), savedata);
            itemNum++;
        }  
        itemList = new List<ItemStatus>();
        posItemList = new List<ItemStatus>(LoadHouseItem());
    }
    public void AddSavePosItem(ItemStatus _itemStatus)
    {
        // Read-modify-write of the "posItem" record: loads the saved wrapper if present, appends
        // one item and writes it back. posItemList is then reloaded from the save, so it ends up
        // holding newly deserialized objects rather than the ones it held before.
        ItemListWrapper itemListWrapper = new ItemListWrapper();
        itemListWrapper.itemStatusList = new List<ItemStatus>();
        if (ES3.KeyExists("posItem"))
        {
            itemListWrapper = JsonUtility.FromJson<ItemListWrapper>(ES3.Load<string>("posItem"));
        }
        itemListWrapper.itemStatusList.Add(_itemStatus);
        string savedata = JsonUtility.ToJson(itemListWrapper);
        ES3.Save<string>("posItem", savedata);
        posItemList = new List<ItemStatus>(LoadPosItem());
    }

    public List<ItemStatus> LoadPosItem()
    {
        // Returns an empty list when "posItem" has never been saved. Otherwise each call
        // deserializes new ItemStatus objects, so edits to the result do not reach the save until
        // SavePosItem runs.
        ItemListWrapper itemListWrapper = new ItemListWrapper();
        itemListWrapper.itemStatusList = new List<ItemStatus>();
        if (ES3.KeyExists("posItem"))
        {
            itemListWrapper.itemStatusList = new List<ItemStatus>();
            itemListWrapper = JsonUtility.FromJson<ItemListWrapper>(ES3.Load<string>("posItem"));
        }
        return itemListWrapper.itemStatusList;
    }
    public List<ItemStatus> LoadHouseItem()
    {
        // Same as LoadPosItem for the warehouse record under "houseItem".
        ItemListWrapper itemListWrapper = new ItemListWrapper();
        itemListWrapper.itemStatusList = new List<ItemStatus>();
        if (ES3.KeyExists("houseItem"))
        {
            itemListWrapper.itemStatusList = new List<ItemStatus>();
            itemListWrapper = JsonUtility.FromJson<ItemListWrapper>(ES3.Load<string>("houseItem"));
        }
        return itemListWrapper.itemStatusList;
    }
    public void SavePosItem(List<ItemStatus> _itemList)
    {
        //保存しないものを除き、消耗品は鑑定済みにする
        bool isItem = true;
        // Edits the passed list in place before saving: keys, box keys, lights and village items
        // are removed, and scrolls, herbs, sub-weapons and food are marked identified. Weapons and
        // armor keep their identification state and accessories are left untouched. The outer loop
        // repeats after any removal because Remove shifts the later entries down.
        while (isItem)
        {
            isItem = false;
            for (int i = 0; i < _itemList.Count; i++)
            {
                switch (ItemDataBase.data[_itemList[i].itemDataBaseID].type)
                {
                    case ItemData.TypeEnum.wepon:
                    case ItemData.TypeEnum.armor:
                        break;

                    case ItemData.TypeEnum.Key:
                    case ItemData.TypeEnum.BoxKey:
                    case ItemData.TypeEnum.Light:
                    case ItemData.TypeEnum.Village:
                        _itemList.Remove(_itemList[i]);
                        isItem = true;
                        break;

                    case ItemData.TypeEnum.scroll:
                    case ItemData.TypeEnum.herb:
                    case ItemData.TypeEnum.subWepon:
                    case ItemData.TypeEnum.food:
                        _itemList[i].isJudgement = true;
                        _itemList[i].isEasyJudgement = true;
                        break;
                }
        }
        }
        // Saves a copy of the list through the wrapper and makes posItemList a new list over the
        // same item objects.
        ItemListWrapper itemListWrapper = new ItemListWrapper();
        itemListWrapper.itemStatusList = new List<ItemStatus>(_itemList);
        string savedata = JsonUtility.ToJson(itemListWrapper);
        ES3.Save<string>("posItem", savedata);
        posItemList = new List<ItemStatus>(_itemList);
    }
    public void SaveHouseItem(List<ItemStatus> _itemList)
    {
        // Saves the warehouse as given, with no filtering, under "houseItem"; houseItemList
        // becomes a new list sharing the same item objects.
        ItemListWrapper itemListWrapper = new ItemListWrapper();
        itemListWrapper.itemStatusList = new List<ItemStatus>(_itemList);
        string savedata = JsonUtility.ToJson(itemListWrapper);
        ES3.Save<string>("houseItem", savedata);
        houseItemList = new List<ItemStatus>(_itemList);
    }


    //家を開く
    public void OpenHouse()
    {
        //未鑑定リセット
        for (int i = 0; i < m_unknownItemName.Length; i++)
        {
            // Town screens drop every cover name and player name, so all items show their real
            // names outside a run.
            m_unknownItemName[i] = null;
            m_unknownItemTempName[i] = null;
        }

        // Setting the state first makes UpdateList and ChangeDisplay draw the warehouse screen.
        state = StateEnum.House;
        // itemList is a new list over the same objects as houseItemList. Reordering or removing
        // here does not reach houseItemList until it is copied back, but flag changes on an item
        // do.
        itemList = new List<ItemStatus>(houseItemList);
        // Nothing is dirty yet; only moves, dumps and sorts set the flags.
        isSaveitemList[0] = false;
        isSaveitemList[1] = false;
        m_selectItemNum = 0;
        // Clears any smith selection before the rows are drawn, so no row appears marked.
        InitSelectedItem();
        UpdateList();
        UpdateSendNum();
        UpdateDetailWindow(0);
    }
    //倉庫を開く
    public void OpenPos()
    {
        //未鑑定リセット
        for (int i = 0; i < m_unknownItemName.Length; i++)
        {
            m_unknownItemName[i] = null;
            m_unknownItemTempName[i] = null;
        }

        // Carried-list screen; itemList becomes a copy of posItemList, with the same sharing rules
        // as the warehouse.
        state = StateEnum.Pos;

        itemList = new List<ItemStatus>(posItemList);

        // Both dirty flags restart cleared, just as in OpenHouse.
        isSaveitemList[0] = false;
        isSaveitemList[1] = false;
        m_selectItemNum = 0;
        InitSelectedItem();
        UpdateList();
        UpdateSendNum();
        UpdateDetailWindow(0);
    }

    public void OpenJudgement()
    {
        //未鑑定リセット
        for (int i = 0; i < m_unknownItemName.Length; i++)
        {
            // Same name reset as the other town screens.
            m_unknownItemName[i] = null;
            m_unknownItemTempName[i] = null;
        }

        state = StateEnum.Judgement;
        // The appraiser works on a fresh load of the carried list from ES3 rather than on
        // posItemList, and PushSendButton saves changes straight back through SavePosItem.
        itemList = new List<ItemStatus>(LoadPosItem());
        m_selectItemNum = 0;
        InitSelectedItem();
        UpdateList();
        UpdateSendNum();
        UpdateSerif(0);
        UpdateDetailWindow(0);
    }

    public void OpenReinForce()
    {
        //未鑑定リセット
        for (int i = 0; i < m_unknownItemName.Length; i++)
        {
            m_unknownItemName[i] = null;
            m_unknownItemTempName[i] = null;
        }

        state = StateEnum.ReinForce;
        // The smith also works on a fresh load of the carried save.
        itemList = new List<ItemStatus>(LoadPosItem());
        m_selectItemNum = 0;
        InitSelectedItem();
        UpdateList();
        UpdateSendNum();
        UpdateSerif(0);
        UpdateDetailWindow(0);
    }

    public void OpenToolShop()
    {
        //未鑑定リセット
        for (int i = 0; i < m_unknownItemName.Length; i++)
        {
            m_unknownItemName[i] = null;
            m_unknownItemTempName[i] = null;
        }

        state = StateEnum.ToolShop;
        // Stock grows with shopLv: level 1 sells 兵糧丸, each level adds one more line, and level 5
        // adds the limited random item. Any other shopLv leaves the shop empty. All stock is
        // created identified.
        itemList = new List<ItemStatus>();
        switch (shopLv)
        {
            case 1:
                itemList.Add(new ItemStatus(ItemDataBase.I.ItemKeyToID("兵糧丸"), false, 0, false, true, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null));
                break;
            case 2:
                itemList.Add(new ItemStatus(ItemDataBase.I.ItemKeyToID("兵糧丸"), false, 0, false, true, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null));
                // Sub-weapon stock carries 10 uses; the tool shop prices it as unit price × uses.
                itemList.Add(new ItemStatus(ItemDataBase.I.ItemKeyToID("苦無"), false, 0, false, true, 10, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null));
                break;
            case 3:
                itemList.Add(new ItemStatus(ItemDataBase.I.ItemKeyToID("兵糧丸"), false, 0, false, true, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null));
                itemList.Add(new ItemStatus(ItemDataBase.I.ItemKeyToID("苦無"), false, 0, false, true, 10, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null));
                itemList.Add(new ItemStatus(ItemDataBase.I.ItemKeyToID("握り飯"), false, 0, false, true, 10, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null));
                break;
            case 4:
                itemList.Add(new ItemStatus(ItemDataBase.I.ItemKeyToID("兵糧丸"), false, 0, false, true, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null));
                itemList.Add(new ItemStatus(ItemDataBase.I.ItemKeyToID("苦無"), false, 0, false, true, 10, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null));
                itemList.Add(new ItemStatus(ItemDataBase.I.ItemKeyToID("握り飯"), false, 0, false, true, 10, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null));
                itemList.Add(new ItemStatus(ItemDataBase.I.ItemKeyToID("手裏剣"), false, 0, false, true, 10, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null));
                break;
            case 5:
                itemList.Add(new ItemStatus(ItemDataBase.I.ItemKeyToID("兵糧丸"), false, 0, false, true, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null));
                itemList.Add(new ItemStatus(ItemDataBase.I.ItemKeyToID("苦無"), false, 0, false, true, 10, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null));
                itemList.Add(new ItemStatus(ItemDataBase.I.ItemKeyToID("握り飯"), false, 0, false, true, 10, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null));
                itemList.Add(new ItemStatus(ItemDataBase.I.ItemKeyToID("手裏剣"), false, 0, false, true, 10, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null));
                ItemStatus toolShopItem = new ItemStatus(ItemDataBase.I.ItemKeyToID("忍者刀"), false, 0, false, true, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null);
                // The limited item is rolled once and kept under "randomToolShop"; it changes only
                // when InitLimitedToolShop is called again.
                if (!ES3.KeyExists("randomToolShop"))
                {
                    InitLimitedToolShop();
                }

                // The loaded item has isLimited set by DropItem, which is how PushSendButton knows
                // to check the sold-out flag.
                toolShopItem = JsonUtility.FromJson<ItemStatus>(ES3.Load<string>("randomToolShop"));
                bool isBuy = ES3.Load<bool>("randomToolShopBuy");
                itemList.Add(toolShopItem);
                break;
        }

        m_selectItemNum = 0;
        InitSelectedItem();
        UpdateList();
        UpdateSendNum();
        UpdateSerif(0);
        UpdateDetailWindow(0);
    }

    public void InitLimitedToolShop()
    {
        //道具屋のランダム売り物を初期化
        ItemStatus buyItem = DropItem(Inventory.DropItemType.Shop);
        // Shop-rolled sub-weapons get 10 to 20 uses, since the int overload of Random.Range
        // excludes its upper bound.
        if (ItemDataBase.data[buyItem.itemDataBaseID].type == ItemData.TypeEnum.subWepon)
        {
            buyItem.useNum = Random.Range(10, 21);
        }
        string savedata = JsonUtility.ToJson(buyItem);
        ES3.Save<string>("randomToolShop", savedata);
        // "randomToolShopBuy" true means the limited item is still in stock; PushSendButton sets
        // it false after a purchase.
        ES3.Save<bool>("randomToolShopBuy", true);
    }

    private void InitSelectedItem()
    {
        // Clears the smith's base choice and the isSelected mark on every item in all three lists,
        // because the lists share item objects.
        isSelectedNum = -1;
        for (int i = 0; i < posItemList.Count; i++)
        {
            posItemList[i].isSelected = false;
        }
        for (int i = 0; i < houseItemList.Count; i++)
        {
            houseItemList[i].isSelected = false;
        }
        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].isSelected = false;
        }
    }


    //アイテム抽選
    public ItemStatus DropItem(DropItemType _dropItemType, EnemyStatus.TypeEnum _enemyType = EnemyStatus.TypeEnum.Fly0)
    {
        //ドロップ確率
        int[] chance = new int[13] { 10, 10, 50, 100, 0, 0, 30, 100, 0, 0, 0, 0, 0 };

        // Weights for GameManager.I.GetRandomIndex, one per item type value in order. The returned
        // index is used directly as the type, so the table's order has to follow
        // ItemData.TypeEnum.
        int dataBaseNum = 0;
        bool isDataBaseNum = false;
        int debugCount = 0;
        ItemData.TypeEnum itemType = (ItemData.TypeEnum)GameManager.I.GetRandomIndex(chance);

        // Enemy drops replace the rolled type with the enemy's fixed drop type.
        if(_dropItemType == DropItemType.Enemy)
        {
            itemType = EnemyDataBase.data[(int)_enemyType].fixedDropItemType;
        }

        // Weapon debug forces every drop to be a weapon.
        if(GameManager.I.isWeponDebug)
        {
            itemType = ItemData.TypeEnum.wepon;
        }

        // Rejection sampling: picks random database entries until one has the wanted type, is
        // allowed at the current stage whenever its arrivalStage table covers that stage, and, for
        // equipment and sub-weapons, is usable by the current character.
        while (!isDataBaseNum)
        {
            dataBaseNum = Random.Range(0, ItemDataBase.data.Count);
            // Shop rolls use stage 1000, so unless an arrivalStage table reaches that far the
            // stage check is skipped and any entry of the type qualifies.
            int gameStageNum = 99;
            if (_dropItemType == DropItemType.Shop)
            {
                gameStageNum = 1000;
            }
            else
            {
                gameStageNum = Maingame.I.stageNum;
            }

            if (ItemDataBase.data[dataBaseNum].arrivalStage.Length - 1 >= gameStageNum)
            {
                if (ItemDataBase.data[dataBaseNum].type == itemType && ItemDataBase.data[dataBaseNum].arrivalStage[gameStageNum])
                {
                    if (ItemDataBase.data[dataBaseNum].type == ItemData.TypeEnum.wepon || 
                        ItemDataBase.data[dataBaseNum].type == ItemData.TypeEnum.armor || 
                        ItemDataBase.data[dataBaseNum].type == ItemData.TypeEnum.accessorie ||
                        ItemDataBase.data[dataBaseNum].type == ItemData.TypeEnum.subWepon)
                    {
                        if (ItemDataBase.data[dataBaseNum].isUse[(int)GameManager.I.useChara])
                        {
                            isDataBaseNum = true;
                        }
                    }
                    else
                    {
                        isDataBaseNum = true;
                    }
                }
            }
            else
            {
                if (ItemDataBase.data[dataBaseNum].type == itemType)
                {
                    if (ItemDataBase.data[dataBaseNum].type == ItemData.TypeEnum.wepon || 
                        ItemDataBase.data[dataBaseNum].type == ItemData.TypeEnum.armor || 
                        ItemDataBase.data[dataBaseNum].type == ItemData.TypeEnum.accessorie || 
                        ItemDataBase.data[dataBaseNum].type == ItemData.TypeEnum.subWepon)
                    {
                        if (ItemDataBase.data[dataBaseNum].isUse[(int)GameManager.I.useChara])
                        {
                            isDataBaseNum = true;
                        }
                    }
                    else
                    {
                        isDataBaseNum = true;
                    }
                }
            }

            // After every 300 misses the type is rerolled, so a type with no eligible entry does
            // not hold the loop; the loop still ends only when some entry matches.
            debugCount++;
            if (debugCount > 300)
            {
                debugCount = 0;
                itemType = (ItemData.TypeEnum)GameManager.I.GetRandomIndex(chance);
            }
        }

        // An enemy with a fixed drop name overrides the rolled entry; the skill, curse and level
        // rolls below still use the rolled type.
        if (_dropItemType == DropItemType.Enemy)
        {
            if (EnemyDataBase.data[(int)_enemyType].fixedDropItemName != "")
            {
                dataBaseNum = ItemDataBase.I.ItemKeyToID(EnemyDataBase.data[(int)_enemyType].fixedDropItemName);
            }
        }

        // Five skill slots, all Null unless the roll below fills them.
        ItemData.Skill[] dropSkill = new ItemData.Skill[5];
        for (int i = 0; i < dropSkill.Length; i++)
        {
            dropSkill[i] = ItemData.Skill.Null;
        }
        //Skillの数を取得
        int skillNum = System.Enum.GetValues(typeof(ItemData.Skill)).Length;
        //武器か防具ならスキル抽選
        if(itemType == ItemData.TypeEnum.wepon || itemType == ItemData.TypeEnum.armor)
        {
            // Weapons and armor roll skills slot by slot, and each slot has a 1-in-2 chance to
            // stop the rolling, skipped in weapon debug. One or more skills therefore come with
            // chance 1/2, two or more with 1/4 and all five with 1/32.
            bool isBreak = false;
            for (int i = 0; i < dropSkill.Length; i++)
            {
                if (Random.Range(0, 2) != 0 && !GameManager.I.isWeponDebug)
                {
                    break;
                }

                // Skill values are drawn from 1 up to the enum count minus one, so the first enum
                // value is never drawn.
                ItemData.Skill skill = (ItemData.Skill)Random.Range(1, skillNum);
                bool isKick = true;
                int debugNum = 0;
                while (isKick)
                {
                    skill = (ItemData.Skill)Random.Range(1, skillNum);
                    // Out of a run the stage index is 0, and stages above 10 are read as 9 in
                    // ItemData.AppearanceSkill.
                    int stageNum = 0;
                    if (GameManager.I.CheckMainGame())
                    {
                        stageNum = Maingame.I.stageNum;
                    }
                    if (stageNum > 10)
                    {
                        stageNum = 9;
                    }
                    if (ItemData.AppearanceSkill[(int)skill][stageNum] == false)
                    {
                        isKick = true;
                    }
                    else
                    {
                        isKick = false;
                    }
                    debugNum++;
                    // After more than 50 rejected draws the slot gets Null and the rolling stops.
                    if (debugNum > 50)
                    {
                        isKick = false;
                        skill = ItemData.Skill.Null;
                        isBreak = true;
                    }
                }
                dropSkill[i] = skill;
                if(isBreak)
                {
                    break;
                }
            }
        }



        //呪いを生成する
        bool isCurse = false;
        // Enemy and stage drops of weapons, armor or accessories are cursed one time in ten when
        // Maingame enables curses for that type.
        if (_dropItemType == DropItemType.Enemy || _dropItemType == DropItemType.Stage)
        {
            if (Maingame.I.isCurse[((int)itemType)] && Random.Range(0, 10) == 0)
            {
                if(itemType == ItemData.TypeEnum.wepon || itemType == ItemData.TypeEnum.armor ||
                    itemType == ItemData.TypeEnum.accessorie)
                {
                    isCurse = true;
                }
            }
        }

        // A 1-in-5 roll sets a level from 0 to 9. A separate 1-in-10 roll then replaces it with
        // Random.Range(-1, -10) and, half of those times, curses equipment; when both rolls hit,
        // the second result stands.
        int dropLv = 0;
        //レベルが上がる確率
        if (Random.Range(0, 5) == 0)
        {
            dropLv = Random.Range(0, 10);
        }
        //レベルが下がる確率
        if (Random.Range(0, 10) == 0)
        {
            dropLv = Random.Range(-1, -10);
            if (Random.Range(0, 2) == 0)
            {
                if (itemType == ItemData.TypeEnum.wepon || itemType == ItemData.TypeEnum.armor ||
                    itemType == ItemData.TypeEnum.accessorie)
                {
                    isCurse = true;
                }
            }
        }

        //補助武器の数を設定
        int subWeponNum = 0;
        // Dropped sub-weapons carry 3 to 9 uses.
        if (ItemDataBase.data[dataBaseNum].type == ItemData.TypeEnum.subWepon)
        {
            subWeponNum = Random.Range(3, 10);
        }

        // Shop items come back identified, level 0, uncursed, skill-free and marked limited. Other
        // drops carry the rolled level, curse and skills and start unidentified.
        if(_dropItemType == DropItemType.Shop)
        {
            return new ItemStatus(dataBaseNum, false, 0, false, true, subWeponNum, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, true);
        }
        return new ItemStatus(dataBaseNum, false, dropLv, isCurse, false, subWeponNum, dropSkill[0], dropSkill[1], dropSkill[2], dropSkill[3], dropSkill[4], false);
    }

    //状態に応じて表示を変える
    private void ChangeDisplay()
    {
        //nullを非表示に
        for (int i = 0; i < m_nullObj.Length; i++)
        {
            // Every layout group starts hidden; the cases below turn on the one that applies.
            m_nullObj[i].SetActive(false);
        }
        
        // With nothing listed there is nothing to sort.
        if (itemList.Count == 0)
        {
            m_sortButton.SetActive(false);
        }
        else
        {
            m_sortButton.SetActive(true);
        }

        // The second icon, second description and cancel button start hidden; only the tool shop
        // and smith turn them back on.
        m_itemImage[1].gameObject.SetActive(false);
        m_itemExText[1].gameObject.SetActive(false);
        m_cancelButton.SetActive(false);

        // Capacities are reloaded on every redraw: bag size from the player's status, and
        // warehouse size as the saved level under "lvHouse" times 10, so level 3 gives 30 slots
        // and a missing key gives 0.
        inventorySize = Player.I.status.InventorySize;
        houseSize = ES3.Load<int>("lv" + StateEnum.House.ToString(), 0) * 10;

        //関連オブジェクトの切り替え

        switch (state)
        {
            //ゲームの状態
            case StateEnum.Maingame:
                // Opening the list in a run moves Maingame into its Inventory state;
                // ToggleInventory moves it back to Game on close.
                m_ListTitle.text = LocalizationManager.I.GetLocalizedString("Inventory");
                Maingame.I.ChangeState(Maingame.StateEnum.Inventory);
                m_maingameNull.SetActive(true);
                m_outgameNull.SetActive(false);
                for (int i = 0; i < m_sendButton.Length; i++)
                {
                    m_sendButton[i].SetActive(false);
                }
                m_leftButton.SetActive(true);
                m_dumpButton.SetActive(true);
                m_nullObj[0].SetActive(true);

                break;

            case StateEnum.Pos:
                m_ListTitle.text = LocalizationManager.I.GetLocalizedString("Inventory");
                m_maingameNull.SetActive(false);
                m_outgameNull.SetActive(true);
                m_subWeponWindow.SetActive(false);
                mainGameUI.SetActive(true);

                // Town screens clear the worn flags and reveal light identification on every
                // listed item. The objects are shared with posItemList or houseItemList, so those
                // lists change too.
                for (int i = 0; i < itemList.Count; i++)
                {
                    itemList[i].isEasyJudgement = true;
                    itemList[i].isEquip = false;
                }

                // Carried-list screen: only buttons 3 and 4, send one and send all to the
                // warehouse.
                m_sendButton[0].SetActive(false);
                m_sendButton[1].SetActive(false);
                m_sendButton[2].SetActive(false);
                m_sendButton[3].SetActive(true);
                m_sendButton[4].SetActive(true);
                m_leftButton.SetActive(false);
                m_sendButtonText[3].text = LocalizationManager.I.GetLocalizedString("SendWarehouse");
                m_sendButtonText[4].text = LocalizationManager.I.GetLocalizedString("SendAllWarehouse");
                
                m_centerBotton.SetActive(false);
                m_dumpButton.SetActive(true);

                m_nullObj[0].SetActive(true);
                break;

            case StateEnum.House:
                m_ListTitle.text = LocalizationManager.I.GetLocalizedString("Warehouse");
                m_maingameNull.SetActive(false);
                m_outgameNull.SetActive(true);
                m_subWeponWindow.SetActive(false);
                mainGameUI.SetActive(true);

                for (int i = 0; i < itemList.Count; i++)
                {
                    itemList[i].isEasyJudgement = true;
                    itemList[i].isEquip = false;
                }

                // Warehouse screen: only button 0, which takes an item out to the carried list,
                // placed at x = -40.
                m_sendButton[0].SetActive(true);
                m_sendButton[1].SetActive(false);
                m_sendButton[2].SetActive(false);
                m_sendButton[3].SetActive(false);
                m_sendButton[4].SetActive(false);

                m_sendButton[0].GetComponent<RectTransform>().localPosition = new Vector3(
                    -40,
                    m_sendButton[0].GetComponent<RectTransform>().localPosition.y, 0);

                m_leftButton.SetActive(false);
                m_sendButtonText[0].text = LocalizationManager.I.GetLocalizedString("PutInventory");
                m_centerBotton.SetActive(false);
                m_dumpButton.SetActive(true);

                m_nullObj[0].SetActive(true);
                break;

            case StateEnum.Judgement:
                m_ListTitle.text = LocalizationManager.I.GetLocalizedString("JudgeHouse");
                m_maingameNull.SetActive(false);
                m_outgameNull.SetActive(true);
                m_subWeponWindow.SetActive(false);
                mainGameUI.SetActive(true);

                for (int i = 0; i < itemList.Count; i++)
                {
                    itemList[i].isEasyJudgement = true;
                    itemList[i].isEquip = false;
                }

                // Appraiser: buttons 1 and 2 for appraising one item or all of them.
                m_sendButton[0].SetActive(false);
                m_sendButton[1].SetActive(true);
                m_sendButton[2].SetActive(true);
                m_sendButton[3].SetActive(false);
                m_sendButton[4].SetActive(false);

                m_leftButton.SetActive(false);
                m_sendButtonText[1].text = LocalizationManager.I.GetLocalizedString("Judge");
                m_sendButtonText[2].text = LocalizationManager.I.GetLocalizedString("AllJudge");

                m_centerBotton.SetActive(false);
                m_dumpButton.SetActive(false);

                // Shop screens show the town money saved under "money", not the run's amount.
                money = ES3.Load<long>("money", 0);
                UpdateMoney(0);

                m_nullObj[1].SetActive(true);
                break;

            case StateEnum.ReinForce:
                m_ListTitle.text = LocalizationManager.I.GetLocalizedString("Smith");
                m_maingameNull.SetActive(false);
                m_outgameNull.SetActive(true);
                m_subWeponWindow.SetActive(false);
                mainGameUI.SetActive(true);

                for (int i = 0; i < itemList.Count; i++)
                {
                    itemList[i].isEasyJudgement = true;
                    itemList[i].isEquip = false;
                }

                // Smith: button 0 does the enhancing, placed at x = -33.
                m_sendButton[0].SetActive(true);
                m_sendButton[1].SetActive(false);
                m_sendButton[2].SetActive(false);
                m_sendButton[3].SetActive(false);
                m_sendButton[4].SetActive(false);

                m_sendButton[0].GetComponent<RectTransform>().localPosition = new Vector3(
                    -33,
                    m_sendButton[0].GetComponent<RectTransform>().localPosition.y, 0);

                m_leftButton.SetActive(false);

                m_centerBotton.SetActive(false);
                m_dumpButton.SetActive(false);

                // The cancel button and the material wording only appear once a base item has been
                // chosen.
                m_cancelButton.SetActive(isSelectedNum >= 0);
                if (isSelectedNum >= 0)
                {
                    m_sendButtonText[0].text = LocalizationManager.I.GetLocalizedString("EnhanceMaterial");
                }
                else
                {
                    m_sendButtonText[0].text = LocalizationManager.I.GetLocalizedString("Enhance");
                }

                money = ES3.Load<long>("money", 0);
                UpdateMoney(0);

                m_nullObj[1].SetActive(true);
                break;

            case StateEnum.ToolShop:
                m_ListTitle.text = LocalizationManager.I.GetLocalizedString("ToolShop");
                m_maingameNull.SetActive(false);
                m_outgameNull.SetActive(false);
                m_subWeponWindow.SetActive(false);
                mainGameUI.SetActive(true);

                for (int i = 0; i < itemList.Count; i++)
                {
                    itemList[i].isEasyJudgement = true;
                    itemList[i].isEquip = false;
                }

                // Tool shop: button 0 buys, centred at x = 0.
                m_sendButton[0].SetActive(true);
                m_sendButton[1].SetActive(false);
                m_sendButton[2].SetActive(false);
                m_sendButton[3].SetActive(false);
                m_sendButton[4].SetActive(false);

                m_sendButton[0].GetComponent<RectTransform>().localPosition = new Vector3(
                    0,
                    m_sendButton[0].GetComponent<RectTransform>().localPosition.y, 0);

                m_leftButton.SetActive(false);
                m_sendButtonText[0].text = LocalizationManager.I.GetLocalizedString("Buy");

                m_centerBotton.SetActive(false);
                m_dumpButton.SetActive(false);

                money = ES3.Load<long>("money", 0);
                UpdateMoney(0);

                m_nullObj[1].SetActive(true);

                // The tool shop shows the second icon and description and never a sort button.
                m_sortButton.SetActive(false);
                m_itemExText[1].gameObject.SetActive(true);
                m_itemImage[1].gameObject.SetActive(true);
                break;
        }

        // Repositions the money window for the slot window's current visibility.
        CheckSubweponMoneyWindow();



    }

    //家のアイテム所持数取得
    public int CheckHouseNum()
    {
        // Counts by parsing the save on each call, so it reflects the last SaveHouseItem rather
        // than edits still held in houseItemList.
        ItemListWrapper itemListWrapper = new ItemListWrapper();
        itemListWrapper.itemStatusList = new List<ItemStatus>();
        if (ES3.KeyExists("houseItem"))
        {
            itemListWrapper = JsonUtility.FromJson<ItemListWrapper>(ES3.Load<string>("houseItem"));
        }
        return itemListWrapper.itemStatusList.Count;
    }
    //倉庫のアイテム所持数取得
    public int CheckPosNum()
    {
        // Same as CheckHouseNum for "posItem"; UpdateItemNumText and the tool shop use it for the
        // carried count.
        ItemListWrapper itemListWrapper = new ItemListWrapper();
        itemListWrapper.itemStatusList = new List<ItemStatus>();
        if (ES3.KeyExists("posItem"))
        {
            itemListWrapper = JsonUtility.FromJson<ItemListWrapper>(ES3.Load<string>("posItem"));
        }
        return itemListWrapper.itemStatusList.Count;
    }

    //値段や所持数表示を更新
    private void UpdateSendNum()
    {
        //disable非表示
        m_sendButtonDisable[0].SetActive(false);
        // Starts from every button enabled with its icon showing; each case below disables what
        // does not apply.
        m_sendButtonDisable[1].SetActive(false);
        m_sendButtonDisable[2].SetActive(false);
        m_sendButtonDisable[3].SetActive(false);
        m_sendButtonDisable[4].SetActive(false);

        //icon表示
        m_sendButtonIcon[0].gameObject.SetActive(true);
        m_sendButtonIcon[1].gameObject.SetActive(true);
        m_sendButtonIcon[2].gameObject.SetActive(true);
        m_sendButtonIcon[3].gameObject.SetActive(true);
        m_sendButtonIcon[4].gameObject.SetActive(true);

        switch (state)
        {
            // Carried-list screen: both buttons show the warehouse count against houseSize.
            case StateEnum.Pos:
                //置く場合ハウスの容量を確認
                if (houseItemList.Count >= houseSize)
                {
                    // Sending one item is blocked when the warehouse is full.
                    m_sendButtonDisable[3].SetActive(true);
                    m_sendButtonNum[3].text = "<color=#" + "FF0548" + "FF" + ">"
                    + StringWidthConverter.ConvertToFullWidth(houseItemList.Count.ToString()) + "</color>／"
                    + StringWidthConverter.ConvertToFullWidth(houseSize.ToString());
                }
                else
                {
                    m_sendButtonNum[3].text = StringWidthConverter.ConvertToFullWidth(houseItemList.Count.ToString()) + "／"
                    + StringWidthConverter.ConvertToFullWidth(houseSize.ToString());
                }
                //全て入れる場合ハウスの容量を確認
                if (houseItemList.Count + posItemList.Count - 1 >= houseSize)
                {
                    // Sending all is blocked when house + carried - 1 ≥ houseSize. With 100 slots,
                    // 90 + 10 - 1 = 99 passes and fills the warehouse exactly, while 91 + 10 - 1 =
                    // 100 blocks. PushAllJudgeButton runs the same test.
                    m_sendButtonDisable[4].SetActive(true);
                    m_sendButtonNum[4].text = "<color=#" + "FF0548" + "FF" + ">"
                    + StringWidthConverter.ConvertToFullWidth(houseItemList.Count.ToString()) + "</color>／"
                    + StringWidthConverter.ConvertToFullWidth(houseSize.ToString());
                }
                else
                {
                    m_sendButtonNum[4].text = StringWidthConverter.ConvertToFullWidth(houseItemList.Count.ToString()) + "／"
                    + StringWidthConverter.ConvertToFullWidth(houseSize.ToString());
                }


                // Icons sit left of the text by 4 units per character plus 8: "９０／１００" is 6
                // characters, so x = -8 - 24 = -32.
                string houseText = StringWidthConverter.ConvertToFullWidth(houseItemList.Count.ToString())
                        + "／"
                        + StringWidthConverter.ConvertToFullWidth(houseSize.ToString());

                m_sendButtonIcon[3].sprite = m_sendButtonIconSprite[2];
                m_sendButtonIcon[3].rectTransform.localPosition = new Vector3((-8 - 4 * (houseText).Length), -14, 0);
                m_sendButtonIcon[4].sprite = m_sendButtonIconSprite[2];
                m_sendButtonIcon[4].rectTransform.localPosition = new Vector3((-8 - 4 * (houseText).Length), -14, 0);
                break;

            // Warehouse screen: taking an item out is blocked when the carried list is at the
            // player's bag size.
            case StateEnum.House:
                //取り出す場合インベントリの容量を確認
                if(posItemList.Count >= Player.I.status.InventorySize)
                {
                    m_sendButtonDisable[0].SetActive(true);
                    m_sendButtonNum[0].text = "<color=#" + "FF0548" + "FF" + ">"
                    + StringWidthConverter.ConvertToFullWidth(posItemList.Count.ToString()) + "</color>／"
                    + StringWidthConverter.ConvertToFullWidth(Player.I.status.InventorySize.ToString());
                }
                else
                {
                    m_sendButtonNum[0].text = StringWidthConverter.ConvertToFullWidth(posItemList.Count.ToString()) + "／"
                    + StringWidthConverter.ConvertToFullWidth(Player.I.status.InventorySize.ToString());
                }

                string posText = StringWidthConverter.ConvertToFullWidth(posItemList.Count.ToString())
                        + "／"
                        + StringWidthConverter.ConvertToFullWidth(Player.I.status.InventorySize.ToString());

                // The take-out button shows the bag capacity icon, placed by the same width rule.
                m_sendButtonIcon[0].sprite = m_sendButtonIconSprite[1];
                m_sendButtonIcon[0].rectTransform.localPosition = new Vector3((-8 - 4 * (posText).Length), -6, 0);
                break;

            // Appraiser: with an empty list nothing is updated.
            case StateEnum.Judgement:
                if(itemList.Count == 0)
                {
                    return;
                }

                //普通の鑑定用
                int priceNormal = JudgementReinForcePrice(m_selectItemNum, false);

                // Which types the appraiser offers follows shopLv: 0 none, 1 weapons, 2 weapons
                // and armor, 3 and above also accessories.
                bool isItem = false;
                switch (shopLv)
                {
                    case 1:
                        isItem = ItemDataBase.data[itemList[m_selectItemNum].itemDataBaseID].type == ItemData.TypeEnum.wepon;
                        break;
                    case 2:
                        isItem = ItemDataBase.data[itemList[m_selectItemNum].itemDataBaseID].type == ItemData.TypeEnum.wepon
                        || ItemDataBase.data[itemList[m_selectItemNum].itemDataBaseID].type == ItemData.TypeEnum.armor;
                        break;
                    case 0:
                        break;
                    default:
                        isItem = ItemDataBase.data[itemList[m_selectItemNum].itemDataBaseID].type == ItemData.TypeEnum.wepon
                        || ItemDataBase.data[itemList[m_selectItemNum].itemDataBaseID].type == ItemData.TypeEnum.armor
                        || ItemDataBase.data[itemList[m_selectItemNum].itemDataBaseID].type == ItemData.TypeEnum.accessorie;
                        break;
                }

                // Appraising one is enabled only for an offered, unidentified item; the price
                // turns FF0548 and the button is disabled when money falls short, and "-" shows
                // otherwise.
                if (isItem && !itemList[m_selectItemNum].isJudgement)
                {
                    if (money < priceNormal)
                    {
                        m_sendButtonNum[1].text = "<color=#" + "FF0548" + "FF" + ">" + StringWidthConverter.ConvertToFullWidth(priceNormal.ToString()) + "</color>";
                        m_sendButtonDisable[1].SetActive(true);
                    }
                    else
                    {
                        m_sendButtonNum[1].text = StringWidthConverter.ConvertToFullWidth(priceNormal.ToString());

                    }
                }
                else
                {
                    m_sendButtonNum[1].text = "-";
                    m_sendButtonDisable[1].SetActive(true);
                    m_sendButtonIcon[1].gameObject.SetActive(false);
                }

                // The icon offset here counts the half-width price digits: a price of 500 gives x
                // = -8 - 12 = -20.
                string priceNormalLength = priceNormal.ToString();
                m_sendButtonIcon[1].sprite = m_sendButtonIconSprite[0];
                m_sendButtonIcon[1].rectTransform.localPosition = new Vector3((-8 - 4 * (priceNormalLength).Length), -6, 0);


                //全鑑定用文字表示
                int priceAllJudge = JudgementReinForcePrice(m_selectItemNum, true);
                // Appraising all uses the summed price, where -1 means nothing to appraise. With
                // money at 0 or more, -1 never meets the first test, so it reaches the "-" branch.
                if (money < priceAllJudge)
                {
                    m_sendButtonNum[2].text = "<color=#" + "FF0548" + "FF" + ">" + StringWidthConverter.ConvertToFullWidth(priceAllJudge.ToString()) + "</color>";
                    m_sendButtonDisable[2].SetActive(true);
                }
                else if(priceAllJudge >= 0)
                {
                    m_sendButtonNum[2].text = StringWidthConverter.ConvertToFullWidth(priceAllJudge.ToString());
                }
                else
                {
                    m_sendButtonNum[2].text = "-";
                    m_sendButtonDisable[2].SetActive(true);
                    m_sendButtonIcon[2].gameObject.SetActive(false);
                }

                string priceAllJudgeLength = priceAllJudge.ToString();
                m_sendButtonIcon[2].sprite = m_sendButtonIconSprite[0];
                m_sendButtonIcon[2].rectTransform.localPosition = new Vector3((-8 - 4 * (priceAllJudgeLength).Length), -6, 0);

                break;

            // Smith: with an empty list nothing is updated.
            case StateEnum.ReinForce:
                if (itemList.Count == 0)
                {
                    return;
                }

                // With a base item chosen, the price is that item's, found as the first row
                // flagged isSelected, since it is the item that gains the level.
                int priceReinForce = 0;
                if (isSelectedNum < 0)
                {
                    priceReinForce = JudgementReinForcePrice(m_selectItemNum);
                }
                else
                {
                    int selectItemNum = 0;
                    for (int i = 0; i < itemList.Count; i++)
                    {
                        if (itemList[i].isSelected)
                        {
                            selectItemNum = i;
                            break;
                        }
                    }
                    priceReinForce = JudgementReinForcePrice(selectItemNum);
                }

                //強化ではない場合
                bool isReinforce = ItemDataBase.data[itemList[m_selectItemNum].itemDataBaseID].type == ItemData.TypeEnum.wepon ||
                    ItemDataBase.data[itemList[m_selectItemNum].itemDataBaseID].type == ItemData.TypeEnum.armor;
                // Level cap for this shop: shopLv × 10 - 1, so at shopLv 2 items at +19 or higher
                // are refused.
                int atrMapLv = shopLv * 10 - 1;

                // Enhancing is enabled only for identified weapons or armor that are affordable,
                // under the cap and not the base item itself.
                if (isReinforce && itemList[m_selectItemNum].isJudgement)
                {
                    if (money < priceReinForce)
                    {
                        m_sendButtonNum[0].text = "<color=#" + "FF0548" + "FF" + ">" + StringWidthConverter.ConvertToFullWidth(priceReinForce.ToString()) + "</color>";
                        m_sendButtonDisable[0].SetActive(true);
                    }
                    else if(itemList[m_selectItemNum].lv < atrMapLv && !itemList[m_selectItemNum].isSelected)
                    {
                        m_sendButtonNum[0].text = StringWidthConverter.ConvertToFullWidth(priceReinForce.ToString());

                    }
                    else
                    {
                        m_sendButtonNum[0].text = "-";
                        m_sendButtonDisable[0].SetActive(true);
                        m_sendButtonIcon[0].gameObject.SetActive(false);
                    }
                }
                else
                {
                    m_sendButtonNum[0].text = "-";
                    m_sendButtonDisable[0].SetActive(true);
                    m_sendButtonIcon[0].gameObject.SetActive(false);
                }

                string priceReinForceLength = priceReinForce.ToString();
                m_sendButtonIcon[0].sprite = m_sendButtonIconSprite[0];
                m_sendButtonIcon[0].rectTransform.localPosition = new Vector3((-8 - 4 * (priceReinForceLength).Length), -6, 0);
                break;

            // Tool shop: the buy button shows the carried count against bag size rather than the
            // price, and is disabled when the carried list is full or money is short.
            case StateEnum.ToolShop:
                //料金
                int price = JudgementReinForcePrice(m_selectItemNum, false);

                if (CheckPosNum() >= Player.I.status.InventorySize)
                {
                    m_sendButtonNum[0].text = "<color=#" + "FF0548" + "FF" + ">" + StringWidthConverter.ConvertToFullWidth(CheckPosNum().ToString())
                           + "</color>／"
                    + StringWidthConverter.ConvertToFullWidth(Player.I.status.InventorySize.ToString());
                    m_sendButtonDisable[0].SetActive(true);
                }
                else if (money < price)
                {
                    m_sendButtonDisable[0].SetActive(true);
                    m_sendButtonNum[0].text = StringWidthConverter.ConvertToFullWidth(CheckPosNum().ToString())
                           + "／"
                    + StringWidthConverter.ConvertToFullWidth(Player.I.status.InventorySize.ToString());
                }
                else
                {
                    m_sendButtonNum[0].text = StringWidthConverter.ConvertToFullWidth(CheckPosNum().ToString())
                            + "／"
                    + StringWidthConverter.ConvertToFullWidth(Player.I.status.InventorySize.ToString());
                }

                // The offset uses the full-width count text, like the warehouse buttons.
                string tsPriceNormalLength = StringWidthConverter.ConvertToFullWidth(CheckPosNum().ToString())
                            + "／"
                    + StringWidthConverter.ConvertToFullWidth(Player.I.status.InventorySize.ToString());
                m_sendButtonIcon[0].sprite = m_sendButtonIconSprite[1];
                m_sendButtonIcon[0].rectTransform.localPosition = new Vector3((-8 - 4 * (tsPriceNormalLength).Length), -6, 0);
                break;
        }
    }

    //料金を取得
    public int JudgementReinForcePrice(int _listNum, bool _isAllJudge = false)
    {
        //料金表示
        if (_isAllJudge)
        {
            // Appraise-all total: 10 × unit price for each unidentified weapon or armor, ignoring
            // _listNum; two such items priced 30 and 50 cost 300 + 500 = 800. Returns -1 when
            // there are none, which callers read as nothing to do.
            int itemPrice = 0;
            bool isItem = false;
            for (int i = 0; i < itemList.Count; i++)
            {
                //武器か防具なら料金計上
                if (ItemDataBase.data[itemList[i].itemDataBaseID].type == ItemData.TypeEnum.wepon ||
                    ItemDataBase.data[itemList[i].itemDataBaseID].type == ItemData.TypeEnum.armor)
                {
                    if (!itemList[i].isJudgement)
                    {
                        itemPrice += ItemDataBase.data[itemList[i].itemDataBaseID].price * 10;
                        isItem = true;
                    }
                }
            }
            if(!isItem)
            {
                return -1;
            }

            return itemPrice;
        }

        // Single-item prices are 0 for an empty list.
        if (itemList.Count == 0)
        {
            return 0;
        }
        switch (state)
        {
            // Appraising one item costs 10 × its unit price.
            case StateEnum.Judgement:
                //鑑定料計算
                return ItemDataBase.data[itemList[_listNum].itemDataBaseID].price * 10;

            // Enhancement cost grows with level: 10 × price × (lv + 1), so a 50-priced item at +2
            // costs 1500.
            case StateEnum.ReinForce:
                //強化料計算
                return ItemDataBase.data[itemList[_listNum].itemDataBaseID].price * 10 * (itemList[_listNum].lv + 1);

            // Tool shop: sub-weapons are priced per use, so 10 uses at 15 each cost 150;
            // everything else costs its unit price.
            case StateEnum.ToolShop:
                if (ItemDataBase.data[itemList[_listNum].itemDataBaseID].type == ItemData.TypeEnum.subWepon)
                {
                    return ItemDataBase.data[itemList[_listNum].itemDataBaseID].price * itemList[_listNum].useNum;
                }
                else
                {
                    return ItemDataBase.data[itemList[_listNum].itemDataBaseID].price;
                }
        }

        // Screens without a price get 0.
        return 0;
    }

    //送信を押したときの処理
    public void PushSendButton()
    {
        // Row of the enhanced item once an enhancement completes; it stays -1 otherwise and gates
        // the effect at the end.
        int reinForceNum = -1;


        //倉庫
        switch (state)
        {
            //インベントリ→倉庫
            case StateEnum.Pos:
                // Moving an item to the warehouse needs a free slot. The item object moves between
                // the lists and posItemList is rebuilt from itemList.
                if (houseItemList.Count >= houseSize)
                {
                    SoundManager.I.PlaySE(SELabel.unPush, 1.0f);
                    return;
                }
                houseItemList.Add(itemList[m_selectItemNum]);
                itemList.Remove(itemList[m_selectItemNum]);
                posItemList = new List<ItemStatus>(itemList);

                // The highlight steps back one row, floored at 0.
                m_selectItemNum--;
                if (m_selectItemNum < 0)
                {
                    m_selectItemNum = 0;
                }

                // Both lists changed, so both are saved when ToggleInventory closes the screen.
                isSaveitemList[0] = true;
                isSaveitemList[1] = true;

                break;

            //倉庫→インベントリ
            case StateEnum.House:
                // Taking an item out needs room in the carried list at the player's bag size.
                if (posItemList.Count >= Player.I.status.InventorySize)
                {
                    SoundManager.I.PlaySE(SELabel.unPush, 1.0f);
                    return;
                }
                posItemList.Add(itemList[m_selectItemNum]);
                itemList.Remove(itemList[m_selectItemNum]);
                houseItemList = new List<ItemStatus>(itemList);

                m_selectItemNum--;
                if (m_selectItemNum < 0)
                {
                    m_selectItemNum = 0;
                }

                isSaveitemList[0] = true;
                isSaveitemList[1] = true;

                break;

            //鑑定
            case StateEnum.Judgement:
                //武器か防具なら鑑定できる
                bool isItem = ItemDataBase.data[itemList[m_selectItemNum].itemDataBaseID].type == ItemData.TypeEnum.wepon ||
                    ItemDataBase.data[itemList[m_selectItemNum].itemDataBaseID].type == ItemData.TypeEnum.armor;
                if (!isItem)
                {
                    SoundManager.I.PlaySE(SELabel.unPush, 1.0f);
                    UpdateSerif(2);
                    return;
                }

                //すでに鑑定していたら鑑定できない
                if (itemList[m_selectItemNum].isJudgement)
                {
                    SoundManager.I.PlaySE(SELabel.unPush, 1.0f);
                    UpdateSerif(3);
                    return;
                }

                //所持金が足りないと鑑定できない
                if (money < JudgementReinForcePrice(m_selectItemNum))
                {
                    SoundManager.I.PlaySE(SELabel.unPush, 1.0f);
                    UpdateSerif(4);
                    return;
                }
                // Money is charged and saved under "money" before the item is marked, and the
                // carried list is saved right after.
                money -= JudgementReinForcePrice(m_selectItemNum);
                ES3.Save<long>("money", money);

                //倉庫に保存されている武器防具を鑑定する
                itemList[m_selectItemNum].isJudgement = true;
                // SavePosItem also refreshes posItemList from the appraised list.
                SavePosItem(itemList);
                UpdateSerif(1);
                break;

            //強化
            case StateEnum.ReinForce:
                //素材選択中は同じアイテムでないと強化できない
                if (isSelectedNum != itemList[m_selectItemNum].itemDataBaseID && isSelectedNum >= 0)
                {
                    // Once a base item is chosen, only items with the same database ID can serve
                    // as material.
                    SoundManager.I.PlaySE(SELabel.unPush, 1.0f);
                    UpdateSerif(7);
                    return;
                }

                //強化できない武器の場合は終了
                if (ItemDataBase.data[itemList[m_selectItemNum].itemDataBaseID].type != ItemData.TypeEnum.wepon &&
                    ItemDataBase.data[itemList[m_selectItemNum].itemDataBaseID].type != ItemData.TypeEnum.armor)
                {
                    // Only weapons and armor can be enhanced.
                    SoundManager.I.PlaySE(SELabel.unPush, 1.0f);
                    UpdateSerif(2);
                    return;
                }

                // The level cap and identification are checked on the highlighted item.
                int atrMapLv = shopLv * 10 - 1;
                if (itemList[m_selectItemNum].lv >= atrMapLv)
                {
                    SoundManager.I.PlaySE(SELabel.unPush, 1.0f);
                    UpdateSerif(5);
                    return;
                }

                //未鑑定の場合は終了
                if (!itemList[m_selectItemNum].isJudgement)
                {
                    SoundManager.I.PlaySE(SELabel.unPush, 1.0f);
                    UpdateSerif(3);
                    return;
                }

                // The price comes from the base item when one is chosen, matching what
                // UpdateSendNum displayed.
                int reinForcePrice = 0;
                if (isSelectedNum < 0)
                {
                    reinForcePrice = JudgementReinForcePrice(m_selectItemNum);
                }
                else
                {
                    int selectItemNum = 0;
                    for (int i = 0; i < itemList.Count; i++)
                    {
                        if (itemList[i].isSelected)
                        {
                            selectItemNum = i;
                            break;
                        }
                    }
                    reinForcePrice = JudgementReinForcePrice(selectItemNum);
                }
                //所持金が足りないと強化できない
                if (money < reinForcePrice)
                {
                    SoundManager.I.PlaySE(SELabel.unPush, 1.0f);
                    UpdateSerif(4);
                    return;
                }

                //自身を選択していたら終了
                if (itemList[m_selectItemNum].isSelected)
                {
                    // The base item cannot be used as its own material.
                    SoundManager.I.PlaySE(SELabel.unPush, 1.0f);
                    UpdateSerif(6);
                    return;
                }

                //倉庫に保存されている武器防具を強化する
                if (isSelectedNum >= 0)
                {
                    // Second press: the base item, still flagged isSelected, gains one level and
                    // the highlighted item is consumed. For example, with base +2 and a matching
                    // identified item at shopLv 3 (cap 29), the base becomes +3, the other is
                    // removed and 10 × price × 3 is paid.
                    money -= reinForcePrice;
                    for (int i = 0; i < itemList.Count; i++)
                    {
                        if (itemList[i].isSelected)
                        {
                            itemList[i].lv++;
                            // reinForceNum only records that an enhancement happened; the effect
                            // later finds the row again by its isSelected flag, since the removal
                            // may shift rows.
                            reinForceNum = i;
                            break;
                        }
                    }
                    isSelectedNum = -1;
                    itemList.Remove(itemList[m_selectItemNum]);

                    m_selectItemNum--;
                    if (m_selectItemNum < 0)
                    {
                        m_selectItemNum = 0;
                    }

                    // Money and the carried list are saved straight away, so leaving the screen
                    // loses nothing.
                    ES3.Save<long>("money", money);
                    SavePosItem(itemList);
                    UpdateSerif(1);

                }
                //強化素材を選択
                else
                {
                    // First press: marks the highlighted item as the base and remembers its
                    // database ID; no money is taken yet.
                    itemList[m_selectItemNum].isSelected = true;
                    isSelectedNum = itemList[m_selectItemNum].itemDataBaseID;
                    SoundManager.I.PlaySE(SELabel.push, 1.0f);
                    UpdateSerif(6);
                }
                break;

            //道具屋
            case StateEnum.ToolShop:
                //所持金が足りないと購入できない
                if (money < JudgementReinForcePrice(m_selectItemNum))
                {
                    // Buying needs enough money for the full price.
                    SoundManager.I.PlaySE(SELabel.unPush, 1.0f);
                    UpdateSerif(4);
                    return;
                }

                //インベントリの容量が足りない
                if (CheckPosNum() >= Player.I.status.InventorySize)
                {
                    // Buying also needs room in the saved carried list.
                    SoundManager.I.PlaySE(SELabel.unPush, 1.0f);
                    UpdateSerif(3);
                    return;
                }

                //ランダムで出したものが売り切れていたらreturn
                bool isLimited = ES3.Load<bool>("randomToolShopBuy", false);
                // A false "randomToolShopBuy" means the limited item is sold out; normal stock
                // ignores the flag.
                if (!isLimited && itemList[m_selectItemNum].isLimited)
                {
                    SoundManager.I.PlaySE(SELabel.unPush, 1.0f);
                    UpdateSerif(2);
                    return;
                }

                //料金を削減
                money -= JudgementReinForcePrice(m_selectItemNum);
                ES3.Save<long>("money", money);
                // The bought item is appended to the saved carried list. The shop list keeps its
                // entry, so normal stock can be bought again.
                AddSavePosItem(itemList[m_selectItemNum]);
                UpdateSerif(1);

                //限定品だった場合売り切れにする
                if (itemList[m_selectItemNum].isLimited)
                {
                    // Only the limited item sells out.
                    ES3.Save<bool>("randomToolShopBuy", false);
                }
                break;
        }
        // Success sound; every failure path returns before it.
        SoundManager.I.PlaySE(SELabel.push, 1.0f);

        // Redraws buttons, list and detail for the new state.
        UpdateSendNum();
        UpdateList();
        UpdateDetailWindow(m_selectItemNum);

        //強化エフェクト生成
        if(reinForceNum >= 0)
        {
            // Places the effect on the enhanced item's row and clears its mark; the row positions
            // come from the UpdateList call just above.
            for (int i = 0; i < itemList.Count; i++)
            {
                if (itemList[i].isSelected)
                {
                    itemList[i].isSelected = false;
                    m_reinforceEffect.transform.position = m_InventoryListText[i].transform.position;
                    break;
                }
            }
            SetReinforceEffect();
        }
    }

    //ラインフォースエフェクトを発生させる
    public void SetReinforceEffect()
    {
        // A new effect stops any one still running.
        if (m_setreinforceEffectIEnumerator != null)
        {
            StopCoroutine(m_setreinforceEffectIEnumerator);
        }
        m_setreinforceEffectIEnumerator = SetReinforceEffectIEnumerator();
        StartCoroutine(m_setreinforceEffectIEnumerator);
    }

    /// <summary>
    /// Shows the effect for 0.25 s of unscaled time, then hides it and redraws, so it runs the same
    /// while the game is paused.
    /// </summary>
    private IEnumerator SetReinforceEffectIEnumerator()
    {
        m_reinforceEffect.gameObject.SetActive(true);
        m_reinforceEffect.Play("reinforceEffect", 0, 0);
        yield return new WaitForSecondsRealtime(0.25f);
        m_reinforceEffect.gameObject.SetActive(false);
        m_setreinforceEffectIEnumerator = null;
        UpdateSendNum();
        UpdateList();
        UpdateDetailWindow(m_selectItemNum);
    }

    //全て倉庫に送信 / 全鑑定
    public void PushAllJudgeButton()
    {
        switch (state)
        {
            case StateEnum.Pos:
                // Sending all uses the same headroom test as UpdateSendNum. The loop moves
                // itemList[0] each time and rebuilds posItemList from what remains, running until
                // the carried list is empty.
                if (houseItemList.Count + posItemList.Count - 1 >= houseSize)
                {
                    SoundManager.I.PlaySE(SELabel.unPush, 1.0f);
                    return;
                }
                while (posItemList.Count > 0)
                {
                    houseItemList.Add(itemList[0]);
                    itemList.Remove(itemList[0]);
                    posItemList = new List<ItemStatus>(itemList);
                }

                // Row 0 is selected afterwards, and both lists are flagged for saving on close.
                m_selectItemNum = 0;
                isSaveitemList[0] = true;
                isSaveitemList[1] = true;
                break;

            //全鑑定
            case StateEnum.Judgement:
                //さすがに0以下だったらエラーを返す
                if (JudgementReinForcePrice(m_selectItemNum,true) < 0)
                {
                    // A total of -1 means there is no unidentified weapon or armor.
                    SoundManager.I.PlaySE(SELabel.unPush, 1.0f);
                    UpdateSerif(2);
                    return;
                }

                //所持金が足りないと鑑定できない
                if (money < JudgementReinForcePrice(m_selectItemNum, true))
                {
                    SoundManager.I.PlaySE(SELabel.unPush, 1.0f);
                    UpdateSerif(4);
                    return;
                }
                // Charges the total and saves the money before identifying.
                money -= JudgementReinForcePrice(m_selectItemNum, true);
                ES3.Save<long>("money", money);

                for (int i = 0; i < itemList.Count; i++)
                {
                    //ここでは武器防具の場合のみ鑑定するように
                    if (ItemDataBase.data[itemList[i].itemDataBaseID].type == ItemData.TypeEnum.wepon ||
                    ItemDataBase.data[itemList[i].itemDataBaseID].type == ItemData.TypeEnum.armor)
                    {
                        // Only weapons and armor are identified, matching the items the total
                        // counted.
                        itemList[i].isJudgement = true;
                    }
                }
                // Saves the identified list back to the carried record.
                SavePosItem(itemList);
                UpdateSerif(1);
                break;

        }
        SoundManager.I.PlaySE(SELabel.push, 1.0f);

        UpdateSendNum();
        UpdateList();
        UpdateDetailWindow(m_selectItemNum);
    }

    // キャンセルボタン
    public void PushCancelButton()
    {
        // Cancels the smith's base choice and clears every isSelected mark in the list.
        isSelectedNum = -1;
        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].isSelected = false;
        }
        SoundManager.I.PlaySE(SELabel.push, 1.0f);
        UpdateSerif(0);

        UpdateSendNum();
        UpdateList();
        UpdateDetailWindow(m_selectItemNum);

    }

    /// <summary>
    /// Builds the localization key from the screen's prefix and the line number, for example
    /// "SerifReinforce5". The typing coroutine is restarted so a new line replaces one still being
    /// typed.
    /// </summary>
    private void UpdateSerif(int _serifNum)
    {
        string serifName = "";
        switch (state)
        {
            case StateEnum.Judgement:
                serifName = "SerifJudgement";
                break;
            case StateEnum.ReinForce:
                serifName = "SerifReinforce";
                break;
            case StateEnum.ToolShop:
                serifName = "SerifToolShop";
                break;
        }

        if (m_serifIEnumerator != null)
        {
            StopCoroutine(m_serifIEnumerator);
        }
        m_serifIEnumerator = Serif(LocalizationManager.I.GetLocalizedString(serifName + _serifNum.ToString()));
        StartCoroutine(m_serifIEnumerator);
    }

    /// <summary>
    /// Types the line one character every 0.05 s of scaled time; a 20-character line takes about 1
    /// s.
    /// </summary>
    private IEnumerator Serif(string _serif)
    {
        int _textNum = 0;
        int _endTextNum = _serif.Length;
        m_serif.text = "";
        while (_textNum < _endTextNum)
        {
            m_serif.text += _serif.Substring(_textNum, 1);
            _textNum++;
            yield return new WaitForSeconds(0.05f);
        }
        m_serifIEnumerator = null;
    }

    //名前を付けるボタンを押す
    public void PushNamingButton()
    {
        // Prefills the field with the current player-given name for this database ID, which is
        // null when none has been given.
        m_nameField.text = m_unknownItemTempName[itemList[m_selectItemNum].itemDataBaseID];
        SoundManager.I.PlaySE(SELabel.push, 1.0f);
        m_nameWindow.SetActive(true);
    }
    //異名をつけるYesボタン
    public void PushNamingYesButton()
    {
        // The name applies to the database ID, so every copy of that item shows it. An empty entry
        // is turned back to null so the cover name shows again.
        m_unknownItemTempName[itemList[m_selectItemNum].itemDataBaseID] = m_nameField.text;
        //空白なら元に戻す
        if(m_unknownItemTempName[itemList[m_selectItemNum].itemDataBaseID] =="")
        {
            m_unknownItemTempName[itemList[m_selectItemNum].itemDataBaseID] = null;
        } 
        m_nameWindow.SetActive(false);
        UpdateList();
        UpdateDetailWindow(m_selectItemNum);
    }
    //異名をつけるNoボタン
    public void PushNamingNoButton()
    {
        //空白なら元に戻す
        if (m_unknownItemTempName[itemList[m_selectItemNum].itemDataBaseID] == "")
        {
            // Cancel keeps the stored name; only an empty string is set back to null.
            m_unknownItemTempName[itemList[m_selectItemNum].itemDataBaseID] = null;
        }
        m_nameWindow.SetActive(false);
        UpdateList();
        UpdateDetailWindow(m_selectItemNum);
    }

    //持ち物ウィンドウの使用ボタン押したとき
    public void CheckUseItem()
    {
        // Dispatches the pending confirm action: 1 dumps, otherwise 0 equips or uses by type and 2
        // puts the item in the sub slot. Sub-weapons always go through EquipSubWepon.
        SoundManager.I.PlaySE(SELabel.push, 1.0f);

        //捨てる
        if(m_isUse ==1)
        {
            DumpItem();
            return;
        }

        switch (ItemDataBase.data[m_selectItemStatus.itemDataBaseID].type)
        {
            //武器
            case ItemData.TypeEnum.wepon:
                if (m_isUse == 0)
                {
                    EquipWepon();
                }
                else
                {
                    EquipSubWepon();
                }
                break;

            //防具
            case ItemData.TypeEnum.armor:
                if (m_isUse == 0)
                {
                    EquipArmor();
                }
                else
                {
                    EquipSubWepon();
                }
                break;

            case ItemData.TypeEnum.accessorie:
                if (m_isUse == 0)
                {
                    EquipAccesory();
                }
                else
                {
                    EquipSubWepon();
                }
                break;

            //補助武器
            case ItemData.TypeEnum.subWepon:
                EquipSubWepon();
                break;

            //他
            default:
                if (m_isUse == 0)
                {
                    //消費アイテム
                    Player.I.UseItemAnimation(Player.I.transform.localScale, ItemDataBase.data[m_selectItemStatus.itemDataBaseID].type);
                    // UseItem(false) closes the bag and applies the effect after a delay in a
                    // coroutine.
                    UseItem(false);

                }
                else
                {
                    EquipSubWepon();
                }
                break;
        }

        // Closes the prompt without a sound, recomputes the live stats from the current equipment
        // and refreshes the comparison for the same row.
        CloseConfirmWindow();
        Player.I.UpdateStatus(-1);
        UpdateIfStatus(m_selectItemNum);
    }

    //武器を装備する
    private void EquipWepon()
    {
        // An unworn weapon loses any stray sub-slot flag before the checks below.
        if(itemList[m_selectItemNum].isEquip == false)
        {
            itemList[m_selectItemNum].isEquipSubwepon = false;
        }

        //キャラ指定できない武器だったら装備できない
        if (ItemDataBase.data[itemList[m_selectItemNum].itemDataBaseID].isUse[(int)GameManager.I.useChara] == false)
        {
            // Weapons the current character cannot use are refused with a message.
            string itemName = CheckItemName(m_selectItemNum, false);
            Message.I.StartMessage(string.Format(LocalizationManager.I.GetLocalizedString("NoEquip"), itemName), false, false);
            return;
        }

        //武器装備中 & 武器を選択中 & 補助武器装備中でない場合はずす
        if (m_selectItemStatus.isEquip && m_selectItemStatus.isEquipSubwepon==false)
        {
            //呪いがかかっている場合付け替え不可
            if (m_selectItemStatus.isCurse)
            {
                // A worn cursed weapon cannot be taken off.
                string itemName = CheckItemName(0, false, m_selectItemStatus);
                Message.I.StartMessage(string.Format(LocalizationManager.I.GetLocalizedString("NoRemoveCurse"), itemName), false, false);
                return;
            }
            else
            {
                //補助武器装備中なら装備効果を残しておく
                if(m_selectItemStatus.isEquipSubwepon)
                {
                    m_selectItemStatus.isEquip = false;
                    m_selectItemStatus.isEquipSubwepon = false;
                    EquipWepon();
                    return;
                }
                // Taking off a weapon clears both worn flags.
                m_selectItemStatus.isEquip = false;
                m_selectItemStatus.isEquipSubwepon = false;
                string itemName = CheckItemName(0, false, m_selectItemStatus);
                Message.I.StartMessage(string.Format(LocalizationManager.I.GetLocalizedString("RemoveItem"), itemName), false, false);
            }
        }
        //その他付け替える
        else
        {
            // Only one weapon can be worn: any other equipped weapon, including one in the sub
            // slot, is taken off, and a cursed one stops the change with the selected weapon left
            // as it was.
            for (int i = 0; i < itemList.Count; i++)
            {
                //既に装備している武器を外す
                if (itemList[i].isEquip && i != m_selectItemNum)
                {
                    if (ItemDataBase.data[itemList[i].itemDataBaseID].type == ItemData.TypeEnum.wepon)
                    {
                        //外すアイテムが呪いの場合取り外せない
                        if (itemList[i].isCurse)
                        {
                            string itemName = CheckItemName(i, false);
                            Message.I.StartMessage(string.Format(LocalizationManager.I.GetLocalizedString("NoRemoveCurse"), itemName), false, false);
                            return;
                        }
                        else
                        {
                            itemList[i].isEquip = false;
                            itemList[i].isEquipSubwepon = false;
                        }
                    }
                }
            }
            // Wearing an item lightly identifies it, which reveals a curse through its name
            // colour.
            m_selectItemStatus.isEquip = true;
            m_selectItemStatus.isEquipSubwepon = false;
            m_selectItemStatus.isEasyJudgement = true;

            if (m_selectItemStatus.isCurse)
            {
                string itemName = CheckItemName(0, false, m_selectItemStatus);
                Message.I.StartMessage(string.Format(LocalizationManager.I.GetLocalizedString("EquipCurse"), itemName), false, false);
            }
            else
            {
                string itemName = CheckItemName(0, false, m_selectItemStatus);
                Message.I.StartMessage(string.Format(LocalizationManager.I.GetLocalizedString("EquipItem"), itemName), false, false);
            }
        }
        // Refreshes the slot, list, detail and weapon sprite; the early returns above skip all of
        // these.
        FindEquipSubweponID();
        UpdateList();
        UpdateDetailWindow(m_selectItemNum);

        WeponSprite.I.ChangeWepon();
    }
    private void EquipArmor()
    {
        //キャラ指定できない防具だったら装備できない
        if (!ItemDataBase.data[itemList[m_selectItemNum].itemDataBaseID].isUse[(int)GameManager.I.useChara])
        {
            string itemName = CheckItemName(m_selectItemNum, false);
            Message.I.StartMessage(string.Format(LocalizationManager.I.GetLocalizedString("NoEquip"), itemName), false, false);
            return;
        }

        // Same flow as EquipWepon for armor, but other worn armor only loses isEquip, and the
        // scarf sprite is refreshed at the end.
        if (m_selectItemStatus.isEquip && m_selectItemStatus.isEquipSubwepon==false)
        {
            if (m_selectItemStatus.isCurse)
            {
                string itemName = CheckItemName(0, false, m_selectItemStatus);
                Message.I.StartMessage(string.Format(LocalizationManager.I.GetLocalizedString("NoRemoveCurse"), itemName), false, false);
                return;
            }
            else
            {
                m_selectItemStatus.isEquip = false;
                string itemName = CheckItemName(0, false, m_selectItemStatus);
                Message.I.StartMessage(string.Format(LocalizationManager.I.GetLocalizedString("RemoveItem"), itemName), false, false);
            }
        }
        else
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                if (itemList[i].isEquip && i != m_selectItemNum)
                {
                    if (ItemDataBase.data[itemList[i].itemDataBaseID].type == ItemData.TypeEnum.armor)
                    {
                        if (itemList[i].isCurse)
                        {
                            string itemName = CheckItemName(i, false);
                            Message.I.StartMessage(string.Format(LocalizationManager.I.GetLocalizedString("NoRemoveCurse"), itemName), false, false);
                            return;
                        }
                        else
                        {
                            // Other worn armor is taken off before the selected piece is put on.
                            itemList[i].isEquip = false;
                        }
                    }
                }
            }
            m_selectItemStatus.isEquip = true;
            m_selectItemStatus.isEquipSubwepon = false;
            m_selectItemStatus.isEasyJudgement = true;

            if (m_selectItemStatus.isCurse)
            {
                string itemName = CheckItemName(0, false, m_selectItemStatus);
                Message.I.StartMessage(string.Format(LocalizationManager.I.GetLocalizedString("EquipCurse"), itemName), false, false);
            }
            else
            {
                string itemName = CheckItemName(0, false, m_selectItemStatus);
                Message.I.StartMessage(string.Format(LocalizationManager.I.GetLocalizedString("EquipItem"), itemName), false, false);
            }

        }
        FindEquipSubweponID();
        UpdateList();
        UpdateDetailWindow(m_selectItemNum);

        ScarfController.I.ChangeScarf();
    }
    private void EquipAccesory()
    {
        //キャラ指定できない装飾品だったら装備できない
        if (!ItemDataBase.data[itemList[m_selectItemNum].itemDataBaseID].isUse[(int)GameManager.I.useChara])
        {
            string itemName = CheckItemName(m_selectItemNum, false);
            Message.I.StartMessage(string.Format(LocalizationManager.I.GetLocalizedString("NoEquip"), itemName), false, false);
            return;
        }
        // Equips when not worn or when the item is currently in the sub slot; otherwise takes it
        // off unless it is cursed. Other accessories are left as they are, so several can be worn
        // together.
        if (m_selectItemStatus.isEquip == false || (m_selectItemStatus.isEquipSubwepon && m_selectItemStatus.isEquip))
        {
            m_selectItemStatus.isEasyJudgement = true;
            m_selectItemStatus.isEquip = true;
            m_selectItemStatus.isEquipSubwepon = false;
            if(m_selectItemStatus.isCurse)
            {
                string itemName = CheckItemName(0, false, m_selectItemStatus);
                Message.I.StartMessage(string.Format(LocalizationManager.I.GetLocalizedString("EquipCurse"), itemName), false, false);
            }
            else
            {
                string itemName = CheckItemName(0, false, m_selectItemStatus);
                Message.I.StartMessage(string.Format(LocalizationManager.I.GetLocalizedString("EquipItem"), itemName), false, false);
            }
        }
        else
        {
            if (m_selectItemStatus.isCurse)
            {
                string itemName = CheckItemName(0, false, m_selectItemStatus);
                Message.I.StartMessage(string.Format(LocalizationManager.I.GetLocalizedString("NoRemoveCurse"), itemName), false, false);
                return;
            }
            m_selectItemStatus.isEquip = false;
            m_selectItemStatus.isEquipSubwepon = false;
            string itemName1 = CheckItemName(0, false, m_selectItemStatus);
            Message.I.StartMessage(string.Format(LocalizationManager.I.GetLocalizedString("RemoveItem"), itemName1), false, false);
        }
        FindEquipSubweponID();
        UpdateList();
        UpdateDetailWindow(m_selectItemNum);
        // Worn accessories feed the soul effects, so they are recomputed after every change.
        SoulManager.I.UpdateSoul();
    }

    //補助武器を装備する
    private void EquipSubWepon()
    {
        //キャラ指定できない武器だったら装備できない
        if (!ItemDataBase.data[itemList[m_selectItemNum].itemDataBaseID].isUse[(int)GameManager.I.useChara])
        {
            string itemName = CheckItemName(m_selectItemNum, false);
            Message.I.StartMessage(string.Format(LocalizationManager.I.GetLocalizedString("NoEquip"), itemName), false, false);
            return;
        }

        // Toggles the sub slot: an item already there is taken off; otherwise any other sub-slot
        // item is freed and this one takes the slot.
        if (m_selectItemStatus.isEquip && m_selectItemStatus.isEquipSubwepon)
        {
            m_selectItemStatus.isEquip = false;
            m_selectItemStatus.isEquipSubwepon = false;
            string itemName = CheckItemName(0, false, m_selectItemStatus);
            Message.I.StartMessage(string.Format(LocalizationManager.I.GetLocalizedString("RemoveItem"), itemName), false, false);
        }
        else
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                //補助武器は1つしか持てない
                if (itemList[i].isEquip && i != m_selectItemNum && itemList[i].isEquipSubwepon)
                {
                    // Only one item can sit in the sub slot at a time.
                    itemList[i].isEquip = false;
                    itemList[i].isEquipSubwepon = false;
                }
            }
            m_selectItemStatus.isEquip = true;
            m_selectItemStatus.isEquipSubwepon = true;
            // The message uses the list form of the name, which includes the sub-weapon count.
            string itemName = CheckItemName(0, true, m_selectItemStatus);
            Message.I.StartMessage(string.Format(LocalizationManager.I.GetLocalizedString("EquipItem"), itemName), false, false);
        }
        FindEquipSubweponID();
        UpdateList();
        UpdateDetailWindow(m_selectItemNum);
    }

    //現在装備中の補助武器を検索
    public void FindEquipSubweponID()
    {
        // Only a run has a sub slot; out of a run equipSubweponID keeps its last value.
        if(!GameManager.I.CheckMainGame())
        {
            return;
        }

        // Picks the first item that is either an equipped sub-weapon or any equipped item flagged
        // for the sub slot.
        equipSubweponID = -1;
        int myselfEquipItemID = -1;

        for (int i = 0; i < itemList.Count; i++)
        {
            //装備中のアイテムが補助武器ならば補助武器欄に表示
            if (itemList[i].isEquip && ItemDataBase.data[itemList[i].itemDataBaseID].type == ItemData.TypeEnum.subWepon)
            {
                equipSubweponID = i;
                m_subWeponText.text = CheckItemName(equipSubweponID, true);
                break;
            }
            //装備中のアイテムが使用品ならば補助武器欄に表示
            if (itemList[i].isEquip && itemList[i].isEquipSubwepon)
            {
                equipSubweponID = i;
                m_subWeponText.text = CheckItemName(equipSubweponID, true);
                // Remembers the database ID so the slot can show how many copies remain.
                myselfEquipItemID = (itemList[i].itemDataBaseID);
                break;
            }
        }

        // The car overrides everything with the flamethrower marker 10000 and its infinite count
        // text.
        if(Player.I.isCar)
        {
            m_subWeponWindow.SetActive(true);
            m_subWeponText.text = LocalizationManager.I.GetLocalizedString("Flamethrower") + " x ∞";
            m_subWeponIcon.sprite = m_subWeponIconSprite[481];
            equipSubweponID = 10000;
            return;
        }

        // Consumables show the copy count: three 握り飯 in the bag show " x ３"; equipment shows just
        // the name.
        if (myselfEquipItemID >= 0)
        {
            int num = 0;
            for (int i = 0; i < itemList.Count; i++)
            {
                if (itemList[i].itemDataBaseID == myselfEquipItemID)
                {
                    num++;
                }
            }
            if (ItemDataBase.data[itemList[equipSubweponID].itemDataBaseID].type == ItemData.TypeEnum.wepon
                || ItemDataBase.data[itemList[equipSubweponID].itemDataBaseID].type == ItemData.TypeEnum.armor
                || ItemDataBase.data[itemList[equipSubweponID].itemDataBaseID].type == ItemData.TypeEnum.accessorie)
            {
                m_subWeponText.text = CheckItemName(equipSubweponID, true);
            }
            else
            {
                m_subWeponText.text = CheckItemName(equipSubweponID, true) + " x " + StringWidthConverter.ConvertToFullWidth(num.ToString());
            }
        }
        //何も装備していない場合
        if (equipSubweponID == -1)
        {
            // With nothing in the slot, the AlwaysSubWepon skill grants the sound wave marker
            // 9999; without the skill the slot window is hidden.
            bool isSubwepon = false;
            for (int i = 0; i < Player.I.status.allSkillList.Length; i++)
            {
                if (Player.I.status.allSkillList[i] == ItemData.Skill.AlwaysSubWepon)
                {
                    isSubwepon = true;
                    break;
                }
            }

            m_subWeponWindow.SetActive(isSubwepon);
            if (isSubwepon)
            {
                m_subWeponText.text = LocalizationManager.I.GetLocalizedString("SoundWave") + " x ∞";
                m_subWeponIcon.sprite = m_subWeponIconSprite[480];
                equipSubweponID = 9999;
            }
        }
        //見つかったら表示
        else
        {
            m_subWeponWindow.SetActive(true);

            // Sub-weapons and identified scrolls, herbs and food use their own slot icon.
            // Unidentified ones use the generic icons 0, 1 and 2, and equipment keeps its
            // subWeponIconNum.
            int subIconNum = ItemDataBase.data[itemList[equipSubweponID].itemDataBaseID].subWeponIconNum;
            bool isSubwepon = false;
            switch (ItemDataBase.data[itemList[equipSubweponID].itemDataBaseID].type)
            {
                case ItemData.TypeEnum.subWepon:
                    isSubwepon = true;
                    break;
                case ItemData.TypeEnum.scroll:
                case ItemData.TypeEnum.herb:
                case ItemData.TypeEnum.food:
                    if (m_unknownItemName[itemList[equipSubweponID].itemDataBaseID] == null)
                    {
                        isSubwepon = true;
                    }
                    break;
            }
            if (isSubwepon)
            {
                subIconNum = ItemDataBase.data[itemList[equipSubweponID].itemDataBaseID].subWeponIconNum;
            }
            else
            {
                switch (ItemDataBase.data[itemList[equipSubweponID].itemDataBaseID].type)
                {
                    case ItemData.TypeEnum.scroll:
                        subIconNum = 0;
                        break;
                    case ItemData.TypeEnum.herb:
                        subIconNum = 1;
                        break;
                    case ItemData.TypeEnum.food:
                        subIconNum = 2;
                        break;
                }
            }

            // Moves the money window for the visible slot window before setting the icon.
            CheckSubweponMoneyWindow();
            m_subWeponIcon.sprite = m_subWeponIconSprite[subIconNum];
        }
    }
    //補助武器ボタン押したとき
    public void TurnSubWepon(bool _isPlus)
    {
        // Resets an out-of-range selection to row 0.
        if (m_selectItemNum + 1 > itemList.Count)
        {
            m_selectItemNum = 0;
        }
        FindEquipSubweponID();

        // The sound wave and car markers, 9999 and 10000, cannot be cycled away.
        if(equipSubweponID > 1000)
        {
            return;
        }

        // From an empty slot the search covers every row from 0 forward: starting at -1 with
        // forNum running 1 to Count, rows 0 to Count - 1 are tried.
        int plusMinus = 0;
        if(equipSubweponID == -1)
        {
            plusMinus = 1;
            _isPlus = true;
        }

        // Otherwise each other row is tried once, wrapping around: from slot 3 in a 5-item bag,
        // forward tries 4, 0, 1, 2 and backward tries 2, 1, 0, 4.
        for (int forNum = 1;forNum < itemList.Count + plusMinus; forNum++)
        {
            int itemNum = 0;
            if (_isPlus)
            {
                itemNum = (equipSubweponID + forNum) % itemList.Count;
            }
            else
            {
                itemNum = equipSubweponID - forNum;
                while (itemNum < 0)
                {
                    itemNum += itemList.Count;
                }
            }
            bool isSubwepon = false;

            Debug.Log(itemNum);
            // Weapons, armor, sub-weapons, scrolls, herbs and food can be cycled into the slot;
            // accessories and the other types are skipped, as are items the character cannot use
            // and items already worn.
            switch (ItemDataBase.data[itemList[itemNum].itemDataBaseID].type)
            {
                case ItemData.TypeEnum.wepon:
                case ItemData.TypeEnum.armor:
                case ItemData.TypeEnum.subWepon:
                case ItemData.TypeEnum.scroll:
                case ItemData.TypeEnum.herb:
                case ItemData.TypeEnum.herb_lv3:
                case ItemData.TypeEnum.herb_lv5:
                case ItemData.TypeEnum.food:
                    isSubwepon = true;
                    //キャラが装備してはいけないならfalse
                    if (!ItemDataBase.data[itemList[itemNum].itemDataBaseID].isUse[(int)GameManager.I.useChara])
                    {
                        isSubwepon = false;
                    }
                     //既に装備中ならfalse
                    if(itemList[itemNum].isEquip||itemList[itemNum].isEquipSubwepon)
                    {
                        isSubwepon = false;
                    }
                    break;
            }

            if (isSubwepon)
            {
                // The first eligible row takes the slot and any other sub-slot item is freed.
                equipSubweponID = itemNum;
                for (int i = 0; i < itemList.Count; i++)
                {
                    //既に装備している補助武器を外す
                    if (itemList[i].isEquip && i != equipSubweponID)
                    {
                        if (itemList[i].isEquipSubwepon)
                        {
                            itemList[i].isEquip = false;
                            itemList[i].isEquipSubwepon = false;
                        }
                    }
                }
                itemList[equipSubweponID].isEquip = true;
                itemList[equipSubweponID].isEquipSubwepon = true;
                string itemName = CheckItemName(0,true, itemList[equipSubweponID]);
                Message.I.StartMessage(string.Format(LocalizationManager.I.GetLocalizedString("EquipItem"), itemName), false, false);
                break;
            }
        }
        // Searches again so the slot window, text and icon match the new choice.
        FindEquipSubweponID();
    }
    //捨てるボタンを押したとき
    public void DumpItem()
    {
        string itemName = CheckItemName(m_selectItemNum,false);
        if (m_selectItemNum + 1 > itemList.Count)
        {
            return;
        }
        // Keys cannot be dumped.
        if (ItemDataBase.data[itemList[m_selectItemNum].itemDataBaseID].type == ItemData.TypeEnum.Key)
        {
            Message.I.StartMessage(string.Format(LocalizationManager.I.GetLocalizedString("NoDump"), itemName), false, false);
            return;
        }

        // A worn cursed item cannot be dumped.
        if (itemList[m_selectItemNum].isEquip && itemList[m_selectItemNum].isCurse)
        {
            Message.I.StartMessage(string.Format(LocalizationManager.I.GetLocalizedString("NoRemoveCurse"), itemName), false, false);
            return;
        }

        switch (state)
        {
            // In a run the dump is announced and the stats and souls are recomputed.
            case StateEnum.Maingame:
                Message.I.StartMessage(string.Format(LocalizationManager.I.GetLocalizedString("DumpItem"), itemName), false, false);
                Player.I.UpdateStatus(-1);
                SoulManager.I.UpdateSoul();
                break;
        }

        itemList.Remove(itemList[m_selectItemNum]);
        UpdateList();

        // In town the matching source list is rebuilt and flagged for saving on close.
        switch (state)
        {
            case StateEnum.Pos:
                posItemList = new List<ItemStatus>(itemList);
                isSaveitemList[0] = true;
                break;

            case StateEnum.House:
                houseItemList = new List<ItemStatus>(itemList);
                isSaveitemList[1] = true;
                break;
        }

        // The highlight steps back one row, floored at 0.
        m_selectItemNum--;
        if (m_selectItemNum < 0)
        {
            m_selectItemNum = 0;
        }
        UpdateDetailWindow(m_selectItemNum);
        FindEquipSubweponID();

        // The weapon and scarf sprites follow the equipment left in the bag.
        WeponSprite.I.ChangeWepon();

        ScarfController.I.ChangeScarf();
    }

    //補助武器を使用したとき
    public void UseSubWepon(Vector2 _direction)
    {
        //何も装備していない場合、使用しない
        if (equipSubweponID == -1)
        {
            return;
        }
        // Only one throw at a time, and none while an item effect is pending; both coroutines
        // clear their handles when done.
        if (m_UseSubweponIEnumerator != null || m_WaitItemEffectIEnumerator!=null)
        {
            return;
        }

        m_UseSubweponIEnumerator = UseSubWeponIEnumerator(_direction);
        StartCoroutine(m_UseSubweponIEnumerator);
        // The status portrait switches to its attack face as the use begins.
        Player.I.statusUI.ChangeFace(StatusUI.FaceEnum.Attack);
    }
    private IEnumerator UseSubWeponIEnumerator(Vector2 _direction)
    {
        // Fires on release: the coroutine waits frame by frame until the right mouse button, with
        // mouse input, or joystick button 1 is no longer held.
        Player.I.isLastSelectJump = false;
        bool isPushSubwepon = true;
        while (isPushSubwepon)
        {
            if(GameManager.ISMOUSEINPUT)
            {
                if(!Input.GetMouseButton(1))
                {
                    isPushSubwepon = false;
                }
            }
            else
            {
                if (!Input.GetKey("joystick button 1"))
                {
                    isPushSubwepon = false;
                }
            }
            yield return null;
        }

        //サウンドウェーブなら
        if (equipSubweponID == 9999)
        {
            // Sound wave branch, granted by the AlwaysSubWepon skill and never consumed.
            Player.I.UseItemAnimation(_direction, ItemData.TypeEnum.subWepon);
            yield return new WaitForSeconds(0.033333335f * 1f);

            //サウンドウェーブ共通
            Bullet.TypeEnum typeEnum = Bullet.TypeEnum.Knife0;
            Bullet.MotionEnum motionEnum = Bullet.MotionEnum.Straight;
            float speed = 0;
            bool isHitWall = false;
            int magiLv = 0;
            // Damage factor 0.8 + 0.05 × √subAttack: subAttack 100 gives 0.8 + 0.05 × 10 = 1.3.
            float damageUp = 0.8f + Mathf.Pow(Player.I.status.subAttack, 0.5f) * 0.05f;

            
            typeEnum = Bullet.TypeEnum.SoundWave;

            // Colour and status effect come from the first worn weapon; without one the wave is
            // grey with no effect.
            Color effectColor = new Color(0.4f, 0.4f, 0.4f, 1.0f);
            AttackStatus.AbnormalEnum abnormal = AttackStatus.AbnormalEnum.Null;
            float abnormalTime = 0;
            for (int i = 0; i < itemList.Count; i++)
            {
                if (itemList[i].isEquip && ItemDataBase.data[itemList[i].itemDataBaseID].type == ItemData.TypeEnum.wepon)
                {
                    effectColor = ItemDataBase.data[itemList[i].itemDataBaseID].effectColor;
                    abnormal = ItemDataBase.data[itemList[i].itemDataBaseID].Abnormal;
                    abnormalTime = ItemDataBase.data[itemList[i].itemDataBaseID].AbnormalTime;
                    break;
                }
            }

            //スキルレベルに応じて弾を追加
            int skillLv = Player.I.status.skillNum[(int)ItemData.Skill.SoundWaveCross];
            // The SoundWaveCross level adds side waves in pairs. Levels 2 and 3 add ±30° at 0.33
            // and 0.66 of the damage factor, and level 4 and up at full. Levels 5, 6 and 7+ add
            // ±60° the same way, and 8, 9 and 10+ add ±90°, so level 10 fires 7 waves at the full
            // factor.
            if (skillLv == 2)
            {
                BulletManager.I.SetBullet(typeEnum, (Vector2)(Player.I.transform.position + Vector3.forward * 1),
                    Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg +30,
                    Player.I.status.subAttack, motionEnum, speed, AttackStatus.OwnerEnum.PlayerBullet, magiLv, isHitWall,
                    effectColor, abnormal, abnormalTime, damageUp * 0.33f);

                BulletManager.I.SetBullet(typeEnum, (Vector2)(Player.I.transform.position + Vector3.forward * 1),
                    Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg - 30,
                    Player.I.status.subAttack, motionEnum, speed, AttackStatus.OwnerEnum.PlayerBullet, magiLv, isHitWall,
                    effectColor, abnormal, abnormalTime, damageUp * 0.33f);
            }
            else if (skillLv == 3)
            {
                BulletManager.I.SetBullet(typeEnum, (Vector2)(Player.I.transform.position + Vector3.forward * 1),
                    Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg + 30,
                    Player.I.status.subAttack, motionEnum, speed, AttackStatus.OwnerEnum.PlayerBullet, magiLv, isHitWall,
                    effectColor, abnormal, abnormalTime, damageUp * 0.66f);

                BulletManager.I.SetBullet(typeEnum, (Vector2)(Player.I.transform.position + Vector3.forward * 1),
                    Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg - 30,
                    Player.I.status.subAttack, motionEnum, speed, AttackStatus.OwnerEnum.PlayerBullet, magiLv, isHitWall,
                    effectColor, abnormal, abnormalTime, damageUp * 0.66f);
            }
            else if (skillLv > 3)
            {
                BulletManager.I.SetBullet(typeEnum, (Vector2)(Player.I.transform.position + Vector3.forward * 1),
                    Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg + 30,
                    Player.I.status.subAttack, motionEnum, speed, AttackStatus.OwnerEnum.PlayerBullet, magiLv,
                    isHitWall, effectColor, abnormal, abnormalTime, damageUp);

                BulletManager.I.SetBullet(typeEnum, (Vector2)(Player.I.transform.position + Vector3.forward * 1),
                    Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg - 30,
                    Player.I.status.subAttack, motionEnum, speed, AttackStatus.OwnerEnum.PlayerBullet, magiLv,
                    isHitWall, effectColor, abnormal, abnormalTime, damageUp);
            }

            if (skillLv == 5)
            {
                BulletManager.I.SetBullet(typeEnum, (Vector2)(Player.I.transform.position + Vector3.forward * 1),
                    Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg + 60,
                    Player.I.status.subAttack, motionEnum, speed, AttackStatus.OwnerEnum.PlayerBullet, magiLv, isHitWall,
                    effectColor, abnormal, abnormalTime, damageUp * 0.33f);

                BulletManager.I.SetBullet(typeEnum, (Vector2)(Player.I.transform.position + Vector3.forward * 1),
                    Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg - 60,
                    Player.I.status.subAttack, motionEnum, speed, AttackStatus.OwnerEnum.PlayerBullet, magiLv, isHitWall,
                    effectColor, abnormal, abnormalTime, damageUp * 0.33f);
            }
            else if (skillLv == 6)
            {
                BulletManager.I.SetBullet(typeEnum, (Vector2)(Player.I.transform.position + Vector3.forward * 1),
                    Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg + 60,
                    Player.I.status.subAttack, motionEnum, speed, AttackStatus.OwnerEnum.PlayerBullet, magiLv, isHitWall,
                    effectColor, abnormal, abnormalTime, damageUp * 0.66f);

                BulletManager.I.SetBullet(typeEnum, (Vector2)(Player.I.transform.position + Vector3.forward * 1),
                    Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg - 60,
                    Player.I.status.subAttack, motionEnum, speed, AttackStatus.OwnerEnum.PlayerBullet, magiLv, isHitWall,
                    effectColor, abnormal, abnormalTime, damageUp * 0.66f);
            }
            else if (skillLv > 6)
            {
                BulletManager.I.SetBullet(typeEnum, (Vector2)(Player.I.transform.position + Vector3.forward * 1),
                    Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg + 60,
                    Player.I.status.subAttack, motionEnum, speed, AttackStatus.OwnerEnum.PlayerBullet, magiLv,
                    isHitWall, effectColor, abnormal, abnormalTime, damageUp);

                BulletManager.I.SetBullet(typeEnum, (Vector2)(Player.I.transform.position + Vector3.forward * 1),
                    Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg - 60,
                    Player.I.status.subAttack, motionEnum, speed, AttackStatus.OwnerEnum.PlayerBullet, magiLv,
                    isHitWall, effectColor, abnormal, abnormalTime, damageUp);
            }

            if (skillLv == 8)
            {
                BulletManager.I.SetBullet(typeEnum, (Vector2)(Player.I.transform.position + Vector3.forward * 1),
                    Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg + 90,
                    Player.I.status.subAttack, motionEnum, speed, AttackStatus.OwnerEnum.PlayerBullet, magiLv, isHitWall,
                    effectColor, abnormal, abnormalTime, damageUp * 0.33f);

                BulletManager.I.SetBullet(typeEnum, (Vector2)(Player.I.transform.position + Vector3.forward * 1),
                    Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg - 90,
                    Player.I.status.subAttack, motionEnum, speed, AttackStatus.OwnerEnum.PlayerBullet, magiLv, isHitWall,
                    effectColor, abnormal, abnormalTime, damageUp * 0.33f);
            }
            else if (skillLv == 9)
            {
                BulletManager.I.SetBullet(typeEnum, (Vector2)(Player.I.transform.position + Vector3.forward * 1),
                    Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg + 90,
                    Player.I.status.subAttack, motionEnum, speed, AttackStatus.OwnerEnum.PlayerBullet, magiLv, isHitWall,
                    effectColor, abnormal, abnormalTime, damageUp * 0.66f);

                BulletManager.I.SetBullet(typeEnum, (Vector2)(Player.I.transform.position + Vector3.forward * 1),
                    Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg - 90,
                    Player.I.status.subAttack, motionEnum, speed, AttackStatus.OwnerEnum.PlayerBullet, magiLv, isHitWall,
                    effectColor, abnormal, abnormalTime, damageUp * 0.66f);
            }
            else if (skillLv > 9)
            {
                BulletManager.I.SetBullet(typeEnum, (Vector2)(Player.I.transform.position + Vector3.forward * 1),
                    Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg + 90,
                    Player.I.status.subAttack, motionEnum, speed, AttackStatus.OwnerEnum.PlayerBullet, magiLv,
                    isHitWall, effectColor, abnormal, abnormalTime, damageUp);

                BulletManager.I.SetBullet(typeEnum, (Vector2)(Player.I.transform.position + Vector3.forward * 1),
                    Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg - 90,
                    Player.I.status.subAttack, motionEnum, speed, AttackStatus.OwnerEnum.PlayerBullet, magiLv,
                    isHitWall, effectColor, abnormal, abnormalTime, damageUp);
            }



            EffectManager.I.StartEffect(EffectManager.effectType.Slash1, Player.I.transform.position + Vector3.forward * 10f,
                        Vector3.one, Random.Range(0, 360), true);


            // The center wave always fires at the full factor.
            BulletManager.I.SetBullet(typeEnum, (Vector2)(Player.I.transform.position + Vector3.forward * 1),
                    Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg,
                    Player.I.status.subAttack, motionEnum, speed, AttackStatus.OwnerEnum.PlayerBullet, magiLv,
                    isHitWall, effectColor, abnormal, abnormalTime, damageUp);

            SoundManager.I.PlaySE(SELabel.useWave, 1.0f);
            // Clears the handle so the next press can fire.
            m_UseSubweponIEnumerator = null;
            yield break;
        }
        //車の場合
        else if (equipSubweponID == 10000)
        {

            // The flamethrower needs at least 10 fire and spends 10 per shot. Its power is (Lv +
            // 1) × 100, so Lv 4 fires at 500, and the shot starts 20 units ahead along the aim.
            if (Player.I.status.fire >= 10)
            {
                SoundManager.I.PlaySE(SELabel.fireBullet, 1.0f);
                BulletManager.I.SetBullet(Bullet.TypeEnum.FireCar, (Vector2)(Player.I.transform.position + Vector3.forward * 1
                    + new Vector3(Player.I.m_jumpTrack.transform.localPosition.x, Player.I.m_jumpTrack.transform.localPosition.y)
                    + (Vector3)_direction.normalized * 20),
                    Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg,
                    (Player.I.status.Lv + 1) * 100, Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.PlayerBullet,
                    0, false, new Color(0.5f, 0.5f, 0.5f, 1), AttackStatus.AbnormalEnum.Null, 0);
                Player.I.statusUI.UpdateFire(-10);
            }
            m_UseSubweponIEnumerator = null;
            yield break;
        }

        // Every other slot item plays the throw or use animation for its type first.
        Player.I.UseItemAnimation(_direction, ItemDataBase.data[itemList[equipSubweponID].itemDataBaseID].type);
        switch (ItemDataBase.data[itemList[equipSubweponID].itemDataBaseID].type)
        {
            case ItemData.TypeEnum.subWepon:
                {
                    // Sub-weapon throws fire after a delay of 0.033 s.
                    yield return new WaitForSeconds(0.033333335f);
                    SoundManager.I.PlaySE(SELabel.useSubWepon, 1.0f);
                    Bullet.TypeEnum typeEnum = Bullet.TypeEnum.Knife0;
                    Bullet.MotionEnum motionEnum = Bullet.MotionEnum.Straight;
                    float speed = 0;
                    bool isHitWall = false;
                    int magiLv = 0;
                    float power = Player.I.status.subAttack;

                    // Bullet settings by item key: 苦無 and 長苦無 fly straight and hit walls, 手裏剣 and
                    // 巨大手裏剣 home at speeds 5 and 6, and 式札 uses magic attack instead of sub
                    // attack. Other keys keep a straight Knife0.
                    switch (ItemDataBase.data[itemList[equipSubweponID].itemDataBaseID].itemKey)
                    {
                        case "苦無":
                            typeEnum = Bullet.TypeEnum.Knife0;
                            isHitWall = true;
                            break;
                        case "長苦無":
                            typeEnum = Bullet.TypeEnum.Knife1;
                            isHitWall = true;
                            magiLv = 1;
                            break;
                        case "手裏剣":
                            typeEnum = Bullet.TypeEnum.Syuriken0;
                            motionEnum = Bullet.MotionEnum.Homing;
                            speed = 5;
                            break;
                        case "巨大手裏剣":
                            typeEnum = Bullet.TypeEnum.Syuriken1;
                            motionEnum = Bullet.MotionEnum.Homing;
                            speed = 6;
                            break;
                        case "式札":
                            typeEnum = Bullet.TypeEnum.Shikihuda0;
                            power = Player.I.status.magicAttack;
                            break;
                    }
                    EffectManager.I.StartEffect(EffectManager.effectType.Slash1, Player.I.transform.position + Vector3.forward * 10f,
                        Vector3.one, Random.Range(0, 360), true);

                    BulletManager.I.SetBullet(typeEnum, Player.I.transform.position,
                        Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg,
                        power, motionEnum, speed, AttackStatus.OwnerEnum.PlayerBullet, magiLv, isHitWall,
                        new Color(0.5f, 0.5f, 0.5f, 1), Player.I.status.subAbnormal, Player.I.status.subAbnormalTime);

                    // Each throw spends one use; at 0 the entry is removed and the slot is
                    // searched again.
                    itemList[equipSubweponID].useNum--;

                    m_subWeponText.text = CheckItemName(equipSubweponID, true);
                    if (itemList[equipSubweponID].useNum <= 0)
                    {
                        string itemName = CheckItemName(equipSubweponID, false);
                        Message.I.StartMessage(string.Format(LocalizationManager.I.GetLocalizedString("EndItem"), itemName), false, false);
                        itemList.Remove(itemList[equipSubweponID]);
                        equipSubweponID = -1;
                        m_subWeponWindow.SetActive(false);
                        FindEquipSubweponID();
                    }
                    break;
                }
            // Equipment in the sub slot is thrown once as a bullet of its kind, using its effect
            // colour, and removed from the bag.
            case ItemData.TypeEnum.wepon:
            case ItemData.TypeEnum.armor:
            case ItemData.TypeEnum.accessorie:
                {
                    //使用時演出

                    SoundManager.I.PlaySE(SELabel.useSubWepon, 1.0f);
                    yield return new WaitForSeconds(0.033333335f);
                    //消費アイテム

                    Bullet.TypeEnum typeEnum = Bullet.TypeEnum.Knife0;
                    Bullet.MotionEnum motionEnum = Bullet.MotionEnum.Straight;
                    float speed = 0;
                    bool isHitWall = false;
                    int magiLv = 0;
                    switch (ItemDataBase.data[itemList[equipSubweponID].itemDataBaseID].type)
                    {
                        case ItemData.TypeEnum.wepon:
                            typeEnum = Bullet.TypeEnum.Sword;
                            break;
                        case ItemData.TypeEnum.armor:
                            typeEnum = Bullet.TypeEnum.Armor;
                            break;
                        case ItemData.TypeEnum.accessorie:
                            typeEnum = Bullet.TypeEnum.Accessorie;
                            break;
                    }

                    Color effectColor = ItemDataBase.data[itemList[equipSubweponID].itemDataBaseID].effectColor;
                    EffectManager.I.StartEffect(EffectManager.effectType.Slash1, Player.I.transform.position + Vector3.forward * 10f,
                        Vector3.one, Random.Range(0, 360), true);

                    BulletManager.I.SetBullet(typeEnum, Player.I.transform.position,
                        Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg,
                        Player.I.status.subAttack, motionEnum, speed, AttackStatus.OwnerEnum.PlayerBullet, magiLv, isHitWall,
                        effectColor, Player.I.status.subAbnormal, Player.I.status.subAbnormalTime);

                    itemList.Remove(itemList[equipSubweponID]);

                    equipSubweponID = -1;

                    m_subWeponWindow.SetActive(false);

                    break;
                }
            default:
                {
                    // Consumables: finds the first worn non-equipment item, makes it the selection
                    // for UseItem, and moves the sub-slot mark to another copy with the same
                    // database ID if there is one, so the slot stays filled.
                    yield return new WaitForSeconds(0f);
                    int itemID = -1;
                    for (int i = 0; i < itemList.Count; i++)
                    {
                        if (itemList[i].isEquip && ItemDataBase.data[itemList[i].itemDataBaseID].type != ItemData.TypeEnum.wepon
                            && itemList[i].isEquip && ItemDataBase.data[itemList[i].itemDataBaseID].type != ItemData.TypeEnum.armor
                            && ItemDataBase.data[itemList[i].itemDataBaseID].type != ItemData.TypeEnum.accessorie)
                        {
                            m_selectItemNum = i;
                            itemID = itemList[i].itemDataBaseID;
                            break;
                        }
                    }

                    equipSubweponID = -1;

                    //アイテムを消費したので同IDアイテムを補助武器欄に表示する
                    for (int i = 0; i < itemList.Count; i++)
                    {
                        if (itemList[i].itemDataBaseID == itemID && i != m_selectItemNum)
                        {
                            equipSubweponID = i;
                            itemList[i].isEquip = true;
                            itemList[i].isEquipSubwepon = true;
                            break;
                        }
                    }


                    // With no other copy the slot window is hidden; otherwise the slot is searched
                    // again.
                    if (equipSubweponID == -1)
                    {
                        m_subWeponWindow.SetActive(false);
                    }
                    else
                    {
                        FindEquipSubweponID();
                    }

                    // UseItem(true) keeps the bag closed and consumes the selected copy after the
                    // delay.
                    UseItem(true);
                    break;
                }
        }

        // Repositions the money window for the slot window's new visibility.
        CheckSubweponMoneyWindow();
        m_UseSubweponIEnumerator = null;
    }
    //アイテムを使用
    public void UseItem(bool _isSubWepon)
    {
        // Returns when the selection is past the end of the list.
        if (m_selectItemNum + 1 > itemList.Count)
        {
            return;
        }

        // Items the current character cannot use are refused with a message.
        if(!ItemDataBase.data[itemList[m_selectItemNum].itemDataBaseID].isUse[(int)GameManager.I.useChara])
        {

            string itemName = CheckItemName(m_selectItemNum, false);
            Message.I.StartMessage(string.Format(LocalizationManager.I.GetLocalizedString("NoUse"), itemName), false, false);
            return;
        }

        // A newer use replaces a pending one; the stopped coroutine never applies its effect.
        if (m_WaitItemEffectIEnumerator != null)
        {
            StopCoroutine(m_WaitItemEffectIEnumerator);
        }

        m_WaitItemEffectIEnumerator = WaitItemEffect(_isSubWepon);
        StartCoroutine(m_WaitItemEffectIEnumerator);
    }
    private IEnumerator WaitItemEffect(bool _isSubWepon)
    {
        // From the bag, the window closes first and the effect lands 1/3 s later.
        if(!_isSubWepon)
        {
            ToggleInventory();
            Player.I.statusUI.ChangeFace(StatusUI.FaceEnum.Attack);
        }
        yield return new WaitForSeconds(0.33333334f);
        // The handle is cleared before the effect is applied, so a sub-weapon use can start from
        // here on.
        m_WaitItemEffectIEnumerator = null;
        string text = null;
        //このアイテム名
        string itemName = CheckItemName(m_selectItemNum,false);
        //アイテムを消費したか
        bool isDisappear = true;

        // The ItemEffectUp level adds to a multiplier that starts at 1; level 3 gives 4.
        int itemEffect = 1 + Player.I.status.skillNum[(int)ItemData.Skill.ItemEffectUp];
        switch (ItemDataBase.data[itemList[m_selectItemNum].itemDataBaseID].itemKey)
        {
            //兵糧丸
            case "兵糧丸":
                // Heals floor(30% of max HP) × multiplier: 200 max HP at multiplier 2 heals 60 × 2
                // = 120. From multiplier 4 the full-heal line is shown.
                Player.I.UpdateHp(Mathf.FloorToInt(Player.I.status.HPMax * 0.3f) * itemEffect, true, false);
                if(itemEffect >= 4)
                {
                    text = string.Format(LocalizationManager.I.GetLocalizedString("UseKourai"), itemName);
                }
                else
                {
                    text = string.Format(LocalizationManager.I.GetLocalizedString("UseKizugusuri"), itemName,
                    StringWidthConverter.ConvertToFullWidth((30 * itemEffect / 10).ToString()));
                }
                Player.I.statusUI.UpdateHunger(30);
                break;

            //腐った握り飯
            case "腐った握り飯":
                // Poison lasts 60 × multiplier.
                StartCoroutine(Player.I.SetAbnormalCondition(AttackStatus.AbnormalEnum.Poison, 60 * itemEffect, false, false));
                text = string.Format(LocalizationManager.I.GetLocalizedString("UseDokuyaku"), itemName);
                Player.I.statusUI.UpdateHunger(30);
                break;

            case "寿司":
                // Heals to full and adds the player's bonus hunger points on top of 100.
                Player.I.UpdateHp(Player.I.status.HPMax, true, false);
                text = string.Format(LocalizationManager.I.GetLocalizedString("UseKourai"), itemName);
                Player.I.statusUI.UpdateHunger(Player.I.status.hungetPlusPoint + 100);
                break;

            //高麗人参
            case "高麗人参":
                // Cures poison when present, and otherwise reports no effect.
                if (Player.I.status.abnormalConditionTimer[(int)AttackStatus.AbnormalEnum.Poison] > 0)
                {
                    text = string.Format(LocalizationManager.I.GetLocalizedString("UseGedoku"), itemName);
                    Player.I.status.abnormalConditionTimer[(int)AttackStatus.AbnormalEnum.Poison] = 0;
                }
                else
                {
                    text = string.Format(LocalizationManager.I.GetLocalizedString("UseDrinkNoEffect"), itemName);
                }
                Player.I.statusUI.UpdateHunger(5);
                break;

            //てんぷら
            case "てんぷら":
                // The attack buff lasts 60 × multiplier and also raises the bonus hunger points by
                // 10.
                StartCoroutine(Player.I.SetAbnormalCondition(AttackStatus.AbnormalEnum.AttackUp, 60 * itemEffect, false, false));
                text = string.Format(LocalizationManager.I.GetLocalizedString("UseKyousou"), itemName);
                Player.I.status.hungetPlusPoint += 10;
                Player.I.statusUI.UpdateHunger(50);
                break;
            
            //飴
            case "飴":
                // The defence buff lasts 60 × multiplier.
                StartCoroutine(Player.I.SetAbnormalCondition(AttackStatus.AbnormalEnum.DefenceUp, 60 * itemEffect, false, false));
                text = string.Format(LocalizationManager.I.GetLocalizedString("UseKenrou"), itemName);
                Player.I.statusUI.UpdateHunger(10);
                break;

            //握り飯
            case "握り飯":
                // Heals half of max HP × multiplier; at multiplier 2 that reaches full HP and the
                // full-heal line is used.
                Player.I.UpdateHp(Mathf.FloorToInt(Player.I.status.HPMax / 2f) * itemEffect, true, false);
                if(itemEffect >= 2)
                {
                    text = string.Format(LocalizationManager.I.GetLocalizedString("UseKourai"), itemName);
                }
                else
                {
                    text = string.Format(LocalizationManager.I.GetLocalizedString("UseNigirimeshi"), itemName);
                }
                Player.I.statusUI.UpdateHunger(50);
                break;

            //火遁の巻物
            case "火遁の巻物":
                text = string.Format(LocalizationManager.I.GetLocalizedString("UseKaton"), itemName);
                // Five homing fire bullets at 30° to 150° in 30° steps, each with magic attack as
                // power.
                BulletManager.I.SetBullet(Bullet.TypeEnum.Fire, (Vector2)Player.I.transform.position, 60,
                    Player.I.status.magicAttack, Bullet.MotionEnum.Homing, 5, AttackStatus.OwnerEnum.PlayerBullet, 
                    0, false, new Color(0.5f, 0.5f, 0.5f, 1), AttackStatus.AbnormalEnum.Null, 0);
                BulletManager.I.SetBullet(Bullet.TypeEnum.Fire, (Vector2)Player.I.transform.position, 30,
                    Player.I.status.magicAttack, Bullet.MotionEnum.Homing, 5, AttackStatus.OwnerEnum.PlayerBullet, 
                    0, false, new Color(0.5f, 0.5f, 0.5f, 1), AttackStatus.AbnormalEnum.Null, 0);
                BulletManager.I.SetBullet(Bullet.TypeEnum.Fire, (Vector2)Player.I.transform.position, 90,
                    Player.I.status.magicAttack, Bullet.MotionEnum.Homing, 5, AttackStatus.OwnerEnum.PlayerBullet, 
                    0, false, new Color(0.5f, 0.5f, 0.5f, 1), AttackStatus.AbnormalEnum.Null, 0);
                BulletManager.I.SetBullet(Bullet.TypeEnum.Fire, (Vector2)Player.I.transform.position, 120,
                    Player.I.status.magicAttack, Bullet.MotionEnum.Homing, 5, AttackStatus.OwnerEnum.PlayerBullet, 
                    0, false, new Color(0.5f, 0.5f, 0.5f, 1), AttackStatus.AbnormalEnum.Null, 0);
                BulletManager.I.SetBullet(Bullet.TypeEnum.Fire, (Vector2)Player.I.transform.position, 150,
                    Player.I.status.magicAttack, Bullet.MotionEnum.Homing, 5, AttackStatus.OwnerEnum.PlayerBullet, 
                    0, false, new Color(0.5f, 0.5f, 0.5f, 1), AttackStatus.AbnormalEnum.Null, 0);
                break;

            //雷遁の巻物
            case "雷遁の巻物":
                text = string.Format(LocalizationManager.I.GetLocalizedString("UseRaijin"), itemName);
                Vector2 pos = (Vector2)Player.I.transform.position;

                // Hits every active enemy within 400 units for magic attack rounded to an integer,
                // each with a thunder effect.
                for (int i = 0; i < EnemyManager.I.enemyObj.Length; i++)
                {
                    if (EnemyManager.I.enemyObj[i].gameObject.activeSelf)
                    {
                        Vector2 EnemyPos = (Vector2)EnemyManager.I.enemyObj[i].transform.position;
                        if (Vector2.Distance(pos, EnemyPos) < 400)
                        {
                            EnemyManager.I.enemyObj[i].UpdateHP(-Mathf.RoundToInt(Player.I.status.magicAttack), Vector2.up);
                            EffectManager.I.StartEffect(EffectManager.effectType.Thunder, EnemyManager.I.enemyObj[i].transform.position - Vector3.forward * 10,
                                                        Vector3.one, 0, false);
                        }
                    }
                }
                break;

            //変わり身の巻物
            case "変わり身の巻物":
                text = string.Format(LocalizationManager.I.GetLocalizedString("UseKawarimi"), itemName);
                // Adds one extra life to the player.
                Player.I.status.extraLife++;
                break;

            //金縛りの巻物
            case "金縛りの巻物":
                text = string.Format(LocalizationManager.I.GetLocalizedString("UseKanasibari"), itemName);
                Vector2 pos1 = (Vector2)Player.I.transform.position;
                Vector2 EnemyPos1 = Vector2.zero;
                // Paralyses every active enemy within 400 units for 10.
                for (int i = 0; i < EnemyManager.I.enemyObj.Length; i++)
                {
                    if (EnemyManager.I.enemyObj[i].gameObject.activeSelf)
                    {
                        EnemyPos1 = (Vector2)EnemyManager.I.enemyObj[i].transform.position;
                        if (Vector2.Distance(pos1, EnemyPos1) < 400)
                        {
                            StartCoroutine(EnemyManager.I.enemyObj[i].SetAbnormalCondition(AttackStatus.AbnormalEnum.Paralysis, 10));
                            EffectManager.I.StartEffect(EffectManager.effectType.Ring, EnemyManager.I.enemyObj[i].transform.position - Vector3.forward * 10,
                                                        Vector3.one, 0, false);
                        }
                    }
                }
                break;

            //自縛の巻物
            case "自縛の巻物":
                text = string.Format(LocalizationManager.I.GetLocalizedString("UseJibaku"), itemName);
                EffectManager.I.StartEffect(EffectManager.effectType.Ring, Player.I.transform.position - Vector3.forward * 10,
                Vector3.one, 0, false);
                // Paralyses the player for 10.
                StartCoroutine(Player.I.SetAbnormalCondition(AttackStatus.AbnormalEnum.Paralysis, 10, false, false));
                break;

            //鑑定の巻物
            case "鑑定の巻物":
                text = string.Format(LocalizationManager.I.GetLocalizedString("UseKantei"), itemName);
                // Identifies the whole bag, including clearing the cover names of every held
                // database ID for the rest of the run.
                for (int i = 0; i < I.itemList.Count; i++)
                {
                    I.itemList[i].isJudgement = true;
                    I.itemList[i].isEasyJudgement = true;
                    I.m_unknownItemName[I.itemList[i].itemDataBaseID] = null;
                }
                break;

            //鷹見の巻物
            case "鷹見の巻物":
                text = string.Format(LocalizationManager.I.GetLocalizedString("UseTakami"), itemName);
                // Widens the minimap for 60.
                StartCoroutine(Player.I.SetAbnormalCondition(AttackStatus.AbnormalEnum.MiniMapWidthUp, 60, false, false));
                break;

            //厄祓いの巻物
            case "厄祓いの巻物":
                text = string.Format(LocalizationManager.I.GetLocalizedString("UseYakubarai"), itemName);
                // Removes the curse from every worn item.
                for (int i = 0; i < I.itemList.Count; i++)
                {
                    if (I.itemList[i].isEquip)
                    {
                        I.itemList[i].isCurse = false;
                    }
                }
                break;

            //mapの導きの巻物
            case "導きの巻物":
                // An exit position of zero is treated as having no exit, and the scroll reports no
                // effect.
                if (Maingame.I.m_exitPos == Vector2.zero)
                {
                    text = string.Format(LocalizationManager.I.GetLocalizedString("UseScrollNoEffect"), itemName);
                }
                else
                {
                    text = string.Format(LocalizationManager.I.GetLocalizedString("UseMitibiki"), itemName);
                    Maingame.I.m_exitGuide.Init(Maingame.I.m_exitPos,true);
                }
                break;

            //出現しない物が動かされたとき用（最初の_をつけて表示書換）
            case "_兵糧丸":
                // These entries skip the multiplier and apply fixed hunger amounts and effects.
                Player.I.statusUI.UpdateHunger(50);
                text = string.Format(LocalizationManager.I.GetLocalizedString("UseHyourou"), itemName);
                break;

            case "_握り飯":
                Player.I.statusUI.UpdateHunger(100);
                text = string.Format(LocalizationManager.I.GetLocalizedString("UseNigirimesi"), itemName);
                break;

            case "_寿司":
                Player.I.statusUI.UpdateHunger(Player.I.status.hungetPlusPoint + 100);
                text = string.Format(LocalizationManager.I.GetLocalizedString("UseSushi"), itemName);
                break;

            case "_てんぷら":
                Player.I.status.hungetPlusPoint += 10;
                Player.I.statusUI.UpdateHunger(50);
                text = string.Format(LocalizationManager.I.GetLocalizedString("UseTenpura"), itemName);
                break;

            case "_腐った握り飯":
                Player.I.statusUI.UpdateHunger(30);
                StartCoroutine(Player.I.SetAbnormalCondition(AttackStatus.AbnormalEnum.Poison, 60, false, false));
                text = string.Format(LocalizationManager.I.GetLocalizedString("UseKusattaNigirimesi"), itemName);
                break;

            case "_飴":
                Player.I.statusUI.UpdateHunger(20);
                StartCoroutine(Player.I.SetAbnormalCondition(AttackStatus.AbnormalEnum.HPHealUp, 120, false, false));
                text = string.Format(LocalizationManager.I.GetLocalizedString("UseAme"), itemName);
                break;

            case "扉の鍵":
                text = string.Format(LocalizationManager.I.GetLocalizedString("UseDoorKey"), itemName);
                // Door and box keys end the coroutine here, so no effect, message or removal
                // happens.
                yield break;

            case "箱の鍵":
                text = string.Format(LocalizationManager.I.GetLocalizedString("UseBoxKey"), itemName);
                yield break;
        }

        //消費したときの演出
        EffectManager.I.StartEffect(EffectManager.effectType.UseItem, Player.I.transform.position - Vector3.forward * 10,
                    Vector3.one, 0, false, Player.I.transform);

        // The effect message appears before any naming message below.
        Message.I.StartMessage(text, false, false);



        // If the used item still had a cover name, the hidden name is captured first. The cover is
        // then cleared for that database ID, which identifies every copy, and both names are
        // announced.
        string unknownItemName = null;
        //未鑑定なら無くなる前に名前を確保
        if (m_unknownItemName[itemList[m_selectItemNum].itemDataBaseID] != null)
        {
            unknownItemName = CheckItemName(m_selectItemNum,false);
            m_unknownItemName[itemList[m_selectItemNum].itemDataBaseID] = null;
            itemName = CheckItemName(m_selectItemNum,false);
            Message.I.StartMessage(string.Format(LocalizationManager.I.GetLocalizedString("ItemConfirm"), unknownItemName, itemName), false, false);
        }

        // Plays the use sound for scrolls, herbs, food and sub-weapons; other types stay silent.
        switch (ItemDataBase.data[itemList[m_selectItemNum].itemDataBaseID].type)
        {
            case ItemData.TypeEnum.scroll:
                SoundManager.I.PlaySE(SELabel.useScroll, 1.0f);
                break;

            case ItemData.TypeEnum.herb:
            case ItemData.TypeEnum.food:
                SoundManager.I.PlaySE(SELabel.useHerb, 1.0f);
                break;

            case ItemData.TypeEnum.subWepon:
                SoundManager.I.PlaySE(SELabel.useSubWepon, 1.0f);
                break;
        }



        //消費したら消える
        if (isDisappear)
        {
            // The used item is removed by index, so m_selectItemNum must still point at it; the
            // sub-weapon path arranges this by setting the index before UseItem.
            itemList.Remove(itemList[m_selectItemNum]);
            m_selectItemNum--;
            if (m_selectItemNum < 0)
            {
                m_selectItemNum = 0;
            }
            UpdateItemNumText();
        }
        // The used item may have been in the sub slot, so the slot is searched again.
        FindEquipSubweponID();
    }

    //アイテムナンバーからアイテム名を所得
    public string CheckItemName(int _itemListIndex, bool _isList, ItemStatus _item=null)
    {
        // Looks up itemList[_itemListIndex] unless an item is passed, in which case the index is
        // ignored and callers pass 0.
        if(_item == null)
        {
            _item = itemList[_itemListIndex];
        }

        string unknownItemName = null;
        //アイテム名
        string itemName = LocalizationManager.I.GetLocalizedString(ItemDataBase.data[_item.itemDataBaseID].itemKey);

        // Returns a rich-text name chosen by type.
        switch (ItemDataBase.data[_item.itemDataBaseID].type)
        {
            case ItemData.TypeEnum.wepon:
            case ItemData.TypeEnum.armor:
                // Identified weapons and armor show a level tag: +3 as " +３" in FF0548, -2 as "
                // -２" in 00FFFF, and nothing at 0. Cursed names are purple.
                if (_item.isJudgement)
                {
                    string lvText = null;
                    if (_item.lv != 0)
                    {
                        if (_item.lv > 0)
                        {
                            lvText = " <color=#"
                                + "FF0548" + "FF"
                                + ">+" + StringWidthConverter.ConvertToFullWidth(_item.lv.ToString())
                                + "</color>";
                        }
                        else
                        {
                            lvText = " <color=#"
                                + "00FFFF" + "FF"
                                + ">-" + StringWidthConverter.ConvertToFullWidth(Mathf.Abs(_item.lv).ToString())
                                + "</color>";
                        }
                    }
                    if (_item.isCurse)
                    {
                        return "<color=purple>" + itemName + "</color>" + lvText;
                    }
                    return itemName + lvText;
                }
                else
                {
                    // Unidentified weapons and armor: purple when a curse is lightly known, yellow
                    // when lightly identified, orange otherwise, with no level tag.
                    if (_item.isCurse && _item.isEasyJudgement)
                    {
                        return "<color=purple>" + itemName + "</color>";
                    }
                    else if (_item.isEasyJudgement)
                    {
                        return "<color=yellow>" + itemName + "</color>";
                    }
                    return "<color=orange>" + itemName + "</color>";
                }

            case ItemData.TypeEnum.accessorie:
                // Accessory display name: a player-given name, when set, shows as the ShortSoul
                // prefix followed by the raw text; otherwise the cover key is localized.
                if (m_unknownItemTempName[_item.itemDataBaseID] == null)
                {
                    if (m_unknownItemName[_item.itemDataBaseID] != null)
                    {
                        unknownItemName = LocalizationManager.I.GetLocalizedString(m_unknownItemName[_item.itemDataBaseID]);
                    }
                }
                else
                {
                    unknownItemName = LocalizationManager.I.GetLocalizedString("ShortSoul");
                    if (m_unknownItemName[_item.itemDataBaseID] != null)
                    {
                        unknownItemName += m_unknownItemTempName[_item.itemDataBaseID];
                    }
                }
                // Known accessories: purple if cursed and lightly identified, plain if lightly
                // identified, orange otherwise.
                if (m_unknownItemName[_item.itemDataBaseID] == null)
                {
                    if (_item.isCurse && _item.isEasyJudgement)
                    {
                        return "<color=purple>" + itemName + "</color>";
                    }
                    else if(_item.isEasyJudgement)
                    {
                        return itemName;
                    }
                    return "<color=orange>" + itemName + "</color>";
                }
                else
                {
                    // Hidden accessories use the same colours with the cover or player name.
                    if (_item.isCurse && _item.isEasyJudgement)
                    {
                        return "<color=purple>" + unknownItemName + "</color>";
                    }
                    else if (_item.isEasyJudgement)
                    {
                        return "<color=yellow>" + unknownItemName + "</color>";
                    }
                    return "<color=orange>" + unknownItemName + "</color>";
                }

            case ItemData.TypeEnum.subWepon:
                // The list form adds the count: 苦無 with 20 uses shows " x ２０" after the name.
                if (_isList)
                {
                    return (itemName + " x " + StringWidthConverter.ConvertToFullWidth(_item.useNum.ToString()));
                }
                else
                {
                    return (itemName);
                }


            // Other types: the short type prefix is used only with a player-given name, as in
            // ShortScroll followed by the entered text; otherwise the cover key is localized.
            // Identified items show their real name uncoloured and hidden ones show in orange.
            default:
                string nameText = "";
                switch (ItemDataBase.data[_item.itemDataBaseID].type)
                {
                    case ItemData.TypeEnum.scroll:
                        nameText = LocalizationManager.I.GetLocalizedString("ShortScroll");
                        break;

                    case ItemData.TypeEnum.herb:
                        nameText = LocalizationManager.I.GetLocalizedString("ShortHerb");
                        break;

                    case ItemData.TypeEnum.food:
                        nameText = LocalizationManager.I.GetLocalizedString("ShortFood");
                        break;

                    case ItemData.TypeEnum.stick:
                        nameText = LocalizationManager.I.GetLocalizedString("ShortStick");
                        break;
                }

                if (m_unknownItemTempName[_item.itemDataBaseID] == null)
                {
                    if (m_unknownItemName[_item.itemDataBaseID] != null)
                    {
                        unknownItemName = LocalizationManager.I.GetLocalizedString(m_unknownItemName[_item.itemDataBaseID]);
                    }
                }
                else
                {
                    unknownItemName = nameText;
                    if (m_unknownItemName[_item.itemDataBaseID] != null)
                    {
                        unknownItemName +=  m_unknownItemTempName[_item.itemDataBaseID];
                    }
                }
                if (m_unknownItemName[_item.itemDataBaseID] == null)
                {
                    return itemName;
                }
                else
                {
                    return "<color=orange>" + unknownItemName + "</color>";
                }
        }
    }

    public void CheckSubweponMoneyWindow()
    {
        // Moves the money window up to y = -114 while the sub-slot window is showing and back to
        // -129 when it is not; call it after either window changes.
        if (m_subWeponWindow.activeSelf)
        {
            m_moneyWindow.transform.localPosition = new Vector3(117, -114, 0);
        }
        else
        {
            m_moneyWindow.transform.localPosition = new Vector3(117, -129, 0);
        }
    }
}
