/*
 * Builds the Main scene's prefabs through Build.Prefab, each with a layer, a tag, a sprite and
 * usually a box collider. Movers get a Rigidbody2D, a sensor as their first child and a body box;
 * the Player also carries the rope and refers to the shuriken prefab. Particle effects become
 * ParticleData pools. ParseData reads the tile table and links each entry to one of these prefabs
 * by its name.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The prefabs the Main scene instantiates: map tiles, movers, pickups, effects, and the tile
/// table that names them. Map objects stand at their cell's corner, so cell-sized boxes are
/// offset by half a cell.
/// </summary>
public static class MainPrefabs
{
    static BoxCollider2D Box(GameObject go, float size, bool trigger, bool atCentre = true)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(size, size);
        // With atCentre false the box sits on the object's own origin; use this when the object
        // itself is already moved to the cell's centre.
        box.offset = atCentre ? Utils.halfVector : Vector2.zero;
        box.isTrigger = trigger;
        return box;
    }

    static SpriteRenderer Sprite(GameObject go, string sprite)
    {
        var renderer = go.AddComponent<SpriteRenderer>();
        renderer.sprite = Build.Sprite(sprite);
        return renderer;
    }

    static GameObject Tile(string name, string layer, string tag, string sprite)
    {
        var go = Build.Prefab(name);
        // Layer throws on an unknown name, so every layer used here must exist in the engine's
        // layer list.
        Build.Layer(go, layer);
        go.tag = tag;
        Sprite(go, sprite);
        return go;
    }

    public static GameObject Wall()
    {
        var go = Tile("Wall", "Default", "Wall", "wall");
        // Not a trigger, so walls block bodies; crates and crystals are solid in the same way.
        Box(go, 1f, false);
        go.AddComponent<Wall>().crackedSprite = Build.Sprite("wall-cracked");
        return go;
    }

    public static GameObject Crate()
    {
        var go = Tile("Crate", "Pushable", "Crate", "crate");
        Box(go, 1f, false);
        go.AddComponent<Pullable>();
        return go;
    }

    public static GameObject Crystal()
    {
        // Starts with the crystal-0 sprite; the four variation sprites are kept for the variation
        // the tile table gives.
        var go = Tile("Crystal", "Pushable", "Crystal", "crystal-0");
        Box(go, 1f, false);
        go.AddComponent<Pullable>();
        var crystal = go.AddComponent<Crystal>();
        crystal.variationSprites = new[] { Build.Sprite("crystal-0"), Build.Sprite("crystal-1"), Build.Sprite("crystal-2"), Build.Sprite("crystal-3") };
        // Both effects play while the level is paused, so they run on real time.
        crystal.winEffect = Effect(go.transform, "WinEffect", "crystal-win");
        crystal.defeatEffect = Effect(go.transform, "DefeatEffect", "crystal-defeat");
        return go;
    }

    static GameObject Effect(Transform parent, string name, string sprite)
    {
        // Effects sit at the cell's centre, loop, and stay inactive until something turns them on.
        var go = Build.Obj(name, parent);
        go.transform.localPosition = Utils.halfVector;
        Sprite(go, sprite);
        go.AddComponent<ParticleSystem>().loop = true;
        go.AddComponent<UnscaledTimeParticle>();
        go.SetActive(false);
        return go;
    }

    public static GameObject Item(string name, PickableType type, string sprite)
    {
        var go = Tile(name, "Item", "Untagged", sprite);
        // Items and souls use half-cell trigger boxes centred on the cell, so they are overlapped
        // rather than bumped into.
        Box(go, 0.5f, true);
        go.AddComponent<Item>().pickableType = type;
        return go;
    }

    public static GameObject Soul()
    {
        var go = Tile("Soul", "Soul", "Untagged", "soul");
        Box(go, 0.5f, true);
        var soul = go.AddComponent<Soul>();
        soul.particleVariations = new ParticleSystem[3];
        // Three inactive particle children, Soul1 to Soul3, using sprites soul-1 to soul-3; one of
        // them is meant for each variation.
        for (int i = 0; i < 3; i++)
        {
            var particle = Build.Obj("Soul" + (i + 1), go.transform);
            particle.transform.localPosition = Utils.halfVector;
            Sprite(particle, "soul-" + (i + 1));
            var system = particle.AddComponent<ParticleSystem>();
            system.loop = true;
            soul.particleVariations[i] = system;
            particle.SetActive(false);
        }
        return go;
    }

    /// <summary>
    /// A mover's first child: the sensor that meets walls and blocks ahead of it.
    /// </summary>
    static void MoverSensor(GameObject mover)
    {
        var sensor = Build.Obj("Sensor", mover.transform);
        Build.Layer(sensor, "Sensor");
        sensor.transform.localPosition = Utils.halfVector;
        // The sensor object already stands at the cell's centre, so its half-cell box is not
        // offset a second time.
        Box(sensor, 0.5f, true, false);
        sensor.AddComponent<Sensor>();
    }

    public static GameObject Player(Shuriken shuriken)
    {
        var go = Tile("Player", "Player", "Player", "ninja");
        go.AddComponent<Rigidbody2D>();

        // Must run before Body and Rope are added, since the sensor has to be the mover's first
        // child.
        MoverSensor(go);
        var body = Build.Obj("Body", go.transform);
        Build.Layer(body, "Player");
        // The 0.8 body trigger is centred on the cell and has its own Sensor on the Player layer.
        Box(body, 0.8f, true);
        body.AddComponent<Sensor>();

        // The rope is thrown from the cell's centre and grows along its own x axis.
        var ropeObject = Build.Obj("Rope", go.transform);
        Build.Layer(ropeObject, "CarriedBlock");
        ropeObject.transform.localPosition = Utils.halfVector;
        // The rope starts with zero width and a zero box, and it stays inactive until it is
        // thrown.
        Sprite(ropeObject, "rope-line").size = new Vector2(0f, 0.3f);
        Box(ropeObject, 0f, true, false);
        ropeObject.AddComponent<Rope>();
        ropeObject.SetActive(false);

        var player = go.AddComponent<Player>();
        player.shurikenPrefab = shuriken;
        player.bombBurstSprite = Build.Sprite("ninja-bomb");
        player.agiltyAbilityData = Assets.Ability(AbilityType.Agilty);
        player.strengthAbilityData = Assets.Ability(AbilityType.Strength);
        player.canPush = true;
        // Pushing moves at half the free velocity: 3 against 6.
        player.freeVelocity = 6f;
        player.pushVelocity = 3f;
        return go;
    }

    public static GameObject Zombie(string name, Direction direction)
    {
        var go = Tile(name, "Enemy", "Enemy", "zombie");
        go.AddComponent<Rigidbody2D>();
        MoverSensor(go);
        var body = Build.Obj("Body", go.transform);
        Build.Layer(body, "Enemy");
        Box(body, 0.8f, true);

        var enemy = go.AddComponent<Enemy>();
        enemy.direction = direction;
        enemy.health = 1;
        enemy.freeVelocity = 6f;
        enemy.pushVelocity = 3f;
        go.AddComponent<EnemyPullable>();
        // The Twinkler is given the zombie's own SpriteRenderer, which Tile added.
        go.AddComponent<Twinkler>().spriteRenderer = go.GetComponent<SpriteRenderer>();
        return go;
    }

    public static Shuriken Shuriken()
    {
        // On the same CarriedBlock layer as the rope.
        var go = Tile("Shuriken", "CarriedBlock", "Untagged", "shuriken");
        go.AddComponent<Rigidbody2D>();
        Box(go, 0.5f, true);
        // The blades spin on a child, so the collider box is not turned about the corner.
        var blades = Build.Obj("Blades", go.transform);
        blades.transform.localPosition = Utils.halfVector;
        blades.AddComponent<RotatorZ>().angularSpeed = 720f;
        return go.AddComponent<Shuriken>();
    }

    public static Area Area()
    {
        var go = Tile("Area", "Item", "Untagged", "area");
        // A full-cell trigger on the object's origin, not moved to the cell's centre like the
        // wall's box.
        Box(go, 1f, true, false);
        return go.AddComponent<Area>();
    }

    public static ZombieBox ZombieBox(Enemy zombie)
    {
        // No collider; the box only holds the zombie prefab it refers to.
        var go = Tile("ZombieBox", "Default", "Untagged", "zombie-box");
        var box = go.AddComponent<ZombieBox>();
        box.zombiePrefab = zombie;
        return box;
    }

    public static ParticleSystem Particle(string name, float duration, bool loop = false)
    {
        var go = Build.Prefab(name);
        // The sprite name is built from the prefab name, so "BombBurst" uses fx-BombBurst.
        Sprite(go, "fx-" + name);
        var system = go.AddComponent<ParticleSystem>();
        system.duration = duration;
        system.loop = loop;
        return system;
    }

    public static ParticleData Pool(string name, int cache, bool loop = false)
    {
        // Every pooled effect lasts 0.5; cache sets how many copies the pool holds.
        return new ParticleData { particle = Particle(name, 0.5f, loop), cache = cache };
    }

    /// <summary>
    /// The bomb's burst: a flash of light that fades and then removes itself.
    /// </summary>
    public static ParticleData BombBurst()
    {
        var data = Pool("BombBurst", 1);
        var light = data.particle.gameObject.AddComponent<Light>();
        light.intensity = 2f;
        data.particle.gameObject.AddComponent<EpicToonFX.ETFXLightFade>().life = 0.3f;
        return data;
    }

    /// <summary>
    /// The tile table from Resources/TerrainParseData.json, in tile-index order: a tile whose
    /// prefab carries a Wall, Crystal or Soul is spawned through that component, so the map can
    /// break it or set its variation.
    /// </summary>
    public static TerrainParseData ParseData(Dictionary<string, GameObject> prefabs)
    {
        // Each entry must have prefab, variation and mapIsParent, and its prefab name must be a
        // key of prefabs, or the lookup throws.
        var json = JsonMapper.ToObject(Resources.Load<TextAsset>("TerrainParseData").text);
        var data = ScriptableObject.CreateInstance<TerrainParseData>();
        data.name = "TerrainParseData";
        data.descriptions = new ParseDesc[json.Count];
        for (int i = 0; i < json.Count; i++)
        {
            var prefab = prefabs[(string)json[i]["prefab"]];
            // The checks go Wall, then Crystal, then Soul, and the first match wins. gameObject is
            // set only when none matches, so each entry holds exactly one of spawnable or
            // gameObject.
            MonoBehaviour spawnable = prefab.GetComponent<Wall>();
            if (spawnable == null)
                spawnable = prefab.GetComponent<Crystal>();
            if (spawnable == null)
                spawnable = prefab.GetComponent<Soul>();
            data.descriptions[i] = new ParseDesc
            {
                spawnable = spawnable,
                gameObject = spawnable == null ? prefab : null,
                variation = (int)json[i]["variation"],
                mapIsParent = (bool)json[i]["mapIsParent"],
            };
        }
        return data;
    }
}
