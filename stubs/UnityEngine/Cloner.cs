// Stand-in for Unity's serializer as Instantiate uses it: clones a GameObject tree with its
// components, copying serialized fields (public or [SerializeField], not [NonSerialized]);
// references to objects inside the tree point at the clone, others are kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	internal static class Cloner {
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation) {
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) {
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<Object, Object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject clone;
			int saved = Engine.creatingAssets;
			Engine.creatingAssets = 0;
			try {
				clone = CloneObject(source, map);
			} finally {
				Engine.creatingAssets = saved;
			}
			foreach (var pair in map.ToArray())
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
			clone.name = source.name + "(Clone)";
			// Unless the original is an asset, the clone joins the original's parent here, while
			// Unity's Instantiate without a parent argument leaves the clone at the scene root.
			if (source.transform.parent != null && !source.isAsset) clone.transform.SetParent(source.transform.parent, false);
			if (position.HasValue) clone.transform.position = position.Value;
			if (rotation.HasValue) clone.transform.rotation = rotation.Value;
			Engine.AwakeTree(clone);
			return original is Component ? (Object)map[original] : clone;
		}

		static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map) {
			var clone = new GameObject(source.name);
			clone.tag = source.tag;
			clone.layer = source.layer;
			clone.activeSelfFlag = source.activeSelfFlag;
			map[source] = clone;
			Transform st = source.transform;
			if (st.GetType() != typeof(Transform)) clone.ReplaceTransform((Transform)Activator.CreateInstance(st.GetType(), true));
			Transform ct = clone.transform;
			map[st] = ct;
			CopyFields(st, ct, map);
			foreach (Component c in source.components) {
				if (c is Transform || c.destroyed) continue;
				var cc = Component.Create(c.GetType());
				clone.Attach(cc);
				map[c] = cc;
			}
			foreach (Transform child in st.children) {
				GameObject childClone = CloneObject(child.gameObject, map);
				childClone.transform.parentRef = ct;
				ct.children.Add(childClone.transform);
			}
			return clone;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		/// The fields Unity would serialize on this type and its bases.
		internal static FieldInfo[] SerializedFields(Type type) {
			lock (fieldCache) {
				if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
				var fields = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (IsSerialized(f)) fields.Add(f);
				return fieldCache[type] = fields.ToArray();
			}
		}

		static bool IsSerialized(FieldInfo f) {
			if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
			if (f.IsDefined(typeof(CompilerGeneratedAttribute), false)) return false;
			return IsSerializableType(f.FieldType);
		}

		internal static bool IsSerializableType(Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType) return false;
			return t.IsSerializable || (t.IsValueType && t.Namespace == "UnityEngine");
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map) {
			foreach (FieldInfo f in SerializedFields(from.GetType()))
				f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
		}

		static object CopyValue(object value, Type type, Dictionary<Object, Object> map) {
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			Type vt = value.GetType();
			if (vt.IsPrimitive || vt.IsEnum || value is string) return value;
			if (value is Array array) {
				Type et = vt.GetElementType();
				Array copy = Array.CreateInstance(et, array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), et, map), i);
				return copy;
			}
			if (value is IList list && vt.IsGenericType) {
				Type et = vt.GetGenericArguments()[0];
				var copy = (IList)Activator.CreateInstance(vt);
				foreach (object item in list) copy.Add(CopyValue(item, et, map));
				return copy;
			}
			if (!IsSerializableType(vt)) return value;
			object clone = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(vt, true) : RuntimeHelpers.GetUninitializedObject(vt);
			CopyFields(value, clone, map);
			return clone;
		}
	}
}
