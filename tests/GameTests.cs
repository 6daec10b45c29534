/*
 * xUnit tests that build small scenes with Scene, step the engine stub in 0.1 s frames and check
 * bots, the barricade, sounds and UI. Each test starts from a cleared engine and reads captured
 * console output to tell which sounds played. Helpers create a barricade with its controller, a
 * point and a bot, then run one frame so Awake and Start have run before any assertion.
 */
using UnityEngine;
using Xunit;

public class GameTests
{
    readonly System.IO.StringWriter log = new();

    /// <summary>
    /// xUnit makes a new instance per test, so each test gets a fresh engine and its own log, which
    /// catches Debug.Log and AudioSource.Play output.
    /// </summary>
    public GameTests() { Engine.Clear(); System.Console.SetOut(log); }

    /// <summary>
    /// Runs 0.1 s frames until under 0.01 s remains. The margin absorbs float error, so 0.3 gives
    /// three frames, not four, and 0.05 gives one.
    /// </summary>
    static void Run(float seconds = 0.1f)
    {
        for (; seconds > 0.01f; seconds -= 0.1f) Engine.Frame(0.1f);
    }

    static bool Is(BotController bot, string state) => bot.animator.GetCurrentAnimatorStateInfo(0).IsName(state);

    bool Played(GameObject sound) => log.ToString().Contains("sound: " + sound.name);

    /// <summary>
    /// Each call adds another barricade and controller. The bot starts at z 30, so the default
    /// point at z 26 is 4 units ahead.
    /// </summary>
    static BotController Bot(out GameObject center, BotType type = BotType.camper, float z = 26)
    {
        Scene.Barricade();
        Scene.Obj("point", 0, z, tag: type == BotType.camper ? "CoverPoint" : "MeleePoint");
        var bot = Scene.Bot("bot", type, BotWeaponType.melle, 0, out center);
        Run();
        return bot;
    }

    /// <summary>
    /// Splits the damage into two quarters and a half, with frames in between; the first two
    /// quarters must not reach hp.
    /// </summary>
    static Barricade Hit(float armor, float damage)
    {
        var barricade = Scene.Barricade();
        barricade.armor = armor;
        Run();
        barricade.GetDamage(damage / 4);
        barricade.GetDamage(damage / 4);
        Assert.Equal(100, barricade.hp);
        Run();
        barricade.GetDamage(damage / 2);
        Run();
        return barricade;
    }

    [Fact]
    public void BarricadeHitTakesArmourFirstAndFlashes()
    {
        // With armour 50 and damage 20, armour ends at 35 and hp at 95, so 15 went to armour and 5
        // to hp. The bars show 95/100 and 35/50.
        var barricade = Hit(50, 20);
        Assert.Equal((95, 35, 0.95f, 0.7f), (barricade.hp, barricade.armor, barricade.barHealth.fillAmount, barricade.barArmor.fillAmount));
        Run(1);
        Assert.Equal(0.1f, barricade.redEffect.color.a, 3);
    }

    [Fact]
    public void BarricadeFallingWithoutArmourEndsTheGame()
    {
        // No armour and 100 damage take all 100 hp, so the game must be over.
        Assert.True(Hit(0, 100).hp == 0 && GameController.Instance.gameOverMenu.activeSelf && Time.timeScale == 0);
    }

    [Fact]
    public void BotRunsToItsPointCrouchesThenActs()
    {
        // A melee bot whose point is only 1 unit away must also be sitting after half a second.
        var near = Bot(out _, BotType.melee, 29);
        var bot = Bot(out _);
        Assert.True(bot.botState == BotState.run && Is(bot, "run"));
        Run(0.5f);
        Assert.True(bot.botState == BotState.sitting && Is(bot, "idle") && bot.GetComponent<BoxCollider>().center.y == -4 && near.botState == BotState.sitting);
        Run(2);
        Assert.Equal((0f, BotState.sitting), (bot.GetComponent<BoxCollider>().center.y, bot.botState));
        Run(0.7f);
        Assert.Equal(BotState.action, bot.botState);
    }

    [Fact]
    public void BotWithNoPointOrOffTheNavMeshIsDestroyed()
    {
        // The lost melee bot never gets a MeleePoint, since only the CoverPoint from the next line
        // exists.
        var lost = Scene.Bot("lost", BotType.melee, BotWeaponType.melle, 0, out _);
        var off = Bot(out _);
        off.GetComponent<UnityEngine.AI.NavMeshAgent>().isOnNavMesh = false;
        Run(0.3f);
        Assert.False(off.isActiveAndEnabled || lost.isActiveAndEnabled);
    }

    [Fact]
    public void BotInActionShootsTheBarricade()
    {
        var bot = Bot(out _);
        bot.weaponType = BotWeaponType.gun;
        bot.weaponFlash = Scene.Obj("gun", 0, 0, bot.gameObject).AddComponent<vp_MuzzleFlash>();
        Run(6);
        Assert.True(Is(bot, "attackShoot") && Played(bot.attackSound) && Object.FindObjectOfType<Barricade>().hp < 100);
    }

    [Fact]
    public void MeleeBossStrikesWithItsOwnSound()
    {
        var bot = Bot(out _, BotType.melee);
        bot.isBoss = true;
        Run(6);
        Assert.True(Is(bot, "attackMelee") && Played(bot.bossAttackSound));
    }

    [Fact]
    public void BotLosesHealthUpToItsMaxDiesOnceAndIsRemoved()
    {
        var bot = Bot(out _);
        // Health above the maximum is expected to read 100; 70 then gives a bar fill of 70/100.
        bot.body.CurrentHealth = 130;
        Run();
        Assert.Equal(100, bot.health);
        bot.body.CurrentHealth = 70;
        Run();
        Assert.Equal((70, 0.7f), (bot.health, bot.healthBar.fillAmount));
        bot.body.CurrentHealth = 0;
        Run(0.2f);
        // A second Death after the bot has already died must not count another kill.
        bot.Death();
        Assert.Equal(1, GameController.Instance.zombieKilled);
        Assert.True(!bot.healthBarContainer.activeSelf && Is(bot, "death") && Played(bot.deathSound) && Object.FindObjectOfType<DestroyAfterTimer>() != null);
        Run(0.5f);
        Assert.False(bot.GetComponent<BoxCollider>().enabled || bot.head.GetComponent<BoxCollider>().enabled);
        Run(5);
        Assert.False(bot.isActiveAndEnabled || Object.FindObjectOfType<DestroyAfterTimer>() != null);
    }

    [Fact]
    public void CenterShotKillsTheBotAsTheHeadCountsDouble()
    {
        var bot = Bot(out var center);
        // In the stub, destroying the centre runs OnDestroy on its components, which must set
        // centerShot and count the kill.
        Object.Destroy(center);
        Run();
        Assert.True(bot.GetComponent<ScoreForDestroy>().centerShot);
        Assert.Equal(1, GameController.Instance.zombieKilled);
    }

    [Fact]
    public void ResizerFitsButtonsToTheScreen()
    {
        (Screen.width, Screen.height) = (1280, 720);
        // At 1280 by 720 the button at x 90 is expected at 120. It stays there after the screen
        // shrinks and returns to 90 only on the frame with U down.
        var button = Scene.Obj("button", 90).transform;
        Scene.Obj("resizer").AddComponent<Resizer>().btn = new[] { button.gameObject };
        Run();
        Assert.Equal(120, button.position.x, 3);
        (Screen.width, Screen.height) = (800, 600);
        Run();
        Assert.Equal(120, button.position.x, 3);
        Engine.Frame(0.1f, KeyCode.U);
        Assert.Equal(90, button.position.x, 3);
    }

    [Fact]
    public void ShowHideShowsButtonsWhileAMenuIsOpen()
    {
        // The buttons start active and must follow the menu: hidden while it is closed, shown once
        // it opens.
        var showHide = Scene.Obj("show hide").AddComponent<ShowHide>();
        (showHide.menu, showHide.btn1, showHide.btn2) = (new[] { Scene.Obj("menu") }, Scene.Obj("1"), Scene.Obj("2"));
        showHide.menu[0].SetActive(false);
        Run();
        Assert.False(showHide.btn1.activeSelf || showHide.btn2.activeSelf);
        showHide.menu[0].SetActive(true);
        Run();
        Assert.True(showHide.btn1.activeSelf && showHide.btn2.activeSelf);
    }
}
