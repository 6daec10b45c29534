// The start: Unity's part and the player's.
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

// Creates the GameController, its hidden game-over menu and the barricade. The controller exists
// before any frame runs, so the FindObjectOfType on the next line already finds it.
var barricade = Scene.Barricade();
var game = Object.FindObjectOfType<GameController>();
// A point at x -5, z 4 with the tag the tests give camper points; the melee point below is the one
// the tests give melee bots.
Scene.Obj("cover", -5, 4, tag: "CoverPoint");
Scene.Obj("melee point", 2, 2, tag: "MeleePoint").AddComponent<BotMeleePoint>();
// Bots start at z 30 at the given x. The camper's muzzle flash is a child object, so it moves and
// is removed together with the bot.
var camper = Scene.Bot("camper", BotType.camper, BotWeaponType.gun, -5, out _);
camper.weaponFlash = Scene.Obj("gun", 0, 0, camper.gameObject).AddComponent<vp_MuzzleFlash>();
// Only the melee bot's centre object is kept, so that it can be destroyed at second 16.
var melee = Scene.Bot("melee", BotType.melee, BotWeaponType.melle, 0, out var meleeCenter);
var boss = Scene.Bot("boss", BotType.melee, BotWeaponType.melle, 5, out _);
(boss.isBoss, boss.damage) = (true, 10);
// Buttons at x 100 and 200, shared by ShowHide and Resizer.
GameObject[] buttons = { Scene.Obj("button 1", 100), Scene.Obj("button 2", 200) };
var showHide = Scene.Obj("show hide").AddComponent<ShowHide>();
(showHide.menu, showHide.btn1, showHide.btn2) = (new[] { game.gameOverMenu }, buttons[0], buttons[1]);
Scene.Obj("resizer").AddComponent<Resizer>().btn = buttons;

// A bot whose object has left the scene is no longer active and enabled, so it prints as removed.
// Otherwise the line shows its state, z to one decimal and its health.
string Line(BotController b) => $"{b.gameObject.name} " + (b.isActiveAndEnabled ? $"{b.botState} z {b.transform.position.z:F1} {b.health}" : "removed");
// Each simulated second is 30 frames of 1/30 s. The loop ends only when timeScale reaches 0, which
// GameOverNow sets.
for (int frame = 1; Time.timeScale > 0; frame++)
{
    Engine.Frame(1 / 30f);
    // Logging and the scripted events happen only on every 30th frame, so second = frame / 30 is
    // always a whole number.
    if (frame % 30 != 0) continue;
    int second = frame / 30;
    Debug.Log($"{second} s: {Line(camper)} | {Line(melee)} | {Line(boss)} | barricade hp {barricade.hp} armor {barricade.armor} | killed {game.zombieKilled}");
    // While the camper is in action, its body loses 25 per second, so a full 100 reaches 0 after
    // four such seconds.
    if (camper.action && camper.health > 0)
        camper.body.CurrentHealth -= 25;
    // At second 16 the melee bot's centre is destroyed, which calls OnDestroy on its components
    // the way a centre shot would.
    if (second == 16)
        Object.Destroy(meleeCenter);
    if (second == 20)
    {
        (Screen.width, Screen.height) = (1280, 720);
        // The screen grows to 1280 by 720, and an extra frame runs with U down, the key the
        // Resizer test uses to refit buttons.
        Engine.Frame(1 / 30f, KeyCode.U);
    }
}
// One more frame after the game ends lets behaviours react to the open menu. With timeScale 0 its
// deltaTime is 0, so time stands still.
Engine.Frame(1 / 30f);
Debug.Log($"game over: menu {game.gameOverMenu.activeSelf}, buttons {buttons[0].activeSelf} {buttons[1].activeSelf} at x {buttons[0].transform.position.x:F1} " +
    $"{buttons[1].transform.position.x:F1}, killed {game.zombieKilled}, centre shot {melee.GetComponent<ScoreForDestroy>().centerShot}");

// The scene file's part, used by the tests too.
public static class Scene
{
    /// <summary>
    /// Places a new object at local (x, 0, z) under parent, or at the root when parent is null; tag
    /// stays null unless given.
    /// </summary>
    public static GameObject Obj(string name, float x = 0, float z = 0, GameObject parent = null, string tag = null)
    {
        var go = new GameObject(name) { tag = tag };
        (go.transform.parent, go.transform.localPosition) = (parent?.transform, new Vector3(x, 0, z));
        return go;
    }

    /// <summary>
    /// Builds a sound object holding one 0.5 s clip named after it. It is created inactive, so its
    /// behaviours do not run until it is activated.
    /// </summary>
    static GameObject Sound(string name)
    {
        var go = Obj(name);
        go.SetActive(false);
        go.AddComponent<AudioSource>();
        go.AddComponent<PlayRandomSound>().clips = new[] { new AudioClip { name = name, length = 0.5f } };
        go.AddComponent<DestroyAfterTimer>();
        return go;
    }

    /// <summary>
    /// Armour starts full at 50 of 50, and hp is not set here. The three Images on the barricade
    /// object serve as health bar, armour bar and red effect.
    /// </summary>
    public static Barricade Barricade()
    {
        var game = Obj("game").AddComponent<GameController>();
        game.gameOverMenu = Obj("game over menu");
        game.gameOverMenu.SetActive(false);
        var go = Obj("barricade", tag: "Barricade");
        var barricade = go.AddComponent<Barricade>();
        (barricade.maxHP, barricade.maxArmor, barricade.armor) = (100, 50, 50);
        (barricade.barHealth, barricade.barArmor, barricade.redEffect) = (go.AddComponent<Image>(), go.AddComponent<Image>(), go.AddComponent<Image>());
        return barricade;
    }

    /// <summary>
    /// The bot gets a 100-health body and a 50-health head with its own collider. Centre sits under
    /// head, so removing head also removes centre; it is handed out for callers to destroy.
    /// </summary>
    public static BotController Bot(string name, BotType type, BotWeaponType weapon, float x, out GameObject center)
    {
        var go = Obj(name, x, 30);
        go.AddComponent<NavMeshAgent>();
        go.AddComponent<BoxCollider>();
        var bot = go.AddComponent<BotController>();
        (bot.botType, bot.weaponType) = (type, weapon);
        bot.body = go.AddComponent<vp_DamageHandler>();
        bot.body.MaxHealth = 100;
        var head = Obj("head", 0, 0, go);
        bot.head = head.AddComponent<vp_DamageHandler>();
        bot.head.MaxHealth = 50;
        head.AddComponent<BoxCollider>();
        center = Obj("center", 0, 0, head);
        center.AddComponent<CenterShot>();
        bot.animator = Obj("model", 0, 0, go).AddComponent<Animator>();
        bot.healthBarContainer = Obj("bar", 0, 0, go);
        bot.healthBar = Obj("fill", 0, 0, bot.healthBarContainer).AddComponent<Image>();
        go.AddComponent<ScoreForDestroy>();
        (bot.attackSound, bot.bossAttackSound, bot.deathSound) = (Sound("attack"), Sound("boss attack"), Sound("death"));
        return bot;
    }
}
