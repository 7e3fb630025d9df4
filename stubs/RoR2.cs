// Plain stand-in for the game (RoR2) and its generated On hooks: skin types and the catalogs.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

namespace RoR2
{
    public class CharacterModel : MonoBehaviour
    {
        public RendererInfo[] baseRendererInfos;

        public struct RendererInfo
        {
            public Material defaultMaterial;
            public ShadowCastingMode defaultShadowCastingMode;
            public bool ignoreOverlays;
            public Renderer renderer;
        }
    }

    public class ModelSkinController : MonoBehaviour
    {
        public SkinDef[] skins;
    }

    public class SkinDef : UnityEngine.Object
    {
        public SkinDef[] baseSkins;
        public Sprite icon;
        public string nameToken;
        public string unlockableName;
        public GameObject rootObject;
        public CharacterModel.RendererInfo[] rendererInfos;
        public GameObjectActivation[] gameObjectActivations;
        public MeshReplacement[] meshReplacements;
        public ProjectileGhostReplacement[] projectileGhostReplacements;
        public MinionSkinReplacement[] minionSkinReplacements;

        public struct GameObjectActivation
        {
            public GameObject gameObject;
            public bool shouldActivate;
        }

        public struct MeshReplacement
        {
            public Renderer renderer;
            public Mesh mesh;
        }

        public struct ProjectileGhostReplacement { }

        public struct MinionSkinReplacement { }
    }

    public class SurvivorDef
    {
        public GameObject bodyPrefab;
    }

    public static class BodyCatalog
    {
        static GameObject[] bodyPrefabs;
        static SkinDef[][] skins;

        internal static void SetBodies(params GameObject[] bodies)
        {
            bodyPrefabs = bodies;
            skins = bodies.Select(body => body.GetComponentInChildren<ModelSkinController>()?.skins ?? new SkinDef[0]).ToArray();
        }

        public static int FindBodyIndex(GameObject body) => Array.IndexOf(bodyPrefabs, body);

        public static SkinDef[] GetBodySkins(int index) => skins[index];
    }

    public static class SurvivorCatalog
    {
        static SurvivorDef[] survivorDefs;

        public static SurvivorDef FindSurvivorDefFromBody(GameObject body) => survivorDefs.FirstOrDefault(def => def.bodyPrefab == body);

        /// <summary>
        /// Unlike the game's SurvivorCatalog.Init, this one builds its own two bodies: CommandoBody
        /// with one renderer and a CharacterModel, and TreebotBody with four renderers and a
        /// one-skin ModelSkinController. It stores them in Resources and BodyCatalog, and only then
        /// runs the On hooks around filling the survivor list, so BodyCatalog already holds each
        /// controller's skin array before any hook runs.
        /// </summary>
        public static void Init()
        {
            var commando = Body("CommandoBody", 1);
            commando.children[0].AddComponent<CharacterModel>().baseRendererInfos = new[]
            {
                new CharacterModel.RendererInfo { defaultMaterial = new Material { name = "matCommando" } }
            };
            var treebot = Body("TreebotBody", 4);
            treebot.children[0].AddComponent<ModelSkinController>().skins = new[] { new SkinDef { name = "skinTreebotDefault" } };
            BodyCatalog.SetBodies(commando, treebot);
            On.RoR2.SurvivorCatalog.Run(() => survivorDefs = new[] { commando, treebot }.Select(body => new SurvivorDef { bodyPrefab = body }).ToArray());
        }

        // A body whose model has a renderer on each of its children.
        static GameObject Body(string name, int renderers)
        {
            var body = new GameObject { name = name };
            body.children.Add(new GameObject());
            for (int i = 0; i < renderers; i++)
            {
                body.children[0].children.Add(new GameObject { name = name + i });
                body.children[0].children[i].AddComponent<Renderer>();
            }
            Resources.assets["Prefabs/CharacterBodies/" + name] = body;
            return body;
        }
    }
}

namespace On.RoR2
{
    public static class SurvivorCatalog
    {
        public delegate void orig_Init();

        public delegate void hook_Init(orig_Init orig);

        public static event hook_Init Init;

        // The last hook added runs outermost.
        internal static void Run(orig_Init orig)
        {
            foreach (hook_Init hook in Init?.GetInvocationList() ?? new Delegate[0])
            {
                var inner = orig;
                orig = () => hook(inner);
            }
            orig();
        }
    }
}
