/*
 * Runs the Venusaur plug-in against the game's catalogs, then prints the names of the TreebotBody
 * skins and, for the skin named Venusaur, its icon, first hidden object, and the mesh and texture
 * of three renderers.
 */
#:project src/Venusaur.csproj
// The host's part: the loader adds the plug-in, then the game sets up its catalogs.
using System.Linq;
using RoR2;
using UnityEngine;

new GameObject().AddComponent<Venusaur.Venusaur>();
SurvivorCatalog.Init();

var skins = BodyCatalog.GetBodySkins(BodyCatalog.FindBodyIndex(Resources.Load<GameObject>("Prefabs/CharacterBodies/TreebotBody")));
Console.WriteLine("TreebotBody skins: " + string.Join(", ", skins.Select(skin => skin.name)));
// Single throws unless exactly one skin carries this name.
var venusaur = skins.Single(skin => skin.name == "Venusaur");
Console.WriteLine($"Venusaur: icon {venusaur.icon.name}, hides {venusaur.gameObjectActivations[0].gameObject.name}");
// Indexes 0 to 2 need at least three mesh replacements and renderer infos.
for (int i = 0; i < 3; i++)
    Console.WriteLine($"  renderer {i}: mesh {venusaur.meshReplacements[i].mesh.name}, texture {venusaur.rendererInfos[i].defaultMaterial.GetTexture("_MainTex").name}");
