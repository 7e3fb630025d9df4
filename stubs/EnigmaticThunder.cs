// Small working replacement for EnigmaticThunder, the modding library: skins and static fields.
using System;
using System.Linq;
using System.Reflection;
using RoR2;
using UnityEngine;

namespace EnigmaticThunder.Modules
{
    public static class Loadouts
    {
        public struct SkinDefInfo
        {
            public SkinDef[] BaseSkins;
            public Sprite Icon;
            public string NameToken;
            public string UnlockableName;
            public GameObject RootObject;
            public CharacterModel.RendererInfo[] RendererInfos;
            public SkinDef.GameObjectActivation[] GameObjectActivations;
            public SkinDef.MeshReplacement[] MeshReplacements;
            public SkinDef.ProjectileGhostReplacement[] ProjectileGhostReplacements;
            public SkinDef.MinionSkinReplacement[] MinionSkinReplacements;
            public string Name;
        }

        // The skin takes each of the info's values, under the same name with a lower-case first letter.
        public static SkinDef CreateNewSkinDef(SkinDefInfo info)
        {
            var skin = new SkinDef();
            foreach (var field in typeof(SkinDefInfo).GetFields())
                typeof(SkinDef).GetField(char.ToLower(field.Name[0]) + field.Name.Substring(1)).SetValue(skin, field.GetValue(info));
            return skin;
        }

        public static void AddSkinToCharacter(GameObject body, SkinDef skin)
        {
            var controller = body.GetComponentInChildren<ModelSkinController>();
            controller.skins = controller.skins.Append(skin).ToArray();
        }
    }
}

namespace EnigmaticThunder.Util
{
    public static class Reflection
    {
        const BindingFlags StaticField = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static T GetFieldValue<T>(Type type, string name) => (T)type.GetField(name, StaticField).GetValue(null);

        public static void SetFieldValue(Type type, string name, object value) => type.GetField(name, StaticField).SetValue(null, value);
    }
}
