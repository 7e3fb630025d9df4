/*
 * Adds a Venusaur skin to the TreebotBody survivor. Awake loads an asset bundle embedded in the
 * assembly into a static field, then hooks SurvivorCatalog.Init so AddSkin runs only after the
 * original initializer has finished. AddSkin clones one of CommandoBody's materials three times
 * and retextures each copy from the bundle. It then builds a skin definition that swaps the meshes
 * and materials on three of Treebot's renderers and hides a fourth. Finally it registers the skin
 * and uses reflection to copy the model's skin list into BodyCatalog's private per-body skin
 * table.
 */
using BepInEx;
using EnigmaticThunder.Util;
using RoR2;
using System;
using System.IO;
using System.Reflection;
using EnigmaticThunder.Modules;
using UnityEngine;
using UnityEngine.Rendering;
using static EnigmaticThunder.Modules.Loadouts;

namespace Venusaur
{
    [BepInDependency("com.EnigmaDev.EnigmaticThunder", BepInDependency.DependencyFlags.HardDependency)]
    [BepInPlugin("com.Garterio.VenusaurRex", "VenusaurRex", "1.1.0")]
    public class Venusaur : BaseUnityPlugin
    {
        /// <summary>
        /// Static, so every instance of the plugin shares one bundle.
        /// </summary>
        public static AssetBundle MainAssetBundle;
        void Awake()
        {
            // The null check means the bundle is read from the resource stream only once, even if
            // Awake runs again.
            if(MainAssetBundle == null)
            {
                using (Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Venusaur.venusaur"))
                {
                    MainAssetBundle = AssetBundle.LoadFromStream(manifestResourceStream);
                }
            }
            // Calling orig first fills the survivor catalog before AddSkin tries to look up
            // Treebot's survivor definition in it.
            On.RoR2.SurvivorCatalog.Init += (orig) => {
                orig();
                AddSkin();
            };
        }

        void AddSkin()
        {
            var bodyPrefab = Resources.Load<GameObject>("prefabs/characterbodies/TreebotBody");
            SurvivorDef def = SurvivorCatalog.FindSurvivorDefFromBody(bodyPrefab);
            GameObject root = def.bodyPrefab;
            // Passing true also returns renderers on inactive objects, so the indices used below
            // count those as well.
            Renderer[] rend = root.GetComponentsInChildren<Renderer>(true);
            ModelSkinController skinController = root.GetComponentInChildren<ModelSkinController>();
            GameObject modelGO = skinController.gameObject;
            // Instantiate makes a copy, so the colour, texture and float changes below leave
            // CommandoBody's own material untouched. Setting _EmPower to 0 turns off that shader's
            // emission.
            Material matBody = UnityEngine.Object.Instantiate<Material>(Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponentInChildren<CharacterModel>().baseRendererInfos[0].defaultMaterial);
            matBody.SetColor("_Color", Color.white);
            // Only the _MainTex texture is taken from the bundle's "body" material. The bundle
            // material itself is never assigned to a renderer.
            matBody.SetTexture("_MainTex", MainAssetBundle.LoadAsset<Material>("body").GetTexture("_MainTex"));
            matBody.SetColor("_EmColor", Color.white);
            matBody.SetFloat("_EmPower", 0);
            matBody.SetFloat("_NormalStrength", 1);
            Material matFlower = UnityEngine.Object.Instantiate<Material>(Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponentInChildren<CharacterModel>().baseRendererInfos[0].defaultMaterial);
            matFlower.SetColor("_Color", Color.white);
            matFlower.SetTexture("_MainTex", MainAssetBundle.LoadAsset<Material>("flower").GetTexture("_MainTex"));
            matFlower.SetColor("_EmColor", Color.white);
            matFlower.SetFloat("_EmPower", 0);
            matFlower.SetFloat("_NormalStrength", 1);
            Material matLeaves = UnityEngine.Object.Instantiate<Material>(Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponentInChildren<CharacterModel>().baseRendererInfos[0].defaultMaterial);
            matLeaves.SetColor("_Color", Color.white);
            matLeaves.SetTexture("_MainTex", MainAssetBundle.LoadAsset<Material>("leaves").GetTexture("_MainTex"));
            matLeaves.SetColor("_EmColor", Color.white);
            matLeaves.SetFloat("_EmPower", 0);
            matLeaves.SetFloat("_NormalStrength", 1);
            // The base skin is the controller's first skin, so any part this definition leaves out
            // keeps its look from that skin.
            SkinDefInfo skin = new SkinDefInfo
            {
                Icon = MainAssetBundle.LoadAsset<Sprite>("portrait"),
                Name = "Venusaur",
                NameToken = "Venusaur",
                RootObject = modelGO,
                BaseSkins = new SkinDef[]
                {
                    skinController.skins[0]
                },
                UnlockableName = "",
                GameObjectActivations = new SkinDef.GameObjectActivation[]
                {
                    new SkinDef.GameObjectActivation
                    {
                        // This renderer's object is turned off while the skin is active.
                        gameObject = rend[3].gameObject,
                        shouldActivate = false
                    }
                },
                RendererInfos = new CharacterModel.RendererInfo[]
                {
                    new CharacterModel.RendererInfo
                    {
                        // Each RendererInfo uses the same renderer index as the mesh replacement
                        // below that shares its name, so the bundle's mesh and texture end up on
                        // the same renderer.
                        defaultMaterial = matBody,
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = rend[0]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = matFlower,
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = rend[1]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = matLeaves,
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = rend[2]
                    }
                },
                MeshReplacements = new SkinDef.MeshReplacement[]
                {
                    new SkinDef.MeshReplacement
                    {
                        mesh = MainAssetBundle.LoadAsset<Mesh>("venusaur"),
                        renderer = rend[0]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = MainAssetBundle.LoadAsset<Mesh>("flower"),
                        renderer = rend[1]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = MainAssetBundle.LoadAsset<Mesh>("leaves"),
                        renderer = rend[2]
                    }
                },
                ProjectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>(),
                MinionSkinReplacements = Array.Empty<SkinDef.MinionSkinReplacement>()
            };

            // Loadouts turns the SkinDefInfo description into a SkinDef object.
            SkinDef newSkin = Loadouts.CreateNewSkinDef(skin);

            Loadouts.AddSkinToCharacter(root, newSkin);
            // BodyCatalog keeps its skins in a private static jagged array with one SkinDef[] per
            // body index.
            var skinCollections = Reflection.GetFieldValue<SkinDef[][]>(typeof(BodyCatalog), "skins");
            // This overwrites Treebot's entry with the skin controller's skins array as it stands
            // after the call above, so the catalog and the model list the same skins.
            skinCollections[(int)BodyCatalog.FindBodyIndex(root)] = skinController.skins;
            Reflection.SetFieldValue(typeof(BodyCatalog), "skins", skinCollections);
        }
    }
}
