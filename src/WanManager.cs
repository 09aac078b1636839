/*
 * Runs the timed stacking game: the player copies the order that OrderManager generates, one layer
 * per direction press, and then confirms. Update holds play until a start press, runs a
 * four-second countdown, drains the round timer and handles keyboard input, and def_button_panDuan
 * repeats that input logic for the on-screen buttons. Every finished attempt starts
 * ResetChallenge, which blocks input, clears the player's stack and fetches a new order. A long
 * enough success streak starts a bonus phase with its own timer, in which the confirm key alone
 * stacks random layers. The score is drawn with digit sprites, and the best score is kept in
 * PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI; // 为了获 Image 组件
using System;
using System.Linq;

public class WanManager : MonoBehaviour
{
    //--------------------------------------游戏设置----------------------------
    //逻辑
    public float gameTime = 60;
    public GameObject[] points;
    public GameObject[] cengs;
    public Slider time;
    public GameObject TimeOverTip;
    /// <summary>
    /// Layer objects placed by the player. ResetChallenge destroys them after each attempt.
    /// </summary>
    private List<GameObject> cengList = new List<GameObject>(); // 存储对象的集合
    /// <summary>
    /// Seconds ResetChallenge waits before the next order appears. The bonus phase sets it to 0.5,
    /// and it is restored from waiteTime_ when that phase ends.
    /// </summary>
    public float waiteTime = 1;
    /// <summary>
    /// Cleared while ResetChallenge waits, so normal-play presses during that wait are ignored.
    /// </summary>
    private bool canInputKey = true;
    /// <summary>
    /// Streak needed to enter the bonus phase. It is also the base length, in seconds, of the bonus
    /// timer.
    /// </summary>
    public int combol_Max = 10;
    /// <summary>
    /// Inclusive range of layer counts for new orders. GenerateNumber passes maxDigits + 1 because
    /// OrderManager's Random.Range excludes its max. Both limits grow in each bonus phase.
    /// </summary>
    public int minDigits = 3;
    public int maxDigits = 5;
    public KeyCode confirmKey = KeyCode.Space;
    public TextMeshProUGUI textNowJiFen;
    public TextMeshProUGUI textMaxJiFen;
    /// <summary>
    /// Digit slots for the score and the completed-order count, ones place first (see
    /// SetDisplayedNumber).
    /// </summary>
    public GameObject[] JiFen;
    public GameObject[] Num;
    /// <summary>
    /// nowJiFen is the score, nowNum counts completed orders, and MaxJiFen is the best score stored
    /// in PlayerPrefs.
    /// </summary>
    private int nowJiFen;
    private int nowNum;
    private int MaxJiFen;
    public GameObject JieDuan;
    public Sprite[] JieDuan_sprite;
    public Sprite JieDuan_sprite_combol;
    /// <summary>
    /// Stage index. It rises with each bonus phase, adds to the score of every order, and is capped
    /// at JieDuan_sprite.Length-1 because it indexes that array every frame.
    /// </summary>
    private int jieduanNum;
    //数字贴图
    public Sprite[] numberImages; // 存储纯数值的图像
    private Image imageComponent; // 需要显示图像的组件
    /// <summary>
    /// Inspector value of waiteTime, kept so the end of the bonus phase can restore it.
    /// </summary>
    private float waiteTime_;
    public GameObject Suseces;
    public GameObject Wrong;
    /// <summary>
    /// iscombol marks that the last order succeeded. combolNum only rises on a success that follows
    /// another success, so a run of n successes counts n-1.
    /// </summary>
    private int combolNum;
    private bool iscombol;
    public Slider combol_jindu;
    public Slider combol_allright_jindu;
    /// <summary>
    /// allRight means the bonus phase is running. allRight_food allows one scoring confirm per
    /// bonus order and is set again by ResetChallenge.
    /// </summary>
    private bool allRight;
    private bool allRight_food;
    public GameObject combol_allright_button;
    public GameObject combol_allright_bg;

    //--------------------------------------游戏设置----------------------------
    private string targetNum = "";
    // 玩家输入的数值
    private string inputNum = "";

    // 表示方向键的 KeyCode 数组
    public KeyCode[] directionKeys;

    // 存储当前数值的数组
    private int[] currentNumber;

    // 当前输入的数值的索引
    private int currentIndex;

    /// <summary>
    /// A pressed icon is shifted right and down by moveFX, then put back after moveTime seconds by
    /// an Invoke.
    /// </summary>
    public float moveFX = 0.03f;
    public float moveTime = 0.3f;

    public GameObject up_;
    public GameObject down_;
    public GameObject left_;
    public GameObject right_;
    public GameObject space_;
    /// <summary>
    /// Original icon positions, captured in Start before any press, which the def_reset_*_Tran
    /// methods restore.
    /// </summary>
    Vector3 up_Position;
    Vector3 down_Position;
    Vector3 left_Position;
    Vector3 right_Position;
    Vector3 space_Position;


    /// <summary>
    /// Set by the confirm key or by def_gameStaet_buttom. Until then Update and the button handlers
    /// do nothing.
    /// </summary>
    private bool gameStart;
    public GameObject TimeDown_GameStart;
    public GameObject TimeDown_3;
    public GameObject TimeDown_2;
    public GameObject TimeDown_1;
    public GameObject TimeDown_Start;
    /// <summary>
    /// Each countdown sound plays once, on the first frame of its second.
    /// </summary>
    private bool isStep01;
    private bool isStep02;
    private bool isStep03;
    private bool isStep04;
    /// <summary>
    /// Seconds since the start press. Play begins once it passes 4.
    /// </summary>
    float startTime;
    public GameObject Buttom_StartGame;

    // Start is called before the first frame update
    void Start()
    {
        //保存图片位置
        up_Position = up_.transform.position;
        down_Position = down_.transform.position;
        left_Position = left_.transform.position;
        right_Position = right_.transform.position;
        space_Position = space_.transform.position;

        // 生成随机数
        GenerateNumber();
        // 初始化当前输入的数值索引
        currentIndex = 0;
        waiteTime_ = waiteTime;
        // The slider shows the remaining seconds and starts full.
        time.maxValue = gameTime;
        time.value = gameTime;
        Read_MaxJiFen();
        textNowJiFen.text = "0";
        // The combo bar fills toward combol_Max. The bonus bar starts full and hidden.
        combol_jindu.maxValue = combol_Max;
        combol_jindu.value = combolNum;
        combol_allright_jindu.maxValue = combol_Max;
        combol_allright_jindu.value = combol_Max;
        combol_allright_jindu.gameObject.SetActive(false);
        // The prompt and the start button both stay up until a confirm press or
        // def_gameStaet_buttom.
        TimeDown_GameStart.gameObject.SetActive(true);
        Buttom_StartGame.gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        // Before the start, only the confirm key is read. This path hides the prompt but not the
        // start button.
        if (gameStart == false)
        {
            if (Input.GetKeyDown(confirmKey))
            {
                TimeDown_GameStart.gameObject.SetActive(false);
                gameStart = true;
            } 
            return;
        }


        // Countdown: up to 1 s shows 3, up to 2 s shows 2, up to 3 s shows 1 and up to 4 s shows
        // the start banner, each with its sound. After that all four are hidden.
        startTime += Time.deltaTime;

        if (startTime <= 1f)
        {
            TimeDown_3.gameObject.SetActive(true);
            TimeDown_2.gameObject.SetActive(false);
            TimeDown_1.gameObject.SetActive(false);
            TimeDown_Start.gameObject.SetActive(false);
            if (isStep01 == false)
            {
                isStep01 = true;
                AudioManager.Instance.PlaySound("selectcharacter");
            }
            
        }
        else if (startTime <= 2f)
        {
            TimeDown_3.gameObject.SetActive(false);
            TimeDown_2.gameObject.SetActive(true);
            TimeDown_1.gameObject.SetActive(false);
            TimeDown_Start.gameObject.SetActive(false);
            if (isStep02 == false)
            {
                isStep02 = true;
                AudioManager.Instance.PlaySound("selectcharacter");
            }
            
        }
        else if (startTime <= 3f)
        {
            TimeDown_3.gameObject.SetActive(false);
            TimeDown_2.gameObject.SetActive(false);
            TimeDown_1.gameObject.SetActive(true);
            TimeDown_Start.gameObject.SetActive(false);
            if (isStep03 == false)
            {
                isStep03 = true;
                AudioManager.Instance.PlaySound("selectcharacter");
            }
        }
        else if (startTime <= 4f)
        {
            TimeDown_3.gameObject.SetActive(false);
            TimeDown_2.gameObject.SetActive(false);
            TimeDown_1.gameObject.SetActive(false);
            TimeDown_Start.gameObject.SetActive(true);
            if (isStep04 == false)
            {
                isStep04 = true;
                AudioManager.Instance.PlaySound("aradburger_start");
            }
        }
        else
        {

            TimeDown_3.gameObject.SetActive(false);
            TimeDown_2.gameObject.SetActive(false);
            TimeDown_1.gameObject.SetActive(false);
            TimeDown_Start.gameObject.SetActive(false);
        }
        // Neither the timer nor input runs until the countdown is over.
        if (startTime <= 4f)
        {
            return;
        }
        // Once time runs out, the tip stays up and every later frame returns here, so no further
        // input is read.
        if (gameTime <= 0)
        {
            TimeOverTip.gameObject.SetActive(true);
            return;
        }
        else
        {
            gameTime -= Time.deltaTime;
            time.value = gameTime;
        }
        // The score and order-count digits are redrawn every frame.
        SetDisplayedNumber(JiFen, nowJiFen);
        SetDisplayedNumber(Num, nowNum);
        // Bonus phase: the bonus slider is also its timer and drains one unit per second. At zero
        // the phase ends, waiteTime returns to its saved value and the combo bar shows the reset
        // streak.
        if (allRight)
        {
            combol_allright_jindu.value -= Time.deltaTime;
            if (combol_allright_jindu.value <= 0)
            {
                allRight = false;
                waiteTime = waiteTime_;
                combol_allright_jindu.gameObject.SetActive(false);
                combol_allright_button.SetActive(false);
                combol_allright_bg.SetActive(false);
                combol_jindu.value = combolNum;
            }
            if (allRight_food)
            {
                // Each confirm adds one random layer at the next height. When the stack reaches
                // the order's length, the next confirm adds the top and scores. Clearing
                // allRight_food stops repeated presses during the wait from scoring again.
                if (Input.GetKeyDown(confirmKey))
                {
                    space_.transform.position += new Vector3(moveFX, moveFX * -1, 0);
                    Invoke("def_reset_space_Tran", moveTime);
                    if (currentIndex < currentNumber.Length)
                    {
                        //进行层级生成
                        def_build_order(currentIndex, UnityEngine.Random.Range(0, cengs.Length - 1));
                        currentIndex++;
                        return;
                    }
                    def_build_order(currentIndex + 1, cengs.Length - 1);
                    // Each order scores 800 + 101 × stage. At stage 2 that is 800 + 2 + 200 =
                    // 1002.
                    nowJiFen = nowJiFen + jieduanNum + jieduanNum * 100 + 800;
                    nowNum += 1;
                    Suseces.SetActive(true);
                    iscombol = false;
                    AudioManager.Instance.PlaySound("tutorial_point");
                    textNowJiFen.text = nowJiFen.ToString();
                    if (nowJiFen > MaxJiFen)
                    {
                        MaxJiFen = nowJiFen;
                        textMaxJiFen.text = MaxJiFen.ToString();
                        Save_MaxJiFen();
                    }
                    allRight_food = false;
                    StartCoroutine(ResetChallenge());
                }
                
            }
            // Direction keys are ignored for the whole bonus phase.
            return;
        }
        
        
        // Puts the stage sprite back every frame of normal play, replacing the combo sprite shown
        // when the bonus phase began.
        def_set_JieDuan_Sprite(false);
        //输入判定
        if (canInputKey)
        {
            // 检测方向键输入
            for (int i = 0; i < directionKeys.Length; i++)
            {
                // The key's index i is the value compared with the order digit, so the order of
                // directionKeys defines the digits. The icons follow index 2 up, 0 down, 3 left, 1
                // right, the same values the on-screen buttons send.
                if (Input.GetKeyDown(directionKeys[i]))
                {
                    //按起来动起来
                    if (i == 2)
                    {
                        up_.transform.position += new Vector3(moveFX, moveFX * -1, 0);
                        Invoke("def_reset_up_Tran", moveTime);
                    }
                    if (i == 0)
                    {
                        down_.transform.position += new Vector3(moveFX, moveFX * -1, 0);
                        Invoke("def_reset_down_Tran", moveTime);
                    }
                    if (i == 3)
                    {
                        left_.transform.position += new Vector3(moveFX, moveFX * -1, 0);
                        Invoke("def_reset_left_Tran", moveTime);
                    }
                    if (i == 1)
                    {
                        right_.transform.position += new Vector3(moveFX, moveFX * -1, 0);
                        Invoke("def_reset_right_Tran", moveTime);
                    }
                    // 检查输入是否与当前数值一致
                    if (currentIndex < currentNumber.Length)
                    {
                        //进行层级生成
                        int currentInput = i;
                        // A match places the prefab whose index equals the digit at the current
                        // height and appends the digit text to inputNum. For order "203", pressing
                        // 2, 0, 3 gives inputNum "203".
                        if (currentInput == currentNumber[currentIndex])
                        {
                            def_build_order(currentIndex, currentInput);
                            currentIndex++;
                            inputNum += currentInput;
                        }
                        else
                        {
                            // 输入不正确，重置挑战

                            Debug.Log("挑战失败");
                            Wrong.SetActive(true);
                            iscombol = false;
                            AudioManager.Instance.PlaySound("tobey_sketch_popup");
                            StartCoroutine(ResetChallenge());
                        }
                        break;
                    }
                    else
                    {
                        // 输入不正确，重置挑战

                        Debug.Log("挑战失败");
                        // A direction press after the stack already holds every layer of the order
                        // also counts as a failure.
                        Wrong.SetActive(true);
                        iscombol = false;
                        AudioManager.Instance.PlaySound("tobey_sketch_popup");
                        StartCoroutine(ResetChallenge());
                    }
                    
                }
                
            }
            if (Input.GetKeyDown(confirmKey))
            {
                space_.transform.position += new Vector3(moveFX, moveFX * -1, 0);
                Invoke("def_reset_space_Tran", moveTime);
                // Confirm places the top piece one point above the last layer before checking, so
                // a wrong stack is still shown capped.
                def_build_order(currentIndex + 1, cengs.Length - 1);
                // Success needs the whole typed string to equal the order, so confirming with too
                // few layers fails.
                if (targetNum != inputNum)
                {
                    // 输入不正确，重置挑战
                    Debug.Log("挑战失败");
                    Wrong.SetActive(true);
                    iscombol = false;
                    AudioManager.Instance.PlaySound("tobey_sketch_popup");
                    StartCoroutine(ResetChallenge());
                }
                else
                {
                    Debug.Log("挑战成功");
                    nowJiFen = nowJiFen + jieduanNum + jieduanNum * 100 + 800;
                    nowNum += 1;
                    Suseces.SetActive(true);
                    // Only a success that follows another success adds to the streak.
                    if (iscombol == true)
                    {
                        combolNum++;
                        combol_jindu.value = combolNum;
                    }
                    iscombol = true;
                    AudioManager.Instance.PlaySound("tutorial_point");
                    textNowJiFen.text = nowJiFen.ToString();
                    if (nowJiFen > MaxJiFen)
                    {
                        MaxJiFen = nowJiFen;
                        textMaxJiFen.text = MaxJiFen.ToString();
                        Save_MaxJiFen();
                    }
                    // ResetChallenge also starts the bonus phase once the streak reaches
                    // combol_Max.
                    StartCoroutine(ResetChallenge());
                }
                
            }
        }
        
    }
    /// <summary>
    /// Called by Invoke moveTime seconds after a press, to put the icon back at the position saved
    /// in Start.
    /// </summary>
    void def_reset_space_Tran()
    {
        space_.transform.position = space_Position;
    }
    void def_reset_up_Tran()
    {
        up_.transform.position = up_Position;
    }
    void def_reset_down_Tran()
    {
        down_.transform.position = down_Position;
    }
    void def_reset_left_Tran()
    {
        left_.transform.position = left_Position;
    }
    void def_reset_right_Tran()
    {
        right_.transform.position = right_Position;
    }
    // 生成随机数
    void GenerateNumber()
    {
        
        // Clears the typed digits and gets a new order from OrderManager.Instance, which also
        // rebuilds the order stack. The string is split into one int per character for the check
        // on each press.
        inputNum = "";
        targetNum = OrderManager.Instance.def_getOrder(minDigits,maxDigits + 1);
        currentNumber = targetNum.Select(c => int.Parse(c.ToString())).ToArray();
        Debug.Log("系统给出的数字：" + targetNum);
    }

    /// <summary>
    /// Shared end of every attempt. It blocks normal input and resets the index at once, waits
    /// waiteTime while the result and the stacks stay visible, then clears the player's layers and
    /// sets up the next order.
    /// </summary>
    IEnumerator ResetChallenge()
    {
        canInputKey = false;
        // 重置当前输入的数值索引
        currentIndex = 0;
        yield return new WaitForSeconds(waiteTime);
        for (int i = 0; i < cengList.Count; i++)
        {
            Destroy(cengList[i]);
        }
        // Allows one scoring confirm for the next bonus order.
        allRight_food = true;
        // Start of the bonus phase: the streak restarts, the wait shortens and the stage rises.
        // The bonus timer gets combol_Max + 2 seconds per stage, for example 10 + 2 × 1 = 12 at
        // stage 1. The timer uses the stage value before it is capped.
        if (combolNum >= combol_Max)
        {
            combolNum = 0;
            allRight = true;
            waiteTime = 0.5f;
            
            def_set_JieDuan_Sprite(true);
            combol_allright_jindu.gameObject.SetActive(true);
            combol_allright_button.SetActive(true);
            combol_allright_bg.SetActive(true);
            jieduanNum += 1;
            combol_allright_jindu.maxValue = combol_Max + jieduanNum * 2;
            combol_allright_jindu.value = combol_Max + jieduanNum * 2;
            if (jieduanNum >= JieDuan_sprite.Length)
            {
                jieduanNum = JieDuan_sprite.Length - 1;


            }


            // Order length grows by the new stage, within limits that leave a point for the top
            // piece. minDigits stays at or below points.Length-2, and once maxDigits reaches
            // points.Length both are set to points.Length-1.
            minDigits += jieduanNum;
            maxDigits += jieduanNum;
            if (minDigits >= points.Length - 1)
            {
                minDigits = points.Length - 2;
            }
            if (maxDigits >= points.Length)
            {
                minDigits = points.Length - 1;
                maxDigits = points.Length - 1;
            }

            
        }

        // 重新生成数值
        GenerateNumber();
        // The result markers stay visible for the whole wait and are hidden only here.
        Wrong.SetActive(false);
        Suseces.SetActive(false);
        // 重新允许输入方向键
        canInputKey = true;
    }

    // 反转数字的方法
    string def_ReverseNumber(int number)
    {
        // Reverses the decimal text of the number.
        char[] numberArray = number.ToString().ToCharArray();
        Array.Reverse(numberArray);
        return new string(numberArray);
    }

    // 设置数字对应的图像
    public void SetDisplayedNumber(GameObject[] numberImage, int number)
    {
        // 将数字转换为字符串数组，获得数字的每一位并进行反转
        string reversedNumberStr = def_ReverseNumber(number);
        // Digits are reversed so that slot 0 holds the ones place. 1002 becomes "2001", so slot 0
        // shows digit_2 and slot 3 shows digit_1. Slots past the number's length keep the sprite
        // they showed before.
        string imageNamePrefix = "digit_";

        // 遍历反转后的数字的每一位
        for (int i = 0; i < reversedNumberStr.Length; i++)
        {
            // numberImage needs at least as many slots as the number has digits.
            imageComponent = numberImage[i].GetComponent<Image>();
            // 将当前位转换为整数
            char digitChar = reversedNumberStr[i];
            int digit = int.Parse(digitChar.ToString());

            // 获取对应数值的图像名字
            string imageName = imageNamePrefix + digit.ToString();

            // 通过数值获取对应的图像
            Sprite numberSprite = GetSpriteByName(imageName);

            // 设置 Image 组件显示对应的图像
            if (numberSprite != null)
            {
                // When no sprite matches, the slot keeps its previous sprite.
                imageComponent.sprite = numberSprite;
            }
        }
    }

    // 根据数值获取对应的图像
    Sprite GetSpriteByName(string name)
    {
        // 在图像数组中遍历查找与目标图像名字相同的图像
        foreach (Sprite s in numberImages)
        {
            // Linear search by sprite asset name. The first match wins.
            if (s.name == name)
            {
                return s;
            }
        }

        // 如果找不到对应的图像，就返回 null
        Debug.LogError("找不到图像：" + name);
        return null;
    }
    //输入判断
    void def_build_order(int cengInt,int foodInt)
    {
        //音效判断
        if (cengInt == 2)
        {
            // The sound depends on the layer's height, not its prefab. Height 2 picks one of three
            // sounds (the int max is exclusive, so 0 to 2). Heights 0, 1 and 3 each have one
            // sound, and other heights have none.
            int sound = UnityEngine.Random.Range(0, 3);
            if (sound == 0)
            {
                AudioManager.Instance.PlaySound("dnl_sprout_grow_01");
            }
            else if (sound == 1)
            {
                AudioManager.Instance.PlaySound("dnl_sprout_grow_02");
            }
            else
            {
                AudioManager.Instance.PlaySound("dnl_sprout_grow_03");
            }
        }
        else if (cengInt == 0)
        {
            AudioManager.Instance.PlaySound("wash_click");
        }
        else if (cengInt == 3)
        {
            AudioManager.Instance.PlaySound("hk_tech");
        }
        else if (cengInt == 1)
        {
            AudioManager.Instance.PlaySound("adv_reed_cut");
        }
        
        //进行层级生成
        if (foodInt >= cengs.Length)
        {
            // Both indices are clamped to the last prefab and the last point, so any extra layers
            // land on the top point.
            foodInt = cengs.Length - 1;
        }
        if (cengInt >= points.Length)
        {
            cengInt = points.Length - 1;
        }
        GameObject ceng = Instantiate(
            cengs[foodInt], 
            points[cengInt].transform.position,
            Quaternion.identity);
        // sortingOrder rises with height, so upper layers draw over lower ones.
        ceng.GetComponent<Renderer>().sortingOrder = cengInt + 10;
        cengList.Add(ceng);
    }

    //按键函数
    public void def_buttom_up()
    {
        // The buttons pass the same values as the keyboard indices: up 2, down 0, left 3, right 1.
        // Space sends 5, which this method treats as confirm.
        def_button_panDuan(2);

    }
    public void def_buttom_down()
    {
        def_button_panDuan(0);

    }
    public void def_buttom_left()
    {
        def_button_panDuan(3);

    }
    public void def_buttom_right()
    {
        
        def_button_panDuan(1);
    }
    public void def_buttom_space()
    {
        def_button_panDuan(5);
    }

    //判断按钮情况
    void def_button_panDuan(int buttonType)
    {
        // Button presses only act after the start and while canInputKey is set. Direction buttons
        // follow the same matching as the keys in Update.
        if (gameStart == false)
        {
            return;
        }
        if (canInputKey == true)
        {
            // 检测方向键输入
            
                if (buttonType != 5)
                {
                    
                // 检查输入是否与当前数值一致
                if (currentIndex < currentNumber.Length)
                    {
                        //进行层级生成
                        int currentInput = buttonType;

                        if (currentInput == currentNumber[currentIndex])
                        {
                            def_build_order(currentIndex, currentInput);
                            currentIndex++;
                            inputNum += currentInput;
                        }
                        else
                        {
                            // 输入不正确，重置挑战
                            Debug.Log("挑战失败");
                            Wrong.SetActive(true);
                            iscombol = false;
                        StartCoroutine(ResetChallenge());
                        }
                    }
                    else
                    {
                        // 输入不正确，重置挑战
                        Debug.Log("挑战失败");
                        Wrong.SetActive(true);
                        iscombol = false;
                    StartCoroutine(ResetChallenge());
                    }
                    
                }
                else if(buttonType == 5)
                {
                // In the bonus phase, the space button follows the same steps as the confirm key
                // in Update and then returns.
                if (allRight)
                {
                    if (allRight_food)
                    {
                        space_.transform.position += new Vector3(moveFX, moveFX * -1, 0);
                        Invoke("def_reset_space_Tran", moveTime);
                        if (currentIndex < currentNumber.Length)
                        {
                            //进行层级生成
                            def_build_order(currentIndex, UnityEngine.Random.Range(0, cengs.Length - 1));
                            currentIndex++;
                            return;
                        }
                        def_build_order(currentIndex + 1, cengs.Length - 1);
                        nowJiFen = nowJiFen + jieduanNum + jieduanNum * 100 + 800;
                        nowNum += 1;
                        Suseces.SetActive(true);
                        iscombol = false;
                        AudioManager.Instance.PlaySound("tutorial_point");
                        textNowJiFen.text = nowJiFen.ToString();
                        if (nowJiFen > MaxJiFen)
                        {
                            MaxJiFen = nowJiFen;
                            textMaxJiFen.text = MaxJiFen.ToString();
                            Save_MaxJiFen();
                        }
                        allRight_food = false;
                    StartCoroutine(ResetChallenge());
                    }
                    
                    return;
                }
                // Normal confirm: caps the stack, then compares the typed digits with the order,
                // as Update does.
                def_build_order(currentIndex + 1, cengs.Length - 1);
                    if (targetNum != inputNum)
                    {
                        // 输入不正确，重置挑战
                        Debug.Log("挑战失败");
                        Wrong.SetActive(true);
                        iscombol = false;
                        AudioManager.Instance.PlaySound("tobey_sketch_popup");
                    StartCoroutine(ResetChallenge());
                    }
                    else
                    {
                        Debug.Log("挑战成功");
                        nowJiFen = nowJiFen + jieduanNum + jieduanNum * 100 + 800;
                        nowNum += 1;
                        Suseces.SetActive(true);
                        if (iscombol == true)
                        {
                            combolNum++;
                            combol_jindu.value = combolNum;
                        }
                        iscombol = true;
                        AudioManager.Instance.PlaySound("tutorial_point");
                        textNowJiFen.text = nowJiFen.ToString();
                        if (nowJiFen > MaxJiFen)
                        {
                            MaxJiFen = nowJiFen;
                            textMaxJiFen.text = MaxJiFen.ToString();
                            Save_MaxJiFen();
                        }
                    StartCoroutine(ResetChallenge());
                    }
                    
                }

            
        }

    }

    /// <summary>
    /// true shows the combo sprite when the bonus phase starts. false shows the sprite for the
    /// current stage, which is why jieduanNum is capped.
    /// </summary>
    void def_set_JieDuan_Sprite(bool cmb)
    {
        if (cmb == true)
        {
            JieDuan.GetComponent<SpriteRenderer>().sprite = JieDuan_sprite_combol;
        }
        else
        {
            JieDuan.GetComponent<SpriteRenderer>().sprite = JieDuan_sprite[jieduanNum];
        }
        
    }

    
    /// <summary>
    /// Starts the game like the confirm key, and also hides the start button.
    /// </summary>
    public void def_gameStaet_buttom()
    {
        TimeDown_GameStart.gameObject.SetActive(false);
        Buttom_StartGame.gameObject.SetActive(false);
        gameStart = true;
    }
    public void def_reStartGame()
    {
        // Reloading the active scene resets every field. Only the best score survives, through
        // PlayerPrefs.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    void Save_MaxJiFen()
    {
        // Written each time the score passes the best score.
        PlayerPrefs.SetInt("MaxJiFen", MaxJiFen);
    }
    void Read_MaxJiFen()
    {
        // Defaults to 0 when no best score has been saved.
        MaxJiFen = PlayerPrefs.GetInt("MaxJiFen", 0);
        textMaxJiFen.text = MaxJiFen.ToString();
    }
}
