// The game's prefabs, as the engine would keep them in the project: inactive templates under an
// asset root, art as blank placeholders. The heroes and the locked-chest pickups are registered by
// name, so the settings data files can name them.
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game;
using Assets.Scripts.Player.Weapons;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Effects;
using Assets.Scripts.UI.Followers;
using Assets.Scripts.UI.LockedChests;
using Assets.Scripts.UI.Shop;
using Assets.Scripts.UI.Windows;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// Static registry of inactive templates. Register must run before any property is read, and
    /// the private helpers below read _root, so they only work after Register has set it.
    /// </summary>
    public static class Prefabs
    {
        /// <summary>
        /// Every hero template is put on this layer by Hero.
        /// </summary>
        public const int HeroLayer = 16;
        /// <summary>
        /// The position in this array becomes each hero's _serializationIndex, from Knight 0 to
        /// Ninja 4. Each name is also the key the hero is registered under.
        /// </summary>
        public static readonly string[] HeroNames = { "Knight", "PiggyBank", "Viking", "Samurai", "Ninja" };

        /// <summary>
        /// Parent of every template that has no other parent; set by Register and used as the
        /// default parent by Solid, Trigger, Block, Piece and Ui.
        /// </summary>
        private static Transform _root;

        public static List<LevelBlock> Blocks { get; private set; }
        public static LevelBlock BossBlock { get; private set; }
        public static LevelBlock UnlockableBlock { get; private set; }
        public static LevelBlock TutorialBlock { get; private set; }
        public static List<GameObject> Monsters { get; private set; }
        public static List<GameObject> Pirates { get; private set; }
        public static GameObject Chest { get; private set; }
        public static GameObject Scroll { get; private set; }
        public static GameObject Gold { get; private set; }
        public static GameObject PirateSmallChest { get; private set; }
        public static GameObject Tree { get; private set; }
        public static ChestScript TowerChest { get; private set; }
        public static ChestScript GiftTowerChest { get; private set; }
        public static ExclamScript Exclam { get; private set; }
        public static GameObject InvulnerabilityEffect { get; private set; }
        public static BloodScript Ash { get; private set; }
        public static BloodScript BloodCube { get; private set; }
        public static BloodScript BoulderPart { get; private set; }
        public static BloodScript Bubble { get; private set; }
        public static ShopItem ShopItem { get; private set; }
        public static FollowersWindowItem FollowersWindowItem { get; private set; }
        public static ChestSlot ChestSlot { get; private set; }
        public static DailyQuestView DailyQuestView { get; private set; }
        public static ResourceElement Coin { get; private set; }
        public static ResourceElement Crown { get; private set; }
        public static ResourceElement Star { get; private set; }

        /// <summary>Builds every prefab under a new asset root and registers the named ones.</summary>
        public static void Register()
        {
            // Each call builds a fresh root and a fresh set of templates, and reassigns every
            // property below.
            var root = new GameObject("Prefabs");
            Engine.MarkAsAsset(root);
            _root = root.transform;

            // Builds one Weapon template per type, with its _type set. The same five-element array
            // goes to every hero's WeaponsController, so all heroes point at the same weapon
            // objects.
            var weapons = new[] { WeaponType.None, WeaponType.Sword, WeaponType.Axe, WeaponType.Hammer, WeaponType.Spear }
                .Select(type => Set(Add<Weapon>("Weapon" + type, _root), "_type", type)).ToArray();
            for (var i = 0; i < HeroNames.Length; i++)
            {
                // Hero gets index i, so the serialization index follows the order of HeroNames.
                Resources.RegisterAsset(HeroNames[i], Hero(HeroNames[i], i, weapons));
            }

            // Holds both the orcs and the obstacles. Each extra string passed to Monster names a
            // bool field that is set to true. The Bridge, Tnt and Boulder obstacles go through
            // Solid without the Monster tag.
            Monsters = new List<GameObject>
            {
                Monster("Orc"), Monster("ArmedOrc", "_isArmed"), Monster("ShieldOrc", "_hasShield"), Monster("HelmetOrc", "_hasHelmet"),
                Monster("HairyOrc", "_isHairy"), Monster("BigOrc", "_isBig"), Obstacle<BridgeScript>("Bridge"), Obstacle<TntScript>("Tnt"),
                Obstacle<BoulderScript>("Boulder")
            };
            Pirates = new List<GameObject> { Monster("Pirate"), Monster("ArmedPirate", "_isArmed") };
            Chest = Solid<ChestScript>("Chest").gameObject;
            Scroll = Trigger("Scroll");
            Gold = Trigger("Gold");
            // Gold is the only trigger pickup given a tag here.
            Gold.tag = "Gold";
            PirateSmallChest = Solid<ChestScript>("PirateSmallChest").gameObject;
            TowerChest = Solid<ChestScript>("TowerChest");
            GiftTowerChest = Solid<ChestScript>("GiftTowerChest");
            Tree = Node("Tree", _root);
            Tree.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "Tree" };
            Exclam = Add<ExclamScript>("Exclam", _root);
            InvulnerabilityEffect = Node("InvulnerabilityEffect", _root);

            // Both regular blocks get three spawn points, so their spawn points sit at x 2, 6 and
            // 10 and their gold points at x 0, 4 and 8.
            Blocks = new List<LevelBlock> { Block("Block1", null, 3), Block("Block2", null, 3) };
            // The boss is built like any monster under the root, then moved under the boss block
            // by Block, so it travels with that block.
            BossBlock = Block("BossBlock", Monster("Boss", "_isBoss", "_isBig"), 1);
            UnlockableBlock = Block("UnlockableBlock", null, 1);
            // Zero spawn points leave the tutorial block with empty spawn and gold arrays.
            TutorialBlock = Block("TutorialBlock", null, 0);

            // Pieces are kept inactive, so the templates themselves never run.
            Ash = Piece("Ash");
            BloodCube = Piece("BloodCube");
            BoulderPart = Piece("BoulderPart");
            Bubble = Piece("Bubble");

            foreach (var rarity in new[] { "Tutorial", "Common", "Rare", "Epic" })
            {
                // The object is named, for example, "CommonChestPickup". The component's name is
                // the GameObject's name, so that string is also the registration key.
                var pickup = Trigger(rarity + "ChestPickup").AddComponent<LockedChestPickup>();
                // Enum.Parse needs each rarity string to match a LockedChestRarity member exactly.
                // Otherwise it throws ArgumentException.
                Resources.RegisterAsset(pickup.name, Set(pickup, "_rarity", System.Enum.Parse(typeof(LockedChestRarity), rarity)));
            }

            ShopItem = Ui<ShopItem>("ShopItem");
            FollowersWindowItem = Ui<FollowersWindowItem>("FollowersWindowItem");
            // These children are assigned explicitly before Wire runs. Wire only fills fields that
            // are still null, so it leaves these alone. Set returns its target, which lets two Set
            // calls nest.
            var available = UiNode("AvailableBackground", FollowersWindowItem.transform);
            Set(Set(FollowersWindowItem, "_availableBackground", available), "_selectionToggle", Ui<ToggleComponent>("SelectionToggle", available.transform));
            var buy = Ui<ButtonComponent>("BuyButton", FollowersWindowItem.transform);
            Set(Set(FollowersWindowItem, "_buyButton", buy), "_buyPriceLabel", Ui<TextMeshProUGUI>("BuyPriceLabel", buy.transform));
            ChestSlot = Ui<ChestSlot>("ChestSlot");
            // The order is Empty, Occupied, UnlockInProgress, Unlocked. Index 1 is the Occupied
            // background, which hosts the occupied title below.
            var backgrounds = new[] { "Empty", "Occupied", "UnlockInProgress", "Unlocked" }.Select(n => Ui<Image>(n + "Background", ChestSlot.transform).gameObject).ToArray();
            // Set expects arrays as object[], and converts them to the field's element type.
            Set(ChestSlot, "_backgrounds", backgrounds.Cast<object>().ToArray());
            Set(ChestSlot, "_occupiedTitle", Ui<TextLocalizator>("OccupiedTitle", backgrounds[1].transform));
            var priceGroup = UiNode("UnlockPriceGroup", ChestSlot.transform);
            Set(Set(ChestSlot, "_unlockPriceGroup", priceGroup), "_unlockPrice", Ui<TextMeshProUGUI>("UnlockPrice", priceGroup.transform));
            var free = Ui<TextMeshProUGUI>("FreeUnlockLabel", ChestSlot.transform);
            free.text = "Free";
            Set(ChestSlot, "_freeUnlockLabel", free.gameObject);
            Set(ChestSlot, "_adButton", Ui<ChestSlotAdButton>("AdButton", ChestSlot.transform));
            DailyQuestView = Ui<DailyQuestView>("DailyQuestView");
            Coin = Flying("CoinIcon");
            Crown = Flying("CrownIcon");
            Star = Flying("StarIcon");
            // Wire runs after all explicit assignments. If it ran first, it would create
            // placeholder children for those fields, and the later Set calls would overwrite the
            // fields while leaving those children behind. The Get calls for _flash and _chest
            // right after this loop rely on Wire having filled them.
            foreach (var item in new Component[] { ShopItem, FollowersWindowItem, ChestSlot, DailyQuestView })
            {
                Wire(item.gameObject);
            }
            ((GameObject)Get(ChestSlot, "_flash")).AddComponent<Animator>();
            ((Image)Get(ChestSlot, "_chest")).gameObject.AddComponent<Animator>();
            // Passing true also finds toggles on inactive children.
            foreach (var toggle in FollowersWindowItem.GetComponentsInChildren<ToggleComponent>(true))
            {
                toggle.gameObject.AddComponent<Animator>();
            }
        }

        /// <summary>
        /// Gives every hero a Rigidbody2D, a Collider2D, the hero layer, an id, an index and a
        /// preview sprite, plus a WeaponsController holding the shared weapon array. Knight, Viking
        /// and Samurai also get one extra child each. PiggyBank and Ninja get none.
        /// </summary>
        private static CharacterController Hero(string name, int index, Weapon[] weapons)
        {
            var hero = Add<CharacterController>(name, _root);
            hero.gameObject.layer = HeroLayer;
            hero.gameObject.AddComponent<Rigidbody2D>();
            hero.gameObject.AddComponent<Collider2D>();
            Set(hero, "_id", name);
            Set(hero, "_serializationIndex", index);
            Set(hero, "_previewSprite", new Sprite { name = name + "Preview" });
            var controller = Add<WeaponsController>("Weapons", hero.transform);
            Set(controller, "_availableWeapons", weapons.Cast<object>().ToArray());
            Set(hero, "_weapons", controller);
            // The crown's fields are assigned directly rather than through Set. Its sprite and
            // particle system are children of the crown itself.
            if (name == "Knight")
            {
                var crown = Add<Crown>("Crown", hero.transform);
                crown.Character = hero;
                crown.CrownSprite = Node("CrownSprite", crown.transform);
                crown.CrownSprite.AddComponent<Animator>();
                crown._particles = Add<ParticleSystem>("CrownParticles", crown.transform);
                crown.DistDelta = 0.5f;
                crown.FollowSpeed = 2f;
                crown.MaxCombo = 10f;
                crown.Acceleration = 9.8f;
            }
            if (name == "Viking")
            {
                var bless = Add<BlessEffectScript>("BlessEffect", hero.transform);
                bless.Player = hero;
                bless._particles = Add<ParticleSystem>("BlessParticles", bless.transform);
                bless.LightRay = Node("LightRay", bless.transform);
                bless.LightRay.AddComponent<SpriteRenderer>();
                bless.LightRay.AddComponent<Animator>();
                bless.MaxCombo = 10f;
            }
            if (name == "Samurai")
            {
                Add<ChampionsCupScript>("ChampionsCup", hero.transform).Player = hero;
            }
            return hero;
        }

        /// <summary>
        /// Adds a Collider2D and an Animator, then wires the component's still-empty object
        /// references. Anything a caller sets afterwards, such as Monster's bool flags, is
        /// untouched by Wire, because Wire only fills UnityEngine.Object fields.
        /// </summary>
        private static T Solid<T>(string name) where T : Component
        {
            var component = Add<T>(name, _root);
            component.gameObject.AddComponent<Collider2D>();
            component.gameObject.AddComponent<Animator>();
            Wire(component.gameObject);
            return component;
        }

        /// <summary>
        /// An unknown flag name makes Set throw ArgumentException through SceneKit's field lookup.
        /// Every monster is tagged "Monster", including the boss.
        /// </summary>
        private static GameObject Monster(string name, params string[] flags)
        {
            var monster = Solid<Monster>(name);
            monster.tag = "Monster";
            foreach (var flag in flags)
            {
                Set(monster, flag, true);
            }
            return monster.gameObject;
        }

        private static GameObject Obstacle<T>(string name) where T : Component
        {
            return Solid<T>(name).gameObject;
        }

        /// <summary>
        /// Builds a trigger collider plus a placeholder sprite named after the object. Trigger
        /// objects are not passed to Wire.
        /// </summary>
        private static GameObject Trigger(string name)
        {
            var go = Node(name, _root);
            go.AddComponent<Collider2D>().isTrigger = true;
            go.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
            return go;
        }

        /// <summary>
        /// For each index i, a SpawnPoint goes at local (4i+2, -3) and a GoldSpawnPoint at (4i,
        /// -2). For example, i = 1 gives (6, -3) and (4, -2). Both lists go to the block's arrays
        /// in index order.
        /// </summary>
        private static LevelBlock Block(string name, GameObject boss, int spawnPoints)
        {
            var block = Add<LevelBlock>(name, _root);
            var points = new List<object>();
            var golds = new List<object>();
            for (var i = 0; i < spawnPoints; i++)
            {
                var point = Add<SpawnPoint>("SpawnPoint" + i, block.transform);
                point.transform.localPosition = new Vector3(4 * i + 2, -3, 0);
                points.Add(point);
                var gold = Add<GoldSpawnPoint>("GoldSpawnPoint" + i, block.transform);
                gold.transform.localPosition = new Vector3(4 * i, -2, 0);
                golds.Add(gold);
            }
            Set(block, "_spawnPoints", points.ToArray());
            Set(block, "_goldSpawnPoints", golds.ToArray());
            if (boss != null)
            {
                // With worldPositionStays false, the boss keeps its local position relative to the
                // block.
                boss.transform.SetParent(block.transform, false);
            }
            return block;
        }

        private static BloodScript Piece(string name)
        {
            // Every piece gets a Rigidbody2D and an empty SpriteRenderer, and is then deactivated.
            var piece = Add<BloodScript>(name, _root);
            piece.gameObject.AddComponent<Rigidbody2D>();
            piece.gameObject.AddComponent<SpriteRenderer>();
            piece.gameObject.SetActive(false);
            return piece;
        }

        private static T Ui<T>(string name, Transform parent = null) where T : Component
        {
            // With no parent given, the node goes under the root. UiNode gives it a RectTransform.
            return UiNode(name, parent ?? _root).AddComponent<T>();
        }

        private static ResourceElement Flying(string name)
        {
            var element = Ui<ResourceElement>(name);
            element.gameObject.AddComponent<Image>().sprite = new Sprite { name = name };
            // The two keys give a curve rising from 40 at time 0 to 400 at time 1. The Keyframe
            // constructor leaves the tangents flat, so the value at 0.5 is 220.
            return Set(element, "_speedCurve", new AnimationCurve(new Keyframe(0, 40), new Keyframe(1, 400)));
        }
    }
}
