using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BehaviourTests : GameTest
{
    static T Add<T>(string name) where T : Component
    {
        GameObject go = new GameObject(name);
        // Parented under MainCanvas without keeping world position, so the object lays out in
        // canvas space.
        go.transform.SetParent(GameObject.FindGameObjectWithTag("MainCanvas").transform, false);
        return go.AddComponent<T>();
    }

    static bool Exists<T>() where T : Component
    {
        return Engine.objects.Any(go => go.GetComponent<T>() != null);
    }

    [Fact]
    public void TheDeveloperPanelActsOnlyInDevModeAndFloatingCoinsFlyAndAreReleased()
    {
        Boot();
        Add<DevModeTeller>("DevOnly");
        Find<Cheats>().GiveMoreStars();
        Step();
        // Without dev mode the first frame removes both developer-only objects.
        Assert.False(Exists<TestAds>());
        Assert.False(Exists<DevModeTeller>());
        Assert.Equal("3", MenuController.instance.textCurrencyStars.text);

        // Set before loading, so the scene's objects see dev mode when they start.
        AppConfig.devMode = true;
        Load("MainMenu");
        Add<DevModeTeller>("DevOnly");
        Step();
        Assert.True(Exists<DevModeTeller>());
        TestAds panel = Find<TestAds>();
        panel.DisableAds();
        panel.ShowInterstitial();
        Assert.DoesNotContain("interstitial shows", Log);
        panel.EnableAds();
        panel.ShowInterstitial();
        Assert.Contains("Ads stand-in: interstitial shows", Log);
        panel.CheatCoins(100);
        // The starting 50 coins plus 100.
        Assert.Equal("150", MenuController.instance.textCurrencyCoins.text);
        panel.ShowMessageWithImage();
        Assert.Equal("This is a test text for message panel with a image", PopUpMessageManager.panelMessage.textWithImage.text);

        panel.ShowRewardedVideo();
        Step(2);
        PanelReward.instance.ClaimReward();
        // The 25-coin reward flies as 25 particles; after 100 frames all are released and the
        // total is 150 + 25 = 175.
        Assert.Equal(25, UIParticlesManager.arrayParticles.Count(particle => particle.isEnabled && particle.gameObject.activeSelf));
        Step(100);
        Assert.DoesNotContain(UIParticlesManager.arrayParticles, particle => particle.isEnabled || particle.gameObject.activeSelf);
        Assert.Equal("175", MenuController.instance.textCurrencyCoins.text);
    }

    [Fact]
    public void TimedBehavioursMoveAndAnimateOverTime()
    {
        Boot();
        AtlasSpriteSequencer sequencer = Add<AtlasSpriteSequencer>("Sequencer");
        Image frame = sequencer.gameObject.AddComponent<Image>();
        sequencer.isPingPong = true;
        // Four one-pixel sprites named 0 to 3, so the shown frames spell out the order.
        sequencer.sprites = Enumerable.Range(0, 4).Select(i => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero)).ToArray();
        for (int i = 0; i < 4; i++)
        {
            sequencer.sprites[i].name = i.ToString();
        }
        AutoRotate rotor = Add<AutoRotate>("Rotor");
        rotor.rotSpeed = new Vector3(0, 0, 90);
        CanvasButterfly butterfly = Add<CanvasButterfly>("Butterfly");
        butterfly.rectContainer = (RectTransform)butterfly.transform.parent;
        GameObject holder = Add<Transform>("Holder").gameObject;
        GameObjectGoToPoint flier = new GameObject("Flier").AddComponent<GameObjectGoToPoint>();
        flier.transform.SetParent(new GameObject("Parent").transform);
        flier.transform.parent.SetParent(holder.transform);
        flier.Initialize(new Vector3(3, 0, 0), true);
        Image fill = Add<Image>("Fill");
        ImageAutoFill autoFill = fill.gameObject.AddComponent<ImageAutoFill>();
        autoFill.Initialize(1, Resources.Load<AudioClip>("Sounds/Claim"));
        Text coins = Add<Text>("Coins");
        coins.gameObject.AddComponent<UIIntValueAutoLerp>();
        CustomFPSUI fps = Add<CustomFPSUI>("FPS");
        fps.FPSText = fps.gameObject.AddComponent<Text>();
        Step(2);

        Assert.Equal(holder.transform, flier.transform.parent);
        // The text lerps to the current 50 coins.
        Assert.Equal("50", coins.text);
        Assert.InRange(fill.fillAmount, 0.01f, 0.9f);
        Vector3 firstTarget = butterfly.targetPosition;
        // The target lies within the 1080 by 1920 canvas, centred: x in ±540, y in ±960.
        Assert.InRange(firstTarget.x, -540, 540);
        Assert.InRange(firstTarget.y, -960, 960);
        // The butterfly faces its target: scale x is -1 when the target is to the left.
        Assert.Equal(firstTarget.x < butterfly.transform.localPosition.x ? -1 : 1, butterfly.transform.localScale.x);
        Assert.InRange(Vector3.Distance(butterfly.transform.localPosition, firstTarget), 1, firstTarget.magnitude - 1);
        string frames = frame.sprite.name;
        for (int i = 0; i < 9; i++)
        {
            Step(1, 1f);
            frames += frame.sprite.name;
        }
        // The ten frames read must appear somewhere in the ping-pong cycle 0123 3210, whatever
        // phase they start in.
        Assert.Contains(frames, "01233210123321012332101233210");
        // 90 degrees a second over 9.2 s: nine 1-second steps plus 0.2 s from the two earlier
        // steps.
        Assert.Equal(90 * 9.2f, rotor.transform.localEulerAngles.z, 1);
        Assert.NotEqual(firstTarget, butterfly.targetPosition);
        // The flier destroys itself on arriving, after moving to the holder.
        Assert.True(flier == null);
        Assert.Null(fill.GetComponent<ImageAutoFill>());
        // The fill plays its clip on finishing and then removes its own component.
        Assert.Contains(AudioManager.sources, source => source.clip != null && source.clip.name == "Claim");
        // Frames of one second give 1 frame a second.
        Assert.Equal("FPS - 1.00", fps.FPSText.text);
        StorageManager.AddCurrency(StorageManager.Currencies.Coins, 100);
        Step();
        // One frame after adding 100 the text is still on its way from 50 to 150.
        Assert.Equal("70", coins.text);
    }

    [Fact]
    public void OneShotBehavioursActAtStart()
    {
        Boot();
        // Set before the components are added, so UIReduceOnRetina sees 300 dpi when it starts.
        Screen.dpi = 300;
        UIFitToCanvasSize fit = Add<UIFitToCanvasSize>("Fit");
        fit.canvasRect = (RectTransform)fit.transform.parent;
        Transform retina = Add<UIReduceOnRetina>("Retina").transform;
        GameObject kept = new GameObject("Kept");
        kept.AddComponent<DontDestroyOnLoad>();
        new GameObject("Rewards").AddComponent<LevelsRewardManager>();
        Add<TestNotificationDates>("NotificationDates");
        GenericSimpleTextInitializer initializer = Add<GenericSimpleTextInitializer>("Initializer");
        initializer.textComponent = initializer.gameObject.AddComponent<Text>();
        initializer.Initialize("Hello");
        TickBox tickBox = MenuController.instance.panelDailyReward.tickBoxesParent.GetComponentsInChildren<TickBox>(true)[0];
        tickBox.Initialize(false);
        Assert.False(tickBox.tick.activeSelf);
        Assert.True(tickBox.iconReward.activeSelf);
        tickBox.ShowTick();
        Assert.True(tickBox.tick.activeSelf);
        Step();

        // The fit copies the 1080 by 1920 canvas size and then removes itself.
        Assert.Equal(new Vector2(1080, 1920), ((RectTransform)fit.transform).sizeDelta);
        Assert.Null(fit.GetComponent<UIFitToCanvasSize>());
        Assert.Equal(1 / 1.5f, retina.localScale.x, 3);
        Assert.Null(retina.GetComponent<UIReduceOnRetina>());
        Assert.Equal("Hello", initializer.textComponent.text);
        Assert.Contains("can schedule: True", Log);
        // The notification check reports True before it reports False.
        Assert.True(Log.IndexOf("can schedule: True") < Log.IndexOf("can schedule: False"));
        LevelsRewardManager.AddLevel(10, LevelsRewardManager.RewardedLevel.RewardTypes.Region);
        Load("LevelSelector");
        // DontDestroyOnLoad keeps this object through the scene load.
        Assert.True(kept != null);
        Assert.Equal(10, Assert.Single(LevelsRewardManager.instance.rewardedLevels).levelId);
    }

    [Fact]
    public void TheSplashAndDelayedLoadsMoveOnAndTheLoadingTextCycles()
    {
        // Port 1 on the loopback address, so server requests end in an error without leaving the
        // machine.
        System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:1/");
        Load(Scenes.First);
        // The splash holds for at least 28 frames and moves on by frame 31.
        Step(28);
        Assert.Equal(Scenes.First, Scene);
        Step(3);
        Assert.Equal("AppLoad", Scene);
        Text loading = Find<DynamicLoadingText>().loadingText;
        Step(15);
        // The loading text gains a dot between 15 and 25 frames in.
        Assert.Equal("Loading", loading.text);
        Step(10);
        Assert.Equal("Loading.", loading.text);

        Add<LoadSceneWithDelay>("Later").sceneName = "MainMenu";
        // The delayed load moves on between 17 and 22 frames.
        Step(17);
        Assert.Equal("AppLoad", Scene);
        Step(5);
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void AnAnimalButtonReactsOnceASecond()
    {
        PlayLevel(2);
        AnimalSpineController cow = GameController.instance.animalSpineController;
        AnimalSpineControllerButton button = Add<AnimalSpineControllerButton>("CowButton");
        button.animal = cow;
        button.animalName = "cow";
        button.state = AnimalSpineController.AnimalAnimationStates.Mistake;

        Engine.SendMessage(button, "OnMouseDown");
        // The second press comes at once and is ignored, so only one mistake animation is logged.
        Engine.SendMessage(button, "OnMouseDown");
        Assert.StartsWith("mistake_", cow.skeletonAnimation.state.CurrentAnimationName);
        Assert.Equal(1, LogCount("SpineAnimal playing: mistake_"));
        // 11 frames later the animal is back to idle, and the button reacts again.
        Step(11);
        Assert.StartsWith("idle_", cow.skeletonAnimation.state.CurrentAnimationName);
        button.PlayAnimation();
        Assert.Equal(2, LogCount("SpineAnimal playing: mistake_"));
    }
}
