// The host's part that Unity's editor and player would do: the scene (in Unity a scene asset) and the frame loop,
// played in a terminal. Arrows and Space are the keyboard; Enter, W/S/A/D, E, R, M, N stand for clicks; Esc quits.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// BuildScene sets this again each time it runs, so after a reload the buttons and the tests
    /// reach the new WanManager, not the one from the destroyed scene.
    /// </summary>
    public static WanManager wan;
    static AudioManager audio;

    /// <summary>
    /// Runs one frame per 16 ms sleep plus the frame's own work until Esc is pressed. Every key
    /// read since the last frame goes to that one frame, so two quick presses of the same key give
    /// GetKeyDown true only once.
    /// </summary>
    public static void Main()
    {
        Load();
        var clock = Stopwatch.StartNew();
        while (true)
        {
            var keys = new List<KeyCode>();
            while (Console.KeyAvailable)
            {
                var key = Console.ReadKey(true).Key;
                if (key == ConsoleKey.Escape)
                {
                    return;
                }
                // Console names match KeyCode names for the arrows and letters. Enter and Spacebar
                // become Return and Space, and any key with no KeyCode of that name is dropped.
                var name = key == ConsoleKey.Enter ? "Return" : key == ConsoleKey.Spacebar ? "Space" : key.ToString();
                if (Enum.TryParse(name, out KeyCode code))
                {
                    keys.Add(code);
                }
            }
            // Measures the time since the previous Restart, so it includes the sleep and the last
            // frame's work; the first frame measures from the end of Load.
            var deltaTime = (float)clock.Elapsed.TotalSeconds;
            clock.Restart();
            Engine.Frame(deltaTime, keys.ToArray());
            Thread.Sleep(16);
        }
    }

    /// <summary>
    /// The tests' constructor calls this too. AddScene only registers the builder and LoadScene
    /// only marks the scene pending. The scene is built at the end of Engine.Frame(0) with its
    /// console lines held back, and the scripts' Start runs on the following frame.
    /// </summary>
    public static void Load()
    {
        SceneManager.AddScene("Main", BuildScene);
        SceneManager.LoadScene("Main");
        Engine.Frame(0);
    }

    static void BuildScene()
    {
        audio = Add<AudioManager>("AudioManager");
        audio.musicPlayer = audio.gameObject.AddComponent<AudioSource>();
        audio.SoundPlayer = audio.gameObject.AddComponent<AudioSource>();

        // Index i of cengs is food i: Patty to Tomato stand for the order digits 0 to 3 that the
        // tests use, and TopBun is index 4. Both managers share this one array.
        var cengs = new[] { "Patty", "Lettuce", "Cheese", "Tomato", "TopBun" }.Select(Food).ToArray();
        var order = Add<OrderManager>("OrderManager");
        // Order points sit at x = -3 and the player's points at x = 3, each eight high at y = 0,
        // 0.5 up to 3.5.
        order.points = Points("OrderPoint", -3);
        order.cengs = cengs;

        wan = Add<WanManager>("WanManager");
        // Uses the same order as the tests' Arrows, which press Arrows[d] for digit d of an order.
        wan.directionKeys = new[] { KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.LeftArrow };
        wan.points = Points("Point", 3);
        wan.cengs = cengs;
        wan.time = Add<Slider>("time");
        wan.combol_jindu = Add<Slider>("combol_jindu");
        wan.combol_allright_jindu = Add<Slider>("combol_allright_jindu");
        wan.textNowJiFen = Add<TextMeshProUGUI>("textNowJiFen");
        wan.textMaxJiFen = Add<TextMeshProUGUI>("textMaxJiFen");
        wan.JiFen = Enumerable.Range(0, 6).Select(i => Add<Image>("JiFen_" + i).gameObject).ToArray();
        wan.Num = Enumerable.Range(0, 3).Select(i => Add<Image>("Num_" + i).gameObject).ToArray();
        // The sprites are named digit_0 to digit_9 by index; stage_1 to stage_3 sit at indexes 0
        // to 2 of JieDuan_sprite.
        wan.numberImages = Enumerable.Range(0, 10).Select(i => new Sprite { name = "digit_" + i }).ToArray();
        wan.JieDuan = Add<SpriteRenderer>("JieDuan").gameObject;
        wan.JieDuan_sprite = Enumerable.Range(1, 3).Select(i => new Sprite { name = "stage_" + i }).ToArray();
        wan.JieDuan_sprite_combol = new Sprite { name = "stage_combol" };
        wan.up_ = new GameObject("up_");
        wan.down_ = new GameObject("down_");
        wan.left_ = new GameObject("left_");
        wan.right_ = new GameObject("right_");
        wan.space_ = new GameObject("space_");
        wan.TimeDown_GameStart = new GameObject("TimeDown_GameStart");
        wan.Buttom_StartGame = new GameObject("Buttom_StartGame");
        // These objects are made inactive while the scene is loading, so hiding them writes no
        // line; the first line for each is its showing.
        wan.TimeOverTip = Hidden("TimeOverTip");
        wan.Suseces = Hidden("Suseces");
        wan.Wrong = Hidden("Wrong");
        wan.combol_allright_button = Hidden("combol_allright_button");
        wan.combol_allright_bg = Hidden("combol_allright_bg");
        wan.TimeDown_3 = Hidden("TimeDown_3");
        wan.TimeDown_2 = Hidden("TimeDown_2");
        wan.TimeDown_1 = Hidden("TimeDown_1");
        wan.TimeDown_Start = Hidden("TimeDown_Start");
        // Created after every other object built here, so its Update runs after theirs in the same
        // frame, since Engine.Frame calls scripts in the order their objects were created.
        Add<Buttons>("Buttons");
    }

    /// <summary>
    /// The object joins Engine.objects as it is made, so its script starts running on the next
    /// frame.
    /// </summary>
    static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    static GameObject Hidden(string name)
    {
        var hidden = new GameObject(name);
        hidden.SetActive(false);
        return hidden;
    }

    /// <summary>
    /// Point i of the eight sits at (x, i * 0.5, 0); for i = 7 that is y = 3.5.
    /// </summary>
    static GameObject[] Points(string name, float x) => Enumerable.Range(0, 8)
        .Select(i => new GameObject(name + i) { transform = { position = new Vector3(x, i * 0.5f, 0) } }).ToArray();

    static GameObject Food(string name)
    {
        // A prefab stays out of Engine.objects, so its FoodManager never runs. Only copies made by
        // Instantiate join the scene, and they take the Failtime of 0.2 and Animtime of 0.3 set
        // here.
        var food = new GameObject(name, prefab: true);
        food.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        food.AddComponent<Animator>();
        var foodManager = food.AddComponent<FoodManager>();
        foodManager.Failtime = 0.2f;
        foodManager.Animtime = 0.3f;
        return food;
    }

    // What Unity's UI does on a click: the terminal's keys stand for the on-screen buttons.
    class Buttons : MonoBehaviour
    {
        /// <summary>
        /// GetKeyDown is true only in the frame the key was read. Enter is the start button; W, S,
        /// A and D are up, down, left and right; E is the space button; R restarts; M and N pause
        /// and resume the music.
        /// </summary>
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Return)) wan.def_gameStaet_buttom();
            if (Input.GetKeyDown(KeyCode.W)) wan.def_buttom_up();
            if (Input.GetKeyDown(KeyCode.S)) wan.def_buttom_down();
            if (Input.GetKeyDown(KeyCode.A)) wan.def_buttom_left();
            if (Input.GetKeyDown(KeyCode.D)) wan.def_buttom_right();
            if (Input.GetKeyDown(KeyCode.E)) wan.def_buttom_space();
            if (Input.GetKeyDown(KeyCode.R)) wan.def_reStartGame();
            if (Input.GetKeyDown(KeyCode.M)) audio.PauseMusic();
            if (Input.GetKeyDown(KeyCode.N)) audio.PlayMusic();
        }
    }
}
