/*
 * Adds the Venusaur plug-in as a component, runs the stub SurvivorCatalog.Init, checks the skin
 * appended to TreebotBody, and then checks that a second plug-in instance keeps the same
 * MainAssetBundle.
 */
using System.Linq;
using RoR2;
using UnityEngine;
using Xunit;

public class VenusaurTests
{
    // The hook and the catalogs are static, so the plug-in's whole run stays in one test.
    [Fact]
    public void SurvivorCatalogInitAddsTheVenusaurSkin()
    {
        new GameObject().AddComponent<Venusaur.Venusaur>();
        var bundle = Venusaur.Venusaur.MainAssetBundle;
        SurvivorCatalog.Init();

        var body = Resources.Load<GameObject>("Prefabs/CharacterBodies/TreebotBody");
        var skins = body.GetComponentInChildren<ModelSkinController>().skins;
        var rend = body.GetComponentsInChildren<Renderer>(true);
        // BodyCatalog took the controller's one-skin array before the hooks ran, so this passes
        // only if the catalog's entry was replaced as well.
        Assert.Equal(skins, BodyCatalog.GetBodySkins(BodyCatalog.FindBodyIndex(body)));
        var skin = skins[1];
        Assert.Equal(new[] { "skinTreebotDefault", "Venusaur" }, skins.Select(s => s.name));
        Assert.Equal("portrait", skin.icon.name);
        Assert.Same(skins[0], skin.baseSkins.Single());
        // TreebotBody's renderers are TreebotBody0 to TreebotBody3 in hierarchy order, so the skin
        // hides the fourth one's object and dresses the first three.
        Assert.Same(rend[3].gameObject, skin.gameObjectActivations.Single(a => !a.shouldActivate).gameObject);
        Assert.Equal(rend.Take(3), skin.rendererInfos.Select(r => r.renderer));
        Assert.Equal(rend.Take(3), skin.meshReplacements.Select(m => m.renderer));
        Assert.Equal(new[] { "venusaur", "flower", "leaves" }, skin.meshReplacements.Select(m => m.mesh.name));
        Assert.Equal(new[] { "body", "flower", "leaves" }, skin.rendererInfos.Select(r => r.defaultMaterial.GetTexture("_MainTex").name));
        var commando = Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponentInChildren<CharacterModel>();
        // A material copied with Instantiate gets its own property table, so a texture set on a
        // copy does not reach this game material.
        Assert.Null(commando.baseRendererInfos[0].defaultMaterial.GetTexture("_MainTex"));

        new GameObject().AddComponent<Venusaur.Venusaur>();
        Assert.Same(bundle, Venusaur.Venusaur.MainAssetBundle);
    }
}
