/*
 * Reads gamepad input once per frame and routes it by the current screen from GameManager, and by
 * the sub-state of Maingame or MainMenu, to the matching UI or gameplay singleton. Every frame it
 * also keeps a valid EventSystem selection: when nothing is selected it selects that screen's
 * default button, and on screen, state or window changes it clears the selection so the new
 * default gets picked. Stick navigation through lists shares one repeat timer and counter across
 * all screens, and the timer only counts down at the end of a frame that reaches it.
 * IsPushJumpButton gives other code a held-jump check that works with both mouse and gamepad
 * input.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class JoyStickInput : MonoBehaviour
{
    /// <summary>
    /// Static handle to the instance, set in Awake. Other code and this class itself reach the live
    /// stick vector through it.
    /// </summary>
    static public JoyStickInput I;

    /// <summary>
    /// Raw left-stick axes ("L_Stick_H"/"L_Stick_V") from the current frame, not normalized. Jump
    /// and UseSubWepon take it as their direction. It is not updated while mouse input is active or
    /// a screen change is running.
    /// </summary>
    public Vector2 joyStickVector;

    /// <summary>
    /// Seconds until the held stick may step again. A new step is only allowed while it is below
    /// zero. It is set to -1 when the stick is neutral so that the next push acts on its first
    /// frame.
    /// </summary>
    private float m_stickRepeatTimer = 0f;
    /// <summary>
    /// Counts steps taken during one continuous stick hold. At 0 the longer first delay is used and
    /// after that the shorter repeat delay. It is reset to 0 when the stick returns to neutral.
    /// </summary>
    private int m_stickRepeatCount = 0;

    //遷移したスクリーン内での最後に呼ばれたオブジェクトを記録して、
    //それを再度変更せずにスクリーン遷移したときに、フォーカスがあたっていなかったバグを防ぐ
    private GameManager.ScreenEnum m_oldscreen;
    /// <summary>
    /// Last seen Maingame state, used to clear the selection when the state changes. It starts as
    /// GameOver, so the first main-game frame in any other state also clears the selection.
    /// </summary>
    private Maingame.StateEnum m_oldMaingameState;

    //インベントリの確認ウィンドウの表示を記録し、変更があった時、初期ポイントをNullにする
    private bool m_oldActiveConfirmWindow;

    /// <summary>
    /// Sets up the singleton. Starting m_oldscreen at Null means the first Update sees a screen
    /// change and clears any selection left from the editor or the scene.
    /// </summary>
    private void Awake()
    {
        I = this;
        m_oldscreen = GameManager.ScreenEnum.Null;
        m_oldMaingameState = Maingame.StateEnum.GameOver;
        m_oldActiveConfirmWindow = false;
    }

   /// <summary>
   /// Order matters here. Screen-change detection runs before the mouse/transition early return, so
   /// a screen switch clears the selection even in mouse mode. Any early return skips the
   /// repeat-timer countdown at the end of the method.
   /// </summary>
   void Update()
    {
        // On a new screen it resets the confirm-window flag and deselects, so the default-button
        // logic below picks that screen's own button instead of keeping an object from the old
        // screen.
        if(m_oldscreen != GameManager.I.screenState)
        {
            m_oldscreen = GameManager.I.screenState;
            m_oldActiveConfirmWindow = false;
            EventSystem.current.SetSelectedGameObject(null);
        }

        // Mouse mode and screen transitions skip all gamepad handling, including the stick vector
        // update and the repeat-timer countdown.
        if(GameManager.ISMOUSEINPUT || GameManager.I.isChangeScreen) return;

        // An object that was selected and then hidden would block the "nothing selected" checks
        // below. Clearing it lets the current screen's default button be selected instead.
        if(EventSystem.current.currentSelectedGameObject != null && !EventSystem.current.currentSelectedGameObject.activeSelf)
        {
            EventSystem.current.SetSelectedGameObject(null);
        }

        //スティックの方向を正規化しVector値で収集
        float x = Input.GetAxis("L_Stick_H");
        // These are different axes from the "Horizontal"/"Vertical" axes that drive list
        // navigation further down.
        float y = Input.GetAxis("L_Stick_V");
        joyStickVector = new Vector2(x, y);

        //チュートリアル
        if(Tutorial.I.isTutorial)
        {
            //スタートボタンでチュートリアル終了
            if (Input.GetKeyDown("joystick button 6"))
            {
                Tutorial.I.EndTutorial();
                return;
            }
        }

        // Each branch follows one pattern: if nothing is selected, select the default button for
        // whatever window is open, then handle screen-specific buttons. A window that is open,
        // such as a confirmation dialog, takes priority over the base screen's default.
        switch (GameManager.I.screenState)
        {
            // The open confirmation window gets its No button as the default, otherwise the start
            // button is used, so a stray confirm press does not accept the dialog.
            case GameManager.ScreenEnum.Title:   //タイトル画面
                if(Title.I.m_confumeWindow.activeSelf)
                {
                    if(EventSystem.current.currentSelectedGameObject == null)
                    {
                        EventSystem.current.SetSelectedGameObject(null);
                        Title.I.m_confumeNoButton.Select();
                    }
                }
                else
                {
                    if(EventSystem.current.currentSelectedGameObject == null)
                    {
                        EventSystem.current.SetSelectedGameObject(null);
                        Title.I.m_startButton.Select();
                    }
                }
                
                // A on the title screen clears the selection after the default was set this frame.
                // The null check on the next frame then selects the default button again.
                if (Input.GetKeyDown("joystick button 0"))
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }
                
                break;

            case GameManager.ScreenEnum.MainMenu:   //メインメニュー画面
                UpdateMainMenu();
                break;

            case GameManager.ScreenEnum.Maingame:   //メインゲーム画面
            case GameManager.ScreenEnum.MaingameContinue: 
            case GameManager.ScreenEnum.TutorialMaingame:
            case GameManager.ScreenEnum.EnemyInfinity:
            case GameManager.ScreenEnum.RiseInfinity:
            case GameManager.ScreenEnum.SideInfinity:
            case GameManager.ScreenEnum.DownInfinity:

            
                // Opening or closing the inventory confirmation window clears the selection once,
                // so the inventory logic selects the button that fits the new window state.
                if(m_oldActiveConfirmWindow != Inventory.I.m_confirmWindow.activeSelf)
                {
                    m_oldActiveConfirmWindow = Inventory.I.m_confirmWindow.activeSelf;
                    EventSystem.current.SetSelectedGameObject(null);
                }

                //ステート変更時
                if(m_oldMaingameState != Maingame.I.state)
                {
                    // A state change, for example Game to Pause, deselects once so that the new
                    // state's branch below selects its own default button.
                    m_oldMaingameState = Maingame.I.state;
                    EventSystem.current.SetSelectedGameObject(null);
                }
                
                // Game and JumpWait share the gameplay button handling. The charge jump itself
                // also requires the state to be exactly Game.
                switch(Maingame.I.state)
                {
                    //ゲーム中
                    case Maingame.StateEnum.Game:
                    // JumpWait still allows the sub-weapon, inventory, pause, weapon-switch and
                    // minimap buttons. Only the charge jump below checks for Game.
                    case Maingame.StateEnum.JumpWait:

                        //タメジャンプ
                        if (Input.GetKey("joystick button 0") && Maingame.I.state == Maingame.StateEnum.Game && Player.I.status.jumpNum > 0)
                        {
                            // GetKey is true on every held frame, so while jumps remain this block
                            // runs each held frame. It resets m_tameTimer and stores and starts a
                            // new StartTame coroutine. The immediate Jump call is skipped when
                            // ISJUMPWAIT is set.
                            if (!GameManager.ISJUMPWAIT)
                            {
                                Player.I.Jump(I.joyStickVector, 1f, false, 0f);
                            }

                            Player.I.m_tameTimer = 0f;
                            Maingame.I.startTameIEnumerator = Maingame.I.StartTame();
                            StartCoroutine(Maingame.I.startTameIEnumerator);
                        }

                        //サブウェポン使用
                        if (Input.GetKeyDown("joystick button 1"))
                        {
                            // Equipped IDs at or above 9999 are not looked up in itemList. They
                            // fire only when the stick is tilted past 0.2 magnitude, using the
                            // stick as the direction.
                            if (Inventory.I.equipSubweponID >= 9999)
                            {
                                if(Mathf.Abs(JoyStickInput.I.joyStickVector.magnitude) > 0.2)
                                {
                                    Inventory.I.UseSubWepon(JoyStickInput.I.joyStickVector);
                                }
                            }
                            else
                            {
                                // Looks up the equipped entry's database type. Wepon, armor,
                                // accessorie and subWepon types need a stick tilt above 0.2 and
                                // aim along the stick. Every other type fires straight up whatever
                                // the stick does.
                                switch(ItemDataBase.data[Inventory.I.itemList[Inventory.I.equipSubweponID].itemDataBaseID].type)
                                {
                                    case ItemData.TypeEnum.wepon:
                                    case ItemData.TypeEnum.armor:
                                    case ItemData.TypeEnum.accessorie:
                                    case ItemData.TypeEnum.subWepon:
                                        if(Mathf.Abs(JoyStickInput.I.joyStickVector.magnitude) > 0.2)
                                        {
                                            Inventory.I.UseSubWepon(JoyStickInput.I.joyStickVector);
                                        }
                                    break;

                                    default:
                                    Inventory.I.UseSubWepon(Vector2.up);
                                    break;
                                }
                            }
                        }
                        
                        //インベントリ
                        if (Input.GetKeyDown("joystick button 7"))
                        {
                            // Opening the inventory immediately selects its left button, so
                            // gamepad navigation has a starting point without waiting for the next
                            // frame's default logic.
                            Inventory.I.ToggleInventory();

                            EventSystem.current.SetSelectedGameObject(null);
                            Inventory.I.m_leftButton.GetComponent<Button>().Select();
                        }

                        //メニュー
                        if(Input.GetKeyDown("joystick button 6"))
                        {
                            // The same Pause call is made from the Pause state further down to
                            // resume. Clearing the selection lets the pause branch select the
                            // resume button on the next frame.
                            Maingame.I.Pause();

                            EventSystem.current.SetSelectedGameObject(null);
                        }

                        //サブウェポン切り替え
                        if(Input.GetKeyDown("joystick button 4"))
                        {
                            // Button 4 and button 5 cycle the sub-weapon in opposite directions
                            // (false and true). Each press deselects so the HUD does not keep a
                            // stale UI focus.
                            Inventory.I.TurnSubWepon(false);

                            EventSystem.current.SetSelectedGameObject(null);
                        }

                        if(Input.GetKeyDown("joystick button 5"))
                        {
                            Inventory.I.TurnSubWepon(true);

                            EventSystem.current.SetSelectedGameObject(null);
                        }

                        //ミニマップ拡大縮小
                        if(Input.GetKeyDown("joystick button 3"))
                        {
                            // The minimap toggle does not touch the selection.
                            MiniMap.I.ChangeSize();
                        }

                    break;



                    // The inventory opened during gameplay uses the same handler as the
                    // inventory-style main-menu screens.
                    case Maingame.StateEnum.Inventory:   //インベントリ

                        UpdateInventory();

                        break;



                    case Maingame.StateEnum.ConfirmNextFloor:   //確認ウィンドウ

                        // The next-floor confirmation defaults to No, so a confirm press straight
                        // after arrival does not advance.
                        if(EventSystem.current.currentSelectedGameObject == null)
                        {
                            EventSystem.current.SetSelectedGameObject(null);
                            Maingame.I.m_nextFloorWindowNoButton.Select();
                        }
                        
                        break;



                    case Maingame.StateEnum.Loading:    //フロア遷移中

                        // During loading a default button is selected only while the floor-number
                        // panel is showing. Otherwise nothing gets focus.
                        if(Maingame.I.m_floorNumNull.activeSelf)
                        {
                            if(EventSystem.current.currentSelectedGameObject == null)
                            {
                                EventSystem.current.SetSelectedGameObject(null);
                                Maingame.I.m_floorNumNextButton.Select();
                            }
                        }
                        
                        break;



                    case Maingame.StateEnum.Pause:  //ポーズ中

                        // The default is chosen only when nothing is selected. The end-game
                        // confirm window takes its No button, the status view is handled inline,
                        // and otherwise Resume is selected.
                        if(EventSystem.current.currentSelectedGameObject == null)
                        {
                            EventSystem.current.SetSelectedGameObject(null);
                            if(Maingame.I.m_pauseEndConfumeWindow.activeSelf)
                            {
                                Maingame.I.m_pauseConfirmNoButton.Select();
                            }
                            else if(CheckStatus.I.gameObject.activeSelf)
                            {
                                // These back and page inputs for the status view are only read on
                                // frames where nothing is selected and the end-game confirm window
                                // is closed.
                                if(Input.GetKeyDown("joystick button 1"))
                                {
                                    EventSystem.current.SetSelectedGameObject(null);
                                    CheckStatus.I.PushBackButton();
                                }

                                if(Input.GetKeyDown("joystick button 4"))
                                {
                                    CheckStatus.I.ChangePage(-1);
                                }

                                if(Input.GetKeyDown("joystick button 5"))
                                {
                                    CheckStatus.I.ChangePage(1);
                                }
                            }
                            else
                            {
                                // Resume is the fallback focus for the plain pause menu.
                                Maingame.I.m_pauseResumeButton.Select();
                            }
                        }

                        //Pauseボタンでポーズ解除
                        if(Input.GetKeyDown("joystick button 6"))
                        {
                            Maingame.I.Pause();

                            EventSystem.current.SetSelectedGameObject(null);
                        }

                        //Aボタンでディフォルトポイント消去
                        if (Input.GetKeyDown("joystick button 0"))
                        {
                            EventSystem.current.SetSelectedGameObject(null);
                        }

                        break;



                    // The retry button is selected only once the game-over effect object is
                    // active, so focus waits for the effect to show.
                    case Maingame.StateEnum.GameOver:    //ゲームオーバー演出中
                        if(EventSystem.current.currentSelectedGameObject == null)
                        {
                            if(Maingame.I.m_gameOverEffect.activeSelf)
                            {
                                EventSystem.current.SetSelectedGameObject(null);
                                Maingame.I.m_gameoverRetryButton.Select();
                            }
                        }
                        break;
                }

                break;
        
            
            case GameManager.ScreenEnum.Settings:   //環境設定画面
                // The delete-save window has priority. It defaults to Cancel, and Start, A or B
                // all close it through EndDelete.
                if(Settings.I.deleteWindow.activeSelf)
                {
                    if(EventSystem.current.currentSelectedGameObject == null)
                    {
                        EventSystem.current.SetSelectedGameObject(null);
                        Settings.I.deleteCancelButton.Select();
                    }

                    //スタートボタンでセーブデータ消去のウィンドウを閉じる
                    if (Input.GetKeyDown("joystick button 6") || Input.GetKeyDown("joystick button 0") || Input.GetKeyDown("joystick button 1"))
                    {
                        // Closing with A or B goes through EndDelete here, in addition to whatever
                        // the selected button does on submit.
                        Settings.I.EndDelete();
                    }
                }
                else
                {
                    if(EventSystem.current.currentSelectedGameObject == null)
                    {
                        EventSystem.current.SetSelectedGameObject(null);
                        Settings.I.setButton.Select();
                    }

                    //スタートボタンでメニュー画面に戻る
                    if (Input.GetKeyDown("joystick button 6"))
                    {
                        EventSystem.current.SetSelectedGameObject(null);

                        // A sound effect plays before leaving settings, as on the other
                        // Start-to-go-back paths that call SoundManager.
                        SoundManager.I.PlaySE(SELabel.push, 1f);

                        Settings.I.EndSettings();
                    }
                }
                break;
        
            
            case GameManager.ScreenEnum.StageSelect:    //ステージセレクト画面
                // StageSelect's start button is the only default focus here. Left and right are
                // handled through the stick below rather than through UI navigation.
                if(EventSystem.current.currentSelectedGameObject == null)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                    StageSelect.I.m_startButton.GetComponent<Button>().Select();
                }

                //スタートボタンでメニュー画面に戻る
                if (Input.GetKeyDown("joystick button 6"))
                {
                    EventSystem.current.SetSelectedGameObject(null);

                    SoundManager.I.PlaySE(SELabel.push, 1f);

                    // Returns to the main menu. The 0.05 argument is passed to ScreenChange as is.
                    GameManager.I.ScreenChange(GameManager.ScreenEnum.MainMenu, false, 0.05f);
                }

                //左スティックの入力値が一定以上以上で次へ、以下で前へ
                //プレイヤーのスティックの値を反映。ただし更新タイミングは固定で、スティックの入力の反応を少し遅らせることで左スティックの入力値がVectorの上限値まで上昇していなくても、ページが移動し続けるのを防ぐ
                if(Input.GetAxis("Horizontal") > 0.2 && m_stickRepeatTimer < 0f)
                {
                    // Repeat timing example, at 60 fps with the stick held right: the first frame
                    // steps and sets 0.2 s. After about 0.2 s the timer drops below 0 and it steps
                    // again with 0.1 s. Steps therefore happen at roughly 0, 0.2, 0.3, 0.4 s and
                    // so on. The countdown uses unscaledDeltaTime at the end of Update, so it
                    // keeps running when the game's timeScale is changed.
                    if(m_stickRepeatCount == 0)
                    {
                        m_stickRepeatTimer = 0.2f;
                    }
                    else
                    {
                        m_stickRepeatTimer = 0.1f;
                    }
                    
                    StageSelect.I.PushRight();
                    m_stickRepeatCount++;
                }

                if(Input.GetAxis("Horizontal") < -0.2 && m_stickRepeatTimer < 0f)
                {
                    if(m_stickRepeatCount == 0)
                    {
                        m_stickRepeatTimer = 0.2f;
                    }
                    else
                    {
                        m_stickRepeatTimer = 0.1f;
                    }
                    
                    StageSelect.I.PushLeft();
                    m_stickRepeatCount++;
                }

                //スティックがニュートラルならリセット
                if(Mathf.Abs(Input.GetAxis("Horizontal")) < 0.2)
                {
                    // Any tilt below 0.2 counts as neutral. This rearms an immediate step and
                    // restores the longer first delay for the next hold.
                    m_stickRepeatTimer = -1f;
                    m_stickRepeatCount = 0;
                }

            break;
        }
        
        // The single countdown for every stick-repeat branch. It is reached only when Update does
        // not return early, and it runs once per frame whichever screen did the navigation.
        m_stickRepeatTimer -= Time.unscaledDeltaTime;
    }

    /// <summary>
    /// Reports a held jump input rather than a fresh press. It reads the left mouse button in mouse
    /// mode and joystick button 0 otherwise, and it does not consult the current screen.
    /// </summary>
    public bool IsPushJumpButton()
    {
        if(GameManager.ISMOUSEINPUT)
        {
            if(Input.GetMouseButton(0))
            {
                return true;
            }
        }
        else
        {
            if(Input.GetKey("joystick button 0"))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Shared inventory handler for gameplay and the main-menu shop and base screens.
    /// m_selectItemNum -1 means focus is on the sort button above the list, and 0 to
    /// itemList.Count-1 are list rows. The list rows are driven by index here, not by EventSystem
    /// navigation.
    /// </summary>
    private void UpdateInventory()   //インベントリ
    {
        //インベントリを閉じる
        if (Input.GetKeyDown("joystick button 7") || Input.GetKeyDown("joystick button 6"))
        {
            // Start or Menu closes the inventory, but the rest of this method still runs on this
            // frame.
            Inventory.I.ToggleInventory();
        }

        // The name window, then the confirm window, take focus before the list. Each defaults to
        // its OK or No button. List navigation is handled only when neither is open.
        if(Inventory.I.m_nameWindow.activeSelf)
        {
            if(EventSystem.current.currentSelectedGameObject == null)
            {
                EventSystem.current.SetSelectedGameObject(null);
                Inventory.I.m_nameWindowOkButton.Select();
            }
        }
        else if(Inventory.I.m_confirmWindow.activeSelf)
        {

            if(EventSystem.current.currentSelectedGameObject == null)
            {
                EventSystem.current.SetSelectedGameObject(null);
                Inventory.I.m_confirmNoButton.Select();
            }
        }
        else
        {
            //ギルド
            GameManager.ScreenEnum guild = GameManager.I.screenState;
            // In the main menu the first active send button is the default. In gameplay screens
            // the left button is.
            if(guild == GameManager.ScreenEnum.MainMenu)
            {
                //未選択なら
                if(EventSystem.current.currentSelectedGameObject == null)
                {
                    EventSystem.current.SetSelectedGameObject(null);

                    // The buttons are scanned in array order and the first active one is selected.
                    // If none is active, nothing is selected.
                    for(int i = 0; i < Inventory.I.m_sendButton.Length; i++)
                    {
                        if (Inventory.I.m_sendButton[i].activeSelf)
                        {
                            Inventory.I.m_sendButton[i].GetComponent<Button>().Select();
                            break;
                        }
                    }
                }
            }
            //switchを無視して左ボタンを選択
            else
            {
                //未選択なら
                if(EventSystem.current.currentSelectedGameObject == null)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                    Inventory.I.m_leftButton.GetComponent<Button>().Select();
                }
            }

            //スティックの上下でオブジェクトを選択(リストオブジェクトに当たり判定がないので、可変ページ数プレイヤーのリストに当たり判定あっても縦スティック入力でオブジェクトが選択されない恐れ有り)
            if(Input.GetAxis("Vertical") > 0.2 && Inventory.I.m_selectItemNum >= 0 && m_stickRepeatTimer < 0f)
            {
                // Moving up requires the index to be at least 0, so from the sort button (-1) up
                // does nothing.
                Inventory.I.m_selectItemNum--;


                // Stepping above row 0 moves focus to the sort button and hides the cursor and
                // detail window. If there is no sort button, the index is set back to 0 and the
                // method returns. That return skips the A-button clear and the end-of-Update timer
                // countdown on this frame.
                if(Inventory.I.m_selectItemNum == -1)
                {
                    if(Inventory.I.m_sortButton.activeSelf)
                    {
                        Inventory.I.m_InventoryListCursor.gameObject.SetActive(false);
                        Inventory.I.m_detailWindow.SetActive(false);
                        Inventory.I.m_sortButton.GetComponent<Button>().Select();
                    }
                    else
                    {
                        Inventory.I.m_selectItemNum = 0;
                        return;
                    }
                }
                else
                {
                    Inventory.I.m_InventoryListCursor.gameObject.SetActive(true);
                    Inventory.I.m_detailWindow.SetActive(true);
                    Inventory.I.m_InventoryListText[Inventory.I.m_selectItemNum].SelectItem(true);

                    // Scroll clamp for rows 30 units tall: for row 3, any parent y above 90 is
                    // pulled down to 90 so the row stays at the top edge.
                    if(Inventory.I.m_InventoryListTextParent.localPosition.y > Inventory.I.m_selectItemNum * 30)
                    {
                        Inventory.I.m_InventoryListTextParent.localPosition = new Vector3(0, Inventory.I.m_selectItemNum * 30, 0f);
                    }

                    // The repeat timer is armed only when the selection actually moved. Pressing
                    // up at the top does not delay the next input.
                    if(m_stickRepeatCount == 0)
                    {
                        m_stickRepeatTimer = 0.2f;
                    }
                    else
                    {
                        m_stickRepeatTimer = 0.1f;
                    }

                    m_stickRepeatCount++;
                }
            }
            else if(Input.GetAxis("Vertical") < -0.2 && Inventory.I.m_selectItemNum < Inventory.I.itemList.Count - 1 && m_stickRepeatTimer < 0f)
            {
                // Coming down from the sort button clears its EventSystem selection before row 0
                // is highlighted, so both do not look focused. The upper bound Count-1 stops the
                // index at the last item.
                if(Inventory.I.m_selectItemNum == -1)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }
                
                Inventory.I.m_selectItemNum++;

                Inventory.I.m_InventoryListCursor.gameObject.SetActive(true);
                Inventory.I.m_detailWindow.SetActive(true);
                Inventory.I.m_InventoryListText[Inventory.I.m_selectItemNum].SelectItem(true);

                //プレイヤーのリストと当たり判定がないので、無理やりめくらめっぽう反映
                if(Inventory.I.m_InventoryListTextParent.localPosition.y < Inventory.I.m_selectItemNum * 30 - 170)
                {
                    // Bottom scroll clamp: for row 10, the parent y is raised to at least
                    // 10*30-170 = 130, which keeps the selected row inside the roughly 170-unit
                    // visible area.
                    Inventory.I.m_InventoryListTextParent.localPosition = new Vector3(0, Inventory.I.m_selectItemNum * 30 - 170, 0f);
                }

                if(m_stickRepeatCount == 0)
                {
                    m_stickRepeatTimer = 0.2f;
                }
                else
                {
                    m_stickRepeatTimer = 0.1f;
                }

                m_stickRepeatCount++;
            }

            // Horizontal pushes take no list action here. They only arm the shared timer, so a
            // sideways push also delays the next vertical step.
            if(Input.GetAxis("Horizontal") > 0.2 && m_stickRepeatTimer < 0f)
            {
                if(m_stickRepeatCount == 0)
                {
                    m_stickRepeatTimer = 0.2f;
                }
                else
                {
                    m_stickRepeatTimer = 0.1f;
                }
                
                m_stickRepeatCount++;
            }

            if(Input.GetAxis("Horizontal") < -0.2 && m_stickRepeatTimer < 0f)
            {
                if(m_stickRepeatCount == 0)
                {
                    m_stickRepeatTimer = 0.2f;
                }
                else
                {
                    m_stickRepeatTimer = 0.1f;
                }
                
                m_stickRepeatCount++;
            }

            // Both axes must be neutral to reset the repeat state, because vertical and horizontal
            // share one timer.
            if(Mathf.Abs(Input.GetAxis("Horizontal")) < 0.2 && Mathf.Abs(Input.GetAxis("Vertical")) < 0.2)
            {
                m_stickRepeatTimer = -1f;
                m_stickRepeatCount = 0;
            }

        }
        
        //Aボタンでディフォルトポイント消去
        if (Input.GetKeyDown("joystick button 0"))
        {
            // A clears the selection at the end of the handler, and the default-selection logic
            // above picks a button again on the next frame.
            EventSystem.current.SetSelectedGameObject(null);
        }
    }


    //メインメニュー画面
    private void UpdateMainMenu()
    {
        // Dispatches on MainMenu's sub-state. The base and shop screens reuse UpdateInventory, and
        // the other screens each handle their own back button and list navigation.
        switch(MainMenu.I.state)
        {
            case MainMenu.StateEnum.MainMenu:   //メニュー
                //プレイヤーをジャンプ
                if (Input.GetKey("joystick button 0") && MainMenu.I.state == MainMenu.StateEnum.MainMenu && Player.I.status.jumpNum > 0 && MainMenu.I.startTameIEnumerator == null)
                    {
                        // Unlike the gameplay charge jump, this one also requires
                        // MainMenu.startTameIEnumerator to be null, so a new StartTame coroutine
                        // is started only when no enumerator is stored.
                        if (!GameManager.ISJUMPWAIT)
                        {
                            Player.I.Jump(JoyStickInput.I.joyStickVector, 1f, false, 0f);
                        }

                        Player.I.m_tameTimer = 0f;
                        MainMenu.I.startTameIEnumerator = MainMenu.I.StartTame();
                        StartCoroutine(MainMenu.I.startTameIEnumerator);
                    }



                //インベントリを押したらインベントリに
                if (Input.GetKeyDown("joystick button 7"))
                {
                    // After OpenPos the selection goes straight to the first active send button,
                    // which is the same choice UpdateInventory makes for the main menu.
                    MainMenu.I.OpenPos();

                    EventSystem.current.SetSelectedGameObject(null);
                    for(int i = 0; i < Inventory.I.m_sendButton.Length; i++)
                    {
                        if (Inventory.I.m_sendButton[i].activeSelf)
                        {
                            Inventory.I.m_sendButton[i].GetComponent<Button>().Select();
                            break;
                        }
                    }
                }

                //スタートボタンでタイトルに戻る
                if(Input.GetKeyDown("joystick button 6"))
                {
                    EventSystem.current.SetSelectedGameObject(null);

                    SoundManager.I.PlaySE(SELabel.push, 1f);

                    // Returns to the title with a 0 argument to ScreenChange.
                    GameManager.I.ScreenChange(GameManager.ScreenEnum.Title, false, 0f);
                }

                //ステータス遷移
                if(Input.GetKeyDown("joystick button 3"))
                {
                    StatusButton.I.PushButton();
                }

                    
                //ショートカットボタン
                if(Input.GetKeyDown("joystick button 4"))
                {
                    // Button 4 passes true and button 5 passes false to PushShotCut.
                    MainMenu.I.PushShotCut(true);
                }

                if(Input.GetKeyDown("joystick button 5"))
                {
                    MainMenu.I.PushShotCut(false);
                }

                    
            break;

            // All of these base and facility screens share the inventory-style navigation in
            // UpdateInventory.
            case MainMenu.StateEnum.Pos:  //拠点画面
            case MainMenu.StateEnum.House:  //ギルド本部
            case MainMenu.StateEnum.Judgement:  //審判の十字路
            case MainMenu.StateEnum.ReinForce:  //舞い降りる塔
            case MainMenu.StateEnum.ToolShop:   //ギルド道具屋

                UpdateInventory();

            break;

            case MainMenu.StateEnum.SelcetChara:

                // Pressing A also goes back.
                if(Input.GetKeyDown("joystick button 6") || Input.GetKeyDown("joystick button 0"))
                {
                    // Back goes through SelectCharactor's own back handler after the selection is
                    // cleared.
                    EventSystem.current.SetSelectedGameObject(null);

                    SelectCharactor.I.PushBackButton();
                }

                //左右スティックの入力値が一定以上以上で次へ、以下で前へ
                //プレイヤーのスティックの値を反映。ただし更新タイミングは固定で、スティックの入力の反応を少し遅らせることで左スティックの入力値がVectorの上限値まで上昇していなくても、ページが移動し続けるのを防ぐ
                if(Input.GetAxis("Horizontal") > 0.2 && m_stickRepeatTimer < 0f)
                {
                    // Character selection uses slower repeat timing than the lists: 0.3 s before
                    // the first repeat, then 0.15 s. Holding right steps at about 0, 0.3, 0.45,
                    // 0.6 s.
                    if(m_stickRepeatCount == 0)
                    {
                        m_stickRepeatTimer = 0.3f;
                    }
                    else
                    {
                        m_stickRepeatTimer = 0.15f;
                    }
                    
                    SelectCharactor.I.PushRight();
                    m_stickRepeatCount++;
                }

                if(Input.GetAxis("Horizontal") < -0.2 && m_stickRepeatTimer < 0f)
                {
                    if(m_stickRepeatCount == 0)
                    {
                        m_stickRepeatTimer = 0.3f;
                    }
                    else
                    {
                        m_stickRepeatTimer = 0.15f;
                    }
                    
                    SelectCharactor.I.PushLeft();
                    m_stickRepeatCount++;
                }

                // Page changes by button are single presses and ignore the stick repeat timer.
                if(Input.GetKeyDown("joystick button 4"))
                {
                    SelectCharactor.I.ChangePage(-1);
                }

                if(Input.GetKeyDown("joystick button 5"))
                {
                    SelectCharactor.I.ChangePage(1);
                }

                //スティックがニュートラルならリセット
                if(Mathf.Abs(Input.GetAxis("Horizontal")) < 0.2)
                {
                    // Only the horizontal axis is checked here, because this screen steps only
                    // left and right.
                    m_stickRepeatTimer = -1f;
                    m_stickRepeatCount = 0;
                }

                break;



            case MainMenu.StateEnum.CharaEnhance:

                // Start backs out. A, below, confirms through PushDecide. Each clears the
                // selection first.
                if(Input.GetKeyDown("joystick button 6"))
                {
                    EventSystem.current.SetSelectedGameObject(null);

                    CharaEnhance.I.PushBackButton();
                }


                if(Input.GetKeyDown("joystick button 0"))
                {
                    EventSystem.current.SetSelectedGameObject(null);
                    CharaEnhance.I.PushDecide();
                }

                // Moving up requires m_menuNum at least 1. The previous entry's toggle is turned
                // on and ChangeMenu shows it. Entries are 60 units tall: at index 2 the scroll y
                // is capped at 120.
                if(Input.GetAxis("Vertical") > 0.2 && CharaEnhance.I.m_menuNum >= 1 && m_stickRepeatTimer < 0f)
                {
                    CharaEnhance.I.m_menuNum--;
                    CharaEnhance.I.m_menu[CharaEnhance.I.m_menuNum].isOn = true;
                    CharaEnhance.I.ChangeMenu(CharaEnhance.I.m_menuNum);

                    if(CharaEnhance.I.m_scrollViewTransform.localPosition.y > CharaEnhance.I.m_menuNum * 60)
                    {
                        CharaEnhance.I.m_scrollViewTransform.localPosition = new Vector3(0, CharaEnhance.I.m_menuNum * 60, 0f);
                    }
                    

                    // The timer is armed only on an actual move up. At index 0 the up push does
                    // nothing and leaves the repeat state alone.
                    if(m_stickRepeatCount == 0)
                    {
                        m_stickRepeatTimer = 0.2f;
                    }
                    else
                    {
                        m_stickRepeatTimer = 0.1f;
                    }

                    m_stickRepeatCount++;
                }
                else if(Input.GetAxis("Vertical") < -0.2 && m_stickRepeatTimer < 0f)
                {
                    // If the next menu entry is inactive or missing, the index is stepped back, so this
                    // treats the first inactive entry as the end of the menu. The timer is still
                    // reset either way.
                    CharaEnhance.I.m_menuNum++;


                    // The length check comes before indexing, so a step past the end does not read
                    // outside m_menu.
                    if(CharaEnhance.I.m_menuNum < CharaEnhance.I.m_menu.Length && CharaEnhance.I.m_menu[CharaEnhance.I.m_menuNum].gameObject.activeSelf)
                    {
                        CharaEnhance.I.m_menu[CharaEnhance.I.m_menuNum].isOn = true;
                        CharaEnhance.I.ChangeMenu(CharaEnhance.I.m_menuNum);
                    }
                    else
                    {
                        CharaEnhance.I.m_menuNum--;
                    }
                    
                    //プレイヤーのリストと当たり判定がないので、無理やりめくらめっぽう反映
                    if(CharaEnhance.I.m_scrollViewTransform.localPosition.y < CharaEnhance.I.m_menuNum * 60 - 150)
                    {
                        // Bottom scroll clamp for 60-unit entries with a 150-unit view: at index 5
                        // the scroll y is raised to at least 150.
                        CharaEnhance.I.m_scrollViewTransform.localPosition = new Vector3(0, CharaEnhance.I.m_menuNum * 60 - 150, 0f);
                    }


                    if(m_stickRepeatCount == 0)
                    {
                        m_stickRepeatTimer = 0.2f;
                    }
                    else
                    {
                        m_stickRepeatTimer = 0.1f;
                    }

                    m_stickRepeatCount++;
                }

                //スティックがニュートラルならリセット
                if(Mathf.Abs(Input.GetAxis("Vertical")) < 0.2)
                {
                    m_stickRepeatTimer = -1f;
                    m_stickRepeatCount = 0;
                }

            break;



            case MainMenu.StateEnum.BuildUp:    //技開発所

                if(Input.GetKeyDown("joystick button 6"))
                {
                    EventSystem.current.SetSelectedGameObject(null);

                    MainMenuBuildUpButton.I.PushConfirmNoButton();
                }


                //ウィンドウが開いてなかったらアサインしなおす
                if(!MainMenuBuildUpButton.I.m_confirmNoButton.GetComponent<buttonScript>().m_cursor.activeSelf && !MainMenuBuildUpButton.I.m_confirmYesButton.GetComponent<buttonScript>().m_cursor.activeSelf)
                {
                    // When neither confirm button shows its cursor, focus is forced onto No
                    // through SetSelectedGameObject. This is repeated on every frame in which that
                    // condition holds.
                    EventSystem.current.SetSelectedGameObject(null);
                    EventSystem.current.SetSelectedGameObject(MainMenuBuildUpButton.I.m_confirmNoButton.gameObject);
                }

            break;



            case MainMenu.StateEnum.Rebirth:    //貴族の馬車

                if(Input.GetKeyDown("joystick button 6"))
                {
                    EventSystem.current.SetSelectedGameObject(null);

                    SetRebirth.I.PushBackButton();
                }


                //ウィンドウが開いてなかったらアサインしなおす
                if(!SetRebirth.I.m_upButton.m_cursor.activeSelf && !SetRebirth.I.m_downButton.m_cursor.activeSelf)
                {
                    // The same pattern for the up and down buttons: if neither cursor is active,
                    // the up button is selected again.
                    EventSystem.current.SetSelectedGameObject(null);
                    SetRebirth.I.m_upButton.GetComponent<Button>().Select();
                }

            break;

            

            case MainMenu.StateEnum.CharaStatus:    //キャラクターステータス

                if(Input.GetKeyDown("joystick button 6"))
                {
                    EventSystem.current.SetSelectedGameObject(null);

                    // Only this back path plays the push sound before CheckStatus handles the back
                    // action.
                    SoundManager.I.PlaySE(SELabel.push, 1f);

                    CheckStatus.I.PushBackButton();
                }

                if(Input.GetKeyDown("joystick button 4"))
                {
                    CheckStatus.I.ChangePage(-1);
                }

                if(Input.GetKeyDown("joystick button 5"))
                {
                    CheckStatus.I.ChangePage(1);
                }

            break;


            case MainMenu.StateEnum.Log:    //図鑑

                if(Input.GetKeyDown("joystick button 6"))
                {
                    EventSystem.current.SetSelectedGameObject(null);

                    Log.I.PushBackButton();
                }


                if(Input.GetAxis("Vertical") > 0.2 && m_stickRepeatTimer < 0f)
                {
                    // The current row is the last entry whose cursor object is active. If none is
                    // active, the index stays 0, so up then does nothing and down moves to index
                    // 1.
                    int selectNum = 0;

                    for(int i = 0; i < Log.I.enemyList.Count; i++)
                    {
                        if(Log.I.enemyList[i].m_cursor.activeSelf)
                        {
                            selectNum = i;
                        }
                    }
                    // Stepping up from row 0 gives -1 and is ignored. The timer is then left
                    // unarmed.
                    selectNum--;

                    if(selectNum >= 0)
                    {
                        Log.I.m_selectID = Log.I.enemyList[selectNum].m_id;
                        Log.I.ChangeEnemyList(Log.I.m_selectID);
                    

                        // Log rows are 42 units tall: for row 4 the scroll y is capped at 168.
                        if(Log.I.m_enemyListScrollView.localPosition.y > selectNum * 42)
                        {
                            Log.I.m_enemyListScrollView.localPosition = new Vector3(0, selectNum * 42, 0f);
                        }

                        if(m_stickRepeatCount == 0)
                        {
                            m_stickRepeatTimer = 0.2f;
                        }
                        else
                        {
                            m_stickRepeatTimer = 0.1f;
                        }

                        m_stickRepeatCount++;
                    }
                }
                else if(Input.GetAxis("Vertical") < -0.2 && m_stickRepeatTimer < 0f)
                {
                    int selectNum = 0;

                    for(int i = 0; i < Log.I.enemyList.Count; i++)
                    {
                        if(Log.I.enemyList[i].m_cursor.activeSelf)
                        {
                            selectNum = i;
                        }
                    }
                    // The selected ID is taken from the entry's m_id and passed to
                    // ChangeEnemyList, which is expected to move the cursor used by the scan
                    // above.
                    selectNum++;

                    // This keeps the index below Count, so moving down stops at the
                    // last entry.
                    if(selectNum < Log.I.enemyList.Count)
                    {
                        Log.I.m_selectID = Log.I.enemyList[selectNum].m_id;

                        Log.I.ChangeEnemyList(Log.I.m_selectID);
                    

                        //プレイヤーのリストと当たり判定がないので、無理やりめくらめっぽう反映
                        if(Log.I.m_enemyListScrollView.localPosition.y < selectNum * 42 - 170)
                        {
                            // Bottom scroll clamp: for row 6, the scroll y is raised to at least
                            // 6*42-170 = 82.
                            Log.I.m_enemyListScrollView.localPosition = new Vector3(0, selectNum * 42 - 170, 0f);
                        }


                        if(m_stickRepeatCount == 0)
                        {
                            m_stickRepeatTimer = 0.2f;
                        }
                        else
                        {
                            m_stickRepeatTimer = 0.1f;
                        }

                        m_stickRepeatCount++;
                    }
                }

                //スティックがニュートラルならリセット
                if(Mathf.Abs(Input.GetAxis("Vertical")) < 0.2)
                {
                    // Neutral on the vertical axis rearms immediate movement for the next push.
                    m_stickRepeatTimer = -1f;
                    m_stickRepeatCount = 0;
                }


                //Lb、Rbボタンで切り替え
                if(Input.GetKeyDown("joystick button 4"))
                {
                    // LB turns on the first tab and RB the second. Setting isOn directly leaves
                    // any switching of the shown list to the toggles themselves.
                    Log.I.tab[0].isOn = true;
                }

                if(Input.GetKeyDown("joystick button 5"))
                {
                    Log.I.tab[1].isOn = true;
                }

            break;
        }
    }
}
