/*
 * Turns a card title into a ready-made UI image object showing that card's picture, read from an
 * image embedded in the assembly. For looks the title up in a fixed title-to-resource table and
 * then checks a per-resource cache, calling Build only on the first request for a resource. Build
 * reads the bytes with ReadResource and decodes them into a texture and a sprite. It then places
 * the resulting Image object under one shared inactive root from EnsureTemplateRoot. The cache and
 * the root are static and nothing here clears them, so each resource is decoded at most once and
 * every later call hands back the same object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace VeryBalancedRoundsMod
{
    internal static class CardArt
    {
        /// <summary>
        /// Keys use the default string comparer, so a title must match exactly, including case and
        /// punctuation; a title not listed here gets no art. Values are manifest resource names,
        /// used as given with no namespace prefix added.
        /// </summary>
        private static readonly Dictionary<string, string> resourceByCard = new Dictionary<string, string>
        {
            {"McDonalds", "mcdonalds.jpg"},
            {"Gremlin", "gremlin.jpg"},
            {"Bird Killer", "birdkiller.jpg"},
            {"Inevitable", "inevitable.jpg"},
            {"Ihateblockbuild", "blockhater.jpg"},
            {"Iloveblockbuild", "blocklover.jpg"},
            {"Eight Handled Sword Divine General Mahoraga", "mahoraga.jpg"},
            {"Titan Killer", "titankiller.jpg"},
            {"Glasser Cannon", "glassercannon.jpg"},
            {"Balanced", "balanced.jpg"},
            {"Rev Up", "revup.jpg"},
            {"Giga Drum Mag", "gigadrummag.jpg"},
            {"Card Counter", "cardcounter.jpg"},
            {"Random Crits", "randomcrits.jpg"},
            {"Infinity", "infinity.jpg"},
            {"Sword", "sword.jpg"},
            {"Melsalia's Pride", "connerspride.jpg"},
            {"The Last Breath", "lastbreath.jpg"},
            {"Fraud", "fraud.jpg"},
            {"Prestige", "prestige.jpg"},
            {"Touch the Wall", "touchthewall.jpg"},
            {"Whipped", "whipped.jpg"},
            {"Super Quick Reload", "superquickreload.jpg"},
            {"Icon of Sin", "iconofsin.jpg"},
            {"Particle Accelerator", "particleaccelerator.jpg"},
            {"Density", "density.jpg"},
            {"MTG Player", "mtgplayer.jpg"},
            {"Black Hole", "blackhole.jpg"},
            {"Invisible Bullets", "invisiblebullets.jpg"},
            {"Tree", "tree.jpg"},
            {"Jalrano's Side Project", "chrissideproject.jpg"},
            {"The Kirk Special", "kirkspecial.jpg"},
            {"Portal Gun", "portalgun.jpg"},
            {"Lowe's Worker", "lowesworker.jpg"},
            {"Leg Day", "legday.jpg"},
            {"AK", "ak.jpg"},
            {"Go Blue", "goblue.jpg"},
            {"Claude's Choice", "claudeschoice.jpg"},
            {"Up", "up.jpg"},
            {"Down", "down.jpg"},
            {"Melsalia Hack Special", "connerhackspecial.jpg"},
            {"Onceler", "onceler.jpg"},
            {"Banana", "banana.jpg"},
            {"Quarovan's Wire Management", "xaneswiremanagement.jpg"},
            {"Border Hop", "borderhop.jpg"},
            {"Ronald McDonald", "ronaldmcdonald.jpg"},
            {"Hitscan", "hitscan.jpg"},
            {"Railgun", "railgun.jpg"},
            {"Discord Mod", "discordmod.jpg"},
            {"Hollow Purple", "hollowpurple.jpg"},
            {"Dense Bullets", "densebullets.jpg"},
            {"The Block Build Special", "blockbuildspecial.jpg"},
            {"Killdozer", "killdozer.jpg"},
            {"Shulker", "shulker.jpg"},
            {"Drone Strike", "dronestrike.jpg"},
            {"C-Ram", "cram.jpg"},
            {"The Island", "theisland.jpg"},
            {"The Lorax", "thelorax.jpg"},
            {"Super Shotgun", "supershotgun.jpg"},
            {"500 Cigarettes", "500cigarettes.jpg"},
            {"Atomic Bomb", "atomicbomb.jpg"},
            {"ASU Frat Leader", "asufratleader.jpg"},
            {"The Flavorful Garlic", "flavorfulgarlic.jpg"},
            {"Projectile Dysfunction", "projectiledysfunction.jpg"},
            {"Rare Artifact", "rareartifact.jpg"},
            {"Legendary Artifact", "legendaryartifact.jpg"},
            {"Daedalus Stormbow", "daedalusstormbow.jpg"},
            {"Patience", "patience.jpg"},
            {"Zepplin", "zepplin.jpg"},
            {"Loud", "loud.jpg"},
            {"True Husser", "truehusser.jpg"},
            {"Imbalance", "imbalance.jpg"},
            {"Get Out of My Swamp", "getoutofmyswamp.jpg"},
            {"Gambler", "gambler.jpg"},
            {"True John Pork", "truejohnpork.jpg"},
            {"GJ", "gj.jpg"},
            {"Death Note", "deathnote.jpg"},
            {"Patrick", "patrick.jpg"}
        };

        /// <summary>
        /// Keyed by resource name rather than title, and it also holds null for resources that
        /// failed, so a failure is remembered just as a success is.
        /// </summary>
        private static readonly Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();

        /// <summary>
        /// Inactive parent for every built art object, so none of them render where they are
        /// created; created lazily by EnsureTemplateRoot.
        /// </summary>
        private static GameObject templateRoot;

        /// <summary>
        /// Returns null for a null or empty title, or for one not in the table. Example: the first
        /// call for "Tree" maps to tree.jpg, builds it and caches it; every later call returns that
        /// same object, or the cached null if building failed.
        /// </summary>
        internal static GameObject For(string cardTitle)
        {
            if (string.IsNullOrEmpty(cardTitle))
                return null;

            string resourceName;
            if (!resourceByCard.TryGetValue(cardTitle, out resourceName))
                return null;

            GameObject template;
            if (cache.TryGetValue(resourceName, out template))
                return template;

            template = Build(resourceName);

            // Memoise failures too: a missing or undecodable image should not be re-read from the
            // assembly every time that one card comes up.
            cache[resourceName] = template;
            return template;
        }

        /// <summary>
        /// Logs a warning and returns null when the resource can't be read in full or can't be
        /// decoded; otherwise returns a new object parented under the template root.
        /// </summary>
        private static GameObject Build(string resourceName)
        {
            byte[] data = ReadResource(resourceName);
            if (data == null)
            {
                Debug.LogWarning("[VeryBalancedRoundsMod] card art resource missing: " + resourceName);
                return null;
            }

            // The 2x2 size is only a placeholder: when LoadImage succeeds it resizes the texture
            // to the image's own dimensions.
            Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
            if (!texture.LoadImage(data))
            {
                Debug.LogWarning("[VeryBalancedRoundsMod] could not decode card art: " + resourceName);
                // The failed texture is destroyed because nothing else would reference it.
                Object.Destroy(texture);
                return null;
            }
            // Clamp stops edge pixels from sampling the opposite side of the image.
            // HideAndDontSave keeps the texture out of the hierarchy and exempt from unused-asset
            // unloading, so it lasts as long as the cached object.
            texture.wrapMode = TextureWrapMode.Clamp;
            texture.hideFlags = HideFlags.HideAndDontSave;

            // The sprite covers the whole decoded texture and has a centred pivot.
            Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            sprite.hideFlags = HideFlags.HideAndDontSave;

            GameObject holder = new GameObject("VBArt_" + resourceName,
                typeof(RectTransform), typeof(CanvasRenderer), typeof(Image));
            // Passing false keeps the local layout values set below instead of adjusting them to
            // preserve a world position.
            holder.transform.SetParent(EnsureTemplateRoot().transform, false);

            // Anchors at 0 and 1 with zero offsets stretch the image to fill whatever parent it
            // ends up under.
            RectTransform rect = holder.GetComponent<RectTransform>();
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.offsetMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;
            rect.pivot = new Vector2(0.5f, 0.5f);

            Image image = holder.GetComponent<Image>();
            image.sprite = sprite;
            // preserveAspect fits the picture inside that area without distortion, and turning
            // raycastTarget off stops the art from catching pointer input meant for things behind
            // it.
            image.preserveAspect = true;
            image.raycastTarget = false;
            return holder;
        }

        /// <summary>
        /// Unity's null check treats a destroyed root as missing, so such a root is recreated.
        /// DontDestroyOnLoad keeps the root and every cached child alive across scene loads.
        /// </summary>
        private static GameObject EnsureTemplateRoot()
        {
            if (templateRoot != null)
                return templateRoot;

            templateRoot = new GameObject("VeryBalancedRoundsMod_CardArt");
            Object.DontDestroyOnLoad(templateRoot);
            templateRoot.SetActive(false);
            return templateRoot;
        }

        /// <summary>
        /// Returns null when no resource has exactly this name, or when the stream ends before
        /// Length bytes have arrived.
        /// </summary>
        private static byte[] ReadResource(string name)
        {
            using (var stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(name))
            {
                if (stream == null)
                    return null;

                byte[] data = new byte[stream.Length];
                int offset = 0;
                // Read may return fewer bytes than requested, so this loops until the buffer is
                // full; a return of zero or less means the stream ended early.
                while (offset < data.Length)
                {
                    int read = stream.Read(data, offset, data.Length - offset);
                    if (read <= 0)
                        break;
                    offset += read;
                }
                return offset == data.Length ? data : null;
            }
        }
    }
}
