// The engine's part: the two scenes built in code as the scene files would hold them (art is a
// blank placeholder), the UI buttons wired to what their onClick calls, and what the screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    static GameManager manager => UnityEngine.Object.FindObjectOfType<GameManager>();

    /// <summary>What each shown button's onClick calls.</summary>
    public static readonly Dictionary<string, Action> buttons = new Dictionary<string, Action>
    {
        ["btnPlay"] = () => GameObject.Find("Canvas").GetComponent<Main>().OnClick(),
        ["Pause"] = () => manager.PauseGame(),
        ["play"] = () => manager.PauseGame(),
        ["btnRex"] = () => manager.switchPlayer("Dino1"),
        ["btn5"] = () => manager.switchPlayer("Dino2"),
        ["btnBrach"] = () => manager.switchPlayer("Dino3"),
        ["btnTric"] = () => manager.switchPlayer("Dino4"),
        ["btnAnky"] = () => manager.switchPlayer("Dino5"),
    };

    /// <summary>Registers the scenes and the layers, empties the engine and loads the title scene.</summary>
    public static void start(RuntimePlatform platform)
    {
        Application.platform = platform;
        LayerMask.layerNames[0] = "Default";
        LayerMask.layerNames[8] = "Floor";
        Engine.scenes[0] = title;
        Engine.scenes[1] = game;
        Engine.reset();
        SceneManager.LoadScene(0);
    }

    static GameObject make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject obj = new GameObject(name);
        obj.transform.parent = parent?.transform;
        obj.transform.position = new Vector3(x, y, z);
        return obj;
    }

    static void title()
    {
        make("Main Camera").AddComponent<Camera>();
        make("AdManager").AddComponent<AdManager>();
        GameObject canvas = make("Canvas");
        canvas.AddComponent<Main>().logText = make("Log", canvas).AddComponent<Text>();
        make("btnPlay", canvas, 960, 300);
        GameObject loading = make("Loading");
        LoadingController controller = loading.AddComponent<LoadingController>();
        controller.imgLoading = make("imgLoading", loading).transform;
        controller.imgLoading.gameObject.AddComponent<Image>().sprite = new Sprite { bounds = new Bounds { size = new Vector3(1, 1, 0) } };
    }

    static T dino<T>(string tag, float x = 0, float z = 0) where T : dino_cs, new()
    {
        GameObject obj = make(typeof(T).Name, null, x, 0, z);
        obj.tag = tag;
        obj.AddComponent<Animator>();
        obj.AddComponent<Collider>().radius = 2;
        T species = obj.AddComponent<T>();
        species.AI = true;
        return species;
    }

    static void game()
    {
        GameObject camera = make("Main Camera", null, 0, 40, 0);
        camera.AddComponent<Camera>().orthographicSize = 20;
        camera.AddComponent<cam_cs>();
        make("Floor").layer = 8;
        make("Water", null, 0, 0, -20).AddComponent<Collider>().radius = 8;
        dino<rex_cs>("Player");

        GameObject canvas = make("Canvas");
        GameManager manager = make("GameManager").AddComponent<GameManager>();
        manager.textScore = make("Score", canvas, 200, 1040).AddComponent<Text>();
        manager.textTimeLeft = make("Clock", canvas, 960, 1040).AddComponent<Text>();
        manager.bgDinoBtns = make("bgDinoBtns", canvas, 1500, 1040).transform;
        string[] names = { "btnRex", "btn5", "btnBrach", "btnTric", "btnAnky" };
        Transform[] buttons = new Transform[5], selections = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            buttons[i] = make(names[i], canvas, 1300 + 100 * i, 1040).transform;
            GameObject selection = make("btnDino" + (i + 1) + "Sel", canvas, 1300 + 100 * i, 1040);
            selection.tag = "DinoBtnSel";
            selection.AddComponent<Image>();
            selections[i] = selection.transform;
        }
        (manager.btnRex, manager.btn5, manager.btnBrach, manager.btnTric, manager.btnAnky) = (buttons[0], buttons[1], buttons[2], buttons[3], buttons[4]);
        (manager.btnRexSel, manager.btn5Sel, manager.btnBrachSel, manager.btnTricSel, manager.btnAnkySel) = (selections[0], selections[1], selections[2], selections[3], selections[4]);
        make("Pause", canvas, 1850, 1040);
        make("play", canvas, 1850, 1040);

        EnemyManager enemies = make("EnemyManager").AddComponent<EnemyManager>();
        enemies.enemies = new[]
        {
            Engine.prefab(dino<rex_cs>("Dino1").gameObject),
            Engine.prefab(dino<ptera_cs>("Dino2").gameObject),
            Engine.prefab(dino<brach_cs>("Dino3").gameObject),
            Engine.prefab(dino<tric_cs>("Dino4").gameObject),
            Engine.prefab(dino<anky_cs>("Dino5").gameObject),
        };
        enemies.spawnPoints = new[] { make("Spawn", null, 60, 0, 60).transform, make("Spawn", null, -60, 0, 60).transform,
            make("Spawn", null, 60, 0, -60).transform, make("Spawn", null, -60, 0, -60).transform };
    }

    /// <summary>One line of what the screen shows.</summary>
    public static string describe()
    {
        List<string> parts = new List<string>();
        foreach (string name in new[] { "Log", "Clock", "Score" })
            if (GameObject.Find(name) is GameObject shown)
                parts.Add(name + " \"" + shown.GetComponent<Text>().text + "\"");
        GameObject selected = GameObject.FindGameObjectsWithTag("DinoBtnSel").FirstOrDefault(o => o.GetComponent<Image>().color.a > 0);
        if (selected != null)
            parts.Add("selected " + selected.name);
        if (GameObject.Find("play") != null)
            parts.Add("paused");
        else if (GameObject.Find("Pause") != null)
            parts.Add("playing");
        if (GameObject.Find("Loading") != null)
            parts.Add("loading shown");
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
            parts.Add("player " + player.GetComponent<dino_cs>().getTagName() + " at " + player.transform.position);
        if (player != null)
            parts.Add("camera over " + Camera.main.transform.position);
        if (GameObject.Find("EnemyManager") != null)
            parts.Add("live enemies " + Engine.objects.Count(o => o.GetComponent<dino_cs>() is dino_cs d && d.AI && !d.isDead));
        return string.Join(" | ", parts);
    }
}
