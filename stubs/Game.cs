// Stand-in for the game's own classes (global namespace): players, guns and rounds, damage, block, movement,
// cards and the card pick, written small from how the mod calls them; not the game.
// Every method the mod patches is NoInlining and keeps the parameter and private field names the patches bind.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Photon.Pun;
using UnityEngine;

/// <summary>
/// Runs a small version of the game's fight loop. CharacterData collects a player's parts on Awake.
/// Gun.Attack spawns networked rounds that MoveTransform moves and ProjectileHit tests against each
/// other living player, and a hit reaches HealthHandler, which sends the damage by RPC and then
/// spends a respawn or kills in DoDamage. Block opens a short blocking window that both the round
/// and CallTakeDamage check. After ResetStats sets base values, a picked card's ApplyCardStats
/// multiplies or adds its Gun, CharacterStatModifiers and Block values onto the player's live
/// objects. PlayerManager.instance must exist before any round, explosion or bounds check runs,
/// since each of these reads its player list.
/// </summary>
public class Player : MonoBehaviour
{
    private static int nextID;
    public int playerID, teamID;
    public CharacterData data;

    private void Awake()
    {
        playerID = nextID++;
        data = GetComponent<CharacterData>();
    }
}

public class CharacterData : MonoBehaviour
{
    public Player player;
    public PhotonView view;

    public List<CardInfo> currentCards = new List<CardInfo>();
    public bool isPlaying, dead;
    public float health = 100f, maxHealth = 100f;
    public HealthHandler healthHandler;
    public WeaponHandler weaponHandler;
    public PlayerMovement movement;
    public PlayerVelocity playerVel;
    public PlayerJump jump;
    public Block block;
    public CharacterStatModifiers stats;
    public Collider2D mainCol;
    public bool isGrounded, isSilenced;
    public int currentJumps;
    public Vector3 aimDirection = Vector3.right;
    public GeneralInput input;

    private void Awake()
    {
        player = GetComponent<Player>();
        view = GetComponent<PhotonView>();
        healthHandler = GetComponent<HealthHandler>();
        weaponHandler = GetComponent<WeaponHandler>();
        movement = GetComponent<PlayerMovement>();
        playerVel = GetComponent<PlayerVelocity>();
        jump = GetComponent<PlayerJump>();
        block = GetComponent<Block>();
        stats = GetComponent<CharacterStatModifiers>();
        mainCol = GetComponent<Collider2D>();
        input = GetComponent<GeneralInput>();
    }
}

public class GeneralInput : MonoBehaviour
{
    public Vector3 direction;
}

public class WeaponHandler : MonoBehaviour
{
    public Gun gun;

    private void Awake() => gun = GetComponentInChildren<Gun>();
}

public class Gravity : MonoBehaviour
{
    public float gravityForce = 1000f;
}

public class TimeHandler : MonoBehaviour
{
    public static float deltaTime => Time.deltaTime;
}

// On a card these are the values the card applies: multipliers default to 1, additions to 0. The player's own
// gun gets its base values from CharacterStatModifiers.ResetStats. knockback, ignoreWalls, projectileColor and
// lockGunToDefault are carried, not acted on.
public class Gun : MonoBehaviour
{
    private const float RoundSpeed = 50f, RoundGravity = 5f;
    public Player player;
    public float damage = 1f, attackSpeed = 1f, reloadTime = 1f, reloadTimeAdd, projectileSpeed = 1f, knockback = 1f;
    public float gravity = 1f, size, spread;
    public int ammo, numberOfProjectiles;
    public bool ignoreWalls, lockGunToDefault;
    public Color projectileColor = Color.clear;
    public ObjectsToSpawn[] objectsToSpawn = new ObjectsToSpawn[0];
    private GunAmmo gunAmmo;
    private float lastAttack = float.NegativeInfinity;

    // The delay between shots.
    public float usedCooldown { [MethodImpl(MethodImplOptions.NoInlining)] get => attackSpeed; }

    private void Awake()
    {
        player = GetComponentInParent<Player>();
        gunAmmo = GetComponent<GunAmmo>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Attack(float charge, bool forceAttack = false, float damageM = 1f, float recoilMultiplier = 1f, bool useAmmo = true)
    {
        if (!gameObject.activeInHierarchy)
            return false;
        // The cooldown is compared to within float rounding of the frame clock.
        if (!forceAttack && Time.time - lastAttack < usedCooldown - 0.0001f)
            return false;
        if (gunAmmo != null && (gunAmmo.reloading || gunAmmo.currentAmmo <= 0))
            return false;
        lastAttack = Time.time;
        // The burst is drained here in one call, not started as a coroutine as the game does, so
        // every round of the burst already exists when Attack returns.
        IEnumerator burst = FireBurst(charge, damageM, useAmmo);
        while (burst.MoveNext()) { }
        return true;
    }

    // The burst spawns all its rounds in its first step.
    private IEnumerator FireBurst(float charge, float damageM, bool useAmmo)
    {
        int count = numberOfProjectiles;
        for (int i = 0; i < count; i++)
        {
            Quaternion rotation = getShootRotation(i, count, charge);
            GameObject round = PhotonNetwork.Instantiate("Bullet_Base", transform.position, rotation, 0, null);
            if (round != null)
                ApplyProjectileStats(round, count, damageM, Random.value);
        }
        if (useAmmo && gunAmmo != null)
            gunAmmo.Use();
        yield break;
    }

    // Along the aim; several projectiles fan out around it, wider with spread.
    [MethodImpl(MethodImplOptions.NoInlining)]
    private Quaternion getShootRotation(int bulletID, int numOfProj, float charge)
    {
        Vector3 aim = player != null ? player.data.aimDirection : Vector3.right;
        float angle = Mathf.Atan2(aim.y, aim.x) * Mathf.Rad2Deg;
        angle += (bulletID - (numOfProj - 1) * 0.5f) * (3f + spread * 30f);
        return Quaternion.AngleAxis(angle, Vector3.forward);
    }

    // A round flies along rotation * right, pushed on along its heading by localForce.
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ApplyProjectileStats(GameObject obj, int numOfProj = 1, float damageM = 1f, float randomSeed = 0f)
    {
        Vector3 heading = obj.transform.rotation * Vector3.right;
        MoveTransform move = obj.GetComponent<MoveTransform>();
        move.velocity = heading * RoundSpeed * projectileSpeed;
        move.localForce = move.velocity * 0.5f;
        move.gravity = RoundGravity * gravity;
        ProjectileHit hit = obj.GetComponent<ProjectileHit>();
        hit.damage = damage * 55f * damageM;
        hit.objectsToSpawn = objectsToSpawn;
        hit.SetOwner(player);
        obj.GetComponent<RayCastTrail>().size = size;
    }
}

public class GunAmmo : MonoBehaviour
{
    public int maxAmmo = 3;
    public float reloadTime = 2f, reloadTimeAdd, reloadTimeMultiplier = 1f;
    private Gun gun;
    internal int currentAmmo;
    internal bool reloading;
    private float reloadElapsed;

    private void Awake()
    {
        gun = GetComponent<Gun>();
        currentAmmo = maxAmmo;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public float ReloadTime() => (reloadTime + reloadTimeAdd) * reloadTimeMultiplier;

    internal void Use()
    {
        currentAmmo--;
        if (currentAmmo <= 0)
        {
            reloading = true;
            reloadElapsed = 0f;
        }
    }

    internal void Refill()
    {
        currentAmmo = maxAmmo;
        reloading = false;
    }

    // The reload ends once its time, asked each frame, has passed (to within float rounding).
    private void Update()
    {
        if (!reloading)
            return;
        reloadElapsed += TimeHandler.deltaTime;
        if (reloadElapsed >= ReloadTime() - 0.0001f)
            Refill();
    }
}

public class MoveTransform : MonoBehaviour
{
    public Vector3 velocity, localForce;
    public float multiplier = 1f, gravity;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Update()
    {
        float dt = TimeHandler.deltaTime * multiplier;
        velocity += (localForce + Vector3.down * gravity) * dt;
        transform.position += velocity * dt;
    }
}

public class ProjectileHit : MonoBehaviour
{
    public float damage;
    public Player ownPlayer;
    public ObjectsToSpawn[] objectsToSpawn;
    private bool hasControl;
    private MoveTransform move;
    private Vector2 lastPosition;

    internal void SetOwner(Player owner)
    {
        ownPlayer = owner;
        hasControl = owner != null && owner.data.view.IsMine;
    }

    private void Start()
    {
        move = GetComponent<MoveTransform>();
        lastPosition = transform.position;
    }

    // After the move: the first other living player whose circle the path from the last frame crosses.
    private void Update()
    {
        if (ownPlayer == null)
        {
            Destroy(gameObject); // its shooter is gone
            return;
        }
        Vector2 from = lastPosition;
        Vector2 path = (Vector2)transform.position - from;
        lastPosition = transform.position;
        Player victim = null;
        Vector2 point = Vector2.zero;
        float first = float.MaxValue;
        foreach (Player player in PlayerManager.instance.players)
        {
            if (player == null || player == ownPlayer || !player.gameObject.activeInHierarchy || player.data.dead)
                continue;
            Vector2 center = player.transform.position;
            // In this stub a hit is found by this geometric test: the path from the last frame is
            // compared to a circle of radius 0.5 times the target's sizeMultiplier. The game uses
            // physics raycasts instead. For example, a path from (0,0) to (2,0) against a centre
            // at (1,0.4) gives t = 0.5 and a closest point of (1,0), which is 0.4 away, so it hits
            // at size 1.
            float t = path.sqrMagnitude > 0f ? Mathf.Clamp01(Vector2.Dot(center - from, path) / path.sqrMagnitude) : 0f;
            Vector2 closest = from + path * t;
            if (Vector2.Distance(closest, center) <= 0.5f * player.data.stats.sizeMultiplier && t < first)
            {
                first = t;
                victim = player;
                point = closest;
            }
        }
        if (victim == null)
            return;
        Vector2 normal = (point - (Vector2)victim.transform.position).normalized;
        Vector2 vel = move.velocity;
        bool wasBlocked = victim.data.block.IsBlocking();
        if (wasBlocked)
            victim.data.block.blocked(gameObject, vel.normalized, point);
        RPCA_DoHit(point, normal, vel, victim.data.view.ViewID, -1, wasBlocked);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RPCA_DoHit(Vector2 hitPoint, Vector2 hitNormal, Vector2 vel, int viewID = -1, int colliderID = -1, bool wasBlocked = false)
    {
        if (objectsToSpawn != null)
        {
            foreach (ObjectsToSpawn spawn in objectsToSpawn)
            {
                if (spawn == null || spawn.effect == null)
                    continue;
                GameObject effect = Instantiate(spawn.effect, hitPoint, Quaternion.identity);
                SpawnedAttack attack = effect.GetComponent<SpawnedAttack>();
                if (attack == null)
                    attack = effect.AddComponent<SpawnedAttack>();
                attack.spawner = ownPlayer;
                effect.SetActive(true);
            }
        }
        if (hasControl && !wasBlocked)
        {
            PhotonView view = PhotonNetwork.GetPhotonView(viewID);
            HealthHandler health = view != null ? view.GetComponent<HealthHandler>() : null;
            if (health != null)
                health.CallTakeDamage(vel.normalized * damage, hitPoint, gameObject, ownPlayer, true);
        }
        Destroy(gameObject);
    }
}

public class RayCastTrail : MonoBehaviour
{
    public float size;

    // The trail's width is taken from size here.
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Start() { }
}

public class RemoveAfterSeconds : MonoBehaviour
{
    public float seconds = 5f;

    // Counts down; the object goes at zero.
    private void Update()
    {
        seconds -= TimeHandler.deltaTime;
        if (seconds <= 0f)
            Destroy(gameObject);
    }
}

[System.Serializable]
public class ObjectsToSpawn
{
    public GameObject effect;
}

public class SpawnedAttack : MonoBehaviour
{
    public Player spawner;
}

// The scale flags are kept but not used here.
public class Explosion : MonoBehaviour
{
    public bool auto;
    public float range, damage;
    public bool scaleDmg, scaleRadius, scaleForce, scaleStun, scaleSlow, scaleSilence;

    private void Start()
    {
        if (!auto)
            return;
        DoExplosionEffects();
        Destroy(gameObject);
    }

    // Hits every living player in range, away from the centre, with the spawner as attacker.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DoExplosionEffects()
    {
        SpawnedAttack attack = GetComponent<SpawnedAttack>();
        Player spawner = attack != null ? attack.spawner : null;
        Vector2 center = transform.position;
        foreach (Player player in PlayerManager.instance.players.ToArray())
        {
            if (player == null || !player.gameObject.activeInHierarchy || player.data.dead)
                continue;
            Vector2 at = player.transform.position;
            if (Vector2.Distance(at, center) > range)
                continue;
            Vector2 direction = at == center ? Vector2.up : (at - center).normalized;
            player.data.healthHandler.CallTakeDamage(direction * damage, at, gameObject, spawner, true);
        }
    }
}

public class HealthHandler : MonoBehaviour
{
    private CharacterData data;

    private void Awake() => data = GetComponent<CharacterData>();

    // Regeneration while playing.
    private void Update()
    {
        if (data.isPlaying && !data.dead && data.stats.regen > 0f)
            Heal(data.stats.regen * TimeHandler.deltaTime);
    }

    public void Heal(float healAmount)
    {
        if (healAmount > 0f && data.health < data.maxHealth)
            data.health = Mathf.Min(data.health + healAmount, data.maxHealth);
    }

    // A blocking player takes nothing from here; the hit goes to every client through the view.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CallTakeDamage(Vector2 damage, Vector2 position, GameObject damagingWeapon = null, Player damagingPlayer = null, bool lethal = true)
    {
        if (damage == Vector2.zero || data.block.IsBlocking())
            return;
        data.view.RPC("RPCA_SendTakeDamage", RpcTarget.All, damage, position, lethal, damagingPlayer != null ? damagingPlayer.playerID : -1);
    }

    // The sender already checked the block.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RPCA_SendTakeDamage(Vector2 damage, Vector2 position, bool lethal = true, int playerID = -1)
    {
        Player attacker = PlayerManager.instance.PlayerWithID(playerID);
        TakeDamage(damage, position, Color.white, null, attacker, lethal, true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TakeDamage(Vector2 damage, Vector2 position, Color dmgColor, GameObject damagingWeapon = null, Player damagingPlayer = null, bool lethal = true, bool ignoreBlock = false)
    {
        if (data.dead || (!ignoreBlock && data.block.IsBlocking()))
            return;
        DoDamage(damage, position, dmgColor, damagingWeapon, damagingPlayer, false, lethal, ignoreBlock);
    }

    // At zero a respawn is used in place if one is left, else the player dies.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DoDamage(Vector2 damage, Vector2 position, Color blinkColor, GameObject damagingWeapon = null, Player damagingPlayer = null, bool healthRemoval = false, bool lethal = true, bool ignoreBlock = false)
    {
        if (data.dead)
            return;
        data.health -= damage.magnitude;
        if (data.health > 0f || !lethal)
            return;
        if (data.stats.remainingRespawns > 0)
        {
            data.stats.remainingRespawns--;
            data.health = data.maxHealth;
            return;
        }
        RPCA_Die(damage);
    }

    public void RPCA_Die(Vector2 deathDirection)
    {
        if (data.dead)
            return;
        data.dead = true;
        data.health = 0f;
        PlayerManager.instance.PlayerDied(data.player);
        gameObject.SetActive(false);
    }
}

public class BlockTrigger : MonoBehaviour
{
    public enum BlockTriggerType
    {
        Default, Empower, ShieldCharge,
    }
}

// On a card these are the values the card applies.
public class Block : MonoBehaviour
{
    private const float BlockSeconds = 0.3f;
    public float cooldown = 4f, cdAdd, cdMultiplier = 1f;
    private CharacterData data;
    private float blockingUntil = -1f, readyAt;

    private void Awake() => data = GetComponent<CharacterData>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public float Cooldown() => (cooldown + cdAdd) * cdMultiplier;

    public bool IsBlocking() => Time.time < blockingUntil;

    // The player's block button: blocks once the cooldown is over.
    public void TryBlock()
    {
        if (data == null || data.dead || data.isSilenced || Time.time < readyAt)
            return;
        RPCA_DoBlock(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RPCA_DoBlock(bool firstBlock, bool dontSetCD = false, BlockTrigger.BlockTriggerType triggerType = BlockTrigger.BlockTriggerType.Default, Vector3 useBlockPos = default, bool onlyBlockEffects = false)
    {
        if (!onlyBlockEffects)
            blockingUntil = Time.time + BlockSeconds;
        if (!dontSetCD)
            readyAt = Time.time + Cooldown();
    }

    // A round met the block; the game plays its block effects here.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void blocked(GameObject projectile, Vector3 forward, Vector3 hitPos) { }
}

// On a card these are the values the card applies; on a player, movementSpeed, jump, sizeMultiplier and the
// rest are the player's own.
public class CharacterStatModifiers : MonoBehaviour
{
    public float health = 1f, movementSpeed = 1f, jump = 1f, sizeMultiplier = 1f, gravity = 1f, regen;
    public int numberOfJumps, respawns, remainingRespawns;

    // The player back to base values, with no cards.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetStats()
    {
        CharacterData data = GetComponent<CharacterData>();
        if (data == null)
            return;
        data.maxHealth = data.health = 100f;
        movementSpeed = jump = sizeMultiplier = 1f;
        regen = 0f;
        numberOfJumps = respawns = remainingRespawns = 0;
        GetComponent<Gravity>().gravityForce = 1000f;
        data.mainCol.size = Vector2.one;
        Gun gun = data.weaponHandler.gun;
        gun.damage = gun.reloadTime = gun.projectileSpeed = gun.knockback = gun.gravity = 1f;
        gun.attackSpeed = 0.3f;
        gun.reloadTimeAdd = gun.size = gun.spread = 0f;
        gun.ammo = 0;
        gun.numberOfProjectiles = 1;
        gun.ignoreWalls = gun.lockGunToDefault = false;
        gun.projectileColor = Color.clear;
        gun.objectsToSpawn = new ObjectsToSpawn[0];
        GunAmmo gunAmmo = gun.GetComponent<GunAmmo>();
        gunAmmo.maxAmmo = 3;
        gunAmmo.reloadTime = 2f;
        gunAmmo.reloadTimeAdd = 0f;
        gunAmmo.reloadTimeMultiplier = 1f;
        gunAmmo.Refill();
        data.block.cooldown = 4f;
        data.block.cdAdd = 0f;
        data.block.cdMultiplier = 1f;
        data.currentCards.Clear();
    }
}

public class ApplyCardStats : MonoBehaviour
{
    private Player playerToUpgrade;

    public void Pick(Player player)
    {
        playerToUpgrade = player;
        ApplyStats();
    }

    // The card's own code first, then its stat carriers onto the player's live objects, then the card joins
    // the player's cards.
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ApplyStats()
    {
        Player player = playerToUpgrade;
        CharacterData data = player.data;
        CharacterStatModifiers stats = data.stats;
        Gun liveGun = data.weaponHandler.gun;
        GunAmmo gunAmmo = liveGun.GetComponent<GunAmmo>();
        Gravity gravity = player.GetComponent<Gravity>();
        UnboundLib.Cards.CustomCard custom = GetComponent<UnboundLib.Cards.CustomCard>();
        if (custom != null)
            custom.OnAddCard(player, liveGun, gunAmmo, data, data.healthHandler, gravity, data.block, stats);
        Gun gun = GetComponent<Gun>();
        if (gun != null)
        {
            liveGun.damage *= gun.damage;
            liveGun.attackSpeed *= gun.attackSpeed;
            gunAmmo.reloadTimeMultiplier *= gun.reloadTime;
            gunAmmo.reloadTimeAdd += gun.reloadTimeAdd;
            liveGun.projectileSpeed *= gun.projectileSpeed;
            liveGun.knockback *= gun.knockback;
            gunAmmo.maxAmmo = Mathf.Clamp(gunAmmo.maxAmmo + gun.ammo, 1, 90);
            gunAmmo.Refill();
            liveGun.gravity *= gun.gravity;
            liveGun.size += gun.size;
            liveGun.numberOfProjectiles += gun.numberOfProjectiles;
            liveGun.spread += gun.spread;
            liveGun.ignoreWalls |= gun.ignoreWalls;
            if (gun.projectileColor != Color.clear)
                liveGun.projectileColor = gun.projectileColor;
            if (gun.objectsToSpawn != null)
                liveGun.objectsToSpawn = liveGun.objectsToSpawn.Concat(gun.objectsToSpawn).ToArray();
            liveGun.lockGunToDefault |= gun.lockGunToDefault;
        }
        CharacterStatModifiers mods = GetComponent<CharacterStatModifiers>();
        if (mods != null)
        {
            data.maxHealth *= mods.health;
            data.health *= mods.health;
            stats.movementSpeed *= mods.movementSpeed;
            stats.jump *= mods.jump;
            stats.sizeMultiplier *= mods.sizeMultiplier;
            gravity.gravityForce *= mods.gravity;
            stats.numberOfJumps += mods.numberOfJumps;
            stats.regen += mods.regen;
            stats.respawns += mods.respawns;
            stats.remainingRespawns += mods.respawns;
            data.mainCol.size = Vector2.one * stats.sizeMultiplier;
        }
        Block block = GetComponent<Block>();
        if (block != null)
        {
            data.block.cdMultiplier *= block.cdMultiplier;
            data.block.cdAdd += block.cdAdd;
        }
        data.currentCards.Add(GetComponent<CardInfo>());
    }
}

// The player's body: gravity, a floor at y = 0 that refills the jumps, and drag on x.
public class PlayerVelocity : MonoBehaviour
{
    private const float GravityScale = 0.03f;
    private Vector2 velocity;
    private float mass = 100f;
    private bool simulated = true;
    private CharacterData data;
    private Gravity gravity;

    public Vector2 position { get => transform.position; set => transform.position = value; }
    internal Vector2 Velocity { get => velocity; set => velocity = value; }

    private void Awake()
    {
        data = GetComponent<CharacterData>();
        gravity = GetComponent<Gravity>();
    }

    internal void Push(Vector2 force, ForceMode2D forceMode) => AddForce(force, forceMode);

    private void AddForce(Vector2 force, ForceMode2D forceMode)
    {
        velocity += forceMode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
    }

    private void FixedUpdate()
    {
        if (!simulated || data.dead)
            return;
        float dt = Time.fixedDeltaTime;
        velocity.y -= gravity.gravityForce * GravityScale * dt;
        velocity.x *= 1f - dt;
        Vector2 next = position + velocity * dt;
        data.isGrounded = next.y <= 0f;
        if (data.isGrounded)
        {
            next.y = 0f;
            velocity.y = Mathf.Max(velocity.y, 0f);
            data.currentJumps = 1 + data.stats.numberOfJumps;
        }
        position = next;
    }
}

public class PlayerJump : MonoBehaviour
{
    private CharacterData data;
    public float upForce = 1000f;

    private void Awake() => data = GetComponent<CharacterData>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Jump(bool forceJump = false, float multiplier = 1f)
    {
        if (!forceJump && data.currentJumps <= 0)
            return;
        if (data.currentJumps > 0)
            data.currentJumps--;
        Vector2 velocity = data.playerVel.Velocity;
        velocity.y = upForce * data.stats.jump * multiplier * 0.01f;
        data.playerVel.Velocity = velocity;
        data.isGrounded = false;
    }
}

public class PlayerMovement : MonoBehaviour
{
    private CharacterData data;
    private CharacterStatModifiers stats;
    public float force = 1000f;

    private void Awake()
    {
        data = GetComponent<CharacterData>();
        stats = GetComponent<CharacterStatModifiers>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Move(Vector2 direction)
    {
        data.playerVel.Push(direction * force * stats.movementSpeed, ForceMode2D.Force);
    }

    // Walks along the input while fighting.
    private void FixedUpdate()
    {
        if (data.isPlaying && !data.dead && data.input.direction != Vector3.zero)
            Move(data.input.direction);
    }
}

public class SilenceHandler : MonoBehaviour
{
    private CharacterData data;
    private float silenceLeft;

    private void Awake() => data = GetComponent<CharacterData>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RPCA_AddSilence(float f)
    {
        silenceLeft = Mathf.Max(silenceLeft, f);
        data.isSilenced = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Update()
    {
        if (silenceLeft <= 0f)
            return;
        silenceLeft -= TimeHandler.deltaTime;
        if (silenceLeft <= 0f)
            StopSilence();
    }

    public void StopSilence()
    {
        silenceLeft = 0f;
        data.isSilenced = false;
    }
}

// Fighting players past the sides or below the floor lose 100 health a second, with no attacker.
public class OutOfBoundsHandler : MonoBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LateUpdate()
    {
        foreach (Player player in PlayerManager.instance.players.ToArray())
        {
            if (player == null || !player.data.isPlaying || player.data.dead)
                continue;
            Vector2 at = player.transform.position;
            if (Mathf.Abs(at.x) <= 40f && at.y >= -20f)
                continue;
            Vector2 inward = at == Vector2.zero ? Vector2.up : (-at).normalized;
            player.data.healthHandler.CallTakeDamage(inward * 100f * TimeHandler.deltaTime, at, null, null, true);
        }
    }
}

public class DevConsole : MonoBehaviour
{
    public static DevConsole instance;

    private void Awake() => instance = this;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RPCA_SendChat(string message, int playerViewID)
    {
        PhotonView view = PhotonNetwork.GetPhotonView(playerViewID);
        Debug.Log((view != null ? view.Owner.NickName : "?") + ": " + message);
    }
}

public class PlayerManager : MonoBehaviour
{
    public static PlayerManager instance;
    public List<Player> players = new List<Player>();

    private void Awake() => instance = this;

    // Alive means not flagged dead.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int TeamsAlive() => players.Where(p => p != null && !p.data.dead).Select(p => p.teamID).Distinct().Count();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetLastTeamAlive()
    {
        Player last = players.FirstOrDefault(p => p != null && !p.data.dead);
        return last != null ? last.teamID : -1;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Player GetLastPlayerAlive() => players.FirstOrDefault(p => p != null && !p.data.dead);

    internal Player PlayerWithID(int playerID) => players.FirstOrDefault(p => p != null && p.playerID == playerID);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PlayerDied(Player player)
    {
        Debug.Log("Player " + player.playerID + " died.");
    }
}

public class CardInfo : MonoBehaviour
{
    public string cardName, cardDescription, modName;
    public Rarity rarity;
    public CardThemeColor.CardThemeColorType colorTheme;
    public CardInfoStat[] cardStats;
    public GameObject cardArt;
    public bool allowMultiple;

    public enum Rarity
    {
        Common, Uncommon, Rare,
    }
}

[System.Serializable]
public class CardInfoStat
{
    public bool positive;
    public string stat, amount;
    public SimpleAmount simepleAmount;

    public enum SimpleAmount
    {
        notAssigned, Some, aLotOf, aHugeAmountOf, lower, aLotLower, slightlySmaller, smaller,
    }
}

public class CardThemeColor
{
    public enum CardThemeColorType
    {
        DestructiveRed, FirepowerYellow, DefensiveBlue, TechWhite, EvilPurple, PoisonGreen, NatureBrown, ColdBlue, MagicPink,
    }
}

public enum PickerType
{
    Team, Player,
}

public class CardChoice : MonoBehaviour
{
    public static CardChoice instance;
    public CardInfo[] cards = new CardInfo[0];
    public bool IsPicking;
    public int pickrID;
    private PickerType pickerType;
    private List<GameObject> spawnedCards = new List<GameObject>();

    private void Awake() => instance = this;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GameObject GetRanomCard()
    {
        Player picker = PlayerManager.instance.PlayerWithID(pickrID);
        return ModdingUtils.Patches.CardChoicePatchGetRanomCard.OrignialGetRanomCard(
            cards.Where(c => ModdingUtils.Utils.Cards.instance.PlayerIsAllowedCard(picker, c)).ToArray());
    }

    // Opens a pick for the picker and draws the offers, each one joining spawnedCards as it is drawn. An offer
    // the picker may not take, or one already shown in this pick, is drawn again, at most 100 times.
    internal List<GameObject> Offer(int picker, PickerType type, int offers)
    {
        IsPicking = true;
        pickrID = picker;
        pickerType = type;
        spawnedCards.Clear();
        Player player = PlayerManager.instance.PlayerWithID(picker);
        for (int i = 0; i < offers; i++)
        {
            for (int tries = 0; tries < 100; tries++)
            {
                GameObject card = GetRanomCard();
                if (card != null && !spawnedCards.Contains(card)
                    && ModdingUtils.Utils.Cards.instance.PlayerIsAllowedCard(player, card.GetComponent<CardInfo>()))
                {
                    spawnedCards.Add(card);
                    break;
                }
            }
        }
        return new List<GameObject>(spawnedCards);
    }
}
