// Stand-in for what the game's scenes and prefabs held, which do not exist here. Blank placeholders
// fill in: (1) serialized reference fields a component's own code never sets and the scene left
// null, when the object wakes (the owner's or its parents' component comes first, as a prefab's
// references point inside it); (2) children that Transform.Find looks for and that are missing;
// (3) engine and asset components (renderers, sprites, text meshes, colliders...) that the game
// asks of a placeholder object. A game component is never added to an object by these rules
// unless a field of that type has nothing else to point at.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine
{
    public static class Placeholders
    {
        static readonly Dictionary<Type, HashSet<FieldInfo>> setByCode = new Dictionary<Type, HashSet<FieldInfo>>();
        static readonly Dictionary<short, OpCode> opcodes = typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static)
            .Select(f => (OpCode)f.GetValue(null)).ToDictionary(o => o.Value);
        static readonly Assembly engine = typeof(GameObject).Assembly;

        /// <summary>True for types of the engine and its assets (the stand-ins), false for the game's own.</summary>
        public static bool IsEngineType(Type t) => t.Assembly == engine;

        internal static void FillFields(MonoBehaviour mb)
        {
            var owner = mb.gameObject;
            for (var t = mb.GetType(); t != null && !IsEngineType(t); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f) || SetByOwnCode(mb.GetType(), f)) continue;
                    var ft = f.FieldType;
                    object value = f.GetValue(mb);
                    if (value != null && !(value is Object o && !o)) continue;
                    if (ft == typeof(string)) f.SetValue(mb, "");
                    else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(mb, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(mb, Activator.CreateInstance(ft));
                    else if (typeof(Object).IsAssignableFrom(ft)) { var found = Find(owner, f.Name, ft); if (found != null) f.SetValue(mb, found); }
                }
            }
        }

        static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
            && !f.Name.Contains("<");

        /// <summary>What a reference field named name of type ft pointed at in the scene.</summary>
        static Object Find(GameObject owner, string name, Type ft)
        {
            if (typeof(Component).IsAssignableFrom(ft) && ft != typeof(Transform))
            {
                for (var t = owner.transform; t != null; t = t.parent)
                {
                    var own = t.gameObject.components.FirstOrDefault(c => ft.IsInstanceOfType(c) && !c.destroyed);
                    if (own != null) return own;
                }
                if (!IsEngineType(ft))
                {
                    var all = EngineHost.AllObjects().SelectMany(g => g.components).Where(c => ft.IsInstanceOfType(c) && !c.destroyed).Take(2).ToList();
                    if (all.Count == 1) return all[0];
                }
            }
            if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
            {
                var named = Named(owner, name);
                if (named != null)
                {
                    if (ft == typeof(GameObject)) return named;
                    if (ft == typeof(Transform)) return named.transform;
                    var c = named.components.FirstOrDefault(x => ft.IsInstanceOfType(x) && !x.destroyed);
                    if (c != null) return c;
                }
                if (ft.IsAbstract) return null;
                var child = NewChild(owner.transform, name);
                if (ft == typeof(GameObject)) return child.gameObject;
                if (ft == typeof(Transform)) return child;
                return child.gameObject.AddComponent(ft);
            }
            if (ft == typeof(Texture2D) || ft == typeof(Texture)) return new Texture2D(2, 2) { name = name };
            if (ft == typeof(Material)) return new Material { name = name };
            return null;
        }

        /// <summary>The asset or instance (an Instantiate copy) the object belongs to, if any.</summary>
        static Transform Holder(Transform t)
        {
            Transform found = null;
            for (; t != null; t = t.parent)
                if (t.gameObject.isAsset || t.gameObject.isInstance) found = t;
            return found;
        }

        /// <summary>An object of that name below the owner; else, as a prefab refers only to itself, in
        /// the rest of the owner's instance; else, for an object of the scene, a scene object (not one
        /// of a prefab or its instances, nor one made for another field).</summary>
        static GameObject Named(GameObject owner, string name)
        {
            bool Match(GameObject g) => string.Equals(g.name, name, StringComparison.OrdinalIgnoreCase);
            GameObject Below(Transform root) => root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).FirstOrDefault(g => g != owner && Match(g));
            var holder = Holder(owner.transform);
            return Below(owner.transform) ?? (holder != null ? Below(holder)
                : EngineHost.AllObjects().FirstOrDefault(g => Match(g) && !g.isMadeForField && Holder(g.transform) == null));
        }

        /// <summary>A new blank child: one object per path part.</summary>
        internal static Transform NewChild(Transform parent, string path)
        {
            var t = parent;
            foreach (var part in path.Split('/'))
            {
                var next = t.FindExisting(part);
                if (next == null)
                {
                    var go = new GameObject(part) { isPlaceholder = true, isMadeForField = !EngineHost.BuildingScene };
                    go.transform.SetParent(t, false);
                    next = go.transform;
                }
                t = next;
            }
            return t;
        }

        /// <summary>A component the game asks of a placeholder object: an engine or asset one is added.</summary>
        internal static Component MissingComponent(GameObject go, Type type)
        {
            if (!go.isPlaceholder || !IsEngineType(type) || type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type) || type == typeof(Transform)) return null;
            return go.AddComponent(type);
        }

        /// <summary>Whether the class (or a lambda or iterator of it) writes the field itself.</summary>
        static bool SetByOwnCode(Type type, FieldInfo field)
        {
            if (!setByCode.TryGetValue(type, out var set))
            {
                set = new HashSet<FieldInfo>();
                for (var t = type; t != null && !IsEngineType(t); t = t.BaseType)
                    foreach (var nested in new[] { t }.Concat(t.GetNestedTypes(BindingFlags.NonPublic | BindingFlags.Public)))
                        foreach (var m in nested.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Cast<MethodBase>()
                                 .Concat(nested.GetConstructors(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
                            foreach (var f in StoredFields(m)) set.Add(f);
                setByCode[type] = set;
            }
            return set.Contains(field);
        }

        static IEnumerable<FieldInfo> StoredFields(MethodBase m)
        {
            byte[] il;
            try { il = m.GetMethodBody()?.GetILAsByteArray(); } catch (Exception) { il = null; }
            if (il == null) yield break;
            bool ctor = m.IsConstructor;
            for (int i = 0; i < il.Length;)
            {
                short value = il[i] == 0xFE && i + 1 < il.Length ? (short)(0xFE00 | il[i + 1]) : il[i];
                if (!opcodes.TryGetValue(value, out var op)) yield break;
                i += op.Size;
                int operand = OperandSize(op, il, i);
                if (op == OpCodes.Stfld && !ctor)
                {
                    FieldInfo f = null;
                    try { f = m.Module.ResolveField(BitConverter.ToInt32(il, i), m.DeclaringType.IsGenericType ? m.DeclaringType.GetGenericArguments() : null, null); } catch (Exception) { }
                    if (f != null) yield return f;
                }
                i += operand;
            }
        }

        static int OperandSize(OpCode op, byte[] il, int at)
        {
            switch (op.OperandType)
            {
                case OperandType.InlineNone: return 0;
                case OperandType.ShortInlineBrTarget: case OperandType.ShortInlineI: case OperandType.ShortInlineVar: return 1;
                case OperandType.InlineVar: return 2;
                case OperandType.InlineI8: case OperandType.InlineR: return 8;
                case OperandType.InlineSwitch: return 4 + 4 * BitConverter.ToInt32(il, at);
                default: return 4;
            }
        }
    }
}
