// The start's scene and prefab builders: what the Unity project's scene and prefab files would hold,
// with blank art. The engine stand-in gives each unset reference to a plain UI object a child object
// of its own, so only shared references, prefabs, arrays and data are named here.
using System;
using System.Linq;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public const string First = "Splash";
    public static readonly string[] AnimalModels = { "cow", "pig", "sheep", "chicken" };

    public static void Register()
    {
        Engine.RegisterScene(First, BuildSplash);
        Engine.RegisterScene("AppLoad", BuildAppLoad);
        Engine.RegisterScene("MainMenu", BuildMainMenu);
        Engine.RegisterScene("LevelSelector", BuildLevelSelector);
        Engine.RegisterScene("Game", BuildGame);
        Engine.RegisterPrefab("Prefabs/UI/PanelMessage", BuildPanelMessage);
        Engine.RegisterPrefab("Prefabs/UI/PanelShop", BuildPanelShop);
        Engine.RegisterPrefab("UI/Shop/ShopItemButton", root => root.AddComponent<PanelShopItemButton>());
        Engine.RegisterPrefab("Effects/UIParticle", root => root.AddComponent<Image>());
        for (int n = 1; n <= 3; n++)
        {
            Engine.RegisterPrefab("GameBackgrounds/" + n, root => root.AddComponent<Image>());
        }
    }

    static GameObject Child(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    static T Add<T>(Transform parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    static Sprite Blank(string name)
    {
        Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    static Sprite[] Toggles()
    {
        return new[] { Blank("ToggleOff"), Blank("ToggleOn") };
    }

    // Each scene has a camera and a canvas tagged MainCanvas.
    static Transform Canvas()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        GameObject canvas = new GameObject("Canvas");
        canvas.tag = "MainCanvas";
        canvas.AddComponent<Canvas>();
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        return canvas.transform;
    }

    // Built before the scene's other scripts, so that it reads the saved mute flags before they
    // draw their toggle buttons (Unity's script execution order).
    static AudioManager Audio()
    {
        AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
        AudioSource music = audio.gameObject.AddComponent<AudioSource>();
        music.clip = Resources.Load<AudioClip>("Music/Theme");
        audio.musicSource = new[] { music };
        return audio;
    }

    // A letter tile of the answer grid, the daily reward and the recipe game.
    static void BuildLetterCell(GameObject root)
    {
        root.AddComponent<Image>();
        LetterResult cell = root.AddComponent<LetterResult>();
        cell.animator = root.AddComponent<Animator>();
        cell.bgColors = new[] { new Color(0.8f, 0.8f, 0.8f), new Color(1, 0.9f, 0.6f) };
    }

    static GameObject Animal(Transform parent, string model)
    {
        GameObject animal = Child(parent, model);
        SkeletonAnimation skeleton = animal.AddComponent<SkeletonAnimation>();
        foreach (string state in new[] { "idle", "correct", "mistake" })
        {
            for (int i = 1; i <= 3; i++)
            {
                skeleton.state.Data.skeletonData.Animations.Add(new Spine.Animation(state + "_" + i, 1));
            }
        }
        animal.AddComponent<AnimalSpineController>();
        return animal;
    }

    static void BuildSplash()
    {
        Add<SplashScene>(Canvas(), "Splash").nextSceneName = "AppLoad";
    }

    static void BuildAppLoad()
    {
        Transform canvas = Canvas();
        Add<AppLoader>(canvas, "AppLoader");
        Add<DynamicLoadingText>(canvas, "LoadingText");
    }

    static void BuildMainMenu()
    {
        Transform canvas = Canvas();
        AudioManager audio = Audio();
        MenuController menu = Add<MenuController>(canvas, "MainMenu");
        menu.spritesToogle = Toggles();
        menu.imageTutorial = Blank("GardenTutorial");
        audio.toogleButtonsViewController = menu.gameObject;

        DailyRewardPanel daily = Add<DailyRewardPanel>(canvas, "PanelDailyReward");
        daily.Letter = Engine.Prefab("DailyRewardLetter", BuildLetterCell);
        daily.answersText = Resources.Load<TextAsset>("TextFiles/DailyRewardWords");
        daily.tickBoxesParent = Child(daily.transform, "TickBoxes");
        for (int day = 1; day <= 7; day++)
        {
            Add<TickBox>(daily.tickBoxesParent.transform, "Day" + day);
        }
        daily.gameObject.SetActive(false);
        menu.panelDailyReward = daily;

        MetaGameController garden = new GameObject("Garden").AddComponent<MetaGameController>();
        garden.flowerPots = Enumerable.Range(1, 12).Select(i => Add<MetaGameFlowerPot>(garden.transform, "FlowerPot" + i)).ToArray();
        garden.seedEntryPrefab = Engine.Prefab("SeedEntry", root => root.AddComponent<SeedEntry>());
        garden.panelSeedInfo = Add<PanelSeedInfo>(canvas, "PanelSeedInfo").gameObject;
        garden.panelSeedInfo.SetActive(false);

        Add<PanelReward>(canvas, "PanelReward");
        Add<UIParticlesManager>(canvas, "UIParticles");
        Add<TestAds>(canvas, "TestAds");
        Add<Cheats>(canvas, "Cheats");
        // The privacy pop-up, over the menu, which stays open until the player confirms.
        Add<GDPRPopUp>(canvas, "GDPRPopUp").toggleColors = new[] { new Color(0.5f, 0.5f, 0.5f), Color.green };
    }

    static void BuildLevelSelector()
    {
        Transform canvas = Canvas();
        MapControl map = Add<MapControl>(canvas, "Map");
        map.regionsConfig = new[] { new MapControl.RegionClass { bckSprite = Blank("Region1") }, new MapControl.RegionClass { bckSprite = Blank("Region2") } };
        map.regionBottom.bckSprite = Blank("RegionBottom");
        map.defaultImageButton = Blank("LevelOpen");
        map.currentImageButton = Blank("LevelCurrent");
        map.lockedImageButton = Blank("LevelLocked");
        map.startImageButton = Blank("LevelStar");
        map.ContentScrollView = Child(canvas, "Content");
        map.avatarImage = Child(map.ContentScrollView.transform, "Avatar").transform;
        Add<Image>(map.avatarImage, "Picture");
        map.blockRegion = Engine.Prefab("BlockRegion", BuildBlockRegion);

        LevelPopUp popUp = Add<LevelPopUp>(canvas, "LevelPopUp");
        for (int i = 0; i < 7; i++)
        {
            GameObject fruit = Child(popUp.transform, "Fruit" + i);
            fruit.AddComponent<Image>();
            Add<Text>(fruit.transform, "Letter");
            popUp.fruits.Add(fruit);
        }
        popUp.animalsContainer = Child(popUp.transform, "Animals");
        foreach (string model in AnimalModels)
        {
            Child(popUp.animalsContainer.transform, model);
        }
        popUp.gameObject.SetActive(false);
        map.levelPopUp = popUp;

        map.starPopUp = Add<StarPopUp>(canvas, "StarPopUp");
        map.starPopUp.gameObject.SetActive(false);
    }

    // Five level buttons from the bottom up, with the top and bottom markers of a cap region.
    static void BuildBlockRegion(GameObject root)
    {
        BlockRegionControl block = root.AddComponent<BlockRegionControl>();
        ((RectTransform)root.transform).sizeDelta = new Vector2(6, 10);
        block.levelButtonsContainer = Child(root.transform, "LevelButtons");
        for (int i = 0; i < 5; i++)
        {
            GameObject button = Child(block.levelButtonsContainer.transform, "LevelButton" + i);
            button.transform.localPosition = new Vector3(i % 2 == 0 ? -1 : 1, -4 + 2 * i, 0);
            button.AddComponent<Image>();
            block.levelButtons.Add(button.AddComponent<Button>());
            button.AddComponent<Animator>();
            button.AddComponent<LevelButton>();
            Add<Text>(button.transform, "Number");
        }
        block.top = (RectTransform)Child(root.transform, "Top").transform;
        block.top.localPosition = new Vector3(0, 5, 0);
        block.bottom = (RectTransform)Child(root.transform, "Bottom").transform;
        block.bottom.localPosition = new Vector3(0, -5, 0);
        block.comingSoonSprite = Blank("ComingSoon");
    }

    static void BuildGame()
    {
        Transform canvas = Canvas();
        AudioManager audio = Audio();
        GameObject camera = Camera.main.gameObject;
        GameController game = Add<GameController>(canvas, "GameController");
        game.camera = camera.GetComponent<Camera>();
        game.canvas = canvas.GetComponent<Canvas>();
        game.gameCameraController = camera.AddComponent<GameCameraController>();
        game.cheerPanelPhrasesTextAsset = Resources.Load<TextAsset>("TextFiles/CheerPhrases");
        game.lettersInitialPositions = Enumerable.Range(0, 7)
            .Select(i => new Vector3(2 * (float)Math.Sin(i * Math.PI * 2 / 7), -3 + 2 * (float)Math.Cos(i * Math.PI * 2 / 7), 0)).ToArray();

        ViewController view = Add<ViewController>(canvas, "View");
        view.spritesToogleButtons = Toggles();
        view.buttonGarden = Child(view.transform, "ButtonGarden");
        view.buttonGarden.AddComponent<Animator>();
        game.viewController = view;
        audio.toogleButtonsViewController = view.gameObject;

        GameObject cellPrefab = Engine.Prefab("LetterResult", BuildLetterCell);
        GameObject rowPrefab = Engine.Prefab("Row", root => { });
        MapLoader mapLoader = Add<MapLoader>(canvas, "MapLoader");
        mapLoader.letterPrefab = Engine.Prefab("Letter", root => root.AddComponent<GameInputLetter>());
        mapLoader.rowPrefab = rowPrefab;
        mapLoader.letterResultPrefab = cellPrefab;
        mapLoader.animals = AnimalModels.Select(model => Animal(canvas, model).GetComponent<AnimalSpineController>()).ToArray();
        game.mapLoader = mapLoader;
        game.dogSpineController = Animal(canvas, "dog").GetComponent<AnimalSpineController>();

        Transform endScreenAnimals = Child(canvas, "EndScreenAnimals").transform;
        game.endScreenAnimals = AnimalModels.Select(model => Child(endScreenAnimals, model)).ToArray();
        foreach (GameObject animal in game.endScreenAnimals)
        {
            animal.SetActive(false);
        }

        game.lineViewController = Add<LineViewController>(canvas, "Line");
        game.screenshotManager = Add<ScreenshotManager>(canvas, "Screenshot");
        game.extraWordManager = Add<ExtraWordManager>(canvas, "ExtraWords");

        BallsMiniGameController balls = Add<BallsMiniGameController>(canvas, "BallsGame");
        balls.pots = Enumerable.Range(0, 3).Select(i => new BallsMiniGameController.MiniGamePot { potGo = Child(balls.transform, "Pot" + i) }).ToArray();
        for (int i = 0; i < 3; i++)
        {
            balls.pots[i].potGo.transform.localPosition = new Vector3(3 * (i - 1), 0, 0);
        }
        game.ballsMiniGameController = balls;

        RecipeMiniGameController recipe = Add<RecipeMiniGameController>(canvas, "RecipeGame");
        recipe.recipePanel = Child(recipe.transform, "RecipePanel");
        recipe.scrambleWordsPanelParent = Child(recipe.recipePanel.transform, "Rows").transform;
        recipe.lettersRowPrefab = rowPrefab;
        recipe.letterPrefab = cellPrefab;
        recipe.recipePanel.SetActive(false);

        Add<PanelReward>(canvas, "PanelReward");
        Add<UIParticlesManager>(canvas, "UIParticles");
    }

    static void BuildPanelMessage(GameObject root)
    {
        PanelMessage panel = root.AddComponent<PanelMessage>();
        panel.animalSpines = AnimalModels.Select(model => Child(root.transform, model)).ToArray();
    }

    static void BuildPanelShop(GameObject root)
    {
        PanelShop shop = root.AddComponent<PanelShop>();
        shop.shopItems = Enum.GetValues<ShopManager.ShopItemsIds>().Select(id => new PanelShop.PanelShopItem
        {
            name = id.ToString().Substring(id.ToString().IndexOf('_') + 1),
            itemIcon = Blank(id.ToString()),
            shopId = id,
            shopItemType = id.ToString().EndsWith("_noads") ? ShopManager.ShopItemTypes.NonConsumable : ShopManager.ShopItemTypes.Consumable
        }).ToArray();
        shop.buttonDailyDeal = Add<PanelShopItemButton>(root.transform, "DailyDeal");
    }
}
