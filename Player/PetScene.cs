// The pet game's part of the main scene (UIManager, MenuManager, SpawnScript and their helpers) and the
// small parts that sit beside it in the same scene.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    /// <summary>
    /// PetCount sizes the pet pool, the blend panel's cats and the new-cats elements, while the
    /// picker builds PetCount + 1 cards, four for three pets.
    /// </summary>
    public const int PetCount = 3;

    /// <summary>
    /// This method gets no UIManager, so the fields it must fill on one come back as wireUIManager,
    /// a delegate that captures the objects built below and sets them when the caller runs it on a
    /// manager.
    /// </summary>
    static void BuildPetParts(Transform ui, GameObject spawnPoint, GameObject muteToggle, GameObject crossPromoButton,
        GameObject[] balls, out Action<UIManager> wireUIManager)
    {
        // The pets: each with a rigidbody, a sound and a sprite child that collides.
        var pool = Add<AnimalPool>(Obj("AnimalPool"));
        // A pet's ID is its index here, which GetAnimalWithID reads back, so Cat0 is the starting
        // pet.
        pool.Animals = new AnimalInfo[PetCount];
        for (int i = 0; i < PetCount; i++)
        {
            var pet = Prefab("Cat" + i);
            pet.tag = "Cat";
            var cat = Add<CatScript>(pet);
            // type is set to the same index as the pet's slot in Animals.
            cat.type = i;
            Add<Rigidbody2D>(pet);
            Add<AudioSource>(pet);
            var sprite = Obj("Sprite", pet.transform);
            Add<SpriteRenderer>(sprite).sprite = new Sprite { name = "cat" + i, rect = new Rect(0, 0, 100, 100) };
            // The collider goes on the Sprite child, not on the pet root that holds the
            // Rigidbody2D.
            Collider(sprite);
            // stackCount is i * 10, so the pets unlock at highscores 0, 10 and 20, and every pet
            // shares the one flying clip.
            pool.Animals[i] = new AnimalInfo { prefab = pet, flyingSound = Resources.Load<AudioClip>("catLunched"), stackCount = i * 10 };
        }

        var inputGo = Obj("GameInput");
        var gameInput = Add<GameInput>(inputGo);
        gameInput.InvalidAimAngles = new Vector2(100, 260);

        var spawner = Obj("Spawner");
        spawner.transform.position = new Vector3(-0.8f, -2.5f, 0);
        var petArrow = Obj("Arrow", spawner.transform);
        Add<SpriteRenderer>(Obj("ArrowSprite", petArrow.transform)).sprite = Sprite("arrow");
        // AimingArrow finds its renderer in the ArrowSprite child through GetComponentInChildren,
        // and takes the Arrow object's scale as it stands on first use as Length 1.
        Add<AimingArrow>(petArrow);
        Add<SpriteRenderer>(Obj("GhostArrow", spawner.transform)).sprite = Sprite("arrow");
        var spawn = Add<SpawnScript>(spawner);
        spawn.animalParent = Obj("AnimalParent").transform;
        spawn.MinArrowLength = 10;
        // The spawner's prefabs are the pool's, in ID order, so index i names the same pet in
        // both.
        spawn.snowBalls = Array.ConvertAll(pool.Animals, a => a.prefab);
        // gameInput is handed over through Set, as are blendPanel and the slider sounds below.
        Set(spawn, "gameInput", gameInput);

        var menu = Obj("MenuManager");
        var particleCamera = Obj("ParticleCamera", menu.transform);
        var particleImage = Add<RawImage>(Obj("ParticleImage", ui));
        var menuManager = Add<MenuManager>(menu);
        menuManager.AudioToggleGameObject = muteToggle;
        menuManager.ParticleEffectCamera = particleCamera;
        menuManager.ParticleEffectImage = particleImage;
        var blend = Obj("BlendPanel", ui, false);
        var blendPanel = Add<BlendPanel>(blend);
        // SetupPanel(show, catIndex) shows BlendCat i only when i equals catIndex, so one slot per
        // pet keeps the indices aligned, and -1 shows none.
        blendPanel.cats = new GameObject[PetCount];
        for (int i = 0; i < PetCount; i++) blendPanel.cats[i] = Obj("BlendCat" + i, blend.transform, false);
        Set(menuManager, "blendPanel", blendPanel);

        // The pet game's UI.
        var popup = Obj("Popup", ui, false);
        var rewarded = RewardedPopup("PetRewardedPopup", ui);
        var image = CapturePopup("PetCapturePopup", ui);
        var stageInfo = Obj("StageInfo", ui, false);
        Img("StageImage", stageInfo.transform);
        Label("StageCount", stageInfo.transform);

        var snowIconPrefab = Prefab("SnowIcon");
        Add<Image>(snowIconPrefab);
        var snowIcons = Add<SnowIconField>(Obj("SnowIconField", ui));
        snowIcons.iconPrefab = snowIconPrefab;
        snowIcons.imageA = Sprite("snow_open");
        snowIcons.imageB = Sprite("snow_used");
        var timeBarGo = Obj("TimeBar", ui);
        Img("Bar", timeBarGo.transform);
        Img("BarImage", timeBarGo.transform);
        var timeBar = Add<TimeBar>(timeBarGo);

        var heartPrefab = Prefab("Heart");
        Add<Image>(heartPrefab);
        var hearts = Add<HeartIconField>(Obj("HeartIconField", ui));
        hearts.heartPrefab = heartPrefab;
        hearts.imageA = Sprite("heart_full");
        hearts.imageB = Sprite("heart_empty");

        var gameCounter = Add<GameCounter>(Obj("GameCounter", ui));
        gameCounter.counter = Counter("TimeCounter", gameCounter.transform);
        // Show reports the counter's alpha through this CanvasGroup.
        Add<CanvasGroup>(gameCounter.counter.gameObject);

        var background = Prefab("Background");
        Add<SpriteRenderer>(background).sprite = Sprite("background");
        var backgrounds = Add<BackgroundManager>(Obj("BackgroundManager"));
        backgrounds.BackgroundHeight = 10;
        backgrounds.BackgroundPrefab = background;

        var cheat = Obj("CheatConsole", ui);
        var cheatConsole = Add<CheatConsole>(cheat);
        cheatConsole.log = Label("Log", cheat.transform);

        var noAds = Obj("NoAdsButton", ui);
        Add<Image>(noAds);
        Add<Button>(noAds);
        Add<HideIfNeeded>(noAds);

        // The cat picker: card 0 (the -1 player entry) and one card a cat; SliderBehaviour reads card i as
        // skin i - 1, so cards 2 and up carry the lock "Lock (i - 1)".
        var scroll = Obj("Scroll View", ui);
        scroll.transform.position = new Vector3(360, 640, 0);   // screen-space canvas: the picker spans the screen, centred
        Add<AudioSource>(scroll);
        var content = Obj("Content", scroll.transform);
        var cards = new List<RectTransform>();
        // The loop runs to PetCount inclusive, giving cards Cat (0) to Cat (3), where card 1 is
        // skin 0 and so gets no lock.
        for (int i = 0; i <= PetCount; i++)
        {
            var card = Obj("Cat (" + i + ")", content.transform);
            Add<Image>(card);
            Add<Button>(card).enabled = false;
            if (i >= 2) Add<Image>(Obj("Lock (" + (i - 1) + ")", card.transform));
            // cards keeps the RectTransforms in creation order, the order in which card i maps to
            // skin i - 1.
            cards.Add((RectTransform)card.transform);
        }
        var slider = Add<SliderBehaviour>(scroll);
        slider.content = (RectTransform)content.transform;
        slider.cats = cards;
        slider.restoreButton = Obj("RestoreButton", ui);
        // Both scroll directions get the same clip.
        Set(slider, "sliderSoundLeft", Resources.Load<AudioClip>("buttonPushed"));
        Set(slider, "sliderSoundRigth", Resources.Load<AudioClip>("buttonPushed"));

        var newCats = Obj("NewCatsPopup", ui);
        var newCatElements = new GameObject[PetCount];
        // Slot 0 holds a frame, not a cat; slots 1 and 2 hold NewCat1 and NewCat2, so there is no
        // NewCat0.
        newCatElements[0] = Obj("NewCatFrame", newCats.transform, false);
        for (int i = 1; i < PetCount; i++) newCatElements[i] = Obj("NewCat" + i, newCats.transform, false);
        Add<DisplayNewCats>(newCats).elements = newCatElements;

        Add<ScaleToFillScreen>(Obj("Background Fill", ui));
        var element = Obj("BlendElement", ui);
        Add<Animator>(element);
        Add<UIElement>(element).stateName = "Blend";
        Add<SplashDelay>(Obj("SplashDelay"));

        var petParticles = Obj("PetParticleLayer", ui);
        var tutorialButton = Obj("HelpButton", ui);
        var tutorialPage = Obj("HelpPage", ui);
        var upper0 = Obj("PetUpperMenu", ui);
        var upper1 = Obj("PetUpperGame", ui);
        var arrows = new[] { Obj("ArrowLeft", ui), Obj("ArrowRight", ui) };
        // The lambda only reads objects already built here; nothing on the manager changes until
        // the caller invokes it.
        wireUIManager = manager =>
        {
            manager.upperChildren = new[] { upper0, upper1 };
            manager.toggleElements = new[] { muteToggle.GetComponent<Toggle>() };
            // popups lists the plain popup, the rewarded popup and the capture popup, in that
            // order.
            manager.popups = new[] { popup, rewarded, image };
            manager.tutorialElements = new[] { tutorialButton, tutorialPage };
            manager.arrows = arrows;
            manager.particelLayer = petParticles;
            manager.stageInfo = stageInfo;
            manager.stageImages = new[] { Sprite("stage1"), Sprite("stage2"), Sprite("stage3") };
            manager.crossPromoButton = crossPromoButton;
            manager.snowIcons = snowIcons;
            manager.timeBar = timeBar;
        };
    }
}
